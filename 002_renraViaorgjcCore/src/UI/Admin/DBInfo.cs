/*
 * Shows the console's database and training information (AI_Info) and its rank (AIStatusText),
 * with buttons for the database jobs no other window reaches: change the database, back it up and
 * rebuild it. The information is read again after each job.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using _veltavo.org.util;

namespace renraVia.org.jcCore.UI.Admin
{
	public class DBInfo : Form
	{
		private jcConsole _con;
		private ListView _info = new ListView();
		private Label _status = new Label();

		public DBInfo(jcConsole con)
		{
			_con = con;
			Text = "Database Information";
			ClientSize = new Size(480, 380);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;

			_status.SetBounds(12, 12, 456, 20);
			_info.SetBounds(12, 36, 456, 290);
			_info.View = View.Details;
			_info.FullRowSelect = true;
			_info.Columns.Add("Entry", 150, HorizontalAlignment.Left);
			_info.Columns.Add("Value", 290, HorizontalAlignment.Left);
			Controls.Add(_status);
			Controls.Add(_info);
			addButton("Change...", 12, new EventHandler(change_Click));
			addButton("Back up", 104, new EventHandler(backup_Click));
			addButton("Rebuild...", 196, new EventHandler(rebuild_Click));
			// Close has no handler: its DialogResult closes the window when shown with ShowDialog,
			// and as CancelButton it also answers Escape.
			Button close = addButton("Close", 380, null);
			close.DialogResult = DialogResult.OK;
			CancelButton = close;
			// The information is read once here, before the window is shown.
			refreshInfo();
		}

		private Button addButton(string text, int x, EventHandler click)
		{
			Button b = new Button();
			b.Text = text;
			b.SetBounds(x, 340, 88, 25);
			if (click != null) b.Click += click;
			Controls.Add(b);
			return b;
		}

		private void refreshInfo()
		{
			_info.Items.Clear();
			// Any failure while reading is logged and shown in the status line; rows added before
			// the failure stay in the list.
			try
			{
				_status.Text = "Status: " + _con.AIStatusText;
				StringDictionary info = _con.AI_Info;
				// StringDictionary gives its keys in no set order and holds them in lower case, so
				// they are copied and sorted, and ToUpper shows them in capitals.
				ArrayList keys = new ArrayList(info.Keys);
				keys.Sort();
				foreach (string key in keys)
				{
					ListViewItem item = new ListViewItem(key.ToUpper());
					item.SubItems.Add(info[key]);
					_info.Items.Add(item);
				}
			}
			catch (Exception ex)
			{
				Logger.log("DBInfo", ex);
				_status.Text = "Database information could not be read: " + ex.Message;
			}
		}

		private void change_Click(object sender, EventArgs e)
		{
			// A null answer from the dialog counts as no change; the information is read again
			// either way.
			if (_con.changeDatabaseDialog() == null)
				MessageBox.Show("The database was not changed.", Text);
			refreshInfo();
		}

		private void backup_Click(object sender, EventArgs e)
		{
			try
			{
				// A backup leaves the shown information unchanged, so it is not read again; a
				// failure is only shown in a message box.
				_con.backupDatabase();
				MessageBox.Show("The database has been backed up.", Text);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Backup failed: " + ex.Message, Text);
			}
		}

		private void rebuild_Click(object sender, EventArgs e)
		{
			_con.createNewDatabase();
			// The information is read again so the list shows the entries of the rebuilt database.
			refreshInfo();
		}
	}
}
