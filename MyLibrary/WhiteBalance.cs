/*
 * Applies grey-world white balance. The constructor scans the whole source once to derive a fixed
 * additive offset per channel, and ProcessScanLine adds those offsets row by row into a new output
 * bitmap. CalcAdjustments averages only near-grey, bright pixels and moves each channel's average
 * toward the mean of the three. Rows are driven by the shared X and Y counters. FinishedImage
 * returns the output only after the last row is done.
 */
#region using
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
#endregion
namespace MyLibrary {
	///<summary>Grey-world white balance</summary>
	public class WhiteBalance : ModelProcessor {

		private int rAdj, bAdj, gAdj;//greyworld algorithm generates numbers to adjust the image

		public WhiteBalance(BitmapPlusRGB srcBitmapWraper, ProcessState state) : base(srcBitmapWraper, state) {
			rgbIn = srcBitmapWraper;
			rgbOut = new BitmapPlusRGB(new Bitmap(srcBitmapWraper.Width, srcBitmapWraper.Height, srcBitmapWraper.PixelFormat));
			rAdj = bAdj = gAdj = 0;
			CalcAdjustments();
		}

		/// <summary>
		/// Leaves rgbIn locked ReadOnly, so the first ProcessScanLine does not lock it again.
		/// </summary>
		protected unsafe void CalcAdjustments() {
			if (!rgbIn.Locked) { rgbIn.Lock(System.Drawing.Imaging.ImageLockMode.ReadOnly); }
			int yMax = rgbIn.Height; int xMax = rgbIn.Width;
			int bpp = rgbIn.BytesPerPixel;
			byte* p = null;
			int x = 0, y; long avgR, avgG, avgB;
			avgG = avgR = avgB = y = x;
			int pixCnt = 0;
			for (int i = 0; i < yMax; i++) {
				p = rgbIn.p_Y_Ptr(i);
				for (int j = 0; j < xMax; j++) {
					//BGR
					rgb.b = *(p++);
					rgb.g = *(p++);
					rgb.r = *(p++);
					bool isGrey = false;
					// A pixel counts as grey when every pair of channels differs by less than 16
					// and red is at least 100.
					if (Math.Abs(rgb.r - rgb.g) < 16 &&
						Math.Abs(rgb.r - rgb.b) < 16 &&
						Math.Abs(rgb.b - rgb.g) < 16) {
						isGrey = true;
					}
					isGrey &= (rgb.r < 100) ? false : true;
					if (isGrey) {
						pixCnt++;
						avgB += rgb.b;
						avgG += rgb.g;
						avgR += rgb.r;
					}
				}
			}
			// With fewer than 250 grey pixels all offsets stay 0, and the output is a copy of the
			// source.
			if (pixCnt < 250) { return; }
			float realB = (float)avgB / pixCnt;
			float realG = (float)avgG / pixCnt;
			float realR = (float)avgR / pixCnt;
			float avg = (realB + realG + realR) / 3f;
			//assume our targetval is "avg"
			int b = (int)Math.Floor(avg - realB);//our pixels have the target minus our realAdj
			int g = (int)Math.Ceiling(avg - realG);
			int r = (int)Math.Ceiling(avg - realR);
			if (b != 0) { bAdj = b; }
			if (r != 0) { rAdj = r; }
			if (g != 0) { gAdj = g; }
		}

		public override BitmapPlusRGB FinishedImage {
			get {
				BitmapPlusRGB ret = null;
				// Returns null until processing is complete, including when no state was given.
				if (state == null) { return ret; }
				if (rgbOut != null && state.ProcessComplete == true) {
					return rgbOut;
				}
				return ret;
			}
		}

		public unsafe override bool ProcessScanLine() {
			//PRECODE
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
			byte* scanBeginX = null, itOut = rgbOut.p_Y_Ptr(y);
			scanBeginX = rgbIn.p_Y_Ptr(y);
			scanBeginX += x * 3;
			itOut += x * 3;
			while (x < xMax) {
				rgb.b = *(scanBeginX++);
				// Each sum is clamped to 0..255 before narrowing to byte. With an offset of -10, a
				// channel value of 4 becomes 0, and with +10, a value of 250 becomes 255.
				rgb.b += bAdj;
				if (rgb.b > 255) { rgb.b = 255; }
				if (rgb.b < 0) { rgb.b = 0; }
				rgb.g = *(scanBeginX++); rgb.g += gAdj;
				if (rgb.g > 255) { rgb.g = 255; }
				if (rgb.g < 0) { rgb.g = 0; }
				rgb.r = *(scanBeginX++); rgb.r += rAdj;
				if (rgb.r > 255) { rgb.r = 255; }
				if (rgb.r < 0) { rgb.r = 0; }
				//SET PIXEL at rgbOut
				*(itOut++) = (byte)rgb.b;
				*(itOut++) = (byte)rgb.g;
				*(itOut++) = (byte)rgb.r;
				++x;
				// Leaving the loop at the row end means each call processes one row at most, and
				// the next call starts at X 0 of the following row.
				if (x == xMax) {//never lets us step outside the bounds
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
		}
	}
}
