/*
 * Loads image files into viewer controls on the main form, either on pages of a tab control or in
 * one viewer docked into the work area, and lets the user step through a folder's images or run a
 * slide show. Files chosen in a file navigator dialog are loaded one by one into the selected tab,
 * while each new tab gets a fresh viewer whose ImageTabPageInfo is kept in the page's Tag. The
 * shared field gTabControlState (EmptyState, MultiTabMode or SingleWindowMode) decides which path
 * each method takes, and gImgWndUnAttached holds the viewer shown outside the tabs in
 * single-window mode. Folder stepping shares gDirListing and gFileNavigationCursor:
 * InitNavigationFileList fills them from the navigator, SynchDirectoryListWithViewerImage rebuilds
 * or realigns them to the shown file, and NavigateCmd moves the cursor. ImageWindow_OnImageClosed
 * clears undo stacks, closes empty tabs and returns the form to EmptyState when nothing is left.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MyLibrary;
using ImgWindow;

namespace PhotoProjectApp
{
    public partial class Form1 : Form
    {
        //-----------------------------------------------------------------------------//
        // This function is called to open a new image... usually it will be the 1st 
        // image we open... 
        //-----------------------------------------------------------------------------//
        public void OpenNewImageInNewTab(Bitmap img, string fName)
        {
            // Stays null in single-window mode, which is why the status bar update further down
            // reads gImgWndUnAttached instead of this variable.
            imgWnd viewer = null;
            //-------------------------------------//
            // add new image...for the moment, 
            // always add as tab page...
            //-------------------------------------//

            //-----------------------------------------//
            // make sure something happens if more than
            // one image... ie there is only viewer
            //-----------------------------------------//
            if (gTabControlState != TabControlState.SingleWindowMode)
            {
                // In EmptyState and MultiTabMode the image gets its own new tab page with its own
                // viewer.
                ClearTabPage tPage = new ClearTabPage();

                // The info is built from the page count before the Add, which is the index the new
                // page will get; with two pages already open it receives 2.
                ImageTabPageInfo tabInfo = new ImageTabPageInfo(tabControl1.TabPages.Count);
                // The viewer is stored in the tab info below, so later code reaches it through the
                // page Tag and not through the page's control list.
                viewer = GetAndSetImgWndControl();

                // make sure control is seen...
                if (gTabControlState == TabControlState.EmptyState)
                {
                    // The tab control is hidden when the last tab is closed, so it has to be made
                    // visible again before the first page appears.
                    tabControl1.Visible = true;
                }

                tabInfo.imgwnd = viewer;

                // Other methods find image tabs by checking that the Tag's type name contains
                // "ImageTabPageInfo" and then cast it to reach the viewer, so every image page
                // needs this Tag.
                tPage.Tag = tabInfo;
                // TabIndex and Name also come from the count before the Add, so the first page is
                // "tabPage0", the second "tabPage1", and so on.
                tPage.TabIndex = tabControl1.TabPages.Count;
                tPage.Name = "tabPage" + tabControl1.TabPages.Count.ToString();
                // Only the file name without its folder is shown on the tab; an empty fName leaves
                // the tab text empty.
                tPage.Text = Path.GetFileName(fName);
                // The page is sized to the tab control's client area before it is added, so the
                // docked viewer starts at the visible size.
                tPage.Size = tabControl1.ClientSize;
                tabControl1.TabPages.Add(tPage);
                // make sure tab page showing is newest!
                tabControl1.SelectedIndex = tabControl1.TabPages.Count - 1;

                // The viewer is added only after the page is in the control and selected, then
                // docked to fill the page.
                tPage.Controls.Add(viewer);
                viewer.Dock = DockStyle.Fill;

                // gTabPageCount is raised here and in AddImageInNewHiddenTab each time a page is
                // created.
                gTabPageCount++;
                tabControl1.Refresh();
                tabControl1.Enabled = true;
                // Whether the form started empty or already had tabs, it is now in multi-tab mode.
                gTabControlState = TabControlState.MultiTabMode;
                // Processes pending window messages so the new page and viewer can lay out and
                // paint before the image is handed over.
                Application.DoEvents();
                // An empty name means the bitmap has no file behind it, so the overload without a
                // name is used.
                if (fName.CompareTo("") != 0)
                {
                    viewer.AddImage(img, fName);
                }
                else
                {
                    viewer.AddImage(img);
                }
                viewer.Refresh();
                // While the opacity panel is open its spinner tracks layer 0 of the shown image; a
                // NumericUpDown throws if the value lies outside its Minimum and Maximum.
                if (gOpacityConfigOpen == true)
                {
                    float val = viewer.GetLayerOpacity(0);

                    opacityUD.Value = (decimal)val;
                }
            }
            else
            {
                // TabPages are being used to switch b/t 2 image windows...
                // uses ::gImgWndUnAttached ...
                AddImageInNewHiddenTab(img, fName);
            }

            // The state is read again after the branch because only the tab path assigns viewer.
            if (gTabControlState == TabControlState.SingleWindowMode)
            {
                UpdateStatusBarInfo(gImgWndUnAttached);
            }
            else
            {
                UpdateStatusBarInfo(viewer);
            }

            // The file goes into the recently opened list and the recent-files menu is rebuilt
            // from it.
            gUserPrefs.gMROpenedFiles.AddItem(fName, true);
            RecentFilesMenuItems_DoUpdate();

            // A freshly opened image has no edit history, so both undo and redo start disabled.
            undoBtn.Enabled = false;
            redoBtn.Enabled = false;

            EnableImageCmds();
        }

        //------------------------------------------------------------//
        // To facilitate adding a new image from the context menu...
        //------------------------------------------------------------//
        public void ImageWndContextMenu_AddFileClicked()
        {
            // The context menu and the "Open File(s)" menu share the same open flow.
            AddImageCmd();
        }

        //------------------------------------------------------//
        // Called when File Navigator "Open File(s)" clicked
        //------------------------------------------------------//
        private void AddImageMnu_Click(object sender, EventArgs e)
        {
            // Same open flow as the context menu command.
            AddImageCmd();
        }

        // a navigator in open mode with the user's quick buttons and preferences
        private FileSystemNavigator NewOpenNavigator()
        {
            // Each call builds a new navigator set to Open mode.
            FileSystemNavigator fs = new FileSystemNavigator();
            fs.SetFilerMode = FilerMode.Open;
            // The quick folder buttons come from the user's saved button info, drawn with the big
            // or small icon setting from the static filer preferences.
            fs.gUserQuickFolderButtons.SetButtonCollection(gUserPrefs.gCustomBtnInfo,
                                    fs.UserQuickButtonTemplate,
                                    gUserPrefsStatic.gFilerPrefsStatic.gBigQuickButtonIcons);

            // Both preference objects are handed to the navigator; AddImageCmd copies them back
            // after the dialog closes so changes made inside it are kept.
            fs.FilerPrefsStatic = gUserPrefsStatic.gFilerPrefsStatic;
            fs.FilerPreferences = gUserPrefs.gFilerPrefs;

            // File Filter for only recognized file types...
            InitNavigationFileList(fs);
            // The caller owns the returned navigator and must dispose it.
            return fs;
        }

        /// <summary>
        /// Shows the navigator modally, loads every selected file into the current tab or single
        /// viewer, reports progress per file, stores the navigator's preferences in both the OK and
        /// the cancel case, and disposes the navigator.
        /// </summary>
        private void AddImageCmd()
        {
            FileSystemNavigator fs = NewOpenNavigator();
            fs.TopMost = false;
            fs.MasterForm = this;
            fs.HowHandleShutDown = FileSystemNavigator.FormClosingBehavior.RestoreMasterFormOpacity;
            // The main form is made fully transparent and dropped from the taskbar while the
            // navigator is up; the navigator is set to restore the master form's opacity when it
            // closes.
            Opacity = 0;
            ShowInTaskbar = false;
            // ShowDialog blocks until the navigator closes, so everything below sees its final
            // selection.
            DialogResult r = fs.ShowDialog();
            if (r == DialogResult.OK)
            {
                // The selection is kept in the form field gOpenFileList, which
                // ReplaceActiveImageWindowImage_Click also writes.
                gOpenFileList = fs.SelectedFiles;
                if (gOpenFileList.Length > 0)
                {
                    // Only the first entry is checked for null; the list is expected to hold full
                    // file paths.
                    if (gOpenFileList[0] != null)
                    {
                        // Should have at least one entry...should be a fully
                        // specified file pathname...

                        int inLength = gOpenFileList.Length;
                        // progress is the share of files loaded so far, from 0 to 1; testProg
                        // counts them as a double so the division below is not integer division.
                        double progress = 0;
                        double testProg = 0;

                        // Undo and redo are switched off once before the loop, as each loaded file
                        // replaces what the user was editing.
                        redoBtn.Enabled = false;
                        undoBtn.Enabled = false;
                        foreach (string gOpenFile in gOpenFileList)
                        {
                            // Load image into bitmap memory, redraw, perform any actions dictated
                            // by program state user preferences... 
                            // note: internally handles stuff if there are no images opened...
                            AddImageInSameTab(gOpenFile);

                            // With four files, after the third testProg is 3, progress is 0.75,
                            // the bar shows 75 and the label "75%".
                            testProg += 1;
                            progress = testProg / (double)inLength;
                            // Maximum is set to 100 on every pass so that Value, given in percent,
                            // always fits; NavigateCmd writes Value in percent as well.
                            progressBarMainForm.Maximum = 100;
                            progressBarMainForm.Value = (int)(100 * progress);
                            SS_PercentProg.Text = (100 * progress).ToString() + "%";

                            gUserPrefs.gMROpenedFiles.AddItem(gOpenFile, true);
                            RecentFilesMenuItems_DoUpdate();

                            // The status bar and tab label are refreshed after each file so they
                            // describe the image just loaded.
                            UpdateStatusBarInfo(ActiveImageWindow());
                            UpdateTabPageLabel(gOpenFile);
                        }
                    }
                }
                // Add filter preferences saving here...
                gUserPrefs.gFilerPrefs = fs.FilerPreferences;
                // The preferences are copied back even if no file loaded, so filter or sort
                // changes made in the navigator persist.
                gUserPrefsStatic.gFilerPrefsStatic = fs.FilerPrefsStatic;

                // After a successful open the folder list used by NavigateCmd is taken from the
                // navigator, or cleared if it offers none.
                InitNavigationFileList(fs);
            }
            else
            {
                // Add filter preferences saving here...
                gUserPrefs.gFilerPrefs = fs.FilerPreferences;
                // On cancel the preferences are still kept, but the folder list is left as it was.
                gUserPrefsStatic.gFilerPrefsStatic = fs.FilerPrefsStatic;
            }

            // The navigator was created here and is not kept, so it is disposed on both paths.
            fs.Dispose();
        }
        /// <summary>
        /// Loads a file into the viewer of the selected tab in MultiTabMode, or into
        /// gImgWndUnAttached in SingleWindowMode; in EmptyState, or with no tabs, neither branch
        /// runs and nothing is loaded.
        /// </summary>
        public void AddImageInSameTab(string fName)
        {
            ImageTabPageInfo tp = null;
            if (gTabControlState == TabControlState.MultiTabMode &&
                tabControl1.TabCount != 0)
            {
                // same Tab page...
                TabPage cur = tabControl1.TabPages[tabControl1.SelectedIndex];

                // A page without a Tag, or with a Tag of another type, is skipped and the file is
                // not loaded.
                if (cur.Tag != null)
                {
                    Type t = cur.Tag.GetType();
                    // The match is on the type name text, so any type whose name contains
                    // "ImageTabPageInfo" passes and is then cast.
                    if (t.ToString().Contains(
                                            "ImageTabPageInfo"))
                    {
                        tp = (ImageTabPageInfo)cur.Tag;
                        // handle same tage replacement...
                        Bitmap tb = null;
                        try
                        {
                            // If the file cannot be read, for example when it is deleted, corrupt
                            // or on an unreachable share, the method returns without loading
                            // anything and without a message.
                            tb = (Bitmap)System.Drawing.Image.FromFile(MyLibrary.Utility.PlatformPath(fName));
                        }
                        catch
                        {
                            // Obviously file might be corrupt, be on a server 
                            // that went down, been deleted.
                            return;
                        }
                        // Image.FromFile keeps the file locked until the image is disposed, so a
                        // copy is given to the viewer and the loaded original is disposed,
                        // releasing the file.
                        Bitmap img = Utility.MakeBitmapCopy(tb);
                        tp.imgwnd.AddImage(img, fName);
                        tb.Dispose();

                        // Two full collections around WaitForPendingFinalizers let the released
                        // bitmap and anything finalized with it be reclaimed at once instead of at
                        // the next natural collection.
                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();
                        System.GC.Collect();

                        if (gOpacityConfigOpen == true)
                        {
                            float val = ActiveImageWindow().GetLayerOpacity(0);

                            opacityUD.Value = (decimal)val;
                        }
                    }
                }
            }
            else  if (gTabControlState == TabControlState.SingleWindowMode &&
                     gImgWndUnAttached != null)
            {
                // Unlike the tab branch this load has no try block, so an unreadable file throws
                // to the caller.
                Bitmap tb = (Bitmap)System.Drawing.Image.FromFile(MyLibrary.Utility.PlatformPath(fName));
                Bitmap img = Utility.MakeBitmapCopy(tb);
                // The image is added without a name and the full path is set on the viewer
                // afterwards.
                gImgWndUnAttached.AddImage(img);
                gImgWndUnAttached.FileNameFull = fName;
                tb.Dispose();
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();

                if (gOpacityConfigOpen == true)
                {
                    float val = gImgWndUnAttached.GetLayerOpacity(0);

                    opacityUD.Value = (decimal)val;
                }
            }
        }

        /// <summary>
        /// Loads the file, hands a copy to the bitmap overload and disposes the loaded original so
        /// the file is not left locked; a load failure throws to the caller.
        /// </summary>
        public void AddImageInNewHiddenTab(string fName)
        {
            Bitmap btemp = (Bitmap)System.Drawing.Image.FromFile(MyLibrary.Utility.PlatformPath(fName));
            Bitmap b = Utility.MakeBitmapCopy(btemp);
            btemp.Dispose();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            AddImageInNewHiddenTab(b, fName);
        }

        /// <summary>
        /// Builds a new tab page and viewer as in OpenNewImageInNewTab, then moves that viewer out
        /// of its page into the work area panel and hides the tab control, so one viewer is shown
        /// on its own while its page stays in the tab list. Any viewer already in the work space is
        /// first put back onto the selected tab page.
        /// </summary>
        public void AddImageInNewHiddenTab(Bitmap img, string fName)
        {
            // same Tab page...
            bool isOpenImageWindow = false;

            // Only in single-window mode can a viewer already be sitting in the work space.
            if (gTabControlState == TabControlState.SingleWindowMode)
            {
                // Any control in the work space whose type name contains "imgWnd" counts as a
                // visible viewer.
                foreach (Control w in gWorkSpace.Controls)
                {
                    Type t = w.GetType();
                    if (t.ToString().Contains(
                                            "imgWnd"))
                    {
                        isOpenImageWindow = true;
                        break;
                    }
                }

                if (isOpenImageWindow)
                {
                    // The selected page is cast directly to ClearTabPage, so a selected page of
                    // another type would throw here.
                    ClearTabPage cur = (ClearTabPage)gTabControl.TabPages[gTabControl.SelectedIndex];

                    if (cur.Tag != null)
                    {
                        ImageTabPageInfo curInfo = (ImageTabPageInfo)cur.Tag;
                    }

                    // now that we've got what we need for this current image...
                    gWorkSpace.Controls.Remove(gImgWndUnAttached);
                    // Dock is cleared before the viewer changes parent and set to Fill again after
                    // it is added, so it is sized to the new parent.
                    gImgWndUnAttached.Dock = DockStyle.None;
                    gImgWndUnAttached.Parent = cur;
                    cur.Controls.Add(gImgWndUnAttached);
                    gImgWndUnAttached.Dock = DockStyle.Fill;
                    
                }
            }

            ImageTabPageInfo tp;
            ClearTabPage tPage = new ClearTabPage();


            // The info index here is always 0, unlike OpenNewImageInNewTab, which uses the page
            // count.
            tp = new ImageTabPageInfo(0);
            // The new viewer is first placed on its own page so the tab and its Tag exist before
            // the viewer is moved out.
            imgWnd viewer = GetAndSetImgWndControl();
            tp.imgwnd = viewer;

            tPage.Tag = tp;
            tPage.TabIndex = tabControl1.TabPages.Count;
            tPage.Name = "tabPage" + tabControl1.TabPages.Count.ToString();
            tPage.Text = Path.GetFileName(fName);
            tPage.Size = tabControl1.ClientSize;
            tabControl1.TabPages.Add(tPage);
            // make sure tab page showing is newest!
            tabControl1.SelectedIndex = tabControl1.TabPages.Count - 1;
            tPage.Controls.Add(viewer);
            viewer.Dock = DockStyle.Fill;
            gTabPageCount++;

            // As in OpenNewImageInNewTab, an empty name selects the overload without a file name.
            if (fName.CompareTo("") != 0)
            {
                viewer.AddImage(img, fName);
            }
            else
            {
                viewer.AddImage(img);
            }

            if (gOpacityConfigOpen == true)
            {
                float val = viewer.GetLayerOpacity(0);

                opacityUD.Value = (decimal)val;
            }

            //-------------------------------------------------------------//
            // Now we need to do some GUI stuff that will make this 'seem'
            // different than it actually is...
            //-------------------------------------------------------------//
            // We want to remove the opened image from this new image window
            // and show it in the image window on the other control that we
            // are not using for the moment...
            gImgWndUnAttached = viewer;
            // The viewer leaves the page but the page's info still refers to it, so code that
            // finds a viewer through the selected tab's Tag reaches this detached viewer.
            tPage.Controls.Remove(tp.imgwnd);
            gImgWndUnAttached.Dock = DockStyle.None;
            // The viewer is reparented to the work area panel with Dock cleared first and Fill set
            // once it is added.
            gImgWndUnAttached.Parent = workAreaPanel;
            gImgWndUnAttached.Visible = true;
            workAreaPanel.Controls.Add(gImgWndUnAttached);
            gImgWndUnAttached.Dock = DockStyle.Fill;
            // The tab control is hidden but gTabControlState is not changed here; callers reach
            // this method in single-window mode.
            tabControl1.Hide();

            // Status bar, recent-files list and undo/redo buttons are updated here as
            // OpenNewImageInNewTab does for its own path.
            UpdateStatusBarInfo(gImgWndUnAttached);
            gUserPrefs.gMROpenedFiles.AddItem(fName, true);
            RecentFilesMenuItems_DoUpdate();

            undoBtn.Enabled = false;
            redoBtn.Enabled = false;
            // Forces the form to lay out again after the tab control disappeared and the work area
            // gained a docked viewer.
            PerformLayout();
        }

        /// <summary>
        /// Asks for one file in the navigator and replaces the top image of the active viewer with
        /// it, keeping the current tab layout.
        /// </summary>
        private void ReplaceActiveImageWindowImage_Click(object sender, EventArgs e)
        {
            // do something...
            if (ActiveImageWindow() == null)
            {
                return;
            }

            // The command does nothing in EmptyState, even if a viewer was found.
            if (gTabControlState == TabControlState.EmptyState)
            {
                // Either enabling the commands, or prevent this command in the
                // first place should have prevented this approach...
                return;
            }

            // Start the File Navigator to get file...
            FileSystemNavigator fs = new FileSystemNavigator();
            // This navigator is set up like NewOpenNavigator except that the folder list is not
            // initialised from it and its preferences are not copied back.
            fs.SetFilerMode = FilerMode.Open;
            fs.gUserQuickFolderButtons.SetButtonCollection(gUserPrefs.gCustomBtnInfo,
                                    fs.UserQuickButtonTemplate,
                                    gUserPrefsStatic.gFilerPrefsStatic.gBigQuickButtonIcons);

            fs.FilerPrefsStatic = gUserPrefsStatic.gFilerPrefsStatic;
            fs.FilerPreferences = gUserPrefs.gFilerPrefs;

            fs.TopMost = false;
            fs.MasterForm = this;
            fs.HowHandleShutDown = FileSystemNavigator.FormClosingBehavior.RestoreMasterFormOpacity;
            // The main form is hidden while the dialog is open; the navigator is set to restore
            // the form's opacity when it closes.
            Opacity = 0;
            ShowInTaskbar = false;
            DialogResult r = fs.ShowDialog();
            // Only Cancel stops here; any other dialog result continues to read the selection.
            if (r == DialogResult.Cancel)
            {
                return;
            }

            // An empty selection ends the command without changes.
            gOpenFileList = fs.SelectedFiles;
            if (gOpenFileList.Length == 0)
            {
                return;
            }

            // Only the first selected file is used, even when several were picked.
            ReplaceImage(gOpenFileList[0]);
            gUserPrefs.gMROpenedFiles.AddItem(gOpenFileList[0], true);
            RecentFilesMenuItems_DoUpdate();
        }

        /// <summary>
        /// Opens the navigator in file-management mode as a modeless window over a hidden main
        /// form.
        /// </summary>
        private void ManageFilesMenuCmd_Clicked(object sender, EventArgs e)
        {
            // When PrintingClass.CheckPrintRegistration returns true for "Run Filer", the
            // navigator is not opened.
            if (PrintingClass.CheckPrintRegistration("Run Filer"))
            {
                return;
            }

            FileSystemNavigator fs = new FileSystemNavigator();
            fs.SetFilerMode = FilerMode.ManageFiles;
            fs.gUserQuickFolderButtons.SetButtonCollection(gUserPrefs.gCustomBtnInfo,
                                    fs.UserQuickButtonTemplate,
                                    gUserPrefsStatic.gFilerPrefsStatic.gBigQuickButtonIcons);

            fs.FilerPrefsStatic = gUserPrefsStatic.gFilerPrefsStatic;
            fs.FilerPreferences = gUserPrefs.gFilerPrefs;

            fs.TopMost = false;
            fs.MasterForm = this;
            fs.HowHandleShutDown = FileSystemNavigator.FormClosingBehavior.RestoreMasterFormOpacity;
            Opacity = 0;
            ShowInTaskbar = false;
            // Show returns at once, so the preference copy below runs while the navigator is still
            // open and takes the objects as they are at that moment.
            fs.Show();

            // Add filter preferences saving here...
            gUserPrefs.gFilerPrefs = fs.FilerPreferences;
            gUserPrefsStatic.gFilerPrefsStatic = fs.FilerPrefsStatic;

        }

        //------------------------------------------------------------//
        // To replace an image without changing end user tab setup.
        // Also sets title bar info...
        //------------------------------------------------------------//
        private void ReplaceImage(string fName)
        {
            // Replaces the top image of the active viewer with the given file, first offering to
            // save unsaved changes, then updates status bar, tab label, opacity spinner, undo/redo
            // buttons and recent files.
            DialogResult res;

            ImgWindow.imgWnd actImgWnd = ActiveImageWindow();

            if (actImgWnd == null)
            {
                return;
            }

            // A null or empty name, a missing file, no active viewer or an empty viewer each end
            // the method with nothing changed.
            if (string.IsNullOrEmpty(fName))
            {
                return;
            }
            // Any exception from the existence check is ignored and the method goes on to load the
            // file.
            try
            {
                if (!File.Exists(fName))
                {
                    return;
                }
            }
            catch
            {
            }

            if (actImgWnd.ImageCount == 0)
            {
                // no active image to replace
                return;
            }

            // Both edited images and images never saved to a file count as unsaved; Yes saves then
            // replaces, No replaces without saving, Cancel stops.
            if (actImgWnd.IsModified || actImgWnd.IsTopImageNewFile)
            {
                // give a warning...
                res = MessageBox.Show("Current image has unsaved changes, do you want to save it?",
                                      "Unsaved changes",
                                      MessageBoxButtons.YesNoCancel,
                                      MessageBoxIcon.Question);
                if (res == DialogResult.Yes)
                {
                    SaveFileCmd();
                }
                else if (res == DialogResult.Cancel)
                {
                    return;
                }
            }

            Bitmap ib;
            // The file is loaded without a try block, so an unreadable file throws to the caller.
            Bitmap imgHold = (Bitmap)System.Drawing.Image.FromFile(MyLibrary.Utility.PlatformPath(fName));
            ib = Utility.MakeBitmapCopy(imgHold);
            Guid key = actImgWnd.Identifier;
            // The copy replaces the active image and the loaded original is disposed just after,
            // releasing the file lock.
            actImgWnd.ReplaceActiveImage(ib, true, fName);
            imgHold.Dispose();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            // The viewer's full path is set before the status bar and tab label are refreshed so
            // both show the new file.
            actImgWnd.FileNameFull = fName;
            UpdateStatusBarInfo(actImgWnd);
            UpdateTabPageLabel(actImgWnd.FileNameFull);

            if (gOpacityConfigOpen == true)
            {
                float val = actImgWnd.GetLayerOpacity(0);

                opacityUD.Value = (decimal)val;
            }

            // The replaced image starts with no edit history, so undo and redo are switched off.
            undoBtn.Enabled = false;
            redoBtn.Enabled = false;
            gUserPrefs.gMROpenedFiles.AddItem(fName, true);
            RecentFilesMenuItems_DoUpdate();
        }

        //------------------------------------------------------------------//
        // Close single tab (called from itself and when close button
        // (little x) clicked...
        //------------------------------------------------------------------//
        private void TabPageClose_DBLCLICK(object sender, EventArgs e)
        {
            // A user preference can switch off closing by double click, in which case nothing
            // happens.
            if (gUserPrefsStatic.gTabDoubleClickCloseDisabled == true)
            {
                return;
            }

            imgWnd selectedTab = ActiveImageWindow();

            if (selectedTab == null)
            {
                return;
            }


            // The image count is read once before the loop and CloseActiveImage is called that
            // many times, so every image in the viewer is closed.
            int i = selectedTab.ImageCount;

            if (i == 0)
            {
                return;
            }

            // close one at a time
            for (int j = 0; j < i; j++)
            {
                selectedTab.CloseActiveImage();
            }
        }

        //-------------------------------------------------------------//
        // Handle the callback when a viewer object gets disposed...
        //-------------------------------------------------------------//
        public void ImageWindow_OnImageClosed(imgWnd iControl,
                                        ImageCloseState imagesStatus,
                                        string newTopFileName,
                                        string oldTopFileName,
                                        Guid newTopIdentifier,
                                        Guid oldImageKey,
                                        int imageCount,
                                        bool topImageIsUnsavedImage)
        {
            // ensure any associated stacks are cleared...
            gUndoRedoStacks.ClearStacks(oldImageKey);

            // Only an empty viewer causes its tab page to be closed; closing one of several images
            // keeps the tab.
            if (imagesStatus == ImageCloseState.ControlIsEmpty)
            {
                // Close the tab page that holds this image window...
                for (var tabIndex = 0; tabIndex < gTabControl.TabPages.Count; tabIndex++)
                {
                    // Pages are searched by viewer reference because the tab that owns iControl
                    // need not be the selected one.
                    TabPage tPage = gTabControl.TabPages[tabIndex];

                    if (tPage != null)
                    {
                        // don't know if any tabs are Not ImageWindows...
                        if (tPage.Tag.GetType().ToString().Contains(
                                                "ImageTabPageInfo"))
                        {
                            // A page matches when its info refers to the same viewer object that
                            // raised the event.
                            ImageTabPageInfo tabInfo = (ImageTabPageInfo)tPage.Tag;

                            if (tabInfo.imgwnd == iControl)
                            {
                                // CloseTab changes the page collection, so the loop stops right
                                // after it.
                                CloseTab(tPage);
                                break;
                            }
                        }
                    }
                }
            }


            //--------------------------------------------------------//
            // Handle unattached single window image viewer object...
            //--------------------------------------------------------//
            if (gTabControlState == TabControlState.SingleWindowMode &&
                                          imagesStatus == ImageCloseState.ControlIsEmpty)
            {
                // remove viewer from the control...
                gWorkSpace.Controls.Remove(gImgWndUnAttached);

                // Get rid of it...
                gImgWndUnAttached.Dispose();
                // The field is cleared after disposing so later code sees that no detached viewer
                // exists.
                gImgWndUnAttached = null;

                // If tabs remain, the tab view is shown again through ToggleTabsVisibleCmd;
                // otherwise image commands are disabled and the form becomes empty.
                if (gTabControl.TabCount != 0)
                {
                    ToggleTabsVisibleCmd();
                }
                else
                {
                    DisableImageCmds();
                    gTabControlState = TabControlState.EmptyState;
                }
            }
            else if (gTabControlState == TabControlState.MultiTabMode &&
                    gTabControl.TabPages.Count == 0)
            {
                // Once the last tab is gone, any detached viewer left over is disposed as well.
                if (gImgWndUnAttached != null)
                {
                    gImgWndUnAttached.Dispose();
                    gImgWndUnAttached = null;
                }

                // With no tabs left the tab control is hidden and the form returns to EmptyState,
                // which OpenNewImageInNewTab later undoes.
                gTabControl.Hide();
                gTabControlState = TabControlState.EmptyState;
                DisableImageCmds();
            }

            // Undo and redo buttons follow the stacks kept under the selected viewer's Identifier,
            // so they match the image now shown.
            if (gTabControl.TabPages.Count > 0)
            {
                TabPage curPage = gTabControl.TabPages[gTabControl.SelectedIndex];
                // The selected page's Tag is cast without a type check, so every remaining page is
                // expected to carry an ImageTabPageInfo.
                ImageTabPageInfo tInfo = (ImageTabPageInfo)curPage.Tag;
                var i = tInfo.imgwnd;
                if (gUndoRedoStacks.UndoStackEmpty(i.Identifier))
                {
                    undoBtn.Enabled = false;
                }
                else
                {
                    undoBtn.Enabled = true;
                }

                if (gUndoRedoStacks.RedoStackEmpty(i.Identifier))
                {
                    redoBtn.Enabled = false;
                }
                else
                {
                    redoBtn.Enabled = true;
                }

                // Status bar, tab label and opacity spinner are refreshed for the viewer now in
                // front.
                UpdateStatusBarInfo(i);
                UpdateTabPageLabel(i.FileNameFull);
                if (gOpacityConfigOpen == true)
                {
                    float val = i.GetLayerOpacity(0);

                    opacityUD.Value = (decimal)val;
                }
            }
            else
            {
                // last image was closed in tab pages
                // update progress bar...
                SetStatusBarInfoBlank();
            }

            // Two full collections around waiting for finalizers reclaim the closed images'
            // bitmaps promptly.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        //-----------------------------------------------------------------//
        // fix tabIndex for remaining tabs after one disposed... 
        // delete gImgWndUnAttached if last image viewer...
        //-----------------------------------------------------------------//
        private void CloseTab(TabPage tp)
        {
            // Closes every remaining image in the page's viewer, disposes the viewer, removes the
            // page and keeps a valid tab selected; pages without an ImageTabPageInfo Tag are left
            // alone.
            if (tp.Tag != null && tp.Tag.GetType().ToString().Contains(
                                "ImageTabPageInfo"))
            {
                ImageTabPageInfo tabInfo = (ImageTabPageInfo)tp.Tag;
                imgWnd w = tabInfo.imgwnd;
                while (w.ImageCount > 0)
                {
                    // The Identifier is read before each close so the undo and redo stacks of the
                    // image being closed are the ones cleared.
                    Guid key = w.Identifier;
                    w.CloseActiveImage();
                    undoBtn.Enabled = false;
                    redoBtn.Enabled = false;
                    gUndoRedoStacks.ClearStacks(key);
                }
                // After its images are closed the viewer is disposed; the page is removed from the
                // tab control below.
                w.Dispose();
                GC.Collect();
                GC.Collect();

                // The selected index is saved before removal and pulled back into range
                // afterwards; with three tabs and index 2 selected, removing one leaves two tabs
                // and the index drops to 1.
                int curIndex = tabControl1.SelectedIndex;
                gTabControl.TabPages.Remove(tp);
                if (tabControl1.TabCount > 0)
                {
                    while (curIndex > tabControl1.TabCount - 1)
                    {
                        curIndex--;
                    }

                    tabControl1.SelectedIndex = curIndex;
                }
            }
        }

        /// <summary>
        /// Copies the navigator's recursive file list and selected index into gDirListing and
        /// gFileNavigationCursor when one is offered and not empty; an offered but empty list
        /// leaves both fields as they were, and no list at all clears them.
        /// </summary>
        private void InitNavigationFileList(FileSystemNavigator fsNav)
        {
            if (fsNav.RecurseFileListAvailable)
            {
                string[] t = fsNav.RecursiveFileList;
                if (t.Length != 0)
                {
                    // Eliminate possiblilty of empty file list..
                    // It could have happened if a settings change
                    // caused the directory to be filtered...
                    gDirListing = fsNav.RecursiveFileList;
                    // The cursor takes the navigator's selected item, which lets NavigateCmd step
                    // from the file the user picked.
                    gFileNavigationCursor = fsNav.SelectedItemIndex;
                }
            }
            else
            {
                // Without a list from the navigator, NavigateCmd will rebuild one from the shown
                // image's folder through SynchDirectoryListWithViewerImage.
                gDirListing = null;

                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();

                gFileNavigationCursor = 0;
            }
        }

        //-----------------------------------------------------------//
        // Find which file/image to next navigate to...               *
        // F8 Next file                                               *
        // F7 Prev file (default value for whichWay)                  *
        //                                                            *
        // OR                                                         *
        //                                                            *
        // If SlideShow started...skip to next image...               *
        // set whichWay to false, to page toward the                  *
        // front of the array...                                      *
        //-----------------------------------------------------------//
        public void NavigateCmd(DirectoryNavigationDir whichWay)
        {
            // During a slide show the show itself moves forward or back, and the folder list below
            // is not used.
            if (gSlideShowStarted)
            {
                if (whichWay == DirectoryNavigationDir.forward)
                {
                    gSShow.AdvanceToNextImage(true);        // Move forward
                }
                else
                {
                    gSShow.BackToLastImage();               // Move backward
                }
                return;
            }

            // Outside a slide show there must be an active viewer whose top image came from a
            // file, since the folder is found from that file.
            ImgWindow.imgWnd curViewer = ActiveImageWindow();

            if (curViewer == null)
            {
                return;
            }

            if (curViewer.IsTopImageNewFile)
            {
                return;
            }

            // Step 1. Get current image filename...
            string fName = GetCurrentImageFileName();

            // Next, try to set present position in directory
            // list - fail, put at beginning of list...
            bool isInList = false;
            int dirListCursor;
            // Fast path using the cached list; it only commits a new cursor when it had to skip
            // entries marked "DELETED FILE", and otherwise falls through to the resync path below.
            if (gDirListing != null)
            {
                // A cursor past the end of the list skips the fast path and goes straight to the
                // resync.
                if (gFileNavigationCursor < gDirListing.Length)
                {
                    dirListCursor = gFileNavigationCursor;
                    if (whichWay == DirectoryNavigationDir.forward)
                    {
                        // The step wraps at both ends: with 5 entries, forward from 4 gives 5,
                        // which becomes 0, and backward from 0 gives -1, which becomes 4.
                        dirListCursor++;
                    }
                    else
                    {
                        dirListCursor--;
                    }

                    // SET array bounds edge cases
                    if (dirListCursor >= gDirListing.Length)
                    {
                        dirListCursor = 0;
                    }
                    else if (dirListCursor < 0)
                    {
                        dirListCursor = gDirListing.Length - 1;
                    }

                    // JUST Skip over "marked" deleted files, since we don't close, 
                    // then refresh the tab list...
                    if (gDirListing[dirListCursor].CompareTo("DELETED FILE") == 0)
                    {
                        // The starting cursor is kept so the search knows when it has gone all the
                        // way round the list.
                        int oldPosition = gFileNavigationCursor;
                        bool looped = false;

                        // We've encountered a deleted image file...keep looking...
                        // Find first entry in the list that is not a deleted file...
                        for (int i = 0; i < gDirListing.Length; i++)
                        {
                            if (whichWay == DirectoryNavigationDir.forward)
                            {
                                // Each pass steps once more in the chosen direction, wrapping as
                                // above.
                                dirListCursor++;
                            }
                            else
                            {
                                dirListCursor--;
                            }
                            // SET array bounds edge cases
                            if (dirListCursor >= gDirListing.Length)
                            {
                                dirListCursor = 0;
                            }
                            else if (dirListCursor < 0)
                            {
                                dirListCursor = gDirListing.Length - 1;
                            }

                            // Back at the start means every other entry is marked deleted; with
                            // [a, DELETED, DELETED] and cursor 0 going forward, steps 1 and 2 are
                            // deleted, the next wraps to 0 and the command stops.
                            if (dirListCursor == oldPosition)
                            {
                                // We have indeed made a complete circuit, and 
                                // all the other images are "DELETED FILES"... 
                                looped = true;
                                break;
                            }

                            if (gDirListing[dirListCursor].CompareTo("DELETED FILE") != 0)
                            {
                                // The first entry that is not marked deleted becomes the new
                                // cursor and the resync step is skipped.
                                gFileNavigationCursor = dirListCursor;
                                isInList = true;
                                break;
                            }
                        }

                        if (looped == true)
                        {
                            return;
                        }
                    }
                }
            }

            if (!isInList)
            {
                // run this function to see if we can
                // set initial gFileNavigationCursor position
                if (!SynchDirectoryListWithViewerImage())
                {
                    // If the list cannot be built or matched to the shown image, navigation stops
                    // without changing the image.
                    return;
                }

                // The cursor, now on the shown image, moves one step with the same wrapping; if
                // the image was not found in a rebuilt list the cursor was set to 0, so forward
                // goes to index 1.
                int maxFileListIndex = gDirListing.Length;
                if (whichWay == DirectoryNavigationDir.forward)
                {
                    gFileNavigationCursor++;
                    if (gFileNavigationCursor >= maxFileListIndex)
                    {
                        gFileNavigationCursor = 0;
                    }
                }
                else
                {
                    gFileNavigationCursor--;
                    if (gFileNavigationCursor < 0)
                    {
                        gFileNavigationCursor = gDirListing.Length - 1;
                    }
                }
            }

            // If the target file no longer exists the list is dropped, so the next call rebuilds
            // it from disk.
            if (File.Exists(gDirListing[gFileNavigationCursor]))
            {
                Utility.DetermineFileType(Path.GetExtension(gDirListing[gFileNavigationCursor]));

                Bitmap img;
                // The file is loaded without a try block, so a file that exists but cannot be
                // decoded throws to the caller.
                Bitmap tb = (Bitmap)System.Drawing.Image.FromFile(MyLibrary.Utility.PlatformPath(gDirListing[gFileNavigationCursor]));
                img = Utility.MakeBitmapCopy(tb);

                imgWnd viewer = ActiveImageWindow();

                if (gSlideShowStarted)
                {
                    if (gSlideShowTransitionsOn)
                    {
                        // Slide shows with transitions use a fade of nine frames, switching the
                        // viewer into its fade display mode before replacing the image.
                        curViewer.FadeEffectTransitionFrames = 9;
                        viewer.AddMode(imgWnd.SubViewMode.SingleDispFadeEffect);
                        viewer.ReplaceActiveImageWithTransitionEffect(
                                                                   img,
                                                                   true,
                                                                   gDirListing[gFileNavigationCursor]);
                    }
                    else
                    {
                        // Without transitions, a slide show with recall features on switches the
                        // viewer to single display before replacing.
                        if (gUseRecallFeatures)
                        {
                            viewer.AddMode(imgWnd.SubViewMode.SingleDisplay);
                        }

                        viewer.ReplaceActiveImage(img,
                                                  true,
                                                  gDirListing[gFileNavigationCursor]);
                    }
                }
                else
                {
                    // Outside a slide show the fade is used only when recall features are off, the
                    // viewer's default mode is the fade mode and the user preference allows
                    // transitions; otherwise the image is swapped directly.
                    if (!gUseRecallFeatures &&
                        viewer.DefaultSubViewMode == imgWnd.SubViewMode.SingleDispFadeEffect &&
                        gUserPrefsStatic.useTransitionEffectsBetweenImages)
                    {
                        curViewer.AddMode(imgWnd.SubViewMode.SingleDispFadeEffect);
                        curViewer.FadeEffectTransitionFrames = 9;
                        viewer.ReplaceActiveImageWithTransitionEffect(
                                                                   img,
                                                                   true,
                                                                   gDirListing[gFileNavigationCursor]);
                    }
                    else
                    {
                        viewer.ReplaceActiveImage(img,
                                                  true,
                                                  gDirListing[gFileNavigationCursor]);
                    }
                }

                if (gOpacityConfigOpen == true)
                {
                    float val = curViewer.GetLayerOpacity(0);

                    opacityUD.Value = (decimal)val;
                }

                // The loaded original is disposed only after the copy has been handed to the
                // viewer, releasing the file.
                tb.Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();

                // Progress is cursor over list length: cursor 3 in 8 files gives 0.375, the bar 37
                // and "Folder 37.50% navigated" with the "N" format; the last file shows less than
                // 100.
                double progress = (double)gFileNavigationCursor / (double)gDirListing.Length;
                // Value is in percent and relies on Maximum being 100, as AddImageCmd sets it; a
                // value above Maximum throws.
                progressBarMainForm.Value = (int)(progress * 100);
                if (gSlideShowStarted == true)
                {
                    SS_PercentProg.Text = "Show " + (progress * 100).ToString("N") + "% done";
                }
                else
                {
                    SS_PercentProg.Text = "Folder " + (progress * 100).ToString("N") + "% navigated";
                }

                // The tab label and undo/redo buttons are updated for the newly shown file, which
                // starts without edit history.
                UpdateTabPageLabel(viewer.FileNameFull);
                undoBtn.Enabled = false;
                redoBtn.Enabled = false;
            }
            else
            {
                // The missing file's list and cursor are reset so the following navigation
                // rebuilds them.
                gDirListing = null;
                gFileNavigationCursor = 0;

                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
        }

        /// <summary>
        /// Makes gFileNavigationCursor point at the shown image inside gDirListing, rebuilding the
        /// list from the image's folder when needed; returns true once the cursor is set, and false
        /// when there is no file-backed image or the folder cannot be listed.
        /// </summary>
        private bool SynchDirectoryListWithViewerImage()
        {
            bool result = false;

            ImgWindow.imgWnd viewer = ActiveImageWindow();

            if (viewer == null)
            {
                return result;
            }

            if (viewer.ImageCount == 0)
            {
                return result;
            }

            if (viewer.IsTopImageNewFile)
            {
                return result;
            }

            // The shown image's path is compared with list entries using String.CompareTo, which
            // is culture-sensitive and case-sensitive.
            string currentFile = GetCurrentImageFileName();

            //Given an existing gDirListing, see if image is contained,
            // returning file navigation cursor set to that postion.
            if (gDirListing != null)
            {
                // If the cursor already sits on the current file the search is skipped; if that
                // file has since been removed its entry is marked "DELETED FILE", which
                // NavigateCmd skips, and the method still returns true.
                bool foundItem = false;

                // First try to see if currently selected item is in the list 
                // (i.e should be.)
                if (gFileNavigationCursor >= 0 &&
                    gFileNavigationCursor < gDirListing.Length &&
                    gDirListing[gFileNavigationCursor].CompareTo(currentFile)
                    == 0)
                {
                    if (!File.Exists(currentFile))
                    {
                        gDirListing[gFileNavigationCursor] = "DELETED FILE";
                    }
                    return true;
                }
                else
                {
                    // Get to this point because of filter change, or other
                    // approach to get the file.
                    int i = 0;

                    // Otherwise the whole list is searched, for example after a filter change or a
                    // file opened some other way.
                    foreach (string fName in gDirListing)
                    {
                        if (fName.CompareTo(currentFile) == 0)
                        {
                            foundItem = true;
                            break;
                        }
                        i++;
                    }

                    // A file missing from the list suggests the list describes another folder, so
                    // it is dropped and rebuilt below.
                    if (!foundItem)
                    {
                        // Clear out stale gDirListing array,
                        // cause probably another directory
                        gDirListing = null;

                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        GC.Collect();
                    }
                    else
                    {
                        gFileNavigationCursor = i;
                        return true;
                    }
                }
            }

            // No Directory listing exists, so we need to
            // recreate it...
            if (gDirListing == null)
            {
                // Just get name for generating list
                string folder = "";
                try
                {
                    // A path that Path.GetDirectoryName rejects ends the method with false.
                    folder = Path.GetDirectoryName(currentFile);
                }
                catch
                {
                    return result;
                }

                // The folder is listed with the all-supported-images filter and sorted by the
                // user's default column and order, so navigation follows the order the user set
                // for the file view.
                MyLibrary.FileSystemListSorter filer = new MyLibrary.FileSystemListSorter(folder, false, FilterIndices.ALL_SUPPORTED_IMAGES);
                // Case is ignored in the sorter's compares, though the search below uses
                // CompareTo.
                filer.UseCaseSensitiveCompare = false;
                filer.SortList(gUserPrefsStatic.gFilerPrefsStatic.defaultFileColumnToSort,
                                         gUserPrefsStatic.gFilerPrefsStatic.defaultFileSortingOrder);
                gDirListing = filer.FileListing;


                // A null or empty listing returns false and leaves gDirListing as the sorter
                // returned it.
                if (gDirListing == null)
                {
                    return result;
                }

                if (gDirListing.Length == 0)
                {
                    return result;
                }

                // Finally, find first spot when reading through the list
                // where this image is...
                if (gDirListing[0].CompareTo(currentFile) == 0)
                {
                    // The first entry is checked directly before the full search.
                    gFileNavigationCursor = 0;
                    return true;
                }
                else
                {
                    // Search for this image in the listing
                    int i = 0;
                    bool foundItem = false;
                    foreach (string fName in gDirListing)
                    {
                        if (fName.CompareTo(currentFile) == 0)
                        {
                            foundItem = true;
                            break;
                        }
                        i++;
                    }

                    // If the image is still not in the fresh list the cursor is put at 0 and the
                    // method reports success, so navigation starts from the top of the folder.
                    if (!foundItem)
                    {
                        gFileNavigationCursor = 0;
                        return true;
                    }
                    else
                    {
                        gFileNavigationCursor = i;
                        return true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the slide show options from the panel into fields and preferences, prepares the
        /// UI, creates a SlideShow on the active viewer, attaches it to the selected tab, builds
        /// its file list and starts it; the steps run in that order.
        /// </summary>
        private void startSlideShowBtn_Click(object sender, EventArgs e)
        {
            ImgWindow.imgWnd curViewer = ActiveImageWindow();

            if (curViewer == null)
            {
                return;
            }

            if (curViewer.ImageCount == 0)
            {
                return;
            }

            if (runSlideShowFullScreenChk.Checked)
            {
                // The full-screen and fade choices are kept in fields that SetUIForSlideShow and
                // NavigateCmd read.
                gRunSlideShowFullScreen = true;
            }
            else
            {
                gRunSlideShowFullScreen = false;
            }

            if (UseFadeChk.Checked)
            {
                gSlideShowTransitionsOn = true;
            }
            else
            {
                gSlideShowTransitionsOn = false;
            }

            // The options are written to the static preferences as well as to the show object
            // below.
            gUserPrefsStatic.slideShowSecsPerImage = (float)secsPerImageUD.Value;
            gUserPrefsStatic.randomizeSlideShow = randomizeFilesChk.Checked;
            gUserPrefsStatic.recurseSubFoldersInSlideShow = IncludeSubDirsChk.Checked;
            gUserPrefsStatic.transitionEffectsInSlideShow = UseFadeChk.Checked;

            // SetUIForSlideShow sets gSlideShowStarted before gSShow is created here.
            SetUIForSlideShow(curViewer);
            gSShow = new SlideShow(curViewer);
            AddShowToActiveTab();

            gSShow.SecsEachImage = (double)secsPerImageUD.Value;
            gSShow.IncludeSubFolders = IncludeSubDirsChk.Checked;
            gSShow.RandomizeFiles = randomizeFilesChk.Checked;
            gSShow.ColumnForSorting = gUserPrefsStatic.gFilerPrefsStatic.defaultFileColumnToSort;
            gSShow.SortDirection = gUserPrefsStatic.gFilerPrefsStatic.defaultFileSortingOrder;
            gSShow.TransitEffectsOn = gUserPrefsStatic.transitionEffectsInSlideShow;
            gSShow.ImageRecallFeaturesEnabled = gUseRecallFeatures;

            string folder = "";
            // A folder picked by the user wins; otherwise the show uses the folder of the active
            // viewer's file.
            if (gUserPickedNewSlideShowFolder)
            {

                if (gStartSlideShowFolder.CompareTo("") == 0 ||
                    gStartSlideShowFolder == null)
                {
                    // something wrong with gStartSlideShowFolder
                    gStartSlideShowFolder = "";
                }
                // An empty start folder is passed to the show as an empty path.
                folder = gStartSlideShowFolder;
            }
            else
            {
                folder = Path.GetDirectoryName(curViewer.FileNameFull);
            }

            gSShow.PathToImages = folder;
            // The show builds its own file list from the folder, its sub-folder option and its
            // sort and random settings.
            gSShow.CreateFileList();

            // The show's list replaces the folder list that NavigateCmd uses.
            gDirListing = gSShow.FileList;

            HideSlideShowConfig();
            // The configuration panel is hidden and the fold-out menu collapsed before the show
            // starts.
            StartupFoldout.ToggleFoldup(0);
            gSShow.StartSlideShow();
        }

        private void SetUIForSlideShow(imgWnd activeControl)
        {
            // In full-screen mode the form leaves windowed mode only when its border is still
            // present, tabs are hidden in multi-tab mode and the viewer's scroll bars are turned
            // off.
            if (gRunSlideShowFullScreen)
            {
                // run in Full screen mode
                if (FormBorderStyle != System.Windows.Forms.FormBorderStyle.None)
                {
                    // only do this while NOT already in full screen mode...
                    ToggleFullScrCmd();
                }

                if (gTabControlState == TabControlState.MultiTabMode)
                {
                    ToggleTabsVisibleCmd();
                }

                if (activeControl.ScrollBarsVisible)
                {
                    activeControl.ScrollBarsVisible = false;
                }
            }

            // The viewer's default display mode is kept in gOriginalMode before it is replaced by
            // the fade mode.
            gOriginalMode = activeControl.DefaultSubViewMode;
            // turn on, otherwise no points...
            activeControl.AddMode(imgWnd.SubViewMode.SingleDispFadeEffect);
            activeControl.DefaultSubViewMode = imgWnd.SubViewMode.SingleDispFadeEffect;

            // Menu item 6 of group 0 in the fold-out menu becomes the stop command, shown in bold
            // maroon, and item 5 is disabled while the show runs.
            DesignerLabel ssItem = StartupFoldout.GetMenuItem(0, 6);
            ssItem.Text = "Stop Slide Show";
            ssItem.Font = new Font("Trebuchet MS", 9.25f, FontStyle.Bold);
            ssItem.TextColor = Color.Maroon;
            // Pending messages are processed so the relabelled menu item is redrawn before the
            // show begins.
            Application.DoEvents();

            gSlideShowStarted = true;

            DesignerLabel configItem = StartupFoldout.GetMenuItem(0, 5);
            configItem.Enabled = false;

        }
        /// <summary>
        /// Stores the current slide show in the info of the selected tab, so that page's
        /// ImageTabPageInfo carries a reference to it; nothing is stored when there are no tabs or
        /// the selected page has no image info.
        /// </summary>
        private void AddShowToActiveTab()
        {
            if (gTabControl != null &&
                gTabControl.TabPages.Count > 0)
            {
                TabPage cur = gTabControl.TabPages[gTabControl.SelectedIndex];

                if (cur.Tag != null)
                {
                    Type t = cur.Tag.GetType();
                    if (t.ToString().Contains(
                                             "ImageTabPageInfo"))
                    {
                        ImageTabPageInfo tp = (ImageTabPageInfo)cur.Tag;

                        tp.gSlideShow = gSShow;
                    }
                }
            }

        }
    }
}
