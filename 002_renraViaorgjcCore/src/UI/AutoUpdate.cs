/*
 * The update checker's window, hidden until it has a notice to show. checkForNewVersion reads the
 * update notice on a background thread; when it announces a newer version, OnUpdate is raised there
 * and, as the user's POP_NEWVERSION setting allows, this window shows the version, the message, the
 * changes and the download address, which opens in the browser when clicked. Unforced checks (each
 * new-mail batch) run at most once a day. Forced checks after the start-up one come from the menu,
 * so they also say when no newer version exists or the check failed, and show a notice regardless
 * of the setting.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using _veltavo.org.util;
using renraVia.org.jcCore.settings;
using renraVia.org.jcCore.update;

namespace renraVia.org.jcCore.UI
{
	public class AutoUpdate : Form
	{
		public event DoOnUpdate OnUpdate;

		private jcConsole _console;
		/// <summary>
		/// When the last check started; MinValue until the start-up check.
		/// </summary>
		private DateTime _lastCheck = DateTime.MinValue;
		private Label _title;
		private TextBox _text;
		private LinkLabel _download;

		public AutoUpdate(jcConsole con)
		{
			_console = con;
			Text = "New version";
			ClientSize = new Size(420, 280);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;

			_title = new Label();
			_title.Font = new Font(Font.FontFamily, 10f, FontStyle.Bold);
			_title.SetBounds(16, 16, 388, 20);
			_text = new TextBox();
			_text.Multiline = true;
			_text.ReadOnly = true;
			_text.ScrollBars = ScrollBars.Vertical;
			_text.SetBounds(16, 44, 388, 160);
			_download = new LinkLabel();
			_download.SetBounds(16, 212, 388, 18);
			_download.LinkClicked += new LinkLabelLinkClickedEventHandler(download_LinkClicked);
			Button close = new Button();
			close.Text = "Close";
			close.SetBounds(329, 243, 75, 25);
			close.Click += new EventHandler(close_Click);
			CancelButton = close;
			Controls.AddRange(new Control[] { _title, _text, _download, close });
			// The manager keeps this one window, so closing it only hides it.
			FormClosing += new FormClosingEventHandler(AutoUpdate_FormClosing);
		}

		public void checkForNewVersion(Version current, string infoUrl, string downloadUrl, bool force)
		{
			if (!force && DateTime.Now - _lastCheck < TimeSpan.FromDays(1))
			{
				return;
			}
			bool fromMenu = force && _lastCheck != DateTime.MinValue;
			_lastCheck = DateTime.Now;
			Thread thread = new Thread(delegate() { check(current, infoUrl, downloadUrl, fromMenu); });
			thread.IsBackground = true;
			thread.Start();
		}

		private void check(Version current, string infoUrl, string downloadUrl, bool fromMenu)
		{
			try
			{
				UpdateInfo info = new UpdateInfo(current, infoUrl);
				if (info.HasUpdate && OnUpdate != null)
				{
					OnUpdate(info);
				}
				BeginInvoke(new MethodInvoker(delegate() { showResult(info, current, downloadUrl, fromMenu); }));
			}
			catch (Exception e)
			{
				Logger.log("AutoUpdate check", e);
			}
		}

		private void showResult(UpdateInfo info, Version current, string downloadUrl, bool fromMenu)
		{
			if (info.HasUpdate)
			{
				if (!fromMenu && !_console.Properties.AsBool(UserProperties.POP_NEWVERSION))
				{
					return;
				}
				_title.Text = "Version " + info.Version + " is available" + (info.IsCritical ? " (critical update)" : "");
				_text.Lines = (info.Message + "\n" + info.GlobalMessage + "\n\n" + info.ChangesTitle + "\n" + info.Changes).Split('\n');
				_download.Text = downloadUrl;
				Show();
				Activate();
			}
			else if (fromMenu)
			{
				MessageBox.Show(info.Exception != null
					? "The check for a new version failed: " + info.Exception.Message
					: "No new version is available; version " + current + " is the newest.", Text);
			}
		}

		private void download_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				Process.Start(_download.Text);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Text);
			}
		}

		private void close_Click(object sender, EventArgs e)
		{
			Hide();
		}

		private void AutoUpdate_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide();
			}
		}
	}
}
