/*
 * Convolves an 8-bit grayscale buffer with a square kernel and writes the result to a new buffer
 * of the same size. Each ProcessScanLine call finishes one image row and resumes from the shared
 * ProcessState counters "X" and "Y". The kernel weights are copied into a local array, and the
 * divisor and radius are cached, both at construction and whenever Kernel is set. Each output
 * pixel is clamped to 0..255; when thresholding is on, UseOriginalPixel may replace it with the
 * source pixel or pull it toward the source pixel. FinishedArr returns the result only after the
 * state reports the whole image done, while previewArr copies single finished rows.
 */
using System;
using System.Drawing;

namespace MyLibrary
{
    public class KernalApplicator8BitGray : ImageScanner
    {
        /// <summary>
        /// Source pixels, one byte each, row-major with no padding, so pixel (x, y) is at y * Width
        /// + x.
        /// </summary>
        private Byte[] GrayScaleIn;
        /// <summary>
        /// Result buffer, sized Width * Height in the constructor and filled in place by
        /// ProcessScanLine.
        /// </summary>
        private Byte[] GrayScaleOut;
        private Size bitmapBase_dim;
        /// <summary>
        /// When true, ProcessScanLine convolves every other column and fills the column between
        /// with the average of its two neighbours.
        /// </summary>
        private Boolean _applyOptimize = false;
        private Boolean _applyThreshold = false;
        private Boolean _thresholdPositive = true;
        /// <summary>
        /// Allowed difference between the convolved and source pixel used by UseOriginalPixel; its
        /// meaning depends on the positive or negative mode.
        /// </summary>
        private int _threshold = 5;
        /// <summary>
        /// Starts true so each clamped value is stored directly; ApplyThreshold switches it off to
        /// send pixels through UseOriginalPixel.
        /// </summary>
        private Boolean _useSimpleLogic = true;

        private KernelBase kernel;
        private int kDiv, kSize, kRadius;
        /// <summary>
        /// Running weighted sum for the current pixel; sums add onto it, so it must start at zero,
        /// and ProcessScanLine zeroes it after each pixel.
        /// </summary>
        private int grayPixel;

        private int[,] k;

        public KernalApplicator8BitGray(Byte[] grayScaleArr, Size bitmapOriginalSize,
                                        KernelBase kernel,       
                                        ProcessState state) : base(state)
        {
            GrayScaleIn = grayScaleArr;
            bitmapBase_dim = bitmapOriginalSize;
            GrayScaleOut = new Byte[bitmapBase_dim.Width * bitmapBase_dim.Height];

            this.kernel = kernel;
            this.MakeLocalKernel();
            // A zero factor is replaced by 1 so the interior division in ProcessScanLine never
            // divides by zero.
            kDiv = kernel.RenormFactor;
            if (kDiv == 0)
                kDiv = 1;
            kSize = kernel.Size;
            // Radius is half the size rounded down; a 5x5 kernel gives 2, so the window spans
            // x-2..x+2.
            kRadius = kSize >> 1;
        }
        public override float calcProgress()
        {
            // Fraction of rows finished; a Y counter of 50 with height 200 gives 0.25.
            int localY = state.DataCounts.Counters["Y"];
            float calc = (float)localY / (float)bitmapBase_dim.Height;

            return calc;
        }
        public override void Abort()
        {

        }
        public Byte[] FinishedArr
        {
            get
            {
                // Null until the shared state says every row is done, so this property never
                // exposes a half-filled buffer.
                Byte[] retArr = null;
                if (state == null)
                    return retArr;
                if (state.ProcessComplete == false || GrayScaleOut == null)
                    return retArr;

                return GrayScaleOut;
            }
        }
        public KernelBase Kernel
        {
            get
            {
                return kernel;
            }
            set
            {
                // Rebuilds the local weight copy, divisor and radius exactly as the constructor
                // does, so all three stay consistent with the new kernel.
                kernel = value;
                this.MakeLocalKernel();
                kDiv = kernel.RenormFactor;
                if (kDiv == 0)
                    kDiv = 1;
                kSize = kernel.Size;
                kRadius = kSize >> 1;
            }
        }
        private void MakeLocalKernel()
        {
            int kS = kernel.Size;
            k = new int[kS, kS];
            for (int I = 0; I < kS; I++)
            {
                for (int J = 0; J < kS; J++)
                {
                    k[I, J] = kernel.Kernel[I, J];
                }
            }
        }
        public Boolean ApplyOptimization
        {
            get
            {
                return _applyOptimize;
            }
            set
            {
                _applyOptimize = value;
            }
        }
        public Boolean ApplyThreshold
        {
            get
            {
                return _applyThreshold;
            }
            set
            {
                // Turning thresholding on sends every pixel through UseOriginalPixel; turning it
                // off leaves that route in use, and UseOriginalPixel then returns false, so the
                // convolved value is written.
                _applyThreshold = value;
                if (_applyThreshold == true)
                    _useSimpleLogic = false;
            }
        }
        public Boolean ThresholdNegative
        {
            get
            {
                return _thresholdPositive;
            }
            set
            {
                // Stored inverted: setting true here selects the negative mode tested in
                // UseOriginalPixel.
                _thresholdPositive = !value;
            }
        }
        public int ThresholdValue
        {
            get
            {
                return _threshold;
            }
            set
            {
                _threshold = value;
            }
        }
        public virtual Byte[] previewArr(int Y)
        {
            // A one-byte array means nothing is available yet; it is returned while the buffer is
            // empty, there is no state, or no row has been finished.
            Byte[] retArr = new Byte[1];
            if (GrayScaleOut.Length == 0)
                return retArr;
            if (state == null)
                return retArr;
            if (state.DataCounts.Counters["Y"] == 0)
                return retArr;

            retArr = new Byte[bitmapBase_dim.Width];
            // Row Y starts at Y * Width; Y is not range-checked, so it must be below Height or the
            // copy indexes past the buffer.
            int pos = Y * bitmapBase_dim.Width;
            for (int i = pos; i < pos + bitmapBase_dim.Width; i++)
                retArr[i - pos] = GrayScaleOut[i];

            return retArr;
        }
        /// <summary>
        /// Returns true when the source pixel is written instead of the convolved one. In positive
        /// mode, a change of at most _threshold keeps the source and larger changes pass. In
        /// negative mode, smaller changes pass and larger ones are pulled back to exactly
        /// _threshold from the source. For example, source 100, convolved 80 and threshold 5 give
        /// diff 20, and 80 + 15 = 95. With thresholding off, it returns false.
        /// </summary>
        virtual protected internal Boolean UseOriginalPixel(ref int newGrayPixel, int originalPixel)
        {
            Boolean retVal = false;

            if (_applyThreshold)
            {
                int diff = 0;
                diff = Math.Abs((Byte)newGrayPixel - originalPixel);
                if ((_thresholdPositive
                            && (diff > _threshold)) ||
                            (!_thresholdPositive
                            && (diff < _threshold)))
                {
                    retVal = false;
                }
                else
                {
                    retVal = true;
                    if (!_thresholdPositive)
                    {
                        retVal = false;
                        int diff_2 = (newGrayPixel - originalPixel);
                        if (diff_2 < 0)
                            newGrayPixel += (diff - _threshold);
                        else
                            newGrayPixel -= diff - _threshold;
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Runs from the saved X counter to the end of row Y, then resets X and advances Y, so each
        /// call completes one row. The local y is not advanced inside the loop. Returns true once Y
        /// reaches Height.
        /// </summary>
        public override Boolean ProcessScanLine()
        {
            int x = state.DataCounts.Counters["X"];
            int y = state.DataCounts.Counters["Y"];
            int partialX, partialY;
            int partialYMax = 0;
            int partialXMax = 0;
            int t_arrPos;
            int t_kern = 0;

            while (x < bitmapBase_dim.Width)
            {
                // If any kernel cell would fall outside the image, this pixel takes the
                // bounds-checked path.
                if (((x - kRadius) < 0) || ((x + kRadius) >= bitmapBase_dim.Width) || ((y - kRadius) < 0) ||
                    ((y + kRadius) >= bitmapBase_dim.Height))
                {
                    //We are at the edges, only the part of the kernel over the image is used
                    int tot = 0;
                    partialYMax = y - kRadius;

                    // Off-image cells are skipped, and the sum is divided by the weights actually
                    // used; a 3x3 all-ones kernel at (0,0) covers 4 pixels and divides by 4.
                    for (partialY = 0; partialY < kSize; partialY++)
                    {
                        partialXMax = x - kRadius;

                        for (partialX = 0; partialX < kSize; partialX++)
                        {
                            if (partialYMax < bitmapBase_dim.Height && partialXMax < bitmapBase_dim.Width && partialXMax >= 0 && partialYMax >= 0)
                            {
                                t_kern = k[partialY, partialX];
                                t_arrPos = (partialYMax * bitmapBase_dim.Width) + partialXMax;

                                grayPixel += GrayScaleIn[t_arrPos] * t_kern;
                                tot += t_kern;
                            }
                            partialXMax++;
                        }
                        partialYMax++;
                    }
                    // With a zero weight total, the raw sum goes on to clamping unscaled.
                    if (tot != 0)
                        grayPixel /= tot;
                }
                else
                {
                    //We are not at the edge, can use faster algorithm
                    t_arrPos = ((y - kRadius) * bitmapBase_dim.Width) + (x - kRadius);
                    for (partialY = 0; partialY < kSize; partialY++)
                    {
                        for (partialX = 0; partialX < kSize; partialX++)
                        {
                            t_kern = k[partialY, partialX];
                            grayPixel += GrayScaleIn[t_arrPos++] * t_kern;
                        }
                        // After kSize pixels of one row, this jumps to the window's first column
                        // on the next row.
                        t_arrPos += bitmapBase_dim.Width - kSize;
                    }

                    // Interior pixels use the kernel's divisor rather than the summed weights used
                    // at the edges.
                    grayPixel /= kDiv;
                }
                // Clamping before the byte cast makes out-of-range sums saturate instead of
                // wrapping.
                if (grayPixel > 255)
                    grayPixel = 255;
                else if (grayPixel < 0)
                    grayPixel = 0;

                t_arrPos = (int)(y * bitmapBase_dim.Width + x);
                if (_useSimpleLogic)
                {
                    GrayScaleOut[t_arrPos] = (Byte)grayPixel;
                }
                else
                {
                    if (UseOriginalPixel(ref grayPixel, GrayScaleIn[t_arrPos]))
                        GrayScaleOut[t_arrPos] = GrayScaleIn[t_arrPos];
                    else
                        GrayScaleOut[t_arrPos] = (Byte)grayPixel;
                }
                // From x = 2 on, columns 2, 4, 6 and so on are convolved, and the column before
                // each is overwritten with the average of its neighbours. Column 1 is computed
                // first and then replaced at x = 2. With width 8, x goes from 6 to 8 and is set
                // back to 7, so the last column is convolved; the next step passes Width and ends
                // the row.
                if (_applyOptimize && (x > 1))
                {
                    int newPix = 0;

                    newPix = GrayScaleOut[t_arrPos - 2];
                    GrayScaleOut[t_arrPos - 1] = (Byte)(((float)GrayScaleOut[t_arrPos] + (float)newPix) / 2f);

                    x += 2;
                    // An even width would otherwise step past the last column.
                    if (x == bitmapBase_dim.Width)
                        x = bitmapBase_dim.Width - 1;
                }
                else
                {
                    x += 1;
                }

                // Clears the accumulator for the next pixel.
                grayPixel = 0;

                if (x >= bitmapBase_dim.Width)
                {
                    //Reset width ptr and increment over height                                
                    state.DataCounts.Counters["X"] = 0;
                    state.DataCounts.Counters["Y"] = state.DataCounts.Counters["Y"] + 1;
                }
            } //while

            // Rewritten on every call, so it becomes true only after the row that brings Y up to
            // Height.
            state.ProcessComplete = false;
            if (state.DataCounts.Counters["Y"] >= bitmapBase_dim.Height)
            {
                state.ProcessComplete = true;
            }

            return state.ProcessComplete;
        }
    }
}
