/*
 * Static accessors over one shared registry store, giving the installed version, the install
 * folder, and an UpToDate check against the last downloaded version.
 */
using System;
using _veltavo.org.util;
using _veltavo.org.WinRegistry;

namespace renraVia.org.jcCore.update
{
    public class Updater
    {
        public static Version CurrentVersion
        {
            get
            {
                return _data.AsVersion("JC_VERSION");
            }
        }

        public static bool UpToDate
        {
            get
            {
                // With no downloaded-version entry there is nothing to compare, so the answer is
                // false.
                if (_data.AsString(Updater.DOWNLOADED_VERSION) == null) return false;
                 Version dwn = _data.AsVersion(Updater.DOWNLOADED_VERSION);
                 // A default Version (0.0) also counts as no download.
                 if (dwn.Equals(new Version())) return false;
                 Logger.log("UpTodate cur:"+CurrentVersion+" donw:"+dwn);

                // Installed 1.2 against downloaded 1.3 gives false; installed 1.3 gives true.
                return CurrentVersion >= dwn ;
            }
        }

        public static UserPropertiesSimple Properties
        {
            get { return _data; }
        }

        public static string InstallPath
        {
            get { return _data[INSTALL_PATH]; }
            set { _data[Updater.INSTALL_PATH] = value; }
        }

        public static string DOWNLOADED_VERSION = "DOWNLOADED_VERSION";

        public static string INSTALL_PATH = "INSTALL_PATH";
        /// <summary>
        /// Opened once on first use of the class; every member shares this store.
        /// </summary>
        private static UserPropertiesSimple _data = UserPropertiesSimple.OpenKeyLocalMachineSoftware("renravia.org\\RenraVia");

    }
}
