/*
 * The new-mail alert: a small window at the bottom right of the screen listing the good, possibly
 * good and uncertain messages UIManager hands it, and a tray icon. Opening an entry shows that
 * message in the inbox explorer; double-clicking the tray icon opens the explorer. UIManager calls
 * it from the new-mail worker thread, so every public member posts its work to the thread that
 * created the window. Closing only hides the window and empties the list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using renraVia.org.JMController;

namespace renraVia.org.jcCore.UI
{
	public class NewMailAlertForm : Form
	{
		private UIManager _ui;
		private jcConsole _con;
		private bool _enabledAlert;
		private ListView listMessages;
		private NotifyIcon notifyIcon;

		public NewMailAlertForm(UIManager ui, jcConsole con)
		{
			_ui = ui;
			_con = con;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.listMessages = new ListView();
			this.listMessages.Dock = DockStyle.Fill;
			this.listMessages.View = View.Details;
			this.listMessages.FullRowSelect = true;
			this.listMessages.Columns.Add("From", 110);
			this.listMessages.Columns.Add("Subject", 170);
			this.listMessages.Columns.Add("Class", 80);
			this.listMessages.ItemActivate += new EventHandler(listMessages_ItemActivate);

			this.notifyIcon = new NotifyIcon();
			this.notifyIcon.Icon = SystemIcons.Application;
			this.notifyIcon.Text = "New mail";
			this.notifyIcon.DoubleClick += new EventHandler(notifyIcon_DoubleClick);

			this.Controls.Add(this.listMessages);
			this.ClientSize = new Size(380, 160);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.TopMost = true;
			this.Text = "New Mail";
			this.FormClosing += new FormClosingEventHandler(NewMailAlertForm_FormClosing);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				notifyIcon.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Runs the call on the window's own thread, posting it when called from another one.
		/// </summary>
		private void onUIThread(MethodInvoker call)
		{
			if (this.IsDisposed)
			{
				return;
			}
			if (this.InvokeRequired)
			{
				this.BeginInvoke(call);
			}
			else
			{
				call();
			}
		}

		public bool EnabledAlert
		{
			get { return _enabledAlert; }
			set { _enabledAlert = value; }
		}

		public bool IconVisible
		{
			set { onUIThread(delegate() { notifyIcon.Visible = value; }); }
		}

		public void ShowAlertWindow()
		{
			onUIThread(delegate()
			{
				if (!_enabledAlert)
				{
					return;
				}
				Rectangle area = Screen.PrimaryScreen.WorkingArea;
				this.Location = new Point(area.Right - this.Width, area.Bottom - this.Height);
				this.Show();
			});
		}

		public void AddMessage(ClassifiedMessage aMessage)
		{
			onUIThread(delegate()
			{
				ListViewItem item = new ListViewItem(new string[] { aMessage.From, aMessage.Subject, aMessage.Class.ToString() });
				item.Tag = aMessage;
				listMessages.Items.Insert(0, item);
			});
		}

		private void listMessages_ItemActivate(object sender, EventArgs e)
		{
			foreach (ListViewItem item in listMessages.SelectedItems)
			{
				_ui.showInboxExplorer((ClassifiedMessage)item.Tag);
			}
		}

		private void notifyIcon_DoubleClick(object sender, EventArgs e)
		{
			_ui.showInboxExplorer();
		}

		private void NewMailAlertForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				listMessages.Items.Clear();
				this.Hide();
			}
		}
	}
}
