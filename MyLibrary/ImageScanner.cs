using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace MyLibrary
{
	/// <summary>
	/// ImageScanner is the base class for all image processing classes
	///     whichever class inherits ImageScanner will gain the ability 
	///     to make changes to an image, using the local pointer and local image manipulation structes
	///		ImageScanner has abstract methods that are desinged to process a line of an image at a time
	///		All functions use a ProcessState struct to keep various 
	///		counters and data about the processes current state
	/// </summary>
	public abstract class ImageScanner
	{
		// store state passed in via consutructor
		/// <summary>
		/// ProcessState struct passed into image scanner via constructor
		/// is used to track the state of the Iamge Scanner
		/// including X,Y coordinates being process, the amount of data left
		///  to be processed in the Image Scanner's data source 
		///  etc
		/// </summary>
		public ProcessState state;

		/// <summary>
		/// the srcHeight and srcWidth are populated from the width and height of the BitmapPlus class passed
		/// 
		/// </summary>
		public int srcHeight, srcWidth;
		/// <summary>
		/// number of bytes per pixel 
		/// </summary>
		public int nBytes;

		/// <summary>
		/// place holder for scanning an image - 
		/// create a scanline processor method that will be called 
		/// to process enough of an image to update the progress bar
		/// </summary>
		/// <returns>returns bool, if false, it means the local process is complete</returns>
		public abstract bool ProcessScanLine( ); 
		/// <summary>
		/// calculates the progress each iteration of Scanline processing
		/// </summary>
		/// <returns>a float in the range of 0.0 to 1.0 percent</returns>
		public abstract float calcProgress();

		/// <summary>
		/// Abort force cleans up any locked bitmaps if a thread is aborted
		/// 
		/// </summary>
		public abstract void Abort();

		/// <summary>
		/// constructor takes struct processStateStruct as a parameter
		/// </summary>
		/// <param name="state">processStateStruct used to track the current state of the image scanner</param>
		public ImageScanner(ProcessState state)
		{
			// The counter keys are created on the state object passed in, so a caller that keeps
			// its own reference sees the same X, Y and batchCount counters.
			this.state = state;
			// setup all the keys necessary
			this.state.DataCounts.New("X");
			// Derived scanners read Counters["X"] and Counters["Y"] on every call, so these keys
			// must exist before the first ProcessScanLine.
			this.state.DataCounts.New("Y");
			this.state.DataCounts.New("batchCount");
			// save local copy of state passed in
			this.state = state;
		}

		/// <summary>
		/// required - virtual property that will be overriden by child classes
		/// </summary>
		public virtual float Progress
		{
			// Progress is always derived from the counters, so it only moves when a derived
			// scanner advances them.
			get { return calcProgress(); }
		}

		/// <summary>
		/// all Image Processors should implement a reset method that calls this one to reset the counters
		/// </summary>
		public virtual void Reset(Object data)
		{
			// Only X and Y are cleared; batchCount and ProcessComplete keep whatever values they
			// had.
			state.DataCounts.Counters["X"] = 0;
			state.DataCounts.Counters["Y"] = 0;
		}
			

	}
}
