using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using System.IO;
using System.Drawing.Imaging;

namespace MyLibrary
{
	public class IOExtend
	{
		//instance vars
		private const String MIME_JPEG = "image/jpeg";
		private const String MIME_PJPEG = "image/pjpeg";
		private const String MIME_GIF = "image/gif";
		private const String MIME_BMP = "image/bmp";
		private const String MIME_TIFF = "image/tiff";
		private const String MIME_PNG = "image/png";

		/// <summary>
		/// Root names of CD-ROM drives, such as "D:\", filled once when the object is built.
		/// </summary>
		private String [] gReadOnlyDriveLetters;
		private int gReadOnlyDriveCount;
		//constructors
		public IOExtend ()
		{
			// The drive list is read only here, so a disc drive added later is not seen by this
			// instance.
			GetReadOnlyDriveInfo ();
		}
		//methods
		/// <summary>
		/// Saves a Bitmap image to disk as an Image file in various formats.
		/// </summary>
		/// <param name="bm"></param>
		/// <param name="path"></param>
		/// <param name="imgFmt"></param>
		/// <param name="quality"></param>
		public void SaveImage (Bitmap bm, String path, Utility.ImageFileType imgFmt, int quality)
		{
			if (bm == null) { return; }
			path = Utility.PlatformPath (path);

			if (imgFmt == Utility.ImageFileType.Jpg)
			{
				// FindCodecForType returns null when no JPEG encoder is registered.
				ImageCodecInfo ici = FindCodecForType (MimeTypeFromImageFormat (ImageFormat.Jpeg));
				EncoderParameters ep = new EncoderParameters (1);
				// Quality is passed unchecked; the JPEG encoder expects 0 to 100.
				EncoderParameter eparam = new EncoderParameter (System.Drawing.Imaging.Encoder.Quality, (long) quality);
				ep.Param [0] = eparam;
				bm.Save (path, ici, ep);
			}
			else if (imgFmt == Utility.ImageFileType.Tif)
			{
				ImageCodecInfo ici = FindCodecForType (MimeTypeFromImageFormat (ImageFormat.Tiff));
				EncoderParameters ep = new EncoderParameters (1);
				EncoderValue cv = EncoderValue.CompressionLZW;
				// TIFF is always written with LZW compression.
				EncoderParameter eparam = new EncoderParameter (System.Drawing.Imaging.Encoder.Compression, (long) cv);
				ep.Param [0] = eparam;
				bm.Save (path, ici, ep);
			}
			else if (imgFmt == Utility.ImageFileType.Bmp)
			{
				bm.Save (path, ImageFormat.Bmp);
			}
			else if (imgFmt == Utility.ImageFileType.Gif)
			{
				bm.Save (path, ImageFormat.Gif);
			}
			else if (imgFmt == Utility.ImageFileType.Ico)
			{
				// Icons are saved from a 32bpp ARGB copy at the source's own size.
				Bitmap tBm = new Bitmap (bm.Width, bm.Height, PixelFormat.Format32bppArgb);
				Graphics G = Graphics.FromImage (tBm);
				G.DrawImage (bm, new Rectangle (0, 0, tBm.Width, tBm.Height), new Rectangle (0, 0, tBm.Width, tBm.Height), GraphicsUnit.Pixel);

				tBm.Save (path, ImageFormat.Icon);

				tBm.Dispose ();
				// Forces collection so GDI+ memory from the temporary bitmap is reclaimed straight
				// away.
				GC.Collect ();
				GC.WaitForPendingFinalizers ();
				GC.Collect ();
			}
			else
			{
				// Png and any other type, including AudioVideo and UnKnown, are saved as PNG.
				bm.Save (path, ImageFormat.Png);  //Default to PNG for any other format...
			}
		}
		/// <summary>
		/// Checks it todetermine if the path is on a read-only CDRom drive.
		/// </summary>
		/// <param name="fileOrDirName"></param>
		/// <returns></returns>
		public bool IsPathOnROM (String fileOrDirName)
		{
			bool retVal = false;

			if (String.IsNullOrEmpty (fileOrDirName)) { return retVal; }
			//check first three chars
			int testLen;
			// Compares the first three characters with drive root names such as "D:\"; matching is
			// case-sensitive, so "d:\" does not match.
			if (fileOrDirName.Length >= 3) { testLen = 3; }
			else { testLen = fileOrDirName.Length; }

			String nameStr = fileOrDirName.Substring (0, testLen);

			if (gReadOnlyDriveCount > 0)
			{
				foreach (String s in gReadOnlyDriveLetters)
				{
					if (s.CompareTo (nameStr) == 0) { return true; }
				}
			}

			return retVal;
		}
		private void GetReadOnlyDriveInfo ()
		{
			gReadOnlyDriveLetters = new String [0];
			gReadOnlyDriveCount = 0;
			// Fixed room for 50 drives; more CD-ROM drives would throw, which the catch below
			// turns into an empty list.
			String [] driveLetters = new String [50];
			int count = 0;
			try
			{
				DriveInfo [] drives = DriveInfo.GetDrives (); //Look through the drives on the machine.
				DriveType driveType;
				foreach (DriveInfo d in drives)
				{
					driveType = d.DriveType;
					if (driveType == DriveType.CDRom)
					{
						driveLetters [count++] = d.Name;
					}
				}
			}
			catch (UnauthorizedAccessException)
			{
				return;
			}
			catch (Exception)
			{
				return;
			}

			if (count > 0)
			{
				gReadOnlyDriveLetters = new String [count];
				for (int i = 0; i < count; i++)
				{
					gReadOnlyDriveLetters [i] = driveLetters [i];
				}
			}

			gReadOnlyDriveCount = count;
		}
		/// <summary>
		/// Converts an image one file format type to another.
		/// </summary>
		/// <param name="jpgQuality"></param>
		/// <returns></returns>
		public bool ConvertDiskImage (String fileNameFull, Utility.ImageFileType toImageType, int jpgQuality)
		{
			// A fresh instance re-reads the drive list for every conversion.
			IOExtend ioe = new IOExtend ();
			if (ioe.IsPathOnROM (fileNameFull)) { return false; }

			Bitmap bm = (Bitmap) (Image.FromFile(Utility.PlatformPath(fileNameFull)));
			Bitmap tBm = Utility.MakeBitmapCopy (bm);

			int saveQuality = 85;
			if (toImageType == Utility.ImageFileType.Jpg) { saveQuality = jpgQuality; }
			else if (toImageType == Utility.ImageFileType.Png) { saveQuality = 6; }
			String fileName = Path.GetFileName (fileNameFull);
			String ext = Path.GetExtension (fileNameFull);
			// Replace removes every occurrence of the extension text, so "a.jpg.x.jpg" loses both
			// ".jpg" parts.
			if (ext != "") { fileName = fileName.Replace (ext, ""); }

			if (toImageType == Utility.ImageFileType.Jpg) { ext = ".jpg"; }
			else if (toImageType == Utility.ImageFileType.Png) { ext = ".png"; }
			else if (toImageType == Utility.ImageFileType.Tif) { ext = ".tif"; }
			else if (toImageType == Utility.ImageFileType.Bmp) { ext = ".bmp"; }
			else if (toImageType == Utility.ImageFileType.Gif) { ext = ".gif"; }
			else { MessageBox.Show ("Image Window does not support conversion to this type.  \n\nJPEG (.jpg), PNG (.png), TIF (.tif), Windows Bitmap (.bmp), \nand GIF (.GIF) formats are the currently supported image formats...", "Conversion to this type is not supported, sorry...", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			fileName += ext;
			// The converted file goes next to the source; an existing file of that name is
			// overwritten.
			String filePath = Path.GetDirectoryName (fileNameFull) + "\\" + fileName;
			// A file that already bears the type's own name is not converted: the save would go
			// into the file that the source bitmap still holds, and the caller deletes the source.
			if (String.Compare (Utility.PlatformPath (filePath), Utility.PlatformPath (fileNameFull), true) == 0)
			{
				bm.Dispose ();
				tBm.Dispose ();
				return false;
			}
			ioe.SaveImage (tBm, filePath, toImageType, saveQuality);

			// The source bitmap holds a lock on the file until disposed.
			bm.Dispose ();
			tBm.Dispose ();

			GC.Collect ();
			GC.WaitForPendingFinalizers ();
			GC.Collect ();
			
			return true;
		}
		//make a file name we know will be unique
		public static String MakeTempName (String leadingPath, String ext)
		{
			//wrap in a string builder...
			String tempName = Path.GetRandomFileName ();
			String randExt = Path.GetExtension (tempName);

			if (ext != null)
			{
				tempName = tempName.Replace (randExt, ext);
			}
			else
			{
				tempName = tempName.Replace (randExt, "");
			}

			StringBuilder sb = new StringBuilder ();
			sb.Append (leadingPath);
			// A rooted three-character path such as "C:\" already ends in a separator, so none is
			// added.
			if (Path.IsPathRooted (leadingPath) && leadingPath.Length == 3)
			{
				sb.Append (tempName);
			}
			else
			{
				sb.Append (Path.DirectorySeparatorChar);
				sb.Append (tempName);
			}

			tempName = sb.ToString ();

			return tempName;
		}
		/**
		 * Based on the Mangled path name, get a non overwriting path file name.
		 * 
		 */
		public String MakeNonOverwritingFName (String origPath)
		{
			String extension = Path.GetExtension (origPath);
			String newPath1 = origPath;
			if (extension != "") { newPath1 = origPath.Replace (extension, ""); }

			int pathLength = newPath1.Length;
			int lastMangleLoc = 0;
			int lastDirTickLoc = 0;
			char[] cArr;

			int numCount = 0;
			bool isUndoMangled = false;    //Default to false..

			// A name already carrying "-t" followed by six digits and "_" in its file part has
			// that suffix removed first, so suffixes do not pile up.
			if (newPath1.Contains ("-t"))
			{
				lastMangleLoc = newPath1.LastIndexOf ("-t");
				lastDirTickLoc = newPath1.LastIndexOf (@"\");
			}
			if (newPath1.Contains ("-t") && lastDirTickLoc < lastMangleLoc)
			{
				cArr = newPath1.ToCharArray ();
				if ((lastMangleLoc + 2) <= pathLength)
				{
					for (int i = lastMangleLoc + 2; i < pathLength; i++)
					{
						char c = cArr[i];
						if (c >= '0' && c <= '9')
						{
							numCount++;
						}
						else if (c == '_' && numCount == 6)
						{
							isUndoMangled = true;
							break;  //found a mangled name - break
						}
					}
				}
				if (isUndoMangled)
				{
					newPath1 = newPath1.Remove (lastMangleLoc);        //mangled name removed, fName is now possibly unique
				}
			}

			String basePath = newPath1;   //New path without extension
			int nameSize = 1;
			String updatedPath = basePath;
			StringBuilder npName = new StringBuilder ();
			npName.Append (updatedPath);

			DateTime dt = System.DateTime.Now;
			StringBuilder smHour = new StringBuilder ();
			StringBuilder smMin = new StringBuilder ();
			StringBuilder smSec = new StringBuilder ();
			int dhour = dt.Hour;
			// Hours use a 12-hour clock, so 3 AM and 3 PM give the same stamp.
			if (dhour > 12) { dhour -= 12; }
			if (dhour < 10) { smHour.Append("0"); }
			int dminute = dt.Minute;
			if (dminute < 10) { smMin.Append ("0"); } 
			int dsec = dt.Second;
			if (dsec < 10) { smSec.Append ("0"); }
			smHour.Append(dhour.ToString ());
			smMin.Append (dminute.ToString ().ToString ());
			smSec.Append (dsec.ToString ());

			npName.Append ("-t");
			npName.Append (smHour.ToString ());
			npName.Append (smMin.ToString ());
			npName.Append (smSec.ToString ());
			npName.Append ("_");
			npName.Append ("1");
			npName.Append (extension);
			updatedPath = npName.ToString ();
			while (File.Exists (updatedPath))
			{
				if (extension != "") { updatedPath = updatedPath.Replace (extension, ""); }
				lastMangleLoc = updatedPath.LastIndexOf ("_");
				// Removes the current counter after the last '_'; e.g. "_9" becomes "_10".
				updatedPath = updatedPath.Remove (lastMangleLoc + 1, nameSize.ToString ().Length);
				nameSize++;
				npName = new StringBuilder ();
				npName.Append (updatedPath);
				npName.Append (nameSize.ToString ());
				npName.Append (extension);
				updatedPath = npName.ToString ();
			}

			return updatedPath;
		}
		public static String GetOriginalFileName (String mangledPath)
		{
			String origPath = "";
			// A null path throws here; empty or missing files give "".
			if (mangledPath.CompareTo ("") == 0) { return origPath; }
			if (File.Exists (mangledPath) == false) { return ""; }    //mangled path can be passed in that doesn't exist...
			//pull path
			String mPathNoExt = Path.GetFileNameWithoutExtension (mangledPath);
			if (mPathNoExt.Contains ("-t") == false) { return mangledPath; }
			//Check to make sure this is valid...
			//Mangled path will have original path first, -t#####-#--  sometimes -t###### (if seconds are zero)
			// The stamp is looked for in the file name, not in the folders above it.
			int mangledLoc = mangledPath.IndexOf("-t", mangledPath.Length - Path.GetFileName (mangledPath).Length);
			char[] mangledArr = mangledPath.ToCharArray ();
			// A .NET string holds no terminating '\0', so these checks only stop on an embedded
			// null character.
			if (mangledArr[mangledLoc + 1] == (char)0) { return mangledPath; }
			if (mangledArr[mangledLoc + 1] != 't') { return mangledPath; }
			if (mangledArr[mangledLoc + 2] == (char)0) { return mangledPath; }
			//check that ohter chars match... ##############
			int mangledNstuffLen = 0;
			bool isOriginalSameAsMangled = false;
			// Valid stamps are six digits then "_", or a "-" followed by 't'.
			for (int i = mangledArr.Length, j = mangledLoc + 2; j < i; j++)
			{
				char c = mangledArr[j];
				if (c >= '0' && c<='9')
				{
					mangledNstuffLen++;
				}
				else if (c == '_' && mangledNstuffLen == 6)
				{
					isOriginalSameAsMangled = true;
					break;  //found um - no need to give the extra number
				}
				else if (c == '-')
				{
					//if there are four chars left, it's a duplicate with extra merge code - valid
					//else it's not a valid mangled name
					if (mangledArr[j + 1] != (char)0)
					{
						if (mangledArr[j + 1] != 't') { break; }
						else
						{
							isOriginalSameAsMangled = true;
							break;               //we have —tHHMMSS- (last sec char is zero and removed) - valid last or - with extra
						}
					}
				}
			}
			if (isOriginalSameAsMangled == false) { return mangledPath; }
			//check if file exists - that none of candadates are valid
			char[] newArr = mangledPath.ToCharArray (0, mangledLoc);
			StringBuilder nsb = new StringBuilder ();
			nsb.Append(newArr);
			String ext = Path.GetExtension (mangledPath);
			StringBuilder testSB = new StringBuilder(nsb.ToString ());

			nsb.Append(ext);
			bool found = false;
			origPath = nsb.ToString ();
			if ((File.Exists (nsb.ToString ())) == false)
			{
				// If that file is missing, other image extensions are tried before giving up.
				if (TestAltExtensions (ref testSB)) { found = true; }    //updated testSB if we found alternative
				if (found)
				{
					origPath = testSB.ToString ();
				}
				else
				{
					// Returning the mangled path itself means no original was found.
					return mangledPath;
				}
			}

			return origPath;
		}
		/// <summary>
		/// When searching for original file name of mangled path, calling this ensure other image extensions are tested before saysing we cound't find it!
		/// </summary>
		/// <param name="untypedFilePath">passed in partial filename - no extensions</param>
		/// <returns>true iff file found - with extension appended</returns>
		private static bool TestAltExtensions (ref StringBuilder untypedFilePath)
		{
			// Tried in this order; the first existing file wins.
			String[] alts = { ".jpg", ".jpeg", ".png", ".bmp", ".tiff", ".gif", ".ico" };

			StringBuilder tsb = new StringBuilder (untypedFilePath.ToString ());
			foreach (String s in alts)
			{
				tsb.Append (s);
				if (File.Exists (tsb.ToString ()))
				{
					untypedFilePath = tsb;  //return appended path
					return true;
				}
				else
				{
					tsb = new StringBuilder (untypedFilePath.ToString ()); //reset 
				}
			}

			return false;
		}

		public static OrigInfo GetInfoOnOriginalFile (String mangledPath)
		{
			OrigInfo retEnum = OrigInfo.MangledNoExistsError;
			String origPath = IOExtend.GetOriginalFileName (mangledPath);
			if (origPath.CompareTo ("") == 0) { return retEnum; }   //Corrupt or manged doesn't exist...
			if (origPath.CompareTo (mangledPath) == 0) { retEnum = OrigInfo.OnlyMangledExists;  return retEnum; }    //Original didn't exist - it's been mangled to last version
			// OriginalExists is returned when GetOriginalFileName gave a different path.
			retEnum = OrigInfo.OriginalExists;  //can't tell if it exists on disk or not, but it's still an OrigExists return type
			return retEnum;
		}

		public static String MimeTypeFromImageFormat (ImageFormat format)
		{
			if (format.Equals (ImageFormat.Jpeg))
			{
				return MIME_JPEG;
			}
			if (format.Equals (ImageFormat.Gif))
			{
				return MIME_GIF;
			}
			if (format.Equals (ImageFormat.Bmp))
			{
				return MIME_BMP;
			}
			if (format.Equals (ImageFormat.Tiff))
			{
				return MIME_TIFF;
			}
			if (format.Equals (ImageFormat.Png))
			{
				return MIME_PNG;
			}

			// Only JPEG, GIF, BMP, TIFF and PNG have a MIME type here; any other format throws.
			throw new ArgumentException ("Unsupported  image format '" + format + "'", "format");
		}
		private static ImageCodecInfo FindCodecForType (String mimeType)
		{
			ImageCodecInfo [] codecs = ImageCodecInfo.GetImageEncoders ();
			for (int c = 0; c < codecs.GetLength (0); c++)
			{
				if (codecs [c].MimeType == mimeType) { return codecs [c]; }
			}
			return null;
		}

		/// <summary>
		/// Creates and saves a temp image file of the type given by the extension, and returns it's path...
		/// </summary>
		/// <param name="img"></param>
		/// <returns></returns>
		public String CreateImageTempFile (Bitmap img, String imgTypeFileExtension, String scratchPath)
		{
			String tmpPath = "";

			StringBuilder sb = new StringBuilder (IOExtend.MakeTempName (scratchPath, imgTypeFileExtension));
			IOExtend io = new IOExtend ();
			Bitmap td = Utility.MakeBitmapCopy (img);
			// The temp file is always saved at quality 100; an extension DetermineFileType does
			// not know is saved as PNG.
			io.SaveImage (td, sb.ToString (), Utility.DetermineFileType (imgTypeFileExtension), 100);       //Function can accept jpg, png, bmp, ico and tif extensions
			// An empty string means nothing was written.
			if (File.Exists (sb.ToString ()))
			{
				tmpPath = sb.ToString ();
			}

			return tmpPath;
		}

	}
}
