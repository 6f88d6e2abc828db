/*
 * Manages the navigator form's file pane and selection pane. It fills the file list from the
 * current folder and switches each pane between a list view and a thumbnail view. It also copies
 * chosen files into the selection pane and deletes folders. Each thumbnail panel is built from the
 * same ordered list as its list view, so the selection handlers can mirror a thumbnail's selection
 * onto the list row with the same index. Every switch to thumbnails disposes any old panel and
 * builds a new one, and every switch back disposes the panel and restores the list view. Shared
 * form state such as gCWD, the view-mode flags and the filer preferences decides which branch each
 * method takes, and the remaining helpers lock and unlock controls and report copy progress and
 * errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Drawing;

using MyLibrary;
using VBExtensions;




namespace PhotoProjectApp
{
	public partial class FileSystemNavigator : System.Windows.Forms.Form
	{
        /// <summary>
        /// Deletes folder and everything under it. Unless suppressWarnings is set, it asks first
        /// when the folder holds files. Files go to the recycle bin or are deleted outright,
        /// depending on useRecycleBin. Every delete failure is swallowed, so anything that could
        /// not be removed stays on disk. The views are repopulated from gCWD at the end unless the
        /// user answers No.
        /// </summary>
        protected void DeleteFolder(string folder, bool suppressWarnings, bool useRecycleBin)
        {
            // These start as empty arrays, so the length checks below still work when a scan
            // fails.
            string[] subFolders = new string[0];
            string[] fileList = new string[0];

            // Lets pending UI messages run before the wait cursor is shown and the recursive
            // listing starts.
            Application.DoEvents();
            this.Cursor = Cursors.WaitCursor;

            // first look for any folder contents
            fileList = GetNestedFileList(folder);

            // If the subfolder scan throws, subFolders stays empty, so the prompt reports zero
            // subfolders and the subfolder pass is skipped. GetNestedFileList has already shown
            // its own error box for an unreadable tree.
            try
            {
                // then look for any subfolders
                subFolders = Directory.GetDirectories(folder, "*.*", SearchOption.AllDirectories);
            }
            catch
            {
            }      // leave empty 
            finally
            {
                this.Cursor = Cursors.Default;
            }

            // then delete the folder and
            //  any files and folders that it may contain
            StringBuilder msg;
            DialogResult result;
            // The prompt appears only when at least one file exists somewhere below the folder, so
            // a tree of empty folders is removed without asking. Example text: "It contains 3
            // subfolders and 12 files."
            if (fileList.Length != 0 && !suppressWarnings)
            {
                msg = new StringBuilder("The folder " + folder +
                    " is not empty.  \nIt contains " +
                    subFolders.Length +
                    " subfolders and " + fileList.Length +
                    " files.\n\nAre you sure you want to delete it?");
                result = MessageBox.Show(msg.ToString(),
                    "Confirm delete",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
                // Answering No leaves everything untouched and also skips the PopulateViews
                // refresh.
                if (result == System.Windows.Forms.DialogResult.No)
                {
                    return;
                }
            }

            if (fileList.Length != 0)
            {
                // fileList holds every file at every depth, so this loop empties the whole tree of
                // files before any folder is removed.
                for (int q = 0; q < fileList.Length; q++)
                {
                    if (useRecycleBin)
                    {
                        // Each file goes to the recycle bin separately; like the File.Delete
                        // branch below, any file it cannot delete is ignored.
                        try
                        {
                            // A new VBExtendedIO is created for each file sent to the recycle bin.
                            VBExtendedIO EIO = new VBExtendedIO();
                            EIO.DeleteFileToRecycleBin(fileList[q]);
                        }
                        catch { }
                        
                    }
                    else
                    {
                        try
                        {
                            File.Delete(fileList[q]);
                        }
                        catch { }
                    }
                }
            }
            if (subFolders.Length != 0)
            {
                this.Cursor = Cursors.WaitCursor;
                try
                {
                   
                    // Walks the recursive folder list from its last entry back to its first and
                    // removes only folders that hold no files of their own. Directory.Delete
                    // without the recursive flag also refuses a folder that still has subfolders.
                    // Any exception leaves the loop, so folders later in this backward order are
                    // not tried.
                    for (int j = subFolders.Length - 1; j >= 0; j--)
                    {
                        // fileList is reused for each subfolder's own files. A file that survived
                        // the deletion pass keeps its folder, and so that folder's ancestors, on
                        // disk.
                        fileList = Directory.GetFiles(subFolders[j], "*.*", SearchOption.TopDirectoryOnly);
                        if (fileList.Length == 0)
                        {
                            Directory.Delete(subFolders[j]);

                        }
                    }
                }
                catch { }
                finally
                {
                    this.Cursor = Cursors.Default;
                }
            }

            // empty but may contain empty subfolders -
            //   remember that either the file recycle bin
            //   or deletion failed
            fileList = Directory.GetFiles(folder, "*.*", SearchOption.TopDirectoryOnly);
            // The top folder is removed only if it now holds no files directly. A non-recursive
            // delete still fails while any subfolder remains, and that failure is ignored.
            if (fileList.Length == 0)
            {
                try
                {
                    Directory.Delete(folder);

                }
                catch { }
            }

            // Refreshes both views for the current folder after the delete attempt.
            PopulateViews(gCWD);
        }

        /// <summary>
        /// Warns when NestedFileSetIsHuge judges the tree under folder to be huge: the message
        /// field shows a patience notice. If the form is maximized and makeUIChanges is true, the
        /// user is offered a switch to normal size. The result is returned unchanged, and MsgField
        /// is not hidden again here.
        /// </summary>
        private bool CheckForHugeFileOp(string folder, bool makeUIChanges)
        {
            bool folderIsHuge = NestedFileSetIsHuge(folder);
            if (folderIsHuge)
            {
                MsgField.Visible = true;
                MsgField.Text = "Large number of items...(Patience...)";
                if (this.WindowState == FormWindowState.Maximized)
                {
                    // then warn the bad guys that they'll lose the desktop :)
                    if (makeUIChanges)
                    {
                        DialogResult result = MessageBox.Show("The selected file set is potentially very large...\n\n" +
                            "Would you like to \"Un\"-maximize the main window so that you have access to\n" +
                            "the desktop?",
                            "Large file operation about to proceed...",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question);
                        if (result == System.Windows.Forms.DialogResult.Yes)
                        {
                            this.WindowState = FormWindowState.Normal;
                        }
                    }

                }
            }
            return folderIsHuge;
        }

        /// <summary>
        /// Estimates whether a tree is large by scanning only two levels: first the folder's own
        /// files and subfolders, then each subfolder's own files and immediate subfolders. The tree
        /// counts as huge once files reach 750 or folders reach 16. Example: 10 files and 3
        /// subfolders at the top, with 300 and 500 files in the first two subfolders, reaches 810
        /// files after the second. The third subfolder is then never scanned, and the result is
        /// true.
        /// </summary>
        private bool NestedFileSetIsHuge(string SourceFolder)
        {
            String[] fileList = new string[0];
            String[] subFolders = new string[0];
            int subFolderCount = 0;
            int totalFilesCount = 0;
            bool err = false;

            try
            {
                fileList = Directory.GetFiles(SourceFolder, "*.*", SearchOption.TopDirectoryOnly);
                subFolders = Directory.GetDirectories(SourceFolder);
                totalFilesCount = fileList.Length;
                subFolderCount = subFolders.Length;

                // cover every reasonable case to break out early
                if (subFolderCount < 16 && (totalFilesCount < 750))
                {
                    // foreach evaluates subFolders only once. Reassigning the variable inside the
                    // loop therefore does not change which folders are visited; it only holds the
                    // latest child list for counting.
                    foreach (String folder in subFolders)
                    {
                        // Checked before each subfolder, so the scan stops as soon as a running
                        // total reaches its limit.
                        if (totalFilesCount >= 750 || subFolderCount >= 16)
                        {
                            break;
                        }
                        // including this code allows us to scan
                        // at least two layers deep in the tree
                        fileList = Directory.GetFiles(folder, "*.*", SearchOption.TopDirectoryOnly);
                        totalFilesCount += fileList.Length;
                        subFolders = Directory.GetDirectories(folder);
                        subFolderCount += subFolders.Length;
                    }
                }
            }
            catch  // err caused by directory not existing...
            {
                // Any failure, including a folder that does not exist or cannot be read, makes the
                // set count as huge.
                err = true;
            }
            if (err)
                return true;

            if ((totalFilesCount >= 750) || (subFolderCount >= 16))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lists every file under SourceFolder at all depths, showing the wait cursor during the
        /// scan. On any exception it shows the access error box and returns an empty array, so
        /// callers see a failed scan as a folder with no files.
        /// </summary>
        private string[] GetNestedFileList(string SourceFolder)
        {
            string[] fileListing = new string[0];
            bool err = false;
          
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                fileListing = Directory.GetFiles(SourceFolder, "*.*", SearchOption.AllDirectories);
            }
            catch
            {
                err = true;
            }
            finally
            {
                // The cursor is restored in finally, so it returns to normal whether or not the
                // scan throws.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
            if (err)
            {
                ShowAccessErrorMsg();
            }
            return fileListing;
        }

        /// <summary>
        /// Informational box shown by GetNestedFileList after a failed scan. It only describes
        /// likely causes and returns once the user clicks OK.
        /// </summary>
        private void ShowAccessErrorMsg()
        {
            System.Windows.Forms.MessageBox.Show("An error occurred -- \n\n" +
                "Sometimes this is because the folder contains a file name\n" +
                "that is to long to be handled correctly, or as a result of\n" +
                "attempting to access a file without the necessary permissions.",
                "System Error, cannot access file for specified operation",
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Information);
        }

        /// <summary>
        /// Replaces the copy progress indicators with a one-line report of the folders created, the
        /// files copied and the copy error count, marked as aborted by the user.
        /// </summary>
        private void PrintCancelInfo()
        {
            CopyingFilesIndicator.Visible = false;
            CopyingFoldlerIndicator.Visible = false;
            OperationReportIndicator.Visible = true;
            AbortClickLabel.Visible = false;

            OperationReportIndicator.Text = "Created " + gDirectoriesCreated.ToString() + " folders, copied " +
                gTotalFilesCopiedDuringDirectoryOp.ToString() + " files, " + gDirCopyErrCount.ToString() + " OPERATION ABORTED by user command";
        }

        /// <summary>
        /// Keeps the full message in gFileOpsErrLog and shows at most its first 50 characters after
        /// "error - " in ErrMsgIndicator. Example: an 80-character message shows characters 0 to
        /// 49, while a 30-character one shows in full.
        /// </summary>
        private void PrintDirCopyErrMsg(string errmsg)
        {

            int msglen = errmsg.Length;
            gFileOpsErrLog.Add(errmsg);

            StringBuilder msg = new StringBuilder("error - ");
            if (msglen > 50)
            {
                msg.Append(errmsg.Substring(0, 50));
            }
            else
            {
                msg.Append(errmsg);
            }
            ErrMsgIndicator.Text = msg.ToString();
        }

        /// <summary>
        /// Disables the list views, toolstrips and buttons. Each thumbnail panel is touched only
        /// when its view-mode flag is on and the field is non-null, because the field can still
        /// hold a panel that a switch back to list view has disposed.
        /// </summary>
        private void LockoutAllControls()
        {
            filesLv.Enabled = false;
            dirsLv.Enabled = false;
            multiFuncLv.Enabled = false;
            filesToolStrip.Enabled = false;
            foldersToolStrip.Enabled = false;
            multiFuncToolStrip.Enabled = false;
            QuickBtnToolStrip.Enabled = false;
            CancelBtn.Enabled = false;
            OpenSaveBtn.Enabled = false;
            AddToMultiSelectionsBtn.Enabled = false;
            if (gThumbViewMode)
            {
                if (thumbPanel != null)
                {
                    thumbPanel.Enabled = false;
                }
            }
            if (gThumbViewModeMFnLv)
            {
                if (thumbPanel2 != null)
                {
                    thumbPanel2.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Reverses LockoutAllControls for the same controls and follows the same panel rules,
        /// except that OpenSaveBtn is not re-enabled here.
        /// </summary>
        private void UnlockAllControls()
        {
            filesLv.Enabled = true;
            dirsLv.Enabled = true;
            multiFuncLv.Enabled = true;
            filesToolStrip.Enabled = true;
            foldersToolStrip.Enabled = true;
            multiFuncToolStrip.Enabled = true;
            QuickBtnToolStrip.Enabled = true;
            CancelBtn.Enabled = true;
            AddToMultiSelectionsBtn.Enabled = true;
            if (gThumbViewMode)
            {
                if (thumbPanel != null)
                {
                    thumbPanel.Enabled = true;
                }
            }
            if (gThumbViewModeMFnLv)
            {
                if (thumbPanel2 != null)
                {
                    thumbPanel2.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Switches the file pane from thumbnails back to the list. The thumbnail panel is removed
        /// and disposed, then the list is docked, put back into Panel2 and given fresh small icons.
        /// thumbPanel must be non-null, since it is not checked here.
        /// </summary>
        private void SetupShowDetails()
        {
            thumbPanel.Visible = false;
            thumbPanel.Enabled = false;
            filesToolStripBiggerPicsBtn.Enabled = false;
            filesToolStripSmallerPicsBtn.Enabled = false;
            DirFilesSpliter.Panel2.Controls.Remove(thumbPanel);
            thumbPanel.Dispose();
            // A full collection, a wait for pending finalizers and a second collection also
            // reclaim objects that become unreachable only after their finalizers run.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            filesLv.Dock = DockStyle.Left;
            DirFilesSpliter.Panel2.Controls.Add(filesLv);
          
            // v1.1.0.1
            if (gFilesListViewSorter != null)
            {
                // Puts back the sorter that SetupShowThumbs saved and cleared, then forgets it so
                // it is restored only once.
                filesLv.ListViewItemSorter = gFilesListViewSorter;
                gFilesListViewSorter = null;
            }
            // end v1.1.0.1
            filesLv.BringToFront();
            filesLv.Enabled = true;
            // The icon list is attached again and each row's icon index is looked up from its Tag
            // path, so rows show icons again after the list returns.
            SFIWrap.SetListViewIconList(this.filesLv);
            foreach (ListViewItem item in filesLv.Items)
            {
                item.ImageIndex = SFIWrap.GetSmIconIndex((string)item.Tag);
            }
            filesLv.Visible = true;
            // The selection-method menu items apply only to the thumbnail panel, so they are
            // disabled in list view.
            simpleSelMethodMnuItem.Enabled = false;
            standardSelMethodMnuItem.Enabled = false;
            ArrangeFNavForm();
            filesLv.Focus();
        }
            
        protected void GetFilesAndSortListView()
        {
            // Rebuilds filesLv from gCWD, recursing when gRecurseIntoSubFolders is set. Files are
            // filtered by the filter combo's index, sorted by the preferred column and order, and
            // added as rows in the sorter's order. BeginUpdate and EndUpdate keep the list from
            // redrawing for each added row.
            filesLv.BeginUpdate();
            filesLv.Items.Clear();


            FileSystemListSorter sorter =
                new FileSystemListSorter(gCWD, gRecurseIntoSubFolders,
                (FilterIndices)FilterCombo.SelectedIndex);
            // The combo's SelectedIndex is cast straight to FilterIndices, so the combo's item
            // order decides which filter applies.
            sorter.UseCaseSensitiveCompare = gCaseSensitiveFileNameSorts;
            sorter.SortList(gFilerPrefsStatic.defaultFileColumnToSort,
                gFilerPrefsStatic.defaultFileSortingOrder);
            string[] fileListing = sorter.FileListing;


            foreach (string filename in fileListing)
            {
                FileInfo finfo = new FileInfo(filename);
                bool isHidden = false;
                bool isSystem = false;
                if ((finfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                {
                    isHidden = true;
                }
                if ((finfo.Attributes & FileAttributes.System) == FileAttributes.System)
                {
                    isSystem = true;
                }
                // Hidden or system files are listed only when gShowAllFiles is set.
                // SetupShowThumbs applies the same rule, so thumbnails and rows line up.
                if ((!isHidden && !isSystem) || (gFilerPrefsStatic.gShowAllFiles))
                {
                    DateTime lwtime = finfo.LastWriteTime;
                    long filesize = finfo.Length;
                    string extension = finfo.Extension;

                    ListViewItem item1 = new ListViewItem(finfo.Name);
                    // Size counts 1000 bytes per KB and uses the "N" format, which has the current
                    // culture's separators and two decimals by default. Example: 2048 bytes gives
                    // 2.048, shown as "2.05 KB".
                    double rawsize = filesize / 1000.0;
                    string formattedSize = rawsize.ToString("N") + " KB";


                    item1.SubItems.Add(formattedSize);
                    item1.SubItems.Add(System.Convert.ToString(lwtime));
                    // In the extension column, ".jpg" becomes "JPG", and a file without an
                    // extension shows "N/A".
                    string prefixlessExt = "N/A";
                    if (!string.IsNullOrEmpty(extension))
                    {
                        if (extension.Contains("."))
                        {
                            prefixlessExt = extension.Substring(1).ToUpper();
                        }
                        else
                        {
                            prefixlessExt = extension.ToUpper();
                        }
                    }

                    item1.SubItems.Add(prefixlessExt);
                    // The full path in Tag is what the other methods here read to identify the
                    // file, for icons, duplicate checks and thumbnails.
                    item1.Tag = finfo.FullName;

                    filesLv.Items.Add(item1);
                }
            }
           

            // Icons are assigned only after every row exists and the icon list is attached.
            SFIWrap.SetListViewIconList(this.filesLv);
            foreach (ListViewItem item in filesLv.Items)
                 // initial icon rendering of images that are no thumbs...
            {
                item.ImageIndex = SFIWrap.GetSmIconIndex((string)item.Tag);
            }
            filesLv.EndUpdate();
        }

        // **********************************
        //     MFN function overloads -- v1.0
        // **********************************

   
        // **********
        // Context menu creation
        // **********

        private void CreateMultiLVMenu()
        {
            // Builds the selection pane's right-click menu with a single Clear all item. Calling
            // it again replaces the previous menu object.
            gMultiLvContextMenu = new ContextMenuStrip();
            gMultiLvContextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            ToolStripMenuItem removeAllSelectionsMenuItem = new ToolStripMenuItem("Clear all",
                 PhotoView.Properties.Resources.Remove);
            gMultiLvContextMenu.Items.Add(removeAllSelectionsMenuItem);
            removeAllSelectionsMenuItem.Click += new System.EventHandler(MultiClearAllMnu_Clicked);
            this.multiFuncLv.ContextMenuStrip = gMultiLvContextMenu;
        }

        // *****************
        //  selection and panel management methods
        // *****************

        private void GetSelectedItemsFromListView()
        {
            // Copies filesLv's selected rows into multiFuncLv, skipping any whose Tag path is
            // already there, and adds thumbnails when the selection pane is in thumbnail view.
            // Nothing happens when no row is selected.
            int itemsSelected = filesLv.SelectedIndices.Count;
            if (itemsSelected == 0)
            {
                return;
            }
            bool currentlyShowingThumbs = false;
            if (gThumbViewModeMFnLv)
            {
                // For more than 6 selections, the pane drops to list view first and rebuilds all
                // thumbnails once at the end, rather than adding and repaging each one. Example: 7
                // selected rows take this path, while 6 add thumbnails directly.
                if (itemsSelected > 6)
                {
                    currentlyShowingThumbs = true;
                    multiFuncLv.SuspendLayout();     // off - small footprint outline
                    SetupShowDetailsMFn();
                }
            }
          
            SFIWrap.SetListViewIconList(multiFuncLv);
               
            foreach (int listLoc in filesLv.SelectedIndices)
            {

                bool alreadyExists = false;
                string filename = (string)filesLv.Items[listLoc].Tag;
                foreach (ListViewItem item in multiFuncLv.Items)
                {
                    string currentFilename = (string)item.Tag;
                    // CompareTo is a culture-aware comparison, and a result of 0 marks the path as
                    // already present. Each new path is checked against every existing row.
                    if (filename.CompareTo(currentFilename) == 0)
                    {
                        alreadyExists = true;
                        break;
                    }
                }
                if (!alreadyExists)
                {
                    // The row is cloned because a ListViewItem can belong to only one ListView at
                    // a time.
                    ListViewItem lvItem = (ListViewItem)filesLv.Items[listLoc].Clone();
                    multiFuncLv.Items.Add(lvItem);
                    multiFuncLv.Items[multiFuncLv.Items.Count - 1].ImageIndex = SFIWrap.GetSmIconIndex((string)lvItem.Tag);

                    if (gThumbViewModeMFnLv)
                    {
                        thumbPanel2.AddItem((string)lvItem.Tag);
                    }
                }

            }

            // A rebuild returns the pane to thumbnail view with every row included. Otherwise the
            // existing panel repages to show the thumbnails just added.
            if (currentlyShowingThumbs)
            {
                SetupShowThumbsMFn();
                multiFuncLv.ResumeLayout();     // release this suspension
            }
            else
            {
                if (gThumbViewModeMFnLv)
                {
                    thumbPanel2.RepageThumbs();
                }
            }
        }

        /// <summary>
        /// Same as GetSelectedItemsFromListView, but it takes the file names and their count from
        /// the thumbnail panel's selection.
        /// </summary>
        private void GetSelecteItemsFromThumbGroup()
        {
            int itemsSelected = SelectedFilesCount();
            if (itemsSelected == 0)
            {
                return;
            }
          
            // much better to stop the proliferation of points
            //    at the point of entry...
            bool currentlyShowingThumbs = false;
            if (gThumbViewModeMFnLv)
            {
                // but only for multiple selections
                if (itemsSelected > 6)
                {
                    // do it no matter what so that you
                    //  don't have to "un"-set it
                    // * doesn't harm process at all...

                    // but don't redraw until after the machinations
                    currentlyShowingThumbs = true;
                    multiFuncLv.SuspendLayout();     // off - small footprint outline
                    SetupShowDetailsMFn();
                }
            }

            SFIWrap.SetListViewIconList(multiFuncLv);

            // The names come from the file pane's thumbnail panel, which is also where
            // SelectedFilesCount reads the count in thumbnail view.
            string[] selectedFiles = thumbPanel.SelectedFiles;

            // now we need to search all existing thumbs in
            // multiFuncLv.Items....and jettison duplicates...
            bool alreadyExists = false;
            foreach (string filename in selectedFiles)
            {
                foreach (ListViewItem item in multiFuncLv.Items)
                {
                    string currentFilename = (string)item.Tag;
                    if (currentFilename.CompareTo(filename) == 0)
                    {
                        alreadyExists = true;
                        break;
                    }
                }
                if (!alreadyExists)
                {
                    // New rows are built from FileInfo rather than cloned. Unlike rows from
                    // GetFilesAndSortListView, the size column holds raw bytes without KB
                    // formatting, and there is no extension column.
                    FileInfo fileInfo = new FileInfo(filename);
                    string computedKey = fileInfo.Name;
                    string extension = fileInfo.Extension;
                    string parent = fileInfo.DirectoryName;
                    DateTime lwtime = fileInfo.LastWriteTime;
                    long filesize = fileInfo.Length;

                    // create the lv equivalent of a filesLv row entry
                    ListViewItem lvItem = new ListViewItem(computedKey, 0);
                    lvItem.SubItems.Add(System.Convert.ToString(filesize));
                    lvItem.SubItems.Add(System.Convert.ToString(lwtime));
                    lvItem.Tag = fileInfo.FullName;
                    // add the item to the multiFunc listView
                    multiFuncLv.Items.Add(lvItem);
                    multiFuncLv.Items[multiFuncLv.Items.Count - 1].ImageIndex =
                        SFIWrap.GetSmIconIndex(fileInfo.FullName);
                    // also, if it's thumbnail mode, make sure
                    // the thumbnail is added to the gThumbGroup too...
                    if (gThumbViewModeMFnLv)
                    {
                        thumbPanel2.AddItem(fileInfo.FullName);
                    }
                }
                // The flag is declared outside the loop, so it must be reset before the next file.
                alreadyExists = false;
            }

            // As in GetSelectedItemsFromListView, a large batch rebuilds the panel, while a
            // smaller one repages the existing panel.
            if (currentlyShowingThumbs)
            {
                SetupShowThumbsMFn();
            }
            else
            {
                if (gThumbViewModeMFnLv)
                {
                    thumbPanel2.RepageThumbs();
                }
            }
        }

        /// <summary>
        /// Switches the file pane to thumbnails. It saves the list sorter, keeps the current
        /// selection, removes the list and disposes any old panel. It then builds a new ThumbGroup
        /// from the same sorted, filtered file list, so thumbnail indices line up with filesLv
        /// rows.
        /// </summary>
        private void SetupShowThumbs()
        {
            // v1.1.0.1 - preserve and restore the gFilesListViewSorter
            if (filesLv.ListViewItemSorter != null)
            {
                // Saved for SetupShowDetails to put back. The cast expects the sorter to be a
                // ListViewColumnSorter.
                gFilesListViewSorter = (ListViewColumnSorter)(filesLv.ListViewItemSorter);
                filesLv.ListViewItemSorter = null;
            }
            // end v1.1.0.1

            bool selectionsExist = true;
            // {-1} stands for no selection, but it is never forwarded, because selectionsExist
            // stays false in that case.
            int[] selectedIndices = new int[] { -1 };

            if (filesLv.SelectedItems.Count != 0)
            {
                selectedIndices = GetFileLvSelectionIndexes();
            }
            else
            {
                selectionsExist = false;
            }

            filesLv.Visible = false;
            filesLv.SendToBack();

            filesToolStripBiggerPicsBtn.Enabled = true;
            filesToolStripSmallerPicsBtn.Enabled = true;
            DirFilesSpliter.Panel2.Controls.Remove(filesLv);

            if (thumbPanel != null)
            {
                // A running thumbnail build is cancelled before the panel is disposed.
                if (thumbPanel.ThumbMakerIsBusy)
                {
                    thumbPanel.CancelThumbBuilding();

                }
                thumbPanel.Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            // The thumbnail list is rebuilt with the same sorter settings as
            // GetFilesAndSortListView, so thumbnail index i matches filesLv row i; hidden and
            // system files are dropped here in the same way as filesLv drops them.
            FileSystemListSorter sorter =
                new FileSystemListSorter(gCWD, gRecurseIntoSubFolders,
                (FilterIndices)FilterCombo.SelectedIndex);
            sorter.UseCaseSensitiveCompare = gCaseSensitiveFileNameSorts;
            sorter.SortList(gFilerPrefsStatic.defaultFileColumnToSort,
                gFilerPrefsStatic.defaultFileSortingOrder);
            List<string> shownFiles = new List<string>();
            foreach (string filename in sorter.FileListing)
            {
                if (gFilerPrefsStatic.gShowAllFiles ||
                    (File.GetAttributes(filename) & (FileAttributes.Hidden | FileAttributes.System)) == 0)
                {
                    shownFiles.Add(filename);
                }
            }
            string[] fileListing = shownFiles.ToArray();

            // Thumbnails use the preferred ThumbnailSize, and the panel is sized to Panel2's
            // current size.
            thumbPanel = new ThumbGroup(fileListing, gFilerPrefsStatic.ThumbnailSize, 
                this.DirFilesSpliter.Panel2.Size);

         
            if (selectionsExist)
            {
                thumbPanel.ForwardSelections(selectedIndices);
            }
            thumbPanel.ContextMenuStrip = this.FListAndPanelCTextMnu;
            // The panel's click behavior follows the simple-selection menu item's current check.
            thumbPanel.SimpleSelectMode = simpleSelMethodMnuItem.Checked;
            simpleSelMethodMnuItem.Enabled = true;
            standardSelMethodMnuItem.Enabled = true;
            // Handlers are attached to each newly built panel, since every switch creates a fresh
            // one.
            thumbPanel.OnThumbGroupThumbDoubleClicked += ThumbGroupThumb_DoubleClick;
            thumbPanel.TGThumbSelectionChanged += ThumbGroup_ThumbSelectionChanged;
            DirFilesSpliter.Panel2.Controls.Add(thumbPanel);
            thumbPanel.Dock = DockStyle.Left;
            thumbPanel.BringToFront();
            thumbPanel.Show();
            ArrangeFNavForm();
        }

        /// <summary>
        /// The number of files selected in the view shown. In thumbnail view it is the thumbnail
        /// panel's count: Mono's ListView counts no selection before it has a window, which
        /// filesLv never gets in that view, though the thumbnails' clicks mark its items selected.
        /// </summary>
        private int SelectedFilesCount()
        {
            if (gThumbViewMode)
                return thumbPanel.SelectedItemsCount;
            return filesLv.SelectedItems.Count;
        }

        /// <summary>
        /// The indices of the files selected in the view shown; in thumbnail view the thumbnail
        /// panel's, for the reason SelectedFilesCount gives.
        /// </summary>
        private System.Collections.ICollection SelectedFileIndices()
        {
            if (gThumbViewMode)
                return thumbPanel.GetSelectedIndices();
            return filesLv.SelectedIndices;
        }

        /// <summary>
        /// Copies filesLv's selected indices into an array in the collection's order, or returns
        /// {-1} when nothing is selected. Example: rows 2 and 5 selected give {2, 5}.
        /// </summary>
        private int[] GetFileLvSelectionIndexes()
        {
            int[] selectedIndices = new int[] { -1 };

            if (filesLv.SelectedItems.Count != 0)
            {
                int index = 0;
                int[] targetArray = new int[filesLv.SelectedIndices.Count];
                foreach (int i in filesLv.SelectedIndices)
                {
                    targetArray[index++] = i;
                }
                selectedIndices = targetArray;
            }
            return selectedIndices;
        }
        
        /// <summary>
        /// Keeps filesLv in step with a thumbnail click. index is the thumbnail's position, which
        /// matches the row's because both come from the same ordered list. Nothing happens in
        /// SaveAllToFolder mode, and ManageFiles mode only mirrors the selection. Save and Open
        /// modes also update the file name box.
        /// </summary>
        private void ThumbGroup_ThumbSelectionChanged(string filename, int index, bool selected)
        {
            if (gFilerMode != FilerMode.SaveAllToFolder)
            {
                filesLv.Items[index].Selected = selected;       // we need the associated file's "selected"
                                                                //   status to match it's thumbnail's status
                if (gFilerMode != FilerMode.ManageFiles)    // only for folder mode...
                {
                    if (selected)
                    {
                        // In Save mode, only the selection that makes the count exactly 1 sets the
                        // name and extension. Later selections leave the box alone, and
                        // deselections do nothing.
                        if (gFilerMode == FilerMode.Save)
                        {


                            if (thumbPanel.SelectedItemsCount == 1)
                            {
                                SetFileNameTextAndExtension(Path.GetFileName(filename));
                            }
                        }
                        else if (gFilerMode == FilerMode.Open)
                        {
                            if (thumbPanel.SelectedItemsCount == 1)
                            {
                                FileNameTBx.Text = (Path.GetFileName(filename));
                                
                            }
                            else if (thumbPanel.SelectedItemsCount > 1)
                            {
                                
                                // With several files selected, the box shows the file just clicked
                                // plus a marker, e.g. "a.jpg...(multiple files)...".
                                if (gFilerMode == FilerMode.Open)
                                {
                                    FileNameTBx.Text = Path.GetFileName(filename) + "...(multiple files)...";
                                }
                            }
                        }
                    }
                    else if (!selected)
                    {
                        if (gFilerMode == FilerMode.Save)
                        {
                        }
                        else if (gFilerMode == FilerMode.Open)
                        {
                            // After a deselection, the box is cleared when none remain. It shows
                            // the remaining file's name when one remains, or the first remaining
                            // name plus the marker when several do.
                            if (thumbPanel.SelectedItemsCount == 0)
                            {
                                FileNameTBx.Text = "";

                            }
                            else if (thumbPanel.SelectedItemsCount > 0)
                            {
                                string[] selFilenames = thumbPanel.SelectedFiles;

                                if (thumbPanel.SelectedItemsCount == 1)
                                {
                                    FileNameTBx.Text = Path.GetFileName(selFilenames[0]);
                                  
                                }
                                else if (gFilerMode == FilerMode.Open)
                                {
                                    FileNameTBx.Text = Path.GetFileName(selFilenames[0]) + "... (multiple files)...";
                                }
                            }
                        }
                    }
                }
            }
        }

   

        /// <summary>
        /// Rebuilds the selection pane as thumbnails from multiFuncLv's rows in their current order
        /// and carries over the current selection. It then nudges the splitter and pumps messages
        /// so the new panel lays out.
        /// </summary>
        public void SetupShowThumbsMFn()
        {
            bool selectionsExist = true;
            int[] selectedIndices = new int[] { -1 };

            if (multiFuncLv.SelectedItems.Count != 0)
            {
                selectedIndices = GetMFnSelectionIndexes();
            }
            else
            {
                selectionsExist = false;
            }

            multiFuncLv.Visible = false;
            multiFuncLv.SendToBack();

            favsPanel.Controls.Remove(multiFuncLv);

            if (thumbPanel2 != null)
            {
                thumbPanel2.Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }

            // File paths are taken from row Tags in row order, so thumbnail i is row i and
            // ThumbGroup2_ThumbSelectionChanged can mirror selections by index.
            string[] filenames = new String[multiFuncLv.Items.Count];
            for (int i = 0; i < multiFuncLv.Items.Count; i++)
            {
                filenames[i] = (string)multiFuncLv.Items[i].Tag;
            }
             
            // The selection pane always uses 168 by 135 thumbnails, whatever the ThumbnailSize
            // preference is.
            thumbPanel2 = new ThumbGroup(filenames, new Size(168, 135), this.favsPanel.Size);
            if (selectionsExist)
            {
                thumbPanel2.ForwardSelections(selectedIndices);
            }
            thumbPanel2.ContextMenuStrip = this.MFnCTextMenu1;
            thumbPanel2.SimpleSelectMode = SelectMethodSimpleMFnMnuItem.Checked;
            SelectMethodSimpleMFnMnuItem.Enabled = true;
            SelectMethodStdMFnMnuItem.Enabled = true;
            thumbPanel2.OnThumbGroupThumbDoubleClicked += ThumbGroupThumb2_DoubleClick;

            thumbPanel2.TGThumbSelectionChanged += ThumbGroup2_ThumbSelectionChanged;
          
            favsPanel.Controls.Add(thumbPanel2);
            thumbPanel2.Dock = DockStyle.Left;
            // The panel is docked left, and its width is also set explicitly to favsPanel's width.
            thumbPanel2.Width = favsPanel.Width;
            thumbPanel2.BringToFront();
            thumbPanel2.Show();
            DoSplitterHack();
            Application.DoEvents();
        }

        /// <summary>
        /// Moves DirFilesSpliter by one pixel in a random direction. Changing SplitterDistance
        /// resizes both panes, which makes their contents lay out again.
        /// </summary>
        private void DoSplitterHack()
        {
           // create a little bit of visual feedback

              System.Random rand = new Random(System.DateTime.Now.Millisecond);
            // The generator is seeded with the current millisecond. Next(1, 3) excludes its upper
            // bound, so randomChoice is 1 or 2. Nothing moves the splitter back, so each call
            // leaves it one pixel away from where it was.
            int randomChoice = rand.Next(1, 3);
            if (randomChoice == 1)
            {
                DirFilesSpliter.SplitterDistance += 1;
                
            }
            else
            {
                DirFilesSpliter.SplitterDistance -= 1;
               
            }
        }
        /// <summary>
        /// Switches the selection pane back to list view. thumbPanel2 is removed and disposed, then
        /// multiFuncLv is docked, sized to favsPanel, given icons again and focused. thumbPanel2
        /// must be non-null. Only the simple selection menu item is disabled here; the standard one
        /// keeps its state.
        /// </summary>
        public void SetupShowDetailsMFn()
        {
            thumbPanel2.Visible = false;
            thumbPanel2.Enabled = false;
            favsPanel.Controls.Remove(thumbPanel2);
            thumbPanel2.Dispose();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            multiFuncLv.Dock = DockStyle.Left;
            multiFuncLv.Width = favsPanel.Width;
            favsPanel.Controls.Add(multiFuncLv);
            multiFuncLv.BringToFront();
            multiFuncLv.Enabled = true;
            SFIWrap.SetListViewIconList(this.multiFuncLv);
            foreach (ListViewItem item in multiFuncLv.Items)
            {
                item.ImageIndex = SFIWrap.GetSmIconIndex((string)item.Tag);
            }
            multiFuncLv.Visible = true;
            SelectMethodSimpleMFnMnuItem.Enabled = false;
            multiFuncLv.Focus();
           
        }
      
        /// <summary>
        /// Mirrors a thumbnail's selection onto the selection pane row at the same index, relying
        /// on the row-order build in SetupShowThumbsMFn.
        /// </summary>
        private void ThumbGroup2_ThumbSelectionChanged(string filename, int index, bool selected)
        {
            multiFuncLv.Items[index].Selected = selected;
        }

        /// <summary>
        /// Same as GetFileLvSelectionIndexes, but for multiFuncLv: returns the selected indices, or
        /// {-1} when none are selected.
        /// </summary>
        private int[] GetMFnSelectionIndexes()
        {
            int[] selectedIndices = new int[] { -1 };

            if (multiFuncLv.SelectedItems.Count != 0)
            {
                int index = 0;
                int[] targetArray = new int[multiFuncLv.SelectedIndices.Count];
                foreach (int i in multiFuncLv.SelectedIndices)
                {
                    targetArray[index++] = i;
                }
                selectedIndices = targetArray;
            }
            return selectedIndices;
        }

        /// <summary>
        /// Fits the selection pane's visible view to favsPanel. The thumbnail panel gets the full
        /// width and the height minus the toolstrip; e.g. a 400 by 300 panel with a 25-pixel
        /// toolstrip gives 400 by 275. The list view only has its width set.
        /// </summary>
        private void ArrangeFavsPanel()
        {
            if (thumbPanel2 != null)
            {
                if (thumbPanel2.Visible)
                {
                    thumbPanel2.ThumbGroupSize = new Size(favsPanel.Width,
                        favsPanel.Height -
                        this.multiFuncToolStrip.Height);
                }
            }

            if (multiFuncLv.Visible)
            {
                multiFuncLv.Width = favsPanel.Width;
            }
        }
        // end vs1.0

        // ***************
        // --------------
        // Event Handlers
        // --------------
        // ***************

        private void favsPanel_Resize(object sender, EventArgs e)
        {
            // Runs on every resize of favsPanel, so the visible view keeps filling it.
            ArrangeFavsPanel();
        }
    
        private void ShowThumbsMFnMnu_Click(object sender, EventArgs e)
        {
            // Acts only when the pane is not already in thumbnail view, so repeated clicks do not
            // rebuild the panel. The flag is set before the rebuild.
            if (!gThumbViewModeMFnLv)
            {
                gThumbViewModeMFnLv = true;
                SetupShowThumbsMFn();
            }
        }

        private void RunExplorerMnuItem_Click(object sender, EventArgs e)
        {
            string startQ = "Explorer";
            // gCWD is quoted so a path with spaces reaches Explorer as a single argument.
            string args = "\"" + gCWD + "\"";
            ProcessStartInfo psi = new ProcessStartInfo(startQ, args);
            Process.Start(psi);
        }

        private void folderMapToolStripMenuItem_Click(object sender, EventArgs e)
        {

            string startQ = "cmd";
            // cmd /K keeps the console open after tree.com prints the folder tree of gCWD, which
            // is quoted for paths with spaces.
            string args = "/K tree.com \"" + gCWD + "\"";
            ProcessStartInfo psi = new ProcessStartInfo(startQ, args);
            Process.Start(psi);
        }

        private void disableDoubleClickMnuItem_Click(object sender, EventArgs e)
        {
            // In ManageFiles mode the click is ignored; otherwise the menu check and
            // gDisableDoubleClickToOpenFiles are flipped together so they stay equal.
            if (gFilerMode == FilerMode.ManageFiles)
            {
                return;
            }
            if (disableDoubleClickMnuItem.Checked)
            {
                disableDoubleClickMnuItem.Checked = false;
                gDisableDoubleClickToOpenFiles = false;
            }
            else
            {
                disableDoubleClickMnuItem.Checked = true;
                gDisableDoubleClickToOpenFiles = true;
            }
        }

        private void copyFolderNameToClipboardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Copies whatever text LookInLabel currently shows.
            string msg = this.LookInLabel.Text;
            Clipboard.SetText(msg);
        }

        private void openMediaMyPlayerMenu_Click(object sender, EventArgs e)
        {
            // The check is flipped first, and gUseIWindowForMedia then follows the new check
            // state.
            openMediaMyPlayerMenuItem.Checked = !openMediaMyPlayerMenuItem.Checked;
            if (openMediaMyPlayerMenuItem.Checked)
            {
                gFilerPrefsStatic.gUseIWindowForMedia = true;
            }
            else
            {
                gFilerPrefsStatic.gUseIWindowForMedia = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container, when there is one, before the base
            // form's own cleanup.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
