/*
 * Holds state for one image tab: its index, a dirty flag that starts false, an image window, and a
 * slide show.
 */
using ImgWindow;

namespace PhotoProjectApp
{
    public class ImageTabPageInfo
    {
        public int tabIndex;
        public bool isDirty;
        public ImgWindow.imgWnd imgwnd;       
        public SlideShow gSlideShow;
        public ImageTabPageInfo(int tabPageIndex)
        {
            this.tabIndex = tabPageIndex;
            this.isDirty  = false;            
        }
        /// <summary>
        /// Reads and writes the same public gSlideShow field.
        /// </summary>
        public SlideShow SlideShowObject
        {
            get { return gSlideShow;}
            set { gSlideShow = value; }
        }
    }
}
