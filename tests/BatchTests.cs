/*
 * Exercises BatchProcess and its steps on small bitmaps built in memory by TestImages. Most tests
 * go through ScriptBatch: they add steps or an InternalScripts script, call ExecuteScript and
 * inspect the pixels of FinishedImage. One test runs ExecuteJob over png files on disk instead,
 * and reads the results back from the paths the job leaves in its array. The images are grey, so
 * the assertions check only the green channel.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MyLibrary;
using Xunit;

namespace PhotoView.Tests
{
    public class BatchTests
    {
        // a batch set up as Form1.SetupScriptItems does, on an image that is not on disk
        static BatchProcess ScriptBatch(Bitmap source)
        {
            // The path names a file that the test never writes, matching an image that exists only
            // in memory.
            var batch = new BatchProcess(source, Path.Combine(TestImages.NewFolder(), "unsaved.png"));
            batch.MaximumPerformance = true;
            batch.TemporaryFileDirectory = TestImages.NewFolder();
            return batch;
        }

        // soft vertical edge from dark to light
        static Bitmap Ramp(int w, int h) =>
            TestImages.Make(w, h, (x, y) => { int v = Math.Min(200, Math.Max(50, 50 + (x - w / 2 + 3) * 25)); return Color.FromArgb(v, v, v); });

        /// <summary>
        /// Returns the range of green values along row y, skipping two pixels at each side so that
        /// edge handling does not count; a larger spread means a steeper or overshooting edge.
        /// </summary>
        static int Spread(Bitmap b, int y)
        {
            int min = 255, max = 0;
            for (int x = 2; x < b.Width - 2; x++) { int v = b.GetPixel(x, y).G; min = Math.Min(min, v); max = Math.Max(max, v); }
            return max - min;
        }

        [Fact]
        public void NiceSharpenScriptSteepensAnEdge()
        {
            // For width 24 each column is 50+(x-9)*25, clamped to 50..200: columns up to 9 are 50,
            // column 10 is 75, and columns from 15 on are 200, so the source spread is 150.
            var src = Ramp(24, 12);
            var batch = ScriptBatch(Utility.MakeBitmapCopy(src));
            // This only fills the batch's script; nothing runs until ExecuteScript.
            new InternalScripts().NiceSharpen(batch, 22, 5);
            Assert.True(batch.ExecuteScript());
            Bitmap result = batch.FinishedImage;
            Assert.Equal(src.Size, result.Size);
            Assert.True(Spread(result, 6) > Spread(src, 6));
        }

        [Fact]
        public void PlanEFollowsTheSliderPosition()
        {
            // With width 200 the ramp climbs from 50 at column 97 to 200 at column 103.
            var src = Ramp(200, 4);
            var strongest = ScriptBatch(Utility.MakeBitmapCopy(src));
            new InternalScripts().PlanE(strongest, false, Sharpness.SubPixel, 0.85);
            var gentle = ScriptBatch(Utility.MakeBitmapCopy(src));
            new InternalScripts().PlanE(gentle, false, Sharpness.RepairLight, 0.85);
            // Scripts of different lengths show that the slider position changes which steps are
            // added, not only their strength.
            Assert.NotEqual(strongest.Script.Length, gentle.Script.Length);
            Assert.True(strongest.ExecuteScript());
            Assert.True(gentle.ExecuteScript());
            Assert.Equal(src.Size, strongest.FinishedImage.Size);
            bool differ = false;
            // The loop stops at the first column where row 2 differs.
            for (int x = 0; x < src.Width && !differ; x++)
                differ = strongest.FinishedImage.GetPixel(x, 2) != gentle.FinishedImage.GetPixel(x, 2);
            Assert.True(differ);
        }

        [Fact]
        public void ExecuteJobBlursEachFileAndReadsA32BitImageAsIts24BitCopy()
        {
            string dir = TestImages.NewFolder();
            string[] files = { Path.Combine(dir, "rgb.png"), Path.Combine(dir, "rgba.png") };
            Bitmap edge = TestImages.StepEdge(10, 6);
            edge.Save(files[0], ImageFormat.Png);
            // The same edge is drawn onto a 32-bit ARGB bitmap, so the two files differ only in
            // pixel format.
            using (var rgba = new Bitmap(10, 6, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(rgba)) g.DrawImage(edge, 0, 0, 10, 6);
                rgba.Save(files[1], ImageFormat.Png);
            }
            // the job writes its results beside the sources and puts their names in the array
            string[] results = (string[])files.Clone();
            var batch = new BatchProcess(results);
            batch.MaximumPerformance = true;
            var step = new BatchStep(StepType.GaussianBlur);
            step.FilterSize = 3;
            batch.AddStep(step);
            Assert.True(batch.ExecuteJob());
            using (var fromRgb = new Bitmap(results[0]))
            using (var fromRgba = new Bitmap(results[1]))
            {
                // An in-between green at column 4 shows the blur was applied to the file.
                Assert.InRange(fromRgb.GetPixel(4, 3).G, 1, 254);
                // Identical rows show that the 32-bit file came out exactly like its 24-bit twin.
                for (int x = 0; x < 10; x++)
                    Assert.Equal(fromRgb.GetPixel(x, 3).ToArgb(), fromRgba.GetPixel(x, 3).ToArgb());
            }
        }

        // one step run as the scripts run theirs
        static Bitmap RunStep(Bitmap source, BatchStep step)
        {
            // A copy is run, so the caller's bitmap can be reused for further steps, as the filter
            // loops below do.
            var batch = ScriptBatch(Utility.MakeBitmapCopy(source));
            batch.AddStep(step);
            Assert.True(batch.ExecuteScript());
            return batch.FinishedImage;
        }

        [Fact]
        public void AJobThatLeavesTheImageAsItIsKeepsTheCallersBitmap()
        {
            // as keeping the brightness runs its closing job: one step that changes nothing
            var source = TestImages.Make(8, 4, (x, y) => Color.Gray);
            var batch = ScriptBatch(source);
            batch.AddStep(new BatchStep(StepType.NoOp));
            Assert.True(batch.ExecuteScript());
            // The source is passed without a copy and read after the run, so the test fails if the
            // run alters or disposes the caller's bitmap.
            Assert.Equal(Color.Gray.ToArgb(), source.GetPixel(7, 3).ToArgb());
        }

        [Fact]
        public void OptimisedFiltersFillTheLastColumnOfAnEvenWidthImage()
        {
            // Width 8 puts the last column at 7; a flat 120 image should stay near 120 under each
            // filter, and the 110 to 130 range catches a column left unfilled.
            var grey = TestImages.Make(8, 4, (x, y) => Color.FromArgb(120, 120, 120));
            foreach (StepType type in new[] { StepType.Mean, StepType.Median, StepType.Erode })
            {
                var step = new BatchStep(type);
                step.FilterSize = 3;
                step.OptimizeForSpeed = true;
                Assert.InRange(RunStep(grey, step).GetPixel(7, 2).G, 110, 130);
            }
        }

        [Fact]
        public void DeBrightenDarkensAndToGrayScaleBrightens()
        {
            var src = TestImages.Make(12, 8, (x, y) => Color.FromArgb(120, 120, 120));
            var step = new BatchStep(StepType.DeBrighten);
            step.FilterSize = 3;
            step.fFilterPower = 0.5f;
            Assert.True(RunStep(src, step).GetPixel(6, 4).G < 100);
            // A fresh step, so nothing set on the DeBrighten step carries over.
            step = new BatchStep(StepType.ToGrayScale);
            step.fFilterPower = 0.5f;
            Assert.True(RunStep(src, step).GetPixel(6, 4).G > 140);
        }

        [Fact]
        public void SharpenStepsOvershootAStepEdgeAndBlurStepsSoftenIt()
        {
            var src = TestImages.Make(10, 6, (x, y) => x < 5 ? Color.FromArgb(64, 64, 64) : Color.FromArgb(192, 192, 192));
            var step = new BatchStep(StepType.SharpenStd);
            step.iFilterPower = 2;
            Bitmap sharp = RunStep(src, step);
            // Sharpening pushes the dark pixel beside the edge below 64 and the light one above
            // 192, while column 1, away from the edge, stays exactly 64.
            Assert.True(sharp.GetPixel(4, 3).G < 64);
            Assert.True(sharp.GetPixel(5, 3).G > 192);
            Assert.Equal(64, sharp.GetPixel(1, 3).G);

            foreach (StepType type in new[] { StepType.UnSharp, StepType.GaussianBlur, StepType.Mean })
            {
                step = new BatchStep(type);
                step.FilterSize = 5;
                step.fFilterPower = 1.0f;
                Bitmap result = RunStep(src, step);
                // UnSharp must overshoot like the sharpen step, while the two blurs pull both
                // sides toward each other; the type name labels a failing assertion.
                if (type == StepType.UnSharp)
                    Assert.True(result.GetPixel(4, 3).G < 64 && result.GetPixel(5, 3).G > 192);
                else
                    Assert.True(result.GetPixel(4, 3).G > 64 && result.GetPixel(5, 3).G < 192, type.ToString());
            }
        }

        [Fact]
        public void MedianRemovesASpeckAndErodeInYuvKeepsTheFirstPixelOfARow()
        {
            var speck = TestImages.Make(7, 7, (x, y) => x == 3 && y == 3 ? Color.White : Color.Gray);
            var step = new BatchStep(StepType.Median);
            step.FilterSize = 3;
            // A 3 by 3 median at the centre sees eight grey pixels and one white, so grey wins.
            Assert.Equal(Color.Gray.ToArgb(), RunStep(speck, step).GetPixel(3, 3).ToArgb());

            step = new BatchStep(StepType.Erode);
            step.FilterSize = 3;
            step.Use_YUV_ColorSpace = true;
            Bitmap eroded = RunStep(TestImages.Make(6, 4, (x, y) => Color.FromArgb(200, 200, 200)), step);
            // On a flat 200 image erosion should leave both the first pixel of the row and an
            // inner pixel near 200.
            Assert.InRange(eroded.GetPixel(0, 2).G, 190, 210);
            Assert.InRange(eroded.GetPixel(3, 2).G, 190, 210);
        }
    }
}
