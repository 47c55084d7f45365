/*
 * Edits one FolderList in place: lists its folders by full name, adds the folder the user picks
 * through the console's PickFolder and removes the selected one. The list's default folder is kept
 * across a removal, and a list without one takes its first active folder as the default. Used by
 * the settings window and the wizard pages.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _veltavo.org.messaging;
using renraVia.org.jcCore.settings;

namespace renraVia.org.jcCore.UI
{
	public class FolderListBox : UserControl
	{
		private ListBox _list = new ListBox();
		private Label _caption = new Label();
		private FolderList _folders;
		private jcConsole _con;

		public FolderListBox(string caption)
		{
			_caption.Text = caption;
			_caption.Dock = DockStyle.Top;
			_caption.Height = 18;
			_list.Dock = DockStyle.Fill;
			_list.IntegralHeight = false;
			_list.BackColor = SystemColors.Window;
			_list.ForeColor = SystemColors.WindowText;
			Panel buttons = new Panel();
			buttons.Dock = DockStyle.Right;
			buttons.Width = 86;
			Button add = new Button();
			add.Text = "Add...";
			add.SetBounds(8, 0, 76, 23);
			add.Click += new EventHandler(add_Click);
			Button remove = new Button();
			remove.Text = "Remove";
			remove.SetBounds(8, 28, 76, 23);
			remove.Click += new EventHandler(remove_Click);
			foreach (Button b in new Button[] { add, remove })
			{
				b.BackColor = SystemColors.Control;
				b.ForeColor = SystemColors.ControlText;
				buttons.Controls.Add(b);
			}
			Controls.Add(_list);
			Controls.Add(buttons);
			Controls.Add(_caption);
		}

		public void setList(FolderList folders, jcConsole con)
		{
			_folders = folders;
			_con = con;
			refreshList();
		}

		private void refreshList()
		{
			_list.Items.Clear();
			if (_folders == null) return;
			foreach (Folder f in _folders.GetFolders())
			{
				_list.Items.Add(f is GhostFolder ? f.FullName + " (not found)" : f.FullName);
			}
		}

		private void keepDefault(Folder def)
		{
			_folders.Default = def;
			if (_folders.Default == null && _folders.GetActiveFolders().Count > 0)
			{
				_folders.Default = (Folder)_folders.GetActiveFolders()[0];
			}
			refreshList();
		}

		private void add_Click(object sender, EventArgs e)
		{
			if (_folders == null || _con == null) return;
			Folder def = _folders.Default;
			_folders.addFolder(_con.PickFolder());
			keepDefault(def);
		}

		private void remove_Click(object sender, EventArgs e)
		{
			int i = _list.SelectedIndex;
			if (_folders == null || i < 0) return;
			Folder def = _folders.Default;
			_folders.removeFolder((Folder)_folders.GetFolders()[i]);
			keepDefault(def);
		}
	}
}
