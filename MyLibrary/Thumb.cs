/*
 * Draws one thumbnail cell and reports clicks, double clicks and hovers to its owner through three
 * delegates that carry the file name and index number. The owner sets the image, the name and the
 * selection. The thumb never changes Selected itself, so a click only raises ThumbSelectionChanged
 * and the handler must set the selection. Date, byte count and size are kept for the owner and
 * play no part in drawing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MyLibrary {
    public delegate void ThumbDoubledClicked(string fileName, int index);
    public delegate void MouseHoveringDelegate(Point loc);
    public delegate void ThumbSelectionChangedDelegate(string fileName, int index);

    /// <summary>
    /// One cell of the ThumbGroup: the thumbnail image above a label strip with the file name,
    /// highlighted while selected.
    /// </summary>
    public class Thumb : Control {
        // height of the label strip under the image
        public static int LabelAreaHeight = 30;

        private Bitmap gImage;
        private bool gSelected;
        private string gFileName;
        private bool gThumbsFileIsAnImage;
        private int gIndexNo;
        private DateTime gImageDate;
        private long gImageBytes;
        private Size gImageSize;

        public event ThumbDoubledClicked ThumbDoubleClicked;
        public event MouseHoveringDelegate MouseHovering;
        public event ThumbSelectionChangedDelegate ThumbSelectionChanged;

        public Thumb() {
            // Double buffering with all painting done in WM_PAINT avoids flicker on redraw, and
            // StandardDoubleClick lets OnDoubleClick fire.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.UserPaint | ControlStyles.StandardDoubleClick, true);
        }

        public string FileName {
            get { return gFileName; }
            set { gFileName = value; }
        }

        public bool ThumbsFileIsAnImage {
            get { return gThumbsFileIsAnImage; }
            set { gThumbsFileIsAnImage = value; }
        }

        public int IndexNo {
            get { return gIndexNo; }
            set { gIndexNo = value; }
        }

        public DateTime ImageDate {
            get { return gImageDate; }
            set { gImageDate = value; }
        }

        public long ImageBytes {
            get { return gImageBytes; }
            set { gImageBytes = value; }
        }

        public Size ImageSize {
            get { return gImageSize; }
            set { gImageSize = value; }
        }

        /// <summary>
        /// Only Image and Selected repaint when set; after changing FileName, call Invalidate to
        /// show the new label.
        /// </summary>
        public Bitmap Image {
            get { return gImage; }
            set { gImage = value; Invalidate(); }
        }

        public bool Selected {
            get { return gSelected; }
            set { gSelected = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e) {
            Graphics g = e.Graphics;
            // While selected, the whole cell takes the highlight colour, label strip included.
            g.Clear(gSelected ? SystemColors.Highlight : BackColor);
            Rectangle imageArea = new Rectangle(0, 0, Width, Height - LabelAreaHeight);
            // The image is drawn at its own size, not scaled. In a 120 by 150 cell the image area
            // is 120 by 120, so a 100 by 80 image lands at (10, 20); a larger image gets negative
            // offsets and is clipped.
            if (gImage != null) {
                // centred in the image area
                g.DrawImage(gImage, imageArea.X + (imageArea.Width - gImage.Width) / 2,
                            imageArea.Y + (imageArea.Height - gImage.Height) / 2, gImage.Width, gImage.Height);
            }
            Rectangle label = new Rectangle(0, Height - LabelAreaHeight, Width, LabelAreaHeight);
            string name = "";
            // Only the file-name part of the path is shown, cut short with an ellipsis if it does
            // not fit.
            if (gFileName != null)
                name = Path.GetFileName(gFileName);
            TextRenderer.DrawText(g, name, Font, label,
                gSelected ? SystemColors.HighlightText : ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            // Drawing to Width - 1 and Height - 1 keeps the right and bottom border lines inside
            // the control.
            g.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
        }

        protected override void OnMouseClick(MouseEventArgs e) {
            base.OnMouseClick(e);
            // Only the left button raises the selection event; every click still goes through the
            // base handler first.
            if (e.Button == MouseButtons.Left && ThumbSelectionChanged != null)
                ThumbSelectionChanged(FileName, IndexNo);
        }

        protected override void OnDoubleClick(EventArgs e) {
            base.OnDoubleClick(e);
            if (ThumbDoubleClicked != null)
                ThumbDoubleClicked(FileName, IndexNo);
        }

        protected override void OnMouseHover(EventArgs e) {
            base.OnMouseHover(e);
            // The point is the cursor position in this thumb's own client coordinates.
            if (MouseHovering != null)
                MouseHovering(PointToClient(Cursor.Position));
        }
    }
}
