using System.Windows.Forms;
using System.Drawing;

namespace MyLibrary
{
    /// <summary>
    /// The image window's drawing surface: a panel with a transparent back colour that paints no
    /// background, so its owner draws everything through the Paint event. It takes the focus, so
    /// the owner gets its keys and the mouse wheel.
    /// </summary>
    public class ClearPanelClass : Panel
    {
        public ClearPanelClass()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.Selectable, true);
            BackColor = Color.Transparent;
            TabStop = true;
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // Do not paint background
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
        }
    }
}
