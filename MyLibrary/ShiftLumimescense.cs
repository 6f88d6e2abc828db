/*
 * Performs morphological dilation or erosion: each output pixel takes the maximum (dilate) or
 * minimum (erode) over a square window of the input. The extreme is taken separately for each
 * channel, or, in the alternate colour space, only on the first byte, with the centre pixel's
 * other two bytes kept. Work proceeds one row per ProcessScanLine call, driven by the X/Y counters
 * in the shared ProcessState; the constructor locks both bitmaps and the call that finishes the
 * last row unlocks them. Optional thresholding limits which pixels take the new value, and an
 * optional interpolation mode computes every other pixel and averages the gaps.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;


namespace MyLibrary {
    // Dilate adds luminance (window maximum), Erode subtracts it (window minimum)
    public enum LuminaShiftDirection { Dilate, Erode }

    public class ShiftLumimescense : ModelProcessor {
        private LuminaShiftDirection luminaShiftType;
        private int dstHeight;
        private int dstWidth;

        private int kSize;
        private int widthPadded;
        private int kBytesAcross;
        private int kRadius;

        private bool doGrayConvert;

        public ShiftLumimescense(LuminaShiftDirection shiftDir, BitmapPlusRGB srcBitmapWraper, int kernelSize, ProcessState state)
            : base(srcBitmapWraper, state) {
            this.luminaShiftType = shiftDir;

            // The output bitmap matches the input's size and pixel format, so the same offsets
            // address matching pixels.
            rgbOut = new BitmapPlusRGB(
                    new Bitmap(srcBitmapWraper.Width, srcBitmapWraper.Height, srcBitmapWraper.PixelFormat));
            srcHeight = rgbIn.Height;
            srcWidth = rgbIn.Width;
            dstHeight = srcHeight;
            dstWidth = srcWidth;

            nBytes = rgbIn.BytesPerPixel;

            this.LockBitmaps();
            this.widthPadded = rgbIn.WidthPadded;

            // The kernel size is used as given, with no odd or range check; kRadius is kSize >> 1,
            // e.g. 2 for a size of 5.
            this.kSize = kernelSize;
            this.kBytesAcross = nBytes * kSize;
            this.kRadius = kSize >> 1;
        }

        public bool ConvertToGray {
            get { return doGrayConvert; }
            set { doGrayConvert = value; }
        }

        public override unsafe bool ProcessScanLine() {
            int x, y;
            x = state.DataCounts.Counters["X"];
            y = state.DataCounts.Counters["Y"];

            // Accumulators start at the identity for the operation, 0 for a running maximum and
            // 255 for a running minimum, so samples can only move them toward the window's
            // extreme.
            int rMax = luminaShiftType == LuminaShiftDirection.Dilate ? 0 : 255,
                gMax = rMax,
                bMax = rMax;

            // In the alternate colour space rPWN tracks the first-byte extreme, while gPWN and
            // bPWN receive the window centre's second and third bytes.
            int rPWN, gPWN, bPWN;
            // rPWN starts at the same extreme as rMax; gPWN/bPWN at 0.
            gPWN = bPWN = 0;
            rPWN = rMax;

            byte* p = null, pOut;
            // Output and input cursors start at column x with 3 bytes per pixel and advance in
            // step.
            pOut = (byte*)rgbOut.p_Y_Ptr(y) + x * 3;

            byte* p_in = null;
            p_in = (byte*)rgbIn.p_Y_Ptr(y) + x * 3;

            while (x < srcWidth) {
                // Slow path for windows that cross an edge: cells outside the image are skipped.
                // Unlike a median, a maximum or minimum needs no sample count, so skipped cells
                // need no bookkeeping.
                if (x - kRadius < 0 || x + kRadius >= srcWidth ||
                    y - kRadius < 0 || y + kRadius >= srcHeight) {
                    int j = y - kRadius;
                    for (int kn = 0; kn < kSize; kn++, j++) {
                        int i = x - kRadius;
                        for (int km = 0; km < kSize; km++, i++) {
                            if (j < srcHeight && i < srcWidth && i >= 0 && j >= 0) {
                                p = (byte*)rgbIn.pxyPtr(i, j);

                                if (!UseAltCSpace) {
                                    rgb.b = *p++;
                                    rgb.g = *p++;
                                    rgb.r = *p;
                               // Each channel's extreme is tracked independently, so the output
                               // can mix channels from different pixels; e.g. window pixels
                               // (r,g,b) = (200,10,10) and (10,200,10) dilate to (200,200,10).
                               if (luminaShiftType == LuminaShiftDirection.Dilate) {
                                        rMax = rgb.r > rMax ? rgb.r : rMax;
                                        gMax = rgb.g > gMax ? rgb.g : gMax;
                                        bMax = rgb.b > bMax ? rgb.b : bMax;
                                    } else {
                                        rMax = rgb.r < rMax ? rgb.r : rMax;
                                        gMax = rgb.g < gMax ? rgb.g : gMax;
                                        bMax = rgb.b < bMax ? rgb.b : bMax;
                                    }
                                } else {
                                    grayPixel = *p;
                                    if (luminaShiftType == LuminaShiftDirection.Dilate) {
                                        rPWN = grayPixel > rPWN ? grayPixel : rPWN;
                                    } else {
                                        rPWN = grayPixel < rPWN ? grayPixel : rPWN;
                                    }
                                    // Cell (kRadius, kRadius) is the window centre, the pixel
                                    // being written.
                                    if (km == kRadius && kn == km) {	//Save off original CbCr vals
                                        p++;
                                        gPWN = *p++;
                                        bPWN = *p;
                                    } else p += 3;
                                }
                            }
                        }
                    }
                } else {
                    // Fast path: the whole window lies inside the image, so one pointer walks it
                    // from the top-left corner.
                    p = (byte*)rgbIn.pxyPtr(x - kRadius, y - kRadius);
                    for (int j = 0; j < kSize; j++) {
                        for (int i = 0; i < kSize; i++) {
                            if (!UseAltCSpace) {
                                rgb.b = *p++;
                                rgb.g = *p++;
                                rgb.r = *p++;
                                if (luminaShiftType == LuminaShiftDirection.Dilate) {
                                    rMax = rgb.r > rMax ? rgb.r : rMax;
                                    gMax = rgb.g > gMax ? rgb.g : gMax;
                                    bMax = rgb.b > bMax ? rgb.b : bMax;
                                } else {
                                    rMax = rgb.r < rMax ? rgb.r : rMax;
                                    gMax = rgb.g < gMax ? rgb.g : gMax;
                                    bMax = rgb.b < bMax ? rgb.b : bMax;
                                }
                            } else {
                                grayPixel = *p;
                                if (luminaShiftType == LuminaShiftDirection.Dilate) {
                                    rPWN = grayPixel > rPWN ? grayPixel : rPWN;
                                } else {
                                    rPWN = grayPixel < rPWN ? grayPixel : rPWN;
                                }
                                if (j == kRadius && i == j) {	//Save off original CbCr vals
                                    p++;
                                    gPWN = *p++;
                                    bPWN = *p++;
                                } else p += 3;
                            }
                        }
                        // Jump from the end of this window row to the start of the next: the row
                        // stride minus the bytes just read.
                        p += widthPadded - kBytesAcross;
                    }
                }

                if (!this.UseAltCSpace) {
                    rgb.r = rMax; rgb.g = gMax; rgb.b = bMax;

                    if (rgb.r > 255) rgb.r = 255; if (rgb.r < 0) rgb.r = 0;
                    if (rgb.g > 255) rgb.g = 255; if (rgb.g < 0) rgb.g = 0;
                    if (rgb.b > 255) rgb.b = 255; if (rgb.b < 0) rgb.b = 0;

                    // Without thresholding the extreme is written. With it, the summed absolute
                    // channel difference to the input pixel decides: in positive mode the new
                    // value is used only when that sum exceeds _threshold, otherwise only when it
                    // is below, and failing that the input pixel is copied. Example: result
                    // (200,200,200) against input (190,195,200) gives 15.
                    if(_applyThreshold == false) {
                        *pOut++ = (byte)rgb.b;
                        *pOut++ = (byte)rgb.g;
                        *pOut++ = (byte)rgb.r;
                    } else {
                        int thresh = 0;
                        thresh =  Math.Abs((byte)rgb.b - p_in[0]);
                        thresh += Math.Abs((byte)rgb.g - p_in[1]);
                        thresh += Math.Abs((byte)rgb.r - p_in[2]);

                        if(_thresholdPositive && thresh > _threshold) {
                            *pOut++ = (byte)rgb.b;
                            *pOut++ = (byte)rgb.g;
                            *pOut++ = (byte)rgb.r;
                            // p_in advances by 3 bytes in every branch so it stays aligned with
                            // pOut.
                            p_in += 3;
                        } else if(_thresholdPositive == false && thresh <  _threshold) {
                            *pOut++ = (byte)rgb.b;
                            *pOut++ = (byte)rgb.g;
                            *pOut++ = (byte)rgb.r;
                            p_in += 3;
                        } else {
                            *pOut++ = *p_in++;
                            *pOut++ = *p_in++; 
                            *pOut++ = *p_in++;
                        }
                    }
                } else {
                    // Clamped to byte range before the first byte is written.
                    grayPixel = rPWN;
                    if (grayPixel > 255) grayPixel = 255; if (grayPixel < 0) grayPixel = 0;

                    if (_applyThreshold == false) {
                        *pOut++ = (byte)grayPixel;
                        *pOut++ = (byte)gPWN;
                        *pOut++ = (byte)bPWN;
                    } else {
                        int thresh = 0;
                        // Only the first byte is compared here; the saved centre bytes are written
                        // back unchanged in every branch.
                        thresh =  Math.Abs((byte)grayPixel - p_in[0]);

                        if (_thresholdPositive && thresh > _threshold) {
                            *pOut++ = (byte)grayPixel;
                            *pOut++ = (byte)gPWN;
                            *pOut++ = (byte)bPWN;
                            p_in += 3;
                        } else if(_thresholdPositive == false && thresh <  _threshold) {
                            *pOut++ = (byte)grayPixel;
                            *pOut++ = (byte)gPWN;
                            *pOut++ = (byte)bPWN;
                            p_in += 3;
                        } else {
                            // In non-positive mode, a change at or above _threshold is pulled back
                            // toward the input by the excess, so the first byte moves by exactly
                            // _threshold. Example: input 100, result 130, threshold 20: excess 10,
                            // output 120; a result of 70 gives 80. In positive mode the input's
                            // first byte is kept.
                            if(_thresholdPositive == false) {
                                int tmp = grayPixel - p_in[0];
                                if(tmp < 0) {
                                    grayPixel += thresh - _threshold;
                                } else {
                                    grayPixel -= thresh - _threshold;
                                }
                                *pOut++ = (byte)grayPixel;
                            } else {
                                *pOut++ = p_in[0];
                            }
                            *pOut++ = (byte)gPWN;
                            *pOut++ = (byte)bPWN;
                            p_in += 3;
                        }
                    }
                }

				// Same interpolation as the median filter: after pixel x is written, pixel x-1
				// becomes the average of x-2 and x, and x+1 is skipped for the next pass to fill.
				// All three bytes are averaged in either colour space.
				if(_applyOptimize) {
				// Adjacent pixel interpolation.
					if (x > 1) {
						if (!UseAltCSpace) {
							int rTau = 0, gTau = 0, bTau = 0;
							byte* tmp = null;
							// pOut points past pixel x, so pOut-9 is pixel x-2; after its three
							// bytes are read, tmp points at pixel x-1.
							tmp = pOut - 9;
							bTau = *tmp++ ; gTau = *tmp++ ; rTau = *tmp++ ;
							*tmp++ = (byte)(( ((float)*(pOut - 3)) + bTau) / 2);
							*tmp++ = (byte)(( ((float)*(pOut - 2)) + gTau) / 2);
							*tmp++ = (byte)(( ((float)*(pOut - 1)) + rTau) / 2);
						} else {
							int valA = 0, valB = 0;
							int valTau = 0;
							byte* tmp = null;
							tmp = pOut - 9;
							valTau = *tmp++; 
							valA = *tmp++; 
							valB = *tmp++;
							*tmp++ = (byte)(( ((float)*(pOut - 3)) + valTau) / 2);
							*tmp++ = (byte)(( ((float)*(pOut - 2)) + valA) / 2);
							*tmp++ = (byte)(( ((float)*(pOut - 1)) + valB) / 2);
						}
						// Leave a gap for pixel x+1 in both cursors; the next averaging fills it.
						pOut += 3;
						p_in += 3;
						x += 2;
						if (x == srcWidth) {	//skipped pixel is the last of the row, give it the pixel just written
							*(pOut - 3) = *(pOut - 6);
							*(pOut - 2) = *(pOut - 5);
							*(pOut - 1) = *(pOut - 4);
						}
					} else x++;
				} else x++;

                // The accumulators live outside the pixel loop, so they are reset to their
                // starting extremes here; without this, one window's maximum or minimum would
                // carry into the next. gPWN and bPWN are simply overwritten whenever a window's
                // centre is read.
                if (!this.UseAltCSpace) {
                    rgb.r = rgb.b = rgb.g = 0;
                    rMax = gMax = bMax = 255;
                    if (luminaShiftType == LuminaShiftDirection.Dilate) {
                        rMax = gMax = bMax = 0;
                    }
                } else {
                    grayPixel = 0;
                    rPWN = 255;
                    if (luminaShiftType == LuminaShiftDirection.Dilate) {
                        rPWN = 0;
                    }
                }

                // Row finished: reset the column counter and advance Y. The local x also ends the
                // loop, so one call covers at most one row.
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
