using System.Collections;
using _veltavo.org.messaging;

namespace renraVia.org.JMController.blockList
{
	/// <summary>
	/// Used to determine, which contacts are in the outlook contacts list.
	/// </summary>
	public class OutlookContactsProvider : contactItemsProvider
	{
         private Session _session;

         /// <summary>
         /// Used to create an <see cref="OutlookContactsProvider"/> instance.
         /// </summary>
         /// <param name="session">The <see cref="Session"/> instance to be used to access information.</param>
         public OutlookContactsProvider(Session session)
		{
            _session = session;
		}

		///<inheritdoc />
		public override IList getItems()
		{
			// Returns whatever e-mail list the session provides, and is read on each call.
			return _session.getContactsEmails();
		}
	}
}
