/*
 * Filters only the brightness of a colour image. Each source pixel under the kernel is reduced to
 * luma and the luma values are convolved. The result is recombined with the chroma of the centre
 * source pixel and converted back to blue, green and red. The class reuses KernelApplicator's
 * kernel data, locked bitmaps, counters and one-row-per-call contract, but steps one column at a
 * time and writes each result directly, without interpolation or source comparison.
 */
using System;


namespace MyLibrary
{
    public class QuickKernelApplicator : KernelApplicator
    {
        public QuickKernelApplicator(BitmapPlusRGB srcBitmapWraper, 
                                     KernelBase kernel,
                                     ProcessState state) :
                                     base(srcBitmapWraper, kernel, state)
        { }

        /// <summary>
        /// One call finishes row Y from the saved X and returns true after the last row, when both
        /// bitmaps are unlocked.
        /// </summary>
        unsafe public override bool ProcessScanLine()
        {
            int x = state.DataCounts.Counters["X"];
            int y = state.DataCounts.Counters["Y"];
            int inPartial_Y, inPartial_X;
            int t_kern; //Kernel Value
            int tR = 0;
            Int32 tB = 0;
            Int32 tG = 0;
            Int32 Y, U, V;
            tR = tG = tB = 0;

            inPartial_X = 0;
            inPartial_Y = 0;

            byte* pNew = null;
            pNew = rgbOut.p_Y_Ptr(y);
            byte* pOld = rgbIn.p_Y_Ptr(y);

            /* Advance pixel pointer to correct position. Times 3 because
             * each Pixel has 3bytes to describe it.
             */
            //pOld  - Row Pointer iterator to a Row, then progressively increment across row
            pNew = pNew + x * 3;
            pOld = pOld + x * 3;
            while (x < srcWidth)
            {
                //Edge of source image under the kernel.
                //Only the part of the kernel over the image is used
                if (((x - kRadius) < 0) || ((x + kRadius) >= srcWidth) || ((y - kRadius) < 0) ||
                    ((y + kRadius) >= srcHeight))
                {
                    int tot = 0;

                    inPartial_Y = y - kRadius;
                    // In a clipped window, off-image cells are skipped and the luma sum is divided
                    // by the weights used.
                    for (int partialY = 0; partialY < kSize; ++partialY)
                    {
                        inPartial_X = x - kRadius;
                        for (int partialX = 0; partialX < kSize; ++partialX)
                        {
                            if (inPartial_Y < srcHeight && inPartial_X < srcWidth && inPartial_X >= 0 && inPartial_Y >= 0)
                            {
                                t_kern = k[partialY, partialX];
                                byte* spixel = rgbIn.pxyPtr(inPartial_X, inPartial_Y);

                                tB = *spixel++;        //B       
                                tG = *spixel++;        //G
                                tR = *spixel;        //R  

                                // Luma from weighted channels; pure red (R 255, G 0, B 0) gives
                                // 76.
                                Y = (Int32)(0.299f * tR + 0.587f * tG + 0.114f * tB);

                                grayPixel += Y * t_kern;
                                tot += t_kern;
                            }
                            inPartial_X++;
                        }
                        inPartial_Y++;
                    }
                    if (tot != 0)
                    {
                        grayPixel /= tot;
                    }
                }
                //Wholly surrounded by image
                else
                {
                    //Move back on source image, so Kernel is Central
                    pOld = rgbIn.pxyPtr(x - kRadius, y - kRadius);

                    // pOld is borrowed as the window walker here; it is pointed back at the
                    // current pixel after the convolution.
                    for (int partialY = 0; partialY < kSize; ++partialY)
                    {
                        for (int partialX = 0; partialX < kSize; ++partialX)
                        {
                            t_kern = k[partialY, partialX];

                            tB = *pOld++;        //B
                            tG = *pOld++;        //G
                            tR = *pOld++;        //R   

                            Y = (Int32)(0.299f * tR + 0.587f * tG + 0.114f * tB);

                            grayPixel += Y * t_kern;
                        }
                        //Moves the src Pointer from the end of one kernal matrix row back to the start on the next one down
                        pOld += (widthPadded - kBytesAcross);
                    }
                    // Interior sums use the kernel divisor.
                    grayPixel /= kDiv;
                }
                //Read source pixel into RGB
                pOld = rgbIn.pxyPtr(x, y);
                tB = *pOld++;        //B                                        
                tG = *pOld++;        //G
                tR = *pOld;        //R   

                // Chroma of the current source pixel, offset by 128: B 0, G 0, R 255 gives Y 76, U
                // 85 and V 255.
                Y = (int)(0.299f * tR + 0.587f * tG + 0.114f * tB);
                U = (int)((tB - Y) * 0.565f + 128f);
                V = (int)((tR - Y) * 0.713f + 128f);

                int k_U = U - 128;
                int k_V = V - 128;
                // Converts the convolved luma plus the original chroma back to colour. With the
                // red pixel above and a convolved luma of 76, R = 254, G = 0, and B = -0.11, which
                // truncates to 0.
                tR = (int)(grayPixel + 1.403f * k_V);
                tG = (int)(grayPixel - 0.344f * k_U - 0.714f * k_V);
                tB = (int)(grayPixel + 1.77f * k_U);

                // The reconstruction can leave 0..255 when luma changes but chroma does not, so
                // each channel is clamped.
                if (tR > 255)
                {
                    tR = 255;
                }
                if (tR < 0)
                {
                    tR = 0;
                }
                if (tG > 255)
                {
                    tG = 255;
                }
                if (tG < 0)
                {
                    tG = 0;
                }
                if (tB > 255)
                {
                    tB = 255;
                }
                if (tB < 0)
                {
                    tB = 0;
                }
                /*Blue*/
                *pNew++ = (byte)tB;
                /*Green*/
                *pNew++ = (byte)tG;
                /*Red*/
                *pNew++ = (byte)tR;
                // Always one column per step; no columns are skipped here.
                x += 1;
                grayPixel = 0;

                if (x >= srcWidth)
                {
                    //Reset width ptr and increment over height
                    state.DataCounts.Counters["X"] = 0;
                    state.DataCounts.Counters["Y"] = state.DataCounts.Counters["Y"] + 1;
                }
            }
            // Becomes true only after the last row, at which point both bitmaps are unlocked.
            state.ProcessComplete = false;
            if (state.DataCounts.Counters["Y"] >= rgbIn.Height)
            {
                state.ProcessComplete = true;
                rgbIn.UnLock();
                rgbOut.UnLock();
            }

            return state.ProcessComplete;
        }
    } //class QuickKernelApplicator
} //namespace MyLibrary
