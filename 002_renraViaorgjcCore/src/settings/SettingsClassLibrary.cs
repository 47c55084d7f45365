/*
 * Holds the settings, white-list and black-list file paths, and a new-version callback type.
 */
using System;


namespace renraVia.org.jcCore.settings
{
   public struct DataFiles
   {
      public string SettingsFile;
      public string WhiteListFile;
      public string BlackListFile;
   }

   public delegate void NewVersion(Version newVersion);
}
