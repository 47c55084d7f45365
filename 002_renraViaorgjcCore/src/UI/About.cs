/*
 * The product's name, version and service pack, copyright and web address; the address opens the
 * home page.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using renraVia.org.jcCore.factory;

namespace renraVia.org.jcCore.UI
{
	public class About : Form
	{
		/// <summary>
		/// All controls are built here with fixed bounds; the labels are 348 pixels wide, so a
		/// longer text is not shown in full.
		/// </summary>
		public About(jcConsole con)
		{
			Text = "About";
			ClientSize = new Size(380, 170);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;

			Label name = new Label();
			name.Text = jcFactory.ApplicationData["NAME"];
			name.Font = new Font(Font.FontFamily, 11f, FontStyle.Bold);
			name.SetBounds(16, 16, 348, 24);
			Label version = new Label();
			// Trim drops the space left at the end when ServicePackInfo is empty, and any leading
			// space.
			version.Text = ("Version " + jcFactory.VERSION + " " + jcFactory.ServicePackInfo).Trim();
			version.SetBounds(16, 46, 348, 18);
			Label copyright = new Label();
			copyright.Text = jcFactory.ApplicationData["COPYRIGHT"];
			copyright.SetBounds(16, 70, 348, 18);
			LinkLabel url = new LinkLabel();
			url.Text = jcFactory.ApplicationData["URL"];
			url.SetBounds(16, 94, 348, 18);
			url.LinkClicked += new LinkLabelLinkClickedEventHandler(url_LinkClicked);
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(289, 132, 75, 25);
			// OK serves as accept and cancel button, so Enter and Escape both close the dialog
			// with DialogResult.OK.
			AcceptButton = ok;
			CancelButton = ok;
			Controls.AddRange(new Control[] { name, version, copyright, url, ok });
		}

		private void url_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// A failure to open the page is shown in a message box under this window's title
				// instead of leaving the click handler.
				jcFactory.GoHomePage();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Text);
			}
		}
	}
}
