/*
 * The training pages shared by the setup and the learning wizard: the start page, a page editing
 * one folder list of the wizard's settings copy, and the summary. Leaving the summary hands the
 * edited copy to the console (learnAI trains over the console's current folders) and starts the
 * training; with modal set the wizard waits for it to finish.
 */
using System;
using _veltavo.org.messaging;
using _veltavo.org.wizard;
using renraVia.org.jcCore.settings;

namespace renraVia.org.jcCore.UI.Training
{
	public class StartPage : WizardPage
	{
		public StartPage()
		{
			Title = "Training";
			Description = "The filter learns from your mail. On the next pages choose folders\n"
				+ "holding only good messages and folders holding only junk.\n\nPress Next to continue.";
		}
	}

	public class FolderPage : WizardPage
	{
		private FolderList _list;

		public FolderPage(string listKey, jcConsole con, Settings settings)
		{
			_list = settings[listKey];
			Title = "Training folders";
			FolderListBox folders = new FolderListBox("Folders:");
			folders.setList(_list, con);
			folders.SetBounds(0, 0, 480, 200);
			panel1.Controls.Add(folders);
		}

		public override bool CanGoNextPage()
		{
			if (_list.GetActiveFolders().Count > 0) return true;
			System.Windows.Forms.MessageBox.Show("Please add at least one folder.", Title);
			return false;
		}
	}

	public class SummaryPage : WizardPage
	{
		private jcConsole _con;
		private Settings _settings;
		private bool _modal;
		private System.Windows.Forms.Label _folders = new System.Windows.Forms.Label();

		public SummaryPage(jcConsole con, Settings settings) : this(con, settings, false)
		{
		}

		public SummaryPage(jcConsole con, Settings settings, bool modal)
		{
			_con = con;
			_settings = settings;
			_modal = modal;
			Title = "Summary";
			Description = "The filter will learn from the messages in these folders.\nTraining starts when you go on.";
			_folders.SetBounds(0, 0, 620, 240);
			panel1.Controls.Add(_folders);
		}

		public override void populate()
		{
			_folders.Text = "Good mail:" + names(Settings.GOOD) + "\n\nJunk mail:" + names(Settings.BAD);
		}

		private string names(string key)
		{
			string s = "";
			foreach (Folder f in _settings[key].GetActiveFolders()) s += "\n    " + f.FullName;
			return s;
		}

		public override bool CanGoNextPage()
		{
			_con.setNewSetting(_settings);
			_con.learnAI(false, _modal);
			return true;
		}
	}
}
