#region using
using System;

#endregion

namespace MyLibrary {
	/// <summary>
	/// Oil Paint - Just a mean filter approach that splits off the dominant colors.
	/// </summary>
	public class OilPaintApplicator : ModelProcessor {

		protected int widthPadded;
		private int brushSize = 5;
		public int BrushSize {
			get { return brushSize; }
			// The brush is clamped to 2..21. An even size puts the centre to the right of middle,
			// because brushCenter = size / 2.
			set { brushSize = Math.Max(2, Math.Min(21, value)); kBytesAcross = 3 * brushSize; }
		}
		protected int kBytesAcross;

		public OilPaintApplicator(BitmapPlusRGB rgbIn, int brushSize, ProcessState state) : base(rgbIn, state) {
			BrushSize = brushSize;
			this.rgbIn = rgbIn;
			this.state = state;
			rgbOut = new BitmapPlusRGB(new System.Drawing.Bitmap(rgbIn.Width, rgbIn.Height, rgbIn.PixelFormat));
			LockBitmaps(); widthPadded = rgbIn.WidthPadded;
			// This is the byte width of one brush row at 3 bytes per pixel, used to skip to the
			// next row of the window.
			kBytesAcross = 3 * this.brushSize;
		}

		public unsafe override bool ProcessScanLine() {
			//PRECODE
			int x = state.DataCounts.Counters["X"], y = state.DataCounts.Counters["Y"];
			byte* itIn = null, itOut = rgbOut.p_Y_Ptr(y);
			itIn = rgbIn.p_Y_Ptr(y);
			itIn += x * 3;
			itOut += x * 3;
			// Pixels closer than brushCenter to any border take the bounds-checked path.
			int brushCenter = brushSize >> 1;
			byte gray = 0;
			int[] pCnt = new int[256];
			int[] pR = new int[256];
			int[] pG = new int[256];
			int[] pB = new int[256];
			int neighborX = 0, neighborY = 0;//counters for method
			int _brushSize = brushSize;//local access
			int avgIndex = 0;
			//END

			while (x < srcWidth) {
				// The histograms are per pixel, so they are cleared before every window.
				Array.Clear(pCnt, 0, 256);
				Array.Clear(pR, 0, 256);
				Array.Clear(pG, 0, 256);
				Array.Clear(pB, 0, 256);
				avgIndex = 0;
				//collect data
				if (x - brushCenter < 0 || x + brushCenter >= srcWidth ||
					y - brushCenter < 0 || y + brushCenter >= srcHeight) {
					//BUILD neighbors at edge of image.  Out of bounds values that could exist with other methods will just not be included
					int hC, vC;
					for (neighborY = y - brushCenter, hC = 0; hC < _brushSize; hC++, neighborY++) {
						for (neighborX = x - brushCenter, vC = 0; vC < _brushSize; vC++, neighborX++) {
							if (neighborY < srcHeight && neighborX < srcWidth && neighborX >= 0 && neighborY >= 0) {
								itIn = rgbIn.pxyPtr(neighborX, neighborY);
								// Each part is truncated to a byte before adding, so gray stays at
								// most 255 and can index the 256-entry tables. For example, white
								// gives 18 + 182 + 54 = 254.
								gray = (byte)(0.0721f * *itIn);
								gray += (byte)(0.7154f * *(itIn + 1));
								gray += (byte)(0.2125f * *(itIn + 2));
								//update the counts and sums with itIn data
								pCnt[gray]++;
								// Tracks the most common grey level as counts grow. A tie keeps
								// the level that reached that count first. The output is the mean
								// colour of the pixels in that level.
								if (pCnt[gray] > pCnt[avgIndex]) {
									avgIndex = gray;
								}
								pB[gray] += *itIn++;
								pG[gray] += *itIn++;
								pR[gray] += *itIn;
							}
						} //x
					}	//y
					*itOut++ = (byte)(((float)pB[avgIndex] / pCnt[avgIndex]));
					*itOut++ = (byte)(((float)pG[avgIndex] / pCnt[avgIndex]));
					*itOut++ = (byte)(((float)pR[avgIndex] / pCnt[avgIndex]));
				} else {
					/* IN AREA WITH MINIMUM NEIGHBORS */
					itIn = rgbIn.pxyPtr(x - brushCenter, y - brushCenter);
					for (int hC = 0; hC < _brushSize; hC++) {
						for (int vC = 0; vC < _brushSize; vC++) {
							gray = (byte)(0.0721f * *itIn);
							gray += (byte)(0.7154f * *(itIn + 1));
							gray += (byte)(0.2125f * *(itIn + 2));
							//update the counts and sums with itIn data
							pCnt[gray]++;
							if (pCnt[gray] > pCnt[avgIndex]) {
								avgIndex = gray;
							}
							pB[gray] += *itIn++;
							pG[gray] += *itIn++;
							pR[gray] += *itIn++;
						}
						// This skips the stride padding and steps back to the left edge of the
						// window for the next row.
						itIn += widthPadded - kBytesAcross; //move forward (padded-(brushsize*BPF)) steps
					}
					//write average of majority color
					*itOut++ = (byte)(((float)pB[avgIndex] / pCnt[avgIndex]));
					*itOut++ = (byte)(((float)pG[avgIndex] / pCnt[avgIndex]));
					*itOut++ = (byte)(((float)pR[avgIndex] / pCnt[avgIndex]));
				}
				//step
				++x;
				//?end line
				if (x >= srcWidth) {
					state.DataCounts.Counters["X"] = 0; state.DataCounts.Counters["Y"]++;
				}
			}
			//test for end condition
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
