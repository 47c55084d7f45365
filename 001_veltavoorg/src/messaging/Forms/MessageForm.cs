/*
 * A window showing one message: subject, sender, recipients (with copies), received time and
 * the body, the HTML body when there is one and the text body otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _veltavo.org.messaging.Forms
{
	public class MessageForm : Form
	{
		private MessageDispalyControl display;

		public MessageForm(Message message)
		{
			display = new MessageDispalyControl();
			display.Dock = DockStyle.Fill;
			this.Controls.Add(display);
			this.ClientSize = new Size(600, 450);
			this.Text = message.Subject;

			display.Caption = message.Subject;
			display.From = message.From;
			display.To = message.To;
			if(message.CC != null && message.CC.Length > 0)
			{
				display.To = message.To + "   Cc: " + message.CC;
			}
			display.Sent = message.Received.ToString();
			if(message.HTMLBody != null && message.HTMLBody.Length > 0)
			{
				display.Body = message.HTMLBody;
			}
			else
			{
				display.Body = message.Body;
			}
			display.RenderHTML();
		}
	}
}
