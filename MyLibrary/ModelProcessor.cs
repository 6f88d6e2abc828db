using System;
using System.Drawing;
using System.Threading;
using System.Drawing.Imaging;


namespace MyLibrary
{
	/// <summary>
	/// The ModelProcessor class copies the input bitmap to the  
	/// output 
	/// </summary>
	public class ModelProcessor : ImageProcessor
	{
		///<summary>the input bitmap</summary>
		protected BitmapPlusRGB rgbIn;   
		///<summary>the ouput bitmap</summary>
		protected BitmapPlusRGB rgbOut;
		///<summary>is the local bitmap an alt-color space like Gray?</summary>
		protected bool			bBitmapIsAltCSpace;   

		/// <summary>
		/// constructor for ModelProcessor - any derived classes must pass a valid BitmapPlusRGB and Processstate 
		/// to ModelProcessor
		/// </summary>
		/// <param name="srcBitmapWraper">srcBitmapWraper is assigned to the local member rgbIn</param>
		/// <param name="state">process state controls if or how much of the source image to be processed</param>
		public ModelProcessor(BitmapPlusRGB srcBitmapWraper,
			ProcessState state):base(state)
		{
			// rgbIn is set only when the wrapper is non-null, but the next statement dereferences
			// the wrapper in every case.
			if( srcBitmapWraper != null )
				rgbIn  = srcBitmapWraper;
			// this constructor initializes the output bitmap: not the 
			// input bitmap
			rgbOut = new BitmapPlusRGB(
					new Bitmap(srcBitmapWraper.Width, srcBitmapWraper.Height, 
					srcBitmapWraper.PixelFormat));

			//get input and output image dimensions and format
			srcHeight = rgbIn.Height;
			// Derived scanners step through pixels at 3 bytes each whatever nBytes holds, so these
			// loops assume a 3-byte-per-pixel layout.
			srcWidth  = rgbIn.Width;
			nBytes    = rgbIn.BytesPerPixel;
		}

		/// <summary>
		/// Overrides Progress property so that we can exclude 
		/// processing of the source image.
		/// </summary>
		public override float Progress
		{
			// only Y values are relevant for the entire line we must 
			// allways process the entire line
			get { return calcProgress(); }
		}

		/// <summary>
		/// calcProgress calculates the progress
		/// </summary>
		/// <returns>float represents percentage of Y vs Dst Height</returns>
		public override float calcProgress()
		{
			int yProgress = state.DataCounts.Counters["Y"];
			// Example: with Y = 50 on a 200-line image this returns 0.25; it reaches 1.0 once the
			// last line is finished.
			float retVal = (float)yProgress/(float)rgbIn.Height;
			return retVal;
		}

		/// <summary>
		/// calls cleanup
		/// </summary>
		public override void Abort()
		{
			Cleanup ();
		}

		/// <summary>
		/// Allows access to the internal bitmap.
		/// </summary>
		public virtual BitmapPlusRGB FinishedImage
		{
			get
			{
				BitmapPlusRGB retVal = null;
				// Returns null until processing is complete, so a caller never receives a partly
				// written output.
				if( state == null )
					return retVal;
				if( rgbOut == null || state.ProcessComplete == false )  
					return retVal;
				return rgbOut;
			}
		}

		/// <summary>
		/// Allows access to the finished output lines so that progresive rendering may continue 
		/// even after rendering is stopped.
		/// </summary>
		public virtual byte[] FinishedScanLine
		{
			get
			{
				byte[] retVal = new byte[1];
				retVal[0] = 0;
				// short cut out when the image isn't ready
				if( rgbOut == null )
					return retVal;
				if( state == null )
					return retVal;
				// if there is no work to be had, then just return.
				if( state.DataCounts.Counters["Y"] == 0 )
					return retVal;
			
				// Returns the most recently finished line, Y-1. That line is read from the output
				// bitmap.
				retVal = rgbOut.GetScanLine(state.DataCounts.Counters["Y"] - 1);
				return retVal;
			}
		}

		/// <summary>
		/// previewPtr property returns a byte * pointer to 
		/// the line of the source out bitmap at Y
		/// </summary>
		/// <param name="Y">int thats the Y'th line of the source bitmap to return</param>
		/// <returns>returns a byte pointer the scanline</returns>
		public unsafe virtual byte* previewPtr(int Y)
		{
			byte* retVal = null;

			// short cut out when the image isn't ready
			if( rgbOut == null )
				return retVal;
			if( state == null )
				return retVal;
			// if there is no work to be had, then just return.
			if( state.DataCounts.Counters["Y"] == 0 )
				return retVal;
			
			// The Y argument is not checked against the counters, so lines that have not been
			// processed yet can still be requested.
			retVal = ((BitmapPlusRGB)rgbOut).p_Y_Ptr(Y);
			return retVal;
		}

		/// <summary>
		/// Cleanup, if called by the base class ImageScanner
		/// unlocks the local bitmaps
		/// </summary>
		public override void Cleanup()
		{
			if( rgbIn != null  && rgbIn.Locked  )
				rgbIn.UnLock();
			if(rgbOut != null )
			{
				if( rgbOut.Locked )
					rgbOut.UnLock();
				// Cleanup also disposes the output bitmap and sets it to null, so FinishedImage
				// returns null after an Abort.
				rgbOut.Bitmap.Dispose();
				rgbOut = null;
			}
		}

		/// <summary>
		/// useAltCSpace property is used to give access to local bool that tells us whether or not
		/// or not the caller wants to work in a different color space - for instance Gray scale
		/// </summary>
		public bool UseAltCSpace
		{
			get{ return bBitmapIsAltCSpace; }
			set{ bBitmapIsAltCSpace = value;}
		}

		/// <summary>
		/// Locks the input and output bitmaps in read and write mode
		/// </summary>
		public virtual void LockBitmaps()
		{
			// The input is only ever read, so a read-only lock is enough.
			if( rgbIn.Locked == false )  
				rgbIn.Lock (ImageLockMode.ReadOnly);
	
			if( rgbOut.Locked == false 
				|| rgbOut.LockMode != ImageLockMode.ReadWrite )
			{
				// The output is relocked if it is locked in any mode other than ReadWrite, because
				// the scan loops write through its pointers.
				if( rgbOut.Locked == false )
					rgbOut.Lock(ImageLockMode.ReadWrite);
				else
				{
					rgbOut.UnLock();
					rgbOut.Lock(ImageLockMode.ReadWrite);
				}
			}
		}

		/// <summary>
		/// ProcessScanLine does real work for Model Scan Line Processor
		/// copies the input bitmap into the output bitmap
		/// </summary>
		/// <returns>a bool indicating completion of work</returns>
		public override unsafe bool ProcessScanLine( )
		{
			// this is a 1 X Y Scanner (no neighborhood involved)
			int x = (int)state.DataCounts.Counters["X"]; 
			// ModelProcessor never calls LockBitmaps here, so the caller must lock both bitmaps
			// before the first call.
			int y = (int)state.DataCounts.Counters["Y"];

			byte* srcPtr =  null, dstPtr = null;

			dstPtr = rgbOut.p_Y_Ptr (y);
			srcPtr = rgbIn.p_Y_Ptr (y);

			// X is resumed mid-line, but the loop below always runs to the end of the line, so one
			// call finishes exactly one row.
			srcPtr = srcPtr + (x*3);
			dstPtr = dstPtr + (x*3);
			// prepare image buffers
			while(x < srcWidth)
			{
				*dstPtr++ = *srcPtr++; // blue source value
				*dstPtr++ = *srcPtr++; // green source value
				*dstPtr++ = *srcPtr++; // red source value
				// adjust counters
				x++;
				// The counters are updated only at the end of the row, so a half-finished line
				// leaves X unchanged.
				if(  x == srcWidth ) 
				{   // this executes only once per line scanned
					state.DataCounts.Counters["X"] = 0;
					state.DataCounts.Counters["Y"]++;				
				}
			}
			// if the Y counter is greater than the source height valeu
			// the process is over
			if(state.DataCounts.Counters["Y"] >= srcHeight)
			{
				// The locks are released once the last row is done; any further call would read
				// unlocked bitmaps.
				state.ProcessComplete = true;
				// release locks
				rgbIn.UnLock();
				rgbOut.UnLock();
			}
			// return process state: true == done, false == more to do
			return state.ProcessComplete;
		}	
	}
}
