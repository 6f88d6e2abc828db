using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using MyLibrary;

namespace PhotoProjectApp
{
    public partial class FileSystemNavigator : Form
    {
        #region Private Methods


        /// <summary>
        /// Takes the currently selected file or files and moves them.
        /// 
        /// Opens Wndows Folder Browser for user to select destination folder.
        /// 
        /// Cases: cannot move files into the same directory as the original file.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Move_FILES_TO_MnuItem_Click(object sender, EventArgs e)
        {
            if (SelectedFilesCount() == 0)
            {
                return;
            }

            FileNameTBx.Text = "";

            string targetDir = "";

            FolderBrowserDialog fb = new FolderBrowserDialog();
            fb.RootFolder = Environment.SpecialFolder.MyComputer;
            fb.ShowNewFolderButton = true;

            try
            {
                if (fb.ShowDialog() == DialogResult.OK)
                {
                    targetDir = fb.SelectedPath;
                }
                else
                {
                    return;
                }
            }
            catch
            {
                return;
            }

            ArrayList copyFileNames = new ArrayList();

            string fileName;
            string targetDirName;

            // Walks every item and tests Selected, rather than using SelectedItems, so the order
            // follows the list order.
            foreach (ListViewItem lvi in filesLv.Items)
            {
                if (lvi.Selected)
                {
                    fileName = (string)lvi.Tag;
                    try
                    {
                        targetDirName = System.IO.Path.GetDirectoryName(fileName);
                        // The parent folder is compared as a plain string, so a difference in case
                        // or a trailing backslash between the two paths is enough to let the file
                        // through.
                        if (targetDirName != targetDir)
                        {
                            //make sure the file still exists (deadimages with FFPhotoLab (flickr site) caused 
                            //an exception because the file was no longer there when ppi tried to copy it)
                            if (System.IO.File.Exists(fileName))
                            {
                                copyFileNames.Add(fileName);
                            }
                        }
                        else
                        {
                            // One selected file already in the target folder cancels the whole
                            // move, including the files gathered before it.
                            MessageBox.Show("Error: cannot move files into the same directory as the original file..., aborting move operation...",
                                "Error moving files...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    catch
                    {
                        MessageBox.Show("Error: could not properly validate file info, not safe to copy. ",
                            "Unable to copy", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }  //end catch
                }  //end if isSelected
            }  //end foreach...

            // Stops here when every selected file had vanished from disk.
            if (copyFileNames.Count == 0)
            {
                return;
            }

            gCopyFileCount = copyFileNames.Count;

            gCurrentOperation = FileOperationType.MoveFiles;
            // gCurrentOperation is set for the length of this call and reset to Idle right after
            // it.
            Copy_OR_Move_FILES_Cmd(FileOperationType.MoveFiles, copyFileNames, targetDir, true);
            gCurrentOperation = FileOperationType.Idle;

            //remove the files that were moved successfully from the list
            int itemIdx = 0;
            // Any exception while pruning the list is swallowed, and the views are rebuilt from
            // gCWD below in any case.
            try
            {
                while (itemIdx < filesLv.Items.Count)
                {
                    bool foundProblem = false;
                    StringBuilder foundFileName = new StringBuilder();

                    if (filesLv.Items[itemIdx].Selected)
                    {
                        foundFileName = new StringBuilder(targetDir);
                        foundFileName.Append("\\");
                        ListViewItem oldFile = filesLv.Items[itemIdx];
                        String oldfileName = (string)oldFile.Tag;
                        foundFileName.Append(System.IO.Path.GetFileName(oldfileName));
                        // The file counts as moved only when it now exists under the target and no
                        // longer exists at its old path; if either check fails the item stays
                        // listed.
                        if (System.IO.File.Exists(foundFileName.ToString()) && !System.IO.File.Exists(oldfileName))
                        {
                            // A zero-length file at the target is not treated as a finished move,
                            // so its list item is kept.
                            if (new System.IO.FileInfo(foundFileName.ToString()).Length != 0)
                            {
                                foundProblem = true;
                                // Removing an item shifts the later items down one place, so the
                                // index is not advanced after a removal; otherwise the next item
                                // would be skipped.
                                filesLv.Items[itemIdx].Remove();
                                if (gThumbViewMode)
                                {
                                    // The thumbnail panel is indexed the same way as filesLv, so
                                    // it must lose the same index in step with the list.
                                    thumbPanel.RemoveItem(itemIdx);
                                }
                            }
                        }
                    }
                    // The index only moves on when nothing was removed at this position.
                    if (!foundProblem)
                    {
                        itemIdx++;
                    }
                    else
                    {
                        foundProblem = false;
                    }
                }
            }
            catch
            {
            }

            Cursor = Cursors.Default;
            // Rebuilds both views from the current folder, so any entry left stale by the pruning
            // loop is refreshed.
            PopulateViews(gCWD);
            if (gThumbViewMode)
            {
                thumbPanel.RepageThumbs();
            }
            gCurrentOperation = FileOperationType.Idle;
        }  //end Move_FILES_TO_MnuItem_Click


        /// <summary>
        /// Handler.
        /// 
        /// Shows an input prompt in order to specify the new name for the file selected in the filesLV,
        /// converting the image when the new extension is another supported image type.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rename_FILE_filesLvMenu_Click(object sender, EventArgs e)
        {
            // A true result from the registration check blocks the rename and conversion
            // altogether.
            if (PrintingClass.CheckPrintRegistration("Rename / Convert image"))
            {
                return;
            }

            int selectedCt = SelectedFilesCount();
            // With no selection there is nothing to rename; more than one selection is refused.
            if (selectedCt == 0)
            {
                return;
            }
            if (selectedCt > 1)
            {
                MessageBox.Show("Cannot rename more than one file simulteaneously... \n\nPlease select one file at a time for renaming",
                    "Cannot rename multiple items...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            string origFullFileName = String.Empty;

            ListViewItem lvItem;
            if (gThumbViewMode)
                lvItem = filesLv.Items[thumbPanel.GetSelectedIndices()[0]];
            else
                lvItem = filesLv.SelectedItems[0];

            origFullFileName = lvItem.Tag.ToString();
            if (!System.IO.File.Exists(origFullFileName))
            {
                return;
            }

            string oldFileExt = System.IO.Path.GetExtension(origFullFileName);

            RenameFileDialogForm renameFileDialogForm = new RenameFileDialogForm();

            Point rfPoint = Point.Empty;
            if (!gThumbViewMode)
            {
                rfPoint = filesLv.PointToScreen(filesLv.Location);
            }
            else
            {
                rfPoint = thumbPanel.PointToScreen(thumbPanel.Location);
            }
            renameFileDialogForm.Location = rfPoint;
            renameFileDialogForm.FileOriginalFullPath = origFullFileName;
            if (renameFileDialogForm.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }
            // Lets pending paint messages run so the closed dialog is gone from the screen before
            // the file work starts.
            Application.DoEvents();
            string fileNameInput = renameFileDialogForm.NewFileNameOnly.Trim();
            if (String.IsNullOrEmpty(fileNameInput))
            {
                return;
            }

            string origDir = System.IO.Path.GetDirectoryName(origFullFileName);  //get path from original name
            string fileNameInputExt = System.IO.Path.GetExtension(fileNameInput);

            bool needConvert = false;
            bool showExtensionChanged = false;

            //special case: converting between file types...
            //do this before attempting just to change the name if the new name has a different extension
            if (fileNameInputExt.ToLower().CompareTo(oldFileExt.ToLower()) != 0)  //if changed
            {

                //test the fileNameInputExt and the oldFileExt and see if both are convertible image types;
                //these need special "save as" processing
                Utility.ImageFileType convertFromType = Utility.DetermineFileType(oldFileExt);
                Utility.ImageFileType convertToType = Utility.DetermineFileType(fileNameInputExt);
                // A conversion runs only when both the old and the new extension map to one of
                // these three image types; any other pair falls through to the plain
                // extension-change warning.
                switch (convertFromType)
                {
                    case Utility.ImageFileType.Bmp:
                    case Utility.ImageFileType.Jpg:
                    case Utility.ImageFileType.Png:
                        {
                            switch (convertToType)
                            {
                                case Utility.ImageFileType.Bmp:
                                case Utility.ImageFileType.Jpg:
                                case Utility.ImageFileType.Png:
                                    {
                                        needConvert = true;
                                    }
                                    break;
                                default:
                                    {
                                        needConvert = false;
                                    }
                                    break;
                            }  //end switch 
                        }
                        break;
                    default:
                        {
                            needConvert = false;
                        }
                        break;
                }  //end switch

                if (needConvert)
                {
                    // The conversion writes a file that keeps the original base name with the new
                    // extension; if the user also changed the base name, the converted file is
                    // moved to that name next.
                    if (DoOnDiskImageConvert(origFullFileName, fileNameInputExt))
                    {
                        string newFileNameOnly = System.IO.Path.GetFileNameWithoutExtension(origFullFileName) + fileNameInputExt;
                        string newFilePath = origDir + "\\" + newFileNameOnly;
                        string newInputFullFilePath = origDir + "\\" + fileNameInput;
                        // The case-insensitive compare skips the move when only the case of the
                        // name differs, since such a move would target the same file.
                        if (newFilePath.ToLower().CompareTo(newInputFullFilePath.ToLower()) != 0)
                        {
                            try
                            {
                                System.IO.File.Move(newFilePath, newInputFullFilePath);
                            }
                            catch (Exception fex)
                            {
                                MessageBox.Show("An error occurred attempting to rename the file:\n" + fex.Message, "Error renaming file", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                        if (gThumbViewMode)
                        {
                            thumbPanel.RenameItem(lvItem.Index, newInputFullFilePath);
                        }
                        lvItem.Text = renameFileDialogForm.NewFileNameOnly;
                        lvItem.Tag = newInputFullFilePath.ToString();
                        // lvItem is the listed item itself, so the new Text and Tag already show
                        if (!gThumbViewMode)
                        {
                            filesLv.Refresh();
                        }
                        return;
                    }  //if do
                }                
                else
                {
                    //user is attempting to change the file extension...warn them this will probably corrupt their relationship with the file type
                    DialogResult dr = MessageBox.Show("Changing a file's extension may disassociate it from " +
                        "the applications(s)\nthat know how to open it...are you sure you want to change the extension of the file?",
                        "Do you really indend to change the file extension?", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

                    if (dr == DialogResult.Cancel)
                    {
                        return;
                    }

                    showExtensionChanged = true;
                }  //end else
            } // if changed extension...

            //now that file conversion is successful (or not needed), attempt to rename...

            StringBuilder fileNameInputBldr = new StringBuilder(System.IO.Path.Combine(origDir, fileNameInput));
            FileIOPlus testRename = new FileIOPlus();
            // The rename is tried only when the pre-check returns Success; every other result
            // shows its message and leaves the file untouched.
            FileIOPlus.RenameFileTestResults fileTest = testRename.TestRenameFileName(origFullFileName, fileNameInputBldr.ToString());

            if (fileTest == FileIOPlus.RenameFileTestResults.TestPassed)
            {
                try
                {
                    System.IO.File.Move(origFullFileName, fileNameInputBldr.ToString());
                }
                catch (Exception fex)
                {
                    MessageBox.Show("An error occurred attempting to rename the file:\n" + fex.Message, "Error renaming file", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            else
            {
                string origMsg = string.Empty;

                if (fileTest == FileIOPlus.RenameFileTestResults.inputFileIsMissing)
                {
                    origMsg = "The file to be renamed is no longer present in this folder.";
                }
                else if (fileTest == FileIOPlus.RenameFileTestResults.inputIsOnROM)
                {
                    origMsg = "Cannot rename files on read only media.";
                }
                else if (fileTest == FileIOPlus.RenameFileTestResults.inputIsRO)
                {
                    origMsg = "The file to be renamed is read-only and cannot be renamed";
                }
                else if (fileTest == FileIOPlus.RenameFileTestResults.inputNameIsOutputName)
                {
                    origMsg = "The new name is the same as the old one.";
                }
                else if (fileTest == FileIOPlus.RenameFileTestResults.outputFileAlreadyExists)
                {
                    origMsg = "The file name given is the same as one taken by another file in this folder";
                }
                else if (fileTest == FileIOPlus.RenameFileTestResults.inputOrOutputFileNameBlank)
                {
                    origMsg = "Cannot rename, filename is blank.";
                }
                else if (fileTest == FileIOPlus.RenameFileTestResults.outputNameHasBadChars)
                {
                    // This result is shown to the user as an illegal-character message.
                    origMsg = "The new file name has illegal characters in it.";
                }
                MessageBox.Show(origMsg, "Error renaming file", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            
            // In thumbnail view the panel is renamed first; after an extension change the views
            // are rebuilt and the old selection index is selected again.
            if (gThumbViewMode)
            {
                thumbPanel.RenameItem(lvItem.Index, fileNameInputBldr.ToString());
                if (showExtensionChanged)
                {
                    //need to refresh the tab...values are out of date
                    int iSel = lvItem.Index;
                    // Rebuilding the views may reorder items, so the selection is restored by
                    // position rather than by name.
                    PopulateViews(gCWD);
                    filesLv.Items[iSel].Selected = true;
                }
            }

            lvItem.Text = renameFileDialogForm.NewFileNameOnly;
            lvItem.Tag = fileNameInputBldr.ToString();
            // lvItem is the listed item itself, so the new Text and Tag already show
            if (!gThumbViewMode)
            {
                filesLv.Refresh();
            }
        }  //end Rename_FILE_filesLvMenu_Click


        /// <summary>
        /// Handler.
        /// 
        /// Cut the selected items in preparation to paste them to a new location.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CutToClipboard_filesLvMenu_Click(object sender, EventArgs e)
        {

            //has to be 1 file or more selected
            if (SelectedFilesCount() == 0)
            {
                return;
            }

            StringCollection fileDropList = new StringCollection();

            // All three clipboard flags are cleared first so that only the flag for this cut ends
            // up set; paste decides what to do from these flags.
            gCutClipboardItemsExist = false;
            gCutClipboardFoldersExist = false;
            gCopiedClipboardFoldersExist = false;

            Clipboard.Clear();

            foreach (int idx in SelectedFileIndices())
            {
                fileDropList.Add((string)filesLv.Items[idx].Tag);
                // Items are greyed and given image index 1 to mark them as cut until they are
                // pasted.
                filesLv.Items[idx].ForeColor = System.Drawing.Color.FromArgb(128, 128, 128);
                filesLv.Items[idx].ImageIndex = 1;  //shuffle the items in the imagelist so the cut blend image shows
            }

            if (fileDropList.Count == 0)
            {
                return;
            }

            gCutClipboardItemsExist = true;

            // The clipboard holds full paths taken from each item's Tag, not the displayed names.
            Clipboard.SetFileDropList(fileDropList);

            PasteFilesFilesLvMenuItem.Text = "Paste (" + fileDropList.Count.ToString() + ") items";
            PasteFilesDirsLvMenuItem.Text = "Paste (" + fileDropList.Count.ToString() + ") items";
        }  //end CutToClipboard_filesLvMenu_Click


        /// <summary>
        /// Handler.
        /// 
        /// Prepares to copy the currently selected file(s) to a new location.  
        /// 
        /// No files are actually copied in this delegate.  The results of this handler are
        /// placed in the system clipboard in a FileDropList and must remain there until they're pasted.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CopyFilesMnuItem_Click(object sender, EventArgs e)
        {
            if (SelectedFilesCount() == 0)
            {
                return;
            }

            StringCollection fileDropList = new StringCollection();

            // A copy leaves every flag false, which paste reads as a plain file copy.
            gCutClipboardItemsExist = false;
            gCopiedClipboardFoldersExist = false;
            gCutClipboardFoldersExist = false;

            Clipboard.Clear();

            foreach (int idx in SelectedFileIndices())
            {
                fileDropList.Add((string)filesLv.Items[idx].Tag);
            }

            Clipboard.SetFileDropList(fileDropList);

            PasteFilesFilesLvMenuItem.Text = "Paste (" + fileDropList.Count.ToString() + ") items";
            PasteFilesDirsLvMenuItem.Text = "Paste (" + fileDropList.Count.ToString() + ") items";

            //the actual copying of files happens in PasteFILES_OR_FOLDERS_MnuItem_Click
            
        }  //end CopyFilesMnuItem_Click


        /// <summary>
        /// Handler.
        /// 
        /// Pastes the currently selected file(s) to a new location which is specified by the user by 
        /// way of their providing the current working directory.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PasteFILES_OR_FOLDERS_MnuItem_Click(object sender, EventArgs e)
        {
            // Paste is refused when there is no current folder or when the view is at the "My
            // Computer" level, which is not a real folder.
            if (gCWD.CompareTo("") == 0 || gCWD.CompareTo("My Computer") == 0)
            {
                return;
            }

            if (!Clipboard.ContainsFileDropList())
            {
                return;
            }

            StringCollection fileDropList = new StringCollection();
            fileDropList = Clipboard.GetFileDropList();

            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

            // Folder copy is checked before folder cut and file paste; the flags are meant to be
            // exclusive because every cut or copy handler clears all of them first.
            if (gCopiedClipboardFoldersExist)
            {
                gCurrentOperation = FileOperationType.CopyDir;

                //new up this list that will track error paths
                gFileOpsErrLog = new List<string>();
                
                // The views are rebuilt after each folder so every copied folder shows up as soon
                // as it is done.
                foreach (string s in fileDropList)
                {
                    OnCopyDIRECTORYCmd(s, gCWD, false);
                    PopulateViews(gCWD);  //add this folder that was just copied to the view...
                }
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                return;
            }
            else if (gCutClipboardFoldersExist)
            {
                gCurrentOperation = FileOperationType.MoveDir;

                //new up this list that will track error paths
                gFileOpsErrLog = new List<string>();

                // The folder-move branch leaves the clipboard and its flag in place after pasting.
                foreach (string s in fileDropList)
                {
                    MoveDirectoryCmd(s, gCWD);
                }
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                return;
            }
            else
            {
                ArrayList copyFileNames = new ArrayList();
                foreach (string s in fileDropList)
                {
                    copyFileNames.Add(s);
                }

                if (gCutClipboardItemsExist)
                {
                    gCurrentOperation = FileOperationType.MoveFiles;
                }
                else
                {
                    gCurrentOperation = FileOperationType.CopyFiles;
                }

                gCopyFileCount = copyFileNames.Count;

                // After a file cut the flag and clipboard are cleared before the move starts, so a
                // second paste cannot move the same files again.
                if (gCutClipboardItemsExist)
                {
                    //turn off the flag so if more copy or cut operation are done on files,
                    // a new process of copying can happen
                    gCutClipboardItemsExist = false;
                    Clipboard.Clear();

                    PasteFilesFilesLvMenuItem.Text = "Paste";
                    PasteFilesDirsLvMenuItem.Text = "Paste (in current folder)";

                    Copy_OR_Move_FILES_Cmd(FileOperationType.MoveFiles, copyFileNames, gCWD, true);

                }
                else
                {
                    Copy_OR_Move_FILES_Cmd(FileOperationType.CopyFiles, copyFileNames, gCWD, true);
                }
            }
        }  //end PasteFILES_OR_FOLDERS_MnuItem_Click



        /// <summary>
        /// Takes the currently selected folders and moves them.
        /// 
        /// Opens Wndows Folder Browser for user to select destination folder.
        /// 
        /// If the user selects any of the '.. < UP A LEVEL > ..' directories, they're skipped
        /// in the operation.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MoveDirectoryTO__DirsLvMenu_Click(object sender, EventArgs e)
        {
            if (dirsLv.SelectedItems.Count == 0)
            {
                return;
            }

            string targetDir = "";

            FolderBrowserDialog fb = new FolderBrowserDialog();
            fb.RootFolder = Environment.SpecialFolder.MyComputer;
            fb.ShowNewFolderButton = true;

            try
            {
                if (fb.ShowDialog() == DialogResult.OK)
                {
                    targetDir = fb.SelectedPath;
                }
                else
                {
                    return;
                }
            }
            catch
            {
                return;
            }

            string testFileName;

            foreach (ListViewItem lvi in dirsLv.SelectedItems)
            {
                testFileName = lvi.Text;

                // The up-a-level entry is skipped by a substring test, so any folder whose name
                // contains that text is skipped too.
                if (!testFileName.Contains(gGoUpALevelText))
                {
                    // The list shows only folder names, so the full path is rebuilt from gCWD
                    // before the move.
                    testFileName = HandleTrickyFolderConcatenation(gCWD, testFileName);
                    this.MoveDirectoryCmd(testFileName, targetDir);
                }
            }

        }  //end MoveDirectoryTO__DirsLvMenu_Click


        /// <summary>
        /// Takes the currently selected folder and copies it.
        /// 
        /// Opens the Windows Folder Browser dialog for the user to select the destination
        /// folder to copy to.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CopyFolderTO__DirsLvMenu_Click(object sender, EventArgs e)
        {
            if (dirsLv.SelectedItems.Count == 0)
            {
                return;
            }

            string targetDir = "";

            FolderBrowserDialog fb = new FolderBrowserDialog();
            fb.RootFolder = Environment.SpecialFolder.MyComputer;
            fb.ShowNewFolderButton = true;

            try
            {
                if (fb.ShowDialog() == DialogResult.OK)
                {
                    targetDir = fb.SelectedPath;
                }
                else
                {
                    return;
                }
            }
            catch
            {
                return;
            }

            // A fresh error list is made for each copy so earlier failures are not reported again.
            gCurrentOperation = FileOperationType.CopyDir;

            //new up this list that will track error paths
            gFileOpsErrLog = new List<string>();

            //need to use the main cmd for nesting recursion
            this.OnCopyDIRECTORYCmd(targetDir, false);

        }  //end CopyFolderTO__DirsLvMenu_Click


        /// <summary>
        /// Handler.
        /// 
        /// Puts the context-selected folder into the system clipboard.
        /// 
        /// Selected folder will later be pasted into a new location.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CutFolderDirsLvMnuCmd_Click(object sender, EventArgs e)
        {
            if (dirsLv.SelectedItems.Count == 0)
            {
                return;
            }

            StringCollection fileDropList = new StringCollection();

            gCutClipboardItemsExist = false;
            gCutClipboardFoldersExist = false;
            gCopiedClipboardFoldersExist = false;

            Clipboard.Clear();

            //we want the full path, the display only has the dirName part...so we need to 'back-calculate'...
            fileDropList.Add(HandleTrickyFolderConcatenation(gCWD, dirsLv.SelectedItems[0].Text));

            gCutClipboardFoldersExist = true;

            dirsLv.SelectedItems[0].ForeColor = System.Drawing.Color.DimGray;
            dirsLv.SelectedItems[0].ImageIndex = 1;  //shuffle the items in the imagelist so the cut blend image shows

            Clipboard.SetFileDropList(fileDropList);

            PasteFilesFilesLvMenuItem.Text = "Paste (" + dirsLv.SelectedItems[0].Text + ")";
            PasteFilesDirsLvMenuItem.Text = "Paste (" + dirsLv.SelectedItems[0].Text + ")";
            dirsLv.Refresh();

        }  //end CutFolderDirsLvMnuCmd_Click


        /// <summary>
        /// Handler.
        /// 
        /// Puts the context-selected folder into the system clipboard.
        /// 
        /// Selected folders will later be pasted into a new location.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CopyFolderDirsLvMnuCmd_Click(object sender, EventArgs e)
        {
            if (dirsLv.SelectedItems.Count == 0)
            {
                return;
            }

            StringCollection fileDropList = new StringCollection();

            gCutClipboardItemsExist = false;
            gCopiedClipboardFoldersExist = false;
            gCutClipboardFoldersExist = false;

            Clipboard.Clear();

            //we want the full path, the display only has the dirName part...so we need to 'back-calculate'...
            fileDropList.Add(HandleTrickyFolderConcatenation(gCWD, dirsLv.SelectedItems[0].Text));

            gCopiedClipboardFoldersExist = true;

            Clipboard.SetFileDropList(fileDropList);

            PasteFilesFilesLvMenuItem.Text = "Paste (" + dirsLv.SelectedItems[0].Text + ")";
            PasteFilesDirsLvMenuItem.Text = "Paste (" + dirsLv.SelectedItems[0].Text + ")";
                        
        }  //end CopyFolderDirsLvMnuCmd_Click


        /// <summary>
        /// DIRECTORIES ONLY NOT FILES
        /// 
        /// Handler.
        /// 
        /// Prompts the user for a new name for a folder and renames the folder 
        /// if certain conditions are met.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rename_DIRECTORY_dirsLvMenu_Click(object sender, EventArgs e)
        {
            string origFileName = string.Empty;

            // No selection check is made here; the handler assumes the menu is opened only with a
            // folder selected.
            ListViewItem lvItem = dirsLv.SelectedItems[0];

            origFileName = HandleTrickyFolderConcatenation(gCWD, dirsLv.SelectedItems[0].Text);

            if (!System.IO.Directory.Exists(origFileName))
            {
                return;
            }

            RenameFolderDialogForm renameFolderDialogForm = new RenameFolderDialogForm();
            Point rfPoint = dirsLv.PointToScreen(dirsLv.Location);
            renameFolderDialogForm.Location = rfPoint;
            renameFolderDialogForm.OriginalFolderName = origFileName;
            if (renameFolderDialogForm.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }
            
            String fileNameInput = renameFolderDialogForm.NewFolderName;

            if (String.IsNullOrEmpty(fileNameInput))
            {
                return;
            }

            // The new name is joined to gCWD, so the folder always stays in the current folder.
            StringBuilder fileNameInputBldr = new StringBuilder(HandleTrickyFolderConcatenation(gCWD, fileNameInput));
            String newFileName = fileNameInputBldr.ToString();

            try
            {
                // Any failure of the move is silently ignored and leaves the list unchanged.
                System.IO.Directory.Move(origFileName, newFileName);
            }
            catch
            {
                return;
            }

            lvItem.Text = fileNameInput;
            // lvItem is the listed item itself, so the new Text already shows

            //scroll the renamed folder into view
            for (int i = 0; i < dirsLv.Items.Count; i++)
            {
                // Finds the renamed entry by exact, case-sensitive text and scrolls to the first
                // match.
                if (dirsLv.Items[i].Text.CompareTo(fileNameInput) == 0)
                {
                    dirsLv.EnsureVisible(i);
                    return;
                }
            }
        }  //end Rename_DIRECTORY_dirsLvMenu_Click


        /// <summary>
        /// Handler. 
        /// 
        /// Deletes the  folder(s) currently selected in the Folder Pane ListView.
        /// 
        /// Shows a warning prompt to notify the user if the folder is not empty.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteFolder_Click(object sender, EventArgs e)
        {
            if (dirsLv.SelectedItems.Count == 0)
            {
                return;
            }

            foreach (ListViewItem lvi in dirsLv.SelectedItems)
            {
                string[] dirs = new string[0];
                string[] files = new string[0];

                // The up-a-level entry is matched exactly here, unlike the substring test used for
                // moves.
                if (!lvi.Text.Equals(FileSystemNavigator.gGoUpALevelText))
                {
                    Application.DoEvents();
                    string folderName = HandleTrickyFolderConcatenation(gCWD, lvi.Text);
                    Cursor = Cursors.WaitCursor;

                    CheckForHugeFileOp(folderName, true);

                    // The file count decides the path: a non-empty folder is confirmed and sent to
                    // the recycle bin, an empty one goes to DeleteFolder.
                    files = GetNestedFileList(folderName);
                    try
                    {
                        // If listing subfolders fails, dirs stays empty and the prompt reports
                        // zero subfolders.
                        dirs = System.IO.Directory.GetDirectories(folderName, "*.*",
                            System.IO.SearchOption.AllDirectories);
                    }
                    catch { }
                    finally
                    {
                        Cursor = Cursors.Default;
                    }

                    if (files.Length > 0)
                    {
                        string msg = "The folder " + folderName + " is not empty.  \nIt contains " +
                                dirs.Length.ToString() + " subfolders and " + files.Length.ToString() + " files.\n\nAre you sure you want to delete it?";
                        StringBuilder deleteNotEmptyPrompt = new StringBuilder(msg);

                        DialogResult drr = MessageBox.Show(deleteNotEmptyPrompt.ToString(), "Confirm delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (drr == DialogResult.No)
                        {
                            // Answering No stops the whole loop, so any selected folders after
                            // this one are not deleted.
                            return;
                        }

                        VBExtensions.VBExtendedIO vb = new VBExtensions.VBExtendedIO();
                        vb.DeleteDirectoryToRecyleBinNoDialogs(folderName);
                    }
                    else
                    {
                        DeleteFolder(folderName, true, false);
                    }
                    PopulateViews(gCWD);
                }  //end if != gGoUpALevelText
            }
        }  //end DeleteFolder_Click


        /// <summary>
        /// Handler.
        /// 
        /// Shows drive information for a drive, or the number of subfolders and files
        /// and the size totals for a folder.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Properties_dirsLvMenu_Click(object sender, EventArgs e)
        {
            string[] dirs = new string[0];
            string[] files = new string[0];
            // Three spaces are padded on so that the indexes 1 and 2 and Substring(0, 3) below
            // stay in range even for a one-character name.
            string emptyPath = "   ";

            string folderPath = dirsLv.SelectedItems[0].Text + emptyPath;

            // Names such as "C:\" are read as drives; DriveInfo gets the first three characters,
            // e.g. "C:\" from "C:\ (Local)".
            if (folderPath[1] == ':' && folderPath[2] == '\\')
            {
                //handle the special case of drive letters
                System.IO.DriveInfo driveInfo1 = new System.IO.DriveInfo(folderPath.Substring(0, 3));
                if (driveInfo1.IsReady)
                {
                    long freeSpace = driveInfo1.AvailableFreeSpace;
                    System.IO.DriveType driveType = driveInfo1.DriveType;
                    long totalSize = driveInfo1.TotalSize;
                    string volLabel = driveInfo1.VolumeLabel;
                    if (volLabel.Equals(string.Empty))
                    {
                        volLabel = "not labeled";
                    }
                    // Sizes are divided by 1000, not 1024, so a 500,000,000,000-byte drive shows
                    // as 500,000,000.00.
                    StringBuilder bld = new StringBuilder("Volume " + folderPath.Substring(0, 3) +
                        "\n\nLabel: " + volLabel + "\nDrive Type: " + driveType.ToString() + "\n\n" + (totalSize / 1000L).ToString("N") +
                        " total capacity\n" + (freeSpace / 1000L).ToString("N") + " free space");
                    MessageBox.Show(bld.ToString(), "Drive Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("Volume " + folderPath.Substring(0, 3) + " is not ready (has no media) ", "Drive Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                return;
            }

            string folderName = HandleTrickyFolderConcatenation(gCWD, dirsLv.SelectedItems[0].Text);

            if (!System.IO.Directory.Exists(folderName))
            {
                return;
            }

            Application.DoEvents();
            bool packsIce = false;
            Cursor.Current = Cursors.WaitCursor;
            
            //calc new numbers
            long totalByteSize = 0;
            long largeFiles = 0;
            long mediumFiles = 0;
            long vlargeFiles = 0;
            
            // Called with false here and with true in the delete handler.
            CheckForHugeFileOp(folderName, false);

            files = GetNestedFileList(folderName);
            try
            {
                dirs = System.IO.Directory.GetDirectories(folderName, "*.*",
                    System.IO.SearchOption.AllDirectories);
                Cursor.Current = Cursors.WaitCursor;
                foreach (string s in files)
                {
                    System.IO.FileInfo fio = new System.IO.FileInfo(s);
                    long num = fio.Length;
                    // Buckets are exclusive and decimal: 150,000,000 bytes counts only as very
                    // large, 2,000,000 only as large, 200,000 only as medium; files of 100,000
                    // bytes or less are counted in the total only.
                    if (num > 100000000L)
                    {
                        vlargeFiles += 1L;
                    }
                    else if (num > 1000000L)
                    {
                        largeFiles += 1L;
                    }
                    else if (num > 100000L)
                    {
                        mediumFiles += 1L;
                    }
                    totalByteSize += num;
                }
            }
            catch
            {
                // One unreadable folder or file cancels the whole report and shows the access
                // error in its place.
                packsIce = true;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            if (packsIce)
            {
                ShowAccessErrorMsg();
                return;
            }

            {
                StringBuilder bld = new StringBuilder("\n" + folderName + "   \n\nCONTENTS:\n\n     " + dirs.Length.ToString() +
                    "   subfolders\n     " + files.Length.ToString() + " files.");

                if (totalByteSize > 0)
                {
                    bld.Append("\n\n");
                    // Megabytes here are 1,000,000 bytes, e.g. 2,500,000 bytes shows as 2.50.
                    bld.Append("TOTAL MB: " + ((totalByteSize / 1000000d)).ToString("N") + "\n");
                    if (mediumFiles > 0)
                    {
                        bld.Append("\nFiles larger than 100K: " + mediumFiles);
                    }
                    if (largeFiles > 0)
                    {
                        bld.Append("\nFiles larger than 1 MB: " + largeFiles);
                    }
                    if (vlargeFiles > 0)
                    {
                        bld.Append("\nFiles larger than 100 MB: " + vlargeFiles);
                    }
                }
                Cursor.Current = Cursors.Default;
                MessageBox.Show(bld.ToString(), "Folder Properties", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }  //end Properties_dirsLvMenu_Click


        /// <summary>
        /// Handler.
        /// 
        /// After confirmation, flags the file operation in progress to abort.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fileOpAbortLabel_Click(object sender, EventArgs e)
        {
            DialogResult dr = MessageBox.Show("Are you sure you want to abort the file operation in progress?", 
                "Abort?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.Yes)
            {
                // Only sets the flag; the running operation has to poll it to stop.
                gAbortFileOperation = true;
            }
        }  //end fileOpAbortLabel_Click


        /// <summary>
        /// Handler.
        /// 
        /// Sorts the Files ListView Colunm category that is clicked on.
        /// 
        /// First, turns off any previous ListViewItemSorting, then
        /// plugs in the sort-type values (SortingOrder-- ascend/descend and 
        /// SortOnColunmType-- which column clicked to order on) into the app's user preference values
        /// to be picked up in GetFilesAndSortListView.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void filesLv_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The sorter is removed first so the list does not re-sort item by item while the
            // preferences change.
            filesLv.ListViewItemSorter = null;
            // Every column click flips the order, even when a different column from the last is
            // clicked.
            if (gFilerPrefsStatic.defaultFileSortingOrder == MyLibrary.SortingOrder.Ascending)
            {
                gFilerPrefsStatic.defaultFileSortingOrder = MyLibrary.SortingOrder.Descending;
            }
            else
            {
                gFilerPrefsStatic.defaultFileSortingOrder = MyLibrary.SortingOrder.Ascending;
            }
            // The column index is cast straight to the enum, so the column order must match the
            // enum values.
            gFilerPrefsStatic.defaultFileColumnToSort = (MyLibrary.SortOnColumnType)e.Column;
            GetFilesAndSortListView();
        }  //end filesLv_ColumnClick


        /// <summary>
        /// Handler.
        /// 
        /// Copies files selected in the ListView, multiFuncLv, into the directory specified
        /// by the CWD member level variable.
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MultiFuncLvCopyBtn_Click(object sender, EventArgs e)
        {
            if (multiFuncLv.Items.Count == 0)
            {
                return;
            }

            if (multiFuncLv.SelectedItems.Count == 0)
            {
                return;
            }

            ArrayList copyFileNames = new ArrayList();

            string fileName;
            string targetDirName;

            foreach (ListViewItem lvi in multiFuncLv.Items)
            {
                if (lvi.Selected)
                {
                    fileName = (string)lvi.Tag;
                    try
                    {
                        targetDirName = System.IO.Path.GetDirectoryName(fileName);
                        // Files already in gCWD are skipped silently here, while the move handler
                        // aborts on them.
                        if (targetDirName != gCWD)
                        {
                            if (System.IO.File.Exists(fileName))
                            {
                                copyFileNames.Add(fileName);
                            }
                        }
                    }
                    catch
                    {
                        MessageBox.Show("Error: could not properly validate file info, not safe to copy. ",
                            "Unable to copy", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }
            }

            if (copyFileNames.Count == 0)
            {
                return;
            }

            gCopyFileCount = copyFileNames.Count;

            gCurrentOperation = FileOperationType.CopyFiles;
            Copy_OR_Move_FILES_Cmd(FileOperationType.CopyFiles, copyFileNames, gCWD, true);
            gCurrentOperation = FileOperationType.Idle;

        }  //end MultiFuncLvCopyBtn_Click



        #endregion
    }  //end public class FileSystemNavigator
}
