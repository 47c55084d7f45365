// Stand-in for Perst: a small object store that keeps the graph reachable from Root in one file,
// loads it whole on Open and rewrites it (temp file, then replace) on Commit and Close.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Perst
{
    public class StorageFactory
    {
        static readonly StorageFactory instance = new StorageFactory();
        public static StorageFactory Instance { get { return instance; } }
        public Storage CreateStorage() { return new Storage(); }
    }

    public class StorageError : Exception
    {
        public enum ErrorCode { STORAGE_NOT_OPENED, STORAGE_ALREADY_OPENED, FILE_ALREADY_OPENED, FILE_ACCESS_ERROR, DATABASE_CORRUPTED, CLASS_NOT_FOUND }
        public ErrorCode Code { get; private set; }
        public StorageError(ErrorCode code, string detail = null, Exception inner = null)
            : base(detail == null ? code.ToString() : code + ": " + detail, inner) { Code = code; }
    }

    public class Storage
    {
        // Files opened by any Storage of this process, by full path.
        static readonly HashSet<string> openFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        readonly Hashtable properties = new Hashtable();
        string path;
        IPersistent root;
        long savedVersion;

        internal Storage() { }

        public bool IsOpened() { return path != null; }

        /// <summary>Opens the file, or creates it when absent or empty. The page pool size is not used.</summary>
        public void Open(string filePath, int pagePoolSize)
        {
            lock (openFiles)
            {
                if (path != null) throw new StorageError(StorageError.ErrorCode.STORAGE_ALREADY_OPENED);
                string full = Path.GetFullPath(filePath);
                if (openFiles.Contains(full)) throw new StorageError(StorageError.ErrorCode.FILE_ALREADY_OPENED, full);
                bool exists = File.Exists(full) && new FileInfo(full).Length > 0;
                try
                {
                    if (exists)
                        using (var fs = new FileStream(full, FileMode.Open, FileAccess.Read, FileShare.Read))
                            root = (IPersistent)Serializer.Read(new BinaryReader(fs));
                    else
                        root = null;
                }
                catch (StorageError) { throw; }
                catch (EndOfStreamException e) { throw new StorageError(StorageError.ErrorCode.DATABASE_CORRUPTED, full, e); }
                catch (IOException e) { throw new StorageError(StorageError.ErrorCode.FILE_ACCESS_ERROR, full, e); }
                catch (Exception e) { throw new StorageError(StorageError.ErrorCode.DATABASE_CORRUPTED, full, e); }
                openFiles.Add(full);
                path = full;
                savedVersion = Persistent.version;
                if (!exists) Save();
            }
        }

        public IPersistent Root
        {
            get { CheckOpened(); return root; }
            set { CheckOpened(); root = value; Persistent.Changed(); }
        }

        /// <summary>
        /// The value is stored, but nothing in this stub reads it back, whereas Perst applies
        /// storage properties to how it behaves.
        /// </summary>
        public void SetProperty(string name, object value) { properties[name] = value; }

        /// <summary>
        /// keyType and unique are dropped here, whereas Perst builds the index for that key type
        /// and uniqueness.
        /// </summary>
        public Index CreateIndex(Type keyType, bool unique) { CheckOpened(); return new Index(); }

        /// <summary>
        /// type and unique are dropped; only the field name reaches the index, whereas Perst
        /// indexes that field of the given class.
        /// </summary>
        public FieldIndex CreateFieldIndex(Type type, string fieldName, bool unique) { CheckOpened(); return new FieldIndex(fieldName); }

        /// <summary>Writes the file when anything changed (Modify or an index update) since the last write.</summary>
        public void Commit()
        {
            lock (this)
            {
                CheckOpened();
                if (Persistent.version != savedVersion) Save();
            }
        }

        /// <summary>Commits and releases the file. Closing a storage that is not open does nothing.</summary>
        public void Close()
        {
            lock (this)
            {
                if (path == null) return;
                try { Commit(); }
                finally
                {
                    lock (openFiles) openFiles.Remove(path);
                    path = null;
                    root = null;
                }
            }
        }

        public void ExportXML(StreamWriter writer) { CheckOpened(); Serializer.ExportXml(root, writer); }

        void CheckOpened() { if (path == null) throw new StorageError(StorageError.ErrorCode.STORAGE_NOT_OPENED); }

        void Save()
        {
            long v = Persistent.version;
            string tmp = path + ".tmp";
            try
            {
                using (var fs = new FileStream(tmp, FileMode.Create, FileAccess.Write))
                {
                    var w = new BinaryWriter(fs);
                    Serializer.Write(w, root);
                    w.Flush();
                    fs.Flush(true);
                }
                if (File.Exists(path)) File.Replace(tmp, path, null);
                else File.Move(tmp, path);
            }
            catch (IOException e) { throw new StorageError(StorageError.ErrorCode.FILE_ACCESS_ERROR, path, e); }
            savedVersion = v;
        }
    }
}
