/*
 * Event handlers for a file-browsing form that works either as an open/save dialog or as a file
 * manager, chosen by gFilerMode. Navigation handlers clear gRecurseIntoSubFolders and then call
 * ChangeCWD, PopulateViews or the gDirHistory stack, so gCWD always names the folder on show, with
 * "" as the computer root. Open handlers fill gSelectedFiles, set DialogResult to OK and then hide
 * or close the form, after disposing any thumbnail panel and forcing a garbage collection. Other
 * handlers keep the quick-folder toolstrip, the secondary multi-function list (recent directories
 * or a selection list) and the preferences in gFilerPrefsStatic in step with the user's choices.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.IO;

using System.Collections;

using MyLibrary;
using MediaControl;
using System.Drawing.Drawing2D;

using Microsoft.Win32;



namespace PhotoProjectApp
{
    public partial class FileSystemNavigator : Form
    {

        /// <summary>
        /// Rebuilds the user quick-folder buttons that follow the default buttons on the toolstrip.
        /// It finds the first button whose text is not part of any name in gDefaultQuickButtons. It
        /// trims the strip and its image list back to that point and lays the user buttons out
        /// again. AddNewButton is put back as the last item on every exit.
        /// </summary>
        protected void RefreshQuickFolderIcons()
        {
            // AddNewButton is taken off first so the scan cannot take it for a user button; both
            // exits below add it back at the end of the strip.
            QuickBtnToolStrip.Items.Remove(AddNewButton);

            ToolStripButton newBtn = null;
            bool defNav = false;
            int startIndex = 0;

            for (int i = 0; i < QuickBtnToolStrip.Items.Count; i++)
            {
                // Only items whose type name contains "ToolStripButton" are tested; separators and
                // other item kinds are passed over.
                Type type = QuickBtnToolStrip.Items[i].GetType();
                if (type.ToString().Contains("ToolStripButton"))
                {
                    newBtn = (ToolStripButton)QuickBtnToolStrip.Items[i];
                    defNav = false;
                    foreach (string defName in gDefaultQuickButtons)
                    {
                        // This is a substring test: a button counts as default if its text appears
                        // anywhere inside a default name, not only when the two are equal.
                        if (defName.Contains(newBtn.Text))
                        {
                            defNav = true;
                            break;
                        }
                    }
                    if (defNav == false)
                    {
                        startIndex = i;
                        break;
                    }
                }
            }
            // A startIndex of 0 means either no user button was found or the very first item is
            // one. In both cases nothing is trimmed and only AddNewButton is restored.
            if (startIndex == 0 || startIndex >= QuickBtnToolStrip.Items.Count)
            {
                QuickBtnToolStrip.Items.Add(AddNewButton);
                return;
            }
            // Each pass removes one item at the start index until only the default buttons are
            // left; then the images after the default buttons' ones go. A button whose folder is
            // gone has no image in the list, so the images are counted apart from the buttons.
            while (QuickBtnToolStrip.Items.Count > startIndex && QuickBtnToolStrip.Items.Count > 0)
            {
                QuickBtnToolStrip.Items.Remove(QuickBtnToolStrip.Items[startIndex]);
            }
            // Images are dropped from the end until their count equals startIndex. Example: with
            // four default buttons followed by three user buttons and no other items, startIndex
            // is 4. The items shrink to 4, and the images shrink from 7 to 4.
            while (QuickBtnToolStrip.ImageList.Images.Count > startIndex)
            {
                QuickBtnToolStrip.ImageList.Images.RemoveAt(QuickBtnToolStrip.ImageList.Images.Count - 1);
            }

            // Recreates the user buttons from gUserQuickFolderButtons on the trimmed strip and
            // image list. AddNewButton is appended only after this, so it stays last.
            gUserQuickFolderButtons.PerformButtonLayout(QuickBtnToolStrip, QuickBtnToolStrip.ImageList, UserQuickButtonTemplate);
            QuickBtnToolStrip.Items.Add(AddNewButton);
        }

        #region get/sets

        /// <summary>
        /// Copies the spinner value into JpegQualitySetting on every change; the cast to int drops
        /// any fractional part of the decimal value.
        /// </summary>
        private void jpgQualityUD_ValueChanged(object sender, EventArgs e)
        {
            JpegQualitySetting = (int)jpgQualityUD.Value;
        }

       

        #region closing behavior code

        /// <summary>
        /// Selects what FileSystemNavigator_FormClosing does to MasterForm when this form closes.
        /// </summary>
        public FormClosingBehavior HowHandleShutDown
        {
            get { return gDefaultClosingAction; }
            set { gDefaultClosingAction = value; }
        }

        /// <summary>
        /// Acts on gMasterForm according to gDefaultClosingAction. Any value other than the two
        /// listed cases leaves the master form alone, and a null MasterForm makes both cases do
        /// nothing.
        /// </summary>
        private void FileSystemNavigator_FormClosing(object sender, FormClosingEventArgs e)
        {
            switch (gDefaultClosingAction)
            {
                default:
                    break;

                case FormClosingBehavior.RestoreMasterFormOpacity:
                    if (gMasterForm != null)
                    {
                        // Form.Opacity is a fraction in Windows Forms, and values above 1.0 are
                        // taken as fully opaque. The master form is also put back in the taskbar.
                        gMasterForm.Opacity = 100;
                        gMasterForm.ShowInTaskbar = true;
                    }
                    break;      // RestoreMasterFormOpacity

                case FormClosingBehavior.CloseMasterForm:
                    if (gMasterForm != null)
                    {
                        gMasterForm.Close();                        
                    }
                    break;      // CloseMasterForm
            }   // end switch
        }   // end method: FileSystemNavigator_FormClosing

        /// <summary>
        /// The form that the closing behaviour acts on; it may stay null, in which case closing
        /// affects no other form.
        /// </summary>
        public Form MasterForm
        {
            get { return gMasterForm; }
            set { gMasterForm = value; }
        }

        #endregion //closing behavior code

        #endregion //get/sets

        #region methods

        #region all double click handlers

        /// <summary>
        /// A single click is enough to refresh the selection state from filesLv.
        /// </summary>
        private void filesLv_Click(object sender, EventArgs e)
        {
            UpdateSelection();
        }

        private void dirsLv_DoubleClick(object sender, EventArgs e)
        {
            ChangeDirectory();
        }

        /// <summary>
        /// Returns to the most recently visited folder by popping gDirHistory. ChangeCWD gets false
        /// here, while forward navigation elsewhere passes true. When the stack becomes empty, both
        /// back buttons are disabled, so the Count check only guards calls that arrive without
        /// them.
        /// </summary>
        private void goBackBtn_Click(object sender, EventArgs e)
        {
            gRecurseIntoSubFolders = false;
            if (gDirHistory.Count != 0)
            {
                if (FileNameTBx.Text != "")
                {
                    // check for file name in textbox...
                    try
                    {
                        Path.GetFileName(FileNameTBx.Text);
                    }
                    catch { }
                }
                ChangeCWD(gDirHistory.Pop(), false);
                if (gDirHistory.Count == 0)
                {
                    goBackBtn.Enabled = false;
                    dirsLvGoBackBtn.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Goes to the user's Desktop folder as resolved by Environment.GetFolderPath.
        /// </summary>
        private void DeskTopQuickBtn_Click(object sender, EventArgs e)
        {
            gRecurseIntoSubFolders = false;
            ChangeCWD(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), true);
        }

        /// <summary>
        /// SpecialFolder.Personal resolves to the user's Documents folder.
        /// </summary>
        private void DocQuickBtn_Click(object sender, EventArgs e)
        {
            gRecurseIntoSubFolders = false;
            ChangeCWD(Environment.GetFolderPath(Environment.SpecialFolder.Personal), true);
        }

        /// <summary>
        /// Switches the views to the computer-level listing. ChangeCWD("") sets the empty working
        /// directory that goUpBtn_Click and the refresh handlers treat as the root, and the
        /// location label is cleared to match.
        /// </summary>
        private void MyComputerBtn_Click(object sender, EventArgs e)
        {
            gRecurseIntoSubFolders = false;
            GotoMyComputer();
            ChangeCWD("", true);
            LookInLabel.Text = "";
        }

        private void filesLv_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+A selects every item in filesLv, then calls UpdateSelection once after the loop
            // rather than once per item.
            if (e.Control && e.KeyCode == Keys.A)
            {
                foreach (ListViewItem lvi in filesLv.Items)
                {
                    lvi.Selected = true;
                }
                UpdateSelection();
            }

        }


        /// <summary>
        /// Returns the files selected in the multi-function list as the dialog result, in Open mode
        /// only. In list mode the full paths come from each selected item's Tag, and in thumbnail
        /// mode from thumbPanel2.SelectedFiles. An empty selection returns without closing the
        /// form.
        /// </summary>
        private void openSelectedMultiLvItemsMnuItem_Click(object sender, EventArgs e)
        {
            if (SetFilerMode != FilerMode.Open) return;

            if (!gThumbViewModeMFnLv)
            {
                #region list mode

                int i = 0;
                if (multiFuncLv.SelectedIndices.Count == 0) return;
                // The array is sized to the selection count before the loop, so i runs from 0 to
                // Count - 1 as the selected indices are visited.
                gSelectedFiles = new string[multiFuncLv.SelectedIndices.Count];
                foreach (int lviIndex in multiFuncLv.SelectedIndices)
                {
                    gSelectedFiles[i++] = multiFuncLv.Items[lviIndex].Tag.ToString();
                }

                #endregion //list mode
            }
            else
            {
                #region thumb mode
                if (thumbPanel2.SelectedItemsCount > 0)
                {
                    gSelectedFiles = thumbPanel2.SelectedFiles;
                }
                else return;
                #endregion //thumb mode
            }

            // Thumbnail panels are disposed before the form goes away. The first GC.Collect queues
            // finalizers, WaitForPendingFinalizers runs them, and the second collection reclaims
            // what those finalizers released.
            if (gThumbViewMode && thumbPanel != null)
            {
                thumbPanel.Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            if (gThumbViewModeMFnLv)
            {
                thumbPanel2.Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            // DialogResult is set before Close so the caller sees OK.
            DialogResult = DialogResult.OK;
            this.Close();
        }   // end method: openSelectedMultiLvItemsMnuItem_Click

        /// <summary>
        /// Disposes whichever thumbnail panels are in use whatever the mode, but runs the open
        /// command only in Open mode.
        /// </summary>
        private void OpenSaveBtn_Click(object sender, EventArgs e)
        {
            if (gThumbViewMode)
            {
                thumbPanel.Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            if (gThumbViewModeMFnLv)
            {
                thumbPanel2.Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }

            if (SetFilerMode == FilerMode.Open)
            {
                OnOpenCmd();
            }
        }

        /// <summary>
        /// A true result from CheckPrintRegistration stops the add. In MRUD mode the combo is set
        /// to index 0 first, which is the same index MultiViewToggleBtn_Click uses to leave MRUD
        /// mode. Setting it raises multiLvDropCmbo_SelectedIndexChanged, which switches the list
        /// before the selection is added.
        /// </summary>
        private void fNavSelectBtn_Click(object sender, EventArgs e)
        {
            if (PrintingClass.CheckPrintRegistration("Add selections")) return;

            if (gMultiViewMode == TMultiViewMode.MRUD)
            {
                multiLvDropCmbo.SelectedIndex = 0;
            }
            AddToMultiSelectedItemsCmd();
        }

        /// <summary>
        /// Creates a subfolder of gCWD with a name taken from a modal dialog. The dialog is
        /// pre-filled with the entry of gNewDirectoryNameList at gNewDirCounter, which advances
        /// after each successful create, so gNewDirCounter must stay within that list. The file
        /// view is disabled while the dialog is up and re-enabled on every exit.
        /// </summary>
        private void CreateDirMnuItem_Click(object sender, EventArgs e)
        {
            
            PhotoView.NewFolderDlg folderDlg = new PhotoView.NewFolderDlg();
            folderDlg.NewFolderName = gNewDirectoryNameList[gNewDirCounter];

            // The dirsLv position is replaced in both branches below, so the dialog opens over the
            // thumbnail panel or over filesLv.
            Point loc = dirsLv.PointToScreen(dirsLv.Location);
            if (gThumbViewMode)
            {
                loc = thumbPanel.PointToScreen(thumbPanel.Location);
                thumbPanel.Enabled = false;
            }
            else
            {
                loc = filesLv.PointToScreen(filesLv.Location);
                filesLv.Enabled = false;
            }
            folderDlg.Location = loc;
            string newFolderName = "";
            bool openFolder = false;
            if (folderDlg.ShowDialog() == DialogResult.OK && !String.IsNullOrEmpty(folderDlg.NewFolderName))
            {
                newFolderName = folderDlg.NewFolderName;
                openFolder = folderDlg.OpenFolder;
            }
            else
            {
                // On cancel, or with an empty name, the controls disabled above are enabled again
                // before returning; the success path ends with the same block.
                if (gFilerMode != FilerMode.ManageFiles)
                    OpenSaveBtn.Enabled = true;
                CancelBtn.Enabled = true;
                if (gThumbViewMode)
                    thumbPanel.Enabled = true;
                else
                    filesLv.Enabled = true;
                return;
            }

            // The new path is gCWD, a backslash and the typed name, joined with no further checks.
            StringBuilder sb = new StringBuilder(gCWD);
            sb.Append(@"\");
            sb.Append(newFolderName);
            string newFolder = sb.ToString();

            // Exceptions from CreateDirectory are swallowed. Success is judged only by
            // Directory.Exists afterwards, so a folder that already had this name also counts and
            // advances gNewDirCounter.
            try
            {
                if (newFolder.Length != 0)
                    Directory.CreateDirectory(newFolder);
            }
            catch
            {
            }
            if (newFolder.Length != 0 && Directory.Exists(newFolder))
            {
                gNewDirCounter++;
                // When the dialog's OpenFolder option is chosen, the form moves into the new
                // folder. Otherwise the current views are refreshed and the folder list is
                // scrolled to an entry whose text equals the built path.
                if (openFolder == true)
                {
                    ChangeCWD(newFolder, true);
                }
                else
                {
                    PopulateViews(gCWD);
                    for (int i = 0; i < dirsLv.Items.Count; i++)
                    {
                        if (dirsLv.Items[i].Text.CompareTo(newFolder) == 0)
                        {
                            dirsLv.EnsureVisible(i);
                            break;
                        }
                    }
                }

            }

            if (gFilerMode != FilerMode.ManageFiles)
                OpenSaveBtn.Enabled = true;
            CancelBtn.Enabled = true;
            if (gThumbViewMode)
                thumbPanel.Enabled = true;
            else
                filesLv.Enabled = true;

        }

        /// <summary>
        /// OK handler for the gNewFolderForm dialog. An empty DefaultFolderName sets inList, and
        /// then nothing is created. The typed name is read before the form is closed and disposed,
        /// because its text box is gone afterwards.
        /// </summary>
        protected void OnOKBtnPressed(object o, EventArgs e)
        {
            bool inList = false;
            if (gNewFolderForm.DefaultFolderName.CompareTo("") == 0)
            {
                inList = true;
            }
            string newFolderName = gNewFolderForm.textBox1.Text;
            // openFolder is never set to true in this method, so a created folder is always shown
            // by refreshing the current views rather than by entering it.
            bool openFolder = false;

            gNewFolderForm.Close();
            gNewFolderForm.Dispose();

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            if (!inList)
            {

#region new method
                StringBuilder sb = new StringBuilder(gCWD);
                sb.Append(@"\");
                sb.Append(newFolderName);
                string newFolder = sb.ToString();

                try
                {
                    if (newFolder.Length != 0)
                        Directory.CreateDirectory(newFolder);
                }
                catch
                {
                }
                if (newFolder.Length != 0 && Directory.Exists(newFolder))
                {
                    gNewDirCounter++;
                    if (openFolder == true)
                    {
                        ChangeCWD(newFolder, true);
                    }
                    else
                    {
                        PopulateViews(gCWD);
                        for (int i = 0; i < dirsLv.Items.Count; i++)
                        {
                            if (dirsLv.Items[i].Text.CompareTo(newFolder) == 0)
                            {
                                dirsLv.EnsureVisible(i);
                                break;
                            }
                        }
                    }

                }
#endregion //new method
            }

            // The controls disabled while the folder dialog was open are enabled again whether or
            // not a folder was made; OpenSaveBtn stays as it was in ManageFiles mode.
            if (gFilerMode != FilerMode.ManageFiles)
                OpenSaveBtn.Enabled = true;
            CancelBtn.Enabled = true;
            if (gThumbViewMode)
                thumbPanel.Enabled = true;
            else
                filesLv.Enabled = true;

        }

        /// <summary>
        /// Cancel handler for the folder dialog: it closes gExplodingImplodingForm and restores the
        /// same controls as the OK path.
        /// </summary>
        protected void OnCancelBtnPressed(object o, EventArgs e)
        {
            gExplodingImplodingForm.CloseForm();
            if (gFilerMode != FilerMode.ManageFiles)
                OpenSaveBtn.Enabled = true;
            CancelBtn.Enabled = true;
            if (gThumbViewMode)
                thumbPanel.Enabled = true;
            else
                filesLv.Enabled = true;
        }

        /// <summary>
        /// Handles a double-click on a thumbnail. Only Open and ManageFiles modes act on it, and in
        /// Open mode gDisableDoubleClickToOpenFiles blocks it. A missing file shows a message; an
        /// exception from File.Exists returns without one. The path and index are stored before the
        /// file type picks what follows.
        /// </summary>
        protected void ThumbGroupThumb_DoubleClick(string fileNamePath, int indexOfItem)
        {
            if (gFilerMode != FilerMode.Open && gFilerMode != FilerMode.ManageFiles)
            {
                return;
            }

            if (gFilerMode != FilerMode.ManageFiles && gDisableDoubleClickToOpenFiles)
            {
                return;
            }
            else
            {
                try
                {
                    if (false == File.Exists(fileNamePath))
                    {
                        MessageBox.Show("Cannot find selected file...", "File not found...",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }
                catch
                {
                    return;
                }
                gSelectedFiles = new string[1];
                gSelectedFiles[0] = fileNamePath;
                SelectedItemIndex = indexOfItem;
              
                // The file type is decided from the extension alone; the file's contents are not
                // examined.
                Utility.ImageFileType imgFileType = Utility.DetermineFileType(
                    Path.GetExtension(gSelectedFiles[0]));

                #region filer mode managefiles


                // In ManageFiles mode the file is handed to process1 instead of being returned;
                // start failures are ignored and the form stays open.
                if (gFilerMode == FilerMode.ManageFiles)
                {
                    try
                    {
                        process1.StartInfo.FileName = fileNamePath;
                        process1.Start();
                    }
                    catch { }
                    return;
                }   // end if filer mode manage files
                #endregion //filer mode managefiles

                // Audio and video files are started through process1, and the form stays open
                // without setting a result.
                if (imgFileType == Utility.ImageFileType.AudioVideo ||
                    (imgFileType == Utility.ImageFileType.AudioVideo && gFilerPrefsStatic.gUseIWindowForMedia == false))
                {
                    // for video, just play it
                    try
                    {
                        process1.StartInfo.FileName = fileNamePath;
                        process1.Start();
                    }
                    catch { }
                }
                else if (imgFileType == Utility.ImageFileType.AudioVideo)
                {
                    string[] args = Environment.GetCommandLineArgs();

                    string argument = args[0];
                    string path = Path.GetDirectoryName(argument);
                    string iWindowpath = path + @"\Image Window.exe";
                    string commandLine = "\"" + fileNamePath + "\"";

                    ProcessStartInfo psi = new ProcessStartInfo(iWindowpath, commandLine);
                    Process.Start(psi);
                    return;
                }
                else
                {
                    // Any other file ends the dialog: the thumbnail panel is disposed,
                    // DialogResult becomes OK, and the form is hidden rather than closed.
                    thumbPanel.Dispose();
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    DialogResult = DialogResult.OK;
                    this.Hide();
                }
            }
        }

        /// <summary>
        /// Double-click handler for the details list, following the same mode and type rules as
        /// ThumbGroupThumb_DoubleClick. It requires at least one selected item, since
        /// SelectedIndices[0] is read, and it does not test whether the file still exists. No
        /// thumbnail panel is disposed here.
        /// </summary>
        private void filesLv_DoubleClick(object sender, EventArgs e)
        {
            if (gFilerMode != FilerMode.Open && gFilerMode != FilerMode.ManageFiles)
            {
                return;
            }

            #region disable double click

            if (gDisableDoubleClickToOpenFiles && gFilerMode != FilerMode.ManageFiles)
            {
                return;
            }

            #endregion //disable double click

            gSelectedFiles = new string[1];
            string fileNamePath = gSelectedFiles[0] =
                filesLv.Items[filesLv.SelectedIndices[0]].Tag.ToString();
            
              
            Utility.ImageFileType imgFileType = Utility.DetermineFileType(
                Path.GetExtension(gSelectedFiles[0]));

            #region filer mode managefiles


            if (gFilerMode == FilerMode.ManageFiles)
            {
                try
                {
                    process1.StartInfo.FileName = fileNamePath;
                    process1.Start();
                }
                catch { }
                return;
            }   // end if filer mode manage files
            #endregion //filer mode managefiles

            if (imgFileType == Utility.ImageFileType.AudioVideo || (imgFileType == 
                Utility.ImageFileType.AudioVideo && gFilerPrefsStatic.gUseIWindowForMedia == false))
            {
                // for video, just play it
                try
                {
                    process1.StartInfo.FileName = fileNamePath;
                    process1.Start();
                }
                catch { }
            }
            else if (imgFileType == Utility.ImageFileType.AudioVideo)
            {
                string[] args = Environment.GetCommandLineArgs();

                string argument = args[0];
                string path = Path.GetDirectoryName(argument);
                string iWindowpath = path + @"\Image Window.exe";
                string commandLine = "\"" + fileNamePath + "\"";

                ProcessStartInfo psi = new ProcessStartInfo(iWindowpath, commandLine);
                Process.Start(psi);
                return;
            }
            else
            {
                DialogResult = DialogResult.OK;
                this.Hide();
            }
        }

        /// <summary>
        /// Disposes the thumbnail panel when one is shown, but closes the form only in ManageFiles
        /// mode; in other modes this handler does not close the form itself.
        /// </summary>
        private void CancelBtn_Click(object sender, EventArgs e)
        {
            if (gThumbViewMode && thumbPanel != null)
            {
                thumbPanel.Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            if (gFilerMode == FilerMode.ManageFiles)
            {
                Close();
            }
        }

        /// <summary>
        /// Toggles between thumbnails and details. The setup call for the new view runs before
        /// gThumbViewMode is changed to match it.
        /// </summary>
        private void chgViewBtn_Click(object sender, EventArgs e)
        {
            
            if (gThumbViewMode)
            {
                SetupShowDetails();
                gThumbViewMode = false;
            }
            else
            {
                SetupShowThumbs();
                gThumbViewMode = true;
            }
        }

        /// <summary>
        /// Moves to the parent folder unless the form is already at the computer root, "".
        /// </summary>
        private void goUpBtn_Click(object sender, EventArgs e)
        {
            gRecurseIntoSubFolders = false;
            if (gCWD.CompareTo("") != 0)
            {
                ChangeToParentDir();
            }
        }

        /// <summary>
        /// Deletes the selected files from the main view. If the thumbnail builder is busy, it is
        /// cancelled first so it does not work on files being removed, then resumed afterwards, and
        /// the thumbnails are repaged either way.
        /// </summary>
        private void DeleteMnuItem_Click(object sender, EventArgs e)
        {
            bool thumbInterrupt = false;
            
            string[] filesToDelete = GetSelectedFileList();

            if (filesToDelete.Length > 0 && gThumbViewMode && thumbPanel.ThumbMakerIsBusy)
            {
                thumbInterrupt = true;
                thumbPanel.CancelThumbBuilding();
            }

            DeleteFiles(filesToDelete, gThumbViewMode, filesLv, thumbPanel);
            
            if (gThumbViewMode)
            {
                if (thumbInterrupt)
                {
                    thumbPanel.ResumeMakingThumbs();
                }
                thumbPanel.RepageThumbs();
            }
        }

        /// <summary>
        /// Deletes the files selected in the multi-function list. Thumbnail selection is preferred;
        /// otherwise the full paths come from the selected list items' Tags. With nothing selected,
        /// an empty array is passed on. The main views are refreshed at the end because the deleted
        /// files may be listed there too.
        /// </summary>
        private void DeleteSelectedMultiFnMenuItem_Click(object sender, EventArgs e)
        {
            bool thumbInterrupt = false;

            string[] filesToDelete = new string[0];

            if (gThumbViewModeMFnLv && thumbPanel2 != null && thumbPanel2.SelectedItemsCount > 0)
            {
                filesToDelete = thumbPanel2.SelectedFiles;
            }

            else if (multiFuncLv != null && multiFuncLv.SelectedItems.Count > 0)
            {
                int fileCount = multiFuncLv.SelectedItems.Count;
                filesToDelete = new string[fileCount];

                ListView.SelectedIndexCollection sic = multiFuncLv.SelectedIndices;
                int count = 0;
                foreach (int i in sic)
                {
                    filesToDelete[count++] = multiFuncLv.Items[i].Tag.ToString();
                }
            }

            // As in DeleteMnuItem_Click, a busy thumbnail builder is cancelled before deleting and
            // resumed afterwards.
            if (filesToDelete.Length > 0 && gThumbViewModeMFnLv && thumbPanel2.ThumbMakerIsBusy)
            {
                thumbInterrupt = true;
                thumbPanel2.CancelThumbBuilding();
            }

            DeleteFiles(filesToDelete, gThumbViewModeMFnLv, multiFuncLv, thumbPanel2);

            if (gThumbViewModeMFnLv)
            {
                if (thumbInterrupt)
                {
                    thumbPanel2.ResumeMakingThumbs();
                }
                thumbPanel2.RepageThumbs();
            }
            PopulateViews(gCWD);
        }

        private void SelectAllMnuItem_Click(object sender, EventArgs e)
        {
            // In thumbnail mode the panel selects all; otherwise the details list does.
            if (gThumbViewMode && thumbPanel != null)
            {
                thumbPanel.SelectAll(true);
            }
            else
            {
                for (int i = 0; i < filesLv.Items.Count; i++)
                {
                    filesLv.Items[i].Selected = true;
                }
            }
        }

        /// <summary>
        /// The thumbnail panel is cleared only when it has a selection; otherwise filesLv's
        /// selection is cleared, even in thumbnail mode.
        /// </summary>
        private void ClearSelMnuItem_Click(object sender, EventArgs e)
        {
            if (gThumbViewMode && thumbPanel != null && thumbPanel.SelectedItemsCount > 0)
            {
                thumbPanel.SelectNone(true);
            }
            else
            {
                filesLv.SelectedItems.Clear();
            }
        }

        /// <summary>
        /// Flips each item's selection, so selected items become unselected and the rest become
        /// selected.
        /// </summary>
        private void InvertSelMnuItem_Click(object sender, EventArgs e)
        {
            if (gThumbViewMode && thumbPanel != null)
            {
                thumbPanel.InvertSelection(true);
            }
            else
            {
                for (int i = 0; i < filesLv.Items.Count; i++)
                {
                    filesLv.Items[i].Selected = !filesLv.Items[i].Selected;
                }
            }
        }

        /// <summary>
        /// Menu form of fNavSelectBtn_Click, with the same registration check and MRUD switch
        /// before adding the selection.
        /// </summary>
        private void SelectSelectionMnuItem_Click(object sender, EventArgs e)
        {
            if (PrintingClass.CheckPrintRegistration("Add selections")) return;

            if (gMultiViewMode == TMultiViewMode.MRUD)
            {
                multiLvDropCmbo.SelectedIndex = 0;
            }
            AddToMultiSelectedItemsCmd();
        }

        /// <summary>
        /// Switches the multi-function list between recent directories and the selection list by
        /// the combo's text. PackMultiFuncLvItems runs on the current items before they are
        /// cleared. The chosen mode is also stored in the static preferences.
        /// </summary>
        private void multiLvDropCmbo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (multiFuncLv.Items.Count > 0)
            {
                PackMultiFuncLvItems();
            }
            if (multiLvDropCmbo.Text.CompareTo("Recent directories") == 0)
            {
                // The recent-directories view is shown only as details. gThumbSwitchOccurred
                // records that thumbnails were turned off here so that returning to the selection
                // list can turn them back on.
                if (gThumbViewModeMFnLv)
                {
                    gThumbSwitchOccurred = true;
                    SetupShowDetailsMFn();
                    gThumbViewModeMFnLv = false;

                }
                multiFuncLv.Items.Clear();
                gMultiViewMode = TMultiViewMode.MRUD;
                gFilerPrefsStatic.gMultiViewMode = gMultiViewMode;
                SetupMultiMode();
            }
            else if (multiLvDropCmbo.Text.CompareTo("Selection List") == 0)
            {
                // The selection list is offered only in Open and ManageFiles modes; in other modes
                // the combo's text changes but the list and mode stay as they were.
                if (gFilerMode == FilerMode.Open || gFilerMode == FilerMode.ManageFiles)
                {
                    multiFuncLv.Items.Clear();
                    gMultiViewMode = TMultiViewMode.MultiSelect;
                    gFilerPrefsStatic.gMultiViewMode = gMultiViewMode;
                    SetupMultiMode();
                    if(gThumbSwitchOccurred)
                    {
                        gThumbSwitchOccurred = false;
                        SetupShowThumbsMFn();
                        gThumbViewModeMFnLv = true;
                    }
                }
            }
        }

        /// <summary>
        /// Picks index 0 from MRUD mode and index 1 from MultiSelect mode; the change of index
        /// makes multiLvDropCmbo_SelectedIndexChanged do the switch.
        /// </summary>
        private void MultiViewToggleBtn_Click(object sender, EventArgs e)
        {
            if (gMultiViewMode == TMultiViewMode.MRUD)
            {
                multiLvDropCmbo.SelectedIndex = 0;
            }
            else if (gMultiViewMode == TMultiViewMode.MultiSelect)
            {
                multiLvDropCmbo.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// In MRUD mode, navigates to the first selected directory; a folder that no longer exists
        /// is dropped from the navigation history instead. In MultiSelect mode, Open mode only, it
        /// returns the first selected file, or removes the item if its file is gone. Both paths
        /// read SelectedItems[0], so a selected item is required.
        /// </summary>
        private void multiFuncLv_DoubleClick(object sender, EventArgs e)
        {
            #region mru directories

            if (gMultiViewMode == TMultiViewMode.MRUD && multiFuncLv.Items.Count > 0)
            {
                string directory = multiFuncLv.SelectedItems[0].Text;
                if (String.IsNullOrEmpty(directory)) return;

                try
                {
                    if (Directory.Exists(directory) == false)
                    {
                        gFilerPrefs.gNavigationHistory.RemoveItem(directory);
                        return;
                    }
                }
                catch
                {
                    return;
                }
                ChangeCWD(directory, true);

            #endregion //mru dirs

            }

            #region selection files

            else if (gMultiViewMode == TMultiViewMode.MultiSelect)
            {
                if (multiFuncLv.Items.Count > 0 && gFilerMode == FilerMode.Open)
                {
                    if (gDisableDoubleClickToOpenFiles && gFilerMode != FilerMode.ManageFiles)
                    {
                        return;
                    }
                    if (File.Exists((string)multiFuncLv.SelectedItems[0].Tag))
                    {
                        gSelectedFiles = new string[1];
                        gSelectedFiles[0] = (string)multiFuncLv.SelectedItems[0].Tag;

                        DialogResult = DialogResult.OK;
                        this.Hide();
                    }
                    else
                    {
                        // A missing file is reported and its entry removed from the selection
                        // list; the form stays open.
                        MessageBox.Show("Cannot find the selected file...", "File not found", 
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        multiFuncLv.Items.RemoveAt(multiFuncLv.SelectedIndices[0]);
                    }
                    return;
                }
            }
            #endregion //selection files
        }

        /// <summary>
        /// Shows only image/music files contained, in right tab, within folder selected in first
        /// tab (folders)  
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowSubFolderImages_Click(object sender, EventArgs e)
        {
            // The target is built from gCWD and the selected folder's text. The go-up entry is
            // rejected. gRecurseIntoSubFolders is set before ChangeCWD so that the listing takes
            // in the subfolders.
            if (dirsLv.SelectedItems.Count == 0) return;

            string folderToExpand = HandleTrickyFolderConcatenation(gCWD,
                dirsLv.SelectedItems[0].Text);
            if (folderToExpand.Contains(gGoUpALevelText)) return;

            gRecurseIntoSubFolders = true;
            ChangeCWD(folderToExpand, true);
            LookInLabel.Text = folderToExpand;

            gRecursiveFileListAvailable = true;

        }

        /// <summary>
        /// The JPEG quality spinner and its label are usable only when the chosen extension is
        /// exactly "jpg".
        /// </summary>
        private void extensionCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (extensionCombo.Text.CompareTo("jpg") == 0)
            {
                jpgQualityUD.Enabled = true;
                jpgQLabel.Enabled = true;
            }
            else
            {
                jpgQLabel.Enabled = false;
                jpgQualityUD.Enabled = false;
            }
        }
              
        /// <summary>
        /// gDisableFilterComboAction is a one-shot flag: when set, the next change is ignored and
        /// the flag is cleared, and that early return also skips saving the index to the
        /// preferences. Choosing the media-files filter while thumbnails are shown switches to
        /// details instead of repopulating; any other choice repopulates the current folder.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (gDisableFilterComboAction)
            {
                gDisableFilterComboAction = false;
                return;
            }
            else
            {
                if (gThumbViewMode && FilterCombo.SelectedIndex == (int)FilterIndices.MEDIA_FILES)
                {
                    SetupShowDetails();
                    gThumbViewMode = false;
                }
                else
                {
                    PopulateViews(gCWD);
                }
            }
            // The combo index is stored as a FilterIndices value, so the combo's item order must
            // match that enum.
            gFilerPrefsStatic.gDefaultFileFilterIndex = (FilterIndices)FilterCombo.SelectedIndex;

        }   // end method: comboBox1_SelectedIndexChanged

       

        #endregion //all double click handlers

        #region nav buttons code

        /// <summary>
        /// Shared click handler for the user quick-folder buttons; it receives the button's target
        /// folder and navigates there without recursion.
        /// </summary>
        private void UserQuickButton_Clicked(object sender, string targetDir)
        {
            gRecurseIntoSubFolders = false;
            ChangeCWD(targetDir, true);
        }

        /// <summary>
        /// Adds a quick-folder button for gCWD, except at the computer root or when the
        /// registration check returns true. A drive root such as "C:\" (one backslash, three
        /// characters) keeps its full path as the label. Otherwise names of 12 or more characters
        /// become their first 6 and last 5 characters joined by an apostrophe. Example:
        /// "VacationPhotos" (14 characters) becomes "Vacati'hotos".
        /// </summary>
        private void AddNewQuickFolderButton_Click(object sender, EventArgs e)
        {
            if (gCWD.Equals("") || gCWD.Equals("My Computer")) return;
            if (PrintingClass.CheckPrintRegistration("Add quick navigation button")) return;

            string gCWDCopy = gCWD;
            int pos1 = gCWDCopy.IndexOf(@"\");
            int pos2 = gCWDCopy.LastIndexOf(@"\");
            string shortName = String.Empty;
            if (pos1 == pos2 && gCWDCopy.Length == 3)
            {
                shortName = gCWDCopy;
            }
            else
            {
                shortName = Path.GetFileName(gCWDCopy);
                if (shortName.Length >= 12)
                {
                    int len = shortName.Length;
                    StringBuilder tempName = new StringBuilder(shortName.Substring(0, 6));
                    tempName.Append("'" + shortName.Substring(len - 5, 5));
                    shortName = tempName.ToString();
                }
            }

            gUserQuickFolderButtons.AddButton(gCWDCopy, shortName, UserQuickButtonTemplate);
            // A null NewButton means AddButton produced no button, and the toolstrip is left
            // unchanged.
            ToolStripButton button = gUserQuickFolderButtons.NewButton;
            if (button == null) return;

            QuickBtnToolStrip.Items.Remove(AddNewButton);
            button.ToolTipText = gCWDCopy;
            Icon _icon;
            if (gUserQuickFolderButtons.UseBigIcons)
            {
                _icon = SFIWrap.GetLargeIcon(gCWD);
            }
            else
            {
                _icon = SFIWrap.GetSmallIcon(gCWD);
            }
            // The icon is appended to gQButtonsImageList, so its index equals the count before the
            // add, and the button's ImageIndex points at it.
            int ndx = gQButtonsImageList.Images.Count;
            gQButtonsImageList.Images.Add(_icon);
            button.ImageIndex = ndx;

            // AddNewButton was removed above and is added back after the new button, so it stays
            // the last item on the strip.
            QuickBtnToolStrip.Items.Add(button);

            QuickBtnToolStrip.Items.Add(AddNewButton);

        }   // end method: AddNewQuickFolderButton_Click

        /// <summary>
        /// Removes whichever custom button is under the mouse pointer, so it relies on the pointer
        /// position when the menu item is clicked.
        /// </summary>
        private void removeQuickFolderButton_Click(object sender, EventArgs e)
        {
            gUserQuickFolderButtons.RemoveCustomBtnUnderMouse(QuickBtnToolStrip);
        }

        /// <summary>
        /// Both icon-size menu items call the same toggle command, so each click flips the size
        /// rather than setting a fixed one.
        /// </summary>
        private void LargeQuickFolderBtnIcons_Click(object sender, EventArgs e)
        {
            QuickFolderBtnIconSizeToggleCmd();
        }

        private void SmallQuickFolderBtnIconsMnu_Click(object sender, EventArgs e)
        {
            QuickFolderBtnIconSizeToggleCmd();
        }

        #endregion //nav buttons code

        #region clipboard methods

        /// <summary>
        /// Empties the system clipboard. If cut items were marked, every item in filesLv gets its
        /// normal small-icon index back from its path and black text. The paste menu text is reset
        /// either way.
        /// </summary>
        private void ClearClipBoardLvMenuItem_Click(object sender, EventArgs e)
        {
            Clipboard.Clear();
            if (gCutClipboardItemsExist)
            {
                gCutClipboardItemsExist = false;
                foreach (ListViewItem lvi in filesLv.Items)
                {
                    lvi.ImageIndex = SFIWrap.GetSmIconIndex((string)lvi.Tag);
                    lvi.ForeColor = Color.Black;
                }

            }
            PasteFilesFilesLvMenuItem.Text = "Paste";
        }

        #endregion //clipboard methods

        /// <summary>
        /// Full screen is maximized with no border; leaving it restores a sizable border before
        /// returning to the normal window state.
        /// </summary>
        private void DisplayFullScreenMnuCmd_Click(object sender, EventArgs e)
        {
            DisplayFullScreenMnuCmd.Checked = !DisplayFullScreenMnuCmd.Checked;
            if (DisplayFullScreenMnuCmd.Checked)
            {
                this.WindowState = FormWindowState.Maximized;
                this.FormBorderStyle = FormBorderStyle.None;
            }
            else
            {
                this.FormBorderStyle = FormBorderStyle.Sizable;
                this.WindowState = FormWindowState.Normal;
            }
        }

        private void CloseFSNavCmd_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Toggles whether folder image counts are looked up, saves the choice to the static
        /// preferences and repopulates the current folder under a wait cursor.
        /// </summary>
        private void ShowImageCountsCmd_Click(object sender, EventArgs e)
        {            
            ShowImageCountsMnuCmd.Checked = !ShowImageCountsMnuCmd.Checked;

            gSeekImageFileCounts = ShowImageCountsMnuCmd.Checked;
            gFilerPrefsStatic.gSeekImageFileCounts = gSeekImageFileCounts;

            Cursor.Current = Cursors.WaitCursor;
            PopulateViews(gCWD);

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Saves the hidden-files choice to the static preferences; the views are repopulated only
        /// inside a real folder, not at the computer root or "My Computer".
        /// </summary>
        private void ShowHiddenFiles_DirsLvMnuCmd_Click(object sender, EventArgs e)
        {            
            ShowHiddenFiles_DirsLvMnuCmd.Checked = !ShowHiddenFiles_DirsLvMnuCmd.Checked;
            if (ShowHiddenFiles_DirsLvMnuCmd.Checked)
            {
                gFilerPrefsStatic.gShowAllFiles = true;
            }
            else
            {
                gFilerPrefsStatic.gShowAllFiles = false;
            }
            if (gCWD.CompareTo("") != 0 && gCWD.CompareTo("My Computer") != 0)
            {
                PopulateViews(gCWD);
            }
        }

        /// <summary>
        /// Refreshes only when gCWD is a real folder; at the computer root, "" or "My Computer",
        /// nothing happens.
        /// </summary>
        private void RefreshViewsDirsLvToolBarBtn_Click(object sender, EventArgs e)
        {
            if (gCWD.CompareTo("") != 0 && gCWD.CompareTo("My Computer") != 0)
            {
                PopulateViews(gCWD);
            }
        }

        /// <summary>
        /// Sorts the folder list by name, alternating between ascending and descending. The go-up
        /// entry, assumed to be item 0, is removed before sorting and inserted again at the top
        /// afterwards. The sorter is cleared after the sort so that this insert is not sorted as
        /// well. Clicks on other columns, or at the computer root, are ignored.
        /// </summary>
        private void dirsLv_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (gCWD.CompareTo("") == 0 || gCWD.CompareTo("My Computer") == 0)
            {
                return;
            }

            if (e.Column != 0)
            {
                return;
            }

            dirsLv.Items.RemoveAt(0);

            if (gCurrentFolderSorting == SortOrder.Ascending)
            {
                gCurrentFolderSorting = SortOrder.Descending;
            }
            else
            {
                gCurrentFolderSorting = SortOrder.Ascending;
            }

            // Assigning ListViewItemSorter sorts the items right away, with case sensitivity taken
            // from gCaseSensitiveFileNameSorts.
            dirsLv.ListViewItemSorter = new ListViewColumnSorter(0, gCurrentFolderSorting, gCaseSensitiveFileNameSorts);
            Application.DoEvents();
            dirsLv.ListViewItemSorter = null;
            dirsLv.Items.Insert(0, gGoUpALevelText);
        }

        /// <summary>
        /// Copies the files selected in filesLv to a folder the user picks. Files already in that
        /// folder and files that no longer exist are skipped. Any exception while checking a path
        /// aborts the whole copy with a message before anything is copied.
        /// </summary>
        private void Copy_FILES_TO_MnuItem_Click(object sender, EventArgs e)
        {
            if (SelectedFilesCount() == 0) return;

            string targetPath = "";
            FolderBrowserDialog browser = new FolderBrowserDialog();
            browser.RootFolder = Environment.SpecialFolder.MyComputer;
            browser.ShowNewFolderButton = true;

            // An exception from the folder browser is handled the same way as a cancel, by
            // returning without copying.
            try { if (browser.ShowDialog() == DialogResult.OK) targetPath = browser.SelectedPath; else return; }
            catch { return; }
            FileNameTBx.Text = "";
            System.Collections.ArrayList moveThese = new System.Collections.ArrayList();
            foreach (ListViewItem lvi in filesLv.Items)
            {
                if (lvi.Selected)
                {
                    string tag = (string)lvi.Tag;
                    try
                    {
                        string folder = Path.GetDirectoryName(tag);
                        if (folder != targetPath && File.Exists(tag)) moveThese.Add(tag);
                    }

                    catch
                    {
                        MessageBox.Show("Error: could not properly validate file info, not safe to copy. ",
                            "Unable to copy", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }
            }

            if (moveThese.Count == 0) return;

            // gCopyFileCount and gCurrentOperation are set before the copy call, and
            // gCurrentOperation goes back to Idle once the call returns.
            gCopyFileCount = moveThese.Count;

            gCurrentOperation = FileOperationType.CopyFiles;

            Copy_OR_Move_FILES_Cmd(FileOperationType.CopyFiles, moveThese, targetPath, true);

            gCurrentOperation = FileOperationType.Idle;

        }

     
        #endregion //methods
    }        // end class
}
