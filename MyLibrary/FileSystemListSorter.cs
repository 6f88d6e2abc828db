/*
 * Lists the files in one folder, and optionally its subfolders, drops those the filter rejects by
 * lowercase extension, and sorts the rest on one chosen key. SortList first calls
 * ConstructFileKeyArray, which packs one record per kept file at the front of gArrOfSortKeys,
 * filling only the chosen key and the path, and then hands that prefix to QuickSort with the
 * matching comparer. FileListing reads the paths back in their current order, so it shows sorted
 * results only after SortList has run.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MyLibrary
{
	/// <summary>
	/// One record per listed file; for each file only the field for the sort column and path are
	/// set, so comparers read just that field.
	/// </summary>
	public class FileInfoDataClass
	{
		//instance vars
		public long gFileSize;
		public DateTime gDateModified;
		public String gFileName;
		public String gExtension; 
		public String path;

		//constructors
		public FileInfoDataClass ()
		{
		}
	}
	public partial class FileSystemListSorter
	{
		//instance vars
		private FileInfoDataClass[] gArrOfSortKeys;
		private String gFileFolderPath;
		/// <summary>
		/// Number of filled entries at the front of gArrOfSortKeys; the slots after them stay null.
		/// </summary>
		private int gFilteredFileListSize;
		/// <summary>
		/// Read by the file name comparer.
		/// </summary>
		private bool gCaseSenstiveCompare = true;
		private bool gSearchSubs;
		private FilterIndices gFilterIndex;
		//constructors
		public FileSystemListSorter (String directory, bool searchSubFolders, FilterIndices filterIndex)
		{
			gFileFolderPath = directory;
			gSearchSubs = searchSubFolders;
			gFilterIndex = filterIndex;
		}
		//public interface
		public void SortList (SortOnColumnType onColumn, SortingOrder direction)
		{
			ConstructFileKeyArray (onColumn);       //Build an unsorted array based on file criteria

			QuickSort<FileInfoDataClass> qsObject = new QuickSort<FileInfoDataClass> ();
			qsObject.SortDirection = direction == SortingOrder.Ascending ? SortingOrder.Ascending : SortingOrder.Descending;
			// None shares the name comparer with FileName because ConstructFileKeyArray fills
			// gFileName for both.
			if (onColumn == SortOnColumnType.FileName || onColumn == SortOnColumnType.None) { qsObject.SetComparator = new QuickSort<FileInfoDataClass>.Comparator(CompareFileInfoFileNames); }
			else if (onColumn == SortOnColumnType.Date) { qsObject.SetComparator = new QuickSort<FileInfoDataClass>.Comparator(CompareFileInfoDates); }
			else if (onColumn == SortOnColumnType.FileSize) { qsObject.SetComparator = new QuickSort<FileInfoDataClass>.Comparator(CompareFileInfoSizes); }
			else if (onColumn == SortOnColumnType.FileType) { qsObject.SetComparator = new QuickSort<FileInfoDataClass>.Comparator(CompareFileInfoTypes); }
			// Only the first gFilteredFileListSize entries are sorted, so the null tail is never
			// compared.
			qsObject.Sort (gArrOfSortKeys, gFilteredFileListSize);
		}
		protected void ConstructFileKeyArray (SortOnColumnType onColumn)
		{
			String[] tFileList = new String[0];

			SearchOption recursionSearch = gSearchSubs ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
			// The wait cursor is restored in finally; if GetFiles throws, tFileList stays empty
			// and the listing is empty.
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				tFileList = System.IO.Directory.GetFiles (gFileFolderPath, "*.*", recursionSearch);
			}
			catch { }
			finally { Cursor.Current = Cursors.Default; }

			// Sized for every file found; filtered or unreadable files leave trailing null slots.
			gArrOfSortKeys = new FileInfoDataClass[tFileList.Length];
			FileFiltering ff = new FileFiltering ();
			gFilteredFileListSize = 0;

			foreach (String s in tFileList)
			{
				// A file whose FileInfo fails is skipped and takes no slot.
				try
				{
					FileInfo fi = new FileInfo (s);
					String name = fi.Name;
					String ext = fi.Extension;
					// Lowercased so filtering and type sorting ignore case, e.g. ".JPG" becomes
					// ".jpg".
					ext = ext.ToLower ();
					if (ff.FileShouldBeFiltered (ext, gFilterIndex) == false)
					{
						FileInfoDataClass fidc = new FileInfoDataClass ();
						switch (onColumn)
						{
							case SortOnColumnType.FileName:
								fidc.gFileName = name;
								break;
							case SortOnColumnType.Date:
								fidc.gDateModified = fi.LastWriteTime;
								break;
							case SortOnColumnType.FileSize:
								fidc.gFileSize = fi.Length;
								break;
							case SortOnColumnType.FileType:
								fidc.gExtension = ext;
								break;
							default:
								fidc.gFileName = name;
								break;
						}
						fidc.path = s;
						// Post-increment keeps the kept entries contiguous from index 0.
						gArrOfSortKeys[gFilteredFileListSize++] = fidc;
					}
				}
				catch { }
			}
		}
		public bool UseCaseSensitiveCompare { get { return gCaseSenstiveCompare; } set { gCaseSenstiveCompare = value; } }


		// names compare as text, with digit runs compared by value ("img2" before "img10")
		private unsafe int CompareFileInfoFileNames (FileInfoDataClass fi1, FileInfoDataClass fi2)
		{
			// Case-insensitive mode lowercases both names before comparing.
			String n1 = gCaseSenstiveCompare ? fi1.gFileName : fi1.gFileName.ToLower ();
			String n2 = gCaseSenstiveCompare ? fi2.gFileName : fi2.gFileName.ToLower ();
			// Null-terminated copies are pinned so the comparer can walk char pointers until '\0'.
			fixed (char* s1 = StringToCharArrConvert.ConvertToNullTermArray (n1))
			fixed (char* s2 = StringToCharArrConvert.ConvertToNullTermArray (n2))
			{
				return AlphaNumericCompareClass.AlphaNumericCompare (s1, s2);
			}
		}
		private int CompareFileInfoDates (FileInfoDataClass fi1, FileInfoDataClass fi2)
		{
			return DateTime.Compare (fi1.gDateModified, fi2.gDateModified);
		}
		public int CompareFileInfoSizes (FileInfoDataClass fi1, FileInfoDataClass fi2)
		{
			if (fi1.gFileSize > fi2.gFileSize) { return 1; }
			else if (fi2.gFileSize > fi1.gFileSize) { return -1; }
			else { return 0; }
		}
		//compares type
		public int CompareFileInfoTypes (FileInfoDataClass fi1, FileInfoDataClass fi2)
		{
			// A file with no extension has "" here, which sorts before any extension.
			return fi1.gExtension.CompareTo (fi2.gExtension);
		}

		public String[] FileListing
		{
			get 
			{
				// Before any SortList the count is 0, so an empty array is returned.
				String[] tArr = new String[gFilteredFileListSize];
				for (int i = 0; i < gFilteredFileListSize; i++)
				{
					tArr[i] = gArrOfSortKeys[i].path;
				}
				return tArr;
			}
		}
	}
}
