/*
 * Declares the per-image record that imgWnd keeps, tying an image wrapper and its Viewport2D to
 * file naming, dirty, selection and alpha state, along with the view-mode flags, enums and color
 * delegate the control uses.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using MyLibrary;

namespace ImgWindow
{
    public partial class imgWnd : System.Windows.Forms.UserControl
    {

        /// <summary>
        /// ImageItem is a value type, so copies share the wrap and view objects but keep separate
        /// flags, names and selection.
        /// </summary>
        internal struct ImageItem
        {
            internal BitmapPlusRGB wrap;
            internal Viewport2D view;
            internal ImageType imgFormat;
            internal string path_fName_ext;
            internal string fName_only;
            internal string ext_only;
            internal bool isDirty;
            internal bool isNewWithTempFileName;
            internal Guid id;
            internal ViewModeFlags vModeFlags;
            internal bool selectionExists;
            internal Rectangle bitmapSelectionRectangle;
            internal float Alpha;
            internal bool assignedAlpha;
            /// <summary>
            /// The bool argument is not read; this constructor clears every field and sets Alpha to
            /// 1.0, whereas default(ImageItem) leaves Alpha at 0 and the strings null.
            /// </summary>
            internal ImageItem(bool b)
            {
                wrap = null;
                view = null; imgFormat = ImageType.NONE;
                path_fName_ext = fName_only = ext_only = string.Empty;
                isDirty = isNewWithTempFileName = false;
                id = Guid.Empty;
                vModeFlags = new ViewModeFlags();
                selectionExists = false;
                bitmapSelectionRectangle = Rectangle.Empty;
                Alpha = 1.0f; assignedAlpha = false;
            }

        }

        /// <summary>
        /// Plain flags that are all false by default, so a new ViewModeFlags has no mode set.
        /// </summary>
        internal struct ViewModeFlags
        {
            internal bool bViewModeFixed;
            internal bool bSubViewModeCanvas;
            internal bool bSubViewModeToHeight;
            internal bool bSubViewModeToWidth;
            internal bool bSubViewModeBestFit;
            internal bool bSubViewModeNoFit;
            internal bool bViewModeLocked;
        }

        public enum ImageType { NONE, JPEG, BMP, PNG, TIFF, GIF };
        public enum CenterStyle { HorizontalAndVerticalAxes, HorizontalAxis, VerticalAxis, OptimalView, Base, Gutter, InverseGutter };
        public enum TransitionEffects { FadeOut };
        public enum ViewMode { Floating, Fixed, FloatingOnCanvas, Locked, UnLocked }
        public enum SubViewMode { Canvas, NoFit, BestFit, ToHeight, ToWidth, Centered, OverSizeMe, hand, AllowZoom, SingleDisplay, SingleDispFadeEffect, TransitionEffects }

        /// <summary>
        /// Handler signature that passes the sender and a Color.
        /// </summary>
        public delegate void ColorInfoAtMouseEvent(object sender, Color c);

    }

}
