/*
 * A group box that replaces its background with a top-to-bottom gradient and draws its caption
 * centered over it. The two colors are read only while painting, so changing them shows on the
 * next repaint. The base background is not painted.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace _veltavo.org.forms
{
    public class GGroupBox : GroupBox
    {
        private Color cLeft;
        private Color cRight;

        /// <summary>
        /// Gets and sets the start color of the gradient brush.
        /// </summary>
        public Color BeginColor
        {
            get 
            {
                return cLeft;
            }
            set {cLeft = value;}
        }

        /// <summary>
        /// Gets and sets the end color of the gradient brush.
        /// </summary>
        public Color EndColor
        {
            get
            {
                return cRight;
            }
            set {cRight = value;}
        }
        
        /// <summary>
        /// Creates a new gradient group box.
        /// </summary>
        public GGroupBox() : base()
        {
            cLeft = Color.FromArgb(234,240,255);
            cRight = Color.FromArgb(158,177,254);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Gradient background
            Rectangle r = new Rectangle(0,0,this.Width, this.Height);
            // Vertical mode runs cLeft at the top to cRight at the bottom, despite the left and
            // right names.
            LinearGradientBrush myBrush = new LinearGradientBrush(r, cLeft,cRight, LinearGradientMode.Vertical);
            e.Graphics.FillRectangle(myBrush,r);

            // Caption Text
            SolidBrush myTextBrush = new SolidBrush(this.ForeColor);
            // Centers the caption horizontally in the box's full width.
            StringFormat myFormat = new StringFormat();
            myFormat.Alignment = StringAlignment.Center;
            // The top edge is the middle minus half the font height in integer pixels. A height of
            // 100 and a font of 14 put the text at y = 50 - 7 = 43.
            RectangleF rXF  = new RectangleF(0, this.Height / 2 - this.Font.Height / 2, this.Width, this.Height); 

            e.Graphics.DrawString(this.Text, this.Font, myTextBrush, rXF, myFormat);
            myBrush.Dispose();
            myTextBrush.Dispose();
            myFormat.Dispose();
            
        }
    }
}
