/*
 * A Folder that represents a disabled folder with no content: it enumerates nothing, refuses Add,
 * returns an empty scan, never reports a change and gives Count -1.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace _veltavo.org.messaging
{
    public class GhostFolder : Folder
    {
        protected int _lastUnreadCount = -1;
        protected DateTime _lastNewMessagesScan = DateTime.Now;

        /// <summary>
        /// The full name serves as both name and full name; Folder's equality and hash use the full
        /// name.
        /// </summary>
        public GhostFolder(String fullname)
            : base(fullname, fullname)
        {

        }

        override public IEnumerator GetEnumerator()
        {

            // A disabled folder has no messages, so a foreach over it finds none.
            return new ArrayList().GetEnumerator();

        }

        public override bool  Add(string folderName)
        {
            return false;
        }

        public override IList scanForNewMessages(NewMailFeedback aMessage)
        {
            return new ArrayList();
            
        }

        public override bool hasChanged()
        {
            return false;
        }

        public override int Count
        {
            get { return -1; }
        }

        public override string ToString()
        {
            // With Folder's ToString, a full name of Inbox gives "[Disabled]Inbox (-1)".
            return "[Disabled]" + base.ToString();
        }

    }
}
