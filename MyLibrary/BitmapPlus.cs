// BitmapPlus_base.cs

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MyLibrary
{
    /// <summary>
    /// This is a base class for a 24-bit, unsigned int RGB bitmap
    /// </summary>
    public abstract class BitmapPlus
    {
        /// <summary> 
        /// False if object has not been disposed, true if disposed/deleted.
        /// </summary>
        protected internal Boolean disposed = false;

        /// <summary> 
        /// This is the .Net Bitmap that is being wrapped.
        /// </summary>
        protected internal Bitmap thisBitmap = null;


        /// <summary> 
        /// This is the .Net Bitmap that is being wrapped.
        /// </summary>
        public Bitmap Bitmap
        {
            set
            {
                // Setting the bitmap immediately refreshes all cached sizes, so the fields
                // describe the new image once this returns.
                this.thisBitmap = value;
                this.bmIsNull = (value == null);
                this.GatherBitmapInfo();
            }
            get
            {
                return this.thisBitmap;
            }
        }

        protected internal abstract PixelFormat GetPixelFormat();

        /// <summary>
        /// Pixel type 
        /// </summary>
        protected internal PixelFormat pixel_format;

        /// <summary>
        /// Bytes Per Pixel 
        /// </summary>
        protected internal short bytsEaPxl;

        /// <summary>
        /// Bitmap Image Height in Pixels (y)
        /// </summary>
        protected internal int imgHeightPxls;

        /// <summary> 
        /// Bitmap Image Width in Pixels (x)
        /// </summary>
        protected internal int imgWidthPxls;

        /// <summary> 
        /// Bitmap Image Width in Bytes (x) --no padding
        /// </summary>
        protected internal int imgWidthBytes;

        /// <summary> 
        /// Bitmap Image Width in Bytes (x) --with padding
        /// </summary>
        protected internal int imgWidthBytesPadded;

        /// <summary> 
        /// Bitmap Image Pixel alignmentPadding on each each horizontal line.
        /// </summary>
        protected internal int alignmentPadding;

        /// <summary> 
        /// Bitmap Image Size -- Total Number of Pixels -- without Padding
        /// </summary>
        protected internal float imgSz_MegaPxls;

        /// <summary> 
        /// Bitmap Image Size -- Number of Pixels -- without Padding
        /// </summary>
        protected internal long imgSzPxls;

        /// <summary> 
        /// Bitmap Image Size -- Number of Bytes -- without Padding
        /// </summary>
        protected internal long imgSzBytes;

        /// <summary> 
        /// Bitmap Image Size -- Number of Bytes -- including Padding
        /// </summary>
        protected internal long imgSzBytes_Padded;

        /// <summary> 
        /// Aspect Ratio 
        /// </summary>
        protected internal double aspRatio;

        /// <summary> 
        /// Free text tag for this bitmap wrapper.
        /// </summary>
        public String Tag;

        /// <summary> 
        /// False if object has not been initialized, true if bm instance is assigned.
        /// </summary>
        protected internal Boolean bmIsNull = true;

        /// <summary>
        /// Is the wrapped bitmap locked?
        /// </summary>
        protected internal Boolean isLocked = false;

        /// <summary> 
        /// 8-bit pointer to scan0 of a locked bitmpap
        /// </summary>
        protected internal unsafe Byte* ptrScan0 = null;

        /// <summary> 
        /// 8-bit pointer moving along this.ptrScan0 locked bitmpap
        /// </summary>
        protected internal unsafe Byte* currPixel = null;

        /// <summary>
        /// Index of the current pixel being accessed.
        /// </summary>
        protected internal int currPxlNum = 0;

        /// <summary>
        /// Mode for the locked bitmpap
        /// </summary>
        protected internal ImageLockMode lockMode;

        /// <summary>
        /// lock bytes
        /// </summary>
        protected internal BitmapData GDI_lock = null;

        protected internal string lastOpInfoStr = "";

        // Private file access and info variables
        /// <summary> 
        /// File Name
        /// </summary>
        protected internal string fName = "";

        /// <summary> 
        /// File Extension
        /// </summary>
        protected internal string fExtension = "";

        /// <summary> 
        /// Path to any File
        /// </summary>
        protected internal string Path = "";

        /// <summary>
        /// This is not a property of the underlying bitmap, but a tag for the C# wrapper type
        /// </summary>
        protected internal string wraper_descript = "";

        /// <summary> 
        /// This is not a property of the underlying bitmap, but a tag for the C# wrapper type
        /// </summary>
        public string MyTypeToString
        {
            set { wraper_descript = value;}
            get { return wraper_descript; }
        }

        /// <summary>
        /// Performance of the last operation 
        /// </summary>
        protected internal OpTime lastOpSpeedData;

        /// <summary> 
        /// Returns Performance of the last operation 
        /// </summary>
        public OpTime LastOpTime
        {
            get { return lastOpSpeedData; }
        }

        /// <summary> 
        /// Performance of the last operation 
        /// </summary>
        public string LastOpTimeString
        {
            get { return this.lastOpInfoStr; }
        }

        //--------------  Wrapper Constructor and newsection ------------- 
        /// <summary>
        /// Constructout out the C# bm wrapper base type
        /// </summary>
        public unsafe BitmapPlus()
        {
            // Records the runtime type name, so MyTypeToString reports the concrete subclass by
            // default.
            Type Mytype = this.GetType();
            wraper_descript = Mytype.ToString();
        }

        /// <summary>
        /// Constructs the C# bm wrapper base type; the bitmap is not assigned here.
        /// </summary>
        /// <param name="bmInstance"></param>
        public BitmapPlus(System.Drawing.Bitmap bmInstance)
            : this()
        {
        }

        //   ------- Bitmap Public Data Access -------

        //  Size

        /// <summary>
        /// Bitmap Width -- Number of Pixels -- without Padding
        /// </summary>
        public int Width
        {
            get { return imgWidthPxls; }
        }

        /// <summary>
        /// Bitmap Width -- Number of Bytes -- with Padding
        /// </summary>
        public int WidthPadded
        {
            get { return imgWidthBytesPadded; }
        }

        /// <summary> 
        /// Bitmap Height in Pixels
        /// </summary>
        public int Height
        {
            get { return imgHeightPxls; }
        }

        /// <summary> 
        /// Aspect Ratio 
        /// </summary>
        public double AspectRatio
        {
            get { return aspRatio; }
        }

        /// <summary>
        /// Bitmap File type
        /// </summary>
        public virtual string FileType
        {
            get { return fExtension; }
        }

        /// <summary>
        /// Bitmap File Name
        /// </summary>
        public virtual string FileName
        {
            get { return fName; }
            set { fName = value; }
        }

        /// <summary>
        /// Bitmap Size in Pixels
        /// </summary>
        public long SizePixels
        {
            get { return imgSzPxls; }
        }

        /// <summary>
        /// Bitmap Size in Bytes
        /// </summary>
        public long SizeBytes
        {
            get { return imgSzBytes; }
        }

        /// <summary>
        /// Bitmap Size in KBytes
        /// </summary>
        public int SizeKBytes
        {
            // Uses 1000 bytes per kilobyte, truncated.
            get { return (int)(imgSzBytes / 1000.0); }
        }

        /// <summary> 
        /// Size in Mega pixels (float)
        /// </summary>
        public float SizeMegaPixels
        {
            get { return imgSzPxls / 1e6f; }
        }

        // -- Misc

        /// <summary> 
        /// Padding bytes on each horizontal line.
        /// </summary>
        public int LinePadding
        {
            get { return this.alignmentPadding; }
        }

        public abstract int BytesPerPixel { get; }

        // --------------- Bitmap Methods -------------------

        /// <summary>
        /// Returns an array of bytes equal to the Image Width including Padding
        /// </summary>
        public abstract byte[] GetScanLine(int lineNo);

        protected internal abstract short getBytesPerPixel();

        /// <summary> 
        /// Portion of a Bitmap Method
        /// </summary>
        /// <param name="cropLeft"> Crop left side in pixels</param>
        /// <param name="cropTop">Crop top side in pixels</param>
        /// <param name="cropRight">Crop right side in pixels</param>
        /// <param name="cropBottom">Crop bottom side in pixels</param>
        /// <returns> An instance of a MyBitmap object.</returns>
        public abstract BitmapPlus Portion(int cropLeft, int cropTop, int cropRight, int cropBottom);

        /// <summary> 
        /// Port "a" -- crop a Bitmap 
        /// </summary>
        /// <param name="fromTopLeft"> Offset Point </param> 
        /// <param name="WidthAndHeight"> Width and Height Point </param>
        /// <returns> An instance of a MyBitmap object. </returns>
        public BitmapPlus Portion(Point fromTopLeft, Point WidthAndHeight)
        {
            int cropLeft = fromTopLeft.X;
            int cropTop = fromTopLeft.Y;
            // Turns a size into margins. For example, width 100, left 10 and size 30 give a right
            // crop of 60. A region past the edge gives a negative margin that is passed through
            // unchanged.
            int cropRight = this.Width - (cropLeft + WidthAndHeight.X);
            int cropBottom = this.Height - (cropTop + WidthAndHeight.Y);

            return this.Portion(cropLeft, cropTop, cropRight, cropBottom);
        }

        public abstract BitmapPlus DeepCopy();
        //   ------- Other Information Accessor Methods -------

        /// <summary>
        /// Gather info about the bitmap.
        /// This assumes you have initialized this->bitmap
        /// </summary>
        protected internal void GatherBitmapInfo()
        {
            // bmIsNull starts out true and is cleared when a bitmap is assigned through the Bitmap
            // property, so this method leaves every size field at zero until then.
            if (bmIsNull) return;

            this.imgHeightPxls = thisBitmap.Height;
            this.imgWidthPxls = this.thisBitmap.Width;

            this.pixel_format = this.GetPixelFormat(); // Set by children

            this.bytsEaPxl = this.getBytesPerPixel();
            this.imgWidthBytes = this.bytsEaPxl * this.imgWidthPxls;
            // Rounds each row up to a multiple of 4 bytes, so padding is always 0 to 3. For
            // example, 5 px wide at 3 bytes each gives 15 bytes, (4 - 15 % 4) % 4 = 1 padding byte
            // and a 16-byte row. The outer % 4 turns a result of 4 into 0 when the row is already
            // aligned.
            this.alignmentPadding = (4 - imgWidthBytes % 4) % 4; // Padding to maintain word (32-bit) alignment. Shouldn't be greater than 3.
            this.imgWidthBytesPadded = imgWidthBytes + alignmentPadding; // Update Entire Image

            // Both factors are int, so the product is computed in int before it is widened to
            // long, and it can overflow for very large images.
            this.imgSzPxls = imgHeightPxls * imgWidthPxls; // Size and other basic features
            this.imgSz_MegaPxls = this.imgSzPxls / 1e6f;
            this.imgSzBytes = this.imgSzPxls * bytsEaPxl;

            // Counts padding on every row, so 5x2 at 3 bytes per pixel gives 30 + 1*2 = 32 bytes.
            this.imgSzBytes_Padded = imgSzBytes + alignmentPadding * imgHeightPxls;

            // Width over height, so 1920x1080 gives about 1.778. A height of zero gives Infinity
            // or NaN here rather than an exception, and FindSidesAtNPxls then works on that value.
            this.aspRatio = (double)(this.imgWidthPxls) / this.imgHeightPxls;
        }

        ///   ------ Locking Methods -------

        /// <summary>
        /// Lock a bitmap for full accessor capability
        /// </summary>
        /// <param name="LockMode">Read, Write or Read and Write access</param>
        /// <returns>True if the bitmap is locked</returns>
        public unsafe Boolean Lock(ImageLockMode LockMode)
        {
            // Quit instantly if there is nothing we can do
            if (bmIsNull) return false; else
            if (isLocked) return true;
            // When Tag is set, a message box appears on every lock, which blocks until the user
            // closes it.
            if (this.Tag != null)
                MessageBox.Show("Locking " + this.Tag);
            // Locks the whole image in the format the subclass reported, not the format the bitmap
            // was loaded in. The pointers below are valid only until UnLock.
            GDI_lock = this.thisBitmap.LockBits(new Rectangle(0, 0, this.imgWidthPxls,
                this.imgHeightPxls), LockMode, this.pixel_format); // Lock in system RAM
            if (GDI_lock != null)
            {
                isLocked = true;
                lockMode = LockMode;
                // The stride from LockBits replaces the width computed in GatherBitmapInfo, so row
                // stepping through ptrScan0 uses the real row length while locked. Padding is
                // recomputed from it to keep the two fields consistent.
                this.imgWidthBytesPadded = this.GDI_lock.Stride; // Update width
                // This reads getBytesPerPixel() again instead of bytsEaPxl, so both give the same
                // value only if the subclass returns a fixed size.
                this.alignmentPadding = this.imgWidthBytesPadded - (this.imgWidthPxls * this.getBytesPerPixel());
                ptrScan0 = (byte*)GDI_lock.Scan0; // Cache ptr to the scan start
                return true;
            }
            else
            {  
                isLocked = false;
            return false;
            }
        }

        /// <summary>
        /// UnLock a bitmap for full accessor capability.
        /// </summary>
        public unsafe void UnLock()
        {
            // Does nothing unless the bitmap is present and locked, so calling it twice is
            // harmless. currPixel is not cleared here.
            if (!bmIsNull) if (isLocked)
                {
                    thisBitmap.UnlockBits(GDI_lock);
                    isLocked = false;
                    ptrScan0 = null;
                }
        }

        //--------------- Resample GBM_ Methods ------------------------

        /// <summary>
        /// Resample a bitmap using GDI commands to the specified height and width.
        /// </summary>
        /// <param name="newWidth"></param>
        /// <param name="newHeight"></param>
        /// <param name="iMode"></param>
        /// <returns></returns>
        public BitmapPlus ResampleGDI(int newWidth, int newHeight, InterpolationMode iMode)
        {
            // ------ Timer Begin-----
            PerformanceClock watch = new PerformanceClock();

            // The new bitmap takes the wrapped bitmap's pixel format and is always wrapped as
            // BitmapPlusRGB, whatever the subclass of this object.
            System.Drawing.Bitmap newBm = new Bitmap(newWidth, newHeight, this.pixel_format);
            Graphics GDI_interface = Graphics.FromImage(newBm); // System.Drawing.Bitmap to GDIcommand object.
            GDI_interface.InterpolationMode = iMode;
            // Draws the whole source scaled to the target size, using the smoothing mode set just
            // above.
            GDI_interface.DrawImage(this.thisBitmap, 0, 0, newWidth, newHeight);
            // Releases the drawing surface before the new bitmap is handed to the wrapper.
            GDI_interface.Dispose();
            return new BitmapPlusRGB(newBm);
        }

        /// <summary> 
        /// For an input number of pixels N, this method returns a size (width and height) that has
        /// that number of pixels and is closest in terms of aspect ratio.
        /// </summary>
        /// <param name="numPixels">The number of pixels we want</param>
        /// <returns>The size that you need</returns>
        public Size FindSidesAtNPxls(long numPixels)
        {
            long expecimentWidthPixels = imgWidthPxls;
            long expecimentHeightPixels = this.imgHeightPxls;
            long searchSizePixels = expecimentWidthPixels * expecimentHeightPixels;

            // Make sure that the loop doesnt have to parse backwards to get to the desired value
            if (searchSizePixels < numPixels)
            {
                // Steps upward only while below the target. For example, 4x3 (12 px) with a target
                // of 48 px ends at 8x6.
                while (searchSizePixels < numPixels)
                {
                    expecimentHeightPixels += 1;
                    // Width is derived from height by truncation, so each step keeps the
                    // proportions within one pixel. The search steps height by one and stops at
                    // the first product that crosses numPixels. When growing, the result is at or
                    // just above the target. When shrinking, it is at or just below.
                    expecimentWidthPixels = (long)((double)(expecimentHeightPixels) * aspRatio);
                    searchSizePixels = expecimentWidthPixels * expecimentHeightPixels;
                }
            }
            else
            {
                // Steps downward. A target of zero or less drives height to zero and the product
                // to zero, so the loop always ends.
                while (searchSizePixels > numPixels)
                {
                    expecimentHeightPixels -= 1;
                    expecimentWidthPixels = (long)((double)(expecimentHeightPixels) * aspRatio);
                    searchSizePixels = expecimentWidthPixels * expecimentHeightPixels;
                }
            }

            // The long values are cast to int, which requires that the result fits.
            return new Size((int)expecimentWidthPixels, (int)expecimentHeightPixels);
        }

        /// <summary>
        /// For an input number of pixels N, this method returns a size (width and height) that has about N
        /// pixels and is closest in terms of aspect ratio.
        /// </summary>
        /// <param name="MegaPixels">The number of MEGA pixels you want</param>
        /// <returns>The size that you need</returns>
        public Size FindSidesAtMgPx(double MegaPixels)
        {
            // Truncates, so 1.5 megapixels becomes 1,500,000 pixels.
            return this.FindSidesAtNPxls((long)(MegaPixels * 1E6));
        }

        // This stops the watch on an event.
        protected internal void StopWatch(PerformanceClock watch)
        {
            // Stores the timing of the operation just measured, replacing the data from the
            // previous operation.
            watch.Stop();
            this.lastOpSpeedData = watch.OpTimeData;
            this.lastOpInfoStr = watch.ToString();
        }



    }
}
