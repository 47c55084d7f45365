/*
 * Holds the standalone filter's user preferences under a registry key. On construction it compares
 * the stored setting and program versions with the current ones. An outdated setting layout, or
 * any error while reading them, resets every preference to its default, while a newer program
 * version only updates the stored version number.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using renraVia.org.jcCore.factory;
using renraVia.org.JMController.compute;
using _veltavo.org.WinRegistry;
using _veltavo.org.util;

namespace renraVia.org.jcCore.settings
{
    /// <summary>
    /// Realisation issues of UserProperties for Junk Chief as the standalone Version 
    /// </summary>
    [Serializable]
    public class UserProperties : UserPropertiesSimple
    {
        public event NewVersion OnNewVersion;
        
        public static String POPUP_GOOD = "ONGOOD";
        public static String POPUP_UNCERTAIN = "ONUNCERTAIN";
        public static String POPUP_JUNK = "ONJUNK";
        public static String POP_NEWMAIL = "ALERT_ON_NEWMAIL";
        public static String POP_NEWVERSION = "POPNEWVERSION";
        public static String AI_USE_DoubleTokens = "AI_USEDOUBLETOKENS";
        public static String AI_USE_UseTokenDegenerator = "AI_USE_UseTokenDegenerator";
        public static String JC_VERSION = "JC_VERSION";

		public static String JC_SETTING_VERSION = "JC_SETTINGVERSION";

		public static String IsINSTALLED = "IsINSTALLED";

		public static String DATABASE_STRING = "DATABASE_STRING";

		public static String AI_ALGORYTHM = "ALGORYTHM";

        public static string TRAINOPT_SYNCOUTLOOK = "SYNC_OUTLOOK";
        public static string TRAINOPT_DETERMINE_FRENDLY = "DETERMINE_FRENDLY=";
        public static string TRAINOPT_MAKEBACKUP = "MAKEBACKUP";
        public static string ADDRECOVERCONTACT = "ADDRECOVERCONTACT";

        public UserProperties(RegistryKey key) : base(key)
        {
            Logger.log("UserProperties : "+_key.Name);

			try
			{
				// A setting layout older than FILE_VERSION is replaced by defaults rather than
				// migrated.
				if (AsVersion(JC_SETTING_VERSION) < SettingManager.FILE_VERSION)
				{
					if (OnNewVersion != null)
					{
						OnNewVersion(jcFactory.VERSION);
					}
					applyDefaults();
				}
				else if (AsVersion(JC_VERSION) < jcFactory.VERSION)
				{
					if (OnNewVersion != null)
					{
						OnNewVersion(jcFactory.VERSION);
					}
					// Only the program version is rewritten here; other preferences keep their
					// stored values.
					setProperty(JC_VERSION, jcFactory.VERSION);
				}
			}
			catch(Exception exc)
			{
				// Any failure while reading the stored versions also resets everything to
				// defaults.
				Logger.log("UserProps Init Error",exc);
				applyDefaults();
			}
            
        }

        /// <summary>
        /// Sets the properties to the default values.
        /// </summary>
        public void applyDefaults()
        {
            // The setting version is written first so the next start passes the FILE_VERSION
            // check. By default, pop-ups appear only for uncertain mail and new mail.
            setProperty(JC_SETTING_VERSION, SettingManager.FILE_VERSION);
            setProperty(POPUP_GOOD, false);
            setProperty(POPUP_UNCERTAIN, true);
            setProperty(POPUP_JUNK, false);
            setProperty(POP_NEWMAIL, true);
            setProperty(AI_USE_DoubleTokens, true);
            setProperty(AI_USE_UseTokenDegenerator, true );
            setProperty(POP_NEWVERSION, true);
            setProperty(JC_VERSION, jcFactory.VERSION);
            setProperty(ADDRECOVERCONTACT, "ASK");
            setProperty(AI_ALGORYTHM, RobinsonComputer.NAME);
            setProperty(TRAINOPT_DETERMINE_FRENDLY, true);
            setProperty(TRAINOPT_SYNCOUTLOOK, true);
            setProperty(TRAINOPT_MAKEBACKUP, true);

            // Flush commits the written values to the registry store at once rather than when the
            // key is closed.
            _key.Flush();
        }
    }
}
