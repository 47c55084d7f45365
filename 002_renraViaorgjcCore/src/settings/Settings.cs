/*
 * The folder settings: one FolderList per key (INBOXES, SPAM, GOOD, BAD, EXTERNAL_SPAM_BOXES).
 * A key never read before answers a new empty list, which the settings then keep. In the settings
 * file the lists follow SettingManager's version string: their count, then for each its key and
 * the list as FolderList.writeSetting lays it out.
 */
using System.IO;
using System.Collections;
using _veltavo.org.messaging;

namespace renraVia.org.jcCore.settings
{
    public class Settings : System.ICloneable
    {
        public static string INBOXES = "INBOXES";
        public static string SPAM = "SPAM";
        public static string GOOD = "GOOD";
        public static string BAD = "BAD";
        public static string EXTERNAL_SPAM_BOXES = "EXTERNAL_SPAM_BOXES";

        private Hashtable _lists = new Hashtable();

        public FolderList this[string key]
        {
            get
            {
                lock (_lists)
                {
                    FolderList list = (FolderList)_lists[key];
                    if (list == null)
                    {
                        list = new FolderList();
                        _lists[key] = list;
                    }
                    return list;
                }
            }
        }

        /// <summary>
        /// The lists are copied; the folders in them are shared.
        /// </summary>
        public object Clone()
        {
            Settings copy = new Settings();
            lock (_lists)
            {
                foreach (DictionaryEntry e in _lists)
                    copy._lists[e.Key] = ((FolderList)e.Value).Clone();
            }
            return copy;
        }

        public void writeSetting(FileStream fs)
        {
            BinaryWriter bw = new BinaryWriter(fs);
            lock (_lists)
            {
                bw.Write(_lists.Count);
                foreach (DictionaryEntry e in _lists)
                {
                    bw.Write((string)e.Key);
                    ((FolderList)e.Value).writeSetting(bw);
                }
            }
            bw.Flush();
        }

        /// <summary>
        /// Reads from the reader's position; folders the session cannot find become GhostFolders.
        /// </summary>
        public static Settings create(FileStream fs, BinaryReader br, Session session)
        {
            Settings settings = new Settings();
            int count = br.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string key = br.ReadString();
                settings._lists[key] = FolderList.create(br, session);
            }
            return settings;
        }

        public override string ToString()
        {
            string ret = "";
            foreach (DictionaryEntry e in _lists)
                ret += e.Key + ": " + e.Value;
            return ret;
        }
    }
}
