using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace MyLibrary
{
	/// <summary>
	/// Applies a convolution kernel to an image, either on the RGB channels or on the Y channel;
	/// pixels whose edge value is below the luminosity sensitivity are left alone
	/// </summary>
	public class KernelApplicator3Way:ModelProcessor
	{
		// arranged in rows and columns, row[0]is top 
		private int[,] k;
		/// <summary>
		/// This is the renormalizing divisor; 0 is replaced by 1 so the division never fails.
		/// </summary>
		private int kDiv;
		// convenience referece to image values which are required often in the inner loop - 
		// avoids the step instruction needed to get the same values via the image object
		// or the byte pointer , kernel functions are sometimes some of the only operators
		// requiring extensive memory access and iteration
		private int dstHeight;
		private int dstWidth;
		private int kSize;
		/// <summary>
		/// This is the bitmap stride in bytes, which includes row padding. Rows must be stepped by
		/// this value, not by width*3.
		/// </summary>
		private int widthPadded;
		/// <summary>
		/// Subtracting this from the stride at the end of each kernel row moves the pointer to the
		/// start of the kernel window on the next image row.
		/// </summary>
		private int kBytesAcross;
		/// <summary>
		/// Example: a size 3 kernel gives radius 1. Even sizes center off by one, because the shift
		/// drops the remainder.
		/// </summary>
		private int kRadius;
		private byte[] edgesArr;
		private KernelBase kernel;
		private bool doGrayConvert;
		/// <summary>
		/// This default is overwritten by the constructor argument.
		/// </summary>
		private int minLuminousity = 24;

		/// <summary>
		/// same for 3 way kernel
		/// </summary>
		/// <param name="srcBitmapWraper">source</param>
		/// <param name="lumiSensitivity">luminous sensitivity
		/// if pixel is below specific luminousity, 
		/// naturally it will be left alone</param>
		/// <param name="edgeDectectedArr">byte matrix of 0-255 for edge detect</param>
		/// <param name="kernel">use a convolution kernel</param>
		/// <param name="state">progress tracker</param>
		public KernelApplicator3Way(BitmapPlusRGB srcBitmapWraper, 
			int lumiSensitivity,
			byte[] edgeDectectedArr,
			KernelBase kernel,
			ProcessState state):base(srcBitmapWraper,state )
		{
			// this constructor initializes the output bitmap: not the 
			// input bitmap
			rgbOut = new BitmapPlusRGB(
				new Bitmap(srcBitmapWraper.Width, srcBitmapWraper.Height, 
				srcBitmapWraper.PixelFormat));
			edgesArr = edgeDectectedArr;
			//get input and output image dimensions and format
			srcHeight   = rgbIn.Height;
			srcWidth    = rgbIn.Width;
			dstHeight   = this.srcHeight;
			dstWidth    = this.srcWidth;
			nBytes      = rgbIn.BytesPerPixel;

			// The bitmaps are locked before WidthPadded is read, and the scan loop never locks
			// them itself.
			LockBitmaps();
			widthPadded = rgbIn.WidthPadded;
			this.kernel = kernel;
			MakeLocalKernel();

			kDiv = kernel.RenormFactor;
			if( kDiv == 0 )
				kDiv = 1;

			/// kernel size constants for speed
			kSize		= kernel.Size;
			/// kernelBytesAcross to avoid bitshifting repeatedly
			kBytesAcross = nBytes * kSize;
			// kernelRadius = 1/2 kernelSize - to center the location of the kernal application
			kRadius		= kSize >> 1;

			minLuminousity = lumiSensitivity;
		}

		/// <summary>
		/// to reset the kernel 
		/// </summary>
		/// <param name="data">always a kernel base passed in as an object</param>
		public override void Reset(Object data)
		{
			base.Reset(data);
			// The cast throws if the data passed is not a KernelBase.
			KernelBase kern = (KernelBase)data;
			kernel = kern;
			MakeLocalKernel();
			/// reset the local variables
			kDiv = kernel.RenormFactor;
			if( kDiv == 0 )
				kDiv = 1;

			/// kernel size constants for speed
			kSize		= kernel.Size;
			/// kernelBytesAcross to avoid bitshifting repeatedly
			kBytesAcross = nBytes * kSize;
			// kernelRadius = 1/2 kernelSize - to center the location of the kernal application
			kRadius		= kSize >> 1;
		}

		/// <summary>
		/// Kernel property, to expose kernal to outside callers
		/// </summary>
		public KernelBase Kernel
		{
			get{ return kernel; }
			// Setting this rebuilds the local copy in k and updates kSize and kDiv, as Reset
			// does.
			set
			{
				kernel = value;
				MakeLocalKernel();
				kDiv = kernel.RenormFactor;
				if( kDiv == 0 )
					kDiv = 1;
				kSize		= kernel.Size;
				kBytesAcross = nBytes * kSize;
				kRadius		= kSize >> 1;
			}
		}

		/// <summary>
		/// makes a local copy of the kernel coefficients
		/// </summary>
		private void MakeLocalKernel()
		{
			int ks = kernel.Size;
			k = new int[ks,ks];
			for( int r = 0; r < ks; r++)
			{
				for( int  c = 0; c < ks; c++)
				{
					// The copy keeps the inner loop off the kernel object and its property access.
					k[r,c] = kernel.Kernel[r,c];
				}
			}
		}

		public bool ConvertToGray
		{
			get { return doGrayConvert; }
			set { doGrayConvert = value; }
		}

		/// <summary>
		/// ProcessScanLine is the workhorse of this class - populates the output image
		/// with the effects of a convolving a kernal of the current kernel size
		/// </summary>
		/// <returns>true when the whole image has been processed, false if there is more to do</returns>
		public override unsafe bool ProcessScanLine()
		{
			// convenience items for inner loop
			int x = state.DataCounts.Counters["X"]; 
			int y = state.DataCounts.Counters["Y"];
			int u = 0, v = 0, convVal = 0; 
			// these are used only for YUV for chroma
			int u1 = 0;
			int v1 = 0;

			byte * kernPtr = null, dstPtr, srcPtr = null;

			dstPtr =  rgbOut.p_Y_Ptr (y);
			srcPtr =  rgbIn.p_Y_Ptr (y);

			srcPtr = srcPtr + (x * 3);
			dstPtr = dstPtr + (x * 3);
			
			// prepare image buffers, convolve each pixel; near the borders only the pixels inside the image are used
			while(x < srcWidth)
			{
				// if part of the kernel falls outside the image, convolve the inner part and renormalize
				if(x-kRadius < 0 || x+kRadius >= srcWidth
					||y-kRadius < 0 || y+kRadius >= srcHeight)
				{
					// Only the coefficients that fall inside the image are summed, so borders are
					// renormalized by their own weight. Example: at a corner of a 3x3 box kernel 4
					// cells are used and divClr is 4.
					int divClr = 0;
					v = y-kRadius;
					for(int k1 = 0; k1 < kSize; k1++)
					{
						u = x-kRadius;
						for(int k2 = 0 ; k2 < kSize; k2++)
						{
							if( v < srcHeight && 
								u < srcWidth && 
								u >= 0 && v >= 0)
							{
								// using base image pointing to correct line...
								convVal = this.k[k1,k2];
								// pxyPtr is called for every tap here, which is slower but handles
								// the clipped edges.
								kernPtr = rgbIn.pxyPtr(u, v);
								if( !UseAltCSpace )
								{
									rgb.b			+= *kernPtr * convVal;
									rgb.g			+= (*++kernPtr * convVal);
									rgb.r			+= (*++kernPtr * convVal);
								}
								else
								{
									grayPixel		+= (*kernPtr * convVal);
									// The condition k2 == k1 with k1 == kRadius picks the center
									// tap. In alt space the bytes are taken as Y, U, V.
									if(k1 == kRadius && k2 == k1)
									{   // take the chroma of the center pixel
										u1	= *++kernPtr;
										v1	= *++kernPtr;
									}
								}
								// accumulate the coefficients used for renormalizing
								divClr		+= convVal;
							}
							u++;
						}
						v++;
					}
					// center adjustment after convolution , real uglyness on the edge
					if(divClr != 0)
						if(!UseAltCSpace)
						{
							rgb.r = rgb.r/divClr;
							rgb.b = rgb.b/divClr;
							rgb.g = rgb.g/divClr;
						}
						else
						{
							// If divClr is 0, as with zero-sum edge kernels, the accumulated sums
							// are left unscaled.
							grayPixel = grayPixel / divClr;
						}				
				}
				else // kernel convolution over the full neighborhood
				{
					kernPtr = rgbIn.pxyPtr(x-kRadius , y-kRadius);
					for(int k1 = 0; k1 < kSize; k1++)
					{
						for(int k2 = 0; k2 <kSize; k2++)
						{
							convVal = this.k[k1,k2];
							// convolve with the appropriate k values
							if( !UseAltCSpace )
							{
								rgb.b			+= (*kernPtr++ * convVal);
								rgb.g			+= (*kernPtr++ * convVal);
								rgb.r			+= (*kernPtr++ * convVal);
							}
							else
							{
								grayPixel		+= (*kernPtr * convVal);
								if( k1 == kRadius && k2 == k1 )
								{
									// For the center tap the pointer advances 1+1+1 bytes as it
									// reads U and V, so it steps 3 bytes in all, the same as the
									// other taps.
									kernPtr		+= 1;
									u1			= *kernPtr++;
									v1			= *kernPtr++;
								}
								else
									kernPtr		+= 3;
							}
						}
						// jump to next line, last src must be adjustd by the amount we're going to step, 
						// push the adjusted page over by the difference between 
						//srcWidth and kernalSize of line widths over 
						kernPtr += widthPadded - kBytesAcross;
					}
					//		Common fault in using kernel - don't forget to divide by kernel coefficient
					// The process of convolving averages the output by the number of coefficients
					//rendering the result 1/255 bright and not visible to the human eye.  Its white, but
					// barely visible!
					if(!UseAltCSpace)
					{
						// Without this division the summed products are out of range; the clamp
						// below then limits them to 0..255.
						rgb.r = rgb.r / kDiv;
						rgb.b = rgb.b / kDiv;
						rgb.g = rgb.g / kDiv;
					}
					else
					{
						grayPixel = grayPixel / kDiv;
					}
				}
				// do we use low part of range?  
				if( !UseAltCSpace )
				{
					if(rgb.r > 255)	rgb.r = 255;
					if(rgb.r < 0)	rgb.r = 0;
					if(rgb.g > 255)	rgb.g = 255;
					if(rgb.g < 0)	rgb.g = 0;
					if(rgb.b > 255)	rgb.b = 255;
					if(rgb.b < 0)	rgb.b = 0;
					// sensitive to low luminous areas
					if( edgesArr[y*rgbIn.Width+x] < minLuminousity )
					{
						*dstPtr++ = *srcPtr++;
						*dstPtr++ = *srcPtr++;
						*dstPtr++ = *srcPtr++;
					}
					else if(!_noFilterBounds && 
								UseOriginalPixel(rgb,srcPtr))
					{
						*dstPtr++ = *srcPtr++;
						*dstPtr++ = *srcPtr++;
						*dstPtr++ = *srcPtr++;
					}
					else
					{
						*dstPtr++ = (byte) rgb.b;
						*dstPtr++ = (byte) rgb.g;
						*dstPtr++ = (byte) rgb.r;
						// srcPtr has to advance in step with dstPtr in every branch, or the source
						// and output get out of alignment.
						srcPtr+=3;
					}
				}
				else
				{   // if using y-channel being convolved, Y value by default so check minLuminousity as in the RGB
					// case and reset top valid UV value at grayPixel
					if(grayPixel>255)
						grayPixel = 255;
					if(grayPixel<0)
						grayPixel = 0;
					// The minLuminousity value determines 
					// sensitivity to minumums in the source image Y channel
					//construct a YUV structure
					yuv.Y = grayPixel;
					//We save the u and v values in rgb calculations if our keep/cutoff factor is in place
					yuv.U = u1;
					yuv.V = v1;

					//  If we're using the minimum the shdaows will allow a darkening, 
					if( edgesArr[y*rgbIn.Width+x] < minLuminousity )
					{
						// ***********************************
						// Need to adjust the new value of the shadows to reflect the difference between the  
						// max of the area we're comparing and the old value, scaled by the sensitivity factor
						// ***********************************
						double exceed = grayPixel - *srcPtr;
						// Example: source Y 100 and convolved Y 140 gives 20*0.635 = 12.7, so the
						// output is 112.
						double partialExceed = exceed/2;
						partialExceed *= .635;
						grayPixel = (int)((double)*srcPtr + partialExceed);

						*dstPtr++ = (byte)(((double)*srcPtr) + partialExceed);
						*dstPtr++ = (byte)u1;
						*dstPtr++ = (byte)v1;
						srcPtr+=3;
					}
					else if(!_noFilterBounds && UseOriginalPixel(ref yuv,srcPtr))
					{
						*dstPtr++ = *srcPtr++;
						*dstPtr++ = *srcPtr++;
						*dstPtr++ = *srcPtr++;
					}
					else
					{
						*dstPtr++ = (byte)grayPixel;
						*dstPtr++ = (byte)u1;
						*dstPtr++ = (byte)v1;
						srcPtr+=3;
					}
				}

				// *******************************
				//  knock down on the speckles where we can
				//  speckles tend to be seen as isolated, so knock them back if you can
				//  the smoothing operator does an adequate job on preexisting images by taking low-lying 
				//  noise down below the cutoff point
				// *******************************
				if(_applyOptimize && x > 1)
				{
					// This averages the pixel just written into the one before it, then skips a
					// pixel. The skipped pixel's output bytes are never written here.
					int t = 0;
					int px = t, py = t, pz = t;
					// read the three channels of the pixel two places back
					byte* prevPtr = dstPtr - 9;
					px = *prevPtr++;   py = *prevPtr++;   pz = *prevPtr++;
					// the previous pixel becomes the average of the pixel two back and the current pixel
					*prevPtr++ = (byte)(((float)(*(dstPtr-3))+(float)px)/2f);
					*prevPtr++ = (byte)(((float)(*(dstPtr-2))+(float)py)/2f);
					*prevPtr++ = (byte)(((float)(*(dstPtr-1))+(float)pz)/2f);
					// fast forward destination and source to keep everything aligned
					if( x + 2 < srcWidth )
					{
						dstPtr+=3;
						// Both pointers move together so the columns stay in alignment after the skip.
						srcPtr+=3; 
						// knock back adjustment
						x+=2;
					}
					else
						x++;
				}
				else
					x++;
				// clear the accumulators for the next pixel
				if(!UseAltCSpace)
					rgb.r = rgb.b = rgb.g = 0;
				else
					grayPixel = 0;
				
				// The >= test also guards the end of the row after the x+=2 step.
				if( x >= srcWidth )
				{
					state.DataCounts.Counters["X"] = 0;
					state.DataCounts.Counters["Y"]++;				
				}
			}
			// finished flag set to false unless hit bottom of image
			state.ProcessComplete = false;
			if( state.DataCounts.Counters["Y"] >= rgbIn.Height )
			{
				state.ProcessComplete = true;
				// Once done the bitmaps are unlocked. Reset must be followed by locking again
				// before further scanning.
				rgbIn.UnLock();
				rgbOut.UnLock();
			}
			return state.ProcessComplete;
		}
	}
}
