/*
 * Drives Outlook through COM interop as a Session. The constructor starts an Outlook application,
 * hooks its NewMailEx and Startup events, and opens a Perst database. That database holds one
 * ExtraFolderInfoRecord per folder, keyed by the upper-cased folder path. The constructor then
 * registers the object as the global session and leaves the background worker suspended until
 * Resume. Folder lookups go through toFolder and getMAPIFolderByPath, which cache OutlookFolder
 * wrappers in a hashtable and fetch or create each folder's database record. Outlook events and
 * scanForNewMessages queue work on the LoopWorker, whose work step scans the configured inbox
 * folders and hands each new message to OnNewMail subscribers, and whose idle step raises
 * OnFinishedNewMail.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections;

using _veltavo.org.util;
using _veltavo.org.messaging;


namespace _veltavo.org.messaging.Providers.Outlook {
	using Outlook = Microsoft.Office.Interop.Outlook;

	/// <summary>
	/// OutlookSession object manages all available functions for interact with MS Outlook
	/// </summary>
	public class OutlookSession : Session {
        /// <summary>
        /// One static logger is shared by every session; it writes under a veltavo.org subfolder of
        /// the user's local application data folder.
        /// </summary>
        private static _veltavo.org.util.Logger logger = new _veltavo.org.util.Logger(
            "OutlookSession.Logger"
            ,System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\veltavo.org\"
        );
        /// <summary>
        /// log something ad add time and date
        /// </summary>
        /// <param name="message">what you want to log</param>
        public static void log(string message) {
            logger.logText(message);
        }
        /// <summary>
        /// log something with exception
        /// </summary>
        /// <param name="message">text</param>
        /// <param name="e">Exception</param>
        public static void log(string message, Exception e) {
            logger.logText(message, e);
        }

        /// <summary>
        /// Page pool size handed to db.Open: 512 * 1024 = 524288.
        /// </summary>
        internal static int pagePoolSize = 512 * 1024;
        /// <summary>
        /// Holds folder wrappers, keyed by full folder path when added by toFolder and by top-level
        /// folder name when added by getMAPIFolderByPath; init creates it before any lookup.
        /// </summary>
        private System.Collections.Hashtable _folderCach;
        #region event & deligate management
	    /// <summary>
	    /// Raised through notifyClientsForMessage once for each new message a folder scan reports.
	    /// </summary>
	    public override event NewMailHandler OnNewMail;
	    public override event FinishedNewMailHandler OnFinishedNewMail;
	    public override event NewStartMailHandler OnStartNewMail;
        #endregion

        #region DB Handling
        /// <summary>
        /// Set by openDB; dbIndex is a unique string index from upper-cased folder paths to
        /// ExtraFolderInfoRecord objects, and it is kept on the Root object so it survives
        /// reopening.
        /// </summary>
        [NonSerialized] internal Perst.Storage db;
        [NonSerialized] internal Perst.Index dbIndex;        

        /// <summary>
        /// Returns false instead of throwing when the database cannot be opened; init then throws,
        /// since no folder can be looked up without dbIndex.
        /// </summary>
        private bool openDB(string dbName) {
            bool retval = true;
            try {
                Root root;
                try {
                    // If Perst reports the file as already opened, the handler closes the storage,
                    // deletes the database file and opens a fresh one, so every stored folder
                    // record is lost in that case.
                    db.Open(dbName, pagePoolSize);
                } catch (Perst.StorageError x) {
                    if ( x.Code == Perst.StorageError.ErrorCode.FILE_ALREADY_OPENED) {
                        log("Session:openDB("+dbName+") " + x.Message + " code=" + x.Code);
                        db.Close();
                        System.IO.File.Delete(dbName);
                        db.Open(dbName, pagePoolSize);
                    } else {
                        // Any other storage error is rethrown to the outer catch, which logs it
                        // and makes openDB return false.
                        throw x;
                    }
                }
                root = (Root)db.Root;				
                // A new database has no root yet: the unique string index (true means unique keys)
                // is created and stored as the root, and the commit below persists it.
                if (root == null) { // first session opend
                    db.SetProperty("perst.object.index.init.size", 1024);
                    root = new Root();
                    root.dbIndex = db.CreateIndex(typeof(string), true);
                    db.Root = root;
                }
                dbIndex = root.dbIndex;	
                db.Commit();
            } catch (Perst.StorageError err) {
                log("Session:openDB("+dbName+") " + err.Message + " code=" + err.Code);
                retval = false;
            } catch (Exception e) {
                log(e.Message);
                retval = false;
            }
            return retval;
        }
        private ExtraFolderInfoRecord DBselectFolderInfo(string path) {
             // Upper-casing the key makes "Inbox" and "INBOX" share one record; a missing record
             // is created, stored and committed at once, so every lookup returns a non-null
             // record.
             ExtraFolderInfoRecord efi= (ExtraFolderInfoRecord)dbIndex.Get(path.ToUpper()); 
            if (efi == null) { // first session opend
                efi = new ExtraFolderInfoRecord();
                dbIndex.Put(new Perst.Key(path.ToUpper()),  efi);
                db.Commit();
            }
            return efi;
        }
        #endregion
		// main Outlook app
		private	Outlook.Application _outlook;
		// Outlook session
		private	Outlook.NameSpace _session;

		private OutlookExplorer _outlookExplorer;

	    private System.Windows.Forms.Control _optionsPage;
        /// <summary>
        /// Runs the folder scans in the background; init sets its cycle settings and its begin,
        /// work and idle handlers.
        /// </summary>
        LoopWorker _worker = new LoopWorker("Outlook Session Worker");


		public OutlookSession(string dbName) {
            log("Creatate new OutlookApp()");

            Info[BRIDGE_VERSION] = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            Info[BRIDGE_TYPE] = "VSTO Outlook 2003";
                        
			// Outlook must exist before init, which reads its product code, version and language;
			// the final Suspend leaves the worker stopped until Resume is called.
			_outlook = new Outlook.ApplicationClass();
			_session = _outlook.Session;
            _outlook.NewMailEx += _outlook_NewMailEx;
            _outlook.Startup += _outlook_Startup;
            init(dbName);
            Session.GlobalSession = this;
            Suspend();
		}
        /// <summary>
        /// The finalizer quits Outlook only when neither Dispose nor Close has already cleared
        /// _outlook.
        /// </summary>
        ~OutlookSession() {
            if(_outlook != null) {
                _outlook.Quit();
            }
        }
        /// <summary>
        /// Outlook version supported
        /// </summary>
        public string OutlookVersion {
            get {
                // The install language ID is turned into a two-letter code, for example ID 1033
                // becomes "en", so the result reads "<version> app=en  ui=<UI language>".
                int appLanguage = _outlook.LanguageSettings.get_LanguageID(Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDInstall);
                string uiLang =  System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                string appLang=  new System.Globalization.CultureInfo(appLanguage).TwoLetterISOLanguageName;                    
                return _outlook.Version +" app="+ appLang+  "  ui="+uiLang ;
            }
        }
		private void init(string dbName) {
			// The handlers are attached before the constructor can queue any work, so the first
			// scan already reaches _worker_OnWork and _worker_OnIdle.
			_worker.CycleCount = 4;
			_worker.CycleTime = 5000;
			_worker.OnBegin += new WorkerDelegate(this._worker_OnBegin);
			_worker.OnWork += new WorkerDelegate(this._worker_OnWork);
			_worker.OnIdle += new WorkerDelegate(this._worker_OnIdle);

            log("----Outlook---");
			log("Code    :" + _outlook.ProductCode);
			log("Version :" + _outlook.Version);
            int appLanguage = _outlook.LanguageSettings.get_LanguageID(Microsoft.Office.Core.MsoAppLanguageID.msoLanguageIDInstall);
            log("Lang UI :"+   System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
            log("Lang App:" + new System.Globalization.CultureInfo(appLanguage).TwoLetterISOLanguageName + " id=" + appLanguage);
            log("--------------");
            _folderCach = new System.Collections.Hashtable();
            log("Session storage");
            db = Perst.StorageFactory.Instance.CreateStorage();
            // A failed open becomes an exception here, which makes the constructor fail, because
            // no folder record can be read without dbIndex.
            if (!openDB(dbName))
                throw new Exception("Session storage " + dbName + " cannot be opened");
        }

        public OutlookExplorer Explorer {
            get {
                // The explorer wrapper is built lazily and only once Settings is set; until then
                // this returns null.
                if(_outlookExplorer == null &&  Settings != null) 
                    _outlookExplorer = new OutlookExplorer(_outlook.ActiveExplorer(),Settings);
                return _outlookExplorer;
            }
        }
		/// <summary>
		/// Dispose stops the scans and Outlook's new-mail events, closes the database before
		/// quitting Outlook and clears each field, so a second call skips those steps.
		/// </summary>
		public override void Dispose() {
            if(_worker != null)
                _worker.Suspend();
            if(_outlook != null) {
                _outlook.NewMailEx -= _outlook_NewMailEx;
                _outlook.Startup -= _outlook_Startup;
            }
            if(_outlookExplorer != null)
                _outlookExplorer.Dispose();
            if(db != null) {
                db.Close();
                db = null;
            }
            if(_outlook != null) {
                _outlook.Quit();
                _outlook=null;
            }        
            _worker=null;        
            log("Outlook Session disposed...");
		}
        /// <summary>
        /// Unlike Dispose, this only quits Outlook: the worker, the event hooks and the database
        /// are left as they are.
        /// </summary>
        public override void Close() {
            if(_outlook != null) {
                _outlook.Quit();
                _outlook=null;
            }        
        }

        /// <summary>
        /// Only the Email1 to Email3 addresses of contact items are read (other items, such as
        /// distribution lists, are skipped); null values or those of 2 characters or fewer are
        /// skipped, and duplicates across contacts are added once.
        /// </summary>
        public override IList getContactsEmails() {
			ArrayList resList = new ArrayList();
			// Returns all the items in the Contacts folder. 
            Outlook.MAPIFolder contacts = _session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderContacts);
			// An exception ends the loop early, and the addresses collected up to that point are
			// still returned.
			try {
                foreach (object contact in contacts.Items) {
                    Outlook.ContactItem ci = contact as Outlook.ContactItem;
                    if (ci == null) continue;
                    string email = ci.Email1Address;
                    if (email!=null && email.Length > 2 && !resList.Contains(email))
                    resList.Add(email);
                    email = ci.Email2Address;
                    if (email!=null && email.Length > 2 && !resList.Contains(email))
                        resList.Add(email);
                    email = ci.Email3Address;
                    if (email!=null &&  email.Length > 2 && !resList.Contains(email))
                        resList.Add(email);
                }
			} catch (Exception e) {
				log(e.Message + "\n" + e.StackTrace);
			}
			return resList;
		}

		public override Folder pick() {
			// PickFolder shows Outlook's folder dialog; cancelling yields null, which toFolder
			// passes through as null.
			return toFolder(_session.PickFolder());
		}
        /// <summary>
        /// Returns the cached wrapper for the folder's full path, or builds an OutlookFolder from
        /// its database record and caches it; a failure is logged and returns null without caching,
        /// so a later call tries again.
        /// </summary>
        private Folder toFolder(Outlook.MAPIFolder folder) {
			if (folder != null) {
                Folder fd = (Folder)_folderCach[OutlookFolder.getFullFolderPath(folder)];
                if (fd != null)
                    return fd;
                    try {
                        OutlookFolder outlookFolder = new OutlookFolder(folder, DBselectFolderInfo(OutlookFolder.getFullFolderPath(folder)));
                        _folderCach.Add(OutlookFolder.getFullFolderPath(folder), outlookFolder);
                        return outlookFolder;
                    } catch (Exception e) {
                        log("OutlookFolder Open Error:" + folder.Name, e);
                    }
                    return null;
			} else
				return null;
		}
        public override bool existsFolder(string path){
            if(this.getMAPIFolderByPath(path)!=null)return true;
            return false;
        }
        /// <summary>
        /// Walks a backslash path one segment at a time: "\\Mailbox\\Inbox\\Sub" is trimmed and
        /// split into ["Mailbox", "Inbox", "Sub"]. "Mailbox" is resolved from the cache or from the
        /// session's top-level folders, and each later segment from the parent wrapper or from its
        /// MAPI subfolders.
        /// </summary>
        private OutlookFolder getMAPIFolderByPath(string path) {
            try {
                StoppWatch.START();
                string[] pathItems = path.Trim('\\').Split('\\');
                OutlookFolder startFolder = null;
                if (pathItems.Length > 0) {
                    startFolder = (OutlookFolder)_folderCach[pathItems[0]];
                    if (startFolder == null) {
                        Outlook.MAPIFolder startMAPIFolder = null;
                        try {
                            startMAPIFolder = _session.Folders[pathItems[0]];
                            if (startMAPIFolder == null)
                                return null;
                            startFolder = (OutlookFolder)toFolder(startMAPIFolder);
                            // The top-level wrapper is also cached under its own name, so the
                            // cache lookup above finds it on the next call.
                            _folderCach.Add(startFolder.Name, startFolder);
                        } catch (Exception e) {
                            log("_session.Folders Error"+e.Message +" \n"+ e.StackTrace + " path="+path +" token="+pathItems[0]);
                        }
                    }
                    if (pathItems.Length > 1) {
                        for (int i = 1; i < pathItems.Length; i++) {
                            string nextElement = pathItems[i];
                            OutlookFolder folder = null;
                            try {
                                // An exception while resolving a segment sets the result to null
                                // and ends the walk.
                                folder = (OutlookFolder)startFolder[nextElement];
                                if (folder == null) {
                                    Outlook.MAPIFolder folderMAPI = startFolder.getMAPIFolder().Folders[nextElement];
                                    if (folderMAPI != null) {
                                        folder = (OutlookFolder)toFolder(folderMAPI);
                                        // A newly wrapped subfolder is added to its parent
                                        // wrapper, so the next walk through this path finds it
                                        // without going to MAPI.
                                        startFolder.addFolder(folder);
                                    }
                                }
                            } catch {
                                startFolder = null;
                                break;
                            }
                            if (folder != null)
                                startFolder = folder;
                        }
                    }
                }
                // Logs the time measured since StoppWatch.START at the top of this method.
                log("getMAPIFolderByPath (" + path + ") in " + StoppWatch.STOP());
                return startFolder;
            } catch (Exception e) {
                log(e.Message+" \n" + e.StackTrace + " path=" + path );
            }
            return null;
        }

        /// <summary>
        /// Resolves the path through getMAPIFolderByPath and gives null when the lookup fails.
        /// </summary>
        public override Folder this[string folder] {
            get {
                return this.getMAPIFolderByPath(folder);
            }
        }

        private void OptionsPagesAdd(Outlook.PropertyPages Pages) {
			Pages.Add(this._optionsPage, "renraVia");
		}
			
        /// <summary>
        /// scane for new Messages in all fiolders
        /// </summary>
        /// <returns></returns>
		public override bool scanForNewMessages() {
            return scanForNewMessages(false);
        }
        /// <summary>
        /// scane for new Messages in all fiolders
        /// </summary>
        /// <param name="recallOnEnd">true if the scan after this cycle, false cycle once </param>
        /// <returns></returns>
        public  bool scanForNewMessages(bool recallOnEnd) {
            log("Session:start scanning new messages");
            // Work is queued in both branches; the start event is raised and true returned only
            // when no scan was already in progress.
            if (_worker.IsInProgress) {
                _worker.newWork();
                return false;
            } else {
                if (OnStartNewMail != null)
                    OnStartNewMail();
                _worker.newWork();
                return true;
            }
        }
        public override void Suspend() {
            _worker.Suspend();
            log("Session:Suspended");
        }

        public override void Resume() {
            _worker.Resume();
        }
        #region Outlook Event handlers
        private void _outlook_NewMail() {
            log("OUTLOOK NewMail fired (in progress =" + _worker.Calles + ")");
            scanForNewMessages(true);
        }

        /// <summary>
        /// Each Outlook notification queues a scan of all inbox folders; the entry IDs passed in
        /// are not used.
        /// </summary>
        private void _outlook_NewMailEx(string EntryIDCollection) {
            log("OUTLOOK EX NewMail fired (in progress =" + _worker.Calles + ")");
            scanForNewMessages(true);
        }

        private void _outlook_MAPILogonComplete() {
            log("MAPI logon complete");
            scanForNewMessages(true);
        }

        private void _outlook_Startup() {
            log("session started up ");
            scanForNewMessages(true);
        }
        #endregion
        #region inner calation and stuff
        private void _worker_OnBegin() {
        }
        /// <summary>
        /// Only non-null folders that are not GhostFolder instances are scanned, each with
        /// notifyClientsForMessage as its callback; the items they return are gathered and only
        /// logged.
        /// </summary>
        private void _worker_OnWork() {
            log("Session : processNewMail" + Settings.getInboxFolders().ToString());
            ArrayList processed = new ArrayList();
            foreach (Folder folder in Settings.getInboxFolders()) {
                log("Session : scan Folder :" + folder);
                if (folder != null && !(folder is GhostFolder)) {
                    processed.AddRange(folder.scanForNewMessages(new Folder.NewMailFeedback(this.notifyClientsForMessage)));
                }
            }
            log("Session : processed :" + processed.ToString());
        }
        /// <summary>
        /// iterate over subscribed Plugins for the received Message
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="aMessage"></param>
        private void notifyClientsForMessage(string folder, Message aMessage) {
            try {
                // An exception from a subscriber is caught and logged here, so the scan goes on
                // delivering the remaining messages.
                OnNewMail(folder, aMessage);
            } catch (Exception e) {
                log("Session : notifyClientsForMessage",e);
            }
        }

        /// <summary>
        /// Raised when the worker reaches its idle step, which marks the end of a scan pass.
        /// </summary>
        private void _worker_OnIdle() {
            // scanning for new messages ready ... ;)
            if (OnFinishedNewMail != null)
                OnFinishedNewMail();
         }

        private void Folders_FolderAdd(Outlook.MAPIFolder Folder) {
            log("add session folder " + Folder.Name);
        }

        private void OutlookSession_SelectionChange() {
            log("selection change");
        }

        private void Items_ItemAdd(System.Object Item) {
            log("Session Item add " + Item);
        }
        private void _session_OptionsPagesAdd(
               Microsoft.Office.Interop.Outlook.PropertyPages Pages
            ,Microsoft.Office.Interop.Outlook.MAPIFolder Folder
        ) {
            Pages.Add(this._optionsPage, "RenraVia");
        }
        #endregion
        /// <summary>
        /// Each message has Mileage set to "init", is marked unread and is saved; an exception,
        /// including one from an item that is not an OutlookMessage, stops the loop, and the items
        /// saved before it keep their changes.
        /// </summary>
        public override void  markAsUnAnalysed(IList restrictItems){
            if (restrictItems != null) {
                try {
                    foreach (OutlookMessage om in restrictItems) {
                        Outlook.MailItem message = om.OutlookMailItem;
                        message.Mileage = "init";
                        message.UnRead = true;
                        message.Save();
                        log("markAsUnanalysted =" + message.ReceivedTime + " :" + message.Subject);
                    }
                } catch (Exception ex) {
                    log("Unable to markAsUnanalysted " + ex.Message + "\n" + ex.StackTrace);
                }
            }
            
        }

		/// <summary>
		/// Returns null when no explorer window is active, otherwise a list of the selected mail
		/// items; the feedback callback sees each message before it is added.
		/// </summary>
		public override IList  getSelectedFromActiveExplorer(SelectionFeedback feedBack) {
			ArrayList items = null;
			Outlook.Explorer explorer = _outlook.ActiveExplorer();
			if (explorer != null) {
				Outlook.Selection selection = explorer.Selection;
				items = new ArrayList();
				// Items other than mail (meeting requests, contacts) are left out of the list.
				foreach (object mailItem in selection) {
					if (!(mailItem is Outlook.MailItem)) continue;
					// The wrapper for the current folder comes from toFolder's cache after the
					// first item.
					Message item = new OutlookMessage(mailItem, toFolder(explorer.CurrentFolder));
					if (feedBack != null) feedBack(item);
					items.Add(item);
				}
			}
			return items;
		}

        public override Folder DefaultFolder {
            get {
                // The inbox wrapper is looked up once and then reused; if toFolder fails, it stays
                // null and the lookup is tried again on the next access.
                if (_inbox == null) {
                    _inbox = toFolder(_session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox));
                }
                return _inbox;
            }
        }

		public override IList getProfileFolders() {
			ArrayList folderList = new ArrayList();
			// Wraps each top-level store folder and leaves out any that toFolder could not wrap.
			foreach (Outlook.MAPIFolder aFolder in _session.Folders) {
				Folder folder = toFolder(aFolder);
				if (folder != null) folderList.Add(folder);
			}
			return folderList;
		}

		public Message getCurrent() {
			// Returns null when no inspector window is open; otherwise the inspector's item is
			// wrapped together with its parent folder.
			Outlook.Inspector insp = _outlook.ActiveInspector();
			if (insp != null) {
				Outlook.MailItem mItem = (Outlook.MailItem)insp.CurrentItem;
				return new OutlookMessage(mItem, toFolder((Outlook.MAPIFolder)mItem.Parent));
			}
			return null;
		}

		public override Message create(string subject, string body) {
			Outlook.MailItem mailItem = null;
			try {
				// The new mail item gets the given subject and the body as HTML; any failure is
				// logged and null returned.
				mailItem = (Outlook.MailItem)_outlook.CreateItem(Outlook.OlItemType.olMailItem);
				mailItem.Subject = subject;
				mailItem.HTMLBody = body;
				return new OutlookMessage(mailItem, toFolder((Outlook.MAPIFolder)mailItem.Parent));
			} catch (Exception e) {
                log(e.Message +" \n"+ e.StackTrace);
			}
			return null;
		}


	}
}
