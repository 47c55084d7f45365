/*
 * Wraps an Outlook MailItem as the program's Message. The constructor copies headers, bodies,
 * size, sender and recipient fields, mostly through a Redemption SafeMailItem, and the overrides
 * pass move, copy, reply, delete and flag actions back to the wrapped item. A field is filled from
 * the item only if it is still empty at that point. A non-mail object yields a message whose text
 * body names its type and has no wrapped item, so the action methods need a mail-backed instance.
 */
using System;

using _veltavo.org.util;

using Microsoft.Office.Interop.Outlook;
using Redemption;

namespace _veltavo.org.messaging.Providers.Outlook
{
    public class OutlookMessage : Message
    {
        /// <summary>
        /// MoveMessage replaces this with the item that Outlook returns from Move.
        /// </summary>
        private MailItem _mailItem;
		private const string PR_TRANSPORT_MESSAGE_HEADERS =  "http://schemas.microsoft.com/mapi/proptag/0x007D001E";
		
		public void msg(string message)
		{
			Logger.log(message);
		}

			public MailItem OutlookMailItem
			{
				get
				{
					return _mailItem;
				}
			}
        public OutlookMessage(object messageObject, Folder parent) :
            base(parent)
        {
			if(messageObject is MailItem)
            {				
                try
                {
                    _mailItem = (MailItem)messageObject;
					
                    // Headers, bodies, sender and recipients are read through Redemption rather
                    // than the Outlook object model.
                    SafeMailItem safeMailItem = new SafeMailItemClass();
                    safeMailItem.Item = _mailItem;

					try
					{
					// Reads the transport headers by property tag; a failure is only logged, so a
					// message without headers still gets its bodies and addresses.
					setHeaders((string)safeMailItem.get_Fields(0x007D001E));
					}
					catch(System.Exception es)
					{
                        Logger.log("MessageProxy PR_TRANSPORT_MESSAGE_HEADERS Exception", es);
					}

					

                    // Empty bodies are skipped, so the body setters only receive content.
                    string body = safeMailItem.Body;
                    if( !String.IsNullOrEmpty(body) )
                        setTextBody(body);

                    string htmlbody = safeMailItem.HTMLBody;
                    if (!String.IsNullOrEmpty(htmlbody))
                        setHTMLBody(htmlbody);

					// Any error here is swallowed and the size stays unset.
					int size = -1;
					try
					{
						 size = _mailItem.Size;
						 if (size > -1)
							 setSize(size);
					}
					catch
					{}



					// Only empty fields are filled, so any value already set before this point is
					// kept.
					if (String.IsNullOrEmpty(Subject) )
					{
                        Subject = _mailItem.Subject;
						
					}
                    // Tries a combined name and address string first, then falls back to the bare
                    // sender name if that is empty.
                    if (String.IsNullOrEmpty(From))
                    {
                        From = AdressTools.createAdressString(safeMailItem.SenderName, safeMailItem.SenderEmailAddress);
                    }

                    //try simplestring
                    if (String.IsNullOrEmpty(From))
                    {
                        From = safeMailItem.SenderName;
                    }
                    if (String.IsNullOrEmpty(To))
                    {
                        To = safeMailItem.To;
                    }
					if (String.IsNullOrEmpty(CC))
					{
                        CC = safeMailItem.CC;
					}
					if (String.IsNullOrEmpty(BCC))
					{
                        BCC = safeMailItem.BCC;
					}

                    _receivedTime = _mailItem.ReceivedTime;


                }
				catch (System.Threading.ThreadAbortException e)
				{
					throw e;
				}
                catch (System.Exception e)
                {
                    Subject = "ERROR on (" + Subject + ") Message Initialisations ERROR! See Log File."+e.Message;
                    Logger.log("MessageInit Error", e);
                }
            }
            else
            {

				// Known Outlook item kinds replace the runtime COM type name in the log and in the
				// body text.
				string type = messageObject.GetType().Name;
				if (messageObject is ContactItem)
				{
					type="ContactItem";
				}
				if (messageObject is MailItem)
				{
					type="MailItem";
				}
				if (messageObject is PostItem)
				{
					type="PostItem";
				}
				if (messageObject is MeetingItem)
				{
					type="MeetingItem";
				}
				if (messageObject is DistListItem)
				{
					type="DistListItem";
				}
                this.setTextBody("MessageProxy : Wrong Message Type! type=" + type);

                Logger.log("MessageProxy : Wrong Message Type! type=" + type);
            }
            
        }
        
        public override void Display()
        {
            // Passing false opens the item without a modal window.
            _mailItem.Display(false);
        }

        /// <summary>
        /// Move returns the item in its new folder, and the wrapper switches to it and to the new
        /// parent only when it is non-null. A destination that is not an OutlookFolder fails the
        /// cast and returns false.
        /// </summary>
        public override bool MoveMessage(Folder dest)
        {
            bool result =true;
            try
            {
                OutlookFolder outlookDestFolder = (OutlookFolder)dest;
				MailItem mailItem = (MailItem) _mailItem.Move(outlookDestFolder.getMAPIFolder());
				if ( null!= mailItem)
				{
					_mailItem = mailItem;
					_parent = dest;
				}
				else
				{
                    Logger.log("MoveMessage : MailItem null");
				}
			
               
            }
            catch (System.Exception e)
            {
                Logger.log("MessageProxy - MoveMessage Error ", e); 
                msg("MessageProxy - dest Folder=" + dest);
                msg("Message : " + Subject + " | Form:" + From);
                result = false;
            }
            return result;
        }
        /// <summary>
        /// The getter refreshes the cached _unread from Outlook on every read; the setter writes
        /// both copies.
        /// </summary>
        public override bool UnRead
        {
            get
            {
                _unread = _mailItem.UnRead;
                return _unread;
            }
            set
            {
                _unread = value;
				_mailItem.UnRead = value;
            }
        }

        /// <summary>
        /// Copies the item and moves the copy, so the original stays where it is. Errors, including
        /// a destination that is not an OutlookFolder, are only logged, and no status is returned.
        /// </summary>
        public override void  CopyTo(Folder dest)
        {
            try
            {
                OutlookFolder outlookDestFolder = (OutlookFolder)dest;
				MailItem mailItem =(MailItem) _mailItem.Copy();
				mailItem.Move(outlookDestFolder.getMAPIFolder());
            }
            catch (System.Exception e)
            {
               msg("MessageProxy - CopyTo Error \n" + e.Message + "\n" + e.StackTrace);
                msg("MessageProxy - dest Folder=" + dest);
            }
        }
        /// <summary>
        /// The reply opens non-modally; a null reply is not shown.
        /// </summary>
        public override void Reply(bool ToAll)
        {
            MailItem replyMsg = null;
            if (ToAll)
            {
                replyMsg = _mailItem.ReplyAll();
            }
            else
            {
                replyMsg = _mailItem.Reply();
            }
            if (null != replyMsg)
            {
                replyMsg.Display(false);
            }
        }
        public override void Fowrward()
        {
            MailItem forwardedMailItem = _mailItem.Forward();
            forwardedMailItem.Display(false);
        }
        public override void Delete()
        {
            _mailItem.Delete();
        }
        public override string ToString()
        {
            return ParentFolder.FullName + " : " + Subject;

        }
        /// <summary>
        /// Uses the same remote status that scanForNewMessages skips.
        /// </summary>
        public override bool IsMarkedForDelete()
        {
            return _mailItem.RemoteStatus == OlRemoteStatus.olMarkedForDelete;
        }
        /// <summary>
        /// The setter casts the value straight to OlFlagStatus, so the two enums must share
        /// numbering. Red sets the red flag icon and clears categories. Any other value clears the
        /// icon, categories and flag request and forces olNoFlag, overriding the first assignment.
        /// The item is saved before the base value is set.
        /// </summary>
        public override FlagStatus FlagStatus
        {
            set
            {
			_mailItem.FlagStatus = (OlFlagStatus)value;
			if (value ==  FlagStatus.flagRed )
				{
					_mailItem.FlagIcon = OlFlagIcon.olRedFlagIcon;
					_mailItem.Categories = "";
				}
				else
				{
				   _mailItem.FlagIcon = OlFlagIcon.olNoFlagIcon;
				   _mailItem.Categories = null;
					_mailItem.FlagRequest = null;
					_mailItem.FlagStatus = OlFlagStatus.olNoFlag;
				}
				_mailItem.Save();
            base.FlagStatus = value;
			}
            get
            {
                return (FlagStatus)_mailItem.FlagStatus;
            }
        }
    }
}
