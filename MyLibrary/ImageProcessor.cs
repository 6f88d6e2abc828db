using System;
using System.Drawing;

namespace MyLibrary
{
	/// <summary>
	/// ImageProceesor abstract class extends ImageScanner
	/// added Filterbounds and compare new pixel method
	/// </summary>
	public abstract class ImageProcessor:ImageScanner
	{
		/// <summary>
		/// method override just calls Cleanup
		/// </summary>
		public override void Abort()
		{
			// Abort only releases bitmaps through Cleanup and leaves the counters untouched.
			this.Cleanup ();
		}

		/// <summary>
		/// releases any locked bitmaps held by the processor
		/// </summary>
		public abstract void Cleanup();

		/// <summary>
		/// added radial adjsutment calculator to the base class - especially for future use
		/// </summary>
		/// <param name="x">x location of pixel</param>
		/// <param name="y">y location of pixel</param>
		/// <returns>returns a double value ranging from 0.0 to 1.0 as the center is farther
		/// away from the origin pixel, the result will get smaller</returns>
		protected internal virtual double GetRadialAdjustment( int x, int y)
		{
			// The distance used is the sum of the x and y offsets, not a straight-line distance,
			// so the shape of the falloff is a diamond.
			int tempRadius = 0;
			// get length of line between current point and center
			tempRadius = Math.Abs(circleCenter.X - x ) + Math.Abs(circleCenter.Y - y ); 
			// if the distance between the up the center y and x is greater than the radius
			// then it should calculate to 0.0 or 0%
			if( tempRadius > circleRadius ) return 0.0; 
			// Worked example: radius 10 and distance 4 gives (10-4)/10 = 0.6; distance 0 gives 1.0
			// and distance 10 gives 0.0. A radius of 0 only gets this far when the distance is
			// also 0, and then the division is 0/0.
			double calc = (double)1.0 * 
				((double)((Math.Abs (tempRadius - circleRadius)) / (double)circleRadius));
			return calc;
		}
		// these booleans are set by the Properties below
		protected bool _applyOptimize = false;
		/// <summary>
		/// When false, both UseOriginalPixel overloads return false and the new pixel is always
		/// kept.
		/// </summary>
		protected bool _applyThreshold = false;
		protected bool _adjustRadially = false;

		// so the threshold is settable by the end user
		protected bool _thresholdPositive = true;
		/// <summary>
		/// The threshold is compared with a sum of absolute channel differences, so for RGB it
		/// ranges from 0 to 765.
		/// </summary>
		protected int _threshold = 5;
		/// <summary>
		/// The bounds check in the kernel loop runs only once this is false, and only
		/// ApplyThreshold clears it.
		/// </summary>
		protected bool _noFilterBounds = true;
		protected Point circleCenter;
		protected int circleRadius;

		// local values used to accumulate output values in the scanlineprocessor
		protected ColorSpace.RGBStruct rgb;
		/// <summary>
		/// YUV struct for YUV calculations
		/// </summary>
		protected ColorSpace.YUVStruct yuv;
		/// <summary>
		/// HSL struct for HSL calculations
		/// not currently used
		/// </summary>
		protected ColorSpace.HSLStruct hsl;

		/// <summary>
		/// local variable to hold actual gray calculation
		/// </summary>
		protected int grayPixel;

		public ImageProcessor(ProcessState state):base(state)
		{
		}
		/// <summary>
		/// optimizes edge detected livewire images
		/// </summary>
		public bool ApplyOptimization
		{
			set{ _applyOptimize = value;}
			get { return _applyOptimize; }
		}
		/// <summary>
		/// sets whether or not to use the bounds filter
		/// </summary>
		public bool ApplyThreshold
		{
			// Setting this to false does not set _noFilterBounds back to true, so the bounds check
			// stays on once it has been enabled.
			set{ 
				   _applyThreshold = value;
				if(_applyThreshold)
					_noFilterBounds = false;
			}
			get   { return _applyThreshold; }
		}

		/// <summary>
		/// switches setting to use either postive or negative
		/// </summary>
		public bool ThresholdNegative
		{
			// Stored inverted, so the default of _thresholdPositive = true means ThresholdNegative
			// starts as false.
			set{ _thresholdPositive = !value;}
			get{ return !_thresholdPositive; }
		}
		/// <summary>
		/// sets the comparison threshold
		/// </summary>
		public int ThresholdValue
		{
			set{ _threshold = value;	}
			get{ return _threshold;	}
		}

		/// <summary>
		/// compares pixel to see if new pixel should be used - all new image processors will use this function
		/// to filter their results
		/// </summary>
		/// <param name="newRGB">newRGB is the new pixel byte</param>
		/// <param name="originalRGB">originalSTRUCT is the original pixel struct</param>
		/// <returns>returns a bool whether to use new color value or the original</returns>
		protected internal virtual unsafe bool UseOriginalPixel(ColorSpace.RGBStruct newRGB, byte* originalRGB)
		{
			// The result means "keep the source pixel"; false keeps the new value.
			bool useOriginal = false;
			if( _applyThreshold )
			{
				int nPixel = 0;
				// The comparison reads the rgb field rather than newRGB; the original pixel is
				// read in blue, green, red byte order.
				nPixel = Math.Abs((byte) rgb.b - *originalRGB);
				nPixel += Math.Abs((byte) rgb.g - *(originalRGB+1));
				nPixel += Math.Abs((byte) rgb.r - *(originalRGB+2));
				// if new pixel is brighter, and we want brighter TRUE == TRUE
				if( _thresholdPositive && nPixel  > _threshold)
					useOriginal = false;
				// if new pixel is blacker and we want negative TRUE == FALSE
				else if(!_thresholdPositive && nPixel < _threshold)
					useOriginal = false;
				else
					useOriginal = true;
			}
			return useOriginal;
		}

		/// <summary>
		/// determines if new pixel will not exceed brightness defined by UI via bounds slider
		///   if it exceeds brightness then the original RGB will be mapped so that the image is not distorted
		/// <param name="newYUV">newYUV represents the new YUV pixel value</param>
		/// <param name="originalYUV">original YUV Yuv value</param>
		/// <returns>true to use original pixel, false to use new</returns>
		/// </summary>
		protected internal virtual unsafe bool UseOriginalPixel(ref ColorSpace.YUVStruct newYUV, byte* originalYUV)
		{
			bool useOriginal = false;
			if( _applyThreshold )
			{
				int nPixel = 0;
				// Only the Y byte, the first byte at originalYUV, is compared; U and V are
				// ignored.
				nPixel = Math.Abs((byte) newYUV.Y - *originalYUV);
				// if new pixel is brighter, and we want brighter TRUE == TRUE
				if( _thresholdPositive && nPixel  > _threshold)
					useOriginal = false;
				// if new pixel is blacker and we want negative TRUE == FALSE
				else if(!_thresholdPositive && nPixel < _threshold)
					useOriginal = false;
				else
				{
					// if we use the original pixel, set new brightness 
					// so that it displays sharper edges rather than softer edges
					useOriginal = true;
					// In negative mode this branch never keeps the original. It pulls Y back
					// toward the source by the amount over the threshold. Example: threshold 5,
					// source 100, new 90 gives nPixel 10, so Y becomes 90+5 = 95.
					if( !_thresholdPositive )
					{
						// if new pixel is darker than original, set it to default threshold value
						useOriginal = false;
						int tempY = 0;
						tempY = newYUV.Y - *originalYUV;
						if( tempY < 0 )
							newYUV.Y = newYUV.Y + ( nPixel - _threshold );
						else
							newYUV.Y = newYUV.Y - ( nPixel - _threshold );
					}
				}
			}
			return useOriginal;
		}
	}
}
