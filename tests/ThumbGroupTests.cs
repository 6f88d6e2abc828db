using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MyLibrary;
using Xunit;

namespace PhotoView.Tests
{
    public class ThumbGroupTests
    {
        static void Raise(Control c, string method, object args) =>
            c.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new[] { args });

        static void Click(Thumb t) => Raise(t, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));

        [Fact]
        public void ThumbsAreBuiltAndClicksSelectAsSelectionComputerSays()
        {
            string dir = TestImages.NewFolder();
            var files = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                string f = Path.Combine(dir, "img" + i + ".png");
                TestImages.StepEdge(40, 30).Save(f, ImageFormat.Png);
                files.Add(f);
            }
            var group = new ThumbGroup(files.ToArray(), new Size(100, 100), new Size(400, 300));
            var events = new List<string>();
            group.TGThumbSelectionChanged += (name, index, selected) => events.Add(index + (selected ? "+" : "-"));
            group.SimpleSelectMode = false;
            Thumb[] thumbs = group.Controls.OfType<Thumb>().OrderBy(t => t.IndexNo).ToArray();
            for (int i = 0; i < 100 && thumbs.Any(t => t.Image == null); i++)
            {
                System.Threading.Thread.Sleep(50);
                group.RepageThumbs();
            }
            Assert.Equal(3, thumbs.Length);
            Assert.All(thumbs, t => Assert.NotNull(t.Image));
            Assert.Equal(files[1], thumbs[1].FileName);

            Click(thumbs[0]);
            Raise(thumbs[2], "OnKeyDown", new KeyEventArgs(Keys.ControlKey | Keys.Control));
            Click(thumbs[2]);
            Raise(thumbs[2], "OnKeyUp", new KeyEventArgs(Keys.ControlKey));
            Assert.Equal(new[] { 0, 2 }, group.GetSelectedIndices());
            Assert.Equal(new[] { "0+", "2+" }, events);

            // Shift-click on the first row with nothing selected, then a plain click elsewhere
            group.SelectNone(true);
            events.Clear();
            Raise(thumbs[0], "OnKeyDown", new KeyEventArgs(Keys.ShiftKey | Keys.Shift));
            Click(thumbs[0]);
            Raise(thumbs[0], "OnKeyUp", new KeyEventArgs(Keys.ShiftKey));
            Click(thumbs[1]);
            Assert.Equal(new[] { 1 }, group.GetSelectedIndices());
            Assert.Equal(new[] { "0+", "0-", "1+" }, events);

            // a picture that cannot be read: the page builder still comes to an end
            string bad = Path.Combine(dir, "bad.jpg");
            File.WriteAllText(bad, "not a picture");
            var withBad = new ThumbGroup(new[] { files[0], bad }, new Size(100, 100), new Size(400, 300));
            FieldInfo painted = typeof(ThumbGroup).GetField("gAllThumbsPainted", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < 100 && !(bool)painted.GetValue(withBad); i++)
                System.Threading.Thread.Sleep(50);
            Assert.True((bool)painted.GetValue(withBad));
            withBad.CancelThumbBuilding();
        }
    }
}
