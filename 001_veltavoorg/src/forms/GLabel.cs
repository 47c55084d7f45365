/*
 * A label that paints its background as a horizontal gradient from BeginColor on the left to
 * EndColor on the right. It then draws Text on top, centered horizontally, in ForeColor.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;


namespace _veltavo.org.forms
{
	public class GLabel : System.Windows.Forms.Label
	{
		private Color cLeft, cRight ;
		public Color BeginColor
		{
			get
			{
				return cLeft;
			}
			set
			{
				cLeft = value;
			}
		}
		public Color EndColor
		{
			get
			{
				return cRight;
			}
			set
			{
				cRight = value;
			}
		}
		public GLabel()
		{			
			cLeft = SystemColors.ActiveCaption;
			cRight = SystemColors.Control;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The gradient runs from (0,0) to (Width,0), so the color changes only across the
			// width.
			System.Drawing.Drawing2D.LinearGradientBrush brsh = new LinearGradientBrush(new Point(0, 0),
				new Point(this.Width, 0),
				cLeft,
				cRight);

			Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);
			e.Graphics.FillRectangle(brsh,rect);
			SolidBrush _Brush = new SolidBrush(this.ForeColor);
			StringFormat StringFmt = new StringFormat();

			StringFmt.Alignment = StringAlignment.Center; // 水平方向の配置

			e.Graphics.DrawString(
				this.Text,this.Font,
				_Brush,new RectangleF(0, this.Height/2 - this.Font.Height/2 , this.Width,Height), 
				StringFmt);
			brsh.Dispose();
			_Brush.Dispose();
			StringFmt.Dispose();

	}


	}
}
