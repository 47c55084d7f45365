using System;
using System.Collections;
using System.Collections.Specialized;


namespace _veltavo.org.messaging
{

    /// <summary>
    /// INTERFACE IMPLEMENTED BY A PLUGIN
    /// TO MAKE IT AN EVENT SESSION OBJECT SHARED BY SPAMWALL
    /// </summary>
    public abstract class Session
    {
        /// <summary>
        /// Key names for the Info dictionary.
        /// </summary>
        public static string BRIDGE_VERSION = "$BRIDGE_VERSION";
        public static string BRIDGE_TYPE = "$BRIDGE_TYPE";

        protected static Session _mysession;
        protected Folder _inbox;
        private StringDictionary info;
        private IFolderManager _sm;

        public StringDictionary Info
        {
            get
            {
                // Created lazily, so Info is never null.
                if (info == null)
                {
                    info = new StringDictionary();
                }
                return info;
            }
        }



        public IList getSelected()
        {
            // No selection feedback callback is passed.
            return getSelectedFromActiveExplorer(null);
        }
  


        /**************************************
         * 
         * 
         * 
         * EVENT CALLBACK SIGNATURES
         * 
         * 
         * 
         * ************************
         * */
        public delegate void NewMailHandler(string profileFolder, Message newMessage);

        /// <summary>
        /// INTERFACE Method implemented by session and refferenced by scanForNewMessages(Session.NewMailHandler aFeedbackRoutine);
        /// the OnNewMail hook is fired when a new item in the given profile folder is found
        /// <param name="profileFolder">String in the form of a path to the folder containing the new item</param>
        /// <param name="newMessage">Type Message object containing the Body and Subject from the new item</param>
        /// 
        /// *
        /// </summary>
        public abstract event NewMailHandler OnNewMail;
      
        /// <summary>
        /// INTERFACE Event callback
        /// </summary>
        public delegate void NewStartMailHandler();

        /// <summary>
        /// INTERFACE Method implemented by session and refferenced by scanForNewMessages(Session.NewStartMailHandler aFeedbackRoutine);
        /// the OnStartNewMail hook is fired at the beginning of a new item scan process
        /// *
        /// </summary>
        public abstract event NewStartMailHandler OnStartNewMail;

        /// <summary>
        /// INTERFACE Method implemented by session and refferenced by scanForNewMessages(Session.NewStartMailHandler aFeedbackRoutine);
        /// the OnFinishedNewMail hook is fired at the finend of a new item scan process
        /// *
        /// </summary>
        public delegate void FinishedNewMailHandler();

        /// <summary>
        /// INTERFACE Method implemented by session and refferenced by see scanForNewMessages(Session.NewStartMailHandler aFeedbackRoutine);
        /// the OnFinishedNewMail hook is fired at the finend of a new item scan process
        /// *
        /// </summary>
        public abstract event FinishedNewMailHandler OnFinishedNewMail;

        public abstract bool existsFolder(string path);

        public abstract IList getProfileFolders();

        /// <summary>
        /// INTERFACE Method implemented by session to pick an item form the profile folder
        /// to obtain the pickable profile item the implementing plugin has to implement its own overloaded pickNextItem method
        /// to present profile items to spamWall, SPAMWALL only accepts 
        /// <returns>a Folder object containing the pickable profile item</returns>
        /// <see cref="Folder "/>
        /// </summary>
        public abstract Folder pick();


        /// <summary>
        /// INTERFACE method implemented by session to create an new item in the default profile folder
        /// </summary>
        /// <param name="subject">the item subject</param>
        /// <param name="body">the item body</param>
        /// <returns>a new instance of Message object, representing the new item</returns>
        public abstract Message create(string subject, string body);

        /// <summary>
        /// INTERFACE method to implement an automatic mailneintegration folder scan process
        /// the passed Session.NewMailHandler referse to a method ore copy of a delegate object created by spamWall
        /// onto this interface, the method should scan all sub folders of the given item profiel directory
        /// for original new (undistributed) items. the hook method has to transfer the scan results in the form of an 
        /// item.Message object whose represents the path of the new item found and its content.
        /// 
        /// </summary>
        public abstract bool scanForNewMessages();
        public abstract void markAsUnAnalysed(IList restrictItems);

        public abstract IList getContactsEmails();

        public abstract IList getSelectedFromActiveExplorer(Session.SelectionFeedback feedBack);
        public delegate void SelectionFeedback(Message aMessage);
        public abstract void Suspend();

        public abstract void Resume();
        

        public abstract Folder this[string folder]
        { get; }

        /// <summary>
        /// The inbox field stays null unless a subclass assigns it.
        /// </summary>
        public virtual Folder DefaultFolder { get { return _inbox; } }

        public virtual void setSettingManager(IFolderManager sm) { _sm = sm; }

        public IFolderManager Settings { get { return _sm; } }

        /// <summary>
        /// Set only once; later assignments are ignored while a session exists.
        /// </summary>
        public static Session GlobalSession { get { return _mysession; } set { if (_mysession == null) { _mysession = value; } } }

        public abstract void Dispose();

        public abstract void Close();



        protected Session()
        {


        }

    }
}
