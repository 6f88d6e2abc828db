using System;
namespace MyLibrary {
	/// <summary>
	/// ConSmooth algorithm: CONTRAST SENSITIVE MEDIAN FILTER FOR DENOISING BY PIXEL FUSION
	/// </summary>
	public class ConSmoothApplicator : MedianApplicator {

		public ConSmoothApplicator(BitmapPlusRGB srcBitmapWraper, int filterSize, ProcessState state) : base(srcBitmapWraper, filterSize, state) { }

		/// <summary>
		/// Processes pixels from the saved X up to the end of the current row, then moves the saved
		/// position to the start of the next row. Returns true once every row is done.
		/// </summary>
		public unsafe override bool ProcessScanLine() {
			//PRECODE
			int x = state.DataCounts.Counters["X"];
			int y = state.DataCounts.Counters["Y"];
			int vC, hC;
			vC = hC = 0;
			int secondVal = 0, thirdVal = 0;
			int medCnt = filterSize * filterSize;
			byte[] rNs = new byte[medCnt];
			byte[] gNs = new byte[medCnt];
			byte[] bNs = new byte[medCnt];
			int neighborY = 0, neighborX = 0;
			// Both pointers start at the saved X and assume 3 bytes per pixel, so a 4-byte format
			// would be read out of step.
			byte* itIn = null; byte* itOut = rgbOut.p_Y_Ptr(y);
			itOut += x * 3;
			byte* scanBeginX = null;
			scanBeginX = rgbIn.p_Y_Ptr(y);
			scanBeginX += x * 3;
			int nCnt = 0;
			//END

			while (x < srcWidth) {
				nCnt = 0;
				// Windows that reach past any border go through the slower per-neighbour bounds
				// check. Only pixels inside the image are counted, so nCnt can be smaller than
				// medCnt here.
				if (x - kRadius < 0 || x + kRadius >= srcWidth ||
					y - kRadius < 0 || y + kRadius >= srcHeight) {
					//BUILD neighbors at edge of image.  Out of bounds values that could exist with other methods will just not be included
					for (neighborY = y - kRadius, vC = 0; vC < fSize; vC++, neighborY++) {
						for (neighborX = x - kRadius, hC = 0; hC < fSize; hC++, neighborX++) {
							if (neighborY < srcHeight && neighborX < srcWidth && neighborX >= 0 && neighborY >= 0) {
								itIn = rgbIn.pxyPtr(neighborX, neighborY);
								if (!UseAltCSpace) {
									bNs[nCnt] = *itIn++;
									gNs[nCnt] = *itIn++;
									rNs[nCnt] = *itIn;
								} else {
									bNs[nCnt] = *itIn;
									// In the alternate colour space only the first channel enters
									// the median. The other two are kept from the centre pixel
									// alone (vC == hC == kRadius).
									if (vC == kRadius && hC == vC) { //ignore the other two channels for median calc, save them for location of operation
										itIn++;
										secondVal = *itIn++;
										thirdVal = *itIn++;
									} else {
										itIn += 3;
									}
								}
								++nCnt;
							}

						} //x
					}	//y
				} else {
					/* IN AREA WITH MINIMUM NEIGHBORS */
					itIn = rgbIn.pxyPtr(x - kRadius, y - kRadius);
					for (vC = 0; vC < fSize; vC++) {
						for (hC = 0; hC < fSize; hC++) {
							if (!UseAltCSpace) {
								bNs[nCnt] = *itIn++;
								gNs[nCnt] = *itIn++;
								rNs[nCnt] = *itIn++;
							} else {
								bNs[nCnt] = *itIn;
								if (vC == kRadius && hC == vC) {//ignore the other two channels for median calc, save them for location of operation should it be written to
									itIn++;
									secondVal = *itIn++;
									thirdVal = *itIn++;
								} else {
									itIn += 3;
								}
							}
							++nCnt;
						}
						// Skips from the end of this window row to the start of the next one,
						// counting the stride padding. For example, with widthPadded 1200 and
						// kBytesAcross 9, the step is 1191 bytes.
						itIn += widthPadded - kBytesAcross;
					}
				}


				if (!UseAltCSpace) {
					//sort each color map
					Array.Sort(rNs, 0, nCnt);
					Array.Sort(gNs, 0, nCnt);
				}
				// Sorts only the first nCnt entries, so stale values left from an earlier, fuller
				// window are never used.
				Array.Sort(bNs, 0, nCnt);//even if using new color space, sort the first channel for the next conditional

				int middle = nCnt >> 1;
				itIn = rgbIn.pxyPtr(x, y);
				//better value?
				if (bNs[0] == *itIn || bNs[nCnt - 1] == *itIn) {
					*itOut++ = bNs[middle];
					itIn++;
				} else {
					//stick with original
					*itOut++ = *itIn++;
				}
				if (!UseAltCSpace) {
					if (gNs[0] == *itIn || gNs[nCnt - 1] == *itIn) {
						*itOut++ = gNs[middle];
						itIn++;
					} else {
						*itOut++ = *itIn++;
					}
					if (rNs[0] == *itIn || rNs[nCnt - 1] == *itIn) {
						*itOut++ = rNs[middle];
					} else {
						*itOut++ = *itIn;
					}
				} else {
					*itOut++ = (byte)secondVal;//saved channels of the center pixel
					*itOut++ = (byte)thirdVal;
				}


				// Overwrites the pixel two places back with the mean of itself and the pixel just
				// written, then skips one pixel, so x advances by 2.
				if (_applyOptimize && x > 1) {
					int avgB = 0, avgG = 0, avgR;
					avgG = avgB = 0;
					byte* r = itOut - 9;	//back 3 pixels
					avgB = *(r++);
					avgG = *(r++);
					avgR = *(r++);
					*(r++) = (byte)((*(itOut - 3) + avgB) / 2f);
					*(r++) = (byte)((*(itOut - 2) + avgG) / 2f);
					*(r++) = (byte)((*(itOut - 1) + avgR) / 2f);
					itOut += 3;
					scanBeginX += 3;
					x += 2;
					if (x == srcWidth) {	//skipped pixel is the last of the row, give it the pixel just written
						*(itOut - 3) = *(itOut - 6);
						*(itOut - 2) = *(itOut - 5);
						*(itOut - 1) = *(itOut - 4);
					}
				} else {
					++x;
				}
				//reset scan process
				if (x >= srcWidth) {
					// The counters move to the next row here. Later calls resume from them, not
					// from the local x.
					state.DataCounts.Counters["X"] = 0;
					state.DataCounts.Counters["Y"]++;
				}
			}

			// Both bitmaps are unlocked only after the last row. Any earlier call leaves them
			// locked.
			state.ProcessComplete = false;
			if (state.DataCounts.Counters["Y"] >= rgbIn.Height) {
				state.ProcessComplete = true;
				rgbIn.UnLock();
				rgbOut.UnLock();
			}
			return state.ProcessComplete;
		} //end ProcessScanLine
	}
}
