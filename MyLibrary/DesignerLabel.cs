using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MyLibrary
{
    /// <summary>
    /// Class to create Menu items in the foldout panel menu material from which is derived from Label
    // item label objects to act as menu items and provides the visual feedback to the user to give a sense
    // of life to what would otherwise be a static menu system. Some properties inherited from Label are hidden
    // by the new Item Label.
    /// </summary>
    public class DesignerLabel : System.Windows.Forms.Label
    {
        /// <summary>
        /// A Label that draws its own text from this.Text. Hover highlighting is painted straight
        /// onto the window outside of OnPaint, so any repaint replaces it with the plain look.
        /// </summary>
        private Color gMouseOverColor;
        private Color gMouseOverBorderColor;
        private BorderStyle gBorderStyle;
        private Color gTextColor;
        private Point gDrawTextPt;
        private Color gTextShadowColor = Color.FromArgb(64, 32, 32, 32);
        private string gText;
        private bool gPrintWithShadowing;

        /// <summary>
        /// Standard constructor (stores the text to display) 
        /// </summary>
        public DesignerLabel(string text)
        {
            gBorderStyle = BorderStyle.FixedSingle;
            gMouseOverColor = Color.FromArgb(255, 193, 210, 238);
            gMouseOverBorderColor = Color.FromArgb(255, 123, 140, 255);
            gTextColor = Color.Black;
            gDrawTextPt = new Point(2, 2);
            gText = text;
            // The base Text starts empty and the constructor argument is kept in gText, which
            // nothing here reads. Drawing uses this.Text, which AddPanel sets afterwards.
            this.Text = "";
        }

        /// <summary>
        /// the color displayed behind the item when mouse is over the item (quasi-transparent)
        /// </summary>
        public Color MouseOverColor
        {
            get { return gMouseOverColor; }
            set { gMouseOverColor = value; }
        }

        /// <summary>
        /// the color displayed as the border behind the item when mouse is over (quasi-transparent)
        /// </summary>
        public Color MouseOverBorderColor
        {
            get { return gMouseOverBorderColor; }
            set { gMouseOverBorderColor = value; }
        }

        /// <summary>
        /// the color of the foreground color of the actual item.
        /// </summary>
        public Color TextColor
        {
            get { return gTextColor; }
            set { gTextColor = value; }
        }

        /// <summary>
        /// Sets whether to draw the drop shadow behind the item's contents
        /// </summary>
        public bool PrintWithShadowing
        {
            get { return gPrintWithShadowing; }
            set { gPrintWithShadowing = value; }
        }


        /// <summary>
        /// Sets whether to draw the border behind the item's contents when mouse hovers over the item
        /// </summary>
        public BorderStyle MouseOverBorderStyle
        {
            get { return gBorderStyle; }
            set { gBorderStyle = value; }
        }

        /// <summary>
        /// Assigns a new object instance of FontSetting for the item to assume 
        /// </summary>
        public Font FontSetting
        {
            set
            {
                this.Font = value;
            }
        }

        /// <param name="e">the Event Args that are created when item receives a Mouse Over signal</param>
        protected override void OnMouseEnter(EventArgs e)
        {
            // Drawing with a Graphics created from the window handle is temporary. The next
            // OnPaint wipes it, which is why OnMouseLeave does not need to restore anything beyond
            // redrawing the background.
            Graphics g = Graphics.FromHwnd(this.Handle);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            SolidBrush br = new SolidBrush(gMouseOverColor);
            SolidBrush br1 = new SolidBrush(gMouseOverBorderColor);
            Pen p = new Pen(br1, 1.0f);
            if (MouseOverBorderStyle == BorderStyle.FixedSingle)
            {
                g.DrawRectangle(p, 1, 1, this.Width - 2, this.Height - 2);
            }
            // The fill starts inside the 1-pixel border at offset 2, so the border stays visible.
            g.FillRectangle(br, 2, 2, this.Width - 3, this.Height - 3);
            string tt = this.Text;
            SolidBrush br2 = new SolidBrush(gTextColor);
            SolidBrush br3 = new SolidBrush(gTextShadowColor);
            if (this.Enabled)
            {
                if (gPrintWithShadowing)
                {
                    g.DrawString(this.Text, this.Font, br3, 3, 4);
                }
            }
            // Text is drawn at (2,3), the same spot OnPaint uses, so the hover layer lines up with
            // the normal rendering. The optional shadow offset is (3,4).
            g.DrawString(this.Text, this.Font, br2, 2, 3);
            if (gPrintWithShadowing)
            {
                g.DrawString(this.Text, this.Font, br3, 3, 4);
            }
            p.Dispose();
            br.Dispose();
            g.Dispose();
            base.OnMouseEnter(e);
        }

        /// <param name="e">the Paint Event Args that are created when contents need to be drawn</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            SolidBrush br2 = new SolidBrush(gTextColor);
            SolidBrush br3 = new SolidBrush(Color.Gray);
            SolidBrush br4 = new SolidBrush(BackColor);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.FillRectangle(br4, 0, 0, this.Width, this.Height);
            SolidBrush br5 = new SolidBrush(gTextShadowColor);
            // The translucent text shadow is drawn only for enabled items. Disabled items get
            // plain gray text one pixel lower.
            if (this.Enabled)
            {
                if (gPrintWithShadowing)
                {
                    e.Graphics.DrawString(this.Text, this.Font, br5, 3, 4);
                }
            }
            if (this.Enabled == false)
            {
                e.Graphics.DrawString(this.Text, this.Font, br3, 2, 4);
            }
            else
            {
                e.Graphics.DrawString(this.Text, this.Font, br2, 2, 3);
            }

        }

        /// <param name="e">the Event Args that are created when item receives a Mouse Leave signal (mouse moves away from item)</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            Graphics g = Graphics.FromHwnd(this.Handle);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            SolidBrush br = new SolidBrush(this.BackColor);
            // A 3-pixel pen in the background color covers the 1-pixel hover border wherever it
            // was drawn, and the following fill clears the highlight.
            Pen p = new Pen(br, 3.0f);

            g.DrawRectangle(p, 1, 1, this.Width - 2, this.Height - 2);
            g.FillRectangle(br, 2, 2, this.Width - 3, this.Height - 3);
            string tt = this.Text;
            SolidBrush br2 = new SolidBrush(gTextColor);
            SolidBrush br3 = new SolidBrush(gTextShadowColor);
            if (this.Enabled)
            {
                if (gPrintWithShadowing)
                {
                    g.DrawString(this.Text, this.Font, br3, 3, 4);
                }
            }
            g.DrawString(this.Text, this.Font, br2, 2, 3);
            p.Dispose();
            br.Dispose();
            g.Dispose();
            base.OnMouseLeave(e);
        }
    }
}
