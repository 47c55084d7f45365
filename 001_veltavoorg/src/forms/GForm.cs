/*
 * A form that paints its own background: a top-to-bottom gradient from BeginColor to EndColor over
 * the whole window size, with the form's Text drawn horizontally centered near the vertical
 * middle. The two colors are set after InitializeComponent, and the link color repeats EndColor's
 * default RGB.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _veltavo.org.forms
{
	public class GForm : System.Windows.Forms.Form
	{
		private Color cLeft;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private Color cRight;

		public Color BeginColor
		{
			get { return cLeft;}
			set { cLeft = value;}
		}
		public Color EndColor
		{
			get { return cRight;}
			set { cRight = value;}
		}

		public GForm()
		{
			InitializeComponent();
			cLeft = Color.FromArgb(234,240,255);
			cRight = Color.FromArgb(158,177,254);
		}
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Location = new System.Drawing.Point(48, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(104, 40);
			this.label1.TabIndex = 0;
			this.label1.Text = "label1";
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.Color.Transparent;
			this.button1.Location = new System.Drawing.Point(56, 136);
			this.button1.Name = "button1";
			this.button1.TabIndex = 1;
			this.button1.Text = "button1";
			// 
			// linkLabel1
			// 
			this.linkLabel1.BackColor = System.Drawing.Color.Transparent;
			this.linkLabel1.LinkColor = System.Drawing.Color.FromArgb(((System.Byte)(158)), ((System.Byte)(177)), ((System.Byte)(254)));
			this.linkLabel1.Location = new System.Drawing.Point(48, 80);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.TabIndex = 2;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "linkLabel1";
			// 
			// GForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label1);
			this.Name = "GForm";
			this.Text = "RenraVia";
			this.Load += new System.EventHandler(this.GForm_Load);
			this.ResumeLayout(false);
		}
		
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			Rectangle rectangle = new Rectangle(0, 0, this.Width, this.Height);

			System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(
					rectangle, cLeft, cRight,
					System.Drawing.Drawing2D.LinearGradientMode.Vertical);				

			e.Graphics.FillRectangle(brush, rectangle);


			SolidBrush sb = new SolidBrush(this.ForeColor);
			
			StringFormat strFormat = new StringFormat();
			strFormat.Alignment = StringAlignment.Center;
			
			// The top edge is half the height less half the font height, in integer math: a
			// 300-pixel form with a 13-pixel font starts the text at 144.
			RectangleF rectf = new RectangleF(0, this.Height/2-this.Font.Height/2, this.Width, this.Height );

			e.Graphics.DrawString(this.Text, this.Font,sb ,rectf, strFormat);
			brush.Dispose();
			sb.Dispose();
			strFormat.Dispose();
		}

		private void GForm_Load(object sender, System.EventArgs e)
		{
		}

	}
}
