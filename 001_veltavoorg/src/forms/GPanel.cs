/*
 * A Panel that paints its own gradient background, border, corner image and title strip.
 * OnPaintBackground runs first: it outlines the client area with the header gradient when a title
 * or header height is set, fills the inner area with the BeginColor-to-EndColor gradient and
 * blends Image into the bottom-right corner at Opacity. OnPaint then draws the header bar and the
 * centred white Header text when HasMiniTitle is true. The property setters only store values and
 * request no repaint, so changes show at the next paint.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Drawing.Drawing2D; 

namespace _veltavo.org.forms
{
    public class GPanel : Panel
    {
        public Color BeginColor { get { return cLeft; } set { cLeft = value; } }
        public int HeaderHeight { get { return _headerHeight; } set { _headerHeight = value; } }
       
        public Font HeaderFont { get { return _headerHont; } set { _headerHont = value; } }
        public string Header { get { return _header; } set { _header = value; } }

        public Color EndColor { get { return cRight; } set { cRight = value; } }
        public Color HeadBeginColor { get { return hBegin; } set { hBegin = value; } }
        public LinearGradientMode GradientMode { get { return _gradientMode; } set { _gradientMode = value; } }
        public System.Drawing.Image Image
        {
            get { return _image; }
            // Stores a copy as a new Bitmap and calls MakeTransparent on it; a null value is
            // ignored, so the current image stays.
            set { if (value != null) { _image = new Bitmap(value); _image.MakeTransparent(); } }
        }

        /// <summary>
        /// Alpha multiplier for the image, applied through a colour matrix: the default 0.25 draws
        /// it at a quarter of its alpha, and zero or below skips the image.
        /// </summary>
        public float Opacity { get { return _opacity; } set { _opacity = value; } }
        

        private Color cLeft;
        private Color cRight;
        private Color hBegin;
        private Color hEnd;
        private bool _miniTitle;
        private Bitmap _image;
        private LinearGradientMode _gradientMode;
        private float _opacity = .25F;
        
        public Color HeadEndColor { get { return hEnd; } set { hEnd = value; } }
        public bool HasMiniTitle { get { return _miniTitle; } set { _miniTitle = value; } }
        private string _header;
        private Font _headerHont;
     
        private int _headerHeight;


        public GPanel()
        {
            _miniTitle = true;
            _gradientMode = LinearGradientMode.Vertical;

            cLeft = Color.FromArgb(213, 230, 251);
            cRight = Color.FromArgb(135, 180, 240);
            hBegin = Color.FromArgb(55, 93, 184);
            hEnd = Color.FromArgb(67, 110, 182);
            // The header font starts as the panel's Font at construction time.
            _headerHont = this.Font = this.Font;
            
        }

        /// <summary>
        /// Lets other code paint this panel's background onto a given PaintEventArgs through the
        /// protected override below.
        /// </summary>
        public void PaintBackground(PaintEventArgs e)
        {
            this.OnPaintBackground(e);

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (_miniTitle)
            {
                Rectangle fullTop = this.ClientRectangle;
                Rectangle topRect;


                // A header height of 0 sizes the bar from the font: a font 15 pixels high gives a
                // 17-pixel bar starting at (1,1), inside the border.
                if (_headerHeight == 0)
                {
                    topRect = new Rectangle(1, 1, Width - 1, _headerHont.Height + 2);
                }
                else
                {
                    topRect = new Rectangle(1, 1, Width - 1, _headerHeight);
                }
                LinearGradientBrush aBr = new LinearGradientBrush(topRect, hBegin, hEnd, LinearGradientMode.Vertical);
                e.Graphics.FillRectangle(aBr, topRect);
                aBr.Dispose();
                
                if (_header != null)
                {
                   

                    SolidBrush textBrush = new SolidBrush(Color.White);
                    StringFormat drawFormat = new StringFormat();
                    drawFormat.Alignment = StringAlignment.Far;

                    // Width is estimated as point size times character count, not measured: a
                    // 9-point font and a 10-character header give a 90-pixel box at Width/2 - 45,
                    // so the box sits centred and Center alignment centres the text in it.
                    int headerTextWidth = (int)(_headerHont.SizeInPoints * _header.Length);
                    int left = this.Width / 2 - headerTextWidth / 2;
                    RectangleF drawRect = new RectangleF(left, 2, headerTextWidth, _headerHont.Height + 2);

                    drawFormat.Alignment = StringAlignment.Center;
                    if (e != null)
                    {
                        e.Graphics.DrawString(_header, _headerHont, textBrush, drawRect, drawFormat);
                        textBrush.Dispose();
                        drawFormat.Dispose();
                        return;

                    }
                }
            }
        }  

        protected override void OnPaintBackground(PaintEventArgs e)
        {

            Rectangle fullRect = this.ClientRectangle;

            // The outline uses the header colours; the fill is then shrunk by 3 pixels on each
            // side, so a 200x100 client area is filled from (3,3) at 194x94 and the border stays
            // visible.
            if (_miniTitle || (_headerHeight > 0))
            {
                LinearGradientBrush aBr = new LinearGradientBrush(fullRect, hBegin, hEnd, LinearGradientMode.Vertical);
                Pen p  = new Pen(aBr, 2);
                e.Graphics.DrawRectangle(p, fullRect);
                p.Dispose();
                aBr.Dispose();
                
                fullRect.Offset(3, 3);
                fullRect.Height = fullRect.Height - 6;
                fullRect.Width = fullRect.Width - 6;
            }

            LinearGradientBrush br = new LinearGradientBrush(fullRect, cLeft, cRight, _gradientMode);

            e.Graphics.FillRectangle(br, fullRect);
            br.Dispose();

            // Draw image.
            if ((_image != null) && _opacity > 0)
            {
                
                // Anchors the image to the bottom-right corner of the panel.
                int x = this.Width - _image.Width;
                int y = (this.Height - _image.Height);
                Rectangle imageRectangle = new Rectangle(x, y, _image.Width, _image.Height);
               
                Rectangle clipRectangle = e.ClipRectangle;
                Region clipRegion = e.Graphics.Clip;
                RectangleF clipBounds = e.Graphics.ClipBounds;
                bool isClipEmpty = e.Graphics.IsClipEmpty;
                clipRegion.Dispose();

                // The image is drawn only when it overlaps the area being repainted.
                if (imageRectangle.IntersectsWith(e.ClipRectangle))
                {
                    ColorMatrix colorMatrix = new ColorMatrix();
                    // Identity for red, green, blue and the homogeneous term, with alpha scaled by
                    // Opacity, so only transparency changes.
                    colorMatrix.Matrix00 = colorMatrix.Matrix11 = colorMatrix.Matrix22 = colorMatrix.Matrix44 = 1.0f;
                    colorMatrix.Matrix33 = _opacity;
                    ImageAttributes imageAttributes = new ImageAttributes();
                    imageAttributes.SetColorMatrix(colorMatrix);
                    e.Graphics.DrawImage(_image, imageRectangle, 0, 0, _image.Width, _image.Height, GraphicsUnit.Pixel, imageAttributes);
                    
                }
            }
        }
    }
}
