/*
 * Applies per-pixel colour adjustments to a bitmap of three bytes per pixel, one row per call, so
 * a caller can report progress between rows. ColorPointAdjustment owns a source wrapper and a
 * same-sized output bitmap, and keeps the current X and Y in the ProcessState counters. The RGB,
 * shadow, gamma/contrast and HSL subclasses each read those counters in ProcessScanLine, rewrite
 * the rest of one output row from the matching source row, and advance Y; after the last row they
 * set ProcessComplete and unlock both bitmaps. FinishedImage and FinishedBitmapPlusRGB return null
 * until ProcessComplete is set, so ProcessScanLine must be called until it returns true. Cleanup,
 * also reached through Abort, unlocks any locked bitmap and disposes the output.
 */
using System.Drawing.Imaging;
using System;
using System.Drawing;


//  Abstract base class to implement various custom RGB adjustments.
//  In particular, this'll be used for brightness/contrast and gamma control.
//  Intended to be wrapped in task extenders that offer asynchroneity (if it's desired)
namespace MyLibrary
{
    //
    // Base abstract class.
    //
    public abstract class ColorPointAdjustment
    {
        /// <summary>
        /// The caller shares this object. Its DataCounts are the only record of position:
        /// ProcessScanLine reads them at each call and advances them. Its ProcessComplete flag
        /// decides whether the Finished properties return anything.
        /// </summary>
        protected ProcessState gState    = null;     // holds the X/Y position so processing can resume between calls

        /// <summary>
        /// The constructor creates this with the source's width, height and PixelFormat. Cleanup
        /// disposes its Bitmap and sets this field to null, after which both Finished properties
        /// return null.
        /// </summary>
        protected BitmapPlusRGB gBMapOut = null;
        /// <summary>
        /// The scan-line methods only read through srcRow; every write goes to gBMapOut.
        /// </summary>
        protected BitmapPlusRGB gSrcBMap = null;

        /// <summary>
        /// ps must be non-null, because it is dereferenced at once. The X and Y counters must exist
        /// before the first ProcessScanLine, which looks them up by name.
        /// </summary>
        public ColorPointAdjustment(Bitmap srcBitmap, ProcessState ps)
        {
            gState = ps;
            gState.DataCounts.New("X"); // current X position, for resume
            gState.DataCounts.New("Y"); // current Y position, for resume
            gState.DataCounts.New("batchCount");

            gSrcBMap = new BitmapPlusRGB(srcBitmap);
            // Only size and pixel format are copied. The pixels are filled row by row, so rows not
            // yet processed hold whatever the new Bitmap starts with.
            gBMapOut  = new BitmapPlusRGB( new Bitmap(srcBitmap.Width, srcBitmap.Height,
                                          srcBitmap.PixelFormat) );
        }

        // Processes a single scan line (row/Y coord) of the output image, then hands
        // control back to the caller so it can report progress.
        // if complete, then the ProcessState.ProcessComplete = true
        // and the BitmapPlus output value is a valid reference
        public abstract bool ProcessScanLine();


        /// <summary>
        /// Returns null while gState is null, after Cleanup has nulled gBMapOut, or before the last
        /// row is done.
        /// </summary>
        public virtual BitmapPlusRGB FinishedBitmapPlusRGB
        {
            get
            {
                BitmapPlusRGB retVal = null;

                if (gState == null) return retVal;

                if (gBMapOut == null || gState.ProcessComplete == false) return retVal;

                return gBMapOut;
            }
        }

        public float Progress
        {
            // how far are we thru the batch process?
            get
            {
                return calcProgress();
            }
        }

        /// <summary>
        /// Gives the fraction of rows finished: Y over the source height. With a height of 200 and
        /// Y at 50 it returns 0.25, and it reaches 1.0 once the last row has moved Y to the height.
        /// X is ignored, so a row counts only when it is complete.
        /// </summary>
        public float calcProgress()
        {
            int yCoord = gState.DataCounts.Counters["Y"];
            float pct = (float)yCoord / (float)(gSrcBMap.Height);
            return pct;
        }

        /// <summary>
        /// Releases the locks and the output bitmap; the counters in gState are left as they are.
        /// </summary>
        public void Abort()
        {
            Cleanup();
        }

        /// <summary>
        /// Follows the same null rules as FinishedBitmapPlusRGB and returns the wrapped Bitmap,
        /// which Cleanup later disposes.
        /// </summary>
        public Bitmap FinishedImage
        {
            get
            {
                Bitmap retVal = null;

                if (gState == null) return retVal;

                if (gBMapOut == null || gState.ProcessComplete == false) return retVal;

                return gBMapOut.Bitmap;
            }
        }

        /// <summary>
        /// Unlocks a bitmap only if it is locked, so this can run after a normal finish, when both
        /// are already unlocked, or part way through. Only the output Bitmap is disposed here.
        /// </summary>
        public void Cleanup()
        {
            if (null != gSrcBMap)
            {
                if (gSrcBMap.Locked == true)
                    gSrcBMap.UnLock();
            }

            if (null != gBMapOut)
            {
                if (gBMapOut.Locked == true)
                    gBMapOut.UnLock();
                // After this, FinishedImage returns null, and ProcessScanLine must not be called
                // again because gBMapOut is null.
                gBMapOut.Bitmap.Dispose();
                gBMapOut = null;
            }

        }

    }

    // RGB Channel shift
    public class RGBAdjustApplicator : ColorPointAdjustment
    {
        /// <summary>
        /// Signed amounts added to the channels before each result is clamped to 0..255.
        /// </summary>
        int gRedShift;
        int gGreenShift;
        int gBlueShift;

        public RGBAdjustApplicator(Bitmap srcBitmap, ProcessState ps, int rAdjustment, int gAdjustment,
                                    int bAdjustment) : base(srcBitmap, ps)
        {
            gRedShift = rAdjustment;
            gGreenShift = gAdjustment;
            gBlueShift = bAdjustment;
        }

        /// <summary>
        /// Resumes at the stored X and Y, converts the rest of that row, then moves the counters to
        /// the start of the next row. The row start comes from p_Y_Ptr, and the column offset is pX
        /// * 3.
        /// </summary>
        public override unsafe bool ProcessScanLine()
        {
            int pX = gState.DataCounts.Counters["X"];  // width / columns
            int pY = gState.DataCounts.Counters["Y"];  // height / rows
            byte* srcRow = null;
            byte * dstRow = null;

            gSrcBMap.Lock(ImageLockMode.ReadWrite);
            gBMapOut.Lock(ImageLockMode.ReadWrite);
            srcRow = gSrcBMap.p_Y_Ptr(pY);
            dstRow = gBMapOut.p_Y_Ptr(pY); // may be different?
            srcRow += pX * 3; // always 3 components
            dstRow += pX * 3;
            int bitmapWidth = gSrcBMap.Width;
            int bitmapHeight = gSrcBMap.Height;

            while (pX < bitmapWidth)  // end of row
            {

                // The first byte of each pixel gets gBlueShift and the third gets gRedShift. This
                // matches the blue-green-red byte order that the shadow applicator reads.
                int red = *srcRow++ + gBlueShift;
                // Clamps high, then low: 250 + 10 = 260 becomes 255, and 5 - 10 = -5 becomes 0, so
                // the byte cast never wraps.
                int redTo_255 = red > 255 ? 255 : red;
                int redTo_0 = redTo_255 < 0 ? 0 : redTo_255;
                *dstRow++ = (byte)redTo_0;

                int grn = *srcRow++ + gGreenShift;
                int grnTo_255 = grn > 255 ? 255 : grn;
                int grnTo_0 = grnTo_255 < 0 ? 0 : grnTo_255;
                *dstRow++ = (byte)grnTo_0;

                int blu = *srcRow++ + gRedShift;
                int bluTo_255 = blu > 255 ? 255 : blu;
                int bluTo_0 = bluTo_255 < 0 ? 0 : bluTo_255;
                *dstRow++ = (byte)bluTo_0;
                pX++;  // one pixel at a time!
                // Only the end of the row writes the counters, so a call always finishes its row.
                // X is reset and Y moves on in the same step.
                if (pX == bitmapWidth)
                {
                    gState.DataCounts.Counters["X"] = 0;
                    gState.DataCounts.Counters["Y"]++;
                }

            }
            // Both bitmaps are locked at every call but unlocked only here, once Y reaches the
            // height, or in Cleanup.
            if (gState.DataCounts.Counters["Y"] >= bitmapHeight)
            {
                gState.ProcessComplete = true;
                gSrcBMap.UnLock();
                gBMapOut.UnLock();
            }

            return gState.ProcessComplete;
        }   // end of ProcessScanLine
    }

    public class ShadowAdjustApplicator : ColorPointAdjustment
    {
        const int CUTOFF_POINTHIGH = 128;
        const int CUTOFF_POINTLOW = 128;
        const int CUTOFF_LOWMID = 0;
        const int CUTOFF_HIMID = 255;

        // The user's control:
        int gMidrangeAdjustmentAmt;
        /// <summary>
        /// Set from the constructor arguments and rescaled there by the fixed range extents below.
        /// </summary>
        int gShadowAdjustmentAmt;
        int gHightLightAdjustmentAmt;
        /// <summary>
        /// Each extent is divided by 128 to scale its amount, so only the midrange amount changes.
        /// </summary>
        int gMidRangeExtent = 255;
        int gLowRangeExtent = 128;
        int gHiRangeExtent = 128;

        public ShadowAdjustApplicator(Bitmap srcBitmap, ProcessState ps, int rangeShiftLo, int rangeShiftHi, int midRangeShift) : base(srcBitmap, ps)
        {
            gShadowAdjustmentAmt = rangeShiftLo;
            gHightLightAdjustmentAmt = rangeShiftHi;
            gMidrangeAdjustmentAmt = midRangeShift;

            // scaled by the range extents, relative to 128
            float scale = 1.0F;
            scale = gLowRangeExtent / 128.0F;
            gShadowAdjustmentAmt = (int)((float)gShadowAdjustmentAmt * scale);
            float scale2 = 1.0F;
            scale2 = gHiRangeExtent / 128.0F;
            gHightLightAdjustmentAmt = (int)((float)gHightLightAdjustmentAmt * scale2);
            float scale3 = 1.0F;
            // 255 / 128 is about 1.99, so a midrange shift of 10 becomes (int)19.92 = 19. The low
            // and high scales are exactly 1.
            scale3 = gMidRangeExtent / 128.0F;           // 255 over 128;
            gMidrangeAdjustmentAmt = (int)((float)gMidrangeAdjustmentAmt * scale3);
        }

        /// <summary>
        /// Raises or lowers all three channels by one equal amount, chosen from the pixel's summed
        /// brightness. Three overlapping bands each fade in and out instead of switching on and
        /// off, and their shifts add up before a single clamp.
        /// </summary>
        public override unsafe bool ProcessScanLine()
        {
            int pX = gState.DataCounts.Counters["X"];  // width / columns
            int pY = gState.DataCounts.Counters["Y"];  // height / rows
            byte* srcRow = null;
            byte* dstRow = null;

            gSrcBMap.Lock(ImageLockMode.ReadWrite);
            gBMapOut.Lock(ImageLockMode.ReadWrite);
            srcRow = gSrcBMap.p_Y_Ptr(pY);
            dstRow = gBMapOut.p_Y_Ptr(pY); // may be different?
            srcRow += pX * 3; // always 3 components
            dstRow += pX * 3;
            int bitmapWidth = gSrcBMap.Width;
            int bitmapHeight = gSrcBMap.Height;

            int lumaVal = 0;
            float srcLumaScale = 0.0F;
            // Channel sums run from 0 to 765, with 381 as the split. Shadows cover 0..381 and
            // highlights cover 381..765, a span of 765 - 381 = 384.
            float hiLumaLo = 381.0F;
            float shdwLumaHi = 381.0F;
            float lumaRange = 765.0F - hiLumaLo;
            float shadwLumaCeiling = shdwLumaHi;  /// shadow extent control
            float midRangeLoThreshold = -3.0F;
            float midRangeHiThreshold = 762.0F;

            // The midrange band spans -3..762 with its peak at (762 + -3) / 2 = 379.5, reaching
            // 382.5 to either side.
            float midRangeMean = (midRangeHiThreshold + midRangeLoThreshold) / 2.0F;
            float midRangeAdjRange = midRangeMean - midRangeLoThreshold;
            while (pX < bitmapWidth)  // end of row
            {

                // Reads the bytes in blue, green, red order at offsets 0, 1 and 2 without moving
                // srcRow, which advances by 3 further down.
                int red = *(byte*)(srcRow + 2);
                int grn = *(byte*)(srcRow + 1);
                int blu = *(byte*)(srcRow);

                // Computed once from the source values, so each later band sees the original
                // brightness, not one already shifted by an earlier band.
                lumaVal = red + grn + blu; // max 765

                /// Shadows...
                if (gShadowAdjustmentAmt != 0 && lumaVal <= shdwLumaHi)
                {
                    // The shadow weight falls in a straight line from 1 at black to 0 at 381. With
                    // an amount of 20 and a sum of 127, the weight is 254 / 381 ≈ 0.667 and adj ≈
                    // 13.33.
                    var parameterizeShdwRange = shadwLumaCeiling - lumaVal;

                    srcLumaScale = parameterizeShdwRange / shadwLumaCeiling;

                    // Parameterize this so that it's not 'all or none'...
                    var adj = ((float)gShadowAdjustmentAmt * srcLumaScale);
                    int tmpAdj = 0;
                    // Rounds away from zero: 13.33 becomes 14 and -13.33 becomes -14, so any
                    // nonzero fraction still moves the pixel by at least 1.
                    if (adj >= 0.0F)
                    {
                        tmpAdj = (int)(Math.Ceiling((Double)adj));
                    }
                    else
                    {
                        tmpAdj = (int)(Math.Floor((Double)adj));
                    }

                    red += tmpAdj;
                    blu += tmpAdj;
                    grn += tmpAdj;
                }


                /// Highlights...
                if (gHightLightAdjustmentAmt != 0 && lumaVal >= hiLumaLo)
                {
                    // no negative numbers:
                    var parameterizeHibandAmt = lumaVal - hiLumaLo;

                    // The highlight weight rises from 0 at 381 to 1 at 765. A sum of exactly 381
                    // falls in both the shadow and highlight bands but gets 0 from each.
                    srcLumaScale = parameterizeHibandAmt / lumaRange;
                    var adj = (gHightLightAdjustmentAmt * srcLumaScale);

                    int tmpAdj = 0;
                    if (adj >= 0.0F)
                    {
                        tmpAdj = (int)(Math.Ceiling((Double)adj));
                    }
                    else
                    {
                        tmpAdj = (int)(Math.Floor((Double)adj));
                    }

                    red += tmpAdj;
                    blu += tmpAdj;
                    grn += tmpAdj;
                }

                // Mid Range...

                if (gMidrangeAdjustmentAmt != 0 && lumaVal <= midRangeMean && lumaVal >= midRangeLoThreshold)
                {
                    // Lower half of the midrange, sums up to 379: the weight rises from about
                    // 0.008 at black to nearly 1 at 379.
                    float lumaValMinusMean = midRangeMean - lumaVal;

                    srcLumaScale = 1.0F - Math.Abs(lumaValMinusMean) / midRangeAdjRange;

                    var adj = (gMidrangeAdjustmentAmt * srcLumaScale);
                    int tmpAdj = 0;
                    if (adj >= 0.0F)
                    {
                        tmpAdj = (int)(Math.Ceiling((Double)adj));
                    }
                    else
                    {
                        tmpAdj = (int)(Math.Floor((Double)adj));
                    }

                    red += tmpAdj;
                    blu += tmpAdj;
                    grn += tmpAdj;

                }
                else if (gMidrangeAdjustmentAmt != 0 && lumaVal > midRangeMean && lumaVal <= midRangeHiThreshold)
                {
                    // Upper half, sums 380..762: the weight falls back toward 0 at 762. Sums of
                    // 763..765 get no midrange shift.
                    float lumaValMinusMean = lumaVal - midRangeMean;

                    srcLumaScale = 1.0F - Math.Abs(lumaValMinusMean) / (midRangeHiThreshold - midRangeMean);

                    var adj = (gMidrangeAdjustmentAmt * srcLumaScale);
                    int tmpAdj = 0;
                    if (adj >= 0.0F)
                    {
                        tmpAdj = (int)(Math.Ceiling((Double)adj));
                    }
                    else
                    {
                        tmpAdj = (int)(Math.Floor((Double)adj));
                    }

                    red += tmpAdj;
                    blu += tmpAdj;
                    grn += tmpAdj;

                }


                // Moves to the next source pixel; the writes below advance dstRow one byte at a
                // time.
                srcRow += 3;

                // A single clamp after all bands, so opposite shifts can cancel before clipping.
                red = red < 0 ? 0 : red;
                red = (red > 255) ? 255 : red;

                grn = grn < 0 ? 0 : grn;
                grn = (grn > 255) ? 255 : grn;

                blu = blu < 0 ? 0 : blu;
                blu = (blu > 255) ? 255 : blu;

                *dstRow++ = (byte)blu;
                *dstRow++ = (byte)grn;
                *dstRow++ = (byte)red;
                pX++;  // one pixel at a time!
                if (pX == bitmapWidth) // we have a row:
                {
                    gState.DataCounts.Counters["X"] = 0;
                    gState.DataCounts.Counters["Y"]++;
                }

            }
            if (gState.DataCounts.Counters["Y"] >= bitmapHeight)
            {
                gState.ProcessComplete = true;
                gSrcBMap.UnLock();
                gBMapOut.UnLock();
            }

            return gState.ProcessComplete;
        }   // end of ProcessScanLine

    }

    // In Development...Not Yet Done.
    public class ColorTemperature : ColorPointAdjustment
    {
        int gAdjustAmt;
        int redChanAdj;
        int greenChanAdj;
        int blueChanAdj;

        public ColorTemperature(Bitmap srcBitmap, ProcessState ps, int tempAdjAmt) : base(srcBitmap, ps)
        {
            gAdjustAmt = tempAdjAmt;
            // deviations from grey: R+ and B+, G-...
            redChanAdj = gAdjustAmt;

            // With an amount of 10, red is 10 and green is (int)5.0 = 5. Blue is -(15 / 2.0) =
            // -7.5, which truncates toward zero to -7.
            greenChanAdj = (int)((float)redChanAdj * 0.5F);   // pulling in half the amt of red...
            blueChanAdj = (int)(-((redChanAdj + greenChanAdj) / 2.0F));   // blue is pulled in by half (neg) of red+green...
        }

        public override unsafe bool ProcessScanLine()
        {
            int pX = gState.DataCounts.Counters["X"];  // width / columns
            int pY = gState.DataCounts.Counters["Y"];  // height / rows
            byte* srcRow = null;
            byte* dstRow = null;

            gSrcBMap.Lock(ImageLockMode.ReadWrite);
            gBMapOut.Lock(ImageLockMode.ReadWrite);
            srcRow = gSrcBMap.p_Y_Ptr(pY);
            dstRow = gBMapOut.p_Y_Ptr(pY); // may be different?
            srcRow += pX * 3; // always 3 components
            dstRow += pX * 3;
            int bitmapWidth = gSrcBMap.Width;
            int bitmapHeight = gSrcBMap.Height;

            return true;
        }   // end of ProcessScanLine
    }

    // Gamma/Contrast/Brightness class
    public class GammaContrastBrightApplicator : ColorPointAdjustment
    {
        int gContrastAdj;
        int gBrightAdj;
        float gGammaAdj;
        byte[] gContrastBrightnessTable;
        byte[] gGammaTable;
        bool bNeedsGamma;
        bool bNeedsContrastBright;

        /// <summary>
        /// For GammaAdj of 0 and below, gamma is 1 + GammaAdj / 100, so -50 gives 0.5. Above 0 it
        /// is 1 + 2 * GammaAdj / 100, so 50 gives 2.0. Anything under -100 gives 0. Each table is
        /// built only when its flag is set, and ProcessScanLine reads a table only under that same
        /// flag, so a table that is not built stays null.
        /// </summary>
        public GammaContrastBrightApplicator(Bitmap srcBitmap, ProcessState ps, int GammaAdj, int ContrastAdj, int BrightAdj)
                                             : base(srcBitmap, ps)
        {
            // compute the gamma from the input..
            if (GammaAdj < -100)
                gGammaAdj = 0.0F;

            else if (GammaAdj > 0)
                gGammaAdj = 1.0F + (((float)GammaAdj * 2.0F) / 100.0F);

            else
                gGammaAdj = 1.0F + ((float)GammaAdj / 100.0F);

            gContrastAdj = ContrastAdj;
            gBrightAdj = BrightAdj;
            if (GammaAdj != 0)
                bNeedsGamma = true;
            if (ContrastAdj != 0 || BrightAdj != 0)
                bNeedsContrastBright = true;

            if (bNeedsContrastBright == true)
                CreateContrastBrightLUT();

            if (bNeedsGamma == true)
                CreateGammaLUT(gGammaAdj);

        }

        /// <summary>
        /// Builds a 256-entry lookup that scales each value about 128 by (100 + contrast) / 100,
        /// then adds brightness. With contrast 50 and brightness 10, 200 maps to 72 * 1.5 + 138 =
        /// 246, and 0 maps to -54, which is clamped to 0.
        /// </summary>
        protected void CreateContrastBrightLUT()
        {
            // determine contrast:
            float contrastMod = (100.0F + gContrastAdj) / 100.0F;
            int brightAdjust = gBrightAdj + 128;

            gContrastBrightnessTable = new byte[256];
            float tmp = 0.0F;
            int color = 0;
            for (int i = 0; i < 256; i++)
            {
                // offset so middle is 0, not 128...:
                tmp = ((float)i - 128.0F) * contrastMod;

                // The int cast truncates toward zero before the clamp.
                color = (int)(((float)tmp) + brightAdjust);
                if (color > 255)
                    color = 255;
                if (color < 0)
                    color = 0;
                gContrastBrightnessTable[i] = (byte)color;

            }

        }

        // 1.0F is a No-op adjustment
        // less than 1 darkens midtones...
        // more than 1 lightens midtones...
        private void CreateGammaLUT(double gGamma)
        {
            // Each entry is 255 * (i / 255)^(1 / gamma), rounded by adding 0.5 and truncating.
            // With gamma 2, i = 64 gives 255 * 0.501 ≈ 127.75, which is stored as 128.
            gGammaTable = new byte[256]; // maps each possible value..
            for (int i = 0; i < 256; ++i)
            {

                gGammaTable[i] = (byte)Math.Min(255,
                       (int)((255.0 * Math.Pow(i / 255.0, 1.0 / gGamma)) + 0.5));
            }
        }

        /// <summary>
        /// Uses the same row-resume scheme as the other applicators. All three bytes of a pixel are
        /// treated the same way, so byte order does not matter here.
        /// </summary>
        public override unsafe bool ProcessScanLine()
        {
            int pX = gState.DataCounts.Counters["X"];  // width / columns
            int pY = gState.DataCounts.Counters["Y"];  // height / rows
            byte* srcRow = null;
            byte* dstRow = null;

            gSrcBMap.Lock(ImageLockMode.ReadWrite);
            gBMapOut.Lock(ImageLockMode.ReadWrite);
            srcRow = gSrcBMap.p_Y_Ptr(pY);
            dstRow = gBMapOut.p_Y_Ptr(pY); // may be different?
            srcRow += pX * 3; // w/3 - always 3 components...
            dstRow += pX * 3;
            int bitmapWidth = gSrcBMap.Width;
            int bitmapHeight = gSrcBMap.Height;
            while (pX < bitmapWidth)  // end of row
            {
                // The gamma table writes into local copies of the pixel, so contrast reads the
                // gamma-corrected value. This order must be kept.
                byte c0 = *srcRow;
                byte c1 = *(srcRow + 1);
                byte c2 = *(srcRow + 2);
                if (bNeedsGamma == true)
                {   // Gamma first...
                    c0 = gGammaTable[c0];
                    c1 = gGammaTable[c1];
                    c2 = gGammaTable[c2];
                }

                // When contrast or brightness is on, the table is applied to the bytes, which may
                // already be gamma-corrected. Otherwise the copies are written as they are, so
                // with neither flag set the source pixel is reproduced unchanged.
                if (bNeedsContrastBright == true)
                {
                    *dstRow++ = gContrastBrightnessTable[c0];
                    *dstRow++ = gContrastBrightnessTable[c1];
                    *dstRow++ = gContrastBrightnessTable[c2];
                    srcRow += 3;

                }


                // Gamma Only...
                if (bNeedsContrastBright == false)
                {
                    *dstRow++ = c0;
                    *dstRow++ = c1;
                    *dstRow++ = c2;
                    srcRow += 3;
                }

                pX++;  // one pixel at a time!
                if (pX == bitmapWidth)
                {
                    gState.DataCounts.Counters["X"] = 0;
                    gState.DataCounts.Counters["Y"]++;
                }

            }
            if (gState.DataCounts.Counters["Y"] >= bitmapHeight)
            {
                gState.ProcessComplete = true;
                gSrcBMap.UnLock();
                gBMapOut.UnLock();
            }
            return gState.ProcessComplete;
        }   // end of ProcessScanLine

    }

    /// <summary>
    /// Shifts hue and saturation through an HSL round trip. It then applies a red-versus-blue
    /// channel shift and, for a negative lumaAdj, a gamma lift.
    /// </summary>
    public class HSLApplicator : ColorPointAdjustment
    {
        double gHue;
        double gSat;
        double gLuma;
        int gColorTemp;
        ColorSpace.HSLStruct hsl;
        ColorSpace.RGBStruct rgb;
        ColorSpace cs;

        // we cache this, it never changes between pixels..
        byte[] gGammaTable;
        bool gNeedsGamma = false;

        /// <summary>
        /// hueAdj is in degrees and satAdj in hundredths, so a satAdj of 50 adds 0.5 to saturation.
        /// </summary>
        public HSLApplicator(Bitmap srcBitmap, ProcessState ps, int hueAdj, int satAdj, int lumaAdj) : base(srcBitmap, ps)
        {
            gHue = (double)hueAdj;  // 0-360
            gSat = (double)(satAdj / 100.0);

            // lumaAdj is halved and truncated: 100 gives 50, and -3 gives -1.
            gColorTemp = (int)((double)lumaAdj * 0.5); // go from -100 to 100 dim color to shift.....
            if (gColorTemp <= 0)
            {
                // Used only when gColorTemp is not positive: gamma = 1 + 0.5 * |gColorTemp| / 100,
                // so -50 gives 1.25. A value of -1 gives 1.005, which is inside the band, so no
                // table is built.
                var gamma = ((double)(.5 * gColorTemp) * -1.0) / 100.0 + 1.0;
                if (gamma >= 1.01 || gamma <= .99) // only outside a 1% band around no-op
                {
                    gNeedsGamma = true;

                    CreateGammaLUT(gamma);
                }

            }

            cs = new ColorSpace();
            hsl = new ColorSpace.HSLStruct();
            rgb = new ColorSpace.RGBStruct();
        }

        // 1.0F is a No-op adjustment
        // less than 1 darkens midtones...
        // more than 1 lightens midtones...
        private void CreateGammaLUT(double gGamma)
        {
            gGammaTable = new byte[256]; // maps each possible value..
            for (int i = 0; i < 256; ++i)
            {

                gGammaTable[i] = (byte)Math.Min(255,
                       (int)((255.0 * Math.Pow(i / 255.0, 1.0 / gGamma)) + 0.5));
            }
        }

        /// <summary>
        /// For each pixel: read blue, green and red, convert to HSL, add the hue and saturation
        /// shifts, and convert back. The colour-temperature shift comes next and gamma last, so
        /// gamma sees the shifted, clamped values.
        /// </summary>
        public override unsafe bool ProcessScanLine()
        {
            int pX = gState.DataCounts.Counters["X"];  // width / columns
            int pY = gState.DataCounts.Counters["Y"];  // height / rows
            byte* srcRow = null;
            byte* dstRow = null;

            gSrcBMap.Lock(ImageLockMode.ReadWrite);
            gBMapOut.Lock(ImageLockMode.ReadWrite);
            srcRow = gSrcBMap.p_Y_Ptr(pY);
            dstRow = gBMapOut.p_Y_Ptr(pY); // may be different?
            srcRow += pX * 3; // w/3 - always 3 components...
            dstRow += pX * 3;
            int bitmapWidth = gSrcBMap.Width;
            int bitmapHeight = gSrcBMap.Height;
            while (pX < bitmapWidth)  // end of row
            {
                rgb.b = *srcRow++;
                rgb.g = *srcRow++;
                rgb.r = *srcRow++;

                hsl = cs.pixel_RgbToHsl(rgb.r, rgb.g, rgb.b);

                // hue adjust...this is one where we roll over to max or start...
                if ((hsl.h + gHue) > 360.0)
                {
                    // Hue wraps once: 350 + 30 = 380 becomes 20, and 10 - 30 = -20 becomes 340. A
                    // sum of exactly 360 is kept as it is.
                    hsl.h = hsl.h + (float)gHue - 360.0F;
                }
                else if ((hsl.h + gHue) < 0.0)
                {
                    hsl.h = 360.0F + ((float)hsl.h + (float)gHue);
                }
                else
                {
                    hsl.h = hsl.h + (float)gHue;
                }
                // Saturation is shifted by adding, then clamped to 0..1.
                hsl.s += (float)gSat;
                if (hsl.s < 0.0F) hsl.s = 0.0F;
                if (hsl.s > 1.0F) hsl.s = 1.0F;

                rgb = cs.pixel_HslToRgb(hsl.h, hsl.s, hsl.l);

                if (gColorTemp != 0)
                {
                    // Red moves the most and blue moves the opposite way. At 50, red gets +83,
                    // green +13 (13.75 truncated) and blue -30; a negative value reverses all
                    // three.
                    var redCh = 1.66 * (double)gColorTemp;
                    var greenCh = 0.275 * (double)gColorTemp;
                    var blueCh = -0.6 * (double)gColorTemp;

                    rgb.r += (int)redCh;
                    if (rgb.r < 0) rgb.r = 0;
                    if (rgb.r > 255) rgb.r = 255;
                    rgb.b += (int)blueCh;
                    if (rgb.b < 0) rgb.b = 0;
                    if (rgb.b > 255) rgb.b = 255;
                    rgb.g += (int)greenCh;
                    if (rgb.g < 0) rgb.g = 0;
                    if (rgb.g > 255) rgb.g = 255;
                }

                if (gNeedsGamma)
                {
                    // gNeedsGamma is set only with a nonzero gColorTemp, so the colour shift has
                    // already clamped each channel to 0..255 and the byte cast leaves it
                    // unchanged.
                    rgb.r = gGammaTable[(byte)rgb.r];
                    rgb.g = gGammaTable[(byte)rgb.g];
                    rgb.b = gGammaTable[(byte)rgb.b];
                }

                *dstRow++ = (byte)rgb.b;
                *dstRow++ = (byte)rgb.g;
                *dstRow++ = (byte)rgb.r;

                pX++;  // one pixel at a time!
                if (pX == bitmapWidth)
                {
                    gState.DataCounts.Counters["X"] = 0;
                    gState.DataCounts.Counters["Y"]++;
                }

            }
            if (gState.DataCounts.Counters["Y"] >= bitmapHeight)
            {
                gState.ProcessComplete = true;
                gSrcBMap.UnLock();
                gBMapOut.UnLock();
            }
            return gState.ProcessComplete;
        }   // end of ProcessScanLine

    }
}
