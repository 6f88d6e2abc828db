/*
 * Manages the multi-select file list and its thumbnail view inside the navigator form: removing,
 * clearing, selecting and moving listed files, resizing thumbnails, and switching selection
 * styles. File copies and moves go through Copy_OR_Move_FILES_Cmd, which hands a list to a fresh
 * MyLibrary.FileIOPlus object and then reacts to its per-file events. Those handlers share the
 * counters gFilesAttemptedCount, gFileCountOK and gFileCountFailed, and they end through
 * DoCopyMoveOperationFinishUp, which unlocks the form and refreshes the views. Folder moves and
 * copies instead walk the tree recursively in CopyDIRECTORY, which shares gAbortFileOperation and
 * the directory counters. gCopyFileCount and gCurrentOperation must be set before a file copy or
 * move starts, because the event handlers read both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Threading;

using MyLibrary;

namespace PhotoProjectApp
{
    public partial class FileSystemNavigator : System.Windows.Forms.Form
    {
        /// <summary>
        /// Moves the selected list entries into the current folder gCWD. Afterwards it drops from
        /// the list each selected entry whose file now sits in gCWD and no longer exists at its old
        /// path.
        /// </summary>
        private void multiMoveBtn_Click(object sender, EventArgs e)
        {
            // if no files selected
            if (multiFuncLv.Items.Count == 0) return; // nothing to do
            if (multiFuncLv.SelectedItems.Count == 0) return; // nothing to do

            // build doc list
            System.Collections.ArrayList docList = new System.Collections.ArrayList();
            string fname;
            string tempPath;
            foreach (ListViewItem itm in multiFuncLv.Items)
            {
                // Only selected items are gathered. Each item's Tag holds the file's full path.
                if (itm.Selected == false) continue;
                fname = (string)itm.Tag;
                try
                {
                    tempPath = System.IO.Path.GetDirectoryName(fname);

                    // Files whose folder is already gCWD are left out, and so are paths that no
                    // longer exist on disk. The folder test is an exact string comparison.
                    if (tempPath != this.gCWD && System.IO.File.Exists(fname))
                    {
                        docList.Add(fname);
                    }
                }
                catch
                {
                    // Any exception from the path check stops the whole move before the file
                    // operation is started.
                    MessageBox.Show("Error: could not properly validate file info, not safe to copy. ", "Unable to move files", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return; ;
                }
            }

            // check if none good
            if (docList.Count == 0) return;

            // Both fields must be set before the call. The progress and finish handlers read
            // gCopyFileCount as the total and gCurrentOperation to pick their wording.
            gCopyFileCount = docList.Count;
            gCurrentOperation = FileOperationType.MoveFiles;            
            Copy_OR_Move_FILES_Cmd(FileOperationType.MoveFiles, 
                                    docList, 
                                    this.gCWD,
                                    true); // 'allow dups'

            // if user moved files with it, update directory list
            // remove any moved from list
            int i = 0;
            try
            {
                // The index only advances when nothing was removed, because Remove shifts the
                // following items down into slot i. For example, with items A, B, C and A moved, B
                // drops to index 0 and is checked next.
                while (i < multiFuncLv.Items.Count)
                {
                    bool didChangeOccur = false;
                    StringBuilder tmp = new StringBuilder(); // reset            
                    if (multiFuncLv.Items[i].Selected)
                    {
                        tmp = new StringBuilder(this.gCWD);
                        tmp.Append("\\");
                        ListViewItem lv = (ListViewItem)multiFuncLv.Items[i];
                        fname = (string)lv.Tag;
                        // Builds gCWD plus a backslash plus the bare file name, which is where the
                        // move places the file.
                        tmp.Append(System.IO.Path.GetFileName(fname));
                        // if destination path has file and doesn't exist at path moved from...
                        if (System.IO.File.Exists(tmp.ToString()) == true
                            && (System.IO.File.Exists(fname) == false))
                        {
                            System.IO.FileInfo fi = new System.IO.FileInfo(tmp.ToString());

                            // A zero-length file at the destination does not count as a finished
                            // move, so such entries stay listed.
                            if (fi.Length != 0)
                            {
                                didChangeOccur = true; // flag
                                multiFuncLv.Items[i].Remove();
                                if (gThumbViewModeMFnLv) // if thumb view remove item
                                {
                                    // The thumbnail panel is kept index-aligned with the list, so
                                    // the same index i removes the matching thumbnail.
                                    thumbPanel2.RemoveItem(i);
                                }
                            }
                        }
                    }
                    if (!didChangeOccur)
                    {
                        i++;
                    }
                    else
                    {
                        didChangeOccur = false; // reset
                    }
                }
            }
            catch { }

            this.Cursor = Cursors.Default;

            // Rebuilds the folder views so the moved files appear in gCWD.
            PopulateViews(this.gCWD);

            if (gThumbViewModeMFnLv)
            {
                thumbPanel2.RepageThumbs();
            }
            gCurrentOperation = FileOperationType.Idle;
        }

        /// <summary>
        /// Removes the selected entries from the multi-select list and their matching thumbnails.
        /// Removing list items deletes no files on disk.
        /// </summary>
        private void multiRemoveBtn_Click(object sender, EventArgs e)
        {
            int preMaxCount = multiFuncLv.SelectedItems.Count;

            // if thumbnail view, and thumbs being made, 
            // the lisview does not uncouple from it's own thread
            // and thus post misses to remove items, althrough the 
            // application doesn't crash... therefore, if thumbs are being
            // made in the multi fn list, stop making them first then
            // delete the item...
            bool bizWasBusy = false;

            if (this.gThumbViewModeMFnLv && this.thumbPanel2.ThumbMakerIsBusy)
            {
                bizWasBusy = true;
                // cancel it; cancel doesn't take hold until next loaded thumb
                // hopefully it won't take long to save data... 
                thumbPanel2.CancelThumbBuilding();
                Thread.Sleep(1000); // must wait, or STILL gets locked in thread saving
             }

            // Always takes the first selected item. Removing it shrinks SelectedItems, so the next
            // selected item becomes element 0.
            while (multiFuncLv.SelectedItems.Count > 0)
            {
                // The index is read before removal, because a removed item no longer has a
                // position, and the thumbnail panel is addressed by that same index.
                int indone = multiFuncLv.SelectedItems[0].Index;

                multiFuncLv.Items.Remove(multiFuncLv.SelectedItems[0]);

                if (gThumbViewModeMFnLv) // if thumb view remove item
                {
                    thumbPanel2.RemoveItem(indone);
                }

                preMaxCount = multiFuncLv.SelectedItems.Count;
            }

            if (gThumbViewModeMFnLv)
            {
                // un-kill threadpool and continue..., if we cancelled it
                if (bizWasBusy) 
                {
                    // Thumbnail building is resumed only if it was cancelled above, so an idle
                    // builder is not started here.
                    thumbPanel2.ResumeMakingThumbs();
                }

                thumbPanel2.RepageThumbs();
            }

            if (gSelectedItemStorage != null && gSelectedItemStorage.Length > 0)
            {
                // When stored item data exists, PackMultiFuncLvItems runs after the removals.
                PackMultiFuncLvItems();
            }
        }

        /// <summary>
        /// Empties the list and discards gSelectedItemStorage. In thumbnail mode,
        /// SetupShowThumbsMFn then rebuilds the now-empty thumbnail view.
        /// </summary>
        private void MultiClearAllMnu_Clicked(object sender, EventArgs e)
        {
            int count = multiFuncLv.Items.Count;
            // An empty list returns at once and leaves gSelectedItemStorage as it is.
            if (count == 0) return;

            multiFuncLv.Items.Clear();

            gSelectedItemStorage = null;

            if (this.gThumbViewModeMFnLv)
            {
				SetupShowThumbsMFn();
			}
        }

        /// <summary>
        /// Enlarges thumbnails by dividing the image height (the thumbnail height minus the label
        /// strip) by gThumbNailResizeFactor, then deriving the width at 4:3. With a 200-pixel
        /// thumbnail, a 20-pixel label strip and a factor of 0.8, the image height goes from 180 to
        /// 225 and the width becomes 300, so the new size is 300 by 245.
        /// </summary>
        private void BiggerThumbsBtn_Click(object sender, EventArgs e)
        {

            // When CheckPrintRegistration returns true, the zoom is skipped entirely.
            if (PrintingClass.CheckPrintRegistration("Zoom thumb"))
            {
                return;
            }

            double w = gFilerPrefsStatic.ThumbnailSize.Height - Thumb.LabelAreaHeight;
            w = w / gThumbNailResizeFactor;

            double hwRatio = (double)4 / (double)3;

            double h = hwRatio * w;
            double numPix = h * w;

            // Above 650000 image pixels, the size is pinned to 924 by 692, whose product of 639408
            // is just under that limit.
            if (numPix > 650000)
            {
                h = 924;
                w = 692;
            }
            // Size takes the width first, so h becomes the width and w plus the label strip
            // becomes the height.
            gFilerPrefsStatic.ThumbnailSize = new System.Drawing.Size((int)h, (int)w + Thumb.LabelAreaHeight);


            // The thumbnail view is rebuilt after the new size has been stored in the preferences.
            SetupShowThumbs();
        }

        /// <summary>
        /// Shrinks thumbnails the opposite way, by multiplying the image height by
        /// gThumbNailResizeFactor. With the same 200, 20 and 0.8, the image height goes from 180 to
        /// 144 and the width becomes 192.
        /// </summary>
        private void SmallerThumbsBtn_Click(object sender, EventArgs e)
        {
            if (PrintingClass.CheckPrintRegistration("Shrink thumb"))
            {
                return;
            }
            double w = gFilerPrefsStatic.ThumbnailSize.Height - Thumb.LabelAreaHeight;
            w = w * gThumbNailResizeFactor;

            double hwRatio = (double)4 / (double)3;

            double h = hwRatio * w;

            double numPix = h * w;

            // Below 4650 image pixels, the size is set to a fixed floor: 64 wide with a 78-pixel
            // image height.
            if (numPix < 4650)
            {
                h = 64;
                w = 78;
            }
            gFilerPrefsStatic.ThumbnailSize = new System.Drawing.Size((int)h, (int)w + Thumb.LabelAreaHeight);

            SetupShowThumbs();
        }

        /// <summary>
        /// Toggles the standard selection style for the main thumbnail panel and sets the simple
        /// item to the opposite state, so exactly one of the pair is checked afterwards. Does
        /// nothing outside thumbnail view.
        /// </summary>
        private void StandardSelMethodMnuItem_Clicked(object sender, System.EventArgs e)
        {
            if (!gThumbViewMode) return;

            standardSelMethodMnuItem.Checked = !standardSelMethodMnuItem.Checked;
            
            if (standardSelMethodMnuItem.Checked)
            {
                this.simpleSelMethodMnuItem.Checked = false;
            }
            else
            {
                this.simpleSelMethodMnuItem.Checked = true;
            }
            // The panel's mode follows the simple item, whichever of the two items was clicked.
            this.thumbPanel.SimpleSelectMode = this.simpleSelMethodMnuItem.Checked;

            // The choice is also written to the shared preferences.
            gFilerPrefsStatic.gSimpleSelectionMode = this.simpleSelMethodMnuItem.Checked;

        }

        /// <summary>
        /// Mirror of the handler above, driven from the simple item. The result is the same: one
        /// item checked, with the panel and the preferences following the simple item.
        /// </summary>
        private void SimpleSelMethodMnuItem_Click(object sender, EventArgs e)
        {
            if (!gThumbViewMode) return;

            simpleSelMethodMnuItem.Checked = !simpleSelMethodMnuItem.Checked;

            if (simpleSelMethodMnuItem.Checked)
            {
                this.standardSelMethodMnuItem.Checked = false;
            }
            else
            {
                this.standardSelMethodMnuItem.Checked = true;
            }

            this.thumbPanel.SimpleSelectMode = this.simpleSelMethodMnuItem.Checked;

            gFilerPrefsStatic.gSimpleSelectionMode = this.simpleSelMethodMnuItem.Checked;
        }


        // ==========================================================
        // ==========================================================
        // Multi Func thumb form
        // ==========================================================
        // ==========================================================

        #region ALM FNW EVENTS

        // MIN 3 events needed:

        // 1) top-level view select changed: MRUD vs library
        //    -> populates top-left list

        // 2) Double-click on top-left list: Navigate to selected folder... 
        //    -> this is main 'explorer-like' function
        //    -> fills bottom panel and shows library contents under library mode

        // 3) Double click on bottom-panel, sets filename in combo box, closes form
        //    -> function does the actual calling of 'photo effects'
        //    -> if form is not in 'use' (non modal) MODE - automatically calls
        //       function to open the selected picture in normal context

        // 4) Copy from selected to destination in bottom-panel
        // 5) Include subfolder checkbox...
        // 6) Delete all selected - or move all selected...


        private void multiFnChgViewBtn_Click(object sender, EventArgs e)
        {
            // The view cannot be switched in MRUD mode. Only MultiSelect mode toggles between
            // detail and thumbnail view; any other mode does nothing.
            if (this.gMultiViewMode == TMultiViewMode.MRUD) return;

            if (this.gMultiViewMode == TMultiViewMode.MultiSelect)
            {
                if (this.gThumbViewModeMFnLv)
                {
                    this.SetupShowDetailsMFn();
                    // The chosen view is recorded in gSelectViewPref alongside the mode flag.
                    gFilerPrefsStatic.gSelectViewPref = ViewType.Detail;
                    this.gThumbViewModeMFnLv = false;
                }
                else
                {
                    this.SetupShowThumbsMFn();
                    gFilerPrefsStatic.gSelectViewPref = ViewType.ThumbNails;
                    this.gThumbViewModeMFnLv = true;
                }
            }
        }

        /// <summary>
        /// Double-clicking a thumbnail in the multi-select panel makes that single file the form's
        /// result. gSelectedFiles receives just that path, both thumbnail panels are disposed, and
        /// the form is hidden with DialogResult OK. Does nothing in ManageFiles mode.
        /// </summary>
        protected void ThumbGroupThumb2_DoubleClick(string fileNamePath, int indexOfItem)
        {

            // if manage window, disable function
            if (gFilerMode == FilerMode.ManageFiles) return;

            this.gSelectedFiles = new string[1];
            this.gSelectedFiles[0] = fileNamePath;

            this.thumbPanel2.Dispose();
            if (this.thumbPanel != null)
            {
                this.thumbPanel.Dispose();
            }

            // Collect, then wait for finalizers, then collect again: this runs the finalizers of
            // the disposed panels and then reclaims what they released.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            // Setting DialogResult on a form shown with ShowDialog ends its modal loop.
            this.DialogResult = DialogResult.OK;
            this.Hide();
        }

        /// <summary>
        /// Switches the multi-select list to detail view only when it is currently in thumbnail
        /// view. Unlike multiFnChgViewBtn_Click, this does not update gSelectViewPref.
        /// </summary>
        private void ShowDetailsMFnMnu_Click(object sender, EventArgs e)
        {
            if (this.gThumbViewModeMFnLv == true)
            {
                this.gThumbViewModeMFnLv = false;
                this.SetupShowDetailsMFn(); // refresh view
            }
        }

        /// <summary>
        /// In thumbnail mode, the panel's own select-all is used only when the panel already has a
        /// selection. Otherwise the list items are selected one by one.
        /// </summary>
        private void SelectAllMFnMnu_Click(object sender, EventArgs e)
        {
            // fixed issue when casting null object to bool
            // now only select all of they exist
            if (gThumbViewModeMFnLv && this.thumbPanel2 != null && thumbPanel2.SelectedItemsCount > 0)
            {
                this.thumbPanel2.SelectAll(true);
            }
            else
            {
                for (int i = 0; i < this.multiFuncLv.Items.Count; i++)
                {
                    this.multiFuncLv.Items[i].Selected = true;
                }
            }
        }

        /// <summary>
        /// Follows the same rule as select-all: the thumbnail panel clears its own selection only
        /// when it has one; otherwise the list's selection is cleared.
        /// </summary>
        private void clearAllSelectionsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (this.gThumbViewModeMFnLv && this.thumbPanel2 != null && thumbPanel2.SelectedItemsCount > 0)
            {
                this.thumbPanel2.SelectNone(true);
            }
            else
            {
                this.multiFuncLv.SelectedItems.Clear();
            }
        }

        /// <summary>
        /// Inverting uses the thumbnail panel whenever it exists in thumbnail mode, with no check
        /// on the selected count. Otherwise each list item's selection is flipped.
        /// </summary>
        private void invertSelectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.gThumbViewModeMFnLv && this.thumbPanel2 != null)
            {
                this.thumbPanel2.InvertSelection(true);
            }
            else
            {
                for (int i = 0; i < this.multiFuncLv.Items.Count; i++)
                {
                    this.multiFuncLv.Items[i].Selected = !(this.multiFuncLv.Items[i].Selected);
                }
            }
        }

        /// <summary>
        /// Same mutually exclusive toggle as the main panel's pair, applied to thumbPanel2. This
        /// pair does not write to the preferences.
        /// </summary>
        private void SelectionMethodStdMFnMnu_Click(object sender, EventArgs e)
        {
            if (!gThumbViewModeMFnLv) return;

            SelectMethodStdMFnMnuItem.Checked = !SelectMethodStdMFnMnuItem.Checked;

            if (SelectMethodStdMFnMnuItem.Checked)
            {
                SelectMethodSimpleMFnMnuItem.Checked = false;
            }
            else
            {
                SelectMethodSimpleMFnMnuItem.Checked = true;
            }

            this.thumbPanel2.SimpleSelectMode = this.SelectMethodSimpleMFnMnuItem.Checked;
        }

        private void SelectMethodSimpleMFnMnuItem_Click(object sender, EventArgs e)
        {
            if (!gThumbViewModeMFnLv) return;

            SelectMethodSimpleMFnMnuItem.Checked = !SelectMethodSimpleMFnMnuItem.Checked;

            if (SelectMethodSimpleMFnMnuItem.Checked)
            {
                SelectMethodStdMFnMnuItem.Checked = false;
            }
            else
            {
                SelectMethodStdMFnMnuItem.Checked = true;
            }

            this.thumbPanel2.SimpleSelectMode = this.SelectMethodSimpleMFnMnuItem.Checked;
        }


        #endregion

        #region file / copy move op functions

        /// <summary>
        /// Starts copying or moving copyList into destinationPath using a fresh FileIOPlus, whose
        /// events then drive progress and completion. Sources are checked first, and the target is
        /// tested only when every source passed. If either check fails, a message is shown and the
        /// method returns before any control is locked. Otherwise counters are reset, the form is
        /// locked, and CopyFileList or MoveFileList begins; DoCopyMoveOperationFinishUp unlocks the
        /// controls later.
        /// </summary>
        protected void Copy_OR_Move_FILES_Cmd(FileOperationType copyOrMove,
                                                    System.Collections.ArrayList copyList,
                                                    string destinationPath,
                                                    bool allowDuplicates)
        {
            this.gFileIOPlus = new MyLibrary.FileIOPlus();

            gFileIOPlus.FileOperationStarting += new MyLibrary.FileOperationStartDelegate(this.AsCopyMoveFileItemBegins);
            gFileIOPlus.FileCopiedOK += new MyLibrary.FileCopyOKDelegate(this.OnSuccessfulFileCopy);
            gFileIOPlus.FileCopyFailed += new MyLibrary.FileCopyFailedDelegate(this.OnFileCopyFailed);
            gFileIOPlus.FileMovedOK += new MyLibrary.FileMovedOKDelegate(this.OnMoveCompletedSourceDeleted);
            // Sets the error limit: a third of the count above six files, otherwise the count
            // itself. So 30 files allow 9 errors (9.9 truncated) and 5 files allow 5.
            int maxerrs = (copyList.Count > 6 ? (int)(copyList.Count * .33) : copyList.Count);
            gFileIOPlus.MaxErrors = maxerrs;
            gFileIOPlus.MaxErrorsAbortOccurred += new EventHandler(this.OnTooManyErrors);


            bool canWriteToDestination = false;
            bool canReadFromSource = false;
            // SetSourceFileList must report AllFilesOK before the target is tested.
            // gDestinationPath is set only in that case.
            MyLibrary.FileIOPlus.SetSourceFileResult res = this.gFileIOPlus.SetSourceFileList(copyList);
            if (res == MyLibrary.FileIOPlus.SetSourceFileResult.AllFilesOK)
            {
                canReadFromSource = true;
                this.gDestinationPath = destinationPath;
                MyLibrary.FileIOPlus.TargetPathTestResult testResult 
                    = this.gFileIOPlus.CheckTargetPathForWriting(this.gDestinationPath);
                if (testResult == MyLibrary.FileIOPlus.TargetPathTestResult.PathOK)
                {
                    canWriteToDestination = true;
                }
            }

            if (canReadFromSource == false)
            {
                MessageBox.Show("The selected files failed to verify for copy / move operation, aborting...", 
                    "Unable to copy input files", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Cursor = Cursors.Default;
                return;
            }

            if (canWriteToDestination == false)
            {
                MessageBox.Show("The destination folder (or device containing the selected folder) does not permit writing, " +
                    "\nand may be read-only, or inaccessable due to security settings...\n\n" + "copy / move operation must abort",
                   "Error copying / moving files...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Cursor = Cursors.Default;
                return;
            }

            // Counters are zeroed here because every per-file event handler increments them from
            // this point on.
            this.gFileCountFailed = 0;
            this.gFileCountOK = 0;
            this.gFilesAttemptedCount = 0;
            this.Cursor = Cursors.WaitCursor;

            this.OperationReportIndicator.Visible = false;
            LockoutAllControls();

            // The abort label only appears for lists longer than 50 files.
            if (copyList.Count > 50)
            {
                this.AbortClickLabel.Visible = true;
            }

            if (copyOrMove == FileOperationType.CopyFiles)
            {
                this.CopyingFilesIndicator.Visible = true;
                this.gFileIOPlus.CopyFileList(this.gDestinationPath, allowDuplicates);
            }
            else
            {
                this.MovingFilesIndicator.Visible = true;
                this.gFileIOPlus.MoveFileList(this.gDestinationPath, allowDuplicates);
            }
        }

        /// <summary>
        /// Runs as each file starts. It updates the copying or moving label and sets the progress
        /// bar to the share of files already finished. gFilesAttemptedCount only rises in the
        /// success and failure handlers, so while the fourth of 12 files starts, the label reads 3
        /// of 12 and the bar shows 25 percent.
        /// </summary>
        protected void AsCopyMoveFileItemBegins(object sender, FileOperationStartInfo e)
        {

            if (this.gCurrentOperation == FileOperationType.CopyFiles)
            {
                this.CopyingFilesIndicator.Text = "copying file " + (gFilesAttemptedCount).ToString() +
                                                                    " of " + this.gCopyFileCount.ToString();
            }
            else if (this.gCurrentOperation == FileOperationType.MoveFiles)
            {
                this.MovingFilesIndicator.Text = "moving file " + (gFilesAttemptedCount).ToString() +
                                                                   " of " + this.gCopyFileCount.ToString();
            }
            // With a total of zero, the ratio below would divide by zero, so the bar is left
            // unchanged.
            if (this.gCopyFileCount <= 0)
            {
                return;
            }

            float prog = (float)(this.gFilesAttemptedCount / (float)this.gCopyFileCount);

            int newVal = (int)(100.00 * prog);
            // Values outside the bar's range are skipped rather than assigned, because
            // ProgressBar.Value throws on them.
            if (newVal >= this.ProgressIndicator.Minimum && newVal <= this.ProgressIndicator.Maximum)
            {
                try
                {
                    this.ProgressIndicator.Value = newVal;
                }
                catch { }
            }
        }

        /// <summary>
        /// Only relabels the moving indicator; no counter changes here.
        /// </summary>
        protected void OnMoveCompletedSourceDeleted(object sender, FileMovedOKInfo e)
        {
            MovingFilesIndicator.Text = "moved file " + (gFilesAttemptedCount).ToString() +
                                                                    " of " + this.gCopyFileCount.ToString();
        }

        /// <summary>
        /// Counts one successful file. Once attempts reach gCopyFileCount, the operation is closed
        /// through DoCopyMoveOperationFinishUp.
        /// </summary>
        protected void OnSuccessfulFileCopy(object sender, FileCopiedOKInfo e)
        {
            string fname = System.IO.Path.GetFileName(e.src);

            this.gFilesAttemptedCount++;

            this.gFileCountOK++;

            if (gFilesAttemptedCount >= this.gCopyFileCount)
            {
                DoCopyMoveOperationFinishUp();
                gCurrentOperation = FileOperationType.Idle;
            }
            else
            {
                // are we to abort opreation?
                if (gAbortFileOperation)
                {
                    // An abort requested through gAbortFileOperation is checked only between
                    // files. The library is told to stop, the form is unlocked, and the flag is
                    // cleared so it does not carry into the next operation.
                    gFileIOPlus.AbortFileOperation();
                    DoCopyMoveOperationFinishUp();
                    this.gAbortFileOperation = false;
                    gCurrentOperation = FileOperationType.Idle;
                    this.MsgField.Visible = true;
                    this.MsgField.Text = "Operation aborted...";
                }
            }

            // DoEvents lets the form repaint and handle clicks between files, including a click
            // that sets the abort flag.
            Application.DoEvents();
        }

        /// <summary>
        /// Counts one failed file, then closes or aborts the operation under the same rules as a
        /// success.
        /// </summary>
        protected void OnFileCopyFailed(object sender, CopyFileFailed e)
        {
            this.gFilesAttemptedCount++;
            this.gFileCountFailed++;

            if (gFilesAttemptedCount >= this.gCopyFileCount)
            {
                // DoCopyMoveOperationFinishUp sets gCurrentOperation to Idle itself, so no
                // separate reset follows here.
                DoCopyMoveOperationFinishUp();
            }
            else
            {
                // are we to abort opreation?
                if (gAbortFileOperation)
                {
                    gFileIOPlus.AbortFileOperation();
                    DoCopyMoveOperationFinishUp();
                    this.gAbortFileOperation = false;
                    gCurrentOperation = FileOperationType.Idle;
                    this.MsgField.Visible = true;
                    this.MsgField.Text = "Operation aborted...";
                }
            }

            Application.DoEvents();
        }

        /// <summary>
        /// Runs when the library's MaxErrors limit is hit. It finishes the operation, then rewrites
        /// the report with the copy wording whatever the operation was.
        /// </summary>
        protected void OnTooManyErrors(object sender, EventArgs e)
        {
            DoCopyMoveOperationFinishUp();
            this.OperationReportIndicator.Text = gFileCountOK.ToString() + " files copied " +
                                                                            this.gFileCountFailed.ToString() + " errors...";

        }

        /// <summary>
        /// Common end of a copy or move. It restores the cursor and controls, writes the OK and
        /// failed counts, hides the progress labels and refreshes gCWD. The wording is chosen from
        /// gCurrentOperation, so this must run before that field is set to Idle, as the handlers
        /// above do; it sets Idle itself at the end.
        /// </summary>
        protected void DoCopyMoveOperationFinishUp()
        {
            this.Cursor = Cursors.Default;
            UnlockAllControls();

            if (gCurrentOperation == FileOperationType.CopyFiles)
            {
                this.OperationReportIndicator.Text = gFileCountOK.ToString() + " files copied " +
                                                                                this.gFileCountFailed.ToString() + " errors...";
            }
            else
            {
                this.OperationReportIndicator.Text = gFileCountOK.ToString() + " files moved " +
                                                                                this.gFileCountFailed.ToString() + " errors...";
            }

            this.CopyingFilesIndicator.Visible = false;
            this.MovingFilesIndicator.Visible = false;
            this.AbortClickLabel.Visible = false;

            this.OperationReportIndicator.Visible = true;
            this.gCurrentOperation = FileOperationType.Idle;

            // refresh the view
            this.PopulateViews(this.gCWD);
        }

        private void UpdateViewForRenamedFile(RenameFileDialogForm rFDlg, string newPathName)
        {
        }


        /// <summary>
        /// Converts an image file on disk to the type named by newExtension at the preferred JPEG
        /// quality. The original is deleted only if the conversion reports success. When conversion
        /// fails, it returns false and leaves the original in place; an exception from File.Delete
        /// is not caught here.
        /// </summary>
        private bool DoOnDiskImageConvert(string fullPathOrig, string newExtension)
        {
            // use photo/film imaging library for this... people with photoshop can
            // edit image before converting, but image manipulator is more powerful
            IOExtend ioExt = new IOExtend();

            bool ok = ioExt.ConvertDiskImage(fullPathOrig, Utility.DetermineFileType(newExtension), gFilerPrefsStatic.gJpgQuality);

            if (!ok) return false;

            File.Delete(fullPathOrig);

            return true;
        }

        /// <summary>
        /// Moves folder srcDir into destDir. A read-only device on either side, or a failed write
        /// test on destDir, stops it with a message. When both paths share a root, the folder is
        /// moved in one Directory.Move call. Otherwise it goes through OnCopyDIRECTORYCmd in move
        /// mode, and the source tree is removed afterwards only if no copy errors were counted.
        /// </summary>
        protected void MoveDirectoryCmd(string srcDir, string destDir)
        {
            MyLibrary.FileIOPlus fIOpl = new MyLibrary.FileIOPlus();

            if (fIOpl.IsPathOnROM(srcDir))
            {
                MessageBox.Show("\n\nCannot move files from the selected device:\n\n     " + srcDir + "\n\n"
                    + " The system reports this as a read-only drive (CDROM or DVD)\nand files cannot be relocated from it...\n\n" +
                    "You can, however, copy files from device -- \n(select 'Copy folder' from the menu for this purpose).",
                    "Move directory proceedure cannot continue...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            if (fIOpl.IsPathOnROM(destDir))
            {
                MessageBox.Show("\n\nCannot move or copy files to the selected destination\n\n" +
                                destDir + "\n\n" +
                    " cannot be written to (DVD or CD rom drive)",
                    "Move directory proceedure cannot continue...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // no ROM, so try to test write on target...
            MyLibrary.FileIOPlus.TargetPathTestResult tpRes = fIOpl.TestFileDestinationPath(destDir);

            // Each non-OK result maps to its own text. Any other value leaves errStr empty, and
            // the message is still shown.
            if (tpRes != MyLibrary.FileIOPlus.TargetPathTestResult.PathOK)
            {
                string errStr = "";

                if (tpRes == MyLibrary.FileIOPlus.TargetPathTestResult.PathIsRO)
                {
                    errStr = " the target is read only";
                }
                else if (tpRes == MyLibrary.FileIOPlus.TargetPathTestResult.WriteTestFailed)
                {
                    errStr = " write test failed ";
                }
                else if (tpRes == MyLibrary.FileIOPlus.TargetPathTestResult.PathNoExist)
                {
                    errStr = " the path does not exist";
                }
                else if (tpRes == MyLibrary.FileIOPlus.TargetPathTestResult.ExceptionThrownOnTest)
                {
                    errStr = " the system raised an error that is not recognized...";
                }

                MessageBox.Show("\n\nA pre-test of the destination folder ( to which the source folder is to be moved )" +
                                "\nhas indicated a problem:\n\n" + errStr,
                    "Move directory proceedure cannot continue...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }


            // ******* quick move...
            string destationRootDir = Path.GetPathRoot(destDir); // like "F:\"
            string sourceOfMoveRootDir = Path.GetPathRoot(srcDir);

            // if on same drive do quick move
            bool onSameDrvFlag = false;
            // Roots are compared as strings. C:\Photos\Trips and C:\Backup share "C:\" and take
            // the quick path; C:\Photos\Trips and D:\Backup do not.
            if (sourceOfMoveRootDir.CompareTo(destationRootDir) == 0)
            {
                onSameDrvFlag = true;
            }


            // dName keeps the leading backslash found by LastIndexOf, giving \Trips from
            // C:\Photos\Trips.
            string dName = srcDir.Substring(srcDir.LastIndexOf("\\"));

            if (onSameDrvFlag)
            {
                StringBuilder dNameDest = new StringBuilder(destDir + "\\" + dName);

                this.CopyingFilesIndicator.Visible = true;
                this.CopyingFilesIndicator.Text = "Moving folder " + dName + " to " + destDir;
                this.Cursor = Cursors.WaitCursor;

                bool errFlag = false;

                try
                {
                    // Directory.Move throws when source and destination are on different volumes,
                    // which is why it is used only when the roots match.
                    Directory.Move(srcDir, dNameDest.ToString());
                }
                catch (Exception ex)
                {
                    errFlag = true;
                    MessageBox.Show("An error occurred attempting to move directory: \n" + ex.Message, "Move Folder error...",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                if (!errFlag)
                {
                    this.CopyingFilesIndicator.Text = "Folder successfully moved...";
                }

                this.Cursor = Cursors.Default;

                // refresh view...
                PopulateViews(this.gCWD);

                return;
            }
            else  // ***** do copy and then delete...
            {
                // A fresh error log is started for this move, and its count decides whether the
                // report prompt appears.
                gFileOpsErrLog = new List<string>();

                // MoveDir makes CopyDIRECTORY label folders as being moved rather than copied.
                gCurrentOperation = FileOperationType.MoveDir;
                OnCopyDIRECTORYCmd(srcDir, destDir, true);
                // The source tree is deleted only when the copy counted no errors, so after any
                // error the source folders are kept.
                if (gDirCopyErrCount == 0)
                {
                    DeleteFolder(srcDir, true, false); // no root but kill sub, no ask continue
                }

                int numErrs = gFileOpsErrLog.Count;
                if (numErrs > 0)
                {
                    DialogResult theQuestion = MessageBox.Show("Errors occurred.  Would you like to see the error log?",
                        "Errors during Move operation", MessageBoxButtons.YesNo, MessageBoxIcon.Information);

                    if (theQuestion == DialogResult.Yes)
                    {
                        // Builds a plain dialog on the fly that lists each logged error.
                        Form repWindow = new Form();
                        repWindow.Size = new Size(640, 480);
                        repWindow.FormBorderStyle = FormBorderStyle.FixedDialog;
                        // make list, put stuff in child form

                        ListBox lb = new ListBox();
                        repWindow.Controls.Add(lb);
                        lb.Location = new Point(0, 0);
                        lb.Width = repWindow.ClientSize.Width;
                        // The list is 80 pixels shorter than the client area, which leaves room
                        // for the OK button below it.
                        lb.Height = repWindow.ClientSize.Height - 80;

                        foreach (string s in gFileOpsErrLog)
                        {
                            lb.Items.Add(s);
                        }

                        Button clsBtn = new Button();
                        // The handler closes whatever form is the button's parent, which ends
                        // ShowDialog.
                        clsBtn.Click += new EventHandler(closeReportBtn_Click);
                        clsBtn.Width = 60;
                        clsBtn.Height = 44;
                        clsBtn.Text = "OK";
                        repWindow.Controls.Add(clsBtn);
                        clsBtn.Parent = repWindow;
                        clsBtn.Location = new Point(540, 425);
                        repWindow.ShowDialog();
                    }
                }

                //refresh view...
                PopulateViews(this.gCWD);
            }
        }

        /// <summary>
        /// Closes the report window by casting sender to Button and its Parent to Form, so it only
        /// works for a button placed directly on a form.
        /// </summary>
        private void closeReportBtn_Click(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            Form f = (Form)btn.Parent;
            f.Close();
        }

        /// <summary>
        /// Copies or moves one folder tree into destDir, with progress and a final report. It
        /// resets the abort flag and counters, locks the form, and counts every nested file to give
        /// CopyDIRECTORY its total. It then runs the recursive copy, shows the created-folder, file
        /// and error counts, and unlocks the form.
        /// </summary>
        protected void OnCopyDIRECTORYCmd(string sourceDir, string destDir, bool deleteSourceFilesIfCopyOK)
        {
            gAbortFileOperation = false;
            this.gTotalFilesCopiedDuringDirectoryOp = 0;
            this.gDirectoriesCreated = 0;
            this.gDirCopyErrCount = 0;
            CopyingFilesIndicator.Visible = true;
            this.CopyingFoldlerIndicator.Visible = true;
            this.AbortClickLabel.Visible = true;
            this.OperationReportIndicator.Visible = false;
            Application.DoEvents();

            this.ProgressIndicator.Value = 10;
            this.MsgField.Text = "Preparing to copy...(WAIT)";

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // lockout all controls
            LockoutAllControls();

            string sourceFolder = sourceDir;

            // CheckForHugeFileOp runs on the source before the nested file count is taken.
            CheckForHugeFileOp(sourceFolder, true);
            Application.DoEvents();
            string[] fList = GetNestedFileList(sourceFolder);

            this.gTotalCopyMoveFileListCount = fList.Length;
            // Only the length is kept; the array is dropped before the copy starts.
            fList = null; // kill it...

            this.MsgField.Text = "copying...";
            Application.DoEvents();
            CopyDIRECTORY(sourceFolder, destDir, deleteSourceFilesIfCopyOK);
            this.AbortClickLabel.Visible = false;

            CopyingFilesIndicator.Visible = false;
            this.CopyingFoldlerIndicator.Visible = false;
            this.OperationReportIndicator.Visible = true;
            this.OperationReportIndicator.Text = "Created " + this.gDirectoriesCreated.ToString()
                + " folders, copied " + this.gTotalFilesCopiedDuringDirectoryOp.ToString()
                + " files, " + this.gDirCopyErrCount.ToString() + " errors reported...";

            // The Open/Save button is re-enabled only in the Open and Save modes.
            if (gFilerMode == FilerMode.Open || gFilerMode == FilerMode.Save)
                OpenSaveBtn.Enabled = true;

            UnlockAllControls();

            // The bar is set to MAXDIRNUMS at the end whether or not the copy was aborted.
            ProgressIndicator.Value = MAXDIRNUMS;

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Runs the single-folder overload for each folder selected in dirsLv, building its full
        /// path from gCWD. The entry containing gGoUpALevelText is skipped. Each call resets the
        /// counters and rewrites the report, so the final report covers only the last folder.
        /// </summary>
        protected void OnCopyDIRECTORYCmd(string destDir, bool deleteSourceFilesIfCopyOK)
        {
            //do for each selected file: 'down-level" copy

            string fullPathSourceDir;
            foreach (System.Windows.Forms.ListViewItem item in this.dirsLv.SelectedItems)
            {
                fullPathSourceDir = HandleTrickyFolderConcatenation(this.gCWD, item.Text);

                if (fullPathSourceDir.Contains(gGoUpALevelText))
                {
                    continue;
                }
                OnCopyDIRECTORYCmd(fullPathSourceDir, destDir, deleteSourceFilesIfCopyOK);
            }
        }

        /// <summary>
        /// Recursive worker. It recreates SourceFolder by name inside DestinationFolder, copies or
        /// moves its files there, then repeats for each subfolder with the new folder as the
        /// destination. Every level shares gDirCopyErrCount, gTotalFilesCopiedDuringDirectoryOp and
        /// the gAbortFileOperation flag, which stops work between files and before descending.
        /// </summary>
        public void CopyDIRECTORY(string SourceFolder, string DestinationFolder, bool deleteSourceFilesOnCopyOK)
        {
            if (gAbortFileOperation) return;

            // Sets the error limit from the whole tree's file count, so every level uses the same
            // value. Above 12 files the limit is a third of the count, otherwise 6: 100 files
            // allow 33 errors, 10 files allow 6, and 13 files allow only 4.
            int maxerrrs = (gTotalCopyMoveFileListCount > 12 ? (int)(gTotalCopyMoveFileListCount * .33) : 6);

            MyLibrary.FileIOPlus fIOpl = new MyLibrary.FileIOPlus();
            fIOpl.MaxErrors = maxerrrs;

            string[] aFilesList = System.IO.Directory.GetFiles(SourceFolder);
            string[] aFoldersList = System.IO.Directory.GetDirectories(SourceFolder);

            // The folder's own name with a leading backslash, so appending it straight to
            // DestinationFolder gives a valid path without adding a separator.
            string topDirName = "\\" + System.IO.Path.GetFileName(SourceFolder);
            StringBuilder nameOfNewDestinationDir = new StringBuilder(DestinationFolder + topDirName);

            // An existing destination folder is reused and is not counted in gDirectoriesCreated.
            if (!System.IO.Directory.Exists(nameOfNewDestinationDir.ToString()))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(nameOfNewDestinationDir.ToString());
                }
                catch (Exception ex)
                {
                    PrintDirCopyErrMsg(ex.Message);
                    this.gDirCopyErrCount++;
                    if (gDirCopyErrCount > maxerrrs)
                    {
                        gAbortFileOperation = true;
                    }
                }
                // The count rises even when CreateDirectory threw, since it follows the catch.
                this.gDirectoriesCreated++;
            }


            // update Folder indicator
            StringBuilder tmp = new StringBuilder();
            // The folder label shows the name with its leading backslash.
            int capture = SourceFolder.LastIndexOf("\\");
            tmp.Append(SourceFolder.Substring(capture));

            if (gCurrentOperation == FileOperationType.CopyDir)
            {
                CopyingFoldlerIndicator.Text = "copying folder " + tmp.ToString();
            }
            else
            {
                CopyingFoldlerIndicator.Text = "moving folder " + tmp.ToString();
            }

            foreach (string fName in aFilesList)
            {
                CopyingFilesIndicator.Text = "copying file " + (gTotalFilesCopiedDuringDirectoryOp + 1).ToString()
                    + " of " + this.gTotalCopyMoveFileListCount.ToString();

                Application.DoEvents();

                // The DoEvents call above lets an abort click take effect before the next file.
                if (gAbortFileOperation)
                {
                    PrintCancelInfo();
                    break;
                }

                // The result starts as a failure, so any path that sets no result counts as an
                // error.
                MyLibrary.FileIOPlus.FileCopyMoveResult result = MyLibrary.FileIOPlus.FileCopyMoveResult.CopyFailedUnknownCause;
                if (deleteSourceFilesOnCopyOK == false)
                {
                    result = fIOpl.CopySingleFile(fName, nameOfNewDestinationDir.ToString(), true);
                }
                else if (deleteSourceFilesOnCopyOK == true)
                {
                    result = fIOpl.MoveSingleFile(fName, nameOfNewDestinationDir.ToString(), true);
                }

                if (result != MyLibrary.FileIOPlus.FileCopyMoveResult.CopyMoveSuccessful)
                {
                    this.gDirCopyErrCount++;

                    PrintDirCopyErrMsg(fIOpl.LastErrMessage);

                    if (gDirCopyErrCount > maxerrrs)
                    {
                        gAbortFileOperation = true;
                    }
                }
                // Counted for every file tried, failed ones included, so progress reflects
                // attempts rather than successes.
                this.gTotalFilesCopiedDuringDirectoryOp++;
            }

            // After an abort, subfolders are not entered and the progress bar is left as is.
            if (gAbortFileOperation) return; // ugly but quick

            if (gTotalCopyMoveFileListCount > 0)
            {
                double progF = (double)gTotalFilesCopiedDuringDirectoryOp / (double)gTotalCopyMoveFileListCount;
                // Only values strictly between 0 and 1 are applied, so 40 of 160 files gives 25. A
                // full ratio is left to the caller, which sets MAXDIRNUMS.
                if ((progF > 0) && (progF < 1.0))
                {
                    ProgressIndicator.Value = (int)(progF * 100.0);
                }
                Application.DoEvents();
            }

            if (!this.gAbortFileOperation)
            {
                foreach (string fName in aFoldersList)
                {
                    // Each subfolder goes under the folder just created, so the tree's shape is
                    // kept.
                    CopyDIRECTORY(fName, nameOfNewDestinationDir.ToString(), deleteSourceFilesOnCopyOK);
                }
            }
        }

        #endregion
    }
}
