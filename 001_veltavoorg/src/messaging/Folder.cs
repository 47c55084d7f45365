using System;
using System.Collections.Generic;
using System.Collections;
using _veltavo.org.appInfo;


namespace _veltavo.org.messaging
{
    /// <summary>
    /// spamWall IFolder definition interface defines the blueprint in which
    /// a mailneintegration session application and visibility should behave
    /// for every message type overloading the reffering class.
    /// </summary>
    [Serializable()]
    public abstract class Folder : IEnumerable
    {
        /// <summary>
        /// Name and child folders are not serialized; after deserialization only the full name
        /// remains, and it drives equality and hashing.
        /// </summary>
        [NonSerialized()]
        protected string _name;
        protected string _fullname;
        [NonSerialized()]
        protected Hashtable _folders;



        public Folder()
        {
            _folders = new Hashtable();
            // Without a name, the full name falls back to the object's default type-name string,
            // so it is never null here.
            this._fullname = base.ToString(); ;
        }

        public Folder(string aName, string fullname)
        {
            _folders = new Hashtable();
            _name = aName;
            this._fullname = fullname;
        }




        public override int GetHashCode()
        {
            // Throws if the full name was set to null.
            return _fullname.GetHashCode();
        }

        /// <summary>
        /// Two folders are equal when their full names match; any non-Folder, including null,
        /// is unequal.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o is Folder)
            {
                Folder aFolder = (Folder)o;
                return FullName.Equals(aFolder.FullName);
                
            }
            else
            {
                return false;
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                // The full name is derived from the name only when none is set yet; the
                // constructors always set one, so this applies only when null was passed.
                if (_fullname == null)
                {
                    _fullname = value + "FULLNAME"; ;
                }
            }
        }
        public string FullName
        {
            get { return _fullname; }
            set
            {
                _fullname = value;
            }
        }



        public override string ToString()
        {
            return _fullname + " (" + this.Count + ")";
            
        }

        public void addFolder(Folder aFolder)
        {
            // Keyed by Name; adding a second folder with the same name throws, and a null name
            // throws.
            _folders.Add(aFolder.Name,aFolder);
        }

        public Folder this[string folder]
        {
            get
            {
                // Returns null for an unknown name, not an exception.
                return (Folder)_folders[folder];
            }
        }

        public abstract IEnumerator GetEnumerator();

        /***********************
     * 
     * eventCallback to populate a new item from the archive
     * 
     * ***********************
     * 
     */
        public delegate void NewMailFeedback(string profilefolder, Message aMessage);

        /// <summary>
        /// INTERFACE Method implemented by session and REFFERERD by folder
        /// this method allows to receive any new message by using the overloaded getFirst and
        /// getLast archive methods.
        /// </summary>
        public abstract bool Add(string folderName);
        public abstract IList scanForNewMessages(NewMailFeedback aMessage);
    
        public abstract bool hasChanged();

        public abstract int Count {get;}
    }
}
