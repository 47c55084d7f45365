/*
 * Reads the add-in's path and product settings once and assembles the filter components into a
 * console. ApplicationData fills a shared AppData on first read. Data files are placed under
 * RootDir, reference files under the installer's path, and the logger is started in the data root.
 * CreateRenraViaConsole needs a live session and an existing install directory. It then builds
 * the settings, connection, controller, processors, block lists and statistics in dependency order
 * and hands them all to the jcConsole constructor, which opens the database.
 */
using System;
using System.Reflection;

using _veltavo.org.appInfo;
using _veltavo.org.util;
using _veltavo.org.messaging;

using renraVia.org.jcCore.update;
using renraVia.org.jcCore.messaging;
using renraVia.org.jcCore.settings;
using renraVia.org.JMController;
using renraVia.org.JMController.database;
using renraVia.org.JMController.blockList;
using renraVia.org.jcCore.UI.ConfigWizard;

using System.Diagnostics;
using System.IO;
using _veltavo.org.forms;


namespace renraVia.org.jcCore.factory
{
	public sealed class jcFactory
	{
        /// <summary>
        /// Read once from the executing assembly when the class is first used; ServicePackInfo and
        /// the web version check both format it.
        /// </summary>
        public static Version VERSION = Assembly.GetExecutingAssembly().GetName().Version;

        private static string _rootDir = null;
        private static AppData	 _appData=null;

        /// <summary>
        /// Built on the first read, and again after RootDir cleared it, then reused. _appData is assigned before its entries are
        /// filled, so the ApplicationData["ROOT"] reads inside the block return this same partly
        /// filled instance instead of building it again; ROOT must be set first for them to
        /// resolve. Example: with root C:\x, TOKENDB becomes C:\x\token.storage.
        /// </summary>
        public static AppData ApplicationData{
            get{
                if( _appData==null || _appData.Count==0 ){
                    _appData= new AppData();
                    _appData["ROOT"]		= RootDir+"\\";
                    _appData["TOKENDB"] 	= ApplicationData["ROOT"]+"token.storage";				// Location of the token DB
                	_appData["CACHEDB"] 	= ApplicationData["ROOT"]+"hrefs.cache";				// Location of the href DB
                    _appData["FOLDERINF"] 	= ApplicationData["ROOT"]+"folder.inf";				// Location of the folder info
                    _appData["STATTINF"] 	= ApplicationData["ROOT"]+"statistic.inf";				// Location of the statistics
                    _appData["WHITELIST"] 	= ApplicationData["ROOT"]+"white.lst";				// Persistence of the WhiteList
                	_appData["BLACKLIST"] 	= ApplicationData["ROOT"]+"black.lst";				// Persistence of the BlackList
                    _appData["REG_KEY"] 	= @"Software\renravia.org\RenraVia";

                    // Reference files come from the install path, not the data root, and no
                    // separator is added between InstallPath and the file name here.
                    String install_path = Updater.InstallPath;
                    _appData["FEATURES_DB"]           = install_path+"features.dat";                // Database Features prioritised
                    _appData["FEATURES_DB_EXTENSION"] = install_path+"features.ext";                // Database Features NOT prioritised
                	_appData["MSSQL_CREATE"] 		  = install_path+"renravia.jcs";				// SQLServer Create

                    _appData["UPDATEDOWNLOADNAME"] 	= "http://download.vendor.example/RenraViaForOutlook";
                	_appData["NAME"] 				= "Junk Chief 2008 for Outlook 2007";
                	_appData["SP"] 					= "0";
                	_appData["COPYRIGHT"] 			= "Copyright(c)2003-2008 by vendor.example";
                	_appData["URL"] 				= "http://www.vendor.example";
                	_appData["UPDATEINFOURL"] 		= "http://sys.vendor.example/update2006.xml.asp";

                    // Runs only on the read that creates the dictionary, so the logger is started
                    // once, writing under the data root.
                    Logger.initNewLogger("renraVia",_appData["ROOT"]);
                }
                return _appData;
            }
        }

        public static string ServicePackInfo{
		  get{
               string spack= ApplicationData["SP"];
               int rel= 0;
               int ver= VERSION.Minor;
               int rev= VERSION.Revision;

               // int.Parse throws if the entry is not a whole number; a null entry leaves rel at
               // zero.
               if( spack!=null) rel = int.Parse(spack);

               if( rel>0 ){
                if( rel==ver ) return "Service Pack "+rel;
                return "Service Pack "+rel+" Update "+rev;
               }

               if( rel==ver ) return "";
                return "Update "+rev;
		  }
		}

		public static void CheckVersioOnWeb(){
			// Appends the full four-part version as a query value and passes the URL to
			// Process.Start, which opens it with the default handler.
			String fullURL = ApplicationData["URL"]+ "/version.asp?ver="+jcFactory.VERSION.ToString();
            Process.Start(fullURL);
        }

        public static void GoHomePage(){
			startUpHomePage();
        }

		public static void startUpHomePage(){
            Process.Start(ApplicationData["URL"]);
        }

        /// <summary>
        /// Defaults to a renraVia folder under the local application data folder. The getter
        /// assigns through the setter, so the directory is created on the first read.
        /// </summary>
        public static string RootDir{
            get{
                if( _rootDir == null ){
                    String defaultDB = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)+"\\renraVia";
                    RootDir =  defaultDB;
				}
                return _rootDir;
			}
            set{
                _rootDir= value;
                if( ! Directory.Exists( _rootDir ) ) Directory.CreateDirectory( _rootDir );
                if( _appData!=null )_appData.Clear();
            }
        }

        /// <summary>
        /// Private constructor: every member is static.
        /// </summary>
        private jcFactory(){}
		public delegate void CallMe();

        public static jcConsole CreateRenraViaConsole(Session session)
		{
            // A null session stops construction before any component is created.
            if( session==null ) throw new Exception("Session is required!");

            Logger.log("Installation check");
            Logger.log("------------------");
            Logger.log("InstallDir       :"+Updater.InstallPath);
            Logger.log("Directory.Exists :"+Directory.Exists( Updater.InstallPath ) );

			// A missing install directory is logged and shown to the user, and the exception means
			// no console is built.
			if( Updater.InstallPath==null || ! Directory.Exists( Updater.InstallPath ) ){
                Logger.log("RenraVia is not properly installed. Please reinstall RenraVia!");
				System.Windows.Forms.MessageBox.Show("RenraVia is not properly installed. Please reinstall RenraVia!");
				throw new Exception("RenraVia is not properly installed. Please reinstall RenraVia!");
			}


            Logger.log("------------------");
            BuisyForm.InitGUIThread();

            SettingManager settMan = new SettingManager( session );

            JCConnection connection = new JCConnection();
            connection.Properties[SQLDatabase.MSSQL_create_file] = ApplicationData["MSSQL_CREATE"];

			// create the analyzer injecting the c-files
			String analyze = settMan.Properties.AsString(UserProperties.AI_ALGORYTHM);
            // The analyzer is chosen by the algorithm name stored in the user settings, which is
            // why SettingManager is built first.
            JunkMessagesController jmController = new JunkMessagesController( connection, analyze);
            jmController.loadFeatures(ApplicationData["FEATURES_DB"]); jmController.loadFeatures(ApplicationData["FEATURES_DB_EXTENSION"]);

		    // create the messageProcessors
            CommandProcessor	imanager	  = new CommandProcessor(settMan,jmController);
     		// Both processors share the controller; the new-message processor also receives the
     		// command processor.
     		NewMessageProcessor nmmanager = new NewMessageProcessor(session, jmController, imanager);

            // inject the SettingsManager to the Session
            session.setSettingManager(settMan);

            // management of the boundery to MS-Outlook
            String contactFile            = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\Microsoft\\Outlook\\Junk Senders.txt";
			// The trusted list is stored in the WHITELIST file and backed by the session's
			// contacts. The blocked list is stored in the BLACKLIST file and backed by the
			// client's junk-senders text file in the roaming application data folder.
			BlockListManager blockListManager = new BlockListManager( ApplicationData["WHITELIST"], new OutlookContactsProvider(session),
			                                                            ApplicationData["BLACKLIST"], new FileBasedContactProvider( contactFile ));

			// create the statisticManager
			StatisticManager statisticManager = new StatisticManager( connection, nmmanager );

		    // blockers can only be attached after the obove classes are installed
            // create the RenraVia console
            jcConsole renraVia = new jcConsole(
                                    connection,
                                    session,
									jmController,
									nmmanager,
                                    settMan,
									blockListManager,
									imanager,
									statisticManager
									);

            return renraVia;
        }

    }
}
