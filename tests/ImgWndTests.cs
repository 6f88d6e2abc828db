/*
 * Drives the imgWnd image viewer as the program's tabs use it: docked in a real form that is shown
 * and pumped, then fed bitmaps built pixel by pixel so that each result can be traced to one known
 * pixel or size. The tests cover stacking, transforms, fit modes, canvas views, scrolling,
 * cropping and zoom recall, and they check the results through public members and events. Where no
 * public member reaches the needed state, they go by reflection to private fields and handlers
 * such as imageLst, hScroll, CanvasViewChanged and the selection up-downs. Every test closes its
 * host form at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ImgWindow;
using MyLibrary;
using Xunit;

namespace PhotoView.Tests
{
    public class ImgWndTests
    {
        // an image window docked in a shown form, as the program's tabs hold it
        static imgWnd Window(out Form host)
        {
            // A fixed 400 × 300 client area gives the fit-mode tests a known window to compare
            // scaled image sizes against.
            host = new Form { ClientSize = new Size(400, 300) };
            var w = new imgWnd { Dock = DockStyle.Fill };
            host.Controls.Add(w);
            // The form is shown and its messages pumped so the window has a handle and its docked
            // size before any image is added. Zoom checks read w.Width and w.Height.
            host.Show();
            Application.DoEvents();
            return w;
        }

        /// <summary>
        /// Writes a StepEdge PNG into dir and returns its full path, for tests that need an image
        /// with a file behind it.
        /// </summary>
        static string SavedImage(string dir, string name, int w, int h)
        {
            string path = Path.Combine(dir, name);
            TestImages.StepEdge(w, h).Save(path, ImageFormat.Png);
            return path;
        }

        [Fact]
        public void StackedImagesChangeTheTopAndClosingTheLastEmptiesTheControl()
        {
            imgWnd w = Window(out Form host);
            int topChanges = 0;
            var closes = new List<ImageCloseState>();
            // The counter starts before any image is added, so it also shows that AddImage raises
            // no TopImageChanged.
            w.TopImageChanged += () => topChanges++;
            // Only the close state is kept; the handler's other arguments are not checked here.
            w.ImageClosed += (c, state, a, b, id1, id2, n, exists) => closes.Add(state);

            w.AddImage(TestImages.StepEdge(60, 40));
            w.AddImage(TestImages.StepEdge(30, 20));
            Assert.Equal(2, w.ImageCount);
            // The image added last is on top, so the 30 × 20 bitmap is the active one.
            Assert.Equal(new Size(30, 20), w.GetBitmap(w.Identifier).Size);

            // Flatten searches submenus too, so the item is found by its Name wherever it sits,
            // and PerformClick runs its handler as a click would.
            w.imgWndCTextMnu.Items.Cast<ToolStripItem>().SelectMany(Flatten).First(i => i.Name == "CTMenuSendToBack").PerformClick();
            // Exactly one top change: sending the 30 × 20 image back raises the 60 × 40 one, and
            // neither AddImage counted.
            Assert.Equal(1, topChanges);
            Assert.Equal(new Size(60, 40), w.GetBitmap(w.Identifier).Size);

            w.CloseActiveImage();
            w.CloseActiveImage();
            // The first close leaves one image, so its state is ControlHasOneImage; the second
            // leaves none, ControlIsEmpty.
            Assert.Equal(new[] { ImageCloseState.ControlHasOneImage, ImageCloseState.ControlIsEmpty }, closes.ToArray());
            host.Close();
        }

        /// <summary>
        /// Yields the item, then every item under its drop-downs, depth first; items that are no
        /// ToolStripMenuItem yield only themselves.
        /// </summary>
        static IEnumerable<ToolStripItem> Flatten(ToolStripItem i) =>
            new[] { i }.Concat(i is ToolStripMenuItem m ? m.DropDownItems.Cast<ToolStripItem>().SelectMany(Flatten) : new ToolStripItem[0]);

        [Fact]
        public void RotateFlipAndTransposeChangeTheImageAndReportIt()
        {
            imgWnd w = Window(out Form host);
            int modified = 0;
            w.ImageModifiedInternally += (s, e) => modified++;
            // One red pixel at the top-left of a 6 × 4 white image marks a corner, so each
            // transform's mapping can be traced.
            w.AddImage(TestImages.Make(6, 4, (x, y) => x == 0 && y == 0 ? Color.Red : Color.White));

            w.RotateImageRight90();
            Bitmap b = w.GetBitmap(w.Identifier);
            Assert.Equal(new Size(4, 6), b.Size);
            // A clockwise quarter turn makes the image 4 × 6 and carries the top-left corner to
            // the top-right, x = 4 − 1 = 3.
            Assert.Equal(Color.Red.ToArgb(), b.GetPixel(3, 0).ToArgb());

            w.MirrorImage();
            // A mirror maps x to 3 − x on the 4-wide image, so (3, 0) goes to (0, 0).
            Assert.Equal(Color.Red.ToArgb(), w.GetBitmap(w.Identifier).GetPixel(0, 0).ToArgb());

            w.FlipVertically();
            // A vertical flip maps y to 5 − y on the 6-high image, so (0, 0) goes to (0, 5).
            Assert.Equal(Color.Red.ToArgb(), w.GetBitmap(w.Identifier).GetPixel(0, 5).ToArgb());

            w.TransposeImage();
            // A transpose swaps the axes back, 4 × 6 to 6 × 4.
            Assert.Equal(new Size(6, 4), w.GetBitmap(w.Identifier).Size);
            // Four edits raise four ImageModifiedInternally events, one each.
            Assert.Equal(4, modified);
            host.Close();
        }

        [Fact]
        public void ZoomAndFitModesSizeTheView()
        {
            imgWnd w = Window(out Form host);
            w.AddImage(TestImages.StepEdge(800, 100));
            // NoFit shows the 800 × 100 image at its own size, zoom 1.
            w.AddMode(imgWnd.SubViewMode.NoFit);
            Assert.Equal(1f, w.Zoom);
            w.Zoom = 1.5f;
            // The set zoom is read back to two decimals.
            Assert.Equal(1.5f, w.Zoom, 2);

            w.AddMode(imgWnd.SubViewMode.ToHeight);
            // ToHeight scales the 100-pixel height to fill the window; the 40-pixel tolerance
            // allows for whatever the window keeps around the view.
            Assert.InRange(100 * w.Zoom, w.Height - 40, w.Height);
            w.AddMode(imgWnd.SubViewMode.BestFit);
            // At 8:1 the image is wider in proportion than the 4:3 window, so BestFit is bound by
            // width: 800 × zoom fills the width.
            Assert.InRange(800 * w.Zoom, w.Width - 40, w.Width);
            // With the width filled, the scaled height stays short of the window.
            Assert.True(100 * w.Zoom < w.Height);
            host.Close();
        }

        [Fact]
        public void ImagesOnACanvasFollowItsMoves()
        {
            imgWnd w = Window(out Form host);
            w.AddImage(TestImages.StepEdge(200, 150));
            w.AddMode(imgWnd.SubViewMode.Canvas);
            // the new image goes on top, at index 0, and the canvas to index 1
            w.AddImage(TestImages.StepEdge(60, 40));
            // imageLst is read as a plain Array whatever its element type; View then reads each
            // element's view field by reflection.
            Array items = (Array)typeof(imgWnd).GetField("imageLst", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(w);
            Viewport2D View(int i) => (Viewport2D)items.GetValue(i).GetType().GetField("view", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(items.GetValue(i));
            Point other = View(0).vpLocation, canvas = View(1).vpLocation;
            // the canvas has moved by (5, 3); the window hears of it
            typeof(imgWnd).GetMethod("CanvasViewChanged", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(w, new object[] { 5, 3 });
            // The image laid on the canvas moves by the same (5, 3) as the canvas.
            Assert.Equal(new Point(other.X + 5, other.Y + 3), View(0).vpLocation);
            // The canvas's own viewport is left where it was by this handler; only the images on
            // it follow.
            Assert.Equal(canvas, View(1).vpLocation);
            host.Close();
        }

        [Fact]
        public void ScrollBarEventsMoveTheViewByTheBarsChange()
        {
            imgWnd w = Window(out Form host);
            w.AddImage(TestImages.StepEdge(800, 100));
            w.AddMode(imgWnd.SubViewMode.NoFit);
            // An 800-pixel image at zoom 1 in a 400-pixel window gives the horizontal bar a range
            // to move in.
            w.ScrollBarsVisible = true;
            var bar = (HScrollBar)typeof(imgWnd).GetField("hScroll", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(w);
            // The handler is invoked directly with events built by hand, so the test controls
            // their exact sequence and values.
            MethodInfo scroll = typeof(imgWnd).GetMethod("hScrollBar_Scroll", BindingFlags.Instance | BindingFlags.NonPublic);
            // The starting value is taken after the bars are shown, so it is the value the events
            // move from.
            int before = bar.Value;
            // one arrow click as Mono raises it: no OldValue, then an EndScroll at the new value
            scroll.Invoke(w, new object[] { bar, new ScrollEventArgs(ScrollEventType.SmallIncrement, -1, before + 1) });
            // The EndScroll repeats the new value with OldValue −1, as the earlier increment did.
            scroll.Invoke(w, new object[] { bar, new ScrollEventArgs(ScrollEventType.EndScroll, -1, before + 1) });
            // The pair of events moves the bar one step in all, not one step for each event.
            Assert.Equal(before + 1, bar.Value);
            host.Close();
        }

        [Fact]
        public void CropToASelectionSetInTheSelectionPanel()
        {
            imgWnd w = Window(out Form host);
            // a pixel's red and green are its x and y
            w.AddImage(TestImages.Make(50, 30, (x, y) => Color.FromArgb(x, y, 0)));
            // Select All gives the selection panel a rectangle to edit before its fields are set.
            w.imgWndCTextMnu.Items.Cast<ToolStripItem>().SelectMany(Flatten).First(i => i.Name == "SelectAll").PerformClick();
            w.ShowSelectionConfigPanel();
            // Setting each up-down's Value raises its ValueChanged as a user edit would, so the
            // selection follows: x 10, y 5, 20 wide, 10 high.
            foreach (var ud in new[] { Tuple.Create("rectangleXUD", 10), Tuple.Create("rectangleYUD", 5), Tuple.Create("rectangleWidthUD", 20), Tuple.Create("rectangleHeightUD", 10) })
                ((NumericUpDown)typeof(imgWnd).GetField(ud.Item1, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(w)).Value = ud.Item2;
            // The crop uses the selection as the panel now holds it.
            w.CropImage();
            Bitmap cropped = w.GetBitmap(w.Identifier);
            Assert.Equal(new Size(20, 10), cropped.Size);
            // The first cropped pixel is source pixel (10, 5), whose red and green are 10 and 5.
            Assert.Equal(Color.FromArgb(10, 5, 0).ToArgb(), cropped.GetPixel(0, 0).ToArgb());
            host.Close();
        }

        // recall on and recording, as the program sets it for image recall
        static imgWnd RecallingWindow(out Form host)
        {
            imgWnd w = Window(out host);
            // Recall has to be enabled and recording for zooms to be stored per file and read back
            // when that file is shown again.
            w.EnableImageRecallFeatures = true;
            w.RecallAndRecord = true;
            // Each recalling window is given its own new ImageRecall object.
            w.ImageRecallObject = new ImageRecall();
            return w;
        }

        [Fact]
        public void ReopenedFileGetsItsRememberedZoom()
        {
            string dir = TestImages.NewFolder();
            // Both images are 80 × 60, so any change of zoom between them comes from recall, not
            // from a different size.
            string a = SavedImage(dir, "a.png", 80, 60), b = SavedImage(dir, "b.png", 80, 60);
            imgWnd w = RecallingWindow(out Form host);

            w.AddImage(new Bitmap(a), a);
            w.Zoom = 2f;
            // Replacing the active image with b.png (second argument true) does not carry a.png's
            // zoom of 2 over.
            w.ReplaceActiveImage(new Bitmap(b), true, b);
            Assert.NotEqual(2f, w.Zoom);
            w.ReplaceActiveImage(new Bitmap(a), true, a);
            // Showing a.png again brings back the zoom that was recorded for it, 2 to two
            // decimals.
            Assert.Equal(2f, w.Zoom, 2);
            host.Close();
        }
    }
}
