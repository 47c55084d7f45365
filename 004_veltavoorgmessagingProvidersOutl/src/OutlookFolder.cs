/*
 * Adapts an Outlook MAPI folder to the program's Folder type. It wraps items as OutlookMessage
 * objects, enumerates them by Outlook's 1-based index and finds mail created since the last scan.
 * The persisted scan state lives in an ExtraFolderInfoRecord, and a session copy of the last scan
 * time is cached on the object. scanForNewMessages filters the folder by creation time, reports
 * each new mail through the feedback delegate and moves the stored scan time forward; hasChanged
 * then reports either that advance or a change in the unread count. The object is its own
 * enumerator, so enumerations of one folder share a single cursor.
 */
using System;
using System.Collections;
using System.Text;
using _veltavo.org.util;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Core;
using System.Windows.Forms;


namespace _veltavo.org.messaging.Providers.Outlook
{


	/// <summary>
	/// The COM folder, the enumeration cursor and the change flag are excluded from serialization;
	/// the folder record and the session scan time are serialized.
	/// </summary>
	[Serializable]
	public class OutlookFolder : Folder , IEnumerator
	{
		[NonSerialized]
		protected Microsoft.Office.Interop.Outlook.MAPIFolder _folder;
		[NonSerialized]
		protected Message _current;
		[NonSerialized]
		protected int _currentIndex;
		[NonSerialized]
		protected int maxItems;
		[NonSerialized]
		protected bool _hasChanged;
        private ExtraFolderInfoRecord _folderInfo;

        
        /// <summary>
        /// NO_DATE here means the time has not been loaded from the record yet.
        /// </summary>
        private DateTime _sessionStartFolderTime;

        static Logger  logInbox = new Logger("OutlookFolder.Logger", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)+"\\veltavo.org\\");
        /// <summary>
        /// Zero ticks, used as the "not set" marker for scan times.
        /// </summary>
        public static DateTime NO_DATE = new DateTime(0);

        /// <summary>
        /// The item count is read once here and read again on every Reset.
        /// </summary>
        public OutlookFolder(MAPIFolder folder, ExtraFolderInfoRecord folderInfo) : base(folder.Name, folder.FullFolderPath)
        {
            _folder = folder;
            _folderInfo = folderInfo;
            maxItems = folder.Items.Count;
        }
        public static string getFullFolderPath(Microsoft.Office.Interop.Outlook.MAPIFolder folder)
        {
            return folder.FullFolderPath;
        }

			/// <summary>
			/// The getter loads the stored time once per object. If no time is stored, it falls
			/// back to one day before that first read, so a new folder scans the last 24 hours. The
			/// setter writes both the record and the cache.
			/// </summary>
			public DateTime LastMessagesScan
			{
				get
				{
					if (_sessionStartFolderTime == NO_DATE)
					{
						_sessionStartFolderTime = _folderInfo.LastMessagesScan ;
						if (_sessionStartFolderTime == NO_DATE)
						{
							_sessionStartFolderTime = DateTime.Now.Subtract(new TimeSpan(1, 0,0,0,0));
						}
					}
					return _sessionStartFolderTime;
				}
				set
				{
					_folderInfo.LastMessagesScan = value;
					_sessionStartFolderTime = value;
				}
			}
        public void log(string message)
        {
            OutlookSession.log(message);
        
        }
        public static void log(string message, System.Exception e)
        {
           OutlookSession.log(message,e);
        }
			public MAPIFolder getMAPIFolder()
			{
				return _folder;
			}
        /// <summary>
        /// Rejects empty or whitespace-only text with the message "Required".
        /// </summary>
        private void inputBox_Validating(object sender, InputBoxValidatingArgs e)
        {
            if (e.Text.Trim().Length == 0)
            {
                e.Cancel = true;
                e.Message = "Required";
            }
        } 

   

			/// <summary>
			/// For example, abc becomes "abc".
			/// </summary>
			public string AddQuotes(string queryString)
		{
			StringBuilder bq = new StringBuilder();
			bq.Append("\"");
			bq.Append(queryString);
			bq.Append("\"");
			return bq.ToString();
		}

		

        //<summary>
        //Macht einen Scan nach Neuen Mails im Deposit Folder seusw.
        // seit dem letzten Scann
        //</summary>
		public override IList scanForNewMessages(NewMailFeedback newMail)
		{


			// This is a snapshot: both the filter and the newness test use this value, while
			// LastMessagesScan moves forward during the loop.
			DateTime MinDate = LastMessagesScan;


			// The "f" format drops seconds, so one minute is subtracted first. For example,
			// 10:15:40 minus a minute is 10:14:40, which formats as 10:14. Items from 10:14:00 to
			// 10:15:40 pass the filter but fail the strict test against MinDate below.
			string filterTimeFormat="f";
			TimeSpan oneMinute = new TimeSpan(0, 0, 1, 0,0);
			string logTimeFormat="yyyy-MM-dd HH:mm:ss.ffff";
			MailItem mailItem ;
			bool isInboxFolder = false;
			// Only one hard-coded folder path gets the extra inbox log. For it, the first and last
			// items are read, but only the last item's details are logged.
			if (FullName.Equals(@"\\Jane Doe\Inbox"))
			{
				isInboxFolder = true;
				// An empty inbox, or a first or last item that is not mail, is not logged here.
				if (_folder.Items.GetFirst() is MailItem && _folder.Items.GetLast() is MailItem)
				{
					mailItem = (MailItem)_folder.Items.GetFirst();
					 String subject = mailItem.Subject;
					DateTime rectime = mailItem.ReceivedTime;
					DateTime creation = mailItem.CreationTime;
				    mailItem  = (MailItem)_folder.Items.GetLast();
				    subject = mailItem.Subject;
				    rectime = mailItem.ReceivedTime;
				    creation = mailItem.CreationTime;
					string desc = _folder.Description;

	            logInbox.logText("Last Item " + subject + " " + rectime.ToString(logTimeFormat) + " created=" + creation.ToString(logTimeFormat));
				}
			}

            string filter = "[CreationTime] >= \"" + MinDate.Subtract(oneMinute).ToString(filterTimeFormat) + "\" " ;
			if (isInboxFolder)
          logInbox.logText("Filter=" + filter);
        
            log("Folder[" + FullName + "]:ScanForNewMessages :" + filter);
			Items filteredItems = null;
			try
			{   
				
				DateTime start = DateTime.Now;
				// Restrict runs the filter inside Outlook; if it throws, filteredItems stays null
				// and the scan returns an empty list.
				filteredItems = _folder.Items.Restrict(filter);
				
				// The ascending order makes the stored scan time rise step by step as items are
				// processed.
				filteredItems.Sort("CreationTime",Microsoft.Office.Interop.Outlook.OlSortOrder.olAscending);
				log("Folder [" + FullName + "] filtered " + filteredItems.Count + " items in " + (DateTime.Now - start));
				if (isInboxFolder)
					logInbox.logText("Folder [" + FullName + "] filtered " + filteredItems.Count + " items in " + (DateTime.Now - start));
			
			}
			catch (System.Exception e)
			{
                log("Filter:" + filter);
                log("Scan Messages Exception \n" + e.Message + "\n" + e.StackTrace);
				
				filteredItems = null;
			}

			ArrayList result = new ArrayList();
			if (null != filteredItems)
			{
				foreach (object item in filteredItems)
				{
					if (item is MailItem)
					{
                        MailItem omi = (MailItem)item;
						if (isInboxFolder)
							logInbox.logText("Scan Item " +omi.Subject +" "+omi.ReceivedTime.ToString(logTimeFormat)+" created="+omi.CreationTime.ToString(logTimeFormat));
						
						
						// Items marked for remote deletion are skipped.
						if (omi.RemoteStatus != OlRemoteStatus.olMarkedForDelete)
						{
							DateTime itemFolderCreationTime = omi.CreationTime;
							// The test is strict, so the item whose time became the stored scan
							// time is not reported again on the next scan.
							if (itemFolderCreationTime > MinDate)
							{
								try
								{
									Message email = new OutlookMessage(omi, this);
                                    result.Add(email);
                                    // The callback runs for each message before the scan time
                                    // advances. If wrapping or the callback throws, the error is
                                    // logged and the scan time does not move, although a message
                                    // added before the callback stays in the result.
                                    newMail(_fullname, email);
									// The time only moves forward; with the ascending sort it ends
									// at the newest creation time seen.
									if ( itemFolderCreationTime>LastMessagesScan)
									{
										LastMessagesScan = itemFolderCreationTime;
										_hasChanged = true;
									}
									log
										("Folder:New Mail (" +result.Count+ ") Created=" + itemFolderCreationTime
										 + " LastScan=" + LastMessagesScan
										 + " :" + email.Subject
										 + " from " + email.From
										 +" ENTRYID="+omi.EntryID
										);
								

								}
								catch (System.Exception e)
								{
									log("Error Scanning for new Messages", e);
								}


							}
						}
					}
					else
					{
						log("Warning: Scanned Message is not MailItem: "+item.GetType());
					}

				}
			
			
			
			}
            else
            {
                log("ScanForNewMessages - No Result for Outlook Filter:=" + filter);
            }
			filteredItems =null;
			// Stores the current unread count, so hasChanged only reacts to changes made after
			// this scan.
			_folderInfo.LastUnreadCount = _folder.UnReadItemCount;

            log("Folder [" + FullName + "] has " + result.Count + " new Mails since last scan at " + MinDate + ". Last scanned :" + LastMessagesScan);
            return result;
		}



        /// <summary>
        /// Once a scan has advanced the scan time, this returns true without checking counts. An
        /// unread-count difference is reported once, because the stored count is updated before
        /// returning.
        /// </summary>
        public override bool hasChanged()
        {


            if (_hasChanged) return true;
            if (_folder.UnReadItemCount != _folderInfo.LastUnreadCount)
            {
                log(FullName+" has changed "+_folder .UnReadItemCount+" "+_folderInfo.LastUnreadCount);
                _folderInfo.LastUnreadCount = _folder.UnReadItemCount;
              
                return true;
            }

            return false;
        }

        /// <summary>
        /// This is the count from construction or the last Reset, not a live value.
        /// </summary>
        public  override  int Count
        {
            get
            {
                return maxItems;

            }
            
        }

        /// <summary>
        /// Returns this object after a reset, so any earlier enumeration over the same folder
        /// restarts as well.
        /// </summary>
        public override IEnumerator GetEnumerator()
        {
            Reset();
            return this;
        }

        #region IEnumerator Members

        public object Current
        {
            get { return _current  ; }
        }


        /// <summary>
        /// For example, with 3 items the first three calls return true and the fourth returns
        /// false. If an item fails to wrap, Current is null while the call still returns true, so
        /// callers must handle null.
        /// </summary>
        public bool MoveNext()
        {
            _current = null;
            _currentIndex++;
            if (maxItems>0 && _currentIndex <= maxItems)
            {
                try
                {
                    //_currentIndex Outlook for lifes sake starts with 1 !!!!
                    _current = new OutlookMessage(_folder.Items[_currentIndex], this);


                }
                catch (System.Exception e)
                {
                    log("OutlookFolder.MoveNext" + FullName+"  "+e+"\n"+e);
                    log("maxItems =" + maxItems+"  _currentIndex="+_currentIndex);
                    _current = null;
                }
            }
            return maxItems >= _currentIndex;
        }

        /// <summary>
        /// Reading the count again here lets items added since construction be enumerated.
        /// </summary>
        public void Reset()
        {
            _currentIndex = 0;
            _current = null;
            maxItems = _folder.Items.Count;
         }

        #endregion
        


        //Add a folder and specify that the folder is
        //a message folder because it will contain MailItem objects
        public override bool Add(string folderName)
        {
            bool result = true;
            try
            {                              
                _folder.Folders.Add(folderName, OlDefaultFolders.olFolderInbox);
            }
            catch (System.Exception e)
            {
                log("OutlookFolder.Add"+e.ToString()+"\n"+e.ToString());
              result = false;
            }
            return result;
        }
        void Folders_FolderAdd(MAPIFolder Folder)
        {
            log("Folder " + Folder.Name + " added to "+Name);
        }
        void Items_ItemAdd(object Item)
        {
            log("ItemAdd at Folder "+Name);
            MailItem mailItem = (MailItem)Item;
            log("Folder " + Name + " add " + mailItem.Subject + " creation" + mailItem.CreationTime);
           
        }
        void Items_ItemChange(object Item)
        {
            log("change "+Item);
        }
        void Items_ItemRemove()
        {
            log("folder remove item" );
        }

        void Folders_FolderChange(MAPIFolder Folder)
        {
            log("folder change item"+Folder.Name);
        }
	}
}
