using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ImgWindow;
using MyLibrary;
using PhotoProjectApp;
using Xunit;

namespace PhotoView.Tests
{
    // Form1 as Program.Main builds it, driven through the handlers its controls are wired to
    public class ProgramTests
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        static object Call(object o, string method, params object[] args) =>
            o.GetType().GetMethods(Any).First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(o, args);

        static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);

        static void Pump(int times = 10)
        {
            for (int i = 0; i < times; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        }

        static Form1 StartProgram()
        {
            var form = new Form1();
            // the test host's own arguments are no image files
            Field<Timer>(form, "WaitForInterfaceSetDelayTimer").Stop();
            form.Show();
            Pump();
            return form;
        }

        static string ImageFolder(params string[] names)
        {
            string dir = TestImages.NewFolder();
            // gray steps, so that sharpening and blurring both show
            foreach (string n in names)
                TestImages.Make(64, 48, (x, y) => Color.FromArgb(60 + x * 2, 60 + x * 2, 60 + y * 2)).Save(Path.Combine(dir, n), ImageFormat.Png);
            return dir;
        }

        static imgWnd Active(Form1 form) => (imgWnd)Call(form, "ActiveImageWindow");

        // one value that changes when any pixel does
        static long PixelSum(Bitmap b)
        {
            long sum = 0;
            for (int y = 0; y < b.Height; y++)
                for (int x = 0; x < b.Width; x++)
                    sum = sum * 31 + b.GetPixel(x, y).ToArgb();
            return sum;
        }

        [Fact]
        public void OpenImagesIntoTabs()
        {
            string dir = ImageFolder("a.png", "b.png");
            Form1 form = StartProgram();
            Call(form, "OpenNewImageInNewTab", Path.Combine(dir, "a.png"));
            Call(form, "OpenNewImageInNewTab", Path.Combine(dir, "b.png"));
            Pump();
            var tabs = Field<TabControl>(form, "tabControl1");
            Assert.Equal(2, tabs.TabPages.Count);
            imgWnd active = (imgWnd)Call(form, "ActiveImageWindow");
            Assert.Equal(Path.Combine(dir, "b.png"), active.FileNameFull);
            form.Close();
        }
    
        [Fact]
        public void ZoomFitAndStepThroughTheFolder()
        {
            string dir = ImageFolder("a.png", "b.png", "c.png");
            Form1 form = StartProgram();
            Call(form, "OpenNewImageInNewTab", Path.Combine(dir, "b.png"));
            Pump();
            imgWnd w = Active(form);
            float before = w.Zoom;
            Call(form, "ZoomInCmd");
            Assert.True(w.Zoom > before);
            Call(form, "ToWidthCmd");
            Assert.Equal(imgWnd.SubViewMode.ToWidth, w.DefaultSubViewMode);
            Assert.InRange(64 * w.Zoom, w.Width - 40, w.Width);

            Type dirType = typeof(Form1).GetNestedType("DirectoryNavigationDir");
            Call(form, "NavigateCmd", Enum.Parse(dirType, "forward"));
            Pump();
            string next = Active(form).FileNameFull;
            Assert.NotEqual(Path.Combine(dir, "b.png"), next);
            Assert.Contains(Path.GetFileName(next), new[] { "a.png", "c.png" });
            Call(form, "NavigateCmd", Enum.Parse(dirType, "backward"));
            Pump();
            Assert.Equal(Path.Combine(dir, "b.png"), Active(form).FileNameFull);
            form.Close();
        }

        [Fact]
        public void FilterThenUndoAndRedo()
        {
            string dir = ImageFolder("a.png");
            Form1 form = StartProgram();
            Call(form, "OpenNewImageInNewTab", Path.Combine(dir, "a.png"));
            Pump();
            long original = PixelSum(Active(form).Bitmap);
            Call(form, "SharpenSoften_Click", null, EventArgs.Empty);
            Call(form, "UnSharp_Click", null, EventArgs.Empty);
            Call(form, "DoUnSharp_Click", EventArgs.Empty);
            Pump();
            long filtered = PixelSum(Active(form).Bitmap);
            Assert.NotEqual(original, filtered);
            Call(form, "undoBtn_Click", null, EventArgs.Empty);
            Pump();
            Assert.Equal(original, PixelSum(Active(form).Bitmap));
            Call(form, "redoBtn_Click", null, EventArgs.Empty);
            Pump();
            Assert.Equal(filtered, PixelSum(Active(form).Bitmap));
            form.Close();
        }

        [Fact]
        public void ScriptFromTheScriptsFoldout()
        {
            string dir = ImageFolder("a.png");
            Form1 form = StartProgram();
            Call(form, "OpenNewImageInNewTab", Path.Combine(dir, "a.png"));
            Pump();
            long original = PixelSum(Active(form).Bitmap);
            Call(form, "MostUsedScripts_Click", null, EventArgs.Empty);
            Call(form, "OilPaintScript_Click", null, EventArgs.Empty);
            Call(form, "DoOilPaintScript", EventArgs.Empty);
            Pump();
            Assert.NotEqual(original, PixelSum(Active(form).Bitmap));
            Assert.Equal(new Size(64, 48), Active(form).Bitmap.Size);
            form.Close();
        }

        [Fact]
        public void ResizeAndOpacity()
        {
            string dir = ImageFolder("a.png");
            Form1 form = StartProgram();
            Call(form, "OpenNewImageInNewTab", Path.Combine(dir, "a.png"));
            Pump();
            Call(form, "setDefaultSizing_Click", null, EventArgs.Empty);
            Field<NumericUpDown>(form, "NewWidthUD").Value = 32;
            Field<NumericUpDown>(form, "NewHeightUD").Value = 24;
            Call(form, "applySizeBtn_Click", null, EventArgs.Empty);
            Pump();
            Assert.Equal(new Size(32, 24), Active(form).Bitmap.Size);

            Call(form, "AdjustOpacityCfg_Click", null, EventArgs.Empty);
            Field<NumericUpDown>(form, "opacityUD").Value = 0.4M;
            Assert.Equal(40, Field<TrackBar>(form, "opacityTB").Value);
            form.Close();
        }
    }
}
