using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Collections.Generic;
using MyLibrary;

namespace PhotoProjectApp
{
public partial class FileSystemNavigator : System.Windows.Forms.Form
{

    // ListViewItemComparer
    // Implements the manual sorting of items by columns.
    
   
    public class ListViewColumnSorter : IComparer
    {
        

        /// <summary>
        /// Column index picks the compare rule: 0 name, 1 file size, 2 date, 3 dimensions; any
        /// other index leaves the result at 0.
        /// </summary>
        private int ColumnToSort;
        private SortOrder OrderOfSort;
        private bool gCaseSensitiveStrCompare = true;
       
        /// Class constructor.  Initializes various elements
        public ListViewColumnSorter()
        {
            // Initialize the column to '0'
            ColumnToSort = 0;

            // Initialize the sort order to 'ascending'
            OrderOfSort = SortOrder.Ascending;  
        }
        /// <summary>
        /// Lets the caller set the starting column, order and case rule in one step; the
        /// parameterless constructor keeps case-sensitive compares.
        /// </summary>
        public ListViewColumnSorter(int colToSort, SortOrder defaultOrder, 
            bool CaseSensitiveStrComparisons)
        {
            this.ColumnToSort = colToSort;
            this.OrderOfSort = defaultOrder;
            gCaseSensitiveStrCompare = CaseSensitiveStrComparisons;
        }
        /// This method is inherited from the IComparer interface.  It is used by the ListView.Sort() method.

        
        public unsafe int Compare(object x, object y)
        {
            
            int compareResult = 0;
            ListViewItem listviewX;
            ListViewItem listviewY;

            // Cast the objects to be compared to ListViewItem objects
            listviewX = (ListViewItem)x;
            listviewY = (ListViewItem)y;

            //
            // Prior to sorting by a column, need to see which column is being chosen, and then perform the sort
            // based on the type of data found in that column -- Categories:
            //		1.  strings
            //		2.  file sizes
            //		3.  dates
            //		4.  image dimensions
           
            if (ColumnToSort == 0)
            {  // sort based on strings 
                char [] xChars = new char[0];
                char [] yChars = new char[0];
                // Case-insensitive mode lowercases both names before comparing, so "IMG2" and
                // "img10" are ordered the same way as "img2" and "img10".
                if (gCaseSensitiveStrCompare)
                {
                    xChars = StringToCharArrConvert.ConvertToNullTermArray(listviewX.SubItems[0].Text);
                    yChars = StringToCharArrConvert.ConvertToNullTermArray(listviewY.SubItems[0].Text);
                }
                else
                {
                    xChars = StringToCharArrConvert.ConvertToNullTermArray(listviewX.SubItems[0].Text.ToLower());
                    yChars = StringToCharArrConvert.ConvertToNullTermArray(listviewY.SubItems[0].Text.ToLower()); 
                }

                // fixed pins both arrays so the pointers stay valid while the natural compare
                // walks them up to their trailing null characters.
                fixed (char* xPtr = xChars)
                {
                    fixed (char* yPtr = yChars)
                    {
                        compareResult = AlphaNumericCompareClass.AlphaNumericCompare(xPtr,yPtr);
                    }
                }
              
            }
            else if (ColumnToSort == 1) // sort based on file info: in this case, size in bytes
            {
               // Size is read from disk through the path kept in Tag, not from the displayed text,
               // so every comparison touches the file system and Tag must hold a full path string.
               string path1 = (string)listviewX.Tag;
			   string path2 = (string)listviewY.Tag;
			   
			   FileInfo finf1 = new FileInfo(path1);
			   FileInfo finf2 = new FileInfo(path2);
			   
			   // Explicit three-way result on the two long lengths, e.g. 2048 against 512 gives 1.
			   if (finf1.Length > finf2.Length ) 
			   {
			   				compareResult =  1;
			   }
			   else if (finf1.Length < finf2.Length)
			   {
			   				compareResult =  -1;
			   }
			   else  compareResult = 0;
             
            }
            else if (ColumnToSort == 2) 
            {   // sort based on date: the strings are converted to DateTime objects and compared.
                DateTime dt1, dt2;
              
              // Convert.ToDateTime parses the displayed text with the current culture, so the date
              // column must be written in a format that culture can read back.
              dt1 = System.Convert.ToDateTime(listviewX.SubItems[2].Text);
              dt2 = System.Convert.ToDateTime(listviewY.SubItems[2].Text);
              compareResult = System.DateTime.Compare(dt1, dt2);
               
            }

            else if (ColumnToSort == 3) // sort based on image dimensions
            {
                // Dimensions compare as plain strings, so "1024x768" sorts before "800x600"
                // because '1' is less than '8'.
                int dims1 = string.Compare(listviewX.SubItems[3].Text,listviewY.SubItems[3].Text); 
                
                compareResult = dims1;
            }
            
            //  Return the appropriate value, depending on the sorting order (which is also indicated in compareResult)

            if (OrderOfSort == SortOrder.Ascending)
            {
                // The ListView is Sorting in the Ascending Order
                return compareResult;
            }
            else if (OrderOfSort == SortOrder.Descending)
            {
                    // The ListView is Sorting in the Descending Order
                    return -compareResult;
            }
            else
            {
                // No Sorting required
                return 0;
            }
        }


        // Index of Column to sort on

        public int SortColumn
        {
            // Returns the number index of the current column
            get
            {
                return ColumnToSort;
            }
            set
            {
                ColumnToSort = value;
            }
        }
 
        // Sort Order (Ascending / Descending)
        public SortOrder Order
        {
            // Returns the Order of Sorting (Ascending / Descending)
            get
            {
                return OrderOfSort;
            }
            // Specifies the Order of Sorting (Ascending / Descending)
            set
            {
                OrderOfSort = value;
            }
        }
    }

    #region Miscellaneous Enum Definitions
    //*******************************  Enum Definitions **********************************//

    public enum FormClosingBehavior { RestoreMasterFormOpacity, CloseMasterForm, DoNothing }


    /// <summary>
    /// Idle marks that no copy or move is under way.
    /// </summary>
    public enum FileOperationType {CopyFiles , MoveFiles , CopyDir , MoveDir , Idle  }

    protected enum SetupPhase {Static,Dynamic};

    public enum MFnCurrentFn { MultiDirSelects, MRUDir, MRUFiles, VFolders };
	
    /// <summary>
    /// Groups the appearance settings for a quick-access tool strip button so they can be applied
    /// together.
    /// </summary>
    public struct QuickButtonProperties
    {
        public Color               BackColor;
        public TextImageRelation   tImgRelation;
        public Size                btnSize;
        public ToolStripItemDisplayStyle dispStyle;
        public ToolStripItemImageScaling scaling;
        public ContentAlignment    txtAlign;
        public ContentAlignment    imgAlign;
        public bool                autoSize;
    }
    #endregion
}
}
