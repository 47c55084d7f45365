/*
 * The setup wizard's own pages: the welcome page, the working folders (inboxes and junk folder),
 * the database choice and the closing page. Each puts its controls on the page's panel, which the
 * wizard shows; CanGoNextPage keeps the wizard on a page until what it asks for is there.
 * Finishing on the closing page marks the machine as installed, so the next start runs the
 * start-up check instead of this wizard.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using _veltavo.org.util;
using _veltavo.org.wizard;
using renraVia.org.jcCore.settings;

namespace renraVia.org.jcCore.UI.ConfigWizard
{
	public class IntoPage : WizardPage
	{
		public IntoPage()
		{
			Title = "Welcome";
			Description = "This wizard sets up the junk filter: the folders new mail arrives in,\n"
				+ "the junk folder, the database, and the training with your mail.\n\nPress Next to begin.";
		}
	}

	/// <summary>
	/// The two FolderListBoxes edit the FolderList objects held by the settings in place, so
	/// CanGoNextPage sees a folder as soon as it is added.
	/// </summary>
	public class WorkingFolder : WizardPage
	{
		private Settings _settings;

		public WorkingFolder(jcConsole con, Settings settings)
		{
			_settings = settings;
			Title = "Working folders";
			Description = "Choose the folders new mail arrives in, and the folder junk goes to:";
			FolderListBox inboxes = new FolderListBox("Inboxes:");
			inboxes.setList(settings[Settings.INBOXES], con);
			inboxes.SetBounds(0, 0, 320, 200);
			FolderListBox junk = new FolderListBox("Junk folder:");
			junk.setList(settings[Settings.SPAM], con);
			junk.SetBounds(330, 0, 320, 200);
			panel1.Controls.Add(inboxes);
			panel1.Controls.Add(junk);
		}

		public override bool CanGoNextPage()
		{
			// Only the junk folder is required here; the inboxes may stay empty. It counts active
			// folders, not every listed one.
			if (_settings[Settings.SPAM].GetActiveFolders().Count > 0) return true;
			MessageBox.Show("Please add a junk folder.", Title);
			return false;
		}
	}

	public class ChooseDB : WizardPage
	{
		private jcConsole _con;
		private Wizard _wizard;
		private Label _current = new Label();

		public ChooseDB(jcConsole con, Wizard wizard)
		{
			_con = con;
			_wizard = wizard;
			Title = "Database";
			Description = "The filter keeps what it learns in a database.\nKeep the current one or choose another:";
			_current.SetBounds(0, 0, 620, 40);
			Button choose = new Button();
			choose.Text = "Choose database...";
			choose.SetBounds(0, 48, 140, 25);
			choose.BackColor = System.Drawing.SystemColors.Control;
			choose.ForeColor = System.Drawing.SystemColors.ControlText;
			choose.Click += new EventHandler(choose_Click);
			panel1.Controls.Add(_current);
			panel1.Controls.Add(choose);
		}

		/// <summary>
		/// Called again after each database change, so the label follows the database that is
		/// actually open; if reading the info throws, the page says that none is open.
		/// </summary>
		public override void populate()
		{
			try
			{
				StringDictionary info = _con.AI_Info;
				// DBTYPE and DBPATH are read only while a database is open.
				_current.Text = _con.AI.IsOpen ? "Current database: " + info["DBTYPE"] + "\n" + info["DBPATH"] : "No database is open.";
			}
			catch (Exception ex)
			{
				Logger.log("ChooseDB", ex);
				_current.Text = "No database is open.";
			}
		}

		/// <summary>
		/// changeDatabaseDialog returns after its dialog closes; Activate brings the wizard back to
		/// the front, and populate then shows the database now open.
		/// </summary>
		private void choose_Click(object sender, EventArgs e)
		{
			_con.changeDatabaseDialog();
			_wizard.Activate();
			populate();
		}

		public override bool CanGoNextPage()
		{
			// The wizard cannot leave this page until a database is open.
			if (_con.AI.IsOpen) return true;
			MessageBox.Show("No database is open. Please choose one.", Title);
			return false;
		}
	}

	public class TheEnd : WizardPage
	{
		private jcConsole _con;
		private Label _state = new Label();

		public TheEnd(jcConsole con, Wizard wizard)
		{
			_con = con;
			Title = "Done";
			Description = "The junk filter is set up. New mail is checked as it arrives,\n"
				+ "and junk is moved to the junk folder.\n\nPress Finish to close the wizard.";
			_state.SetBounds(0, 0, 620, 60);
			panel1.Controls.Add(_state);
		}

		public override void populate()
		{
			try
			{
				StringDictionary info = _con.AI_Info;
				_state.Text = "Status: " + _con.AIStatusText + "\nGood messages learned: " + info["GOODMESSAGES"]
					+ "\nJunk messages learned: " + info["JUNKMESSAGES"];
			}
			catch (Exception ex)
			{
				Logger.log("TheEnd", ex);
				_state.Text = "";
			}
		}

		public override bool CanGoNextPage()
		{
			// Always returns true, so Finish is never blocked. The flag goes to the local
			// machine's properties, not the user's.
			_con.PropertiesLocalMachine.setProperty(UserProperties.IsINSTALLED, true);
			return true;
		}
	}
}
