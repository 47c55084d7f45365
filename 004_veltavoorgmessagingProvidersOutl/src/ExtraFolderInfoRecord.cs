/*
 * Perst-persisted scan state for one folder; each setter calls Modify so the change is stored.
 */
using System;
using Perst;
namespace _veltavo.org.messaging.Providers.Outlook
{
    public class ExtraFolderInfoRecord : Persistent
    {

        /// <summary>
        /// Starts at -1, so any real unread count first reads as a change in hasChanged.
        /// </summary>
        private int _lastUnreadCount = -1;
			private DateTime _LastMessagesScan = OutlookFolder.NO_DATE;
			public DateTime LastMessagesScan
			{
				get { return _LastMessagesScan; }
				set { _LastMessagesScan = value; Modify(); }
			}


			public int LastUnreadCount
			{
				get { return _lastUnreadCount; }
                set { _lastUnreadCount = value; Modify(); }
			}
    }
}
