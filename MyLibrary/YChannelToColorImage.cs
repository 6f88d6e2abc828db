using System.Drawing;
using System.Drawing.Imaging;

namespace MyLibrary
{
	/// <summary>
	/// YchannelToColorChannel takes a byte array and a source bitmap and creates a Color image
	/// from the grayscale matrix
	/// </summary>
	public class YChannelToColorImage:ModelProcessor
	{
		// grayscale matrix param
		private byte[] grayMatrix;
		// local color structs
		ColorSpace.YUVStruct yuvClr;
		ColorSpace.RGBStruct rgbClr;
		// local colorspace object
		ColorSpace cs;
		// local source pixel values
		byte r, g, b;


		/// <summary>
		/// local constructor
		/// </summary>
		/// <param name="GrayChannel">grayscale matric</param>
		/// <param name="srcBitmapWraper">source bitmap required for colorspace</param>
		/// <param name="state">controls whose image is going to be processed</param>
		public YChannelToColorImage(byte[] GrayChannel,
			BitmapPlusRGB srcBitmapWraper,
			ProcessState state):base(srcBitmapWraper, state )
		{
			// super init
			if( srcBitmapWraper != null )
				rgbIn  = srcBitmapWraper;
			// local initialization
			grayMatrix = GrayChannel;
			// The output bitmap is allocated again here after the base constructor has already
			// allocated one.
			cs = new ColorSpace();
			yuvClr = new ColorSpace.YUVStruct();
			rgbClr = new ColorSpace.RGBStruct();

			// this constructor initializes the output bitmap: not the 
			// input bitmap
			rgbOut = new BitmapPlusRGB(
				new Bitmap(srcBitmapWraper.Width, srcBitmapWraper.Height, 
				srcBitmapWraper.PixelFormat));

			//get input and output image dimensions and format
			srcHeight = rgbIn.Height;
			srcWidth  = rgbIn.Width;
			nBytes    = rgbIn.BytesPerPixel;
		}

		/// <summary>
		/// ProcessScanLine takes the gray matrix 
		/// and composites the gray onto the color component to create a color image: 
		/// the Y value comes from the gray matrix, the U and V values from the source image
		/// </summary>
		/// <returns>true when the whole image has been processed, false if there is more to do</returns>
		public override unsafe bool ProcessScanLine()
		{
			// this is a 1 X Y Scanner (no neighborhood involved)
			int x = (int)state.DataCounts.Counters["X"]; 
			int y = (int)state.DataCounts.Counters["Y"];

			LockBitmaps();

			// make two local pointers, both incremented all the way across
			byte* srcPtr = null, dstPtr = null;
			// The gray matrix must hold at least width*height bytes laid out row by row without
			// padding.
			byte graySample = 0;

			// point to beginning of 2 lines, one dest, one source
			srcPtr = rgbIn.p_Y_Ptr (y);
			dstPtr = rgbOut.p_Y_Ptr (y);
			// offset the pointers to the current X
			srcPtr = srcPtr + (x*3);
			dstPtr = dstPtr + (x*3);

			r = g = b = 0;

			// grab the bytes in bgr order for src ptr
			while(x < srcWidth)
			{
				b = *srcPtr++;
				g = *srcPtr++;
				r = *srcPtr++;
				// get the corresponding byte from the gray matrix
				graySample = grayMatrix[y*srcWidth+x];
				// convert rgb source to yuvClr
				yuvClr = cs.pixel_RgbToYuv(r,g,b);
				// Y is taken from the gray matrix and chroma from the source. Example: a gray
				// value of 128 keeps the source pixel's hue at mid lightness.
				rgbClr = cs.pixel_YuvToRgb(graySample,
						yuvClr.U,
						yuvClr.V);
				// take the sample from the gray scale
				*dstPtr++ = (byte) rgbClr.b;
				*dstPtr++ = (byte) rgbClr.g;
				*dstPtr++ = (byte) rgbClr.r;
				// adjust counters
				x++;
			
				if(  x == srcWidth ) 
				{   // this executes only once per line scanned
					state.DataCounts.Counters["X"] = 0;
					state.DataCounts.Counters["Y"]++;				
				}
			}
			if(state.DataCounts.Counters["Y"] >= srcHeight)
			{
				state.ProcessComplete = true;
				rgbIn.UnLock();
				rgbOut.UnLock();
			}
			// return process state: true == done, false == more to do
			return state.ProcessComplete;
		}	

	}
}
