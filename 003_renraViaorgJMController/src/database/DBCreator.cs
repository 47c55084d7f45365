/*
 * Shows a small fixed window that follows a SQLScriptManager as it submits commands: the
 * constructor hooks OnCommandSubmitted and sizes the progress bar to the manager's Count, the
 * handler shows each command and advances the bar, and Dispose unhooks the handler.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using util = _veltavo.org.util;

using _veltavo.org.Database.SQL;



namespace renraVia.org.JMController.database
{
	public class DBCreator : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;

		private SQLScriptManager _sm;

		public DBCreator(SQLScriptManager sm)
		{
			_sm = sm;
			_sm.OnCommandSubmitted += new _veltavo.org.Database.SQL.DLG_CommandSubmitted(this._sm_OnCommandSubmitted);
			InitializeComponent();
			progressBar1.Maximum = _sm.Count;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unhooking stops the manager from calling into this form after disposal; a new
				// delegate over the same target and method matches the one added.
				_sm.OnCommandSubmitted -= new _veltavo.org.Database.SQL.DLG_CommandSubmitted(this._sm_OnCommandSubmitted);
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(24, 64);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(352, 23);
			this.progressBar1.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(352, 23);
			this.label1.TabIndex = 1;
			this.label1.Text = "Creating new RenraVia Database";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(24, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(320, 23);
			this.label2.TabIndex = 2;
			this.label2.Text = "label2";
			// 
			// DBCreator
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(402, 104);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.progressBar1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DBCreator";
			this.ShowInTaskbar = false;
			this.Text = "RenraVia SQL Database Creator";
			this.Load += new System.EventHandler(this.DBCreator_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void DBCreator_Load(object sender, System.EventArgs e)
		{

		}

		private void _sm_OnCommandSubmitted(ScriptCommand command, string answer)
		{
			this.label2.Text = command.ToString();
			this.label2.Refresh();
			// Every command is displayed, but only one with an answer advances the bar.
			if (answer != null)
			{
				if (progressBar1.Value < progressBar1.Maximum)
				{
					progressBar1.Value += 1;
				}
				else
				{
					// Past the expected count the maximum grows by 25 so the increment stays in
					// range, e.g. maximum 10 at value 10 becomes 35 at value 11.
					progressBar1.Maximum += 25;
					progressBar1.Value += 1;
				}
			}
			progressBar1.Refresh();
		}

	}
}
