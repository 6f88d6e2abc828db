/*
 * Adjusts each interior pixel, channel by channel, by a scaled curvature term built from its eight
 * neighbours, writing into a new bitmap of the same size and format. Each ProcessScanLine call
 * uses the X/Y counters in the shared ProcessState, locks the bitmaps as needed and processes one
 * row. The first and last rows and columns are copied unchanged.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;

namespace MyLibrary {
	public class RepairFilter : ModelProcessor {
	private float fStrength;

		public RepairFilter( BitmapPlusRGB srcBitmapWraper, float fStrength, ProcessState state) : base(srcBitmapWraper, state) {
			this.rgbIn = srcBitmapWraper;

			rgbOut = new BitmapPlusRGB(
					new Bitmap(srcBitmapWraper.Width, 
							   srcBitmapWraper.Height,
							   srcBitmapWraper.PixelFormat));
			this.state = state;

			// Strength is capped at 3.0 with no lower bound, so a negative value moves pixels in
			// the opposite direction.
			if (fStrength > 3.0) fStrength = 3.0f;
			this.fStrength = fStrength;
		}

		public override unsafe bool ProcessScanLine() {
			int x, y; 
			x = state.DataCounts.Counters["X"];
			y = state.DataCounts.Counters["Y"];
			int height, width;
			byte* p, curIndexPtr, prevIndexPtr, nextIndexPtr;
			double g, laplace, Xgrad, Ygrad, XDenom, YDenom, Xnum, Ynum, den;
			int dataPoint, leftDataPoint, rightDataPoint, prevDataPoint, nextDataPoint;
		
			// Row 0 has no row above it; it is skipped here and copied verbatim once the last row
			// is reached.
			if (y == 0) {
				state.DataCounts.Counters["Y"]++;
				return false;
			}

			height = rgbIn.Height; 
			width = rgbIn.Width;

			if (!rgbIn.Locked) rgbIn.Lock(ImageLockMode.ReadOnly);

			// The output is unlocked and re-locked read-write if it was locked in another mode.
			if (!rgbOut.Locked || rgbOut.LockMode != ImageLockMode.ReadWrite) {
				if (!rgbOut.Locked) rgbOut.Lock(ImageLockMode.ReadWrite);
				else {
					rgbOut.UnLock();
					rgbOut.Lock(ImageLockMode.ReadWrite);
				}
			}

			int nBytes = rgbIn.BytesPerPixel;

			p = null;

			curIndexPtr = (byte*)rgbOut.p_Y_Ptr(y);
			p = (byte*)rgbIn.p_Y_Ptr(y);
			prevIndexPtr = (byte*)rgbIn.p_Y_Ptr(y - 1);
			nextIndexPtr = (byte*)rgbIn.p_Y_Ptr(y + 1);
			g = 0.0;

			// Column 0 is copied as is, and the neighbour-row pointers move to column 1 to line up
			// with p.
			if (x == 0 && width > 0) {
				for (int i = 0; i < 3; i++) 
					*curIndexPtr++ = *p++;
			
				x++;
				prevIndexPtr += 3; 
				nextIndexPtr += 3;
			}

			while (x < width - 1) {
				for (int i = 0; i < 3; i++) {		//assume BGR
					dataPoint = *p;
					leftDataPoint = *(p - 3);
					rightDataPoint = *(p + 3);
					prevDataPoint = *(prevIndexPtr);
					nextDataPoint = *(nextIndexPtr);
					// Central first and second differences per channel; the cross term below uses
					// the four diagonal neighbours divided by 4.
					Xgrad = ( ( (float)rightDataPoint) - (float)leftDataPoint ) / 2;
					Ygrad = ( ( (float)nextDataPoint) - (float)prevDataPoint ) / 2;
					XDenom = rightDataPoint - 2 * dataPoint + leftDataPoint;
					YDenom = nextDataPoint - 2 * dataPoint + prevDataPoint;
					//Cross-derivative
					Xnum = ((float)*(nextIndexPtr + 3)) + ((float)*(prevIndexPtr - 3)) - ((float)*(nextIndexPtr - 3)) - ((float)*(prevIndexPtr + 3));
					Ynum = Xnum / 4;
					// Example: left 100, centre 100, right 120, above and below 100, equal
					// diagonals: Xgrad 10, XDenom 20, laplace 20, den 101, g about 0.198, so at
					// strength 1 the channel stays 100 after truncation. Flat neighbourhoods give
					// g = 0.
					laplace = (1 + Ygrad * Ygrad) * XDenom - Xgrad * Ygrad * Ynum + (1 + Xgrad * Xgrad) * YDenom;
					den = 1 + Xgrad * Xgrad + Ygrad * Ygrad;
					g = laplace / den;
					// The result is truncated to an int and clamped to 0..255 before it is stored.
					Xnum = (int)(dataPoint + this.fStrength * g);
					if (Xnum < 0) Xnum = 0;
					if (Xnum > 255) Xnum = 255;
					*curIndexPtr = (byte)Xnum;
					p++;
					curIndexPtr++;
					nextIndexPtr++;
					prevIndexPtr++;
				}

				x++;

				// The last column is copied unchanged and the row is closed.
				if (x == width - 1) {
					for (int i = 0; i < 3; i++) {
						*curIndexPtr++ = *p++;
					}
					state.DataCounts.Counters["X"] = 0;
					state.DataCounts.Counters["Y"]++;
				}
			}
			
			// After row height-2 the counter reaches height-1: the last and first rows are copied
			// verbatim and both bitmaps are unlocked.
			if (state.DataCounts.Counters["Y"] == height - 1) {
				p = rgbIn.p_Y_Ptr(height - 1);
				curIndexPtr = rgbOut.p_Y_Ptr(height - 1);
				for (int i = 0; i < width * 3; i++) {		//assume BGR
					*curIndexPtr++ = *p++;
				}

				p = rgbIn.p_Y_Ptr(0);
				curIndexPtr = rgbOut.p_Y_Ptr(0);
				for (int i = 0; i < width * 3; i++) {		//assume BGR
					*curIndexPtr++ = *p++;
				}
	
				state.ProcessComplete = true;
				rgbIn.UnLock();
				rgbOut.UnLock();
			}
			return state.ProcessComplete;
		}
	}
}
