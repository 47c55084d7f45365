/*
 * A borderless panel that paints a vertical gradient and then an etched three-dimensional border
 * on selected sides. The constructor sets defaults matching the DefaultValue attributes.
 * BorderSide and Border3DStyle repaint when changed. The gradient colors only take effect on the
 * next repaint. OnPaintBackground fills the gradient first, then OnPaint draws the border on top.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace _veltavo.org.forms
{
    /// <summary>
    /// A panel with with the No Border Style.
    /// </summary>
    [ToolboxBitmap(typeof(DividerPanel))]        
    [Designer(typeof(_veltavo.org.forms.DividerPanelDesigner))]
    [ToolboxItem(true)]
    public class DividerPanel : Panel
    {
        private Border3DSide borderSide;
        private Border3DStyle border3DStyle;
        private Color hBegin;
        private Color hEnd;

        public DividerPanel():base()
        {
            borderSide = Border3DSide.All;
            border3DStyle = Border3DStyle.Etched;
            // The standard Panel border is turned off, so the only visible edge is the one OnPaint
            // draws.
            this.BorderStyle = BorderStyle.None;
            // The default gradient runs from a pale blue at the top to a stronger blue at the
            // bottom.
            hBegin = System.Drawing.Color.FromArgb(213,230,251);
            hEnd = System.Drawing.Color.FromArgb(135, 180, 240);
        }
		
        [DefaultValue(Border3DSide.All)]
        [System.ComponentModel.Bindable(true)]
        [Description("Specifies the sides of the panel to apply a three-dimensional border to.")]
        [Category("Border Options")]
        public Border3DSide BorderSide
        {
            get
            {
                return borderSide;
            }

            set
            {
                // Invalidate is only called when the value really changes, so setting the same
                // side again causes no repaint.
                if(borderSide != value)
                {
                    borderSide = value;
                    this.Invalidate();
                }
            }
        }

        public Color BeginColor
        {
            get
            {
                return hBegin;
            }
            // No Invalidate here, so a new color shows only when the panel is next repainted for
            // another reason.
            set{ hBegin = value;}
        }

        public Color EndColor
        {
            get
            {
                return hEnd;
            }
            set{ hEnd = value;}
        }

        [Description("Specifies the style of the three-dimensional border.")]
        [DefaultValue(Border3DStyle.Etched)]
        [System.ComponentModel.Bindable(true)]
        [Category("Border Options")]
        public Border3DStyle Border3DStyle
        {
            get
            {
                return border3DStyle;
            }

            set
            {
                if(border3DStyle != value)
                {
                    border3DStyle = value;
                    this.Invalidate();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Drawn after base painting over the whole client rectangle, only on the sides in
            // borderSide, in the chosen style.
            ControlPaint.DrawBorder3D(e.Graphics, this.ClientRectangle, border3DStyle, borderSide);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // The base fill with BackColor stays visible in the bottom 4 pixels, which the
            // gradient leaves out.
            base.OnPaintBackground (e);
            // For a panel 100 pixels high, the gradient covers rows 0 to 95 and leaves the last 4
            // rows to the base fill; a panel 4 pixels high or less gets no gradient.
            Rectangle r = new Rectangle(0,0,this.Width,this.Height-4);
            if (r.Height > 0)
            {
                using (LinearGradientBrush myBrush = new LinearGradientBrush(r,hBegin,hEnd, LinearGradientMode.Vertical))
                    e.Graphics.FillRectangle(myBrush,r);
            }
        }
    }
}
