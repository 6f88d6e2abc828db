namespace PhotoProjectApp
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using fenbeVio;       // Preferences Saving & Restoring
    using MediaControl;
    using MyLibrary;

    /// <summary>
    /// Home of the Application that demonstrates Image Filtering
    /// </summary>
    public partial class Form1 : Form
    {

        #region "Slide Show"

        /// <summary>
        /// Handle request to run a slide show of images
        /// </summary>
        private void SlideShowAutoStartCmd()
        {
            // we could be running a slider's effect or normal slide show
            if (gSlideShowStarted == true)
            {
                // A running show makes this command a toggle. The flag is cleared first so that
                // anything checking it during shutdown sees the show as stopped.
                gSlideShowStarted = false;   // duplicate 

                // kill slide show if already running
                gSShow.StopSlideShow();

                // Menu slots (0,5) and (0,6) are the folder-picker and start/stop entries. They
                // were changed when the show started, and this puts them back.
                MyLibrary.DesignerLabel BtnSelectSlideFolder = StartupFoldout.GetMenuItem(0, 5);
                BtnSelectSlideFolder.Enabled = true;
                MyLibrary.DesignerLabel mSSLabel = StartupFoldout.GetMenuItem(0, 6);
                mSSLabel.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular);
                mSSLabel.Text = "Start-stop Slide Show";
            }
            else
            {
                // clear for new slideshow
                if (gTabControl == null)
                {
                    return;
                }

                // SelectedIndex is only used after this check, so it never runs against an empty
                // tab set.
                if (gTabControl.TabPages.Count == 0)
                {
                    return;
                }

                TabPage curPage = gTabControl.TabPages[gTabControl.SelectedIndex];
                if (curPage.Tag == null)  // no image present in the tab?
                {
                    return;
                }

                // The tab's Tag is matched by type name text, so a type whose name contains
                // "ImageTabPageInfo" also passes this test.
                if (curPage.Tag.GetType().ToString().Contains("ImageTabPageInfo"))
                {
                    ImageTabPageInfo tp = (ImageTabPageInfo)curPage.Tag;
                    // A tab that already owns a show restarts it, keeping its own settings and
                    // file list instead of building a new one.
                    if (tp.gSlideShow != null)
                    {
                        SetUIForSlideShow(ActiveImageWindow());
                        gSShow = tp.gSlideShow;
                        // The saved navigation position is reused only when it falls inside the
                        // current listing. Otherwise the show keeps its own cursor.
                        if ((gDirListing != null) && (gFileNavigationCursor < gDirListing.Length))
                            gSShow.FileCursor = gFileNavigationCursor;

                        tp.gSlideShow.StartSlideShow();
                    }
                    else
                    {
                        ImgWindow.imgWnd imgw = tp.imgwnd;
                        SetUIForSlideShow(imgw);
                        // A new show is bound to this tab's image window. It is attached to the
                        // tab before it is configured, so later starts take the branch above.
                        gSShow = new SlideShow(imgw);

                        AddShowToActiveTab();

                        // Every setting comes from saved user preferences. Changing a preference
                        // affects only shows created after the change.
                        gSShow.SecsEachImage = gUserPrefsStatic.slideShowSecsPerImage;
                        gSShow.IncludeSubFolders = gUserPrefsStatic.recurseSubFoldersInSlideShow;
                        gSShow.RandomizeFiles = gUserPrefsStatic.randomizeSlideShow;
                        gSShow.ColumnForSorting = gUserPrefsStatic.gFilerPrefsStatic.defaultFileColumnToSort;
                        gSShow.SortDirection = gUserPrefsStatic.gFilerPrefsStatic.defaultFileSortingOrder;
                        gSShow.TransitEffectsOn = gUserPrefsStatic.transitionEffectsInSlideShow;
                        gSShow.ImageRecallFeaturesEnabled = gUseRecallFeatures;

                        // The show runs over the folder that holds the displayed image, not the
                        // folder chosen in the slide folder picker.
                        gSShow.PathToImages = Path.GetDirectoryName(imgw.FileNameFull);
                        gSShow.CreateFileList();
                        // The listing is kept even when empty. The show is still started, and the
                        // navigation cursor later checks against this length.
                        gDirListing = gSShow.FileList;   // maybe an empty list but try it

                        // Hide the slide folder UI controls during the slide show
                        HideSlideShowConfig();
                        // Folding the startup menu before starting keeps the menu from covering
                        // the slides.
                        StartupFoldout.ToggleFoldup(0);
                        gSShow.StartSlideShow();
                    }
                }
            }
        }

        private void PickFolderBtn_Click(object sender, EventArgs e)
        {
            // The folder is cleared before the dialog opens, so cancelling leaves no folder
            // selected rather than the previous one.
            gStartSlideShowFolder = "";
            FolderBrowserDialog fPickFolder = new FolderBrowserDialog();
            fPickFolder.SelectedPath = gUserPrefsStatic.SlideShowPickFolder;
            fPickFolder.ShowNewFolderButton = false;
            if (fPickFolder.ShowDialog() == DialogResult.Cancel)
                return;

            gStartSlideShowFolder = fPickFolder.SelectedPath;
            // The choice is written to disk straight away, so it survives even if the application
            // does not exit normally.
            gUserPrefsStatic.SlideShowPickFolder = gStartSlideShowFolder;
            gAppPrefManStatic.WritePreferenceData();
        }

        private void pickFolderRadioBtn_CheckedChanged(object sender, EventArgs e)
        {
            if (pickFolderRadioBtn.Checked)
            {
                // The flag and the button state always change together, so the Pick button is
                // enabled only while this radio option is on.
                gUserPickedNewSlideShowFolder = true;
                PickFolderBtn.Enabled = true;
            }
            else
            {
                PickFolderBtn.Enabled = false;
                gUserPickedNewSlideShowFolder = false;
            }
        }

        #endregion

        #region "Status Bar and others - Image Change Events"
        
        /// <summary>
        /// Update the tab page label for the path name given
        /// </summary>
        /// <param name="ValidPathName"></param>
        //
        public void UpdateTabPageLabel(string ValidPathName)
        {
            // Do we have a tab selection to operate on 
            if (gTabControl == null)
            {
                // The label is only ever changed on the selected tab or on a tab whose window
                // shows the same full path.
                return;
            }

            if (gTabControl.TabPages.Count == 0)
            {
                return;
            }

            // There we get the corresponding info
            Object tp = gTabControl.TabPages[gTabControl.SelectedIndex].Tag;
            TabPage curPage = gTabControl.TabPages[gTabControl.SelectedIndex];

            // Non-image tabs, such as those whose Tag holds some other object or none, are left
            // unnamed.
            if (tp == null)
            {
                return;
            }
            Type ptype = tp.GetType();
            if (ptype.ToString().Contains("ImageTabPageInfo"))
            {
                ImageTabPageInfo ti = (ImageTabPageInfo)tp;
                int numImages = ti.imgwnd.ImageCount;

                // because current page may show a "list of images"
                try
                {
                    // If the path is not the selected tab's file, every tab is searched. When no
                    // tab matches, nothing is renamed, so a stale path cannot relabel the wrong
                    // tab.
                    bool belongsToAnotherTabPage = false;
                    // if the path does not match then it could belong to another
                    // tab page and not the selected one
                    if (ti.imgwnd.FileNameFull.CompareTo(ValidPathName) != 0)
                    {
                        // Uh, oh, we don't know if it belongs to another page or not
                        belongsToAnotherTabPage = true;

                        // Look through existing pages for matching values
                        foreach (TabPage page in gTabControl.TabPages)
                        {
                            Type t = page.Tag.GetType();
                            if (t.ToString().Contains("ImageTabPageInfo"))
                            {
                                ImageTabPageInfo tpinfo = (ImageTabPageInfo)page.Tag;
                                if (tpinfo.imgwnd.FileNameFull.CompareTo(ValidPathName) == 0)
                                {
                                    curPage = page;    // Yes! They belong
                                    belongsToAnotherTabPage = false;
                                    break;
                                }
                            }
                        }
                    }

                    // If it does not belong to a page then no need to name such a page
                    if (belongsToAnotherTabPage)
                        return;

                    // show count of multiple images - Images and list not under the same path
                    if (numImages > 1)
                        curPage.Text = " (" + numImages.ToString() + ") A=" + Path.GetFileName(ValidPathName);
                    else
                        curPage.Text = Path.GetFileName(ValidPathName);
                }
                catch
                {
                }
            }
            else
                return;
        }

        /// <summary>
        /// Update the Status Bar with information about properties of the image
        /// </summary>
        /// <param name="iControl">object holding and managing the image</param>
        /// 
        public void UpdateStatusBarInfo(ImgWindow.imgWnd iControl)
        {
            if (iControl==null)
                return;

            string fName = iControl.FileNameFull;
            // An image with no file name yet produces no status update at all, so the previous
            // values stay visible.
            if (fName.CompareTo("") == 0)
                return;

            // All seven slots get a fresh font on each update. Slot 1, the file name, is then set
            // bold and underlined. The items keep painting with these fonts, so they stay undisposed.
            Font smallF = new Font("Trebuchet MS",8.0f,FontStyle.Regular);
            gStatusStrip.Items[0].Font = smallF;
            gStatusStrip.Items[1].Font = smallF;
            gStatusStrip.Items[2].Font = smallF;
            gStatusStrip.Items[3].Font = smallF;
            gStatusStrip.Items[4].Font = smallF;
            gStatusStrip.Items[5].Font = smallF;
            gStatusStrip.Items[6].Font = smallF;

            Font fnt1 = new Font("Trebuchet MS",8.0f,FontStyle.Bold | FontStyle.Underline);
            gStatusStrip.Items[1].Font = fnt1;

            // A path that does not exist on disk, such as a pasted image that was never saved, is
            // treated as unsaved. Unsaved files show placeholder text in the folder, date and size
            // slots.
            bool bUnsavedFile = false;

            // test for UnSaved file
            if (File.Exists(fName) == false)
                bUnsavedFile = true;

            // pos 1 for FileName
            try
            {
                statusStrip1.Items[1].Text = Path.GetFileName(fName);
            }
                catch
            {
                // unsaved images do not have a disk file name yet 
                // and we cannot ask them for a valid pathname yet
            }

            // pos 2 for width/height
            StringBuilder sb = new StringBuilder();
            sb.Append(iControl.Bitmap.Width.ToString());
            sb.Append("x");
            sb.Append(iControl.Bitmap.Height.ToString());
            statusStrip1.Items[2].Text = sb.ToString();

            // pos 0 for DirName (+Saved/UnSaved)
            if (bUnsavedFile == false)
            {
                gStatusStrip.Items[0].ForeColor = gStatusStrip.ForeColor;
                gStatusStrip.Items[0].BackColor = gStatusStrip.BackColor;

                sb = new StringBuilder();
                sb.Append(Path.GetDirectoryName(fName));
                statusStrip1.Items[0].Text = sb.ToString();
            }
            else
            {
                gStatusStrip.Items[0].ForeColor = Color.Yellow;
                gStatusStrip.Items[0].BackColor = Color.Maroon;
                statusStrip1.Items[0].Text = "-- Unsaved File --";
            }

            // pos 6 Modified status
            bool bModified = iControl.IsModified;
            if (bModified)
            {
                gStatusStrip.Items[6].BackColor = Color.Maroon;
                gStatusStrip.Items[6].Text = "MODIFIED";
                gStatusStrip.Items[6].ForeColor = Color.Yellow;
            }
            else
            {
                gStatusStrip.Items[6].BackColor = gStatusStrip.BackColor;
                gStatusStrip.Items[6].ForeColor = gStatusStrip.ForeColor;
                gStatusStrip.Items[6].Text = "";
            }

            // pos 3 = Last Modified date
            if (bUnsavedFile == false)
            {
                DateTime dt = System.IO.File.GetLastWriteTime(fName);
                // "Yesterday" is matched by day number within the same month. On the 1st of a
                // month, a file from the last day of the previous month shows as a plain date.
                if ((dt.Day == DateTime.Now.Day) &&
                    (dt.Year == DateTime.Now.Year) &&
                    (dt.Month == DateTime.Now.Month))
                {
                    gStatusStrip.Items[3].Text = "mod: Today";
                }
                else if ((dt.Day == (DateTime.Now.Day - 1)) &&
                    (dt.Year == DateTime.Now.Year) &&
                    (dt.Month == DateTime.Now.Month))
                {
                    gStatusStrip.Items[3].Text = "mod: Yesterday";
                }
                else
                    gStatusStrip.Items[3].Text = "mod: " + dt.ToShortDateString();
            }
            else
                gStatusStrip.Items[3].Text = "mod: today";

            // pos 4 - Disk File size
            if (bUnsavedFile == false)
            {
                // If the file cannot be read, the size stays 0 and the slot shows "0 kb disk"
                // instead of failing.
                long iFsize = 0L;
                FileInfo finfo=null;
                try
                {
                    finfo = new FileInfo(fName);
                    iFsize = finfo.Length;
                }
                catch
                {
                }
                // Sizes use decimal kilobytes, with the fraction dropped. For example, 2,500,799
                // bytes shows as "2500 kb disk".
                gStatusStrip.Items[4].Text = ((int)((float)iFsize / 1000F)).ToString() + " kb disk";
            }
            else
                gStatusStrip.Items[4].Text = "-- disk";


            // pos 5 In-memory Size
            long mSize = iControl.Bitmap.Width * iControl.Bitmap.Height * 3;

            // Under one million bytes the size is shown in kb. For example, 400x300 gives 360,000
            // bytes, shown as "360 kb mem". Larger sizes are shown in MB: 1920x1080 gives
            // 6,220,800 bytes, shown as "6.22 MB mem".
            if (mSize < 1000000)
                gStatusStrip.Items[5].Text = ((int)(iControl.Bitmap.Width *
                    iControl.Bitmap.Height) * 3 / 1000).ToString() + " kb mem";
            else
            {
                string s = string.Format("{0:F2} MB mem", (float)(mSize / 1000000f));
                gStatusStrip.Items[5].Text = s;
            }


        }

        /// <summary>
        /// clear status bar to all blank
        /// </summary>
        //
        private void SetStatusBarInfoBlank()
        {
            for (int i = 0; i < gStatusStrip.Items.Count; i++)
                gStatusStrip.Items[i].Text = "";

            progressBarMainForm.Value = 0;
            // The directory slot is reused to show the current time while nothing is loaded.
            SS_Directory.Text = System.DateTime.Now.ToString();
        }
        
        #endregion

        #region "ImgWindow ImageChanged event and UndoBitmap support"

        // ***********************************************************************************************
        // All Imgwindow control objects have this connection . This is the designated Image Manipulation Location
        // ***********************************************************************************************
        private void ImageWindow_OnImageChanged(object sender, EventArgs e)
        {
            // This event indicates that the underlying image has been modified and saved in a secondary bitmap
            ImgWindow.imgWnd iControl = (ImgWindow.imgWnd)sender;

            // External class owns this image and takes responsibility for for the copy
            Bitmap prevImage = Utility.MakeBitmapCopy(iControl.UndoBitmap);  // 1 bitmap in memory, Clip, Paste, crop, Filter ...
            iControl.DisposeUndoBitmap();                                    // dispose of the bitmap we made in Image just to save now ...

            ImageUndoRedoStack.StackItem si = new ImageUndoRedoStack.StackItem();
            si.bSavedToDisk = false;
            // A new item always starts as not saved to disk and with edit number 0. The image is
            // held in memory, not in a temp file.
            si.editNumber = 0;
            si.id = iControl.Identifier;
            si.prevImage = prevImage;
            si.tempFileName = "";
            si.fileName = iControl.FileNameFull;

            // call base class method to save the changes in a stack
            undoBtn.Visible = true;
            undoBtn.Enabled = true;

            gUndoRedoStacks.PushUndoStackItem(si);
            // After a fresh edit, the last command is recorded as Redo. Undo and redo state
            // depends on this value.
            gLastDOCmd = LastDoCmd.Redo;

            UpdateStatusBarInfo(iControl);
        }

        /// <summary>
        /// Cleanup after replacing an image in window
        /// </summary>
        /// <param name="iControl"></param>
        public void ImageWindow_OnImageReplaced(ImgWindow.imgWnd iControl,
            Guid oldImageKey, string oldFName)
        {
            // Wipe out UndoRedo stacks for this bitmap in this window
            gUndoRedoStacks.ClearStacks(oldImageKey);

            // these buttons are cleared
            redoBtn.Enabled = false;
            undoBtn.Enabled = false;

            UpdateStatusBarInfo(iControl);
            UpdateTabPageLabel(iControl.FileNameFull);
        }
        #endregion

        #region"Recent files  Menu"
        /// <summary>
        /// Most Recent Files menu item - process update when it changes in content
        /// </summary>
        private void RecentFilesMenuItems_DoUpdate()
        {
            MROpenedItemsMnu.DropDownItems.Clear();
            foreach (string fName in gUserPrefs.gMROpenedFiles.History)
            {
                // A null entry stops the whole menu rebuild. Entries after it are never shown.
                if (fName == null)
                    return;

                if (fName.Length > 0)
                {
                    try
                    {
                        // Files that no longer exist are simply left out of the menu. They are
                        // removed from history only when checking them throws.
                        if (System.IO.File.Exists(fName) == true)
                        {
                            ToolStripMenuItem tsItem = new ToolStripMenuItem(Path.GetFileName(fName));
                            tsItem.Click += new System.EventHandler(MostRecentFilesMenuItem_Clicked);
                            MROpenedItemsMnu.DropDownItems.Add(tsItem);
                        }
                    }
                    catch
                    {
                        // if this file is no longer on the disk, take it out of history
                        gUserPrefs.RemoveDeadFileHistoryItem(fName);
                    }
                }	// if		
            }	// foreach
        }
        #endregion

       #region "Media Playback Menu Item"
        /// <summary>
        /// Process User Request to go back to primary images
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenIWPlayerCmd_Clicked(object sender, EventArgs e)
        {
            // When this check returns true, media playback does not open at all.
            if (PrintingClass.CheckPrintRegistration("Media Playback") == true)
                return;

            // An empty path opens the player without starting any media.
            PlayMediaFile("");
        }

        /// <summary>
        /// start playing a certain file
        /// </summary>
        /// <param name="mediaPath"></param>
        private void PlayMediaFile(string mediaPath)
        {
            // Remove Panels and make all space ours
            this.Controls.Remove(SlideShowPanel);
            this.Controls.Remove(CorrelationCnfgPanel);
            this.Controls.Remove(OpacityPanel);
            this.Controls.Remove(BigBoardPanel);
            this.Controls.Remove(ScriptConfigGBox);
            this.Controls.Remove(ResampleCfgPanel);

            ImgWindow.imgWnd winOne = ActiveImageWindow();
            // A hidden tab control means full-screen image mode. That mode is switched off before
            // the foundation panel is removed.
            if ((winOne != null) && (gTabControl.Visible == false))
                ToggleFullScrCmd();

            this.Controls.Remove(gFoundationPanel);
            this.Controls.Remove(gToolPanel);

            // Create the Workspace Panel for the video playback
            if (gMoviePanel == null)
            {
                gMoviePanel = new Panel();
                gMoviePanel.Dock = System.Windows.Forms.DockStyle.Fill;
                gMoviePanel.BackColor = Color.FromArgb(2, 3, 2);
            }

            // The media control and its preferences are created once and reused. Event handlers
            // are attached only on first creation, so reopening the player never subscribes them
            // twice.
            if (gcMediaCtrl == null)
            {    // create clip first time only
                gcMediaCtrl = new mediaControl();
                gcMediaCtrl.OnExitCmd += new EventHandler(this.ExitMediaPlaying);
                gcMediaCtrl.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
                gcMediaCtrl.InitializeDisplay(this, gMoviePanel);

                if (gMediaPrefs == null)
                {
                    gMediaPrefs = new mediaPlayerPrefs();
                    // Media player settings are stored separately from the main application
                    // preferences, as a SOAP (XML) file under local application data: the
                    // preference manager always writes SOAP, so it is read back as XML.
                    gMediaPrefMan = new PreferenceManager(gMediaPrefs, @"\TRCSoft\Imaging\MPlayerPrefs", this);
                    gMediaPrefMan.FileLocation = StoreLocation.UserAppFolder;
                    gMediaPrefMan.Format = StorageFormat.XML;
                    gMediaPrefMan.InstanceReconcilliationMode = InstanceReconcillationMethod.IgnoreAndOverwrite;
                    // read preferences
                    gMediaPrefs = (mediaPlayerPrefs)gMediaPrefMan.ReadPreferenceData();

                    // update UI
                    gcMediaCtrl.AutoRepeat = gMediaPrefs.repeatPlay;
                    gcMediaCtrl.ContinousPlayMode = gMediaPrefs.continuousPlay;
                    gcMediaCtrl.FitToScreen = gMediaPrefs.fitToScreen;
                    gcMediaCtrl.InitialFolder = gMediaPrefs.InitialCommonDlgFileOpenFolder;
                    gcMediaCtrl.Dock = gMediaPrefs.toolBarDocking;

                    // Connect to functions that save UI changes
                    gcMediaCtrl.NewInitialFolder += new SimpleNotification(this.NewInitialMediaPlayerFolder);
                    gcMediaCtrl.UIEventToggleFit += new SimpleNotification(this.OnMediaFitChanged);
                    gcMediaCtrl.UIEventToggleRepeat += new SimpleNotification(this.OnMediaAutoRepeatChanged);
                    gcMediaCtrl.UIEventToggleContinuousPlay += new SimpleNotification(this.OnMediaContinousPlayChanged);
                    gcMediaCtrl.UIEventDockingChanged += new SimpleNotification(this.OnMediaToolbarDockingChanged);

                    gcMediaCtrl.RippedFrameNotify += new SimpleNotification(this.OnRippedFrame);
                    gcMediaCtrl.UIEventRipVideoFrames += new SimpleNotification(this.OnRipFramesMenuSelect);
                }
            }
            // Connect to MediaControl events
            this.Controls.Add (gMoviePanel);
            this.Controls.Add(gcMediaCtrl);

            // While video is shown, form resizing goes to an arranger that does nothing, so the
            // startup layout is not applied over the player.
            OnArrange = new Arranger(MovieWorkSpaceArranger);

            // Start it showing if given a media file
            if (string.IsNullOrEmpty(mediaPath) == false)
            {
                gcMediaCtrl.SetMediaFile(mediaPath, true);
                gcMediaCtrl.StartPlayer();
            }
        }

        /// <summary>
        /// Each of these handlers writes preferences immediately, so every toolbar toggle persists
        /// on its own.
        /// </summary>
        private void NewInitialMediaPlayerFolder(object sender)
        {
            gMediaPrefs.InitialCommonDlgFileOpenFolder = gcMediaCtrl.InitialFolder;
            gMediaPrefMan.WritePreferenceData();
        }

        private void OnMediaFitChanged(object sender)
        {
            gMediaPrefs.fitToScreen = gcMediaCtrl.FitToScreen;
            gMediaPrefMan.WritePreferenceData();
        }

        private void OnMediaAutoRepeatChanged(object sender)
        {
            gMediaPrefs.repeatPlay = gcMediaCtrl.AutoRepeat;
            gMediaPrefMan.WritePreferenceData();
        }

        private void OnMediaContinousPlayChanged(object sender)
        {
            gMediaPrefs.continuousPlay = gcMediaCtrl.ContinousPlayMode;
            gMediaPrefMan.WritePreferenceData();
        }

        private void OnMediaToolbarDockingChanged(object sender)
        {
            gMediaPrefs.toolBarDocking = gcMediaCtrl.Dock;
            gMediaPrefMan.WritePreferenceData();
        }

        // Ripping to disk involves ripping a limited number of frames one at a time
        // so the UI can catch up with displaying the image, while at the same time
        // saving them to a disk folder one at a time (because they will not be equally sized)
        private void RipToDisk(string SaveDir, int HowManyFrames)
        {
            IOExtend ioe = new IOExtend();
            // Frames are ripped in batches of at most 20 between saves. This keeps each batch's
            // memory bounded and lets the display keep up.
            int ripIncrement = 20;
            try
            {
                if (System.IO.Directory.Exists(SaveDir) == false)
                    System.IO.Directory.CreateDirectory(SaveDir);
            }
            catch
            {
                return;
            }

            // rip frames until we get to the number requested or we cannot go anywhere
            // the media control manages this and given the rip mode it does the right thing.
            int framesRippedSoFar = 0;
            while (framesRippedSoFar < HowManyFrames)
            {
                // keep ripping until we're done, desired number.
                // Do not monopolize cpu too much.
                if ((HowManyFrames - (ripIncrement + framesRippedSoFar)) < 0)
                    ripIncrement = HowManyFrames - framesRippedSoFar;

                mediaControl.RipSequence rs = gcMediaCtrl.RipVideoSequence(ripIncrement,
                                            mediaControl.AdvanceMode.frames);

                // The count is advanced before the result is checked. A failed batch still counts
                // its frames, and the loop ends without saving them.
                framesRippedSoFar += rs.FramesRipped;

                if ((rs.RipReport == mediaControl.RipResult.goodToGo) ||
                    (rs.RipReport == mediaControl.RipResult.goodToGoEof))
                {
                    for (int i = 0; i < rs.FramesRipped; i++)
                    {
                        // rip to disk
                        string fName = SaveDir + @"\VFrame (" + gSeqNum.ToString() + ").bmp";
                        gSeqNum++;
                        ioe.SaveImage(rs.RippedBitmaps[i], fName, Utility.ImageFileType.Bmp, 100);
                    }
                }
                else
                    return;
            }
        }

        /// <summary>
        /// manage UI Request for frame ripping
        /// </summary>
        /// <param name="sender"></param>
        private void OnRipFramesMenuSelect(object sender)
        {
            // Show the form
            // Fetch results from the form - folder, etc.
            // Pull frames
            // Rip to dir
            if (RipDlg == null)
                RipDlg = new RipFramesForm();

            DialogResult dr = RipDlg.ShowDialog();
            int i;
            // The message queue is pumped so the closed dialog's area repaints before the long rip
            // starts.
            for (i = 0; i < 20; i++)
                Application.DoEvents();

            int nToRip = 0;
            if (dr == DialogResult.OK)
            {
                if (RipDlg.nFramesRBtn.Checked == true)
                {
                    nToRip = RipDlg.FramesForward;
                    // A zero or negative entry falls back to 20 frames, or to 1 second in the
                    // branch below.
                    if (nToRip <= 0)
                        nToRip = 20;
                }
                else if (RipDlg.nSecsRBtn.Checked == true)
                {
                    nToRip = RipDlg.SecsForward;
                    if (nToRip <= 0)
                        nToRip = 1;
                }
                else if (RipDlg.EntireVidRBtn.Checked == true)
                {
                    // "Entire video" asks for far more frames than any clip has, so ripping stops
                    // at end of file. Repeat and continuous play are turned off so the end is
                    // actually reached, and playback restarts from the beginning.
                    nToRip = 5000000;   // huge number
                    gcMediaCtrl.AutoRepeat = false;
                    gcMediaCtrl.ContinousPlayMode = false;
                    gcMediaCtrl.ReturnToStart();
                }

                // share jpeg format quality settings
                if (RipDlg.RipToFolder == true)
                {
                    // Quality 100 is passed on only for jpg output. Other formats are set without
                    // any quality value.
                    int qual = 100;
                    if (RipDlg.RipToDiskImageFormat == Utility.ImageFileType.Jpg)
                    {
                        gcMediaCtrl.SetRipToDiskImageFormat(Utility.ImageFileType.Jpg);
                        qual = RipDlg.JpegQuality;
                        gcMediaCtrl.SetJpegFormatQuality(qual);
                    }
                    else
                    {
                        gcMediaCtrl.SetRipToDiskImageFormat(RipDlg.RipToDiskImageFormat);
                    }
                }

                // Allow UI to catch up
                for (i = 0; i < 20; i++)
                    Application.DoEvents();
                // The pause gives the player time to settle before frames are pulled.
                Thread.Sleep(300);

                // rip or copy
                if (RipDlg.RipToFolder == true)
                {
                    if (RipDlg.nSecsRBtn.Checked == true)
                    {
                        gcMediaCtrl.RipToDisk(RipDlg.TargetFolder, nToRip,
                            mediaControl.RipMetrics.seconds);
                    }
                    else if (RipDlg.nFramesRBtn.Checked == true)
                    {
                        gcMediaCtrl.RipToDisk(RipDlg.TargetFolder, nToRip,
                            mediaControl.RipMetrics.frames);
                    }
                    else if (RipDlg.EntireVidRBtn.Checked == true)
                    {
                        gcMediaCtrl.RipToDisk(RipDlg.TargetFolder, nToRip,
                            mediaControl.RipMetrics.frames);
                        // After a whole-video rip the media file is reset to its start.
                        gcMediaCtrl.ResetMediaFile();   // to beginning
                    }
                }
                else
                {
                    // Copy each frame to clipboard and then paste to new tab
                    if (RipDlg.nFramesRBtn.Checked == true)
                    {
                        // The count is recalculated here because the tab path uses frames only.
                        // Seconds are converted to frames.
                        nToRip = RipDlg.FramesForward;
                    }
                    else if (RipDlg.nSecsRBtn.Checked == true)
                    {
                        // Seconds become frames at 29.97 per second, with the fraction dropped.
                        // For example, 3 seconds gives 89 frames.
                        nToRip = (int)((double)RipDlg.SecsForward * 29.97);
                    }

                    mediaControl.RipSequence rs = gcMediaCtrl.RipVideoSequence(nToRip,
                                 mediaControl.AdvanceMode.frames);

                    if ((rs.RipReport == mediaControl.RipResult.goodToGo) ||
                        (rs.RipReport == mediaControl.RipResult.goodToGoEof))
                    {
                        // Preferences are saved before leaving playback, since the view switches
                        // back to the image tabs.
                        gMediaPrefMan.WritePreferenceData();
                        GoHomeFromMovies();

                        for (int j = 0; j < rs.FramesRipped; j++)
                        {
                            // Each frame goes through the clipboard, replacing whatever was on it,
                            // and becomes its own new tab. The queue is pumped between frames so
                            // each tab is created before the next paste.
                            Clipboard.SetImage(rs.RippedBitmaps[j]);
                            this.PasteToNewTab();
                            Application.DoEvents();
                            Application.DoEvents();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// going Home after ripping last frame
        /// </summary>
        private void OnRippedFrame(object sender)
        {
            // stop video
            gcMediaCtrl.Pause();
            // Playback is paused and preferences saved before leaving, as in the exit path.
            gMediaPrefMan.WritePreferenceData();

            // copy bitmap from media control 2-cross raster to our image wnd
            // as a Paste into a new tab
            this.GoHomeFromMovies();
            // The paste happens only after returning home, so the new tab is created in the normal
            // tab layout.
            this.PasteToNewTab();
        }

        /// <summary>
        /// user has selected to go to Image Control global mode from movie playback
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExitMediaPlaying(object sender, EventArgs e)
        {
            // Save persistant data such as auto-fit-to-screen & loop   
            gMediaPrefMan.WritePreferenceData();
            this.GoHomeFromMovies();
        }

        private void GoHomeFromMovies()
        {           
            // Panels are added back in the reverse order of their removal in PlayMediaFile.
            gcMediaCtrl.Pause();
            this.Controls.Remove(gMoviePanel);
            this.Controls.Remove(gcMediaCtrl);
            this.Controls.Add(gToolPanel);
            this.Controls.Add(gFoundationPanel);

            // Go back to normal mode layout
            OnArrange = new Arranger(this.ArrangeStartupLayout);
            gTabControl.Visible = true;
            gToolPanel.Show();
            ArrangeStartupLayout();
        }

        /// <summary>
        /// space for movie is controlled in tools workspace not movie control region
        /// </summary>
        private void MovieWorkSpaceArranger()
        {
        }
        #endregion

        #region "Color Configurator"

        private void ClrConfigurator_Click(object sender, EventArgs e)
        {
            // This flag is reset on every entry. It becomes true only when a selection is loaded
            // below, and that choice decides how changes are applied.
            gColorFixAppliedToSelection = false;

            // EXIT MODE: Go home from existing controls
            ImgWindow.imgWnd iControl = this.ActiveImageWindow();
            // Full-screen image mode is left first so the configurator starts from the normal
            // layout.
            if ((iControl != null) && (tabControl1.Visible == false))
                this.ToggleTabsVisibleCmd();

            // We expect these to remain visible always
            if (gStatusStrip.Visible)       // if it was on then move it up
                gStatusStrip.Dock = DockStyle.Bottom;

            // Go back to normal mode layout
            gTabControl.Visible = false;
            gToolPanel.Hide();
            if ((gImgWndUnAttached != null) && ((gImgWndUnAttached).Visible == true))
                (gImgWndUnAttached).Hide();

            gWorkSpace.Dock = DockStyle.Fill;

            // SETUP MODE
            // Create the control
            gConfigurator = new ClrConfigurator();
            gConfigurator.QuitDiscard += new System.EventHandler(this.GoHomeFromColorConfigurator_Click);
            gConfigurator.AcceptChanges += new System.EventHandler(this.UpdateColorChanges_Click);  
            gWorkSpace.Controls.Add(gConfigurator);

            // Layout is suspended while dock and height are set, then applied once.
            gConfigurator.SuspendLayout();          // on add tab stop
            gConfigurator.Dock = DockStyle.Top;

            int heightOfStatus = 0;
            if (gStatusStrip.Visible)
                heightOfStatus = gStatusStrip.Height;

            // The configurator fills the workspace minus the status bar height, keeping the
            // bottom-docked status bar visible.
            gConfigurator.Height = gWorkSpace.Height - heightOfStatus;
            // From here, form resizes re-run this height calculation instead of the startup
            // layout.
            OnArrange = new Arranger(ClrConfigArranger);
            // The window control box is hidden while the configurator is open. Only
            // GoHomeFromColorConfiguratorCmd brings it back.
            this.ControlBox = false;
            gConfigurator.Visible = true;
            gConfigurator.ResumeLayout(false);      // on release tab stop 
            gConfigurator.PerformLayout();          // as if form was Init'ed /Loaded


            // Now copy IC main workspace thumbnail into configurator
            if ((iControl != null) && (iControl.ImageCount != 0))
            {
                // Copy Selected Thumbnail or all of it
                if (iControl.SelectionExists)
                {
                    Bitmap selectionBitmap = iControl.GetSelection();
                    gConfigurator.SetOriginalImage(selectionBitmap);
                    // The selection rectangle is kept so the adjusted part can be pasted back at
                    // the same place when changes are accepted.
                    gSelectedRectangle2 = iControl.GetSelectionRectangle();
                    gColorFixAppliedToSelection = true;             // flag if selection is set
                    return;
                }
                else
                    gConfigurator.SetOriginalImage(iControl.Bitmap);
            }
        }

        /// <summary>
        /// Arrange the configurator
        /// </summary>
        private void ClrConfigArranger()
        {
            int heightOfStatus = 0;
            if (gStatusStrip.Visible)
                heightOfStatus = gStatusStrip.Height;

            gConfigurator.SuspendLayout();          // tab stop
            gConfigurator.Height = gWorkSpace.Height - heightOfStatus;
            gConfigurator.ResumeLayout(false);      // release tab stop 
            gConfigurator.PerformLayout();          // as if form was Init'ed /Loaded      
        }

       /// <summary>
        /// take in the last set of color configurator changes and apply them to current image
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateColorChanges_Click(object sender, EventArgs e)
        {
            // disable the configurator and bring home
            GoHomeFromColorConfiguratorCmd(false);

            // Undo-Redo setup
            ImgWindow.imgWnd imgOne = this.ActiveImageWindow();
            // With no image window open there is nothing to change; the configurator still goes.
            if (imgOne == null)
            {
                gConfigurator.Dispose();
                return;
            }
            ImageUndoRedoStack.StackItem si = new ImageUndoRedoStack.StackItem();
            si.bSavedToDisk = false;
            si.editNumber = 0;
            si.id = imgOne.Identifier;
            // A full copy of the image, taken before any change, is pushed so the color change can
            // be undone.
            si.prevImage = Utility.MakeBitmapCopy(imgOne.Bitmap);    // 1 bitmap in memory, Clip, Paste, crop, Filter ...
            si.tempFileName = "";
            si.fileName = imgOne.FileNameFull;

            // call base class method to save the changes in a stack
            undoBtn.Visible = true;
            undoBtn.Enabled = true;

            gUndoRedoStacks.PushUndoStackItem(si);
            gLastDOCmd = LastDoCmd.Redo;

            // Get the modified image
            if (gColorFixAppliedToSelection == true)
            {
                // Get the original selection
                Bitmap selectedSection = imgOne.GetSelection();  // for dimension

                // Get the .ApplyAllChanges bitmap   (color fixer is always
                // doing his own separate copy of workspace
                Bitmap newSection = gConfigurator.ApplyAllChanges(selectedSection);

                // Have imgwnd move it back to proper location
                imgOne.PasteIntoSelection(newSection, gSelectedRectangle2, imgOne.Identifier);

                // Both temporary bitmaps are disposed after pasting, so the pasted result must not
                // depend on them.
                selectedSection.Dispose();
                newSection.Dispose();

                gColorFixAppliedToSelection = false;
                // The selection state is cleared so the next open starts from the whole image
                // unless a selection is set again.
                gSelectedRectangle2 = Rectangle.Empty;
            }
            else
            {
                Bitmap newimg = gConfigurator.ApplyAllChanges(imgOne.Bitmap);
                // The new whole-image bitmap is handed to the window, and no reference to it is
                // kept here.
                imgOne.UpdateImage(newimg, imgOne.Identifier, true);
            }

            UpdateStatusBarInfo(imgOne);

            // now we can get rid of color configurator object/control
            gConfigurator.Dispose();

            // santitation - free this larger surface.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
        }
        /// <summary>
        /// Cancel from color configurator UI
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GoHomeFromColorConfigurator_Click(object sender, EventArgs e)
        {
            // Cancelling disposes the configurator immediately and applies nothing to the image.
            GoHomeFromColorConfiguratorCmd(true);
        }

        /// <summary>
        /// Standard duty when exiting color configurator
        /// </summary>
        private void GoHomeFromColorConfiguratorCmd(bool disposeConfigurator)
        {
            // We expect these to remain visible always
            gStatusStrip.Dock = DockStyle.None;

            gConfigurator.Dock = DockStyle.None;
            gWorkSpace.Dock = DockStyle.None;

            // Now hide the unused controls and keep it around until next it is invoked
            gConfigurator.Hide();

            // dispose of the DOT NET object when we are sending it home (caller cmd)
            if (disposeConfigurator)
            {
                gConfigurator.Dispose();
            }

            // Go back to normal mode layout
            OnArrange = new Arranger(this.ArrangeStartupLayout);
            gTabControl.Visible = true;
            gToolPanel.Show();
            ArrangeStartupLayout();
            this.ControlBox = true;
        }
        #endregion        
    }
}
