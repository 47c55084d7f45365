/*
 *created 27.07.2003 23:37:59
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using _veltavo.org.messaging;
using _veltavo.org.wizard ;

using _veltavo.org.util;
using renraVia.org.jcCore.messaging;
using renraVia.org.jcCore.settings;




namespace renraVia.org.jcCore.UI.Training {
	/// <summary>
	/// Four-page wizard: a start page, good-folder choice, junk-folder choice and a summary.
	/// </summary>
	public class LearnWizard:Wizard{
		private System.ComponentModel.IContainer components;
		private jcConsole _con;
		private Settings _currentSettings;

		public LearnWizard(jcConsole con){
			this._con=con;
			this.OnFinish+=new FinishWizard(LearnWizard_OnFinish);

			this.InitializeComponent();
			this._pages.Add(new StartPage());
			// The pages edit a clone, so the console's folder settings change only when the wizard
			// finishes.
			this._currentSettings = (Settings)this._con.FolderSettings.Clone();
			// Both folder pages and the summary share the same clone, so the summary shows the
			// choices made on earlier pages.
			FolderPage goodFolder = new FolderPage(Settings.GOOD,this._con,this._currentSettings);
			goodFolder.Description="Please select now the folder(s) containing good messages for training:";
			this._pages.Add(goodFolder);
			FolderPage badFolder = new FolderPage(Settings.BAD,this._con,this._currentSettings);
			badFolder.Description="Please select now the folder(s) containing junk messages for training:";
			this._pages.Add(badFolder);
			this._pages.Add(new SummaryPage(this._con,this._currentSettings));
			this.activate();
			
		}
		
		protected override void Dispose( bool disposing ){
			if( disposing )			{
				if(components != null)	{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		
		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent(){
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(706, 494);
			this.Name = "LearnWizard";
		}

		#endregion

		private void LearnWizard_OnFinish()
		{
			// Hands the edited copy to the console before closing the form.
			this._con.setNewSetting(this._currentSettings);
			this.Close();
		}
		
	}
}
