/*
 * The settings window. It edits copies of the folder lists and of the trusted and blocked sender
 * lists, and the user properties: pop-ups, recovering senders, algorithm, tokenizer and training
 * options. setFacade hands it the console, whose PickFolder adds folders and whose properties are
 * shown. OK writes the properties and saves the two sender lists to their files; the caller takes
 * the edited copies through getSettings, getWhiteList and getBlackList. Cancel changes nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using renraVia.org.jcCore.settings;
using renraVia.org.JMController.blockList;
using renraVia.org.JMController.compute;

namespace renraVia.org.jcCore.UI
{
	public class SettingForm : Form
	{
		/// <summary>
		/// LIST_KEYS and LIST_NAMES are matched by index: entry i of the combo box edits the
		/// settings list under key i. Any new list needs an entry at the same place in both arrays.
		/// </summary>
		private static string[] LIST_KEYS = { Settings.INBOXES, Settings.SPAM, Settings.GOOD, Settings.BAD, Settings.EXTERNAL_SPAM_BOXES };
		private static string[] LIST_NAMES = { "Inboxes", "Junk folder", "Good training folders", "Junk training folders", "External junk folders" };
		/// <summary>
		/// OPTION_KEYS, OPTION_NAMES and _options are matched by index: checkbox i reads and writes
		/// key i. _options is sized from OPTION_KEYS, so OPTION_NAMES needs at least as many
		/// entries or the constructor throws.
		/// </summary>
		private static string[] OPTION_KEYS = { UserProperties.POP_NEWMAIL, UserProperties.POPUP_GOOD, UserProperties.POPUP_UNCERTAIN,
			UserProperties.POPUP_JUNK, UserProperties.POP_NEWVERSION, UserProperties.AI_USE_DoubleTokens, UserProperties.AI_USE_UseTokenDegenerator,
			UserProperties.TRAINOPT_SYNCOUTLOOK, UserProperties.TRAINOPT_DETERMINE_FRENDLY, UserProperties.TRAINOPT_MAKEBACKUP };
		private static string[] OPTION_NAMES = { "Show the new-mail alert", "Open the inbox explorer for good mail",
			"Open the inbox explorer for uncertain mail", "Open the inbox explorer for junk", "Tell me about new versions",
			"Use word pairs (double tokens)", "Use degenerated tokens", "After training, add the contacts to the trusted senders",
			"Determine friendly senders when training", "Back up the database after training" };

		private Settings _settings;
		private BlockList _white;
		private BlockList _black;
		private jcConsole _con;
		private ComboBox _listKey = new ComboBox();
		private FolderListBox _folders = new FolderListBox("Folders:");
		private CheckBox[] _options = new CheckBox[OPTION_KEYS.Length];
		private ComboBox _recover = new ComboBox();
		private ComboBox _algorithm = new ComboBox();

		public SettingForm(Settings settings, BlockList white, BlockList black)
		{
			// Works on clones, so nothing the user does here touches the caller's objects. Cancel
			// just drops the clones; OK hands them back through the getters.
			_settings = (Settings)settings.Clone();
			_white = (BlockList)white.Clone();
			_black = (BlockList)black.Clone();

			Text = "Settings";
			ClientSize = new Size(520, 420);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;

			TabControl tabs = new TabControl();
			tabs.SetBounds(8, 8, 504, 366);

			TabPage folders = new TabPage("Folders");
			_listKey.DropDownStyle = ComboBoxStyle.DropDownList;
			_listKey.Items.AddRange(LIST_NAMES);
			_listKey.SetBounds(8, 10, 300, 21);
			_listKey.SelectedIndexChanged += new EventHandler(listKey_Changed);
			_folders.SetBounds(8, 40, 480, 290);
			folders.Controls.Add(_listKey);
			folders.Controls.Add(_folders);

			TabPage options = new TabPage("Options");
			for (int i = 0; i < OPTION_KEYS.Length; i++)
			{
				_options[i] = new CheckBox();
				_options[i].Text = OPTION_NAMES[i];
				// The checkboxes are 22 pixels apart. The tenth (i = 9) sits at y = 206 and ends
				// at 226, above the first combo label at 236.
				_options[i].SetBounds(10, 8 + i * 22, 470, 20);
				options.Controls.Add(_options[i]);
			}
			// addCombo puts the box 20 pixels below its label, so this box spans 256 to 277, clear
			// of the next label at 284.
			addCombo(options, "Add the sender of a recovered message to the trusted senders:", _recover, 236,
				new object[] { "ASK", "ADD", "NO" });
			addCombo(options, "Algorithm (used from the next start):", _algorithm, 284,
				new object[] { RobinsonComputer.NAME, GrahamComputer.NAME, GrahamRobinsonComputer.NAME });

			tabs.TabPages.AddRange(new TabPage[] { folders, options,
				senderPage("Trusted senders", _white), senderPage("Blocked senders", _black) });

			Button ok = new Button();
			ok.Text = "OK";
			ok.SetBounds(356, 384, 75, 25);
			ok.Click += new EventHandler(ok_Click);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(437, 384, 75, 25);
			CancelButton = cancel;
			Controls.AddRange(new Control[] { tabs, ok, cancel });
			// Set last, so listKey_Changed runs only after _folders exists. _con is still null
			// here, so Add in the folder box does nothing until setFacade passes the console.
			_listKey.SelectedIndex = 0;
		}

		private static void addCombo(TabPage page, string text, ComboBox box, int y, object[] values)
		{
			Label label = new Label();
			label.Text = text;
			label.SetBounds(10, y, 470, 18);
			box.DropDownStyle = ComboBoxStyle.DropDownList;
			box.Items.AddRange(values);
			box.SetBounds(10, y + 20, 220, 21);
			page.Controls.Add(label);
			page.Controls.Add(box);
		}

		/// <summary>
		/// A page listing the addresses of one sender list, with a field to add one and a button to
		/// remove the selected one.
		/// </summary>
		private static TabPage senderPage(string title, BlockList list)
		{
			TabPage page = new TabPage(title);
			ListBox addresses = new ListBox();
			addresses.SetBounds(8, 38, 380, 292);
			addresses.IntegralHeight = false;
			addresses.BackColor = SystemColors.Window;
			TextBox address = new TextBox();
			address.SetBounds(8, 10, 380, 20);
			Button add = new Button();
			add.Text = "Add";
			add.SetBounds(396, 8, 90, 23);
			Button remove = new Button();
			remove.Text = "Remove";
			remove.SetBounds(396, 38, 90, 23);
			// Rebuilds the whole list from list.Items after every change, so the display shows
			// what the list holds, not what was typed.
			MethodInvoker fill = delegate
			{
				addresses.Items.Clear();
				foreach (object a in list.Items) addresses.Items.Add(a);
			};
			// Adds whatever the field holds, clears it and refills the list.
			add.Click += delegate { list.AddContact(address.Text); address.Text = ""; fill(); };
			remove.Click += delegate
			{
				// Removes by the shown text of the selected entry; with nothing selected it only
				// refills.
				if (addresses.SelectedItem != null) list.DeleteContact(addresses.SelectedItem.ToString());
				fill();
			};
			fill();
			page.Controls.AddRange(new Control[] { address, add, addresses, remove });
			return page;
		}

		private void listKey_Changed(object sender, EventArgs e)
		{
			// Hands the box the cloned settings' list for the chosen key, so folder edits go to
			// the clone that getSettings returns.
			_folders.setList(_settings[LIST_KEYS[_listKey.SelectedIndex]], _con);
		}

		/// <summary>
		/// Must run before the form is shown: it passes the console to the folder box and loads the
		/// checkboxes and combo boxes from the user properties.
		/// </summary>
		public void setFacade(jcConsole con)
		{
			_con = con;
			listKey_Changed(this, EventArgs.Empty);
			UserProperties p = con.Properties;
			for (int i = 0; i < OPTION_KEYS.Length; i++)
			{
				// A property that cannot be read as a bool shows unchecked; OK then writes it back
				// as false.
				try { _options[i].Checked = p.AsBool(OPTION_KEYS[i]); }
				catch (Exception) { _options[i].Checked = false; }
			}
			select(_recover, p.AsString(UserProperties.ADDRECOVERCONTACT));
			select(_algorithm, p.AsString(UserProperties.AI_ALGORYTHM));
		}

		/// <summary>
		/// A null or unknown value selects the first item. For example, a recover setting of
		/// "MAYBE" shows "ASK", and an unknown algorithm shows RobinsonComputer.NAME.
		/// </summary>
		private static void select(ComboBox box, string value)
		{
			int i = value == null ? -1 : box.Items.IndexOf(value);
			box.SelectedIndex = i < 0 ? 0 : i;
		}

		/// <summary>
		/// Properties are written only when setFacade has run. The two sender lists are saved to
		/// their files in either case. Folder edits are not saved here; they stay in the clone for
		/// the caller. Setting DialogResult closes a modal dialog.
		/// </summary>
		private void ok_Click(object sender, EventArgs e)
		{
			if (_con != null)
			{
				UserProperties p = _con.Properties;
				for (int i = 0; i < OPTION_KEYS.Length; i++)
				{
					p.setProperty(OPTION_KEYS[i], _options[i].Checked);
				}
				p.setProperty(UserProperties.ADDRECOVERCONTACT, (string)_recover.SelectedItem);
				p.setProperty(UserProperties.AI_ALGORYTHM, (string)_algorithm.SelectedItem);
			}
			_white.persist();
			_black.persist();
			DialogResult = DialogResult.OK;
		}

		public Settings getSettings()
		{
			return _settings;
		}

		public BlockList getWhiteList()
		{
			return _white;
		}

		public BlockList getBlackList()
		{
			return _black;
		}
	}
}
