/*
 * Keeps the filter's options in two registry keys, one for the current user and one for the local
 * machine, and keeps its folder lists in a versioned binary file. The constructor opens or creates
 * both keys, then loads the file through loadSettings and writes a fresh empty Settings when
 * loading fails. It then calls validateDefaultFolders, which fills in inbox, junk, good and bad
 * folders from the session's profiles. Changes made by validateDefaultFolders stay in memory until
 * saveSettings writes them back, except when the user is asked to pick a junk folder.
 */
using System;
using System.IO;

using System.Collections;
using _veltavo.org.messaging;
using _veltavo.org.util;

namespace renraVia.org.jcCore.settings
{
    /// <summary>
    ///  SettingManager of the RenraVia.
    ///  It keeps the user and local machine properties in the registry
    ///  and stores the folder settings in a local settings file.
    /// </summary>
    public class SettingManager : IFolderManager
    {
        /// <summary>
        /// Written as the first string of the settings file and compared by value on load, so any
        /// difference in a component, such as a file stamped "2.1" against "2.1.0", makes the whole
        /// file be discarded.
        /// </summary>
        public static Version FILE_VERSION = new Version("2.1.0");        
        public static Version SYSTEM_VERSION = new Version("2.1.0");
        
        private _veltavo.org.messaging.Session _session;
        private Settings _settings;
        private UserProperties _properties;
        private UserProperties _LMproperties;      

      

        /// <summary>
        /// Registry keys are set up first; _session must be assigned before loadSettings and
        /// validateDefaultFolders run, because both use it.
        /// </summary>
        public SettingManager(Session session) :base()
        {
            string key = factory.jcFactory.ApplicationData["REG_KEY"];
            Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key, true);
            if (registryKey == null)
            {                             
                registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key);
                Logger.log("Create new CURRENT_USER SubKey " + registryKey.Name);                
                _properties = new UserProperties(registryKey);
                // Defaults are applied only when the current-user key did not exist, so values a
                // user already has are never reset.
                _properties.applyDefaults();

            }
            else
            {
                _properties = new UserProperties(registryKey);
            }

            // A user without the rights to write the machine key gets it read-only.
            try
            {
                registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key, true);
            }
            catch (System.Security.SecurityException)
            {
                registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key);
            }
            if (registryKey == null)
            {
                registryKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(key);
                Logger.log("Create new SLocalMachine ubKey " + registryKey.Name);
                _LMproperties = new UserProperties(registryKey);
                // The version handler is attached only when the local-machine key is newly
                // created; an existing key gets no handler.
                _LMproperties.OnNewVersion +=new NewVersion(_LMproperties_OnNewVersion);
            }
            else
            {
                _LMproperties = new UserProperties(registryKey);
            }
      

            _session = session;
            // Null here covers a missing file, a version mismatch and any read error alike.
            _settings = loadSettings(factory.jcFactory.ApplicationData["FOLDERINF"], _session);
            if (_settings == null)
            {                
                _settings = new Settings();             
                // The empty settings are written at once, replacing any unreadable file, so the
                // next start finds a file of the current version.
                saveSettings();
            }
            // Passing false means construction never shows a dialog; it only looks for existing
            // junk folders.
            validateDefaultFolders(false);
        }

        public UserProperties Properties
        {
            get { return _properties; }
        }

        public UserProperties LocalMaschineProperties
        {
            get { return _LMproperties; }
        }

        #region IFolderManager Members

        /// <summary>
        /// For every profile folder, the path "&lt;profile&gt;\Inbox" is added to INBOXES unless a
        /// folder with that path is already listed; for a profile named X the path checked is
        /// "X\Inbox".
        /// </summary>
        public void validateDefaultFolders(bool forceJunkFolderCreation)
        {
            try
            {
                string folderName;
                foreach (Folder f in _session.getProfileFolders())
                {
                    folderName = f.FullName + "\\Inbox";
                    if (!this.Current[Settings.INBOXES].contains(new GhostFolder(folderName)))
                    {
                        this.Current[Settings.INBOXES].addFolder(_session[folderName]);
                    }
                }

                // The session's default folder is added to the inboxes on every call.
                this.Current[Settings.INBOXES].addFolder(_session.DefaultFolder);

                // An existing default inbox is kept; the session default is used only when none is
                // set.
                if (this.Current[Settings.INBOXES].Default == null)
                {
                    this.Current[Settings.INBOXES].Default = _session.DefaultFolder;
                }
                // Searching Spam directory 
                if (this.Current[Settings.SPAM].Default == null)
                {
                    
                    Folder jundMailFolder;
                    // Names are tried in the order "Junk E-mail", "Junk", "Spam", and the loop
                    // stops at the first hit. A profile holding both "Junk" and "Spam" therefore
                    // yields "Junk", and later profiles are not searched.
                    foreach (Folder f in _session.getProfileFolders())
                    {                                                               
                        jundMailFolder = _session[f.FullName + "\\Junk E-mail"];
                        if (jundMailFolder != null)
                        {
                            this.Current[Settings.SPAM].addFolder(jundMailFolder);
                            break;
                        } 

                        jundMailFolder = _session[f.FullName + "\\Junk"];
                        if (jundMailFolder != null)
                        {
                            this.Current[Settings.SPAM].addFolder(jundMailFolder);
                            break;
                        }
                        jundMailFolder = _session[f.FullName + "\\Spam"];
                        if (jundMailFolder != null)
                        {
                            this.Current[Settings.SPAM].addFolder(jundMailFolder);                            
                          break;
                        }
                    }
                    if (Current[Settings.SPAM].GetActiveFolders().Count > 0)
                    {
                        // The first active junk folder becomes the default.
                        this.Current[Settings.SPAM].setDefault(0);
                    }
                    else if (forceJunkFolderCreation)
                    {
                       // The user is asked to pick a folder only when the caller forces it; the
                       // list is then cleared so the picked folder is the only junk folder, and
                       // the result is saved at once.
                       System.Windows.Forms.MessageBox.Show("No Valid JUNK Folder. Please specify a JUNK folder!");
                       Folder jf = _session.pick();
                       this.Current[Settings.SPAM].clear();
                       this.Current[Settings.SPAM].addFolder(jf);
                       this.Current[Settings.SPAM].Default = jf;
                       saveSettings(this.Current);
                    }
                }

                // GOOD and BAD are seeded only while they have no active folders, and only after
                // the junk search, so BAD can include a junk folder found above.
                if (this.Current[Settings.GOOD].GetActiveFolders().Count <= 0)
                { 
                     this.Current[Settings.GOOD].addFolderList(this.Current[Settings.INBOXES]);                
                }

                if (this.Current[Settings.BAD].GetActiveFolders().Count <= 0)
                {                    
                    this.Current[Settings.BAD].addFolderList(this.Current[Settings.SPAM]);     
                    this.Current[Settings.BAD].addFolderList(this.Current[Settings.EXTERNAL_SPAM_BOXES]);
                }

            }
            catch (Exception ex)
            {
                // Any failure is reported in a message box; folders added before the failure stay
                // in the in-memory settings.
                System.Windows.Forms.MessageBox.Show("Validation " + ex.Message + "\n" + ex.Source + "\n" + ex.StackTrace);
            }
        }

        public Settings Current
        {
            get
            {
                return this._settings;
            }
            set
            {
                this._settings = value;
            }
        }
        #endregion
                               
        /// <summary>
        /// The file holds a length-prefixed version string followed by data that Settings.create
        /// reads from the same stream. Errors are logged, never thrown, and the result is then
        /// null.
        /// </summary>
        public static Settings loadSettings(string fileName, Session session)
        {
            Settings settings= null;            
            FileStream settingsFileStream = null;
            try
            {
                Logger.log("loading settings");
                settingsFileStream = new FileStream(fileName, FileMode.Open);
                BinaryReader reader = new BinaryReader(settingsFileStream);

                Version ReadFileVersion = new Version(reader.ReadString());
                if (ReadFileVersion != SettingManager.FILE_VERSION)
                {
                    throw new Exception("Invalid RenraVia.NAME Setting version!");
                }
                // Reading continues from the stream position just after the version string.
                settings = Settings.create(settingsFileStream, reader, session);
                settingsFileStream.Close();
             
               
            }
            catch (FileNotFoundException fe)
            {
                 Logger.log("Setting Manager " +fe.ToString());
                 settings = null;
            }
            catch (Exception e)
            {
                Logger.log("Setting Manager " +e.ToString());
                settings = null;                
            }
            finally
            {
                if (settingsFileStream != null)
                    settingsFileStream.Close();
            }

            return settings;

        }

        public void saveSettings()
        {
            saveSettings(this.Current);
        }

        private void saveSettings(Settings current)
        {

            Logger.log("saveSettings ");
            Console.WriteLine("saveSettings :" + current.ToString());
            // FileMode.Create replaces an existing file, so a save always rewrites the whole file.
            FileStream settingsFileStream = new FileStream(factory.jcFactory.ApplicationData["FOLDERINF"], FileMode.Create);

            BinaryWriter writer = new BinaryWriter(settingsFileStream);
            writer.Write(SettingManager.FILE_VERSION.ToString());
            // The writer is flushed before the raw stream is handed to writeSetting so the version
            // string lands ahead of the settings data.
            writer.Flush();

            current.writeSetting(settingsFileStream);
            settingsFileStream.Flush();
            settingsFileStream.Close();
            Logger.log("saved");
        }
        public override string ToString()
        {            
            return _session.ToString();
        }

        /// <summary>
        /// Membership is tested by full path through a GhostFolder; SettingList is a list key such
        /// as Settings.INBOXES.
        /// </summary>
        public bool isFolderInList(string FullFolderPath, string SettingList)
        {
            return this.Current[SettingList].contains(new GhostFolder(FullFolderPath));

        }

        /// <summary>
        /// Returns a new list on every call, with inbox folders first and the external spam boxes
        /// after them.
        /// </summary>
        public IList getInboxFolders()
        {
            ArrayList al = new ArrayList();
            al.AddRange(this.Current[Settings.INBOXES].GetFolders());
            al.AddRange(this.Current[Settings.EXTERNAL_SPAM_BOXES].GetFolders());
            return al;
        }

        /// <summary>
        /// Only logs the version it is given.
        /// </summary>
        private void _LMproperties_OnNewVersion(Version newVersion)
        {
            Logger.log("New RenraVia Version detected " + newVersion.ToString());
        }

    } // class SettingManager
}
