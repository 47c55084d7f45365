/*
 * A label that draws its content from TextBlock rather than Text, where each entry is a rule, a
 * blank line or a one- or two-column text row, laid out from the top down. OnPaint both draws and
 * measures, and it ends by setting Height to the total so the control fits its rows. Setting
 * TextBlock calls OnPaint with null, which skips every drawing call but still runs the layout and
 * resizes the control.
 */
using System;
using System.Drawing;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace _veltavo.org.forms
{
	public class GSummary : System.Windows.Forms.Label
	{
		private System.Drawing.Drawing2D.LinearGradientMode _gradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
		private StringCollection text;
		private bool _gradient;
		private float _indent;
		private Color cLeft;
		private Color cRight;

		public StringCollection TextBlock
		{
			get { return text;}
			set
			{
				text = value;
				OnPaint(null);
			}
		}
		public float BlockIndent
		{
			get { return _indent;}
			set	{ _indent = value;}
		}
		public System.Drawing.Drawing2D.LinearGradientMode GradientMode
		{
			get { return _gradientMode;}
			set	{ _gradientMode = value;}
		}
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
		public bool HasGradient
		{
			get { return _gradient;}
			set { _gradient = value;}
		}

		public GSummary()
		{
			cLeft = SystemColors.ActiveCaption;
			cRight = SystemColors.Control;
			_indent = 0.1f;
			
			text = new StringCollection();
			text.Add("Gradien Label:");
			text.Add("-");
			text.Add("The gradient Label,1234");
			text.Add("Inbox, 0");
			text.Add(" 1234");
		}

		/// <summary>
		/// base.OnPaint is not called, so the label's own Text is never drawn. The gradient is
		/// drawn only when HasGradient is set during a real paint.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if(_gradient && e!=null)
			{
				Rectangle rectangle = new Rectangle(0, 0, this.Width, this.Height);

				System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(
					rectangle, cLeft, cRight,
					_gradientMode);				

				e.Graphics.FillRectangle(brush, rectangle);
			}


			SolidBrush sb = new SolidBrush(this.ForeColor);

			StringFormat strFormat = new StringFormat();
			// Trailing spaces count in measurements, so the space appended to each column is part
			// of its measured width.
			strFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
			strFormat.Alignment = StringAlignment.Far;
			strFormat.Trimming = StringTrimming.Character;
			RectangleF rectf;
			int y = 0;
			Pen pen = new Pen(this.ForeColor,2.0f);
			
			foreach(string line in text)
			{
				// Rules and left columns start at this fraction of the width: the default 0.1 on a
				// 200-pixel label gives 20.
				int indent = (int) (_indent*this.Width);
				
				if(line.Equals("-"))
				{
					// Each rule takes 4 pixels above and 4 below it; "--" draws two rules 4 pixels
					// apart and takes 12 pixels in all.
					y+=4;
					if(e !=null)
						e.Graphics.DrawLine(pen, indent,y,this.Width,y);
					y+=4;
				}
				else if(line.Equals("--"))
				{
					y+=4;
					if(e !=null)
						e.Graphics.DrawLine(pen, indent,y,this.Width,y);
					y+=4;
					if(e !=null)
						e.Graphics.DrawLine(pen, indent,y,this.Width,y);
					y+=4;
				}
				else if(line.Equals(""))
				{
					y+=this.Font.Height;
				}
				else
				{
					// Only the first two comma-separated fields are drawn: the first left-aligned
					// at the indent, the second flush right. A row without a comma is drawn flush
					// right. Each text row advances by the font height plus 2.
					string[] columns = line.Split(',');
					SizeF s;
					
					if(columns.Length>1 && e!=null)
					{
						string str =columns[0]+" ";
						strFormat.Alignment = StringAlignment.Near;
						s= e.Graphics.MeasureString(str, this.Font, this.Width, strFormat);
						
						rectf = new RectangleF(indent ,y, (int)s.Width, (int)s.Height);
						e.Graphics.DrawString(str, this.Font,sb ,rectf, strFormat);
						
						str =columns[1]+" ";
						strFormat.Alignment = StringAlignment.Far;
						s= e.Graphics.MeasureString(str, this.Font, this.Width, strFormat);
						rectf = new RectangleF(this.Width-(int)s.Width, y, (int)s.Width, this.Font.Height );
						e.Graphics.DrawString(str, this.Font,sb ,rectf, strFormat);
				   }
					else if(e!=null)
					{
						string str =columns[0]+" ";
						strFormat.Alignment = StringAlignment.Far;
						s= e.Graphics.MeasureString(str, this.Font, this.Width, strFormat);
						rectf = new RectangleF(this.Width-(int)s.Width, y, (int)s.Width, this.Font.Height );
						e.Graphics.DrawString(str, this.Font,sb ,rectf, strFormat);
					}

					y+=this.Font.Height+2;
				}
			}

			this.Height = y;
		}
	}
}
