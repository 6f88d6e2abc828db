/*
 * Applies a square median filter to a bitmap one row at a time and writes the result into a new
 * bitmap of the same size and pixel format. The constructor normalises the window size and locks
 * both bitmaps. Each ProcessScanLine call resumes at the X/Y counters held in the shared
 * ProcessState, filters from that column to the end of the row and advances Y. The call that
 * reaches the image height unlocks both bitmaps. Near the borders the window is clipped to the
 * image, so the median there is taken over fewer samples; in the alternate colour space only the
 * first byte of each pixel is filtered.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace MyLibrary {
public class MedianApplicator : ModelProcessor {
    protected int filterSize;
    private int dstHeight;
    private int dstWidth;
  
    /// <summary>
    /// fSize mirrors filterSize. widthPadded is the input row stride in bytes, kBytesAcross is the
    /// byte width of one window row (nBytes * fSize), and kRadius is half the window, e.g. 2 for a
    /// 5x5 window.
    /// </summary>
    protected int fSize, widthPadded, kBytesAcross, kRadius;

    public MedianApplicator(BitmapPlusRGB srcBitmapWraper, int filterSize, ProcessState state) 
			: base(srcBitmapWraper, state) {
		this.rgbIn = srcBitmapWraper;
		
		// The output bitmap has the input's size and pixel format, so the same x, y and byte
		// offsets address matching pixels in both.
		rgbOut = new BitmapPlusRGB(
					new Bitmap(srcBitmapWraper.Width, 
							   srcBitmapWraper.Height,
							   srcBitmapWraper.PixelFormat));
        srcHeight = rgbIn.Height;
        srcWidth = rgbIn.Width;
        dstHeight = srcHeight;
        dstWidth = srcWidth;

        nBytes = rgbIn.BytesPerPixel;
        // Both bitmaps stay locked from here until ProcessScanLine finishes the last row, which is
        // where they are unlocked.
        this.LockBitmaps();
        this.widthPadded = rgbIn.WidthPadded;
        
        // An even size is made odd by setting the low bit so the window has a centre, e.g. 4
        // becomes 5; the result is then clamped to 3..1000, so 1, 0 or negatives become 3.
        if (filterSize % 2 == 0) filterSize |= 1;
        if (filterSize < 3) filterSize = 3;
        if (filterSize > 1000) filterSize = 1000;
        this.filterSize = filterSize;
        this.fSize = filterSize;

        // kBytesAcross is used to step from the end of one window row to the start of the next;
        // kRadius is 1 for a size of 3 and 2 for 5.
        kBytesAcross = nBytes * fSize;
        kRadius = fSize >> 1;
    }

    /// <summary>
    /// Changes the window size for a reused processor; data must be a boxed int or the cast throws.
    /// Only the size and its derived values are recomputed, with the same rules as the constructor;
    /// the bitmaps and their locks are left as they are.
    /// </summary>
    public override void Reset(Object data) {
        base.Reset(data);
        int filterSize = (int)data;
        if (filterSize % 2 == 0) filterSize |= 1;
        if (filterSize < 3) filterSize = 3;
        if (filterSize > 1000) filterSize = 1000;
        this.filterSize = filterSize;
        this.fSize = filterSize;

        kBytesAcross = nBytes * fSize;
        kRadius = fSize >> 1;
    }

    /// <summary>
    /// Filters the rest of row Y from column X, then advances Y, so repeated calls walk the image
    /// row by row; returns true on the call that completes the last row.
    /// </summary>
    public override unsafe bool ProcessScanLine() {
        int x, y;
        x = state.DataCounts.Counters["X"];
        y = state.DataCounts.Counters["Y"];

        // Sample buffers hold a full window; h counts the slots filled for the current pixel,
        // which is fewer at the borders.
        int filtLength = filterSize * filterSize;
        byte[] RValsArray = new byte[filtLength],
               GValsArray = new byte[filtLength],
               BValsArray = new byte[filtLength];
        // In the alternate colour space these hold the window centre's second and third bytes,
        // which are written back unfiltered.
        int rPWN, gPWN;
        rPWN = gPWN = 0;

        int n, m;
        n = m = 0;
        byte* p = null, pOut;
        // Output and input cursors start at column x with 3 bytes per pixel and advance in step,
        // so p_in points at the input pixel matching the one being written.
        pOut = (byte*)rgbOut.p_Y_Ptr(y) + x * 3;

        byte* p_in = null;
        p_in = (byte*)rgbIn.p_Y_Ptr(y) + x * 3;

        int h;

        while ( x < srcWidth ) {
            h = 0;
            // Slow path for windows that cross an edge: each cell is addressed on its own and
            // cells outside the image are skipped, so a 3x3 window at corner (0,0) collects only 4
            // samples.
            if (x - kRadius < 0 || x + kRadius >= srcWidth ||
                y - kRadius < 0 || y + kRadius >= srcHeight) {
                n = y - kRadius;
                for (int j = 0; j < fSize; j++, n++) {
                    m = x - kRadius;
                    for (int i = 0; i < fSize; i++, m++) {
                        if (n < srcHeight && m < srcWidth && m >= 0 && n >= 0) {
                            p = (byte*)rgbIn.pxyPtr(m, n);

                            if (!this.UseAltCSpace) {
                                BValsArray[h] = *p++;
                                GValsArray[h] = *p++;
                                RValsArray[h] = *p;
                            } else {
                                BValsArray[h] = *p;
                                // Cell (kRadius, kRadius) is the window centre, i.e. the pixel
                                // being filtered.
                                if (j == kRadius && i == j) {	//Save off original CbCr vals
                                    p++;
                                    rPWN = *p++;
                                    gPWN = *p++;
                                } else p += 3;
                            }
                            h++;
                        }
                    }
                }
            } else {
                // Fast path: the whole window lies inside the image, so a single pointer walks it
                // from the top-left corner.
                p = (byte*)rgbIn.pxyPtr(x - kRadius, y - kRadius);
                for (int j = 0; j < fSize; j++) {
                    for (int i = 0; i < fSize; i++) {
                        if (!this.UseAltCSpace) {
                            BValsArray[h] = *p++;
                            GValsArray[h] = *p++;
                            RValsArray[h] = *p++;
                        } else {
                            BValsArray[h] = *p;
                            if (j == kRadius && i == j) {	//Save off original CbCr vals
                                p++;
                                rPWN = *p++;
                                gPWN = *p++;
                            } else p += 3;
                        }
                        h++;
                    }
                    // Jump from the end of this window row to the start of the next: the row
                    // stride minus the bytes just read.
                    p += widthPadded - kBytesAcross;
                }
            }
            // Only the h filled entries are sorted; in the alternate colour space only the first
            // channel is filtered.
            if (!this.UseAltCSpace) {
                Array.Sort(RValsArray, 0, h);
                Array.Sort(GValsArray, 0, h);
            }
            Array.Sort(BValsArray, 0, h);
            // For 9 samples offset is 4, the exact median; for an even count such as 4 it picks
            // the upper of the two middle values, index 2.
            int offset = h >> 1;    //Use the middle value of the RGB-sorted Arrays

            // With _noFilterBounds set the median is written unconditionally; otherwise
            // UseOriginalPixel decides per pixel whether the input pixel is kept instead.
            if(_noFilterBounds) {
                if(!this.UseAltCSpace) {
                    *pOut++ = BValsArray[offset];
                    *pOut++ = GValsArray[offset];
                    *pOut++ = RValsArray[offset];
                } else {
                    *pOut++ = BValsArray[offset]; 
                    *pOut++ = (byte)rPWN; 
                    *pOut++ = (byte)gPWN;
                }
            } else { 
                if (!this.UseAltCSpace) {
                    rgb.b = BValsArray[offset]; 
                    rgb.g = GValsArray[offset]; 
                    rgb.r = RValsArray[offset];

                    if ( UseOriginalPixel(rgb, p_in) ) {
                        *pOut++ = *p_in++;
                        *pOut++ = *p_in++; 
                        *pOut++ = *p_in++;
                    } else {
                        *pOut++ = (byte)rgb.b;
                        *pOut++ = (byte)rgb.g;
                        *pOut++ = (byte)rgb.r;

                        // p_in advances even when the median is written, so it stays aligned with
                        // pOut.
                        p_in += 3;
                    }
                } else {
                    // The second and third bytes are the centre's saved values, so in this colour
                    // space only the first byte can differ from the input.
                    yuv.Y = BValsArray[offset]; 
                    yuv.U = rPWN; 
                    yuv.V = gPWN;

                    if ( UseOriginalPixel(ref yuv, p_in) ) {
                        *pOut++ = *p_in++;
                        *pOut++ = *p_in++; 
                        *pOut++ = *p_in++;
                    } else {
                        *pOut++ = (byte)yuv.Y;
                        *pOut++ = (byte)yuv.U;
                        *pOut++ = (byte)yuv.V;
                        p_in += 3;
                    }
                }
            }

            // Interpolation mode: once pixel x is written, pixel x-1 is replaced by the average of
            // pixels x-2 and x, and pixel x+1 is skipped for the next pass to fill. Trace: at x=2,
            // pixel 1 becomes avg(0,2) and x jumps to 4; at x=4, pixel 3 becomes avg(2,4).
            if(_applyOptimize) {
                if (x > 1) {
                    int rTau = 0, gTau = 0, bTau = 0;
                    byte* tmp = null;
                    // pOut now points past pixel x, so pOut-9 is pixel x-2; after its three bytes
                    // are read, tmp points at pixel x-1, which receives the averages.
                    tmp = pOut - 9;
                    bTau = *tmp++ ; gTau = *tmp++ ; rTau = *tmp++ ;
                    *tmp++ = (byte)(( ((float)*(pOut - 3)) + bTau) / 2);
                    *tmp++ = (byte)(( ((float)*(pOut - 2)) + gTau) / 2);
                    *tmp++ = (byte)(( ((float)*(pOut - 1)) + rTau) / 2);
                    // Leave a gap for pixel x+1 in both cursors; it is filled when the following
                    // pixel is averaged.
                    pOut += 3;
                    p_in += 3;
                    x += 2;
                    if (x == srcWidth) {   //skipped pixel is the last of the row, give it the pixel just written
                        *(pOut - 3) = *(pOut - 6);
                        *(pOut - 2) = *(pOut - 5);
                        *(pOut - 1) = *(pOut - 4);
                    }
                }
                else x++;
            } else x++;

            // Row finished: reset the column counter and move to the next row. The local x also
            // ends the while loop, so one call covers at most one row.
            if (x >= srcWidth) {
                state.DataCounts.Counters["X"] = 0;
                state.DataCounts.Counters["Y"]++;
            }
        }

        // Completion is checked after each row; both bitmaps are unlocked on the call that
        // finishes the last row.
        state.ProcessComplete = false;
        if (state.DataCounts.Counters["Y"] >= rgbIn.Height) {
            state.ProcessComplete = true;
            rgbIn.UnLock();
            rgbOut.UnLock();
        }
        return state.ProcessComplete;
    }
}
}
