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
            foreach (string n in names)
                TestImages.StepEdge(64, 48).Save(Path.Combine(dir, n), ImageFormat.Png);
            return dir;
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
    }
}
