using System.Drawing.Imaging;

namespace MyLibrary
{
	/// <summary>
	/// Adjusts the lightness of an image by adding a fixed amount 
	/// to the Y channel of every pixel, clamped to the range 0 to 255
	/// </summary>
	public class AdjustLightness:ModelProcessor
	{
		private ColorSpace _cs;

		/// <summary>
		/// This amount is added directly to Y; with negative values it darkens the image.
		/// </summary>
		private int lightnessAdj;
		/// <summary>
		/// AdjustLightness constructor sets up ColorSpace object and 
		/// calls its base to ModelProcessor base class
		/// </summary>
		/// <param name="srcBitmapWraper">BitmapPlusRGB srcBitmapWraper</param>
		/// <param name="lightnessAdjAmt">lightness adjust amount as an int</param>
		/// <param name="state">Process State object that controls the processing of an entire image</param>
		public AdjustLightness(BitmapPlusRGB srcBitmapWraper,
			int lightnessAdjAmt, ProcessState state):base(srcBitmapWraper, state )
		{
			_cs = new ColorSpace();
			lightnessAdj = lightnessAdjAmt;
		}

		/// <summary>
		/// Processes the image line by line, converting each pixel to YUV,
		/// adjusting its lightness and converting it back to RGB
		/// </summary>
		/// <returns> a bool indicating the process is complete: false, all the image has not been processed, 
		/// true, the image is completed</returns>
		public override unsafe bool ProcessScanLine()
		{
			// this is a 1 X Y Scanner (no neighborhood involved)
			int x = (int)state.DataCounts.Counters["X"]; 
			int y = (int)state.DataCounts.Counters["Y"];

			// Locking on every call lets processing resume after something else has unlocked the
			// bitmaps.
			LockBitmaps();

			byte* srcPtr = null, dstPtr = null;

			dstPtr = rgbOut.p_Y_Ptr (y);
			srcPtr = rgbIn.p_Y_Ptr (y);

			srcPtr = srcPtr + (x*3);
			dstPtr = dstPtr + (x*3);
			// source rgb to YUV conversions
			while(x < srcWidth)
			{
				rgb.b = *srcPtr++;
				rgb.g = *srcPtr++;
				rgb.r = *srcPtr++;
				yuv = _cs.pixel_RgbToYuv((int)rgb.r,
					(int)rgb.g,
					(int)rgb.b);
				// Clamping to 0..255 happens before converting back. Example: Y 240 plus 30
				// becomes 255, not 270.
				int tempY = yuv.Y + lightnessAdj;
				if( tempY > 255 )
					tempY = 255;
				if( tempY < 0 )
					tempY = 0;
				// U and V are passed through unchanged, so only the lightness changes.
				rgb = _cs.pixel_YuvToRgb((int)tempY,
					(int)yuv.U,
					(int)yuv.V );
				*dstPtr++ = (byte)rgb.b;
				*dstPtr++ = (byte)rgb.g;
				*dstPtr++ = (byte)rgb.r;
				x++;
				if( x == srcWidth )
				{
					state.DataCounts.Counters["X"] = 0;
					state.DataCounts.Counters["Y"]++;				
				}
			}
			if(state.DataCounts.Counters["Y"] >= srcHeight)
			{
				state.ProcessComplete = true;
				// Unlocking here means a later call has to lock again, which LockBitmaps does.
				rgbIn.UnLock();
				rgbOut.UnLock();
			}
			// return process state: true == done, false == more to do
			return state.ProcessComplete;
		}	
	}
}
