using System;
using System.Drawing;
using System.IO;
using System.Linq;
using MyLibrary;
using Xunit;

namespace PhotoView.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void FolderListingSortsByNameWithNumbersAndByDate()
        {
            string dir = TestImages.NewFolder();
            string[] names = { "img10.jpg", "img2.jpg", "Img1.jpg", "notes.txt" };
            for (int i = 0; i < names.Length; i++)
            {
                File.WriteAllText(Path.Combine(dir, names[i]), "x");
                File.SetLastWriteTime(Path.Combine(dir, names[i]), new DateTime(2020, 1, 1).AddDays(-i));
            }
            var sorter = new FileSystemListSorter(dir, false, FilterIndices.ALL_SUPPORTED_IMAGES);
            sorter.UseCaseSensitiveCompare = false;
            sorter.SortList(SortOnColumnType.FileName, SortingOrder.Ascending);
            Assert.Equal(new[] { "Img1.jpg", "img2.jpg", "img10.jpg" }, sorter.FileListing.Select(Path.GetFileName));

            sorter.SortList(SortOnColumnType.Date, SortingOrder.Descending);
            Assert.Equal(new[] { "img10.jpg", "img2.jpg", "Img1.jpg" }, sorter.FileListing.Select(Path.GetFileName));
        }

        [Fact]
        public void MeanKernelThroughReiteratorBlursAStepEdge()
        {
            var src = TestImages.StepEdge(8, 5);
            var state = new ProcessState();
            var app = new KernelApplicator(new BitmapPlusRGB(src), new MeanKernel(3, 1), state);
            Bitmap result = TestImages.Run(app, state);
            int left = result.GetPixel(3, 2).R, right = result.GetPixel(4, 2).R;
            Assert.InRange(left, 1, 254);
            Assert.InRange(right, 1, 254);
            Assert.Equal(0, result.GetPixel(1, 2).R);
            Assert.Equal(255, result.GetPixel(6, 2).R);
            Assert.True(state.DataCounts.Counters["totalCount"] > 1);
        }

        [Fact]
        public void MedianFilterRemovesASpeck()
        {
            var src = TestImages.Make(7, 7, (x, y) => x == 3 && y == 3 ? Color.White : Color.Gray);
            var state = new ProcessState();
            Bitmap result = TestImages.Run(new MedianApplicator(new BitmapPlusRGB(src), 3, state), state);
            Assert.Equal(Color.Gray.ToArgb(), result.GetPixel(3, 3).ToArgb());
        }

        [Fact]
        public void ErodeInTheAlternateColourSpaceKeepsTheFirstPixelOfARow()
        {
            var src = TestImages.Make(6, 4, (x, y) => Color.FromArgb(200, 200, 200));
            var state = new ProcessState();
            var shifter = new ShiftLumimescense(LuminaShiftDirection.Erode, new BitmapPlusRGB(src), 3, state);
            shifter.UseAltCSpace = true;
            Bitmap result = TestImages.Run(shifter, state);
            // in that space the first byte of a pixel (blue's place) holds the luma
            Assert.InRange(result.GetPixel(0, 2).B, 190, 210);
            Assert.InRange(result.GetPixel(3, 2).B, 190, 210);
        }

        [Fact]
        public void MirrorFlipAndRotateOfAnOddSizedImage()
        {
            // red column at x = 0, blue row at y = 0, on a 5 x 3 image
            var src = TestImages.Make(5, 3, (x, y) => x == 0 ? Color.Red : y == 0 ? Color.Blue : Color.White);
            Bitmap mirrored = new BitmapPlusRGB(src).Mirror().Bitmap;
            Assert.Equal(Color.Red.ToArgb(), mirrored.GetPixel(4, 1).ToArgb());
            Assert.Equal(Color.White.ToArgb(), mirrored.GetPixel(0, 1).ToArgb());

            Bitmap flipped = new BitmapPlusRGB(src).Flip().Bitmap;
            Assert.Equal(Color.Blue.ToArgb(), flipped.GetPixel(2, 2).ToArgb());
            Assert.Equal(Color.White.ToArgb(), flipped.GetPixel(2, 0).ToArgb());

            Bitmap rotated = new BitmapPlusRGB(src).RotateRight90().Bitmap;
            Assert.Equal(new Size(3, 5), rotated.Size);
            Assert.Equal(Color.Red.ToArgb(), rotated.GetPixel(1, 0).ToArgb());
        }

        [Fact]
        public void TrialKeysReadBackAsTrialKeysWhateverTheMillisecond()
        {
            // GenerateKey seeds from the clock's millisecond: a second and more of calls meets every seed
            DateTime end = DateTime.Now.AddMilliseconds(1100);
            while (DateTime.Now < end)
                Assert.Equal(PrintingClass.KeyType.UNREGISTEREDKEY,
                    PrintingClass.GetKeyType(PrintingClass.GenerateKey("root", PrintingClass.KeyType.UNREGISTEREDKEY), "root"));
        }

        [Fact]
        public void CopyAndMoveAFile()
        {
            string from = TestImages.NewFolder(), to = TestImages.NewFolder();
            string a = Path.Combine(from, "a.jpg"), b = Path.Combine(from, "b.jpg");
            File.WriteAllBytes(a, new byte[1000]);
            File.WriteAllBytes(b, new byte[10]);
            var io = new FileIOPlus();
            Assert.Equal(FileIOPlus.FileCopyMoveResult.CopyMoveSuccessful, io.CopySingleFile(a, to, false));
            Assert.True(File.Exists(a));
            Assert.Equal(1000, new FileInfo(Path.Combine(to, "a.jpg")).Length);
            Assert.Equal(FileIOPlus.FileCopyMoveResult.CopyFailedFileAlreadyExists, io.CopySingleFile(a, to, false));

            Assert.Equal(FileIOPlus.FileCopyMoveResult.CopyMoveSuccessful, io.MoveSingleFile(b, to, false));
            Assert.False(File.Exists(b));
            Assert.True(File.Exists(Path.Combine(to, "b.jpg")));
        }

        [Fact]
        public void NonOverwritingNamesCountPastNine()
        {
            string dir = TestImages.NewFolder();
            string path = Path.Combine(dir, "pic.jpg");
            var io = new IOExtend();
            for (int i = 0; i < 11; i++)
            {
                string next = io.MakeNonOverwritingFName(path);
                Assert.False(File.Exists(next));
                File.WriteAllText(next, "x");
            }
            Assert.Equal(11, Directory.GetFiles(dir).Length);
        }

        [Serializable]
        public class TestPrefs : fenbeVio.UserDefinedPersistantClass
        {
            public string LastFolder = "";
            public int Zoom;
        }

        [Fact]
        public void PreferencesRoundTrip()
        {
            string app = "PhotoViewTest-" + Guid.NewGuid().ToString("N");
            var prefs = new TestPrefs { LastFolder = "/pictures", Zoom = 3 };
            var writer = new fenbeVio.PreferenceManager(prefs, app, null);
            writer.ReadPreferenceData();
            prefs.Zoom = 7;
            Assert.True(writer.WritePreferenceData());

            var reader = new fenbeVio.PreferenceManager(new TestPrefs(), app, null);
            var back = (TestPrefs)reader.ReadPreferenceData();
            Assert.Equal("/pictures", back.LastFolder);
            Assert.Equal(7, back.Zoom);
        }

        [Fact]
        public void ImageRecallReturnsAStoredZoom()
        {
            var recall = new ImageRecall();
            var data = new ImageRecall.PositionData { Zoom = 2.5, Location = new Point(10, 20) };
            recall.AddImgRecallItem(@"C:\photos\trip\one.jpg", data);
            Assert.Equal(2.5, recall.GetImgRecallData(@"C:\photos\trip\one.jpg").Zoom);
            Assert.True(recall.GetImgRecallData(@"C:\photos\trip\two.jpg").NoDataAvailable);
        }
    }
}
