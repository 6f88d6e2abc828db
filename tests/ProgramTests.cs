/*
 * Tests the whole program through Form1, built as Program.Main builds it, by calling its private
 * handlers and reading its fields by reflection, with message pumping between steps so timers and
 * queued work run. Modal dialogs are answered by WhenShown timers that fire inside the dialog's
 * own message loop. A static watchdog closes every message box it finds and records its title, and
 * Dispose fails any test that left one recorded. Images are written to new folders as PNGs and
 * compared by PixelSum. A few tests run the program in separate mono processes to check its trial
 * values and its command-line start.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using ImgWindow;
using MyLibrary;
using PhotoProjectApp;
using Xunit;

namespace PhotoView.Tests
{
    // Form1 as Program.Main builds it, driven through the handlers its controls are wired to
    public class ProgramTests : IDisposable
    {
        // a message box that came up during a test fails it
        public void Dispose()
        {
            // 30 pumps of at least 10 ms each outlast the watchdog's 250 ms interval, so a box
            // that came up late is still caught before the check.
            Pump(30);
            // The titles are copied and cleared before the assert, so a failure here does not
            // carry into the next test's Dispose.
            string[] boxes = UnexpectedBoxes.ToArray();
            UnexpectedBoxes.Clear();
            Assert.Empty(boxes);
        }

        /// <summary>
        /// Public and non-public instance members, so handlers and designer fields are reached
        /// whatever their access.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// The first method with that name and that number of parameters is invoked; handlers are
        /// called with (null, EventArgs.Empty) to match their two parameters.
        /// </summary>
        static object Call(object o, string method, params object[] args) =>
            o.GetType().GetMethods(Any).First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(o, args);

        static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);

        static void Pump(int times = 10)
        {
            // Each round handles pending messages, then sleeps 10 ms so timers can come due; the
            // default 10 rounds take about 100 ms.
            for (int i = 0; i < times; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        }

        // a message box the test did not expect is closed, so that the run goes on, and reported
        static readonly System.Collections.Generic.List<string> UnexpectedBoxes = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Shared by every test, created on the first StartProgram and left running from then on.
        /// </summary>
        static Timer watchdog;

        static Form1 StartProgram()
        {
            // Only the first call creates and starts the timer; later calls reuse it.
            if (watchdog == null)
            {
                watchdog = new Timer { Interval = 250 };
                watchdog.Tick += (o, e) =>
                {
                    // Message boxes are recognised by their form type's name. The matches are
                    // copied with ToArray before closing, because closing changes
                    // Application.OpenForms during the loop.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                    {
                        // The title recorded here is what SaveAllToSingleFolder compares with its
                        // expected box.
                        UnexpectedBoxes.Add(box.Text);
                        box.Close();
                    }
                };
                watchdog.Start();
            }
            // A new Form1 each time; preferences it writes on closing reach the next StartProgram,
            // which two tests rely on.
            var form = new Form1();
            // the test host's own arguments are no image files
            Field<Timer>(form, "WaitForInterfaceSetDelayTimer").Stop();
            // Shown and pumped, so its load and layout work is done before a test drives it.
            form.Show();
            Pump();
            return form;
        }

        static string ImageFolder(params string[] names)
        {
            // Red and green run from 60 at x = 0 to 186 at x = 63, and blue from 60 to 154 at y =
            // 47, so no channel clips at 255.
            string dir = TestImages.NewFolder();
            // gray steps, so that sharpening and blurring both show
            foreach (string n in names)
                TestImages.Make(64, 48, (x, y) => Color.FromArgb(60 + x * 2, 60 + x * 2, 60 + y * 2)).Save(Path.Combine(dir, n), ImageFormat.Png);
            return dir;
        }

        // the program with one of the folder's images open in a tab
        static Form1 StartWith(string dir, string name)
        {
            Form1 form = StartProgram();
            // Opens the file through the program's own OpenNewImageInNewTab, then pumps so the new
            // tab finishes loading.
            Call(form, "OpenNewImageInNewTab", Path.Combine(dir, name));
            Pump();
            return form;
        }

        /// <summary>
        /// The image window that the program's ActiveImageWindow returns; right after
        /// OpenNewImageInNewTab it is the image just opened.
        /// </summary>
        static imgWnd Active(Form1 form) => (imgWnd)Call(form, "ActiveImageWindow");

        // one value that changes when any pixel does
        static long PixelSum(Bitmap b)
        {
            // A rolling hash, sum × 31 + ARGB, in row order: changing a pixel or moving it changes
            // the result, so a mirror shows. Overflow wraps, since C# long arithmetic is unchecked
            // by default.
            long sum = 0;
            for (int y = 0; y < b.Height; y++)
                for (int x = 0; x < b.Width; x++)
                    sum = sum * 31 + b.GetPixel(x, y).ToArgb();
            return sum;
        }

        // the program in a process of its own, in a new home (under Mono the registry lives there)
        static Process StartInHome(string home, string user)
        {
            // Runs the program's own assembly under mono, with the path quoted in case it holds
            // spaces.
            var info = new ProcessStartInfo("mono", "\"" + typeof(Form1).Assembly.Location + "\"");
            info.UseShellExecute = false;
            // A new HOME gives each run an empty place for the registry files, as the comment
            // above says.
            info.EnvironmentVariables["HOME"] = home;
            // USER is the user name that the started process sees.
            info.EnvironmentVariables["USER"] = user;
            return Process.Start(info);
        }

        [Fact]
        public void FirstStartUnderANameWithASpaceBeginsATrialThatADeletedTimeDoesNotRestart()
        {
            string home = TestImages.NewFolder();
            string values = Path.Combine(home, ".mono/registry/CurrentUser/software/systemsoft/values.xml");
            // The first start uses a user name with a space in it, as the test's name says.
            Process first = StartInHome(home, "John Smith");
            // Waits up to 150 × 100 ms for the values file to appear.
            for (int i = 0; i < 150 && !File.Exists(values); i++) System.Threading.Thread.Sleep(100);
            // A first start that is still running after four more seconds counts as a started
            // trial; it is killed only if it has not ended.
            bool ended = first.WaitForExit(4000);
            if (!ended) first.Kill();
            Assert.False(ended);

            // only the start time deleted: the next start writes no fresh one
            XDocument trial = XDocument.Load(values);
            // Single requires exactly one value named UTIME; only that value is removed and the
            // rest of the file is kept.
            trial.Root.Elements("value").Single(v => (string)v.Attribute("name") == "UTIME").Remove();
            trial.Save(values);
            Process second = StartInHome(home, "John Smith");
            // The second start gets up to 10 s and is then killed if it is still running.
            if (!second.WaitForExit(10000)) second.Kill();
            // After it, UTIME is still absent: a deleted start time is not written afresh.
            Assert.DoesNotContain("UTIME", File.ReadAllText(values));
        }

        // a probe started with the given arguments runs Program.Main and reports the tabs and open forms
        static string StartWithArguments(params string[] args)
        {
            // The probe is built in the program's own folder, so it can load PhotoView.exe by its
            // bare name from that working folder.
            string bin = Path.GetDirectoryName(typeof(Form1).Assembly.Location);
            // The probe waits 3 s, prints the tab count and the type names of all open forms, and
            // exits in a finally block so it ends even if the lookup throws. Main is invoked with
            // no parameters, so the files reach the program only as the probe process's own
            // arguments.
            File.WriteAllText(Path.Combine(bin, "probe.cs"), @"
using System; using System.Linq; using System.Reflection; using System.Windows.Forms;
static class Probe {
    [STAThread] static void Main() {
        var t = new Timer { Interval = 3000 };
        t.Tick += (o, e) => {
            try {
                Form main = Application.OpenForms.Cast<Form>().First(f => f.GetType().Name == ""Form1"");
                var tabs = (TabControl)main.GetType().GetField(""tabControl1"", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main);
                Console.WriteLine(tabs.TabPages.Count + "" "" + string.Join("","", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name)));
            } finally { Environment.Exit(0); }
        };
        t.Start();
        Assembly.LoadFrom(""PhotoView.exe"").GetType(""PhotoProjectApp.Program"").GetMethod(""Main"", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
    }
}");
            // The build must finish before the probe can run.
            Process.Start(new ProcessStartInfo("mcs", "-out:probe.exe -r:System.Windows.Forms probe.cs") { WorkingDirectory = bin, UseShellExecute = false }).WaitForExit();
            // Each argument is quoted, so paths with spaces arrive whole.
            var info = new ProcessStartInfo("mono", "probe.exe " + string.Join(" ", args.Select(a => "\"" + a + "\"")));
            info.WorkingDirectory = bin;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process probe = Process.Start(info))
            {
                // All output is read before waiting for the exit, so a full output pipe cannot
                // keep the probe from ending.
                string report = probe.StandardOutput.ReadToEnd().Trim();
                // The probe gets 30 s and is then killed.
                if (!probe.WaitForExit(30000)) probe.Kill();
                return report;
            }
        }

        [Fact]
        public void ImagesOnTheCommandLineOpenIntoTabs()
        {
            string dir = ImageFolder("a.png", "b.png");
            File.WriteAllText(Path.Combine(dir, "notes.jpg"), "not an image");
            string[] args = { "a.png", "b.png", "missing.jpg", "notes.jpg" };
            // "2 Form1": the two PNGs open into tabs; missing.jpg and notes.jpg, which is text
            // under an image name, open none. Form1 is the only open form, so no other window was
            // left showing.
            Assert.Equal("2 Form1", StartWithArguments(args.Select(a => Path.Combine(dir, a)).ToArray()));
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
            // One tab per opened image.
            Assert.Equal(2, tabs.TabPages.Count);
            imgWnd active = (imgWnd)Call(form, "ActiveImageWindow");
            // The tab opened last is the active one.
            Assert.Equal(Path.Combine(dir, "b.png"), active.FileNameFull);
            form.Close();
        }
    
        [Fact]
        public void ZoomFitAndStepThroughTheFolder()
        {
            string dir = ImageFolder("a.png", "b.png", "c.png");
            Form1 form = StartWith(dir, "b.png");
            imgWnd w = Active(form);
            float before = w.Zoom;
            // The zoom-in command raises the zoom from where the image opened.
            Call(form, "ZoomInCmd");
            Assert.True(w.Zoom > before);
            // To width becomes the window's default mode.
            Call(form, "ToWidthCmd");
            Assert.Equal(imgWnd.SubViewMode.ToWidth, w.DefaultSubViewMode);
            // The 64-pixel width scaled by the zoom fills the window to within 40 pixels.
            Assert.InRange(64 * w.Zoom, w.Width - 40, w.Width);

            // The nested enum is looked up and parsed by value name.
            Type dirType = typeof(Form1).GetNestedType("DirectoryNavigationDir");
            Call(form, "NavigateCmd", Enum.Parse(dirType, "forward"));
            Pump();
            string next = Active(form).FileNameFull;
            Assert.NotEqual(Path.Combine(dir, "b.png"), next);
            // Which neighbour comes next depends on the folder order the program uses, so either
            // a.png or c.png is accepted.
            Assert.Contains(Path.GetFileName(next), new[] { "a.png", "c.png" });
            // Going backward from the neighbour comes back to b.png.
            Call(form, "NavigateCmd", Enum.Parse(dirType, "backward"));
            Pump();
            Assert.Equal(Path.Combine(dir, "b.png"), Active(form).FileNameFull);
            form.Close();
        }

        [Fact]
        public void SaveWritesTheEditBackToItsFile()
        {
            string dir = ImageFolder("a.png");
            Form1 form = StartWith(dir, "a.png");
            // A mirror changes pixel order but no pixel values, which is why PixelSum is
            // order-dependent.
            Active(form).MirrorImage();
            long edited = PixelSum(Active(form).Bitmap);
            // Save writes to the image's own file, here a.png.
            Call(form, "SaveFileMnuItem_Click", null, EventArgs.Empty);
            Pump();
            // PNG is lossless, so the saved pixels must hash to exactly the edited sum.
            using (var saved = new Bitmap(Path.Combine(dir, "a.png")))
                Assert.Equal(edited, PixelSum(saved));
            form.Close();
        }

        [Fact]
        public void FilterThenUndoAndRedo()
        {
            string dir = ImageFolder("a.png");
            Form1 form = StartWith(dir, "a.png");
            long original = PixelSum(Active(form).Bitmap);
            // The sharpen panel and its unsharp subpanel are opened first, as the menus would open
            // them.
            Call(form, "SharpenSoften_Click", null, EventArgs.Empty);
            Call(form, "UnSharp_Click", null, EventArgs.Empty);
            // DoUnSharp_Click has one parameter, so only the event args are passed.
            Call(form, "DoUnSharp_Click", EventArgs.Empty);
            Pump();
            long filtered = PixelSum(Active(form).Bitmap);
            Assert.NotEqual(original, filtered);
            // Undo brings back exactly the pixels as they were loaded.
            Call(form, "undoBtn_Click", null, EventArgs.Empty);
            Pump();
            Assert.Equal(original, PixelSum(Active(form).Bitmap));
            Call(form, "redoBtn_Click", null, EventArgs.Empty);
            Pump();
            // Redo restores the filtered pixels exactly.
            Assert.Equal(filtered, PixelSum(Active(form).Bitmap));

            // an aborted blend with the last edit leaves that edit to undo
            typeof(Form1).GetField("gAbortFilter", Any).SetValue(form, true);
            // The abort flag is set on the form straight before the blend starts.
            Call(form, "DoCompositeWithLastEdit_Click", EventArgs.Empty);
            Call(form, "undoBtn_Click", null, EventArgs.Empty);
            Pump();
            // Undo still goes back to the loaded pixels: the aborted blend added no history step
            // in front of the redone edit.
            Assert.Equal(original, PixelSum(Active(form).Bitmap));
            form.Close();
        }

        [Fact]
        public void ScriptFromTheScriptsFoldout()
        {
            string dir = ImageFolder("a.png");
            Form1 form = StartWith(dir, "a.png");
            long original = PixelSum(Active(form).Bitmap);
            // The scripts foldout, then the oil paint panel, are opened before the script runs.
            Call(form, "MostUsedScripts_Click", null, EventArgs.Empty);
            Call(form, "OilPaintScript_Click", null, EventArgs.Empty);
            Call(form, "DoOilPaintScript", EventArgs.Empty);
            Pump();
            Assert.NotEqual(original, PixelSum(Active(form).Bitmap));
            // The script changes pixels but keeps the 64 × 48 size.
            Assert.Equal(new Size(64, 48), Active(form).Bitmap.Size);
            form.Close();
        }

        // spread of the green values inside a margin
        static double Noise(Bitmap b, int margin)
        {
            // The spread is the standard deviation of green over the pixels inside the margin.
            double sum = 0, squares = 0, n = 0;
            for (int y = margin; y < b.Height - margin; y++)
                for (int x = margin; x < b.Width - margin; x++) { int v = b.GetPixel(x, y).G; sum += v; squares += v * v; n++; }
            // Population form, √(mean of squares − square of mean): greens 126 and 130 give 16388
            // − 128² = 4, so 2.
            return Math.Sqrt(squares / n - (sum / n) * (sum / n));
        }

        [Fact]
        public void NoiseReduxScriptLowersTheNoiseOfAGreyCard()
        {
            // a grey card with Gaussian noise, black and white strips at its sides
            var random = new Random(1);
            // The fixed seed of the Random above makes the noise the same on every run.
            string dir = TestImages.NewFolder();
            TestImages.Make(96, 64, (x, y) =>
            {
                // Box–Muller: √(−2 ln U1) · cos(2π U2) is a standard normal value, here scaled to
                // a spread of 11. Using 1 − NextDouble keeps the log's argument in (0, 1], so
                // never log 0.
                double noise = Math.Sqrt(-2 * Math.Log(1 - random.NextDouble())) * Math.Cos(2 * Math.PI * random.NextDouble()) * 11;
                // Columns 0–3 are black and 92–95 white; the card between is clamped to 0–255.
                int v = x < 4 ? 0 : x >= 92 ? 255 : Math.Max(0, Math.Min(255, (int)(128 + noise)));
                return Color.FromArgb(v, v, v);
            }).Save(Path.Combine(dir, "card.png"), ImageFormat.Png);
            Form1 form = StartWith(dir, "card.png");
            // A 10-pixel margin keeps the measure off the strips and the pixels beside them, where
            // a filter would mix black or white in.
            double before = Noise(Active(form).Bitmap, 10);
            Call(form, "VerySubtleNR_Click", null, EventArgs.Empty);
            Call(form, "DoVerySubtleNR", EventArgs.Empty);
            Pump();
            // The filter must cut the spread to below 80% of what it was.
            Assert.True(Noise(Active(form).Bitmap, 10) < before * 0.8);
            form.Close();
        }

        [Fact]
        public void BlendWithTheImageInAnotherTab()
        {
            string dir = TestImages.NewFolder();
            TestImages.Make(40, 30, (x, y) => Color.FromArgb(200, 200, 200)).Save(Path.Combine(dir, "light.png"), ImageFormat.Png);
            TestImages.Make(20, 15, (x, y) => Color.FromArgb(40, 40, 40)).Save(Path.Combine(dir, "dark.png"), ImageFormat.Png);
            Form1 form = StartWith(dir, "dark.png");
            Call(form, "OpenNewImageInNewTab", Path.Combine(dir, "light.png"));
            Pump();
            // Set up before the click, because the picker blocks the calling code until it closes;
            // the timer answers it from the picker's own loop.
            WhenShown<TabPickerForm>(dlg =>
            {
                ListBox tabs = dlg.Controls.OfType<ListBox>().Single();
                // With two tabs open, the picker lists one entry: the active tab is not offered.
                Assert.Single(tabs.Items);
                tabs.SelectedIndex = 0;
                // Setting DialogResult on a modal form closes it with that result.
                dlg.DialogResult = DialogResult.OK;
            });
            // light.png, the tab opened last, is active, so it is the image blended onto.
            Call(form, "CompositeWithAnotherTabImage_Click", null, EventArgs.Empty);
            Call(form, "DoCompositeWithPickedImage_Click", EventArgs.Empty);
            Pump();
            Bitmap result = Active(form).Bitmap;
            // The result keeps the active image's size, 40 × 30, not the 20 × 15 of the other
            // image.
            Assert.Equal(new Size(40, 30), result.Size);
            // The centre lies between 40 and 200; an even mix would be 120.
            Assert.InRange(result.GetPixel(20, 15).G, 60, 180);
            form.Close();
        }

        [Fact]
        public void ColorLabAppliesItsSliders()
        {
            // accepted with no image open, it changes nothing and closes
            Form1 form = StartProgram();
            // The click fills gConfigurator with the lab, which the next line reads.
            Call(form, "ClrConfigurator_Click", null, EventArgs.Empty);
            // Accepting with no image must change nothing and raise no message box, which Dispose
            // checks.
            AcceptButton(Field<ClrConfigurator>(form, "gConfigurator")).PerformClick();
            Pump();

            string dir = ImageFolder("a.png");
            Call(form, "OpenNewImageInNewTab", Path.Combine(dir, "a.png"));
            Pump();
            Color before = Active(form).Bitmap.GetPixel(10, 10);
            Call(form, "ClrConfigurator_Click", null, EventArgs.Empty);
            var lab = Field<ClrConfigurator>(form, "gConfigurator");
            // The slider is found by its Name anywhere in the lab's controls; Single fails unless
            // there is exactly one such TrackBar.
            lab.Controls.Find("Red", true).OfType<TrackBar>().Single().Value = 60;
            // Accept shows in the LAB as it opens, without scrolling
            Button accept = AcceptButton(lab);
            // The button's whole rectangle, turned into lab coordinates, must lie inside the lab's
            // client area.
            Assert.True(lab.ClientRectangle.Contains(lab.RectangleToClient(accept.RectangleToScreen(accept.ClientRectangle))));
            accept.PerformClick();
            Pump();
            Color after = Active(form).Bitmap.GetPixel(10, 10);
            Assert.True(after.R > before.R);
            // Blue may move by at most 2, so the red slider leaves blue alone.
            Assert.InRange(after.B - before.B, -2, 2);
            form.Close();
        }

        /// <summary>
        /// The Accept button sits one level down, in one of the lab's child controls, found by its
        /// text.
        /// </summary>
        static Button AcceptButton(ClrConfigurator lab) =>
            lab.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<Button>()).Single(b => b.Text == "Accept");

        [Fact]
        public void MenusZoomBoxAndTheFilterLab()
        {
            string dir = ImageFolder("a.png");
            Form1 form = StartWith(dir, "a.png");
            // This button brings the menu strip into view; the loop below waits until it shows.
            Field<Button>(form, "toggleOpenToolsBtn").PerformClick();
            var menu = Field<MenuStrip>(form, "MainMnuStrip");
            // Up to 100 single pumps, about 1 s, for the menu to become visible.
            for (int i = 0; i < 100 && !menu.Visible; i++) Pump(1);
            // Main placement means each item sits on the strip and none has been pushed into
            // overflow.
            Assert.All(menu.Items.Cast<ToolStripItem>(), i => Assert.Equal(ToolStripItemPlacement.Main, i.Placement));

            // The box is in percent: 250 gives a zoom of 2.5.
            Field<NumericUpDown>(form, "zoomMagnifyUD").Value = 250;
            Assert.Equal(2.5f, Active(form).Zoom, 2);

            Call(form, "BigBoard_Click", null, EventArgs.Empty);
            Pump();
            // The filter group box must not cover any of the four command buttons.
            Rectangle box = Field<GroupBox>(form, "BigBoardGrpBox").Bounds;
            foreach (string name in new[] { "BigBoardApplyBtn", "BigBoardAbortBtn", "BigBoardCopyBtn", "BigBoardQuitBtn" })
                Assert.False(box.IntersectsWith(Field<Button>(form, name).Bounds), name);
            long before = PixelSum(Active(form).Bitmap);
            // an aborted smart sharpen leaves the next filter to run
            typeof(Form1).GetField("gAbortFilter", Any).SetValue(form, true);
            Call(form, "BigBoardSmartSharpBtn_Click", null, EventArgs.Empty);
            // The blur after the aborted sharpen still runs; it is what changes the pixel sum.
            Field<Button>(form, "BigBoardGBlurBtn").PerformClick();
            Pump();
            Field<Button>(form, "BigBoardApplyBtn").PerformClick();
            Pump();
            // Apply keeps the blurred result on the image.
            Assert.NotEqual(before, PixelSum(Active(form).Bitmap));
            form.Close();

            // opened with no photo, the lab's filters stay off
            Form1 empty = StartProgram();
            // The filter lab is opened with no photo loaded.
            Call(empty, "BigBoard_Click", null, EventArgs.Empty);
            Pump();
            // With no image, these clicks must raise no message box, which Dispose checks.
            Field<Button>(empty, "BigBoardMedianBtn").PerformClick();
            Field<Button>(empty, "BigBoardQuitBtn").PerformClick();
            empty.Close();
        }

        [Fact]
        public void ToolSectionOpensAgainAfterItWasFolded()
        {
            string dir = ImageFolder("a.png");
            Form1 form = StartWith(dir, "a.png");
            // The tools section is opened and given 30 pumps to lay out.
            Field<Button>(form, "toggleOpenToolsBtn").PerformClick();
            Pump(30);
            var foldout = Field<FoldoutPanelMenu>(form, "StartupFoldout");
            // The section's panel is found by its Name among the foldout's layout panels; it holds
            // a single button.
            Panel layers = foldout.LayoutBase.Controls.OfType<Panel>().Single(p => p.Name == "Layers");
            // open, fold, open, with the window system's notices taken in between
            for (int i = 0; i < 3; i++) { layers.Controls.OfType<Button>().Single().PerformClick(); Pump(20); }
            // After open, fold and open, the panel is back at the left edge.
            Assert.Equal(0, layers.Left);
            // Every label is shown, has a height and ends inside the panel, so the reopened
            // section was laid out in full.
            Assert.All(layers.Controls.OfType<DesignerLabel>(), l => Assert.True(l.Visible && l.Height > 0 && l.Bottom <= layers.Height));
            // The panel ends inside the foldout.
            Assert.True(layers.Bottom <= foldout.Height);
            form.Close();
        }

        /// <summary>
        /// Tabs are counted on tabControl1.
        /// </summary>
        static int TabCount(Form1 form) => Field<TabControl>(form, "tabControl1").TabPages.Count;

        [Fact]
        public void TabsHideAndComeBack()
        {
            string dir = ImageFolder("a.png");
            Form1 form = StartWith(dir, "a.png");
            TabControl tabs = Field<TabControl>(form, "tabControl1");
            // The first click hides the tabs.
            Call(form, "hideTabsLabel_Click", null, EventArgs.Empty);
            Assert.False(tabs.Visible);
            // The second click shows them again.
            Call(form, "hideTabsLabel_Click", null, EventArgs.Empty);
            Assert.True(tabs.Visible);

            // on a page that holds no image the tabs stay, and its label is left alone
            tabs.TabPages.Add(new TabPage("empty"));
            // The added page holds no image window; it is the one selected here.
            tabs.SelectedIndex = 1;
            Call(form, "UpdateTabPageLabel", Path.Combine(dir, "a.png"));
            // With the image-less page selected, the toggle leaves the tabs visible.
            Call(form, "hideTabsLabel_Click", null, EventArgs.Empty);
            Assert.True(tabs.Visible);
            form.Close();
        }

        [Fact]
        public void TabsMenuClosesOthersAndTheUnmodified()
        {
            string dir = ImageFolder("a.png", "b.png", "c.png");
            Form1 form = StartWith(dir, "a.png");
            Call(form, "OpenNewImageInNewTab", Path.Combine(dir, "b.png"));
            // The mirror hits b.png, the active tab just opened, making it the only modified
            // image.
            Active(form).MirrorImage();
            Call(form, "OpenNewImageInNewTab", Path.Combine(dir, "c.png"));
            Pump();
            // Only b.png, the modified image, is kept.
            Call(form, "CloseAllUnModifiedImages", null, EventArgs.Empty);
            Assert.Equal(1, TabCount(form));
            // The one tab left is b.png's.
            Assert.Equal("b.png", Path.GetFileName(Active(form).FileNameFull));

            Call(form, "OpenNewImageInNewTab", Path.Combine(dir, "a.png"));
            Call(form, "OpenNewImageInNewTab", Path.Combine(dir, "c.png"));
            Pump();
            // All tabs but the active one are closed.
            Call(form, "CloseAllOtherTabsMnuCmd_Click", null, EventArgs.Empty);
            Assert.Equal(1, TabCount(form));
            // c.png was opened last, so it is active and the one kept.
            Assert.Equal("c.png", Path.GetFileName(Active(form).FileNameFull));
            form.Close();
        }

        [Fact]
        public void MarkedImagesFillTheSelectionListAndOpenFromIt()
        {
            string dir = ImageFolder("a.png", "b.png");
            Form1 form = StartWith(dir, "a.png");
            Call(form, "OpenNewImageInNewTab", Path.Combine(dir, "b.png"));
            Pump();
            // The mark goes on b.png, the active image; its tab is then closed, so the mark has to
            // outlast the tab.
            Field<Button>(form, "MarkBtn").PerformClick();
            Call(form, "CloseCurrentTab", null, EventArgs.Empty);
            string[] listed = null;
            WhenShown<FileSystemNavigator>(nav =>
            {
                ListView selections = Field<ListView>(nav, "multiFuncLv");
                listed = selections.Items.Cast<ListViewItem>().Select(i => Path.GetFileName((string)i.Tag)).ToArray();
                foreach (ListViewItem i in selections.Items) i.Selected = true;
                // Selections are forwarded to thumbPanel2 only when the navigator has one; they
                // are the indices of every listed row.
                Field<ThumbGroup>(nav, "thumbPanel2")?.ForwardSelections(Enumerable.Range(0, listed.Length).ToArray());
                Call(nav, "openSelectedMultiLvItemsMnuItem_Click", null, EventArgs.Empty);
                // With nothing listed, closing the navigator lets OpenImageMnu_Click return, so
                // the asserts below report the failure instead of the test hanging.
                if (listed.Length == 0) nav.Close();
            });
            // The navigator is modal; the WhenShown handler above does its work before this call
            // returns.
            Call(form, "OpenImageMnu_Click", null, EventArgs.Empty);
            Pump();
            // The selection list holds exactly the marked file.
            Assert.Equal(new[] { "b.png" }, listed);
            Assert.Equal(2, TabCount(form));
            Assert.Equal(Path.Combine(dir, "b.png"), Utility.PlatformPath(Active(form).FileNameFull));
            form.Close();
        }

        [Fact]
        public void StatusBarShowsTheMemoryItIsGivenAndTheClock()
        {
            Form1 form = StartProgram();
            Field<Button>(form, "toggleOpenToolsBtn").PerformClick();
            for (int i = 0; i < 100 && !Field<MenuStrip>(form, "MainMnuStrip").Visible; i++) Pump(1);
            Label gauge = Field<Label>(form, "memoryGauge"), clock = Field<Label>(form, "LittleClockLabel");
            // 1300000 is passed with the Condition2_Exceeded state.
            Call(form, "MemoryConditions_Update", MemoryConditions.Condition2_Exceeded, 1300000);
            Assert.True(gauge.Visible);
            Assert.False(clock.Visible);
            // The gauge shows the amount divided by 1000, 1300000 to 1300, in the current
            // culture's N format, followed by ">" and the state's name.
            Assert.Equal("Mem:" + 1300.0.ToString("N") + ">Condition2_Exceeded", gauge.Text);

            // At Normal the gauge is hidden again.
            Call(form, "MemoryConditions_Update", MemoryConditions.Normal, 1000);
            Assert.False(gauge.Visible);
            // Times are taken before and after the tick, so a change of minute during it still
            // matches one of them.
            DateTime before = DateTime.Now;
            Call(form, "littleClockTimer_Tick", null, EventArgs.Empty);
            DateTime after = DateTime.Now;
            // The clock shows the first three letters of the weekday name, the day of the month
            // and the short time.
            string Shown(DateTime t) => t.DayOfWeek.ToString().Substring(0, 3) + " " + t.Day + " " + t.ToShortTimeString();
            Assert.Contains(clock.Text, new[] { Shown(before), Shown(after) });
            form.Close();
        }

        [Fact]
        public void ResizeAndOpacity()
        {
            string dir = ImageFolder("a.png");
            Form1 form = StartWith(dir, "a.png");
            // Opens the sizing panel.
            Call(form, "setDefaultSizing_Click", null, EventArgs.Empty);
            // a height whose width is past the box's limit, then a width: the height follows again
            Field<CheckBox>(form, "MaintainAspectRationCheckBox").Checked = true;
            // With the lock on and a 64 × 48 image, a height of 199999 would want a width of about
            // 266665, past the width box's limit. The ArgumentException (or a type derived from
            // it) is what ThrowsAny accepts.
            Assert.ThrowsAny<ArgumentException>(() => Field<NumericUpDown>(form, "NewHeightUD").Value = 199999);
            Field<NumericUpDown>(form, "NewWidthUD").Value = 40;
            // After the failed height, a width of 40 sets the height again: 40 × 48 / 64 = 30.
            Assert.Equal(30, Field<NumericUpDown>(form, "NewHeightUD").Value);
            Field<NumericUpDown>(form, "NewWidthUD").Value = 32;
            // 32 × 48 / 64 = 24, so the height set here agrees with the aspect lock.
            Field<NumericUpDown>(form, "NewHeightUD").Value = 24;
            Call(form, "applySizeBtn_Click", null, EventArgs.Empty);
            Pump();
            // Applying resizes the bitmap to the box values.
            Assert.Equal(new Size(32, 24), Active(form).Bitmap.Size);

            Call(form, "AdjustOpacityCfg_Click", null, EventArgs.Empty);
            // The opacity panel is opened first.
            Field<NumericUpDown>(form, "opacityUD").Value = 0.4M;
            // The box's 0.4 shows as 40 on the track bar, a scale of 100.
            Assert.Equal(40, Field<TrackBar>(form, "opacityTB").Value);
            form.Close();
        }
    
        // answers the next modal dialog from inside its own message loop
        static void WhenShown<T>(Action<T> act) where T : Form
        {
            // Polls every 100 ms; the tick runs in whichever message loop is turning, including a
            // modal dialog's.
            var t = new Timer { Interval = 100 };
            t.Tick += (o, e) =>
            {
                // The newest visible form of that type; a hidden one that is still open is
                // skipped.
                T dlg = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible);
                // Keeps polling until the dialog appears.
                if (dlg == null) return;
                // Stops before acting, so the action runs only once, even when it opens another
                // dialog with a nested WhenShown.
                t.Stop();
                act(dlg);
            };
            t.Start();
        }

        /// <summary>
        /// File names taken from the full paths in each row's Tag, in the order the list shows
        /// them.
        /// </summary>
        static string[] ListedNames(FileSystemNavigator nav) =>
            Field<ListView>(nav, "filesLv").Items.Cast<ListViewItem>().Select(i => Path.GetFileName((string)i.Tag)).ToArray();

        [Fact]
        public void SaveAsAnotherFormatThroughTheNavigator()
        {
            string dir = ImageFolder("a.png");
            Form1 form = StartWith(dir, "a.png");
            WhenShown<FileSystemNavigator>(nav =>
            {
                // A bare file name is given; the file is expected in the image's own folder, where
                // the navigator opens.
                nav.UpdatingSelectedFilePath = "copy.jpg";
                Field<Button>(nav, "OpenSaveBtn").PerformClick();
            });
            Call(form, "SaveAsMnuItem_Click", null, EventArgs.Empty);
            Pump();
            // The .jpg name selects the format, and the file's RawFormat must be JPEG.
            string saved = Path.Combine(dir, "copy.jpg");
            Assert.True(File.Exists(saved));
            using (Image img = Image.FromFile(saved))
                Assert.Equal(ImageFormat.Jpeg.Guid, img.RawFormat.Guid);
            // The tab now points at the new file.
            Assert.Equal(saved, Utility.PlatformPath(Active(form).FileNameFull));
            form.Close();
        }

        [Fact]
        public void SaveAllToFolderSavesEveryTabAndReportsTheOneThatFails()
        {
            string dir = ImageFolder("a.png", "b.png");
            string target = TestImages.NewFolder();
            // a folder under a.png's name: a.png can't be saved there
            Directory.CreateDirectory(Path.Combine(target, "a.png"));
            Form1 form = StartWith(dir, "a.png");
            Call(form, "OpenNewImageInNewTab", Path.Combine(dir, "b.png"));
            Pump();
            // The navigator is moved to the target folder and confirmed there.
            WhenShown<FileSystemNavigator>(nav =>
            {
                // The second argument is true here as at every ChangeCWD call in these tests.
                Call(nav, "ChangeCWD", target, true);
                Field<Button>(nav, "OpenSaveBtn").PerformClick();
            });
            Call(form, "SaveAllToSingleFolder_Click", null, EventArgs.Empty);
            // 50 pumps, about 0.5 s, outlast the watchdog's 250 ms interval, so the failure box is
            // caught and closed.
            Pump(50);
            Assert.True(File.Exists(Path.Combine(target, "b.png")));
            // Exactly one box, titled "Save all to folder", comes from the file that could not be
            // saved.
            Assert.Equal(new[] { "Save all to folder" }, UnexpectedBoxes);
            // The box was expected, so it is cleared before Dispose checks.
            UnexpectedBoxes.Clear();
            var tabs = Field<TabControl>(form, "tabControl1").TabPages.Cast<TabPage>();
            // Tab info is kept in each page's Tag; a.png's tab still points at its original file
            // after its save failed.
            Assert.Contains(Path.Combine(dir, "a.png"), tabs.Select(p => p.Tag).OfType<ImageTabPageInfo>().Select(i => i.imgwnd.FileNameFull));
            form.Close();
        }

        [Fact]
        public void MediaPlayerButtonsReachTheirHandlers()
        {
            Form1 form = StartProgram();
            Call(form, "OpenIWPlayerCmd_Clicked", null, EventArgs.Empty);
            Pump();
            // The player panel and the preferences object are read by field name.
            Control player = Field<Control>(form, "gcMediaCtrl");
            // fitToScreen is read on the preferences object, not on the player.
            object prefs = Field<object>(form, "gMediaPrefs");
            bool fit = Field<bool>(prefs, "fitToScreen");
            player.Controls.OfType<Button>().Single(b => b.Text == "Fit").PerformClick();
            // The player's Fit button flips the preference.
            Assert.Equal(!fit, Field<bool>(prefs, "fitToScreen"));

            bool ripDialogShown = false;
            // Set up before the click, which shows the rip dialog modally; Cancel closes it.
            WhenShown<RipFramesForm>(dlg => { ripDialogShown = true; dlg.DialogResult = DialogResult.Cancel; });
            player.Controls.OfType<Button>().Single(b => b.Text == "Rip frames").PerformClick();
            Assert.True(ripDialogShown);
            // Exit ends the player before the form closes.
            player.Controls.OfType<Button>().Single(b => b.Text == "Exit").PerformClick();
            form.Close();

            // the setting is read back at the next start, and put back as it was
            Form1 again = StartProgram();
            Call(again, "OpenIWPlayerCmd_Clicked", null, EventArgs.Empty);
            // The flipped setting is back after a restart, so closing wrote it and starting read
            // it.
            Assert.Equal(!fit, Field<bool>(Field<object>(again, "gMediaPrefs"), "fitToScreen"));
            // A second Fit click puts the setting back as it was, for later runs.
            Field<Control>(again, "gcMediaCtrl").Controls.OfType<Button>().Single(b => b.Text == "Fit").PerformClick();
            again.Close();
        }

        [Fact]
        public void SlideShowStepsThroughTheFolder()
        {
            string dir = ImageFolder("a.png", "b.png", "c.png");
            Form1 form = StartWith(dir, "a.png");
            Call(form, "slideShowCfg_Click", null, EventArgs.Empty);
            // 0.1 s per image.
            Field<NumericUpDown>(form, "secsPerImageUD").Value = 0.1M;
            Call(form, "startSlideShowBtn_Click", null, EventArgs.Empty);
            var shown = new System.Collections.Generic.HashSet<string>();
            // Up to 60 rounds of five 10 ms pumps, about 3 s, gather the file names shown until
            // all three are seen.
            for (int i = 0; i < 60 && shown.Count < 3; i++)
            {
                Pump(5);
                shown.Add(Path.GetFileName(Active(form).FileNameFull));
            }
            Assert.Equal(3, shown.Count);
            Call(form, "SlideShowAutoStartCmd");   // the start/stop toggle ends the show

            // a folder with one picture: stepping back stays on it
            string one = ImageFolder("only.png");
            Call(form, "OpenNewImageInNewTab", Path.Combine(one, "only.png"));
            Pump();
            Call(form, "slideShowCfg_Click", null, EventArgs.Empty);
            Call(form, "startSlideShowBtn_Click", null, EventArgs.Empty);
            // Stepping back in a folder of one picture stays on it.
            Call(form, "NavigateCmd", Form1.DirectoryNavigationDir.backward);
            Assert.Equal("only.png", Path.GetFileName(Active(form).FileNameFull));
            Call(form, "SlideShowAutoStartCmd");
            form.Close();
        }

        [Fact]
        public void PreferencesAreWrittenAtClosingAndReadAtTheNextStart()
        {
            Form1 form = StartProgram();
            var item = Field<ToolStripMenuItem>(form, "DisableTabCloseOnDoubleClickMnuCmd");
            // The state expected after one toggle.
            bool toggled = !item.Checked;
            Call(form, "DisableTabCloseOnDoubleClickMnuCmd_Click", null, EventArgs.Empty);
            // Closing writes the preferences.
            form.Close();

            Form1 again = StartProgram();
            // The next start reads the toggled value.
            Assert.Equal(toggled, Field<ToolStripMenuItem>(again, "DisableTabCloseOnDoubleClickMnuCmd").Checked);
            // Toggled back, so the stored setting ends as it began.
            Call(again, "DisableTabCloseOnDoubleClickMnuCmd_Click", null, EventArgs.Empty);
            again.Close();
        }

        // files selected as clicks select them; in the thumbnail view, on the grid
        static void SelectOnly(FileSystemNavigator nav, params string[] names)
        {
            // Rows are matched by the file name of the path in their Tag.
            ListView files = Field<ListView>(nav, "filesLv");
            int[] indices = files.Items.Cast<ListViewItem>().Where(i => names.Contains(Path.GetFileName((string)i.Tag))).Select(i => i.Index).ToArray();
            // In thumbnail view the grid holds its own selection, separate from the list's.
            if (Field<bool>(nav, "gThumbViewMode"))
            {
                // The grid is cleared first, so only the given files end up selected on it.
                Field<ThumbGroup>(nav, "thumbPanel").SelectNone(true);
                Field<ThumbGroup>(nav, "thumbPanel").ForwardSelections(indices);
            }
            // The list's selection is set to match as well.
            foreach (ListViewItem i in files.Items) i.Selected = indices.Contains(i.Index);
        }

        [Fact]
        public void FileOpenInThumbnailsConvertsOnRenameAndCopiesIntoASubFolder()
        {
            string dir = ImageFolder("a.png", "b.png", "c.png");
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            Form1 form = StartProgram();
            // File > Open starts in the folder last opened, with its thumbnails built before it shows
            object filer = Field<object>(Field<object>(form, "gUserPrefsStatic"), "gFilerPrefsStatic");
            // The folder last opened is set to dir, so File > Open starts there.
            filer.GetType().GetField("gOpenDirectoryName").SetValue(filer, dir);
            Exception thrown = null;
            string[] pasted = null;
            WhenShown<FileSystemNavigator>(nav =>
            {
                // Failures inside the timer handler are caught and stored, then checked once the
                // navigator's modal loop has ended.
                try
                {
                    // Select All with nothing selected yet selects every thumbnail
                    Field<ThumbGroup>(nav, "thumbPanel").SelectNone(true);
                    // Select All counts the three images.
                    Call(nav, "SelectAllMnuItem_Click", null, EventArgs.Empty);
                    // Three selected thumbnails, one per image.
                    Assert.Equal(3, Field<ThumbGroup>(nav, "thumbPanel").SelectedItemsCount);
                    SelectOnly(nav, "c.png");
                    // The rename dialog is answered before the call that shows it; c.png becomes
                    // c.jpg.
                    WhenShown<RenameFileDialogForm>(dlg => { dlg.textBox1.Text = "c.jpg"; dlg.DialogResult = DialogResult.OK; });
                    Call(nav, "Rename_FILE_filesLvMenu_Click", null, EventArgs.Empty);
                    // The renamed file is selected together with a.png.
                    SelectOnly(nav, "a.png", "c.jpg");
                    Call(nav, "CopyFilesMnuItem_Click", null, EventArgs.Empty);
                    // The paste goes to the folder the navigator now shows.
                    Call(nav, "ChangeCWD", Path.Combine(dir, "sub"), true);
                    // Pastes the two files copied above.
                    Call(nav, "PasteFILES_OR_FOLDERS_MnuItem_Click", null, EventArgs.Empty);
                    Pump(50);
                    // The names listed in sub after the paste.
                    pasted = ListedNames(nav);
                    // a new extension of the same type is a plain rename
                    SelectOnly(nav, "c.jpg");
                    WhenShown<RenameFileDialogForm>(dlg => { dlg.textBox1.Text = "c.jpeg"; dlg.DialogResult = DialogResult.OK; });
                    Call(nav, "Rename_FILE_filesLvMenu_Click", null, EventArgs.Empty);
                }
                catch (Exception e) { thrown = e; }
                // Closing lets OpenImageMnu_Click return whether or not the steps succeeded.
                nav.Close();
            });
            // The navigator is modal; the WhenShown handler above runs inside it.
            Call(form, "OpenImageMnu_Click", null, EventArgs.Empty);
            Assert.Null(thrown);
            // c.jpg in dir holds JPEG data: a rename across image types converted the file.
            using (Image img = Image.FromFile(Path.Combine(dir, "c.jpg")))
                Assert.Equal(ImageFormat.Jpeg.Guid, img.RawFormat.Guid);
            // Sorted, since the listing's order is not checked here.
            Assert.Equal(new[] { "a.png", "c.jpg" }, pasted.OrderBy(n => n));
            // In sub, c.jpg was renamed to c.jpeg and no copy is left under the old name.
            Assert.True(File.Exists(Path.Combine(dir, "sub", "c.jpeg")));
            Assert.False(File.Exists(Path.Combine(dir, "sub", "c.jpg")));
            form.Close();
        }

        [Fact]
        public void NavigatorListsSortsRenamesAndDeletes()
        {
            string dir = ImageFolder("img10.png", "img2.png", "img1.png");
            Form1 form = StartProgram();
            // This navigator is not modal; after a pump it is found among the open forms.
            Call(form, "ManageFilesMenuCmd_Clicked", null, EventArgs.Empty);
            Pump();
            // The navigator opened last.
            FileSystemNavigator nav = Application.OpenForms.OfType<FileSystemNavigator>().Last();
            Call(nav, "ChangeCWD", dir, true);
            Pump();
            Assert.Equal(3, ListedNames(nav).Length);

            // Clicking column 0 twice sorts one way, then the other; which comes first is not
            // fixed, so the natural order is taken from the listing that starts with img1.png.
            Call(nav, "filesLv_ColumnClick", null, new ColumnClickEventArgs(0));
            string[] once = ListedNames(nav);
            Call(nav, "filesLv_ColumnClick", null, new ColumnClickEventArgs(0));
            string[] twice = ListedNames(nav);
            // natural name order one way, its reverse the other
            string[] natural = { "img1.png", "img2.png", "img10.png" };
            // Natural order compares the number as a number, 2 before 10, unlike character order,
            // where img10 precedes img2.
            Assert.Equal(natural, once[0] == "img1.png" ? once : twice);
            // The second click gives the first order reversed.
            Assert.Equal(Enumerable.Reverse(once), twice);

            SelectOnly(nav, "img2.png");
            // The rename dialog is answered before the call that shows it.
            WhenShown<RenameFileDialogForm>(dlg => { dlg.textBox1.Text = "renamed.png"; dlg.DialogResult = DialogResult.OK; });
            Call(nav, "Rename_FILE_filesLvMenu_Click", null, EventArgs.Empty);
            Pump();
            Assert.True(File.Exists(Path.Combine(dir, "renamed.png")));
            Assert.False(File.Exists(Path.Combine(dir, "img2.png")));
            Assert.Contains("renamed.png", ListedNames(nav));

            SelectOnly(nav, "img1.png");
            // Deletes the one selected file.
            Call(nav, "DeleteMnuItem_Click", null, EventArgs.Empty);
            Pump();
            Assert.False(File.Exists(Path.Combine(dir, "img1.png")));
            Assert.DoesNotContain("img1.png", ListedNames(nav));

            // into a sub-folder, by the name its row shows
            Directory.CreateDirectory(Path.Combine(dir, "sub folder"));
            // The sub-folder's name has a space, and its row is found by the text it shows.
            TestImages.StepEdge(8, 8).Save(Path.Combine(dir, "sub folder", "inner.png"), ImageFormat.Png);
            Call(nav, "ChangeCWD", dir, true);
            Pump();
            // Only the row showing "sub folder" is selected before the double-click.
            foreach (ListViewItem i in Field<ListView>(nav, "dirsLv").Items) i.Selected = i.Text == "sub folder";
            Call(nav, "dirsLv_DoubleClick", null, EventArgs.Empty);
            Pump();
            Assert.Equal(new[] { "inner.png" }, ListedNames(nav));

            // at My Computer the first drive row enters that drive's root, whatever its name's form
            Call(nav, "MyComputerBtn_Click", null, EventArgs.Empty);
            Pump();
            // At My Computer the rows are drives.
            ListView dirs = Field<ListView>(nav, "dirsLv");
            dirs.Items[0].Selected = true;
            Call(nav, "dirsLv_DoubleClick", null, EventArgs.Empty);
            Pump();
            // The first drive's name, such as "/" on Unix or "C:\" on Windows, must become the
            // current folder.
            string root = DriveInfo.GetDrives()[0].Name;
            Assert.Equal(root, Field<string>(nav, "gCWD"));
            // and from the root into the top folder that holds the images
            string top = dir.Substring(root.Length).Split(Path.DirectorySeparatorChar)[0];
            // The folder of dir right under the root: for "/tmp/x" under "/" it is "tmp".
            foreach (ListViewItem i in dirs.Items) i.Selected = i.Text == top;
            Call(nav, "dirsLv_DoubleClick", null, EventArgs.Empty);
            Pump();
            // The navigator is then in root plus that folder, for instance "/tmp".
            Assert.Equal(Path.Combine(root, top), Field<string>(nav, "gCWD"));
            nav.Close();
            form.Close();
        }

        [Fact]
        public void QuickFolderButtonListsItsFolder()
        {
            string dir = ImageFolder("a.png");
            string sub = Path.Combine(dir, "sub folder");
            Directory.CreateDirectory(sub);
            TestImages.StepEdge(8, 8).Save(Path.Combine(sub, "inner.png"), ImageFormat.Png);
            Form1 form = StartProgram();
            Call(form, "ManageFilesMenuCmd_Clicked", null, EventArgs.Empty);
            FileSystemNavigator nav = Application.OpenForms.OfType<FileSystemNavigator>().Last();
            Call(nav, "ChangeCWD", sub, true);
            // Adds a quick button for the current folder, sub folder.
            Field<ToolStripButton>(nav, "AddNewButton").PerformClick();
            // The last button with that text, so the one just added is used even if others share
            // its label.
            ToolStripItem quick = Field<ToolStrip>(nav, "QuickBtnToolStrip").Items.Cast<ToolStripItem>().Last(i => i.Text == "sub folder");
            Call(nav, "ChangeCWD", dir, true);
            // Clicking it from dir goes back into sub folder and lists its one image.
            quick.PerformClick();
            Pump();
            Assert.Equal(new[] { "inner.png" }, ListedNames(nav));
            nav.Close();
            form.Close();
        }
    }
}
