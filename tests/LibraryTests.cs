/*
 * Tests library code without the main window: sorting of a folder listing, pixel transforms on
 * BitmapPlusRGB, light levels stored and restored by ColorSpace, key generation, file copying and
 * moving, and the naming and conversion helpers. Each test writes its own files into a new folder
 * from TestImages.NewFolder. Images are built pixel by pixel, so each expected colour can be
 * worked out from the builder's function.
 */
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
        public void FolderListingSortsByDate()
        {
            string dir = TestImages.NewFolder();
            // the newest first is neither name order nor its reverse
            string[] names = { "img10.jpg", "img2.jpg", "Img1.jpg", "notes.txt" };
            // Days back for each name, in the same order; notes.txt is the newest but it is no
            // image.
            int[] daysAgo = { 1, 3, 2, 0 };
            for (int i = 0; i < names.Length; i++)
            {
                File.WriteAllText(Path.Combine(dir, names[i]), "x");
                // Times are set back from one fixed day, so the order does not hang on when the
                // files were written.
                File.SetLastWriteTime(Path.Combine(dir, names[i]), new DateTime(2020, 1, 1).AddDays(-daysAgo[i]));
            }
            var sorter = new FileSystemListSorter(dir, false, FilterIndices.ALL_SUPPORTED_IMAGES);
            sorter.SortList(SortOnColumnType.Date, SortingOrder.Descending);
            // Newest first: img10 is 1 day back, Img1 2, img2 3. notes.txt, at 0, is dropped by
            // the image filter, and this order matches no name order.
            Assert.Equal(new[] { "img10.jpg", "Img1.jpg", "img2.jpg" }, sorter.FileListing.Select(Path.GetFileName));
        }

        [Fact]
        public void FlipOfAnOddHeightKeepsItsMiddleRow()
        {
            // blue row at y = 0 and red middle row, on a 5 x 3 image
            var src = TestImages.Make(5, 3, (x, y) => y == 0 ? Color.Blue : y == 1 ? Color.Red : Color.White);
            // Flip returns a wrapper whose Bitmap is read; on a 3-row image row y goes to 2 − y.
            Bitmap flipped = new BitmapPlusRGB(src).Flip().Bitmap;
            // Row 0 (blue) ends at row 2.
            Assert.Equal(Color.Blue.ToArgb(), flipped.GetPixel(2, 2).ToArgb());
            // The middle row maps to itself: 2 − 1 = 1.
            Assert.Equal(Color.Red.ToArgb(), flipped.GetPixel(2, 1).ToArgb());
            Assert.Equal(Color.White.ToArgb(), flipped.GetPixel(2, 0).ToArgb());
        }

        [Fact]
        public void BilinearUpscaleFillsTheLastRowAndColumn()
        {
            var grey = Color.FromArgb(100, 100, 100);
            // A uniform 3 × 3 grey doubled to 6 × 6: interpolating between equal values must give
            // the same grey everywhere.
            Bitmap big = new BitmapPlusRGB(TestImages.Make(3, 3, (x, y) => grey)).BilinearResample(6, 6).Bitmap;
            // Every pixel is checked, including the last row and column, where the sample points
            // lie past the last source pixel.
            for (int y = 0; y < 6; y++)
                for (int x = 0; x < 6; x++)
                    Assert.Equal(grey.ToArgb(), big.GetPixel(x, y).ToArgb());
        }

        [Fact]
        public void SkinBandMarksNoSaturatedBlueAndItsInverseShowsTheRest()
        {
            Color skin = Color.FromArgb(200, 150, 100), blue = Color.FromArgb(0, 0, 255), grey = Color.FromArgb(120, 120, 120);
            var bmp = new BitmapPlusRGB(TestImages.Make(3, 1, (x, y) => x == 0 ? skin : x == 1 ? blue : grey));
            // The array is indexed [row, column, byte]: the image is one row high, so [0, 1, 4] is
            // the fifth byte of the blue pixel at x = 1.
            byte[,,] flags = bmp.Get5ByteInfoArr(bmp);
            // Bit 0x40 of that byte is clear, so saturated blue is not marked.
            Assert.Equal(0, flags[0, 1, 4] & 0x40);
            // With inverse true, pixels whose flag has 0x40 set are painted white and the rest
            // keep their colours: the skin pixel goes white, and blue and grey show as they were.
            Bitmap inverse = bmp.Convert5ByteToWrapedBM(flags, 0x40, true).Bitmap;
            Assert.Equal(Color.White.ToArgb(), inverse.GetPixel(0, 0).ToArgb());
            Assert.Equal(blue.ToArgb(), inverse.GetPixel(1, 0).ToArgb());
            Assert.Equal(grey.ToArgb(), inverse.GetPixel(2, 0).ToArgb());
        }

        [Fact]
        public void RestoredLuminaMovesBackToTheStoredAverages()
        {
            var cs = new ColorSpace();
            // A flat 100 grey stores its light levels in the Simple3Way table.
            cs.StoreLuminaTable(TestImages.Make(8, 8, (x, y) => Color.FromArgb(100, 100, 100)), ColorSpace.LTableType.Simple3Way);
            Bitmap back = cs.RestoreLumina(TestImages.Make(8, 8, (x, y) => Color.FromArgb(140, 140, 140)));
            // Restoring on a flat 140 grey pulls it back to the stored 100, within 2.
            Assert.InRange(back.GetPixel(3, 3).G, 98, 102);

            // a layer that the current image has left empty gives no offset
            cs.StoreLuminaTable(TestImages.Make(8, 8, (x, y) => x < 4 ? Color.FromArgb(30, 30, 30) : Color.FromArgb(200, 200, 200)), ColorSpace.LTableType.HighDetailTable);
            back = cs.RestoreLumina(TestImages.Make(8, 8, (x, y) => x < 4 ? Color.FromArgb(60, 60, 60) : Color.FromArgb(200, 200, 200)));
            // Pixel (1, 3) is in the left half, which is 60 now; it is expected to stay near 60,
            // within 2.
            Assert.InRange(back.GetPixel(1, 3).G, 58, 62);
        }

        [Fact]
        public void TrialKeysReadBackAsTrialKeysWhateverTheMillisecond()
        {
            // GenerateKey seeds from the clock's millisecond: a second and more of calls meets every seed
            DateTime end = DateTime.Now.AddMilliseconds(1100);
            // Each key made during the loop must read back as UNREGISTEREDKEY when checked against
            // the same "root" argument it was made with.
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
            // A 1000-byte file is copied into the other folder; the source stays and the copy
            // keeps its length.
            Assert.Equal(FileIOPlus.FileCopyMoveResult.CopyMoveSuccessful, io.CopySingleFile(a, to, false));
            Assert.True(File.Exists(a));
            Assert.Equal(1000, new FileInfo(Path.Combine(to, "a.jpg")).Length);
            // A second copy with false for the third argument finds the copy already there and
            // reports CopyFailedFileAlreadyExists instead of replacing it.
            Assert.Equal(FileIOPlus.FileCopyMoveResult.CopyFailedFileAlreadyExists, io.CopySingleFile(a, to, false));

            // A move leaves the file only at its destination.
            Assert.Equal(FileIOPlus.FileCopyMoveResult.CopyMoveSuccessful, io.MoveSingleFile(b, to, false));
            Assert.False(File.Exists(b));
            Assert.True(File.Exists(Path.Combine(to, "b.jpg")));

            // a list holding a file that has gone, as the navigator copies one: the rest is copied
            string copies = TestImages.NewFolder();
            io.MaxErrors = 6;
            // The list has one file that does not exist and one that does; SomeFilesOK reports
            // that only part of it can be used.
            Assert.Equal(FileIOPlus.SetSourceFileResult.SomeFilesOK,
                io.SetSourceFileList(new System.Collections.ArrayList { Path.Combine(from, "gone.jpg"), a }));
            // Copying the list still delivers the file that exists.
            io.CopyFileList(copies, false);
            Assert.True(File.Exists(Path.Combine(copies, "a.jpg")));
        }

        [Fact]
        public void NonOverwritingNamesCountPastNine()
        {
            string dir = TestImages.NewFolder();
            string path = Path.Combine(dir, "pic.jpg");
            var io = new IOExtend();
            // Eleven names in a row must each be free when given; once written, they take the
            // count past one digit.
            for (int i = 0; i < 11; i++)
            {
                // Each name is checked to be unused at once, then taken by writing to it.
                string next = io.MakeNonOverwritingFName(path);
                Assert.False(File.Exists(next));
                File.WriteAllText(next, "x");
            }
            // 11 distinct files: no name was given twice. GetFiles counts files only, so the later
            // day-trip folder would not add to this count.
            Assert.Equal(11, Directory.GetFiles(dir).Length);

            // a stamped name in a folder whose own name holds "-t" leads back to its original
            string trip = Path.Combine(dir, "day-trip");
            Directory.CreateDirectory(trip);
            string original = Path.Combine(trip, "pic.jpg");
            File.WriteAllText(original, "x");
            string stamped = io.MakeNonOverwritingFName(original);
            File.WriteAllText(stamped, "x");
            // The "-t" inside the folder name day-trip is not taken for the stamp; only the stamp
            // in the file name is stripped.
            Assert.Equal(original, IOExtend.GetOriginalFileName(stamped));

            // names without an extension
            string bare = Path.Combine(dir, "notes");
            for (int i = 0; i < 2; i++)
                File.WriteAllText(io.MakeNonOverwritingFName(bare), "x");
            // Both names match notes-t*, so even the first call stamps the name, although the bare
            // name "notes" was still free.
            Assert.Equal(2, Directory.GetFiles(dir, "notes-t*").Length);
        }

        [Fact]
        public void AnImageWithoutAnExtensionConverts()
        {
            string path = Path.Combine(TestImages.NewFolder(), "scan");
            // The BMP is saved under a name with no extension.
            TestImages.StepEdge(8, 8).Save(path, System.Drawing.Imaging.ImageFormat.Bmp);
            // Conversion to PNG at quality 90 reports success and writes its output under the path
            // with ".png" added.
            Assert.True(new IOExtend().ConvertDiskImage(path, Utility.ImageFileType.Png, 90));
            // The format is checked through the image's RawFormat, from its data rather than its
            // name.
            using (Image img = Image.FromFile(path + ".png"))
                Assert.Equal(System.Drawing.Imaging.ImageFormat.Png.Guid, img.RawFormat.Guid);
        }
    }
}
