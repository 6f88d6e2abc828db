/*
 * Docks a horizontal and a vertical scroll bar along the bottom and right edges of a container and
 * resizes the controls in sizeWhenScrollShow to fill the space the bars leave. Callers set
 * HScrollVisible, VScrollVisible or ScrollsVisible, which only record the request in updateData.
 * PerformLayout then applies it through one of four cases. Each Show/Hide helper computes bar
 * geometry with calcHLayout/calcVLayout and refits the content with fitWidth/fitHeight. HLayout
 * and VLayout remember whether this class last showed each bar.
 */
using System.Windows.Forms;
using System.Drawing;

namespace ImgWindow
{
    public class ScrollingPanel
    {
        /// <summary>
        /// The constructor keeps its argument only when it is positive, otherwise 15 stays; the
        /// sbThickness setter stores any value without that check.
        /// </summary>
        private int thickness = 15;
        /// <summary>
        /// Computed geometry for one bar: top-left point, length along the bar's axis, and whether
        /// this class last made it visible.
        /// </summary>
        internal struct sbLayout
        {
            internal Point location;
            internal int length;
            internal bool visible;
        };

        private sbLayout VLayout, HLayout;

        private Control container;
        // left, top, right, bottom
        internal int[] margins;

        internal struct updateFlags
        {
            internal bool b_ShowVScroll;
            internal bool b_ShowHScroll;
        };

        /// <summary>
        /// Requested visibility, applied only when PerformLayout runs; the Hide helpers reset it to
        /// false and ShowBars sets both to true.
        /// </summary>
        internal updateFlags updateData;
        public HScrollBar hScroll;
        public VScrollBar vScroll;
        /// <summary>
        /// Content controls that are moved to the top-left margin corner and stretched to fill;
        /// null entries are skipped.
        /// </summary>
        internal Control[] sizeWhenScrollShow;
        /// <summary>
        /// container is dereferenced directly here, so it must not be null; both bars start hidden
        /// as children of it and margins start at all zero.
        /// </summary>
        public ScrollingPanel(int thickness, Control container, Control[] sizeWhenScrollShow)
        {
            if(thickness > 0 )
            {
                this.thickness = thickness;
            }
            hScroll = new HScrollBar();
            vScroll = new VScrollBar();
            hScroll.Visible = false;
            vScroll.Visible = false;

            HLayout = new sbLayout();
            VLayout = new sbLayout();
            HLayout.visible = false;
            VLayout.visible = false;
            
            this.container = container;
            container.Controls.Add(hScroll);
            container.Controls.Add(vScroll);
            
            this.sizeWhenScrollShow = sizeWhenScrollShow;

            updateData.b_ShowHScroll = false;
            updateData.b_ShowVScroll = false;

            margins = new int[4];
        }
        /// <summary>
        /// In the single-bar cases the other bar is hidden first, because HideHBarOnly/HideVBarOnly
        /// restore the full dimension with fitHeight(false)/fitWidth(false) before the shown bar
        /// shrinks the other dimension.
        /// </summary>
        public void PerformLayout()
        {
            if (updateData.b_ShowHScroll && updateData.b_ShowVScroll)
            {
                ShowBars();
                return;
            }

            if (!updateData.b_ShowHScroll && !updateData.b_ShowVScroll)
            {
                HideBars();
                return;
            }

            if (updateData.b_ShowVScroll)
            {
                HideHBarOnly();
                ShowVBarOnly();
                return;
            }

            if (updateData.b_ShowHScroll)
            {
                HideVBarOnly();
                ShowHBarOnly();
                return;
            }
        }
        public bool HScrollVisible
        {
            get
            {
                return updateData.b_ShowHScroll;
            }
            set
            {
                updateData.b_ShowHScroll = value;
            }
        }

        public bool VScrollVisible
        {
            get
            {
                return updateData.b_ShowVScroll;
            }
            set
            {
                updateData.b_ShowVScroll = value;
            }
        }
        public bool ScrollsVisible
        {
            set
            {
                updateData.b_ShowVScroll = value;
                updateData.b_ShowHScroll = value;
            }
        }
        public int sbThickness
        {
            get
            {
                return thickness;
            }
            set
            {
                thickness = value;
            }
        }
        public int[] Margins
        {
            get
            {
                return margins;
            }
            set
            {
                // Arrays of any other length are ignored without notice, so margins always has
                // four entries for fitWidth/fitHeight to index.
                if (value.Length != 4) return;
                margins = value;
            }
        }
        /// <summary>
        /// Moves each control to (left, top) and sets its width; e.g. container width 500, left and
        /// right margins 5, thickness 15 gives 475 with the vertical bar and 490 without.
        /// </summary>
        private void fitWidth(bool bVScrollVisible)
        {
            int width = 0;
            if(bVScrollVisible)
                width = container.Width - (thickness + margins[0] + margins[2]);
            else
                width = container.Width - (margins[0] + margins[2]);

            foreach (Control c in this.sizeWhenScrollShow)
            {
                if (c == null) continue;
                Point pt = new Point(margins[0], margins[1]);
                Point p = c.Location;
                if(p.X != pt.X || c.Location.Y != pt.Y)
                    c.Location = pt;
                if(c.Width != width)
                    c.Width = width;
            }
        }
        /// <summary>
        /// Mirrors fitWidth using the top and bottom margins and the horizontal bar's thickness; it
        /// also resets the location.
        /// </summary>
        private void fitHeight(bool bHScrollVisible)
        {
            
            int height = 0;
            if (bHScrollVisible)
                height = container.Height - (thickness + margins[1] + margins[3]);
            else
                height = container.Height - (margins[1] + margins[3]);

            foreach (Control c in this.sizeWhenScrollShow)
            {
                if (c == null) continue;
                Point pt = new Point(margins[0], margins[1]);
                Point p = c.Location;
                if (p.X != pt.X || c.Location.Y != pt.Y)
                    c.Location = pt;
                if (c.Height != height)
                    c.Height = height;
            }
        }
        private void ShowVBarOnly()
        {
            if (vScroll == null) return;
            if (container == null) return;

            fitWidth(true);
            calcVLayout(true);

            // With one bar only, calcVLayout(true) gives the full container height as the length.
            vScroll.Size = new Size(thickness, VLayout.length);
            vScroll.Location = VLayout.location;
            // Show is called when either the cached flag or the control's own Visible is false, so
            // a bar hidden elsewhere is shown again.
            if (!VLayout.visible || !vScroll.Visible)
            {
                vScroll.Show();
                VLayout.visible = true;
            }
        }

        private void HideVBarOnly()
        {
            if (vScroll == null) return;
            if (container == null) return;

            if (VLayout.visible || vScroll.Visible)
            {
                vScroll.Hide();
                VLayout.visible = false;
            }
            // Clearing the request keeps updateData matching what is displayed after a single-bar
            // layout.
            updateData.b_ShowVScroll = false;
            fitWidth(false);
        }

        private void ShowHBarOnly()
        {
            if (hScroll == null) return;
            if (container == null) return;

            fitHeight(true);
            calcHLayout(true);

            hScroll.Size = new Size(HLayout.length, thickness);
            hScroll.Location = HLayout.location;
            if (!HLayout.visible || !hScroll.Visible)
            {
                hScroll.Show();
                HLayout.visible = true;
            }
        }

        /// <summary>
        /// Places the bar at y = container.Height - thickness. With both bars it is shortened by
        /// thickness so it stops where the vertical bar begins; e.g. 400x300 container, thickness
        /// 15: length 385 at (0,285).
        /// </summary>
        private void calcHLayout(bool oneBarOnly)
        {
            int len;
            if (oneBarOnly)
                len = 0;
            else
                len = thickness;
            HLayout.length = container.Width - len;
            HLayout.location = new Point(0, container.Height - thickness);
        }

        /// <summary>
        /// Same rule on the other axis: for a 400x300 container with both bars and thickness 15,
        /// length 285 at (385,0), leaving a 15x15 corner empty.
        /// </summary>
        private void calcVLayout(bool oneBarOnly)
        {
            int len;
            if (oneBarOnly)
                len = 0;
            else
                len = thickness;
            VLayout.length = container.Height - len;
            VLayout.location = new Point(container.Width - thickness, 0);
        }
        private void HideHBarOnly()
        {
            if (hScroll == null) return;
            if (container == null) return;

            if (HLayout.visible || hScroll.Visible)
            {
                hScroll.Hide();
                HLayout.visible = false;
            }
            updateData.b_ShowHScroll = false;
            fitHeight(false);
        }
        /// <summary>
        /// Both layouts use oneBarOnly false so the bars do not overlap in the corner, and the
        /// content is shrunk in both dimensions.
        /// </summary>
        private void ShowBars()
        {
            if (hScroll == null || vScroll == null)
                return;
            if (container == null) return;

            calcHLayout(false);
            calcVLayout(false);

            fitHeight(true);
            fitWidth(true);


            hScroll.Size = new Size(HLayout.length, thickness);
            hScroll.Location = HLayout.location;
            if (!HLayout.visible || !hScroll.Visible)
            {
                hScroll.Show();
                HLayout.visible = true;
            }
            updateData.b_ShowHScroll = true;

            vScroll.Size = new Size(thickness, VLayout.length);
            vScroll.Location = VLayout.location;
            if (!VLayout.visible || !vScroll.Visible)
            {
                vScroll.Show();
                VLayout.visible = true;
            }
            updateData.b_ShowVScroll = true;
            return;
        }
        
        /// <summary>
        /// Hides both bars, clears both requests, and gives the content the full container area
        /// minus margins.
        /// </summary>
        private void HideBars()
        {
            if (hScroll == null || vScroll == null)
                return;
            if (container == null) return;

            if (HLayout.visible || hScroll.Visible)
            {
                hScroll.Hide();
                HLayout.visible = false;
            }
            updateData.b_ShowHScroll = false;

            if (VLayout.visible || vScroll.Visible)
            {
                vScroll.Hide();
                VLayout.visible = false;
            }
            updateData.b_ShowVScroll = false;
            fitHeight(false);
            fitWidth(false);
        }
        
    }
}
