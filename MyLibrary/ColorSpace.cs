/*
 * Converts single pixels between RGB, HSL and YUV and applies those conversions to whole bitmaps
 * read as three bytes per pixel in blue, green, red order. The methods that produce images wrap
 * the source and a new bitmap of the same size and pixel format in BitmapPlusRGB, lock both, walk
 * each row from p_Y_Ptr, unlock, and return the new bitmap; Normalize, NormalizeHSL and
 * RestoreLumina can instead hand back the source object itself. Histograms drive the lookup tables
 * of the stretch and normalize methods. RestoreLumina depends on state that StoreLuminaTable
 * leaves in the fields, so it needs that call first on the same instance.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;


namespace MyLibrary
{
    /// <summary>
    /// Instances carry state only for the lumina methods and the white-correction divisor; the
    /// conversion, histogram and adjustment methods otherwise work from their arguments alone.
    /// </summary>
    public class ColorSpace
    {
        /// <summary>
        /// Hue in degrees, saturation and lightness as fractions: pixel_RgbToHsl yields h in [0,
        /// 360] (pure red comes out as 360 rather than 0) and s and l in [0, 1].
        /// </summary>
        public struct HSLStruct
        {
            public float h, s, l;
        }

        /// <summary>
        /// Integer Y, U, V as pixel_RgbToYuv rounds them: Y stays within 0..255, while U and V are
        /// centred on 128 and can reach 256, so they must be clamped before being stored in a byte.
        /// </summary>
        public struct YUVStruct
        {
            public int Y, U, V;
        }

        /// <summary>
        /// Fields are declared in the blue, green, red order in which the image loops read bytes;
        /// being ints, they can hold values outside 0..255 until a clamp or byte cast brings them
        /// back.
        /// </summary>
        public struct RGBStruct
        {
            public int b, g, r;
        }

        /// <summary>
        /// Chooses what MakeHistogram bins: YChan an integer luma computed from all three channels,
        /// the others the raw byte of one channel.
        /// </summary>
        public enum HistogramChannel
        {
            YChan,RChan,GChan,BChan
        }

        /// <summary>
        /// Layer codes stored in the per-pixel map. The simple and detailed names share values:
        /// LowRange, MidRange and HighRange equal LowRange0, LowRange2 and MidRange0 (0, 1, 2), and
        /// the detailed codes continue to HighRange0 = 6 and VeryHighRange = 7. RestoreLumina tests
        /// only the detailed names, so a simple map's codes 0, 1 and 2 land on the branches that
        /// add m0, m1 and m2.
        /// </summary>
        public enum LuminaLayerCode
        {
            LowRange=0,MidRange,HighRange,LowRange0=0,LowRange2,MidRange0,MidRange1,MidRange2,MidRange3,HighRange0,VeryHighRange
        }

        /// <summary>
        /// Chooses between three layers split by ImageBrightRangePointsSimple and seven layers
        /// split by ImageBrightRangePointDetailed.
        /// </summary>
        public enum LTableType
        {
            Simple3Way, HighDetailTable
        }

        /// <summary>
        /// Upper Y bounds of the simple table: Y at or below mid is the low layer, at or below hi
        /// the middle layer, anything higher the high layer, both in StoreLuminaTable and in the
        /// averages.
        /// </summary>
        public struct ImageBrightRangePointsSimple
        {
            public int mid, hi;
        }

        /// <summary>
        /// Ascending Y boundaries of the seven-layer table. StoreLuminaTable compares each pixel's
        /// Y with &lt;= against them, while the detailed CalculateLuminaRangeAverages compares
        /// histogram levels with &lt;.
        /// </summary>
        public struct ImageBrightRangePointDetailed
        {
            public int low2, mid1, mid2, mid3, hi1, vHigh;
        }

        /// <summary>
        /// Per-layer averages of histogram level plus one. A Simple3Way result fills only
        /// aveLowLumina, aveMidLumina and aveHiLumina; a HighDetailTable result fills the other
        /// seven fields; tType records which, and RestoreLumina branches on it.
        /// </summary>
        public class AveBrightnessRanges
        {
            public LTableType tType;
            public double aveLowLumina, aveMidLumina, aveHiLumina, aveVLowLumina, aveLow2Lumina, aveMid1Lumina,
                aveMid2Lumina, aveMid3Lumina, aveHi1Lumina, aveVHiLumina;
        }

        /// <summary>
        /// Boundaries for the simple table, read by StoreLuminaTable and RestoreLumina when
        /// Simple3Way is chosen.
        /// </summary>
        ImageBrightRangePointsSimple gSimpleBrightPts;
        /// <summary>
        /// Seven-layer boundaries, filled by CalculateLuminaRangePoints when it is called with
        /// HighDetailTable.
        /// </summary>
        ImageBrightRangePointDetailed gDetailedBrightPts;
        /// <summary>
        /// One layer code per pixel of the reference image in row-major order (index y times width
        /// plus x), written by StoreLuminaTable. Its length is the pixel count RestoreLumina
        /// accepts; it is null until StoreLuminaTable runs.
        /// </summary>
        int[] gImageBrightnessMapArr;
        /// <summary>
        /// Layer averages of the reference image; their tType decides which table RestoreLumina
        /// applies to the incoming image.
        /// </summary>
        AveBrightnessRanges gImgBrightRangeAverages;

        /// <summary>
        /// Divisor in the brightening cap of Normalize and NormalizeHSL: a level L may rise by at
        /// most L / factor, so a larger factor allows less brightening. With the default 10, level
        /// 200 can be raised no higher than 220.
        /// </summary>
        float gWhiteCorrectionFactor=10f;

        public ColorSpace()
        {
        }
        #region RGB to HSL Conversions

        /// <summary>
        /// Expects channels in 0..255. Lightness is the midpoint of max and min over 255;
        /// saturation divides the spread by the sum, or by 510 minus the sum above half lightness;
        /// hue comes from how far each channel sits below the max. Example (255, 128, 0): l = 0.5,
        /// s = 1, red is max, dB = 1, dG ≈ 0.498, h = 60·(6 + 1 − 0.498) ≈ 390.1, minus 360 gives
        /// about 30.1.
        /// </summary>
        public HSLStruct pixel_RgbToHsl(int red, int green, int blue)
        {
            #region Variable Initialization and Pass-through

            float h = 0;
            float s = 0;
            float l = 0;
            int cMin = Math.Min(red, Math.Min(green, blue));
            int cMax = Math.Max(red, Math.Max(green, blue));
            float delta = cMax - cMin;
            float sum = cMax + cMin;

            #endregion

            l = sum / 510.0f;

            // Equal channels are a gray: hue and saturation are both 0, which also keeps the
            // divisions by delta below from running with a zero divisor.
            if (cMax == cMin)//case is gray. 
            {
                s = 0;
                h = 0;
            }
            else
            {
                // Each value is how far a channel sits below the max as a fraction of the spread:
                // 0 for the max channel, 1 for the min channel.
                float dRedIntensity = (cMax - red) / delta;
                float dGreenIntensity = (cMax - green) / delta;
                float dBlueIntensity = (cMax - blue) / delta;

                // At l = 0.5 both formulas agree, because sum is then 255 and 510 minus sum is
                // also 255.
                if (l <= 0.5)
                {
                    s = delta / (sum);
                }
                else
                {
                    s = delta / (510.0f - sum);
                }

                // The three tests are not exclusive: when two channels tie for the max, the later
                // branch wins. For (255, 255, 0) the red branch gives 60·(6 + 1 − 0) = 420, then
                // the green branch overwrites it with 60·(2 + 0 − 1) = 60.
                if (red == cMax)
                {
                    h = 60 * (6 + dBlueIntensity - dGreenIntensity);
                }
                if (green == cMax)
                {
                    h = 60 * (2 + dRedIntensity - dBlueIntensity);
                }
                if (blue == cMax)
                {
                    h = 60 * (4 + dGreenIntensity - dRedIntensity);
                }
                // Only the red branch can exceed 360 (its range is 300 to 420), and one
                // subtraction brings it back; exactly 360 is kept.
                if (h > 360)
                {
                    h = h - 360;
                }
            }

            HSLStruct res;
            res.h = h;
            res.s = s;
            res.l = l;
            return (res);
        }

        /// <summary>
        /// Inverse of pixel_RgbToHsl: hue in degrees, saturation and luminance in 0..1. rm2 is the
        /// largest channel and rm1 = 2·luminance − rm2 the smallest, as fractions; ToRGB1 places
        /// each channel between them from the hue shifted by +120, 0 and −120 degrees. Example h =
        /// 30, s = 1, l = 0.5: rm2 = 1, rm1 = 0, red (rh 150) gives 255, green (rh 30) gives 127.5
        /// → 127, blue (rh −90 → 270) gives 0.
        /// </summary>
        public RGBStruct pixel_HslToRgb(double hue, double saturation, double luminance)
        {
            byte r = 0, g = 0, b = 0;
            // Exact zero is what pixel_RgbToHsl returns for grays and what AdjSaturation's lower
            // clamp produces.
            if (saturation == 0.0)
            {
                // Gray: all three channels take luminance times 255, truncated, so luminance 1
                // gives 255.
                byte vlBT = (byte)(luminance * 255.0);
                r = vlBT;
                g = vlBT;
                b = vlBT;
            }
            else
            {
                double rm1, rm2;
                // Both forms reach rm2 = 1 at l = 0.5 with s = 1, and rm2 is never below luminance
                // for s in [0, 1].
                if (luminance <= 0.5)
                {
                    rm2 = luminance + luminance * saturation;
                }
                else
                {
                    rm2 = luminance + saturation - luminance * saturation;
                }

                rm1 = 2.0 * luminance - rm2;
                r = ToRGB1(rm1, rm2, hue + 120.0);
                g = ToRGB1(rm1, rm2, hue);
                b = ToRGB1(rm1, rm2, hue - 120.0);
            }
            RGBStruct result;
            result.r = r;
            result.b = b;
            result.g = g;
            return result;
        }

        /// <summary>
        /// Turns one channel's hue angle into a byte: rising from rm1 to rm2 over 0..60 degrees,
        /// holding rm2 over 60..180, falling back to rm1 over 180..240, and staying at rm1 from 240
        /// on. The byte cast truncates, so results can be one level below the exact value.
        /// </summary>
        private byte ToRGB1(double rm1, double rm2, double rh)
        {
            // One wrap covers every hue pixel_RgbToHsl produces: [0, 360] shifted by ±120 lies
            // within [−120, 480], and each end lands back in range.
            if (rh > 360.0)
            {
                rh -= 360.0;
            }
            else if (rh < 0.0)
            {
                rh += (360.0);
            }

            if (rh < 60.0)
            {
                rm1 = rm1 + (rm2 - rm1) * rh / 60.0;
            }
            else if (rh < 180.0)
            {
                rm1 = rm2;
            }
            else if (rh < 240.0)
            {
                rm1 = rm1 + (rm2 - rm1) * (240.0 - rh) / 60.0;
            }

            return (byte)(rm1 * 255);
        }
        #endregion

        #region RGB<-->YUV Color Space Conversion
        /// <summary>
        /// Converts a RGB channel value to a YUV struct
        /// </summary>
        /// <param name="r">Red Channel Value</param>
        /// <param name="g">Green Channel Value</param>
        /// <param name="b">Blue Channel Value</param>
        /// <returns>A YUV Struct containing a YUV Colorspace </returns>
        public YUVStruct pixel_RgbToYuv(int r, int g, int b)
        {
            // Y uses weights 0.299, 0.587 and 0.114 that sum to 1, so Y stays within 0..255; U and
            // V scale the blue and red differences from Y and add 128, each rounded half away from
            // zero. Example (255, 0, 0): Y = 76.245 → 76, U = −76·0.565 + 128 = 85.06 → 85, V =
            // 179·0.713 + 128 = 255.63 → 256, one past the byte range.
            YUVStruct result = new YUVStruct();
            int Y = (int)Math.Round(0.299 * r + 0.587 * g + 0.114 * b, MidpointRounding.AwayFromZero);
            int U = (int)Math.Round((b - Y) * (0.565) + 128.0, MidpointRounding.AwayFromZero);
            int V = (int)Math.Round((r - Y) * 0.713 + 128.0, MidpointRounding.AwayFromZero);
            result.Y = Y;
            result.U = U;
            result.V = V;
            return result;
        }
        /// <summary>
        /// Converts YUV Values back to RGB
        /// </summary>
        /// <param name="Y">Y Color Space Value</param>
        /// <param name="U">U Color Space Value</param>
        /// <param name="V">V Color Space Value</param>
        /// <returns></returns>
        public RGBStruct pixel_YuvToRgb(int Y, int U, int V)
        {
            // Removes the 128 offset, then applies the inverse coefficients. Continuing with Y 76,
            // U 85, V 256: U1 = −43, V1 = 128, r = 76 + 179.58 → 256, g = 76 + 14.79 − 91.39 =
            // −0.6 → −1, b = 76 − 76.11 → 0, and the clamps below give (255, 0, 0).
            int U1 = U - 128;
            int V1 = V - 128;
            int r = (int)Math.Round(Y + 1.403 * V1, MidpointRounding.AwayFromZero);
            int g = (int)Math.Round(Y - 0.344 * U1 - 0.714 * V1, MidpointRounding.AwayFromZero);
            int b = (int)Math.Round(Y + 1.770 * U1, MidpointRounding.AwayFromZero);

            // Clamping keeps each channel within 0..255 so the callers' byte casts cannot wrap;
            // the rounded coefficients can push a channel just past either end, as in the example.
            r = Math.Min(255, Math.Max(0, r));
            g = Math.Min(255, Math.Max(0, g));
            b = Math.Min(255, Math.Max(0, b));
            RGBStruct result = new RGBStruct();
            result.r = r;
            result.g = g;
            result.b = b;
            return result;
        }

        /// <summary>
        /// Generates an YUV Colorspace out of the incoming RGB image.
        /// </summary>
        /// <param name="srcBitmap">RGB Colorspace</param>
        /// <returns>YUV Colorspace</returns>
        public unsafe System.Drawing.Bitmap bitmap_RgbToYuv(System.Drawing.Bitmap srcBitmap)
        {
            // Writes Y, U and V into the blue, green and red byte positions of a new bitmap of the
            // same size and pixel format, so the result holds YUV data rather than a viewable
            // color image. U and V are clamped because pixel_RgbToYuv can return 256; Y needs no
            // clamp. bitmap_YuvToRgb reads the same layout back.
            byte* src = null;
            byte* dst = null;

            BitmapPlusRGB srcBitmapPlus = new BitmapPlusRGB(srcBitmap);
            // The source pixels are only read; the new bitmap is what the caller receives.
            BitmapPlusRGB dstBitmapPlus = new BitmapPlusRGB(new Bitmap(srcBitmapPlus.Width, srcBitmapPlus.Height, srcBitmapPlus.PixelFormat));

            // Both bitmaps stay locked for the whole pixel loop and are unlocked together before
            // returning; row pointers are fetched only while they are locked.
            srcBitmapPlus.Lock(ImageLockMode.ReadWrite);
            dstBitmapPlus.Lock(ImageLockMode.ReadWrite);

            int r = 0, g = 0, b = 0;
            for (int y = 0; y < srcBitmapPlus.Height; ++y)
            {
                // Each row starts from its own pointer, and within a row the pointer advances
                // three bytes per pixel, so the loop assumes a three-byte pixel layout.
                src = srcBitmapPlus.p_Y_Ptr(y);
                dst = dstBitmapPlus.p_Y_Ptr(y);
                for (int x = 0; x < srcBitmapPlus.Width; ++x)
                {

                    b = *src++;
                    g = *src++;
                    r = *src++;
                    YUVStruct temp = this.pixel_RgbToYuv(r, g, b);
                    *dst++ = (byte)temp.Y;
                    *dst++ = (byte)Math.Min(255, Math.Max(0, temp.U));
                    *dst++ = (byte)Math.Min(255, Math.Max(0, temp.V));

                }
            }
            srcBitmapPlus.UnLock();
            dstBitmapPlus.UnLock();
            return dstBitmapPlus.Bitmap;
        }

        /// <summary>
        /// Reverses bitmap_RgbToYuv: each pixel's three bytes are taken as Y, U, V, converted by
        /// pixel_YuvToRgb, which clamps, and written as blue, green, red into a new bitmap of the
        /// same size and format. Both directions round to integers and U and V were clamped on the
        /// way in, so a round trip need not reproduce every byte.
        /// </summary>
        public System.Drawing.Bitmap bitmap_YuvToRgb(System.Drawing.Bitmap srcBitmap)
        {

            unsafe
            {
                byte* src = null;
                byte* dst = null;

                BitmapPlusRGB srcBitmapPlus = new BitmapPlusRGB(srcBitmap);
                BitmapPlusRGB dstBitmapPlus = new BitmapPlusRGB(new Bitmap(srcBitmapPlus.Width, srcBitmapPlus.Height, srcBitmapPlus.PixelFormat));

                srcBitmapPlus.Lock(ImageLockMode.ReadWrite);
                dstBitmapPlus.Lock(ImageLockMode.ReadWrite);

                int y = 0, u = 0, v = 0;
                for (int s = 0; s < srcBitmapPlus.Height; ++s)
                {
                    src = srcBitmapPlus.p_Y_Ptr(s);
                    dst = dstBitmapPlus.p_Y_Ptr(s);
                    for (int t = 0; t < srcBitmapPlus.Width; ++t)
                    {
                        y = *src++;
                        u = *src++;
                        v = *src++;
                        RGBStruct temp = this.pixel_YuvToRgb(y, u, v);
                        *dst++ =(byte) temp.b;
                        *dst++ = (byte)temp.g;
                        *dst++ = (byte)temp.r;

                    }
                }
                srcBitmapPlus.UnLock();
                dstBitmapPlus.UnLock();
                return dstBitmapPlus.Bitmap;

            }

        }


        #endregion

        #region Image Normalization and Color Adjustment Functions

        /// <summary>
        /// Creates a histogram distribution for one of the color space channels
        /// </summary>
        /// <param name="srcBitmap">Source Bitmap</param>
        /// <param name="channel">RGB or YUV channel leves</param>
        /// <returns>An int[] containing the 256 contrast levels as the index</returns>
        unsafe public int[] MakeHistogram(System.Drawing.Bitmap srcBitmap, HistogramChannel channel)
        {
            // One bin per level, counting every pixel once; the source is only read. For YChan the
            // weights 299, 587 and 114 sum to 1000 but the shift divides by 1024, so white lands
            // in bin 255·1000 >> 10 = 249 and bins 250..255 stay empty; the other channels bin the
            // raw byte.
            int[] histogram = new int[256];
            int x, y;
            byte* srcPtr = null;
            RGBStruct color;

            BitmapPlusRGB srcBitmapPlus = new BitmapPlusRGB(srcBitmap);
            srcBitmapPlus.Lock(ImageLockMode.ReadWrite);

            for (y = 0; y < srcBitmapPlus.Height; ++y)
            {
                srcPtr = srcBitmapPlus.p_Y_Ptr(y);
                for (x = 0; x < srcBitmapPlus.Width; ++x)
                {
                    color.b = *srcPtr++;
                    color.g = *srcPtr++;
                    color.r = *srcPtr++;
                    // One channel is counted per call; a value outside the enum counts nothing and
                    // leaves every bin at zero.
                    if (channel == HistogramChannel.YChan)
                    {
                        int temp = (color.r*299 + color.g*587 + color.b*114) >> 10;
                        histogram[temp]++;
                    }
                    else
                    {
                        if (channel == HistogramChannel.BChan)
                        {
                            histogram[color.b]++;
                        }
                        else
                        {
                            if (channel == HistogramChannel.GChan)
                            {
                                histogram[color.g]++;
                            }
                            else
                            {
                                if (channel == HistogramChannel.RChan)
                                {
                                    histogram[color.r]++;
                                }
                            }
                        }
                    }
                }
            }

            srcBitmapPlus.UnLock();

            return histogram;
        }

        /// <summary>
        /// Alters the Y Color Space Channel by stretching to be distributed evenly over
        /// the range of possibilities [0,255] can input stretch level to be whole or partial
        /// </summary>
        /// <param name="srcBitmap"> Source RGB Image </param>
        /// <param name="stretchAmt">"double between [0,1], 1 being full contrast stretching"</param>
        /// <returns>New Contrast Stretched Version</returns>
        unsafe public System.Drawing.Bitmap StretchContrast(System.Drawing.Bitmap srcBitmap, double stretchAmt)
        {

            // Histogram equalization on luma: the Y histogram becomes a cumulative count scaled so
            // the full pixel count maps to 255, and each pixel's Y is blended between that mapped
            // level and its own by stretchAmt, with U and V left as they were.
            int[] histogram = this.MakeHistogram(srcBitmap, HistogramChannel.YChan);
            long[] cumulativeDist = new long[256];

            // cumulativeDist[i] counts pixels whose binned luma is at or below i; long holds
            // totals beyond int range.
            cumulativeDist[0] = histogram[0];
            for (int i = 1; i < 256; i++)
            {
                cumulativeDist[i] = histogram[i] + cumulativeDist[i - 1];
            }
            // Multiplying by 255 over the pixel count turns counts into levels, and the cast to
            // long floors. Example: 100 pixels, 50 of them at or below level 60, give 50·2.55 =
            // 127.5 → 127, so level 60 maps to 127. From bin 249 up the count is the full total,
            // giving 255.
            double a = (double)srcBitmap.Height * (double)srcBitmap.Width;
            double scale = (double)255.0 / a;
            for (int i = 0; i < 256; i++)
            {
                cumulativeDist[i] = (long)(cumulativeDist[i] * scale);
            }

            byte* src = null;
            byte* dst = null;
            YUVStruct thisPixel;
            RGBStruct color;

            BitmapPlusRGB srcBitmapPlus = new BitmapPlusRGB(srcBitmap);
            BitmapPlusRGB dstBitmapPlus = new BitmapPlusRGB(new Bitmap(srcBitmapPlus.Width, srcBitmapPlus.Height, srcBitmapPlus.PixelFormat));

            srcBitmapPlus.Lock(ImageLockMode.ReadWrite);
            dstBitmapPlus.Lock(ImageLockMode.ReadWrite);

            for (int y = 0; y < srcBitmapPlus.Height; ++y)
            {
                src = srcBitmapPlus.p_Y_Ptr(y);
                dst = dstBitmapPlus.p_Y_Ptr(y);
                for (int x = 0; x < srcBitmapPlus.Width; ++x)
                {
                    color.b = *src++;
                    color.g = *src++;
                    color.r = *src++;
                    // The lookup index is the rounded Y of pixel_RgbToYuv, which runs to 255,
                    // whereas the histogram used the integer luma that tops out at 249.
                    thisPixel = this.pixel_RgbToYuv(color.r, color.g, color.b);

                    // stretchAmt 1 uses the equalized level, 0 keeps Y, and values between mix
                    // linearly before the byte cast truncates. Example Y 60 mapped to 127 with
                    // stretchAmt 0.5: 63.5 + 30 = 93.5 → 93.
                    thisPixel.Y = (byte)((stretchAmt * cumulativeDist[thisPixel.Y]) + ((1 - stretchAmt) * thisPixel.Y));
                    // Converting back clamps each channel, so a raised Y with strong chroma
                    // saturates at 255 rather than wrapping.
                    color = this.pixel_YuvToRgb(thisPixel.Y, thisPixel.U, thisPixel.V);

                    *dst++ = (byte)color.b;
                    *dst++ = (byte)color.g;
                    *dst++ = (byte)color.r;
                }
            }

            srcBitmapPlus.UnLock();
            dstBitmapPlus.UnLock();
            return dstBitmapPlus.Bitmap;
        }

        /// <summary>
        /// Creates a distribution over eah RGB color channel, stretches to the
        /// given level.
        /// </summary>
        /// <param name="srcBitmap"></param>
        /// <param name="stretchAmt"></param>
        /// <returns></returns>
        unsafe public System.Drawing.Bitmap StretchColors(System.Drawing.Bitmap srcBitmap, double stretchAmt)
        {
            // Equalizes red, green and blue separately with the same cumulative mapping and blend
            // as StretchContrast, each from its own histogram, so channels move independently and
            // colors can shift in hue. The three MakeHistogram calls each scan the whole source
            // before the main pass.
            int[] redHistogram = this.MakeHistogram(srcBitmap, HistogramChannel.RChan);
            int[] greenHistogram = this.MakeHistogram(srcBitmap, HistogramChannel.GChan);
            int[] blueHistogram = this.MakeHistogram(srcBitmap, HistogramChannel.BChan);

            long[] redCumulativeDist = new long[256];
            long[] blueCumulativeDist = new long[256];
            long[] greenCumulativeDist = new long[256];

            redCumulativeDist[0] = redHistogram[0];
            for (int i = 1; i < 256; i++)
            {
                redCumulativeDist[i] = redHistogram[i] + redCumulativeDist[i - 1];
            }
            // One scale serves all three channels because each histogram counts every pixel
            // exactly once.
            double a = (double)srcBitmap.Height * (double)srcBitmap.Width;
            double red_scale = (double)255.0 / a;
            for (int i = 0; i < 256; i++)
            {
                redCumulativeDist[i] = (long)(redCumulativeDist[i] * red_scale);
            }

            greenCumulativeDist[0] = greenHistogram[0];
            for (int i = 1; i < 256; i++)
            {
                greenCumulativeDist[i] = greenHistogram[i] + greenCumulativeDist[i - 1];
            }
            for (int i = 0; i < 256; i++)
            {
                greenCumulativeDist[i] = (long)(greenCumulativeDist[i] * red_scale);
            }

            blueCumulativeDist[0] = blueHistogram[0];
            for (int i = 1; i < 256; i++)
            {
                blueCumulativeDist[i] = blueHistogram[i] + blueCumulativeDist[i - 1];
            }
            for (int i = 0; i < 256; i++)
            {
                blueCumulativeDist[i] = (long)(blueCumulativeDist[i] * red_scale);
            }

            byte* src = null;
            byte* dst = null;

            BitmapPlusRGB srcBitmapPlus = new BitmapPlusRGB(srcBitmap);
            BitmapPlusRGB dstBitmapPlus = new BitmapPlusRGB(new Bitmap(srcBitmapPlus.Width, srcBitmapPlus.Height, srcBitmapPlus.PixelFormat));

            srcBitmapPlus.Lock(ImageLockMode.ReadWrite);
            dstBitmapPlus.Lock(ImageLockMode.ReadWrite);

            for (int y = 0; y < srcBitmapPlus.Height; ++y)
            {
                src = srcBitmapPlus.p_Y_Ptr(y);
                dst = dstBitmapPlus.p_Y_Ptr(y);
                for (int x = 0; x < srcBitmapPlus.Width; ++x)
                {
                    RGBStruct pixel = new RGBStruct();

                    pixel.b = *src++;
                    pixel.g = *src++;
                    pixel.r = *src++;

                    // Indices are raw channel bytes, matching how these histograms were binned;
                    // with stretchAmt 1 a channel value becomes its scaled cumulative count.
                    byte redValue = (byte)((stretchAmt * redCumulativeDist[pixel.r]) + ((1 - stretchAmt) * pixel.r));
                    byte greenValue = (byte)((stretchAmt * greenCumulativeDist[pixel.g]) + ((1 - stretchAmt) * pixel.g));
                    byte blueValue = (byte)((stretchAmt * blueCumulativeDist[pixel.b]) + ((1 - stretchAmt) * pixel.b));

                    *dst++ = blueValue;
                    *dst++ = greenValue;
                    *dst++ = redValue;
                }
            }

            srcBitmapPlus.UnLock();
            dstBitmapPlus.UnLock();
            return dstBitmapPlus.Bitmap;
        }

        /// <summary>
        /// Less of a makeup factor higher number more of makeup lowering the number
        /// </summary>
        public float WhiteOutCorrection
        {
            // Read and written with no range check; Normalize and NormalizeHSL divide by this
            // value.
            get { return gWhiteCorrectionFactor; }
            set { gWhiteCorrectionFactor = value; }
        }

        /// <summary>
        /// Normalizes the brightness range of the image
        /// </summary>
        /// <param name="srcBitmap">Source RGBBitmap</param>
        /// <returns>Normalized Bitmap</returns>
        unsafe public System.Drawing.Bitmap Normalize(System.Drawing.Bitmap srcBitmap)
        {
            // Percentile contrast stretch on integer luma with a cap on brightening. The histogram
            // gives the levels where the darkest and brightest 1% of pixels end; a 256-entry table
            // stretches that span to 0..254, sends darker levels to 0 and brighter to 255, is
            // capped by gWhiteCorrectionFactor, and then replaces each pixel's luma in an integer
            // YUV round trip.
            int[] histogram = new int[256];
            int[] grayScalePixels = new int[256];
            int gray;
            int _min;
            int _max;
            int totalPixelCount;
            int upperBounds;
            int lowerBounds;
            int pixelCnt;

            RGBStruct pixel;
            byte* ptr1 = null;
            BitmapPlusRGB srcBitmapPlus1 = new BitmapPlusRGB(srcBitmap);
            srcBitmapPlus1.Lock(ImageLockMode.ReadWrite);
            // First pass bins the same integer luma as MakeHistogram's YChan, so only bins 0..249
            // fill.
            for (pixelCnt = 0; pixelCnt < srcBitmapPlus1.Height; pixelCnt++)
            {
                ptr1 = (byte*)srcBitmapPlus1.p_Y_Ptr(pixelCnt);
                for (gray = 0; gray < srcBitmapPlus1.Width; gray++)
                {
                    pixel.b = *ptr1++;
                    pixel.g = *ptr1++;
                    pixel.r = *ptr1++;
                    int temp = (pixel.r * 299 + pixel.g * 587 + pixel.b * 114) >> 10;
                    histogram[temp]++;
                }
            }

            // The 1% threshold is truncated to an int: 10,000 pixels give 100, and an image of
            // under 100 pixels gives 0, so the first non-empty bin already exceeds it.
            totalPixelCount = srcBitmap.Width * srcBitmap.Height;
            totalPixelCount = (int)(totalPixelCount / 100.0f);
            upperBounds = 0;
            // find the bounds in the histogram
            for (_min = 0; _min < 255; _min++)
            {
                // _min ends at the first level where the count from the dark end exceeds the
                // threshold, or at 255 if it never does.
                upperBounds += histogram[_min];
                if (upperBounds > totalPixelCount)
                    break;
            }

            upperBounds = 0;
            // _max mirrors this from the bright end and ends at 0 if the threshold is never
            // passed.
            for (_max = 255; _max != 0; _max--)
            {
                upperBounds += histogram[_max];
                if (upperBounds > totalPixelCount)
                    break;
            }


            // With both ends at one level there is no span to stretch, so the source bitmap object
            // itself is returned after unlocking, not a copy; every other path returns a new
            // bitmap.
            if (_min == _max)
            {
                srcBitmapPlus1.UnLock();
                return srcBitmap;
            }
            lowerBounds = 0;
            // Levels inside [_min, _max] map linearly onto 0..254. Example _min 20, _max 150:
            // level 100 maps to 254·80/130 = 156.3 → 156, levels below 20 become 0 and levels
            // above 150 become 255.
            for (lowerBounds = 0; lowerBounds <= 255; lowerBounds++)
            {
                if (lowerBounds < _min)
                    grayScalePixels[lowerBounds] = 0;
                else
                {
                    if (lowerBounds > _max)
                        grayScalePixels[lowerBounds] = 255;
                    else
                        grayScalePixels[lowerBounds] = (int)((254 * (lowerBounds - _min)) / (float)(_max - _min));
                }
            }
            lowerBounds = 0;
            // Caps brightening at level / factor and leaves darkening untouched. With factor 10
            // and the table above: level 100 would rise 56, more than 10, so it is reset to 110;
            // level 200 mapped to 255 is reset to 220; level 30 mapped to 19 is darker and kept.
            for (lowerBounds = 0; lowerBounds <= 255; lowerBounds++)
            {
                if (grayScalePixels[lowerBounds] - lowerBounds > lowerBounds / (float)gWhiteCorrectionFactor)
                    // little bit of white so the skin tone isnt too dull
                    grayScalePixels[lowerBounds] = lowerBounds + (int)((float)lowerBounds / gWhiteCorrectionFactor);
            }

            // The destination copies the source's size and pixel format; the source stays locked
            // from the first pass through this one.
            Bitmap dstBitmap = new Bitmap(srcBitmapPlus1.Width, srcBitmapPlus1.Height, srcBitmap.PixelFormat);
            BitmapPlusRGB dstBitmapPlus = new BitmapPlusRGB(dstBitmap);
            dstBitmapPlus.Lock(ImageLockMode.ReadWrite);
            byte* ptr2 = null;

            for (pixelCnt = 0; pixelCnt < srcBitmapPlus1.Height; pixelCnt++)
            {
                ptr2 = (byte*)dstBitmapPlus.p_Y_Ptr(pixelCnt);
                ptr1 = (byte*)srcBitmapPlus1.p_Y_Ptr(pixelCnt);
                for (gray = 0; gray < dstBitmapPlus.Width; gray++)
                {
                    pixel.r = *ptr1++;
                    pixel.g = *ptr1++;
                    pixel.b = *ptr1++;
                    // The pixel loop converts to Y, U and V with integer coefficients scaled by
                    // 1024 (each product shifted right by 10), looks Y up in the table, and
                    // converts back the same way; these luma weights also sum to 1000, so the
                    // table index stays within 0..249.
                    int y = (pixel.r * 114 + pixel.g * 587 + pixel.b * 299) >> 10;
                    int u = (((pixel.r - y) * 565) >> 10) + 128;
                    int v = (((pixel.b - y) * 713) >> 10) + 128;
                    // The table value replaces Y, and U and V are re-centred on zero before the
                    // inverse step.
                    y = (byte)grayScalePixels[y];
                    u = u - 128;
                    v = v - 128;
                    int r = y + ((1403 * v) >> 10);
                    int g = y - ((344 * u) >> 10) - ((714 * v) >> 10);
                    int b = y + ((1770 * u) >> 10);
                    // Clamping keeps each channel within a byte before the writes below.
                    r = (int)Math.Min((double)0xFF, Math.Max((int)0, r));
                    g = (int)Math.Min((double)0xFF, Math.Max((int)0, g));
                    b = (int)Math.Min((double)0xFF, Math.Max((int)0, b));
                    *ptr2++ = (byte)(b);
                    *ptr2++ = (byte)(g);
                    *ptr2++ = (byte)(r);

                }
            }
            srcBitmapPlus1.UnLock();
            dstBitmapPlus.UnLock();
            return dstBitmapPlus.Bitmap;
        }

        /// <summary>
        /// Implements Normalization using the HSL model. Fairly robust
        /// </summary>
        /// <param name="srcBitmap"></param>
        /// <returns></returns>
        unsafe public System.Drawing.Bitmap NormalizeHSL(System.Drawing.Bitmap srcBitmap)
        {
            // Same percentile stretch and brightening cap as Normalize, but on HSL lightness: each
            // pixel is binned by its lightness, remapped through the table, and rebuilt with
            // pixel_HslToRgb from its original hue and saturation. Unlike the integer luma,
            // lightness times 255 reaches 255 for white, so all 256 bins can fill.
            int[] histogram = new int[256];
            int[] grayScalePixels = new int[256];
            int gray;
            int _min;
            int _max;
            int totalPixelCount;
            int upperBounds;
            int lowerBounds;
            int pixelCnt;
            

            RGBStruct tmpPixel;
            HSLStruct pixel;
            byte* ptr1 = null;
            BitmapPlusRGB srcBitmapPlus1 = new BitmapPlusRGB(srcBitmap);
            srcBitmapPlus1.Lock(ImageLockMode.ReadWrite);
            for (pixelCnt = 0; pixelCnt < srcBitmapPlus1.Height; pixelCnt++)
            {
                ptr1 = (byte*)srcBitmapPlus1.p_Y_Ptr(pixelCnt);
                for (gray = 0; gray < srcBitmapPlus1.Width; gray++)
                {
                    tmpPixel.b = *ptr1++;
                    tmpPixel.g = *ptr1++;
                    tmpPixel.r = *ptr1++;
                    pixel = pixel_RgbToHsl(tmpPixel.r, tmpPixel.g, tmpPixel.b);

                    // The bin is lightness scaled back to 0..255 and truncated; white fills bin
                    // 255 and black bin 0.
                    int pixelval = (int)(pixel.l * 255);
                    histogram[pixelval]++;
                }
            }

            // From here to the table build the steps match Normalize: thresholds of 1% from each
            // end, early return of the source when they meet, a linear stretch to 0..254, then the
            // brightening cap.
            totalPixelCount = srcBitmap.Width * srcBitmap.Height;
            totalPixelCount = (int)(totalPixelCount / 100.0f);
            upperBounds = 0;
            // find the bounds in the histogram
            for (_min = 0; _min < 255; _min++)
            {
                upperBounds += histogram[_min];
                if (upperBounds > totalPixelCount)
                    break;
            }

            upperBounds = 0;
            for (_max = 255; _max != 0; _max--)
            {
                upperBounds += histogram[_max];
                if (upperBounds > totalPixelCount)
                    break;
            }


            if (_min == _max)
            {
                srcBitmapPlus1.UnLock();
                return srcBitmap;
            }
            lowerBounds = 0;
            for (lowerBounds = 0; lowerBounds <= 255; lowerBounds++)
            {
                if (lowerBounds < _min)
                    grayScalePixels[lowerBounds] = 0;
                else
                {
                    if (lowerBounds > _max)
                        grayScalePixels[lowerBounds] = 255;
                    else
                        grayScalePixels[lowerBounds] = (int)((254 * (lowerBounds - _min)) / (float)(_max - _min));
                }
            }
            lowerBounds = 0;
            for (lowerBounds = 0; lowerBounds <= 255; lowerBounds++)
            {
                if (grayScalePixels[lowerBounds] - lowerBounds > lowerBounds / (float)gWhiteCorrectionFactor)
                    // little bit of white so the skin tone isnt too dull
                    grayScalePixels[lowerBounds] = lowerBounds + (int)((float)lowerBounds / gWhiteCorrectionFactor);
            }

            Bitmap dstBitmap = new Bitmap(srcBitmapPlus1.Width, srcBitmapPlus1.Height, srcBitmap.PixelFormat);
            BitmapPlusRGB dstBitmapPlus = new BitmapPlusRGB(dstBitmap);
            dstBitmapPlus.Lock(ImageLockMode.ReadWrite);
            byte* ptr2 = null;

            for (pixelCnt = 0; pixelCnt < srcBitmapPlus1.Height; pixelCnt++)
            {
                ptr2 = (byte*)dstBitmapPlus.p_Y_Ptr(pixelCnt);
                ptr1 = (byte*)srcBitmapPlus1.p_Y_Ptr(pixelCnt);
                for (gray = 0; gray < dstBitmapPlus.Width; gray++)
                {
                    tmpPixel.b = *ptr1++;
                    tmpPixel.g = *ptr1++;
                    tmpPixel.r = *ptr1++;
                    pixel=pixel_RgbToHsl(tmpPixel.r,tmpPixel.g,tmpPixel.b);
                    // The lightness is binned exactly as in the first pass, so each pixel reads
                    // the table entry built from its own bin; the table's 0..255 result is divided
                    // back to a 0..1 lightness.
                    int nLum = (int)(pixel.l*255d);
                    double dLum = (double)grayScalePixels[nLum]/255d;
                    // pixel_HslToRgb builds its channels as bytes, so the results are already
                    // within 0..255 and need no clamp.
                    tmpPixel=pixel_HslToRgb(pixel.h,pixel.s,dLum);
                    *ptr2++=(byte)tmpPixel.b;
                    *ptr2++=(byte)tmpPixel.g;
                    *ptr2++=(byte)tmpPixel.r;

                }
            }
            srcBitmapPlus1.UnLock();
            dstBitmapPlus.UnLock();
            return dstBitmapPlus.Bitmap;

        }

        /// <summary>
        /// Adjusts the saturation amt via the HSL model.
        /// </summary>
        /// <param name="srcBitmap">Source Bitmap</param>
        /// <param name="adjAmt">value between [-100,100]</param>
        /// <returns>New Bitmap with Adjusted Saturation</returns>
        unsafe public System.Drawing.Bitmap AdjSaturation(System.Drawing.Bitmap srcBitmap,int adjAmt)
        {
            // Adds adjAmt / 100 to each pixel's HSL saturation, clamps it to [0, 1], and rebuilds
            // the pixel with its own hue and lightness. Example s 0.4 with adjAmt 30 gives 0.7;
            // with adjAmt −60 it clamps to 0, a gray of the same lightness. adjAmt 100 or more
            // sets every saturation to 1, and −100 or less sets it to 0.
            RGBStruct tmpPixel;
            HSLStruct pixel;
            byte* ptr1 = null;
            BitmapPlusRGB srcBitmapPlus1 = new BitmapPlusRGB(srcBitmap);
            srcBitmapPlus1.Lock(ImageLockMode.ReadWrite);

            Bitmap dstBitmap = new Bitmap(srcBitmapPlus1.Width, srcBitmapPlus1.Height, srcBitmap.PixelFormat);
            BitmapPlusRGB dstBitmapPlus = new BitmapPlusRGB(dstBitmap);
            dstBitmapPlus.Lock(ImageLockMode.ReadWrite);
            byte* ptr2 = null;
            for (int y = 0; y < srcBitmapPlus1.Height; ++y)
            {
                ptr1 = srcBitmapPlus1.p_Y_Ptr(y);
                ptr2 = dstBitmapPlus.p_Y_Ptr(y);
                for (int x = 0; x < srcBitmapPlus1.Width; ++x)
                {
                    tmpPixel.b = *ptr1++;
                    tmpPixel.g = *ptr1++;
                    tmpPixel.r = *ptr1++;
                    pixel = this.pixel_RgbToHsl(tmpPixel.r, tmpPixel.g, tmpPixel.b);
                    float dAdjVal = (float)adjAmt/100f;
                    float newSat = pixel.s+dAdjVal;
                    if (newSat > 1)
                    {
                        newSat = 1;
                    }
                    else
                    {
                        if (newSat < 0)
                        {
                            newSat = 0;
                        }
                    }
                    pixel.s = newSat;

                    // The rebuild truncates in pixel_HslToRgb, so channels can land one level
                    // below the exact value even when adjAmt is 0.
                    tmpPixel = this.pixel_HslToRgb((double)pixel.h, (double)pixel.s, (double)pixel.l);
                    *ptr2++ = (byte)tmpPixel.b;
                    *ptr2++ = (byte)tmpPixel.g;
                    *ptr2++ = (byte)tmpPixel.r;
                }
            }

            srcBitmapPlus1.UnLock();
            dstBitmapPlus.UnLock();
            return dstBitmapPlus.Bitmap;
        }

        /// <summary>
        /// Functionally similar to the Brightness calls seen for changing image brightness in photoshop
        /// they use a -1,1 and 0,255 (setting) for graphics art
        /// The goal is to add a relative set value using -255-255 (default,0) that is added to each
        /// channel.  Support two directions, positive and negative.
        /// </summary>
        /// <param name="srcBitmap"></param>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        unsafe public System.Drawing.Bitmap AdjRGB(System.Drawing.Bitmap srcBitmap, int r, int g, int b)
        {
            // Adds a fixed offset to each channel of every pixel and clamps to 0..255 in a new
            // bitmap. The first byte of each pixel, blue in the order the other methods read, gets
            // b, the second g and the third r; the locals inpRed and inpBlue hold the first and
            // third bytes. Example byte 250 with offset 20 gives 255; byte 10 with offset −30
            // gives 0.
            byte* ptr1 = null;
            BitmapPlusRGB srcBitmapPlus1 = new BitmapPlusRGB(srcBitmap);
            srcBitmapPlus1.Lock(ImageLockMode.ReadWrite);

            Bitmap dstBitmap = new Bitmap(srcBitmapPlus1.Width, srcBitmapPlus1.Height, srcBitmap.PixelFormat);
            BitmapPlusRGB dstBitmapPlus = new BitmapPlusRGB(dstBitmap);
            dstBitmapPlus.Lock(ImageLockMode.ReadWrite);
            byte* ptr2 = null;
            int inpRed;
            int inpGreen;
            int inpBlue;
            for (int y = 0; y < srcBitmapPlus1.Height; ++y)
            {
                ptr1 = srcBitmapPlus1.p_Y_Ptr(y);
                ptr2 = dstBitmapPlus.p_Y_Ptr(y);
                for (int x = 0; x < srcBitmapPlus1.Width; ++x)
                {

                    // Summing in an int lets the two tests below clamp at both ends before the
                    // byte cast.
                    inpRed = b;
                    inpRed+=*ptr1++;
                    if (inpRed > 255)
                    {
                        inpRed = 255;
                    }
                    if (inpRed < 0)
                    {
                        inpRed = 0;
                    }
                    inpGreen = g;
                    inpGreen += *ptr1++;
                    if (inpGreen > 255)
                    {
                        inpGreen = 255;
                    }
                    if (inpGreen < 0)
                    {
                        inpGreen = 0;
                    }

                    inpBlue = r;
                    inpBlue += *ptr1++;
                    if (inpBlue > 255)
                    {
                        inpBlue = 255;
                    }
                    if (inpBlue < 0)
                    {
                        inpBlue = 0;
                    }
                    *ptr2++ = (byte)inpRed;
                    *ptr2++ = (byte)inpGreen;
                    *ptr2++ = (byte)inpBlue;
                }
            }

            srcBitmapPlus1.UnLock();
            dstBitmapPlus.UnLock();

            return dstBitmapPlus.Bitmap;

        }
        #endregion

        #region Restore Lumina

        /// <summary>
        /// Restores the brightness of an image toward the lumina table stored by
        /// StoreLuminaTable().
        /// 
        /// Works on the Y Channel of the YUV Colorspace: each brightness layer of the
        /// stored table is shifted by the difference between the layer averages of the
        /// stored image and the incoming image.
        /// </summary>
        /// <param name="srcBitmap">Source RGB Bitmap (Returns normal image if it doesnt match size specified in StoreLumina()</param>
        /// <returns>Lumina Normalized Bitmap</returns>
        unsafe public System.Drawing.Bitmap RestoreLumina(System.Drawing.Bitmap srcBitmap)
        {
            // Only the pixel count is compared with the stored map, so an image with width and
            // height swapped also passes; a mismatch returns the source object itself. The map is
            // null until StoreLuminaTable runs and reading its Length then throws, so
            // StoreLuminaTable must be called first on this instance.
            if ((srcBitmap.Width * srcBitmap.Height) != gImageBrightnessMapArr.Length)
                return srcBitmap;

            // The incoming image's averages use the stored table type and boundaries, so both
            // sides of each difference cover the same Y range.
            int[] histogram = MakeHistogram(srcBitmap, HistogramChannel.YChan);
            AveBrightnessRanges target;
            // calculate the target ranges
            if (gImgBrightRangeAverages.tType == LTableType.HighDetailTable)
            {
                target = this.CalculateLuminaRangeAverages(histogram, gDetailedBrightPts);
            }
            else
            {
                target = this.CalculateLuminaRangeAverages(histogram, gSimpleBrightPts);
            }
            double lowOffset = 0, midOffset = 0, highOffset = 0;
            double midRange2Offset = 0, midRange3Offset = 0, hi1Offset = 0, vHighOffset=0;

            // calculate the offsets
            if (gImgBrightRangeAverages.tType == LTableType.Simple3Way)
            {
                // The simple table sets only the first three offsets; the other four stay 0 and go
                // unused, since a simple map holds only codes 0, 1 and 2.
                lowOffset = LayerOffset(target.aveLowLumina, gImgBrightRangeAverages.aveLowLumina);
                midOffset = LayerOffset(target.aveMidLumina, gImgBrightRangeAverages.aveMidLumina);
                highOffset = LayerOffset(target.aveHiLumina, gImgBrightRangeAverages.aveHiLumina);
            }
            else
            {
                // Offset k pairs with layer code k: code 0 takes the lowest average, code 1 the
                // next, up to code 6 with the highest.
                lowOffset = LayerOffset(target.aveVLowLumina, gImgBrightRangeAverages.aveVLowLumina);
                midOffset = LayerOffset(target.aveLow2Lumina, gImgBrightRangeAverages.aveLow2Lumina);
                highOffset = LayerOffset(target.aveMid1Lumina, gImgBrightRangeAverages.aveMid1Lumina);
                midRange2Offset=LayerOffset(target.aveMid2Lumina, gImgBrightRangeAverages.aveMid2Lumina);
                midRange3Offset=LayerOffset(target.aveMid3Lumina, gImgBrightRangeAverages.aveMid3Lumina);
                hi1Offset=LayerOffset(target.aveHi1Lumina, gImgBrightRangeAverages.aveHi1Lumina);
                vHighOffset=LayerOffset(target.aveVHiLumina, gImgBrightRangeAverages.aveVHiLumina);
            }

            // reverse the offset direction
            int m0 = (int)Math.Round(lowOffset, MidpointRounding.AwayFromZero);
            // Rounding is half away from zero, so an offset of −2.5 becomes −3.
            int m1 = (int)Math.Round(midOffset, MidpointRounding.AwayFromZero);
            int m2 = (int)Math.Round(highOffset, MidpointRounding.AwayFromZero);
            int m3 = (int)Math.Round(midRange2Offset, MidpointRounding.AwayFromZero);
            int m4 = (int)Math.Round(midRange3Offset, MidpointRounding.AwayFromZero);
            int m5 = (int)Math.Round(hi1Offset, MidpointRounding.AwayFromZero);
            int m6 = (int)Math.Round(vHighOffset, MidpointRounding.AwayFromZero);
            

            // Negating turns incoming minus stored into stored minus incoming, so adding it moves
            // the incoming layer toward the stored one. Example: stored layer average 121 and
            // incoming 101 give an offset of −20, m becomes 20, and each pixel of that layer gains
            // 20 levels of Y; the plus-one weighting cancels in the difference.
            m0 = -m0;
            m1 = -m1;
            m2 = -m2;
            m3=-m3;
            m4=-m4;
            m5=-m5;
            m6=-m6;
            
            
            byte* src = null;

            YUVStruct tmpPixel;

            BitmapPlusRGB srcBitmapPlus1 = new BitmapPlusRGB(srcBitmap);
            // The source is locked read-only here, unlike in the other methods.
            srcBitmapPlus1.Lock(ImageLockMode.ReadOnly);

            Bitmap dstBitmap = new Bitmap(srcBitmapPlus1.Width, srcBitmapPlus1.Height,srcBitmap.PixelFormat);
            BitmapPlusRGB dstBitmapPlus = new BitmapPlusRGB(dstBitmap);
            dstBitmapPlus.Lock(ImageLockMode.ReadWrite);
            byte* dst = null;
            // interPre walks the stored map in the same row-major order StoreLuminaTable wrote it,
            // one step per pixel.
            int interPre = 0;
            for (int y = 0; y < srcBitmapPlus1.Height; y++)
            {
                dst = dstBitmapPlus.p_Y_Ptr(y);
                src = srcBitmapPlus1.p_Y_Ptr(y);
                for (int x = 0; x < srcBitmapPlus1.Width; x++)
                {
                    int b = *src++;
                    int g = *src++;
                    int r = *src++;
                    tmpPixel = this.pixel_RgbToYuv(r, g, b);

                    // A code matching none of the branches leaves Y unchanged.
                    if (gImageBrightnessMapArr[interPre] == (int)LuminaLayerCode.LowRange0)
                    {
                        tmpPixel.Y += m0;
                    }
                    else
                    {
                        if (gImageBrightnessMapArr[interPre] == (int)LuminaLayerCode.LowRange2)
                        {
                            tmpPixel.Y += m1;
                        }
                        else if (gImageBrightnessMapArr[interPre] == (int)LuminaLayerCode.MidRange0)
                        {
                            tmpPixel.Y += m2;
                        }
                        else if (gImageBrightnessMapArr[interPre] == (int)LuminaLayerCode.MidRange1)
                        {
                            tmpPixel.Y += m3;
                        }
                        else if (gImageBrightnessMapArr[interPre] == (int)LuminaLayerCode.MidRange2)
                        {
                            tmpPixel.Y += m4;
                        }
                        else if (gImageBrightnessMapArr[interPre] == (int)LuminaLayerCode.MidRange3)
                        {
                            tmpPixel.Y += m5;
                        }
                        else if (gImageBrightnessMapArr[interPre] == (int)LuminaLayerCode.HighRange0)
                        {
                            tmpPixel.Y += m6;
                        }
                    }
                    // Y may now lie outside 0..255; pixel_YuvToRgb clamps each channel, so large
                    // offsets saturate rather than wrap.
                    RGBStruct result = pixel_YuvToRgb(tmpPixel.Y, tmpPixel.U, tmpPixel.V);
                    *dst++ = (byte)result.b;
                    *dst++ = (byte)result.g;
                    *dst++ = (byte)result.r;
                    interPre++;
                }
            }

            srcBitmapPlus1.UnLock();
            dstBitmapPlus.UnLock();
            return dstBitmapPlus.Bitmap;
        }
        #endregion 


        #region Restore Lumina Support Functions

        /// <summary>
        /// The offset of one layer, target minus stored. A layer that is empty in either image
        /// averages 0 (the bins are weighted by Y + 1), and so gives no offset.
        /// </summary>
        private double LayerOffset(double targetAverage, double storedAverage)
        {
            // Exact zero is the only empty marker, because a non-empty layer averages at least 1
            // under the plus-one weighting.
            if (targetAverage == 0 || storedAverage == 0)
                return 0;
            return targetAverage - storedAverage;
        }

        /// <summary>
        /// Use to set the brightness ranges
        /// for each layer.
        /// </summary>
        public void CalculateLuminaRangePoints(LTableType tType)
        {
            // Only the detailed table gets boundaries here; for Simple3Way nothing is changed and
            // gSimpleBrightPts keeps its current value. Every HighDetailTable call writes the same
            // six constants.
            if (tType == LTableType.HighDetailTable)
            {
                gDetailedBrightPts = new ImageBrightRangePointDetailed();
                gDetailedBrightPts.low2 = 19;
                gDetailedBrightPts.mid1 = 38;
                gDetailedBrightPts.mid2 = 98;
                gDetailedBrightPts.mid3 = 157;
                gDetailedBrightPts.hi1 = 217;
                gDetailedBrightPts.vHigh = 236;
            }
        }

        /// <summary>
        /// Generates the new luminalookup array based on how the
        /// image is composed of its lumina. Assigns every pixel to a brightness
        /// layer of the chosen table and stores the layer averages.
        /// </summary>
        /// <param name="img">Image to Store Lumina for</param>
        unsafe public void StoreLuminaTable(System.Drawing.Bitmap img, LTableType tType)
        {
            // Records a reference image for RestoreLumina: boundaries are set, each pixel's
            // rounded Y from pixel_RgbToYuv is classified into a layer code in row-major order,
            // and the Y histogram yields the stored layer averages. Each call replaces the earlier
            // map and averages, and the new map length fixes the pixel count RestoreLumina
            // accepts.
            CalculateLuminaRangePoints(tType);
            int[] histogram = this.MakeHistogram(img, HistogramChannel.YChan);
            int pixelY;
            byte* ptr1 = null;
            YUVStruct tmpPixel;
            BitmapPlusRGB srcBitmapPlus1 = new BitmapPlusRGB(img);
            srcBitmapPlus1.Lock(ImageLockMode.ReadWrite);
            // One entry per pixel; any earlier map is dropped.
            gImageBrightnessMapArr = new int[img.Height * img.Width];
            int conc = 0;
            for (int b_cnt = 0; b_cnt < img.Height; b_cnt++)
            {
                ptr1 = srcBitmapPlus1.p_Y_Ptr(b_cnt);
                for (int r_cnt = 0; r_cnt < img.Width; r_cnt++)
                {
                    int b = *ptr1++;
                    int g = *ptr1++;
                    int r = *ptr1++;
                    tmpPixel = this.pixel_RgbToYuv(r, g, b);
                   
                    pixelY = tmpPixel.Y;
                    if (tType == LTableType.Simple3Way)
                    {
                        // Simple layers: Y at or below mid is code 0, at or below hi code 1, above
                        // hi code 2.
                        if (pixelY <= gSimpleBrightPts.mid)
                            gImageBrightnessMapArr[conc] = (int)LuminaLayerCode.LowRange;
                        else
                        {
                            if (pixelY <= gSimpleBrightPts.hi)
                                gImageBrightnessMapArr[conc] = (int)LuminaLayerCode.MidRange;
                            else
                                gImageBrightnessMapArr[conc] = (int)LuminaLayerCode.HighRange;
                        }
                    }
                    else
                    {
                        // With the detailed boundaries 19, 38, 98, 157, 217 and 236: Y 19 is code
                        // 0, Y 20 code 1, Y 100 code 3 (MidRange1), and Y 240 code 6 (HighRange0).
                        if (pixelY <= gDetailedBrightPts.low2)
                            gImageBrightnessMapArr[conc] = (int)LuminaLayerCode.LowRange0;
                        else if (pixelY <= gDetailedBrightPts.mid1)
                            gImageBrightnessMapArr[conc] = (int)LuminaLayerCode.LowRange2;
                        else if (pixelY <= gDetailedBrightPts.mid2)
                            gImageBrightnessMapArr[conc] = (int)LuminaLayerCode.MidRange0;
                        else if (pixelY <= gDetailedBrightPts.mid3)
                            gImageBrightnessMapArr[conc] = (int)LuminaLayerCode.MidRange1;
                        else if (pixelY <= gDetailedBrightPts.hi1)
                            gImageBrightnessMapArr[conc] = (int)LuminaLayerCode.MidRange2;
                        else if (pixelY <= gDetailedBrightPts.vHigh)
                            gImageBrightnessMapArr[conc] = (int)LuminaLayerCode.MidRange3;
                        else
                            gImageBrightnessMapArr[conc] = (int)LuminaLayerCode.HighRange0;
                    }
                    conc++;
                }
            }
            // The averages carry the table type in tType, which RestoreLumina later checks to pick
            // the same table for the incoming image.
            if (tType == LTableType.HighDetailTable)
            {
                gImgBrightRangeAverages = this.CalculateLuminaRangeAverages(histogram, gDetailedBrightPts);
            }
            else
            {
                 gImgBrightRangeAverages = this.CalculateLuminaRangeAverages(histogram, gSimpleBrightPts);
            }
            srcBitmapPlus1.UnLock();

        }


        /// <summary>
        /// Calcuates the Ranges
        ///  
        /// </summary>
        /// <param name="histogram"></param>
        /// <returns></returns>
        public AveBrightnessRanges CalculateLuminaRangeAverages(int[] histogram, ImageBrightRangePointsSimple sTable)
        {
            
            // Splits a 256-entry histogram into three layers with the same inclusive bounds as
            // StoreLuminaTable and averages each as level plus one, weighted by bin counts.
            // Example: 3 pixels at level 10 and 1 at level 20, all in the low layer, give (3·11 +
            // 1·21) / 4 = 13.5.
            long valueHi = 0;
            long valueLo = 0;
            long valueMid = 0;
            int countHi = 0;
            int countLo = 0;
            int countMid = 0;
            AveBrightnessRanges res = new AveBrightnessRanges();
            res.tType = LTableType.Simple3Way;
            for (int i = 0; i < 256; i++)
            {
                if (i <= sTable.mid)
                {
                    // The long cast keeps count times level from overflowing int on large images.
                    valueLo += (long)histogram[i] * (i + 1);
                    countLo += histogram[i];
                }
                else
                {
                    if (i <= sTable.hi)
                    {
                        valueMid += (long)histogram[i] * (i + 1);
                        countMid += histogram[i];
                    }
                    else
                    {
                        valueHi += (long)histogram[i] * (i + 1);
                        countHi += histogram[i];
                    }
                }

            }
            // Each layer is averaged on its own; an empty layer averages 0, as in the detailed
            // table, and RestoreLumina gives it no offset.
            res.aveLowLumina = (double)valueLo / (double)Math.Max(countLo, 1);
            res.aveMidLumina = (double)valueMid / (double)Math.Max(countMid, 1);
            res.aveHiLumina = (double)valueHi / (double)Math.Max(countHi, 1);
            return res;
        }

        /// <summary>
        /// Calculates the average lumina value for each one of the segments in the 
        /// detailed lumina table
        /// </summary>
        /// <param name="histogram">Y Chanel Histogram from the Calculated Image</param>
        /// <param name="sTable"></param>
        /// <returns>The average image</returns>
        public AveBrightnessRanges CalculateLuminaRangeAverages(int[] histogram, ImageBrightRangePointDetailed sTable)
        {
            // The same weighted averaging over seven layers, with each boundary exclusive: a level
            // equal to low2 (19) goes to the second layer and 18 to the first. The results fill
            // the seven detailed fields from aveVLowLumina, the lowest layer, to aveVHiLumina, the
            // highest.
            long valueVHi = 0, valueHi = 0, valueM3=0, valueM2=0, valueM1=0, valueM0=0, valueLo = 0;
            int countVHi = 0, countHi = 0, countM3 = 0, countM2 = 0, countM1 = 0, countM0 = 0,countLo = 0;
            AveBrightnessRanges res = new AveBrightnessRanges();
            res.tType = LTableType.HighDetailTable;
            for (int i = 0; i < 256; i++)
            {
                if (i < sTable.low2)
                {
                    valueLo += (long)histogram[i] * (i + 1);
                    countLo += histogram[i];
                }
                else
                {
                    if (i < sTable.mid1)
                    {
                        valueM0 += (long)histogram[i] * (i + 1);
                        countM0 += histogram[i];
                    }
                    else
                    {
                        if (i < sTable.mid2)
                        {
                            valueM1 += (long)histogram[i] * (i + 1);
                            countM1 += histogram[i];
                        }
                        else
                        {
                            if (i < sTable.mid3)
                            {
                                valueM2 += (long)histogram[i] * (i + 1);
                                countM2 += histogram[i];
                            }
                            else
                            {
                                if (i < sTable.hi1)
                                {
                                    valueM3 += (long)histogram[i] * (i + 1);
                                    countM3 += histogram[i];
                                }
                                else
                                {
                                    if (i < sTable.vHigh)
                                        {
                                        valueHi += (long)histogram[i] * (i + 1);
                                        countHi += histogram[i];
                                    }
                                    else
                                    {
                                        valueVHi += (long)histogram[i] * (i + 1);
                                        countVHi += histogram[i];
                                    }
                                }
                            }
                        }
                    }
                }

            }
            // bounding
            countLo = Math.Max(countLo, 1);
            // Raising empty counts to 1 keeps the divisions finite; an empty layer's sum is 0, so
            // its average is 0, the marker LayerOffset treats as empty.
            countM0 = Math.Max(countM0, 1);
            countM1 = Math.Max(countM1, 1);
            countM2 = Math.Max(countM2, 1);
            countM3 = Math.Max(countM3, 1);
            countHi = Math.Max(countHi, 1);
            countVHi = Math.Max(countVHi, 1);
            //begin calculation
            res.aveVLowLumina = (double)valueLo / (double)countLo;
            res.aveLow2Lumina = (double)valueM0 / (double)countM0;
            res.aveMid1Lumina = (double)valueM1 / (double)countM1;
            res.aveMid2Lumina = (double)valueM2 / (double)countM2;
            res.aveMid3Lumina = (double)valueM3 / (double)countM3;
            res.aveHi1Lumina = (double)valueHi / (double)countHi;
            res.aveVHiLumina = (double)valueVHi / (double)countVHi;
            return res;
            }
        #endregion

    }
}
