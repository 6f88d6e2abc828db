using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace PhotoView.Tests
{
    // small pictures and folders the tests work on
    static class TestImages
    {
        public static Bitmap Make(int w, int h, Func<int, int, Color> pixel)
        {
            var bm = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    bm.SetPixel(x, y, pixel(x, y));
            return bm;
        }

        // left half black, right half white
        public static Bitmap StepEdge(int w, int h) =>
            Make(w, h, (x, y) => x < w / 2 ? Color.Black : Color.White);

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pvtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
