/*
 * Scatters pixels by copying each output pixel from a randomly offset source pixel inside a square
 * window. The constructor allocates a blank output with the source's size and seeds the generator
 * from the current millisecond. Each ProcessScanLine call fills from the X counter to the end of
 * row Y, then resets X and advances Y. Both bitmaps are unlocked after the last row.
 */
#region using
using System;
using System.Drawing; //need system drawing for rectangle, Graphics, colormatrix, bitmap
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;//need for matrix
#endregion
namespace MyLibrary {
	public class JitterApplicator : ModelProcessor {

		protected internal short jitterWindow;
		private Random rnd;

		#region constructors
		public JitterApplicator(BitmapPlusRGB srcImg, short spread, ProcessState state)
			: base(srcImg, state) {
			this.rgbIn = srcImg;
			this.rgbOut = new BitmapPlusRGB(new Bitmap(rgbIn.Width, rgbIn.Height, rgbIn.PixelFormat));
			jitterWindow = spread;
			DateTime n = System.DateTime.Now; rnd = new Random(n.Millisecond);
		}
		#endregion //end constructors
		public unsafe override bool ProcessScanLine() {
			int x = state.DataCounts.Counters["X"];
			int y = state.DataCounts.Counters["Y"];
			int yMax = rgbIn.Height;
			int xMax = rgbIn.Width;
			if (!rgbIn.Locked) { rgbIn.Lock(System.Drawing.Imaging.ImageLockMode.ReadOnly); }
			if (!rgbOut.Locked || rgbOut.LockMode != ImageLockMode.ReadWrite) {
				if (!rgbOut.Locked) { rgbOut.Lock(System.Drawing.Imaging.ImageLockMode.ReadWrite); } else {
					rgbOut.UnLock(); rgbOut.Lock(System.Drawing.Imaging.ImageLockMode.ReadWrite);
				}
			}
			int bpp = rgbIn.BytesPerPixel;
			int neighborX, neighborY;
			byte* itOut = rgbOut.p_Y_Ptr(y), itIn = null;
			short rdnum;
			// With a spread of 5, rdnum is 2 and Next(5) yields 0 to 4, so offsets run from -2 to
			// 2. An even spread of 4 gives offsets from -2 to 1.
			rdnum = (short)(jitterWindow >> 1);
			while (x < xMax) {
				neighborX = rnd.Next(jitterWindow) - rdnum;
				// An offset that would leave the image is set to 0 on that axis only, so edge
				// pixels can still shift along the other axis.
				if (x + neighborX < 0 || x + neighborX >= xMax) {
					neighborX = 0;
				}
				neighborY = rnd.Next(jitterWindow) - rdnum;
				if (y + neighborY < 0 || y + neighborY >= yMax) {
					neighborY = 0;
				}
				itIn = rgbIn.pxyPtr(x + neighborX, y + neighborY);
				*itOut++ = *itIn++;
				*itOut++ = *itIn++;
				*itOut++ = *itIn++;
				//next x
				x++;
				//track x y
				if (x == xMax) {
					state.DataCounts.Counters["X"] = 0; state.DataCounts.Counters["Y"]++;
				}
			}
			//test for end condition
			if (state.DataCounts.Counters["Y"] >= yMax) {
				state.ProcessComplete = true;
				rgbIn.UnLock();
				rgbOut.UnLock();
			}
			return state.ProcessComplete;
		} //end ProcessScanLine
	}
}
