/*
 * A reading pane for one mail: subject, sender, recipients and sent time above the body. The
 * setters only store the values; RenderHTML puts them on screen. The body is shown as plain
 * text: a body holding HTML markup loses its tags and keeps line breaks and entities decoded.
 */
using System;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace _veltavo.org.messaging.Forms
{
	public class MessageDispalyControl : UserControl
	{
		private Label lbCaption;
		private Label lbFrom;
		private Label lbTo;
		private Label lbSent;
		private TextBox tbBody;
		private string _caption = "", _from = "", _to = "", _sent = "", _body = "";

		public MessageDispalyControl()
		{
			lbCaption = newHeaderLabel(new Font("Tahoma", 10F, FontStyle.Bold));
			lbFrom = newHeaderLabel(null);
			lbTo = newHeaderLabel(null);
			lbSent = newHeaderLabel(null);
			tbBody = new TextBox();
			tbBody.Multiline = true;
			tbBody.ReadOnly = true;
			tbBody.BackColor = SystemColors.Window;
			tbBody.ScrollBars = ScrollBars.Both;
			tbBody.Dock = DockStyle.Fill;
			// Docked controls are laid out from the last added, so the body goes first.
			this.Controls.AddRange(new Control[] { tbBody, lbSent, lbTo, lbFrom, lbCaption });
			this.Size = new Size(400, 300);
		}

		private static Label newHeaderLabel(Font font)
		{
			Label l = new Label();
			l.Dock = DockStyle.Top;
			l.AutoEllipsis = true;
			if(font != null)
			{
				l.Font = font;
			}
			l.Height = (font == null ? Control.DefaultFont : font).Height + 6;
			return l;
		}

		public string Caption
		{
			get { return _caption; }
			set { _caption = value; }
		}

		public string From
		{
			get { return _from; }
			set { _from = value; }
		}

		public string To
		{
			get { return _to; }
			set { _to = value; }
		}

		public string Sent
		{
			get { return _sent; }
			set { _sent = value; }
		}

		public string Body
		{
			get { return _body; }
			set { _body = value; }
		}

		public void RenderHTML()
		{
			lbCaption.Text = _caption;
			lbFrom.Text = "From: " + _from;
			lbTo.Text = "To: " + _to;
			lbSent.Text = "Sent: " + _sent;
			tbBody.Text = ToPlainText(_body);
			tbBody.Select(0, 0);
		}

		/// <summary>
		/// A text counts as HTML when it has a closing tag, a line break tag or an html element;
		/// a text such as "&lt;No Message&gt;" stays as it is.
		/// </summary>
		public static string ToPlainText(string body)
		{
			if(body == null)
			{
				return "";
			}
			string text = body;
			if(Regex.IsMatch(text, @"</|<br|<html", RegexOptions.IgnoreCase))
			{
				text = Regex.Replace(text, @"<(script|style|head)\b.*?</\1\s*>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				text = Regex.Replace(text, @"\s*\n\s*", " ");
				text = Regex.Replace(text, @"<br\s*/?>|</(p|div|tr|li|h\d)\s*>", "\n", RegexOptions.IgnoreCase);
				text = Regex.Replace(text, @"<[^>]*>", "");
				text = WebUtility.HtmlDecode(text);
				text = Regex.Replace(text, @"\n[ \t]+", "\n");
				text = Regex.Replace(text, @"\n{3,}", "\n\n").Trim();
			}
			return Regex.Replace(text, @"\r?\n", "\r\n");
		}
	}
}
