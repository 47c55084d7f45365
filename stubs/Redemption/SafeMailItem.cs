// Stand-in for Redemption (Interop.Redemption): SafeMailItem reads the fields of a mail item of the
// stand-in Outlook (Microsoft.Office.Interop.Outlook) straight from the item's .eml file.
using System;
using Microsoft.Office.Interop.Outlook;

namespace Redemption
{
    public class SafeMailItem
    {
        /// <summary>MAPI property tag of the raw transport headers (PR_TRANSPORT_MESSAGE_HEADERS).</summary>
        private const int PR_TRANSPORT_MESSAGE_HEADERS = 0x007D001E;
        private MailItem _item;

        public object Item { get { return _item; } set { _item = (MailItem)value; } }

        private MailItem Mail { get { return _item ?? throw new InvalidOperationException("SafeMailItem.Item is not set"); } }

        /// <summary>The raw header block for PR_TRANSPORT_MESSAGE_HEADERS; null for a property the file does not hold.</summary>
        public object get_Fields(int PropTag)
        {
            return PropTag == PR_TRANSPORT_MESSAGE_HEADERS ? Mail.TransportHeaders : null;
        }

        public string Body { get { return Mail.Body; } }
        public string HTMLBody { get { return Mail.HTMLBody; } }
        public string SenderName { get { return Mail.SenderName; } }
        public string SenderEmailAddress { get { return Mail.SenderEmailAddress; } }
        public string To { get { return Mail.To; } }
        public string CC { get { return Mail.CC; } }
        public string BCC { get { return Mail.BCC; } }
    }

    public class SafeMailItemClass : SafeMailItem { }
}
