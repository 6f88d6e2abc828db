/*
 * Blends two same-sized images pixel by pixel, weighting the source by a fixed fraction and the
 * second image by the remainder. The constructor stores both images and allocates a blank output
 * with the source's size and pixel format. It also resamples the second image when its byte size
 * or width differs from the source. Each ProcessScanLine call reads the shared X and Y counters,
 * fills from X to the end of row Y, resets X and advances Y. After the last row it unlocks all
 * three bitmaps.
 */
#region using
using System.Drawing; //need system drawing for rectangle, Graphics, colormatrix, bitmap
using System.Drawing.Imaging;

#endregion
namespace MyLibrary {
	public class BlendApplicator : ModelProcessor {

		private float imgATranslucence;
		private BitmapPlusRGB imgB;

		/// <summary>
		/// A blend amount outside 0..1 is ignored, leaving imgATranslucence
		/// at 0, so the output equals imgB.
		/// </summary>
		public BlendApplicator(BitmapPlusRGB source, BitmapPlusRGB BlendWith, float howMuchBlending, ProcessState state) : base(source, state) {
			rgbIn = source;
			imgB = BlendWith;
			rgbOut = new BitmapPlusRGB(new Bitmap(rgbIn.Width, rgbIn.Height, rgbIn.PixelFormat));
			this.state = state;
			if (howMuchBlending >= 0 && howMuchBlending <= 1) { imgATranslucence = howMuchBlending; }
			// Resampling to the source's width and height keeps the row pointers of both images in
			// step, byte for byte.
			if ((rgbIn.SizeBytes != imgB.SizeBytes) || rgbIn.Width != imgB.Width) {
				imgB = (BitmapPlusRGB)imgB.ResampleGDI(rgbIn.Width, rgbIn.Height, System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic);
			}
		}
		public unsafe override bool ProcessScanLine() {
			int x = state.DataCounts.Counters["X"];
			int y = state.DataCounts.Counters["Y"];
			int yMax = rgbIn.Height;
			int xMax = rgbIn.Width;
			if (!rgbIn.Locked) { rgbIn.Lock(System.Drawing.Imaging.ImageLockMode.ReadOnly); }
			if (!imgB.Locked) { imgB.Lock(System.Drawing.Imaging.ImageLockMode.ReadOnly); }
			// The output must be writable, so a lock held in another mode is released and taken
			// again as ReadWrite.
			if (!rgbOut.Locked || rgbOut.LockMode != ImageLockMode.ReadWrite) {
				if (!rgbOut.Locked) { rgbOut.Lock(System.Drawing.Imaging.ImageLockMode.ReadWrite); } else {
					rgbOut.UnLock(); rgbOut.Lock(System.Drawing.Imaging.ImageLockMode.ReadWrite);
				}
			}
			int bpp = rgbIn.BytesPerPixel;
			//prep pointers
			byte* itIn = null, itImgB = null, itOut = null;
			itIn = rgbIn.p_Y_Ptr(y);
			itImgB = imgB.p_Y_Ptr(y);
			itOut = rgbOut.p_Y_Ptr(y);
			//starting point
			itIn += (x * 3);
			itImgB += (x * 3);
			itOut += (x * 3);
			while (x < xMax) {
				//in * alpha + imgB * (1-alpha)
				//in blue
				short tA1, tA2;
				// Each channel product is truncated on its own before the two are summed. With
				// weight 0.25, a source value of 200 and an imgB value of 100, the output is 50 +
				// 75 = 125.
				tA1 = (short)((*itIn++) * imgATranslucence);
				tA2 = (short)((*itImgB++) * (1f - imgATranslucence));
				*itOut++ = (byte)(tA1 + tA2);
				//in green
				tA1 = (short)((*itIn++) * imgATranslucence);
				tA2 = (short)((*itImgB++) * (1f - imgATranslucence));
				*itOut++ = (byte)(tA1 + tA2);
				//in red
				tA1 = (short)((*itIn++) * imgATranslucence);
				tA2 = (short)((*itImgB++) * (1f - imgATranslucence));
				*itOut++ = (byte)(tA1 + tA2);
				//reset for next pixel
				++x;
				if (x == xMax) {
					state.DataCounts.Counters["X"] = 0; state.DataCounts.Counters["Y"]++;
				}
			}
			//test for end condition
			if (state.DataCounts.Counters["Y"] >= yMax) {
				// Completion is set only once the counter has moved past the last row, and only
				// then are the three locks released.
				state.ProcessComplete = true;
				rgbIn.UnLock();
				rgbOut.UnLock();
				imgB.UnLock();
			}
			return state.ProcessComplete;
		} //end ProcessScanLine
	}
}
