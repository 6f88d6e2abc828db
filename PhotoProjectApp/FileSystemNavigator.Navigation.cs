/*
 * Runs the folder browser of the navigator form. ChangeCWD pushes the folder being left onto a
 * back stack, stores the new path in gCWD, sets the Open/Save button and recent-folder history,
 * then calls PopulateViews. PopulateViews fills dirsLv with subfolders under a go-up row and
 * leaves the file list to GetFilesAndSortListView. An empty gCWD or the text "My Computer" stands
 * for a virtual root that GotoMyComputer fills with drive rows and three special-folder rows;
 * ChangeDirectory turns a clicked row back into a real path through DriveInfo or
 * HandleTrickyFolderConcatenation. Layout methods size panels and list views from the client area
 * but do nothing while gUserMovingForm is set between ResizeBegin and ResizeEnd. The remaining
 * members gather selected paths from the list view or the thumbnail group (chosen by
 * gThumbViewMode), send files to the recycle bin, keep the multi-function list as recent folders
 * or a held selection, and split a file name between text box and extension combo.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Microsoft.Win32;
using ImgWindow;
using MediaControl;
using MyLibrary;
using InsertablePanel;

using VBExtensions;

namespace PhotoProjectApp
{
    public partial class FileSystemNavigator : System.Windows.Forms.Form
    {
        #region form initialization
        /// <summary>
        /// Sets gThumbViewModeMFnLv and gThumbViewMode from the stored view preferences for the
        /// current dialog mode. The else branch covers every mode other than Open and ManageFiles,
        /// so SaveAllToFolder reads gSaveViewPref too. If a preference is neither ThumbNails nor
        /// Detail, gThumbViewMode keeps whatever value it had.
        /// </summary>
        private void InitializeFileListView()
        {
            if ((gFilerMode == FilerMode.Open) || (gFilerMode == FilerMode.ManageFiles))
            {
                if (gFilerPrefsStatic.gSelectViewPref == ViewType.ThumbNails)
                    gThumbViewModeMFnLv = true;
                else
                    gThumbViewModeMFnLv = false;

                // The multi-function thumbnails depend only on gSelectViewPref. The open-view
                // check below is separate and runs whether or not this setup ran.
                if (gThumbViewModeMFnLv) SetupShowThumbsMFn();

                if (gFilerPrefsStatic.gOpenViewPref == ViewType.ThumbNails)
                {
                    gThumbViewMode = true;
                    // The selection-method menu items apply only to the thumbnail view, so they
                    // are enabled here and disabled in the Detail branch.
                    this.simpleSelMethodMnuItem.Enabled = true;
                    this.standardSelMethodMnuItem.Enabled = true;
                    return;
                }
                if (gFilerPrefsStatic.gOpenViewPref == ViewType.Detail)
                {
                    gThumbViewMode = false;
                    this.simpleSelMethodMnuItem.Enabled = false;
                    this.standardSelMethodMnuItem.Enabled = false;
                    return;
                }
            }
            else // (gFilerMode == FilerMode.Save)
            {
                if (gFilerPrefsStatic.gSaveViewPref == ViewType.ThumbNails)
                {
                    gThumbViewMode = true;
                    return;
                }
                if (gFilerPrefsStatic.gSaveViewPref == ViewType.Detail)
                {
                    gThumbViewMode = false;
                    return;
                }
            }
        }
        #endregion form initialization

        #region file navigation code
        /// <summary>
        /// Moves the browser to newDirectory, which may be a real path, "" or "My Computer" (the
        /// virtual root). Passing false for updateNavigatonStack changes folder without adding to
        /// the back history.
        /// </summary>
        protected void ChangeCWD(string newDirectory, bool updateNavigatonStack)
        {
            // Only a real folder is pushed, and it is pushed before gCWD is overwritten, so the
            // stack holds the folder being left and never the virtual root.
            if ((updateNavigatonStack) && (gCWD.CompareTo("") != 0) && (gCWD.CompareTo("My Computer") != 0))
            {
                gDirHistory.Push(gCWD);
                this.goBackBtn.Enabled = true;
                this.dirsLvGoBackBtn.Enabled = true;
            }

            // A recursive file list belongs to the folder it was built for, so every move
            // invalidates it; until it is rebuilt, RecursiveFileList yields an empty array.
            gRecursiveFileListAvailable = false;
            gCWD = newDirectory;

            if (!(this.gCWD.Equals("")) && !(this.gCWD.Equals("My Computer")))
            {
                // Only existing folders go into the persistent navigation history. A missing path
                // still becomes gCWD, and PopulateViews then falls back to the drive list.
                if (Directory.Exists(gCWD))
                    gFilerPrefs.gNavigationHistory.AddItem(gCWD, false);

                // Save needs a typed file name before the button is enabled; SaveAllToFolder only
                // needs a real folder.
                if ((gFilerMode == FilerMode.Save) || (gFilerMode == FilerMode.SaveAllToFolder))
                {
                    // Check if user has typed in a file name at save time
                    if (gFilerMode == FilerMode.Save)
                    {
                        if (this.FileNameTBx.Text != "")
                            this.OpenSaveBtn.Enabled = true;
                        else
                            this.OpenSaveBtn.Enabled = false;
                    }
                    if (gFilerMode == FilerMode.SaveAllToFolder)
                        this.OpenSaveBtn.Enabled = true;
                }
            }
            else
            {
                // At the virtual root there is no folder to open or save into, so the button is
                // disabled in every mode.
                this.OpenSaveBtn.Enabled = false;
            }

            if (this.OperationReportIndicator.Visible)
                this.OperationReportIndicator.Visible = false;

            // In Open mode a name chosen in the previous folder would point at the wrong place, so
            // it is cleared.
            if (gFilerMode == FilerMode.Open)
                FileNameTBx.Text = "";

            this.ErrMsgIndicator.Text = "";
            // Runs after gCWD has been updated, so the entry UpdateMultiFnHistory inserts (in MRUD
            // mode only) is the folder being entered.
            UpdateMultiFnHistory();

            // The wait cursor covers PopulateViews, which may read the file list of every
            // subfolder to count images.
            this.Cursor = Cursors.WaitCursor;
            PopulateViews(gCWD);
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Rebuilds dirsLv and filesLv for currentDir. The existence check uses currentDir, but the
        /// empty check uses gCWD; ChangeCWD passes gCWD, so both normally describe the same folder.
        /// </summary>
        public void PopulateViews(string currentDir)
        {
            // Any path Directory.Exists rejects, the empty string included, resets gCWD to "" and
            // shows the drive list instead of an error.
            if (!Directory.Exists(currentDir))
            {
                gCWD = "";
                this.LookInLabel.Text = "My Computer";
                GotoMyComputer();
                return;
            }

            // Reached only when currentDir exists while gCWD is empty, i.e. when a caller passes a
            // folder other than gCWD.
            if (gCWD.Equals(""))
            {
                GotoMyComputer();
                return;
            }

            string[] dirList = new string[0];

            // Code to handle RO Media
            if (gReadOnlyDriveCount > 0)
                CheckForReadOnlyDrives(currentDir);

            this.LookInLabel.Text = gCWD;

            // If listing subfolders or probing free "New Folder" names throws, for example on a
            // folder without read access, the method returns before either view is cleared.
            try
            {
                dirList = Directory.GetDirectories(currentDir);
                // Free "New Folder" names are recomputed each time a folder is shown, so they
                // reflect the folders present right now.
                gNewDirectoryNameList = GetNewDirNums(currentDir);
            }
            catch
            {
                return;
            }

            // BeginUpdate and hiding the control stop redraws while rows are replaced; sorters are
            // removed first so each Add does not re-sort the list.
            dirsLv.BeginUpdate();
            dirsLv.Visible = false;
            dirsLv.Items.Clear();
            dirsLv.ListViewItemSorter = null;
            filesLv.Items.Clear();
            filesLv.ListViewItemSorter = null;

            // Each view gets its icon list before any row is given an index from
            // SFIWrap.GetSmIconIndex, and those indices are only meaningful against that list.
            SFIWrap.SetListViewIconList(dirsLv);
            SFIWrap.SetListViewIconList(filesLv);

            foreach (string s in dirList)
            {
                DirectoryInfo di = new DirectoryInfo(s);
                bool hiddenFile = false;
                bool systemFile = false;
                if ((di.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                    hiddenFile = true;
                if ((di.Attributes & FileAttributes.System) == FileAttributes.System)
                    systemFile = true;

                // A folder with the Hidden or System attribute is listed only when gShowAllFiles
                // is set.
                if ((!systemFile && !hiddenFile) || (gFilerPrefsStatic.gShowAllFiles))
                {
                    string s2 = Path.GetFileName(s);

                    ListViewItem lvi = new ListViewItem(s2, 0);

                    // The second column shows a count of image files when gSeekImageFileCounts is
                    // set. The test is a substring match on the lowercased full path, so
                    // "C:\x\A.JPG" counts and "b.tiff" counts through ".tif".
                    if (gSeekImageFileCounts)
                    {
                        int counterImgFiles = 0;
                        try
                        {
                            string[] filists = Directory.GetFiles(s, "*.*", SearchOption.TopDirectoryOnly);

                            foreach (string u in filists)
                            {
                                string v = u.ToLower();
                                if (v.Contains(".jpg"))
                                    counterImgFiles++;
                                else if (v.Contains(".png"))
                                    counterImgFiles++;
                                else if (v.Contains(".tif"))
                                    counterImgFiles++;
                                else if (v.Contains(".bmp"))
                                    counterImgFiles++;
                                else if (v.Contains(".ico"))
                                    counterImgFiles++;
                                else if (v.Contains(".gif"))
                                    counterImgFiles++;
                            }
                        }
                        catch { }

                        // A subfolder that cannot be read shows whatever was counted before the
                        // failure, usually 0.
                        lvi.SubItems.Add(Convert.ToString(counterImgFiles));
                    }
                    else
                        lvi.SubItems.Add("n/a");

                    int lviImageIndex = SFIWrap.GetSmIconIndex(s);
                    lvi.ImageIndex = lviImageIndex;
                    dirsLv.Items.Add(lvi);
                }
            }

            // Assigning the sorter makes the ListView sort the rows by column 0 using
            // gCurrentFolderSorting and the case setting. Clearing it at once keeps that order but
            // stops further sorting, so the go-up row inserted at index 0 stays on top.
            dirsLv.Sorting = SortOrder.None;

            dirsLv.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            // Column 0 fits the longest name but is never narrower than 150 pixels.
            if (dirsLv.Columns[0].Width < 150)
                dirsLv.Columns[0].Width = 150;
            dirsLv.ListViewItemSorter = new ListViewColumnSorter(0, gCurrentFolderSorting, gCaseSensitiveFileNameSorts);
            dirsLv.ListViewItemSorter = null;
            // ChangeDirectory recognises this row by comparing its text with gGoUpALevelText, so
            // the row must carry exactly that text.
            dirsLv.Items.Insert(0, gGoUpALevelText);

            dirsLv.EndUpdate();
            dirsLv.Visible = true;

            // Files are listed only after the folder view is complete; the thumbnail setup and
            // file count below read the filled filesLv.
            GetFilesAndSortListView();

            filesLv.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);

            if (gThumbViewMode) SetupShowThumbs();

            // The status text counts every row in filesLv after filtering and sorting.
            MsgField.Text = "  files: " + (filesLv.Items.Count).ToString();
        }

        /// <summary>
        /// Get joins the text box and the extension combo, e.g. "beach" and "jpg" give "beach.jpg";
        /// if the combo is disabled or empty the text box is returned unchanged. Set splits the
        /// value into name and extension in Save mode and puts it whole into the text box
        /// otherwise.
        /// </summary>
        public string UpdatingSelectedFilePath
        {
            get
            {
                StringBuilder sb = new StringBuilder(this.FileNameTBx.Text);
                if ((this.extensionCombo.Enabled)
                && (this.extensionCombo.Text != ""))
                    sb.Append("." + extensionCombo.Text);
                return sb.ToString();
            }
            set
            {
                if (gFilerMode == FilerMode.Save)
                    SetFileNameTextAndExtension(value);
                else
                    FileNameTBx.Text = value;
            }
        }
        /// <summary>
        /// Acts on the first selected row of dirsLv, checking in order: the go-up row, the three
        /// special folders at the virtual root, drive rows, then an ordinary subfolder of gCWD.
        /// </summary>
        private void ChangeDirectory()
        {
            if (this.dirsLv.SelectedItems.Count == 0) return;

            gRecurseIntoSubFolders = false;
            // Recursion is turned off and the file selection cleared before leaving the current
            // folder.
            this.filesLv.SelectedItems.Clear();

            string s = this.dirsLv.Items[this.dirsLv.SelectedIndices[0]].Text;

            if (s.CompareTo(gGoUpALevelText) == 0)
            {
                ChangeToParentDir();
                return;
            }
            // Handle case when user starts in MyComputer and wants to access
            // a standard windows dir from there by clicking on one of the "standard directories"
            // contained in the listview, presumably all items listed in MyComputer are the same
            // regardless of the user...
            // Note:
            // "My Documents" ==> System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)
            // "My Documents\My Pictures" ==> System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures)
            // "Desktop\" ==> System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory)
            if ((gCWD.CompareTo("") == 0) || (gCWD.CompareTo("My Computer") == 0))
            {
                // These names are matched only at the virtual root, so inside a real folder a
                // subfolder called "Desktop" is opened as an ordinary folder.
                if (s.CompareTo("My Documents") == 0)
                {
                    ChangeCWD(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), true);
                    return;
                }
                if (s.CompareTo("My Pictures") == 0)
                {
                    ChangeCWD(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures), true);
                    return;
                }
                if (s.CompareTo("Desktop") == 0)
                {
                    ChangeCWD(System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory), true);
                    return;
                }
            }

            // Three spaces of padding let the checks on characters 1 and 2 run even for a
            // one-letter name: "a" becomes "a   " and fails the test instead of throwing.
            string end = "   ";
            string rt3 = (this.dirsLv.SelectedItems[0].Text) + end;
            string newDir = "";
            // Drive rows are shown as the drive's name, then " ( LABEL ) " when it is ready, so the
            // text before " ( " is the drive's root: "C:\" on Windows, a mount point such as "/"
            // under Mono. At My Computer every row left is a drive row, whatever form its name has.
            string drive = s.Split(new string[] { " ( " }, StringSplitOptions.None)[0];
            // A row counts as a drive if it starts like "C:\" or if the browser is at the virtual
            // root. For "C:\ ( SYSTEM ) " the split above yields "C:\", which DriveInfo opens.
            if (((rt3[1] == ':') && (rt3[2] == '\\')) || (gCWD.CompareTo("") == 0) || (gCWD.CompareTo("My Computer") == 0))
            {
                DriveInfo di = new DriveInfo(drive);
                bool bIsReady = di.IsReady;

                // A drive that is not ready leaves gCWD unchanged, so the click does nothing.
                if (bIsReady)
                {
                    newDir = drive;
                    ChangeCWD(newDir, true);
                }
                return;
            }

            // Ordinary case: the clicked name is appended to the current folder to form the new
            // path.
            newDir = HandleTrickyFolderConcatenation(gCWD, s);

            ChangeCWD(newDir, true);
        }

        /// <summary>
        /// At the virtual root a three-character drive name such as "D:\" is returned as it is,
        /// because there is no parent path to put in front of it.
        /// </summary>
        public string HandleTrickyFolderConcatenation(string rootPath, string subFolder)
        {
            StringBuilder sb = new StringBuilder();
            if ((rootPath.CompareTo("") == 0) || (rootPath.CompareTo("My Computer") == 0))
            {
                if ((subFolder.Length == 3) && (subFolder.Substring(1, 1).CompareTo(":") == 0)
                    && (subFolder.Substring(2, 1).CompareTo("\\") == 0))
                {
                    sb.Append(subFolder);
                    return sb.ToString();
                }
            }

            // A drive root already ends in its separator, so no separator is added; "C:\" + "Pics"
            // gives "C:\Pics" and "/" + "tmp" gives "/tmp", while "C:\A" + "Pics" gives "C:\A\Pics".
            if (((rootPath.Length == 3) && (rootPath.Substring(1, 1).CompareTo(":") == 0)
                && (rootPath.Substring(2, 1).CompareTo("\\") == 0)) || rootPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                sb.Append(rootPath + subFolder);
            else
                sb.Append(rootPath + "\\" + subFolder);

            return sb.ToString();
        }
        
        /// <summary>
        /// Shows the virtual root: one row per drive, then Desktop, My Documents and My Pictures.
        /// It empties filesLv and the thumbnails but does not change gCWD or the label; callers set
        /// those.
        /// </summary>
        private void GotoMyComputer()
        {
            // Force disable recursion
            gRecurseIntoSubFolders = false;

            // The code to follow was intended to enable access to the protected path to My Computer
            // in the windows file system, however there is no known way to access this directly, so the code to follow
            // is basically useless...
            string[] driveLetters = Environment.GetLogicalDrives();
            // Desktop "folder" (shell virtual folder)
            string MyDesktop = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            // Desktop directory (tied to user profile)
            string MyDesktopDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
            // My Computer ???
            string MyComputer = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyComputer);
            // My Documents
            string MyDocuments = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            // My Pictures
            string MyPictures = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);

            dirsLv.BeginUpdate();

            dirsLv.Items.Clear();
            dirsLv.ListViewItemSorter = null;
            filesLv.Items.Clear();

            // thumbPanel is null until the thumbnail view has been created, hence the check.
            if (gThumbViewMode && (thumbPanel != null)) thumbPanel.Clear();

            SFIWrap.SetListViewIconList(dirsLv);

            DriveInfo[] drives = DriveInfo.GetDrives();
            // Any exception in the loop ends it, so drives after a failing one are not listed,
            // while rows already added stay.
            try
            {
                foreach (DriveInfo it in drives)
                {
                    string drv = "";

                    // A ready drive shows its name and upper-case label, e.g. "C:\ ( SYSTEM ) ".
                    // ChangeDirectory splits on " ( " to recover the root, so both formats must
                    // stay in step.
                    if (it.IsReady)
                        drv = it.Name + " ( " + it.VolumeLabel.ToUpper() + " ) ";
                    else
                        drv = it.Name + "";

                    dirsLv.Items.Add(drv, SFIWrap.GetSmIconIndex(it.Name));
                }
            }
            catch
            {
                // ignoring
            }

            dirsLv.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            dirsLv.EndUpdate();

            // These rows are added after EndUpdate, below the drives. Their texts must match the
            // strings ChangeDirectory compares against.
            dirsLv.Items.Add("Desktop", SFIWrap.GetSmIconIndex(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop)));
            dirsLv.Items.Add("My Documents", SFIWrap.GetSmIconIndex(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal)));
            dirsLv.Items.Add("My Pictures", SFIWrap.GetSmIconIndex(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures)));
        }

        /// <summary>
        /// Goes up one level: "C:\Pics\2020" gives "C:\Pics". At a drive root GetParent returns
        /// null and the browser moves to the drive list.
        /// </summary>
        private void ChangeToParentDir()
        {
            gRecurseIntoSubFolders = false;
            DirectoryInfo parent = Directory.GetParent(gCWD);

            if (parent != null)
                ChangeCWD(parent.FullName, true);
            else
            {
                GotoMyComputer();
                // ChangeCWD with "" pushes the drive root onto the back stack; its PopulateViews
                // finds "" missing and runs GotoMyComputer again, setting the label to "My
                // Computer".
                ChangeCWD("", true);
                // Runs after ChangeCWD, so the label ends up empty rather than showing "My
                // Computer".
                LookInLabel.Text = "";
            }
        }

        /// <summary>
        /// Adds the current selection to the multi-selection list, taking it from the list view or
        /// the thumbnail group depending on gThumbViewMode.
        /// </summary>
        private void AddToMultiSelectedItemsCmd()
        {
            this.Cursor = Cursors.WaitCursor;
            if (!gThumbViewMode)
                GetSelectedItemsFromListView();
            else
                GetSelecteItemsFromThumbGroup();
            this.Cursor = Cursors.Default;
        }
        #endregion file navigation code

        #region form driver functions
        /// <summary>
        /// Copies the file-list selection into FileNameTBx. In Save mode a multiple selection is
        /// ignored so the typed name survives; in Open mode an empty selection clears the box.
        /// </summary>
        private void UpdateSelection()
        {
            ListView.SelectedIndexCollection selected = filesLv.SelectedIndices;

            if ((gFilerMode == FilerMode.Save) && (selected.Count > 1)) return;

            if ((selected.Count == 0) && (gFilerMode == FilerMode.Open))
            {
                FileNameTBx.Text = "";
                return;
            }

            int i = 0;
            StringBuilder listedFiles = new StringBuilder("");
            // The first pass adds the name of the last selected index, and a second pass adds the
            // marker and stops. With rows 2 and 5 selected the box reads row 5's name followed by
            // "...(multiple files)... ".
            foreach (object u in selected)
            {
                int j = (int)u;
                i++;
                if (i == 1)
                    listedFiles.Append(filesLv.Items[selected[selected.Count - 1]].Text);
                else
                {
                    listedFiles.Append("...(multiple files)... ");
                    break;
                }
            }

            // A single selection in Save mode, with the extension combo enabled, is split between
            // name box and combo; every other case writes the text as built.
            if ((i == 1) && (gFilerMode == FilerMode.Save) && (extensionCombo.Enabled))
                this.SetFileNameTextAndExtension(listedFiles.ToString());
            else
                this.FileNameTBx.Text = listedFiles.ToString();
        }

        /// <summary>
        /// Sizes the thumbnail panel and filesLv to fill Panel2 below filesToolStrip. Only visible
        /// controls are touched, so a view switched on later needs another call.
        /// </summary>
        private void ArrangePanel2()
        {
            // Note pos/size of top level form not affected, handles resizing of left panel and forms within Panel2"
            if (gUserMovingForm) return;

            if ((thumbPanel != null) && thumbPanel.Visible)
            {
                thumbPanel.Size = new Size(this.DirFilesSpliter.Panel2.Width, this.DirFilesSpliter.Panel2.Height - this.filesToolStrip.Height);
                thumbPanel.ThumbGroupSize = new Size(this.DirFilesSpliter.Panel2.Width, this.DirFilesSpliter.Panel2.Height - this.filesToolStrip.Height);
            }
            if (filesLv.Visible)
            {
                // DirFilesSpliter sits at (0, 0) after ArrangeFNavForm, so this places the list
                // just under the toolstrip.
                filesLv.Location = new Point(0, this.DirFilesSpliter.Top + filesToolStrip.Height);
                filesLv.Width = this.DirFilesSpliter.Panel2.Width;
                filesLv.Height = this.DirFilesSpliter.Panel2.Height - (filesToolStrip.Height + 1);
            }
        }

        private void DirFilesSpliter_Panel2_Resize(object sender, EventArgs e)
        {
            // Note pos/size of top level form not affected, handles resizing of left panel and forms within Panel2"
            if (gUserMovingForm) return;

            ArrangePanel2();
        }

        /// <summary>
        /// Lays out the whole form from ClientSize. Example: client height 600 and menu height 24
        /// give BasePanelContainer a height of 600 - (110 + 24) = 466, to the right of
        /// QuickBtnPanel.
        /// </summary>
        private void ArrangeFNavForm()
        {
            if (gUserMovingForm) return;

            int menuHeight = this.FSNavMenu.Height;

            // Configure Panel1c
            BasePanelContainer.Location = new Point(this.QuickBtnPanel.Width, this.LookInLabel.Height + 6 + menuHeight);
            BasePanelContainer.Height = this.ClientSize.Height - (50 + 60 + menuHeight);
            BasePanelContainer.Width = this.ClientSize.Width - this.QuickBtnPanel.Width;

            LookInLabel.Location = new Point(this.QuickBtnPanel.Width + 1, menuHeight);
            LookInLabel.Width = this.BasePanelContainer.Width - 1;

            // Configure Panel1c sub panels
            DirFilesSpliter.Location = new Point(0, 0);
            DirFilesSpliter.Width = this.BasePanelContainer.Width;
            DirFilesSpliter.Height = this.BasePanelContainer.Height;

            // The folder panel and the favourites panel each get half the splitter height and the
            // second starts where the first ends: with 466 both are 233 high and favsPanel.Top is
            // 233.
            dirsPanel.Height = (int)(this.DirFilesSpliter.Height / 2.0);
            dirsPanel.Top = this.DirFilesSpliter.Top;
            favsPanel.Top = (int)(this.DirFilesSpliter.Height / 2.0);

            favsPanel.Height = (int)(this.DirFilesSpliter.Height / 2.0);

            // multiFuncLv starts one pixel below its toolstrip and fills the rest of favsPanel.
            multiFuncLv.Location = new Point(0, multiFuncToolStrip.Height + 1);
            multiFuncLv.Height = favsPanel.Height - multiFuncToolStrip.Height - 1;
            multiFuncLv.Width = favsPanel.Width;

            // Panel1 size and layout
            this.QuickBtnPanel.Location = new Point(0, menuHeight);
            this.QuickBtnPanel.Height = this.ClientSize.Height - (statusStrip1.Height + menuHeight);

            // Panel2 objects/size
            ArrangePanel2();
        }

        /// <summary>
        /// Records whether the window is maximised or normal (a minimised state is not recorded),
        /// then lays the form out unless a drag is in progress.
        /// </summary>
        private void Form1_Resize(object sender, EventArgs e)
        {
            // Auto-scaling in InitializeComponent resizes the form before the preferences are
            // handed in (Mono's default font differs from the designer's); there is nothing to
            // record or lay out yet.
            if (gFilerPrefsStatic == null) return;
            if (this.WindowState == FormWindowState.Maximized)
                gFilerPrefsStatic.gFormWindowStatePref = FormWindowState.Maximized;
            else if (this.WindowState == FormWindowState.Normal)
                gFilerPrefsStatic.gFormWindowStatePref = FormWindowState.Normal;

            if (gUserMovingForm) return;

            ArrangeFNavForm();
        }

        /// <summary>
        /// Set for the length of a drag so the Resize events it raises skip layout; ResizeEnd
        /// clears the flag and lays out once.
        /// </summary>
        private void FileSystemNavigator_ResizeBegin(object sender, EventArgs e)
        {
            gUserMovingForm = true;
        }

        private void FileSystemNavigator_ResizeEnd(object sender, EventArgs e)
        {
            gUserMovingForm = false;
            // Size and position are saved as defaults after every drag, which in Windows Forms
            // covers moving the window as well as resizing it.
            gFilerPrefsStatic.gDefaultWindowSize = this.Size;
            gFilerPrefsStatic.gDefaultWindowPos = this.Location;

            ArrangeFNavForm();
        }

        /// <summary>
        /// Fills gSelectedFiles with the Tag path of each selected row. In thumbnail view with
        /// nothing selected, gSelectedFiles keeps its previous value.
        /// </summary>
        private void OnOpenCmd()
        {
            if (!gThumbViewMode)
            {
                int i = 0;
                gSelectedFiles = new string[filesLv.SelectedIndices.Count];
                foreach (int n in filesLv.SelectedIndices)
                    gSelectedFiles[i++] = filesLv.Items[n].Tag.ToString();
            }
            else if (thumbPanel.SelectedItemsCount > 0)
                gSelectedFiles = thumbPanel.SelectedFiles;
        }

        /// <summary>
        /// Panel2 is laid out once more when the form first appears.
        /// </summary>
        private void FileSystemNavigator_Shown(object sender, EventArgs e)
        {
            ArrangePanel2();
        }
        #endregion form driver functions

        #region copy files and dirs support functions
        // Obtain list of new dir names
        private string[] GetNewDirNums(string Path)
        {
            // Fills MAXDIRNUMS slots with names that do not yet exist in Path, trying "New
            // Folder", then "New Folder (1)", "New Folder (2)" and so on. If "New Folder" and "New
            // Folder (1)" exist, the list starts "New Folder (2)", "New Folder (3)". Inside this
            // method Path is the string parameter, not System.IO.Path.
            string[] newNames = new string[MAXDIRNUMS];

            StringBuilder sb = new StringBuilder(Path);
            StringBuilder sb1 = new StringBuilder("New Folder");
            sb.Append(@"\");
            sb.Append(sb1.ToString());
            int q = 0;
            try
            {
                int i = 1;
                while (q < MAXDIRNUMS)
                {
                    if (!Directory.Exists(sb.ToString()))
                        newNames[q++] = sb1.ToString();

                    sb1 = new StringBuilder("New Folder (");
                    sb1.Append((i).ToString() + ")");
                    sb = new StringBuilder(Path);
                    sb.Append(@"\");
                    sb.Append(sb1.ToString());
                    i++;
                }
            }
            catch
            {
                // intentionally returns what is in newNames...
            }

            if (newNames.Length == 0)
                throw new Exception("Could not parse current directory entries, reason unknown...");

            // gNewDirCounter is reset together with the new list so it counts from the first free
            // name.
            gNewDirCounter = 0;
            return newNames;
        }
        #endregion copy files and dirs support

        #region delete files and folders
        /// <summary>Returns the paths of the selected files, taken from the thumb view or the file list</summary>
        private string[] GetSelectedFileList()
        {
            // With nothing selected the caller gets a one-element array holding "", not an empty
            // array.
            string[] ret = new string[1] { "" };
            // A thumbnail selection takes priority; the file list is used only when the thumbnail
            // view is off or has nothing selected.
            if ((gThumbViewMode) && (thumbPanel != null) && (thumbPanel.SelectedItemsCount > 0))
            {
                string[] fileArray = thumbPanel.SelectedFiles;
                ret = fileArray;
            }
            else if ((filesLv != null) && (filesLv.SelectedItems.Count > 0))
            {
                int i = filesLv.SelectedItems.Count;
                string[] selectedFiles = new string[i];

                ListView.SelectedIndexCollection indices = filesLv.SelectedIndices;
                i = 0;
                foreach (int n in indices)
                {
                    selectedFiles[i++] = filesLv.Items[n].Tag.ToString();
                }
                ret = selectedFiles;
            }
            return ret;
        }

        /// <summary>
        /// Sends each file to the recycle bin and removes its row once the file is gone. In
        /// thumbnail mode gIdx holds the selected indices, and each removal shifts later rows up by
        /// one, so loopIter (removals so far) is subtracted: with 2 and 5 selected, removing 2
        /// moves item 5 to index 4. In list mode the first selected row is removed each time, so
        /// fileList must follow selection order.
        /// </summary>
        protected void DeleteFiles(string[] fileList, bool inThumbMode, ListView sourceLV, MyLibrary.ThumbGroup sourceTG)
        {
            int loopIter = 0;
            int loopIter1 = 0;
            int okDeleted = 0;
            VBExtendedIO io = new VBExtendedIO();
            ListView.SelectedIndexCollection indices = sourceLV.SelectedIndices;

            int[] gIdx = new int[1] { -1 };

            if (inThumbMode)
                gIdx = sourceTG.GetSelectedIndices();

            foreach (string s in fileList)
            {
                try
                {
                    io.DeleteFileToRecycleBin(s);
                    // A row is removed only when the file no longer exists after the delete call.
                    if (!File.Exists(s))
                    {
                        if (inThumbMode)
                        {
                            sourceTG.RemoveItem(gIdx[loopIter1] - loopIter);
                            sourceLV.Items.RemoveAt(gIdx[loopIter1] - loopIter++);
                        }
                        else
                        {
                            sourceLV.Items.RemoveAt((sourceLV.SelectedIndices)[0]);
                        }
                    }
                    okDeleted++;
                    loopIter1++;
                }
                catch (UnauthorizedAccessException)
                {
                    // Choosing Cancel stops all remaining deletions; OK moves on to the next file.
                    DialogResult result = MessageBox.Show("Error, cannot delete from specified location, perhaps the drive is Read Only?\n"
                        + "Press Abort to cancel further attempts to delete files from this path, OK to continue trying to delete other files specified (if any)...",
                        "Error, Authorization to delete refused...", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                    if (result == DialogResult.Cancel) break;
                }
                catch (PathTooLongException)
                {
                    // A path that is too long is reported and the loop continues without asking.
                    MessageBox.Show("Error, cannot delete from specified location, the path name is reported as too long...",
                        "Error, System cannot delete file...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                catch (DirectoryNotFoundException)
                {
                    DialogResult result = MessageBox.Show("Error, the directory containing the file to delete cannot be found...(it may be deleted)...\n"
                        + "Press OK to continue trying to delete other files specified (if any)..",
                        "Error, Directory containing file to delete is not found...", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                    if (result == DialogResult.Cancel) break;
                }
                catch
                {
                    DialogResult result = MessageBox.Show("Error, cannot delete from specified location, but no specific reason reported...\n"
                        + "The file may be in use by another application, or locked by the system...\n"
                        + "Press Abort to cancel further attempts to delete files from this path, OK to continue trying to delete other files...",
                        "Error deleting file", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                    if (result == DialogResult.Cancel) break;
                }
            }
        }

        #endregion delete files and folders

        #region multi selections support
        /// <summary>Serialize member array of selected items, if used in multi mode</summary>
        private void PackMultiFuncLvItems()
        {
            // Keeps the multi-selection rows in gSelectedItemStorage so SetupMultiMode can put
            // them back when MultiSelect mode is shown again.
            if (gMultiViewMode == TMultiViewMode.MultiSelect)
            {
                gSelectedItemStorage = new ListViewItem[multiFuncLv.Items.Count];

                int i = 0;
                foreach (ListViewItem lvi in multiFuncLv.Items)
                    gSelectedItemStorage[i++] = lvi;
            }
        }

        /// <summary>Populate multiFuncLv with list of selected items, if used in multi mode</summary>
        private void SetupMultiMode()
        {
            // MRUD mode shows a single directory column with the move, remove, copy and view
            // buttons disabled, and fills it from the navigation history. Nothing is listed when
            // the first history slot is null; later null or empty slots are skipped.
            if (gMultiViewMode == TMultiViewMode.MRUD)
            {
                multiFuncLv.Columns[1].Text = "";
                multiFuncLv.Columns[2].Text = "";
                multiFuncLv.Columns[0].Text = "Directory name";
                multiFuncLv.Columns[0].Width = this.multiFuncLv.Width;
                multiMoveBtn.Enabled = false;
                multiRemoveBtn.Enabled = false;
                multiCopyBtn.Enabled = false;
                multiFnLvChgViewBtn.Enabled = false;

                if (gFilerPrefs.gNavigationHistory.History[0] != null)
                {
                    SFIWrap.SetListViewIconList(this.multiFuncLv);
                    for (int i = 0; i < gFilerPrefs.gNavigationHistory.History.Length; i++)
                    {
                        if (gFilerPrefs.gNavigationHistory.History[i] != null)
                        {
                            ListViewItem lvi = new ListViewItem();
                            if (gFilerPrefs.gNavigationHistory.History[i].CompareTo("") != 0)
                            {
                                lvi.Text = gFilerPrefs.gNavigationHistory.History[i];
                                this.multiFuncLv.Items.Add(lvi);
                                try
                                {
                                    // A failed icon lookup leaves the row without an icon instead
                                    // of stopping the list.
                                    multiFuncLv.Items[multiFuncLv.Items.Count - 1].ImageIndex = SFIWrap.GetSmIconIndex(lvi.Text);
                                }
                                catch { }
                            }
                        }
                    }
                }
            }
            else if (gMultiViewMode == TMultiViewMode.MultiSelect)
            {
                // MultiSelect mode shows name, size and date columns, enables the buttons, and
                // re-adds any rows held in gSelectedItemStorage.
                multiFuncLv.Font = new Font("Tahoma", 8.25f, FontStyle.Regular);
                multiFuncLv.Columns[1].Text = "Size";
                multiFuncLv.Columns[2].Text = "Last modified";
                multiFuncLv.Columns[0].Text = "File name";
                multiFuncLv.Columns[0].Width = 133;

                multiMoveBtn.Enabled = true;
                multiRemoveBtn.Enabled = true;
                multiCopyBtn.Enabled = true;
                multiFnLvChgViewBtn.Enabled = true;

                AddToMultiSelectionsBtn.Enabled = true;
                SelectSelectionMnuItem.Enabled = true;
                multiFuncLv.MultiSelect = true;

                if (gSelectedItemStorage != null)
                {
                    for (int i = 0; i < gSelectedItemStorage.Length; i++)
                        multiFuncLv.Items.Add(gSelectedItemStorage[i]);
                }
            }
        }

        /// <summary>Method to insert/format path info into the multiFuncLv list view control...</summary>
        private void UpdateMultiFnHistory()
        {
            // Newest folder first; once the list passes 60 rows, the one at index 60, the oldest,
            // is removed, so each call adds one row and drops at most one.
            if (gMultiViewMode != TMultiViewMode.MRUD) return;

            multiFuncLv.Items.Insert(0, new ListViewItem(gCWD));
            try
            {
                this.multiFuncLv.Items[0].ImageIndex = SFIWrap.GetSmIconIndex(gCWD);
            }
            catch { }
            if (multiFuncLv.Items.Count > 60)
                multiFuncLv.Items.RemoveAt(60);
        }

        #endregion multi selections support

        #region miscellaneous event handlers
        /// <summary>
        /// Column 0 takes the full width in MRUD mode and two thirds otherwise: a 300-pixel list
        /// gives 198. Both resize handlers use the same rule.
        /// </summary>
        private void DirFilesSpliter_Panel1_Resize(object sender, EventArgs e)
        {
            if (multiFuncLv.Visible) multiFuncLv.Width = DirFilesSpliter.Panel1.Width;

            if ((gMultiViewMode == TMultiViewMode.MRUD) && (multiFuncLv.Columns.Count > 0))
                multiFuncLv.Columns[0].Width = multiFuncLv.Width;
            else
            {
                if (multiFuncLv.Columns.Count > 0)
                    multiFuncLv.Columns[0].Width = (int)((multiFuncLv.Width * 0.66));
            }
            
        }

        private void multiFuncLv_Resize(object sender, EventArgs e)
        {
            if ((gMultiViewMode == TMultiViewMode.MRUD) && (multiFuncLv.Columns.Count > 0))
                multiFuncLv.Columns[0].Width = multiFuncLv.Width;
            else
            {
                if (multiFuncLv.Columns.Count > 0)
                    multiFuncLv.Columns[0].Width = (int)((multiFuncLv.Width * 0.66));
            }
            
        }
        #endregion miscellaneous event handlers

        #region public properties

        public bool RecurseFileListAvailable
        {
            // True only after a recursive file list has been built; ChangeCWD sets it back to
            // false on every move.
            get { return gRecursiveFileListAvailable; }
        }// bool RecurseFileListAvailable

        /// <summary>
        /// Returns the Tag path of every filesLv row when a recursive list is available, otherwise
        /// an empty array. Unless the filter is ALL_FILES, only entries that DetermineFileType
        /// reports as Bmp, Jpg, Png or Tif are kept; null entries and every other type are dropped.
        /// </summary>
        public string[] RecursiveFileList
        {
            get
            {
                string[] fileList = new string[0];
                if (gRecursiveFileListAvailable)
                {
                    fileList = new string[filesLv.Items.Count];

                    int i = 0;
                    foreach (ListViewItem lvi in filesLv.Items)
                        fileList[i++] = lvi.Tag.ToString();
                }

                if (this.gFilerPrefsStatic.gDefaultFileFilterIndex != FilterIndices.ALL_FILES)
                {
                    List<string> goodEntries = new List<string>();

                    foreach (string s in fileList)
                        if (s != null)
                        {
                            string fileExt = System.IO.Path.GetExtension(s);
                            MyLibrary.Utility.ImageFileType fileType = MyLibrary.Utility.DetermineFileType(fileExt);
                            switch (fileType)
                            {
                                case MyLibrary.Utility.ImageFileType.Bmp:
                                case MyLibrary.Utility.ImageFileType.Jpg:
                                case MyLibrary.Utility.ImageFileType.Png:
                                case MyLibrary.Utility.ImageFileType.Tif:
                                    goodEntries.Add(s);
                                    break;
                                default:
                                    break;
                            }
                        }
                    // The kept paths are copied back into an array in their original order.
                    fileList = new string[goodEntries.Count];


                    int i = 0;
                    foreach (string s in goodEntries)
                        fileList[i++] = s;
                }

                return fileList;
            }
        }// string[] RecursiveFileList

        /// <summary>
        /// In thumbnail mode this returns the value last given to the setter; in list mode it reads
        /// the first selected index, which throws when nothing is selected. The setter only affects
        /// thumbnail-mode reads.
        /// </summary>
        public int SelectedItemIndex
        {
            get
            {
                if (gThumbViewMode) return gSelectedItemIndex;
                return filesLv.SelectedIndices[0];
            }
            set { gSelectedItemIndex = value; }
        }// int SelectedItemIndex

        #endregion public properties

        #region file name and extension handling...
        /// <summary>
        /// The first click selects all the text, and the flag stops later clicks from selecting it
        /// again.
        /// </summary>
        private void FileNameTBx_Click(object sender, EventArgs e)
        {
            if (!this.gFilenameTBxTextIsNowSelected)
            {
                FileNameTBx.Select(0, FileNameTBx.Text.Length);
                gFilenameTBxTextIsNowSelected = true;
            }
        }

        /// <summary>Performs a split of the input argument into file name and extension of the file name,
        /// expects a case where three is only one file in the selected items collection, and the list view
        /// is in MultiSelection = false mode, and the system is in Save Mode.  Public properties FileName and Extension
        /// still return the separated-out file and extension data, but the method may be called prior to OK'ing
        /// the current dialog...</summary>
        public void SetFileNameTextAndExtension(string fNameFullOrWithoutPath)
        {
            // Example: "C:\Pics\beach.jpg" puts "beach" in the text box and "jpg" in the combo. If
            // any step throws, the text box is cleared and the combo gets back the text it had on
            // entry.
            string tempName = "";
            string tempExt = "";
            string cur = extensionCombo.Text;

            try
            {
                tempName = System.IO.Path.GetFileName(fNameFullOrWithoutPath);
                tempExt = System.IO.Path.GetExtension(fNameFullOrWithoutPath);
                tempName = tempName.Replace(tempExt, "");
                FileNameTBx.Text = tempName;

                tempExt = tempExt.Replace(".", "");
                extensionCombo.Text = tempExt;
            }
            catch
            {
                this.FileNameTBx.Text = "";
                this.extensionCombo.Text = cur;
            }
        }

        #endregion file name and extension handling

        #region Quick Buttons specific functions
        /// <summary>
        /// Copies the look of the first item in QuickBtnToolStrip whose type name contains
        /// "ToolStripButton" into a QuickButtonProperties. With no such item, a new button set to
        /// 76 by 76 with image and text supplies the values.
        /// </summary>
        public QuickButtonProperties UserQuickButtonTemplate
        {
            get
            {
                QuickButtonProperties qbp = new QuickButtonProperties();

                ToolStripButton lErnie = null;

                Type WidgetType;
                foreach (ToolStripItem it in this.QuickBtnToolStrip.Items)
                {
                    WidgetType = it.GetType();
                    if (WidgetType.ToString().Contains("ToolStripButton"))
                    {
                        lErnie = (ToolStripButton)it;
                        break;
                    }
                }

                if (lErnie == null)
                {
                    lErnie = new ToolStripButton();

                    lErnie.BackColor = QuickBtnToolStrip.BackColor;
                    lErnie.Size = new Size(76, 76);
                    lErnie.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    lErnie.ImageScaling = ToolStripItemImageScaling.None;
                    lErnie.TextAlign = ContentAlignment.BottomCenter;
                    lErnie.ImageAlign = ContentAlignment.MiddleCenter;
                }

                qbp.BackColor = lErnie.BackColor;
                qbp.btnSize = lErnie.Size;
                qbp.dispStyle = lErnie.DisplayStyle;
                qbp.imgAlign = lErnie.ImageAlign;
                // In the fallback case TextImageRelation and AutoSize keep the ToolStripButton
                // defaults, since they are not set above.
                qbp.tImgRelation = lErnie.TextImageRelation;
                qbp.txtAlign = lErnie.TextAlign;
                qbp.scaling = lErnie.ImageScaling;
                qbp.autoSize = lErnie.AutoSize;
                return qbp;
            }
        }// set/get user quick button template

        /// <summary>
        /// Flips between large and small quick-folder icons, keeping the two menu checks opposite
        /// and the saved preference in step, then redraws the buttons.
        /// </summary>
        private void QuickFolderBtnIconSizeToggleCmd()
        {
            if (this.LargeQuickFolderBtnIconsMnu.Checked)
            {
                this.LargeQuickFolderBtnIconsMnu.Checked = false;
                this.SmallQuickFolderBtnIconsMnu.Checked = true;
                gFilerPrefsStatic.gBigQuickButtonIcons = false;

                gUserQuickFolderButtons.UseBigIcons = false;
            }
            else
            {
                this.LargeQuickFolderBtnIconsMnu.Checked = true;
                this.SmallQuickFolderBtnIconsMnu.Checked = false;
                gFilerPrefsStatic.gBigQuickButtonIcons = true;

                gUserQuickFolderButtons.UseBigIcons = true;
            }

            this.RefreshQuickFolderIcons();
        }
        #endregion
    }
}
