using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

namespace MyLibrary
{
	public class Utility
	{
		/// <summary>
		/// Gif is listed here but DetermineFileType maps ".gif" to AudioVideo, so Gif comes back
		/// only where a caller sets it directly.
		/// </summary>
		public enum ImageFileType { Jpg, Bmp, Gif, Tif, Png, Ico, AudioVideo, UnKnown };

		private const int HORZRES = 8;
		private const int VERTRES = 10;

		//Screen capture calls
		[DllImport("gdi32.dll")]
		static extern bool BitBlt (IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight,	IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

		/// <summary>
		/// Capture the screen.
		/// </summary>
		/// <returns></returns>
		public static Bitmap CaptureScreen ()
		{
			// Capture size is the primary display's HORZRES by VERTRES, so only the primary screen
			// is grabbed, starting at its top-left corner.
			int hDesk = User32.GetWindowDC (User32.GetDesktopWindow ());
			int hSrcDC = GDI32.CreateCompatibleDC (hDesk);
			int hBitmap = GDI32.CreateCompatibleBitmap (hDesk, GDI32.GetDeviceCaps (hDesk, HORZRES), GDI32.GetDeviceCaps (hDesk, VERTRES));
			GDI32.SelectObject (hSrcDC, hBitmap);
			GDI32.BitBlt (hSrcDC, 0, 0, GDI32.GetDeviceCaps (hDesk, HORZRES), GDI32.GetDeviceCaps (hDesk, VERTRES), hDesk, 0, 0, (int) CopyPixelOperation.SourceCopy);
			// FromHbitmap copies the pixels into a managed bitmap, which is why the GDI bitmap can
			// be deleted right after.
			Bitmap returnBit = System.Drawing.Image.FromHbitmap (new IntPtr (hBitmap));
			// Handles are released in reverse order of creation; the desktop DC goes back to the
			// same window that GetWindowDC was called on.
			User32.ReleaseDC (User32.GetDesktopWindow (), hDesk);
			GDI32.DeleteDC (hSrcDC);
			GDI32.DeleteObject (hBitmap);
			return returnBit;
		}
		/// <summary>
		/// Determines the image file type enase on the file's name's extension.
		/// </summary>
		/// <param name="fileName">Full file path and name.</param>
		/// <returns>Returns an image file type.</returns>
		public static ImageFileType DetermineFileType (String fileName, bool dummyParamSendAnything)
		{
			String fileExtension = "";

			try
			{
				// GetExtension throws on invalid path characters; any exception becomes UnKnown
				// instead of reaching the caller.
				fileExtension = Path.GetExtension (fileName);
			}
			catch
			{
				return ImageFileType.UnKnown;
			}

			return DetermineFileType (fileExtension);
		}
		/// <summary>
		/// Helper function for DetermineFileType, takes the file extension as input.
		/// </summary>
		/// <param name="fileExtension">Extension of image file to examine.</param>
		/// <returns>ImageFileType enumerator for the extension.</returns>
		public static ImageFileType DetermineFileType (String fileExtension)
		{
			// An empty extension (no dot in the name) is UnKnown; a null extension throws here.
			if (fileExtension.CompareTo ("") == 0) { return ImageFileType.UnKnown; }          //short circuit

			// Matching is case-insensitive, so ".JPG" and ".jpg" both give Jpg.
			String ext = fileExtension.ToLower ();

			if (ext.CompareTo (".jpg") == 0) { return ImageFileType.Jpg; }
			if (ext.CompareTo (".jpeg") == 0) { return ImageFileType.Jpg; }
			if (ext.CompareTo (".png") == 0) { return ImageFileType.Png; }
			if (ext.CompareTo (".tif") == 0) { return ImageFileType.Tif; }
			if (ext.CompareTo (".bmp") == 0) { return ImageFileType.Bmp; }
			if (ext.CompareTo (".ico") == 0) { return ImageFileType.Ico; }
			// ".gif" is grouped with the audio and video extensions and so is never reported as
			// Gif.
			if (ext.CompareTo (".mpg") == 0 || ext.CompareTo (".mpeg") == 0 || ext.CompareTo (".avi") == 0 || ext.CompareTo (".mov") == 0 || ext.CompareTo (".wmv") == 0 || ext.CompareTo (".wav") == 0 || ext.CompareTo (".mp3") == 0 || ext.CompareTo (".gif") == 0 || ext.CompareTo (".wma") == 0) { return ImageFileType.AudioVideo; }
			return ImageFileType.UnKnown;
		}
		/// <summary>
		/// The path with the platform's separator. Paths joined with backslashes name the same
		/// file under Mono, whose MONO_IOMAP maps them for file IO but not for GDI+, which loads
		/// and saves the images; on Windows nothing changes.
		/// </summary>
		public static String PlatformPath (String path)
		{
			return path == null ? null : path.Replace ('\\', Path.DirectorySeparatorChar);
		}
		/// <summary>
		/// MakeBitmapCopy() takes a bitmap and copies it's pixels to a new bitmap.
		/// </summary>
		/// <param name="OriginalBitmap">Input original image to copy.</param>
		/// <returns>A copy of the original image.</returns>
		public static Bitmap MakeBitmapCopy (Bitmap OriginalBitmap)
		{
			if (OriginalBitmap == null) { return null; }

			// The copy is always 24bpp RGB, so any alpha channel is dropped and transparent areas
			// come out as the fill colour.
			Bitmap newBitmap = new Bitmap (OriginalBitmap.Width, OriginalBitmap.Height, PixelFormat.Format24bppRgb);
			Graphics G = Graphics.FromImage (newBitmap);
			G.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			// The destination rectangle is the source size, so no scaling happens and the bicubic
			// mode has nothing to interpolate.
			G.DrawImage (OriginalBitmap, new Rectangle (0, 0, OriginalBitmap.Width, OriginalBitmap.Height));
			G.Dispose ();
			return newBitmap;
		}
		/// <summary>
		/// Get an array of image file names located in the given directory.
		/// </summary>
		/// <param name="directoryPath"></param>
		/// <returns></returns>
		public static String[] GetDirectoryImageFiles (String directoryPath)
		{
			String[] retArray = null;
			String[] jpgfiles = new String[0];
			String[] bmpfiles = new String[0];
			String[] pngfiles = new String[0];
			String[] tiffiles = new String[0];

			try
			{
				// One pattern per extension; ".jpeg" and ".tiff" files are not listed by these
				// patterns.
				jpgfiles = Directory.GetFiles (directoryPath, "*.jpg");
				bmpfiles = Directory.GetFiles (directoryPath, "*.bmp");
				pngfiles = Directory.GetFiles (directoryPath, "*.png");
				tiffiles = Directory.GetFiles (directoryPath, "*.tif");

			}
			catch { }
			//combine them and return the array
			int fCount = jpgfiles.Length + bmpfiles.Length + pngfiles.Length + tiffiles.Length;
			retArray = new String[fCount];
			int i = 0;
			// The result is grouped by type in the order jpg, bmp, png, tif, not sorted by name.
			foreach (String s in jpgfiles)
			{
				retArray[i++] = s;
			}
			foreach (String s in bmpfiles)
			{
				retArray[i++] = s;
			}
			foreach (String s in pngfiles)
			{
				retArray[i++] = s;
			}
			foreach (String s in tiffiles)
			{
				retArray[i++] = s;
			}
			return retArray;
		}
		/// <summary>
		/// Formats the passed in number with the specified decimal places.
		/// </summary>
		/// <param name="floatType"></param>
		/// <param name="places"></param>
		/// <returns></returns>
		public static String FormatPlaces (double floatType, int places)
		{
			String retStr;

			if (places == 0)
			{
				retStr = String.Format ("{0:F0}", floatType);
			}
			else if (places == 1)
			{
				retStr = String.Format ("{0:F1}", floatType);
			}
			else if (places == 2)
			{
				retStr = String.Format ("{0:F2}", floatType);
			}
			else if (places == 3)
			{
				retStr = String.Format ("{0:F3}", floatType);
			}
			else if (places == 4)
			{
				retStr = String.Format ("{0:F4}", floatType);
			}
			else if (places == 5)
			{
				retStr = String.Format ("{0:F5}", floatType);
			}
			else
			{
				retStr = String.Format ("{0:F2}", floatType);
			}

			return retStr;
		}
		/// <summary>
		/// Method: Randomize Array Of Strings.
		/// Randomize String Array's order
		/// </summary>
		/// <param name="pass the array of string"></param>
		/// <returns o you will get a string array randomized></returns>
		public String [] RandomizeArrayOfStrings (String [] arr)
		{
			// Seeded from the clock ticks, so two calls within the same tick give the same order.
			System.Random rnd = new System.Random ((int) System.DateTime.Now.Ticks);
			// The input array is left untouched; only the clone is shuffled.
			String [] arrRand = (String []) arr.Clone ();
			int i, j;
			String temp;

			for (i = 0; i < arr.Length; i++)
			{
				// Next(n) returns 0 to n-1, so j is in 0 to Length-2 and the last slot is never
				// chosen as a swap target; an empty array makes no calls.
				j = rnd.Next (arr.Length - 1);
				temp = arrRand[j];
				arrRand[j] = arrRand[i];
				arrRand[i] = temp;
			}
			return arrRand;
		}

		/// <summary>
		/// Helper class for caputuring the screen.
		/// </summary>
		private class GDI32
		{
			[DllImport ("GDI32.dll")]
			public static extern bool BitBlt (int hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, int hdcSrc, int nXSrc, int nYSrc, int dwRop);

			[DllImport ("GDI32.dll")]
			public static extern int CreateCompatibleBitmap (int hdc, int nWidth, int nHeight);

			[DllImport ("GDI32.dll")]
			public static extern int CreateCompatibleDC (int hdc);

			[DllImport ("GDI32.dll")]
			public static extern bool DeleteDC (int hdc);

			[DllImport ("GDI32.dll")]
			public static extern bool DeleteObject (int hObject);

			[DllImport ("GDI32.dll")]
			public static extern int GetDeviceCaps (int hdc, int nIndex);

			[DllImport ("GDI32.dll")]
			public static extern int SelectObject (int hdc, int hgdiobj);
		}
		/// <summary>
		/// Helper class for capturing the screen.
		/// </summary>
		private class User32
		{
			[DllImport ("User32.dll")]
			public static extern int GetDesktopWindow ();

			[DllImport ("User32.dll")]
			public static extern int GetWindowDC (int hWnd);

			[DllImport ("User32.dll")]
			public static extern int ReleaseDC (int hWnd, int hDC);
		}
	}
}
