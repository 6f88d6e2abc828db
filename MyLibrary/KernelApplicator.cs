/*
 * Applies a square convolution kernel to a locked bitmap whose pixels the code steps through three
 * bytes at a time. It writes a new bitmap of the same size and format, one row per ProcessScanLine
 * call, and resumes from the shared counters "X" and "Y". Depending on UseAltCSpace, a pixel is
 * either three separate blue, green and red sums, or a convolved first byte plus two bytes copied
 * from the centre pixel. Clamped results are written directly, replaced by the source pixel when
 * UseOriginalPixel says so, or interpolated between neighbours when optimisation is on. Both
 * bitmaps are locked in the constructor and unlocked after the last row.
 */
using System;
using System.Drawing;


namespace MyLibrary
{
    public class KernelApplicator : ModelProcessor
    {
        private int dstHeight, dstWidth;
        /// <summary>
        /// Local copy of the kernel weights indexed [row, column]; QuickKernelApplicator reads it
        /// as well.
        /// </summary>
        protected int[,] k;
        private bool doGrayConvert = false;
        private KernelBase kernel;
        protected int kSize, kDiv;
        /// <summary>
        /// widthPadded is the source stride in bytes, and kBytesAcross is the span of one kernel
        /// row in bytes; their difference is the jump from the end of one window row to the start
        /// of the next.
        /// </summary>
        protected int widthPadded, kBytesAcross;
        protected int kRadius;

        public KernelApplicator(BitmapPlusRGB srcBitmapWraper, 
                                KernelBase kernel, 
                                ProcessState state) : base(srcBitmapWraper, state)
        {
            // The output bitmap takes the source's dimensions and pixel format, so the same x and
            // y offsets address matching bytes in both.
            rgbOut = new BitmapPlusRGB(new Bitmap(srcBitmapWraper.Width, srcBitmapWraper.Height, srcBitmapWraper.PixelFormat));
            srcHeight = rgbIn.Height;
            srcWidth = rgbIn.Width;
            dstHeight = srcHeight;
            dstWidth = srcWidth;
            nBytes = rgbIn.BytesPerPixel;

            //Locks bits and sets scan width so Padded Widths are not need for Kernal operations
            this.LockBitmaps();
            widthPadded = rgbIn.WidthPadded;

            this.kernel = kernel;
            this.MakeLocalKernel();
            kDiv = kernel.RenormFactor;
            // A zero divisor becomes 1, so the interior division never divides by zero.
            if (kDiv == 0)
                kDiv = 1;
            kSize = kernel.Size;
            // Uses the source's bytes per pixel; for example, 3 bytes times a 5-wide kernel gives
            // 15.
            kBytesAcross = nBytes * kSize;
            kRadius = kSize >> 1;
        }
        public override void Reset(Object data)
        {
            base.Reset(data);
            // data must be a KernelBase, or this cast throws; the cached values are then rebuilt
            // as in the constructor.
            KernelBase k = (KernelBase)data;
            kernel = k;

            this.MakeLocalKernel();
            kDiv = kernel.RenormFactor;
            if (kDiv == 0)
                kDiv = 1;
            kSize = kernel.Size;
            kBytesAcross = nBytes * kSize;
            kRadius = kSize >> 1;
        }

        public KernelBase Kernel
        {
            get
            {
                return kernel;
            }
            set
            {
                // kBytesAcross depends on kSize and must be recomputed with it, or the row jump in
                // the interior loop would land in the wrong place.
                kernel = value;
                this.MakeLocalKernel();
                kDiv = kernel.RenormFactor;
                if (kDiv == 0)
                    kDiv = 1;
                kSize = kernel.Size;
                kBytesAcross = nBytes * kSize;
                kRadius = kSize >> 1;
            }
        }
        /// <summary>
        /// Copies the kernel weights into a local array; setting the Kernel property or Reset
        /// rebuilds this copy.
        /// </summary>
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
        public bool ConvertToGray
        {
            get
            {
                return doGrayConvert;
            }
            set
            {
                doGrayConvert = value;
            }
        }

        /// <summary>
        /// Processes from the saved X to the end of row Y, then resets X and advances Y, so one
        /// call finishes one row. pNew and pOld walk the output and source rows three bytes per
        /// pixel in step with x, while p_pixel is repositioned for every kernel window.
        /// </summary>
        unsafe public override bool ProcessScanLine()
        {
            int x = state.DataCounts.Counters["X"];
            int y = state.DataCounts.Counters["Y"];
            int U, V;
            U = V = 0;
            int inPartial_Y = 0;
            int inPartial_X = 0;
            int t_kern = 0; //Kernel Value
            byte* p_pixel = null;
            byte* pNew;
            byte* pOld = null;

            // Row pointers come from the locked bitmaps, so they are valid only until the final
            // unlock.
            pNew = rgbOut.p_Y_Ptr(y);
            pOld = rgbIn.p_Y_Ptr(y);

            /* Advance pixel pointer to correct position. Times 3 because
             * each Pixel has 3bytes to describe it.
             */
            //p_pixel - ptr iterator over the source pixels under the kernel
            //pNew  - ptr iterator to array that stores result pixel data
            //pOld  - ptr iterator to array that stores source pixel data
            pNew = pNew + x * 3;
            pOld = pOld + x * 3;
            while (x < srcWidth)
            {
                //Edge of source image under the kernel.
                //Only the part of the kernel over the image is used
                if(((x - kRadius) < 0) || ((x + kRadius) >= srcWidth) || ((y - kRadius) < 0) || 
                    ((y + kRadius) >= srcHeight))
                {
                    int tot = 0;

                    // Off-image cells are skipped, and each sum is divided by the weights actually
                    // used; a 3x3 all-ones kernel on the top edge, away from the corners, covers 6
                    // pixels and divides by 6.
                    inPartial_Y = y - kRadius;
                    for (int z1 = 0; z1 < kSize; z1++)
                    {
                        inPartial_X = x - kRadius;
                        for (int z2 = 0; z2 < kSize; z2++)
                        {
                            if (inPartial_Y < srcHeight && inPartial_X < srcWidth && inPartial_X >= 0 && inPartial_Y >= 0)
                            {
                                t_kern = k[z1, z2];
                                // A clipped window cannot be walked linearly, so each in-image
                                // cell gets its own pointer lookup.
                                p_pixel = rgbIn.pxyPtr(inPartial_X, inPartial_Y);

                                // Bytes are read in blue, green, red order.
                                if (UseAltCSpace == false)
                                {
                                    rgb.b += *p_pixel++ * t_kern;
                                    rgb.g += *p_pixel++ * t_kern;
                                    rgb.r += *p_pixel * t_kern;
                                }
                                else
                                { 
                                    // The centre cell is always inside the image, so U and V are
                                    // set even on this clipped path.
                                    grayPixel += *p_pixel * t_kern;
                                    //Chroma is taken from the pixel under the kernel centre
                                    if (z1 == kRadius && z2 == z1)
                                    {
                                        p_pixel++;
                                        U = *p_pixel++;
                                        V = *p_pixel;
                                    }
                                    else
                                    {
                                        p_pixel += 3;
                                    }
                                }
                                tot += t_kern;
                            }
                            inPartial_X++;
                        }
                        inPartial_Y++;
                    }
                    // With zero total weight, the raw sums go on to clamping unscaled.
                    if (tot != 0)
                    {
                        if (UseAltCSpace == false)
                        {
                            rgb.r /= tot;
                            rgb.b /= tot;
                            rgb.g /= tot;
                        }
                        else
                        {
                            grayPixel /= tot;
                        }
                    }
                }
                //Wholly surrounded by image
                else
                {
                    //Move back on source image, so Kernel is Central
                    p_pixel = rgbIn.pxyPtr(x - kRadius, y - kRadius);

                    // One pointer walks the window: three bytes per cell, then a jump to the next
                    // row. With stride 960 and a 3x3 kernel, it reads 9 bytes and then jumps 951.
                    for (int z1 = 0; z1 < kSize; z1++)
                    {
                        for (int z2 = 0; z2 < kSize; z2++)               
                        {
                            t_kern = k[z1, z2];
                    
                            if(UseAltCSpace == false)
                            {
                                rgb.b += (*p_pixel++) * t_kern;
                                rgb.g += (*p_pixel++) * t_kern;
                                rgb.r += (*p_pixel++) * t_kern;
                            }
                            else
                            {
                                grayPixel += (*p_pixel) * t_kern;
                                //Chroma is taken from the pixel under the kernel centre
                                if (z1 == kRadius && z2 == z1)
                                {
                                    p_pixel++;
                                    U = *p_pixel++;
                                    V = *p_pixel++;
                                }
                                else
                                {
                                    // Skips the whole pixel; the centre branch's three increments
                                    // move the same distance.
                                    p_pixel += 3;
                                }
                            }
                        }
                        //Moves the src Pointer from the end of one kernal matrix row back to the start on the next one down
                        p_pixel += (widthPadded - kBytesAcross);
                    }
                    // Interior results use the kernel divisor, not the summed weights used at the
                    // edges.
                    if (UseAltCSpace == false)
                    {
                        rgb.r /= kDiv;
                        rgb.b /= kDiv;
                        rgb.g /= kDiv;
                    }
                    else
                    {
                        grayPixel /= kDiv;
                    }
                }
                if (UseAltCSpace == false)
                {
                    // Each channel is clamped before the byte cast, so out-of-range sums saturate
                    // rather than wrap.
                    if (rgb.r > 255)
                    {
                        rgb.r = 255;
                    }
                    if (rgb.r < 0)
                    {
                        rgb.r = 0;
                    }
                    if (rgb.g > 255)
                    {
                        rgb.g = 255;
                    }
                    if (rgb.g < 0)
                    {
                        rgb.g = 0;
                    }
                    if (rgb.b > 255)
                    {
                        rgb.b = 255;
                    }
                    if (rgb.b < 0)
                    {
                        rgb.b = 0;
                    }
                    // With _noFilterBounds set, the convolved pixel is written; otherwise
                    // UseOriginalPixel compares it with the source pixel at pOld and may keep the
                    // source bytes.
                    if(_noFilterBounds)
                    {
                       *pNew++ = (byte)rgb.b;
                       *pNew++ = (byte)rgb.g;
                       *pNew++ = (byte)rgb.r;
                    }
                    else if(UseOriginalPixel(rgb, pOld))
                    {
                        *pNew++ = *pOld++;
                        *pNew++ = *pOld++;
                        *pNew++ = *pOld++;
                    }
                    else
                    {
                        *pNew++ = (byte)rgb.b;
                        *pNew++ = (byte)rgb.g;
                        *pNew++ = (byte)rgb.r;
                        pOld += 3;
                    }
                }
                else
                {
                    if (grayPixel > 255)
                    {
                        grayPixel = 255;
                    }
                    if (grayPixel < 0)
                    {
                        grayPixel = 0;
                    }
                    // yuv carries the clamped luma together with the centre pixel's U and V into
                    // the same comparison.
                    yuv.Y = grayPixel;
                    yuv.U = U;
                    yuv.V = V;
                    if(_noFilterBounds)
                    {
                        *pNew++ = (byte)grayPixel;
                        *pNew++ = (byte)U;
                        *pNew++ = (byte)V;
                    }
                    else if(UseOriginalPixel(ref yuv, pOld))
                    {
                        *pNew++ = *pOld++;
                        *pNew++ = *pOld++;
                        *pNew++ = *pOld++;
                    }
                    else
                    {
                        *pNew++ = (byte)grayPixel;
                        *pNew++ = (byte)U;
                        *pNew++ = (byte)V;
                        pOld += 3;
                    }
                }

                // Only even columns from 2 interpolate: the previous output pixel becomes the
                // average of the current pixel and the one two back. If x + 2 is still inside the
                // row, column x + 1 is skipped and filled by this step at x + 2; otherwise x
                // advances by one, so the last column is computed. At width 8, x = 4 skips column
                // 5, x = 6 fills it, and column 7 is computed.
                if (_applyOptimize && (x > 1) && ((x & 1) == 0))
                {
                    int avgB, avgG, avgR;
                    // pNew already points past the current pixel, so pNew - 9 is the pixel two
                    // columns back and pNew - 3 is the current one.
                    byte* pAvg = pNew - 9;

                    avgB = *pAvg++;     //B
                    avgG = *pAvg++;     //G
                    avgR = *pAvg++;     //R
                    *pAvg++ = (byte)(((float)*(pNew - 3) + (float)avgB) / 2);
                    *pAvg++ = (byte)(((float)*(pNew - 2) + (float)avgG) / 2);
                    *pAvg = (byte)(((float)*(pNew - 1) + (float)avgR) / 2);

                    if (x + 2 < srcWidth)
                    {
                        // Both walkers advance past the skipped column so they stay aligned with
                        // x.
                        pNew += 3;
                        pOld += 3;
                        x += 2;
                    }
                    else
                    {
                        x += 1;
                    }
                }
                else
                {
                    x += 1;
                }
                // The sums build on whatever they hold, so they are cleared for the next pixel.
                if (UseAltCSpace == false)
                {
                    rgb.r = rgb.b = rgb.g = 0;
                }
                else
                {
                    grayPixel = 0;
                }

                if (x >= srcWidth)
                {
                    //Reset width ptr and increment over height
                    state.DataCounts.Counters["X"] = 0;
                    state.DataCounts.Counters["Y"] = state.DataCounts.Counters["Y"] + 1;
                }
            }
            // This becomes true only when every row is done, and both bitmaps are unlocked at that
            // point, so later pointer use is invalid.
            state.ProcessComplete = false;
            if (state.DataCounts.Counters["Y"] >= rgbIn.Height)
            {
                state.ProcessComplete = true;
                rgbIn.UnLock();
                rgbOut.UnLock();
            }

            return state.ProcessComplete;
        }
    } //class KernelApplicator
} //namespace MyLibrary
