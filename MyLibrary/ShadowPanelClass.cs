/*
 * A panel that paints no background and draws seven stepped lines along its right and bottom
 * edges, so only an edge band shows over what lies behind it. Its invalidations go to the parent,
 * which repaints the area under the panel before the lines are drawn on top.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MyLibrary
{
    class ShadowPanelClass : Panel
    {

        public ShadowPanelClass()
        {

        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // OR-ing keeps the base style flags and adds one extended style bit.
                cp.ExStyle |= 0x20;
                return cp;
            }
        }
        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            // Base is not called; every invalidation becomes a repaint request on the parent
            // instead.
            InvalidateEx();
        }

        public void InvalidateEx()
        {
            // A panel not yet added to a parent has nothing behind it to repaint.
            if (Parent == null)
            {
                return;
            }
            // Location is in the parent's coordinates, so this rectangle is exactly the panel's
            // footprint there.
            Rectangle rc = new Rectangle(this.Location, this.Size);
            Parent.Invalidate(rc, true);
        }

        /// <summary>
        /// Leaving the background unpainted lets the parent's pixels show inside the panel.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Do not paint background
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            Pen p = new Pen(new SolidBrush(Color.FromArgb(32, 240, 240, 240)), 1);
            // Offset k runs 1 to 7; with Width 100 the vertical lines fall on columns 99 down to
            // 93.
            e.Graphics.DrawLine(p, this.Width - 1, 0, this.Width - 1, this.Height - 1);
            e.Graphics.DrawLine(p, 0, this.Height - 1, this.Width - 1, this.Height - 1);
            e.Graphics.DrawLine(p, this.Width - 2, 0, this.Width - 2, this.Height - 2);
            e.Graphics.DrawLine(p, 0, this.Height - 2, this.Width - 2, this.Height - 2);
            // Alpha rises 32, 64, 128, 160 toward the inside, so the band fades outward.
            p.Color = Color.FromArgb(64, 210, 220, 210);
            e.Graphics.DrawLine(p, this.Width - 3, 0, this.Width - 3, this.Height - 3);
            e.Graphics.DrawLine(p, 0, this.Height - 3, this.Width - 3, this.Height - 3);
            e.Graphics.DrawLine(p, this.Width - 4, 0, this.Width - 4, this.Height - 4);
            e.Graphics.DrawLine(p, 0, this.Height - 4, this.Width - 4, this.Height - 4);
            p.Color = Color.FromArgb(128, 195, 195, 195);
            e.Graphics.DrawLine(p, this.Width - 5, 0, this.Width - 5, this.Height - 5);
            e.Graphics.DrawLine(p, 0, this.Height - 5, this.Width - 5, this.Height - 5);
            e.Graphics.DrawLine(p, this.Width - 6, 0, this.Width - 6, this.Height - 6);
            e.Graphics.DrawLine(p, 0, this.Height - 6, this.Width - 6, this.Height - 6);
            p.Color = Color.FromArgb(160, 138, 134, 122);
            e.Graphics.DrawLine(p, this.Width - 7, 0, this.Width - 7, this.Height - 7);
            e.Graphics.DrawLine(p, 0, this.Height - 7, this.Width - 7, this.Height - 7);
        }

    }

}
