/*
 * A wizard page control with a title, a description and a content panel that subclasses fill by
 * overriding populate. Setting Description re-estimates the description's height and moves the
 * panel 16 pixels below it; setting Title does not.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using _veltavo.org.util;

namespace _veltavo.org.wizard
{
	public class WizardPage : System.Windows.Forms.UserControl
	{
		public System.Windows.Forms.Panel panel1;
		
		private string _title = "Title";
		private string _text = "A description";
		private System.Windows.Forms.Label lbTitle;
		private System.Windows.Forms.Label labText;

		public WizardPage()
		{
			InitializeComponent();
			adjustPanel();
		}

		private void adjustPanel()
		{
			float txtWidth = labText.Font.SizeInPoints*labText.Text.Length;
			int lineHight = labText.Font.Height;
			float division = txtWidth/lbTitle.Width;
			labText.Width = lbTitle.Width;
			// The line count is estimated as point size times character count over the title
			// width, plus one, plus the count from Helper.countReturns. For example, 100
			// characters at 13.8 points over 640 pixels gives 1380/640, so 2+1 lines before that
			// count.
			labText.Height = (((int)division)+1+Helper.countReturns(labText.Text))*lineHight;

			Rectangle r = labText.Bounds;
			int hight = r.Y+r.Height+16;

			panel1.Location = new Point(16,hight);
		}

		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
				lbTitle.Text = value;
			}
		}
		public string Description
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
				labText.Text = value;
				adjustPanel();
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.lbTitle = new System.Windows.Forms.Label();
			this.labText = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Location = new System.Drawing.Point(8, 112);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(640, 288);
			this.panel1.TabIndex = 0;
			// 
			// lbTitle
			// 
			this.lbTitle.BackColor = System.Drawing.Color.Transparent;
			this.lbTitle.Font = new System.Drawing.Font("Franklin Gothic Medium", 21F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lbTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(214)), ((System.Byte)(223)), ((System.Byte)(245)));
			this.lbTitle.Location = new System.Drawing.Point(8, 16);
			this.lbTitle.Name = "lbTitle";
			this.lbTitle.Size = new System.Drawing.Size(640, 42);
			this.lbTitle.TabIndex = 4;
			this.lbTitle.Text = "Title";
			// 
			// labText
			// 
			this.labText.BackColor = System.Drawing.Color.Transparent;
			this.labText.Font = new System.Drawing.Font("Franklin Gothic Medium", 13.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labText.ForeColor = System.Drawing.Color.White;
			this.labText.Location = new System.Drawing.Point(8, 80);
			this.labText.Name = "labText";
			this.labText.Size = new System.Drawing.Size(79, 24);
			this.labText.TabIndex = 7;
			this.labText.Text = "Test Text";
			// 
			// WizardPage
			// 
			this.BackColor = System.Drawing.Color.RoyalBlue;
			this.Controls.Add(this.labText);
			this.Controls.Add(this.lbTitle);
			this.Controls.Add(this.panel1);
			this.ForeColor = System.Drawing.Color.White;
			this.Name = "WizardPage";
			this.Size = new System.Drawing.Size(664, 440);
			this.ResumeLayout(false);

		}
		#endregion
		public virtual void populate()
		{
		}
		public virtual bool CanGoNextPage()
		{
			return true;
		}
		public System.Windows.Forms.Panel Panel
		{
			get
			{
				// populate runs on every read of Panel, so an override must be safe to repeat.
				populate();
				return panel1;
			}
		}

	}
}
