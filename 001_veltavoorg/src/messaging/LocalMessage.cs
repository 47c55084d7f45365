/*
 * A Message built from strings in memory: base receives null, and the constructors fill in the
 * body and subject, plus headers and HTML in the second form. It can only be displayed. Moving,
 * copying, replying, forwarding and deleting throw NotSupportedException, and it never reports
 * itself marked for deletion.
 */
using System;
using _veltavo.org.messaging.Forms;
using _veltavo.org.util;

namespace _veltavo.org.messaging
{
	public class LocalMessage :  Message
	{
		public LocalMessage(string subject,string body):base(null)
		{
			setTextBody(body);
			this["SUBJECT"] = subject;
		}
		public LocalMessage(string headers, string subject, string body, string htmlbody):base(null)
		{
			setTextBody(body);
			setHTMLBody(htmlbody);
			setHeaders(headers);
			Subject = subject;
		}
		public override void Display()
		{
			new MessageForm(this).Show();
		}
		public override bool MoveMessage(Folder dest)
		{
			Logger.log("Cannot Move TestMessage :"+Subject);
			throw new NotSupportedException("Cannot Move TestMessage");
		}
		public override void CopyTo(Folder dest)
		{
			Logger.log("Cannot Copy TestMessage :"+Subject);
			throw new NotSupportedException("Cannot Copy TestMessage");
		}
		public override void Reply(bool ToAll)
		{
			throw new NotSupportedException();
		}
		public override void Fowrward()
		{
			throw new NotSupportedException();
		}

		public override void Delete()
		{
			throw new NotSupportedException();
		}

		public override bool IsMarkedForDelete()
		{
			return false;
		}
		

	}
}
