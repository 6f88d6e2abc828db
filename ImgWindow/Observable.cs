/*
 * Holds the current size of the viewed item next to the size it was created with, so Viewport2D's
 * Zoom can always rescale Size from originalSize.
 */
using System.Drawing;

namespace ImgWindow
{
    public class Observable
    {
        private Size size;
        internal Size originalSize;
        public Observable(Size size)
        {
            this.size = size;
            this.originalSize = size;
        }
        public Size Size
        {
            get { return size; }
            set { size = value; }
        }
    }
}
