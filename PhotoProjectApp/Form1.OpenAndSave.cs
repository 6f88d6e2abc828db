/*
 * Resizes, saves, reopens and opens images for the main form, and shows the colour under the
 * mouse. Most commands first call ActiveImageWindow to get the imgWnd on the selected tab, or the
 * single unattached window, and do nothing when there is none or it holds no image. Save As, Save
 * All and Open all use a FileSystemNavigator dialog in the same way: the main form is hidden by
 * setting its opacity to zero, the dialog is shown modally, and its filer preferences are copied
 * back into gUserPrefs and gUserPrefsStatic afterwards. Files are opened by loading a bitmap,
 * copying it, disposing the loaded one, and passing the copy to a tab or to the current window.
 * The width and height spinners share the flag gResampleUDownsEventResponseOff so that each can
 * set the other without the change coming back.
 */
namespace PhotoProjectApp {
    using ImgWindow;
    using Microsoft.VisualBasic.FileIO;
    using MyLibrary;
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows.Forms;

    public partial class Form1 : Form {
        /// <summary>
        /// Keeps the height spinner in step with the width spinner while aspect ratio is kept. The
        /// change in width from the bitmap's current width is scaled by height/width and added to
        /// the current height. Example: for a 400x300 bitmap with the width set to 480, the ratio
        /// is 4/3, widthChg is 80, heightChg is 80 * 0.75 = 60, and the height becomes 360.
        /// </summary>
        private void NewWidthUD_ValueChanged(object sender, EventArgs e) {
            // This is set while either handler writes the other spinner, so the paired handler
            // returns here instead of writing back.
            if(gResampleUDownsEventResponseOff) {
                return;
            }

            imgWnd workingImageWindow = ActiveImageWindow();
            if(workingImageWindow == null) {
                return;
            }

            // With the box unchecked, width and height change independently and the resize may
            // stretch the image.
            if(this.MaintainAspectRationCheckBox.Checked) {
                this.gResampleUDownsEventResponseOff = true;
                var oldHeight = (double)workingImageWindow.Bitmap.Height;
                var oldWidth = (double)workingImageWindow.Bitmap.Width;
                var aspectRatio = oldWidth / oldHeight;
                // The difference is truncated toward zero to a whole number of pixels before it is
                // scaled, so any fraction in the spinner value is dropped.
                var widthChg = (int)(NewWidthUD.Value - (decimal)((int)oldWidth));
                var heightTemp = 1.0 / aspectRatio;
                var heightChg = (widthChg * (heightTemp));
                // Setting Value raises NewHeightUD_ValueChanged, which returns at once while the
                // flag is set. A result outside the control's Minimum or Maximum makes the Value
                // setter throw, and the flag is cleared all the same.
                try {
                    // heightChg can be fractional, so the spinner may receive a non-integer
                    // height; applySizeBtn_Click truncates it to int when it builds the bitmap.
                    this.NewHeightUD.Value = ((decimal)oldHeight + (decimal)heightChg);
                    // Pending messages run here while the flag is still set, so any ValueChanged
                    // they raise on either spinner is ignored.
                    Application.DoEvents();
                } finally {
                    this.gResampleUDownsEventResponseOff = false;
                }
            }
        }

        /// <summary>
        /// Mirror of the width handler: the change in height is multiplied by width/height and
        /// added to the current width. Example: for a 400x300 bitmap with the height set to 330,
        /// heightChg is 30, widthChg is 30 * 4/3 = 40, and the width becomes 440.
        /// </summary>
        private void NewHeightUD_ValueChanged(object sender, EventArgs e) {
            if(gResampleUDownsEventResponseOff) {
                return;
            }

            imgWnd workingImageWindow = ActiveImageWindow();
            if(workingImageWindow == null) {
                return;
            }

            if(this.MaintainAspectRationCheckBox.Checked) {
                this.gResampleUDownsEventResponseOff = true;
                double oldHeight = (double)workingImageWindow.Bitmap.Height;
                double oldWidth = (double)workingImageWindow.Bitmap.Width;
                double aspectRatio = oldWidth / oldHeight;
                // As in the width handler, only the whole-pixel part of the height change carries
                // over to the width.
                int heightChg = (int)(this.NewHeightUD.Value - (decimal)((int)oldHeight));
                double widthTemp = aspectRatio;
                double widthChg = heightChg * (widthTemp);
                try {
                    this.NewWidthUD.Value = ((decimal)oldWidth + (decimal)widthChg);
                    Application.DoEvents();
                } finally {
                    this.gResampleUDownsEventResponseOff = false;
                }
            }
        }

        /// <summary>
        /// Resamples the active image to the spinner sizes, puts the bitmap it had before onto the
        /// undo stack, and shows the new bitmap in the window.
        /// </summary>
        private void applySizeBtn_Click(object sender, EventArgs e) {
            imgWnd wrkngWindow = ActiveImageWindow();
            if(wrkngWindow == null) {
                return;
            }
            // Casting the spinner values to int truncates any fraction left by the aspect-ratio
            // handlers.
            int newWidth = (int)this.NewWidthUD.Value;
            int NewHeight = (int)this.NewHeightUD.Value;

            Bitmap bmpOld = wrkngWindow.Bitmap;
            // The new bitmap keeps the pixel format of the old one.
            var resamBMP = new Bitmap(newWidth, NewHeight, bmpOld.PixelFormat);
            Graphics g = Graphics.FromImage(resamBMP);

            Rectangle rcDest = new Rectangle(0, 0, resamBMP.Width, resamBMP.Height);
            Rectangle rcSource = new Rectangle(0, 0, bmpOld.Width, bmpOld.Height);

            // Index 0 is bicubic, 1 bilinear and 2 nearest neighbour; any other index, including
            // -1 when nothing is selected, leaves the interpolation mode the Graphics object
            // starts with.
            switch(this.InterpolationCombo.SelectedIndex) {
                case 0:
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    break;
                case 1:
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
                    break;
                case 2:
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                    break;
            }

            // The whole source rectangle is drawn into the whole destination rectangle, so each
            // axis is scaled by its own factor.
            g.DrawImage(bmpOld, rcDest, rcSource, GraphicsUnit.Pixel);
            var toSaveOnUndoStack = new ImageUndoRedoStack.StackItem();

            // save prev bitmnap on the undo stack
            toSaveOnUndoStack.bSavedToDisk = false;
            // The item is tagged with the window's Identifier so the stack can tie it to this
            // window.
            toSaveOnUndoStack.editNumber = 0;
            toSaveOnUndoStack.id = wrkngWindow.Identifier;
            // bmpOld is not disposed here, because the stack item holds it as the image to restore
            // on undo.
            toSaveOnUndoStack.prevImage = bmpOld;
            // The push comes before UpdateImage so the stack receives the bitmap as it was before
            // the resize.
            this.gUndoRedoStacks.PushUndoStackItem(toSaveOnUndoStack);
            this.gLastDOCmd = LastDoCmd.Redo;
            this.undoBtn.Enabled = true;

            // The window gets the resampled bitmap under its existing identifier, and zooming is
            // then allowed on it.
            wrkngWindow.UpdateImage(resamBMP, wrkngWindow.Identifier, false);
            wrkngWindow.AddMode(imgWnd.SubViewMode.AllowZoom);
            UpdateStatusBarInfo(ActiveImageWindow());
        }

        private void ReOpenInNewInstanceMMnu_Click(object sender, EventArgs e) {
            // A true result from the registration check ends the command before anything is
            // started.
            if(PrintingClass.CheckPrintRegistration("Open in new instance"))
                return;
            OpenImageInNewInstanceCmd();
        }

        /// <summary>
        /// Starts another process of the program for the active image. An image that is modified or
        /// has never been saved is put on the clipboard, and the new process gets the argument
        /// -fromClipboard followed by the quoted file name. Any other image is passed only as its
        /// quoted path, so the new process reads it from disk.
        /// </summary>
        private void OpenImageInNewInstanceCmd() {
            // Element 0 of the command-line arguments is the program path, so the new process runs
            // the same executable.
            string[] tmpStrArr = Environment.GetCommandLineArgs();
            var tmpStringBuilder1 = new StringBuilder(tmpStrArr[0]);
            const string tmpStringBuilder1Extension = "-fromClipboard ";
            StringBuilder tmpStringBuilder2;
            Bitmap tmpBmap;
            imgWnd imgwnd = ActiveImageWindow();
            if(imgwnd == null) {
                return;
            }
            if(imgwnd.ImageCount == 0) {
                return;
            }

            if(imgwnd.IsModified || imgwnd.IsTopImageNewFile) {
                tmpStringBuilder2 = new StringBuilder(tmpStringBuilder1Extension + "\"" + imgwnd.FileNameFull + "\"");
                tmpBmap = imgwnd.Bitmap;
                if(tmpBmap == null) {
                    return;
                }
                try {
                    // A copy goes to the clipboard rather than the window's own bitmap. If the
                    // clipboard call throws, the process is still started with the -fromClipboard
                    // argument.
                    Clipboard.SetImage(Utility.MakeBitmapCopy(tmpBmap));
                } catch { }
            } else {
                tmpStringBuilder2 = new StringBuilder("\"" + imgwnd.FileNameFull + "\"");
            }

            var PInfo = new ProcessStartInfo(tmpStringBuilder1.ToString(), tmpStringBuilder2.ToString());
            Process.Start(PInfo);
        }

        /// <summary>
        /// Saves recall data and preferences, then deletes the undo files left in the temp folder
        /// so they are not kept after the application closes.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e) {
            SaveRecallData();
            SavePreferences();

            var sb = new StringBuilder(Environment.
                                       GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            // The folder is a fixed Temp\UNDO path under the local application data folder. This
            // must match the folder where undo images are written, or they are left behind.
            sb.Append("\\ElmeTra\\Imaging\\Temp\\UNDO");
            sb.Append("\\");
            if(Directory.Exists(sb.ToString())) {
                try {
                    // GetFiles lists only the files directly in the folder, so subfolders stay.
                    // The first deletion that throws stops the loop, and the files after it
                    // remain.
                    string[] names = Directory.GetFiles(sb.ToString());
                    foreach(string name in names) {
                        File.Delete(name);
                    }
                } catch { }
            }
        }

        /// <summary>
        /// Toggles colour picking in the active window. When it is switched off, the status panel
        /// goes back to auto-size and normal status text. When it is switched on, the panel is
        /// fixed at 200 pixels wide so the text written by ImageWindow_ColorOnMouseMove has room.
        /// </summary>
        private void StartColorPicker(object sender, EventArgs e) {
            imgWnd workingImgWnd = ActiveImageWindow();
            if(workingImgWnd == null) {
                return;
            }

            if(workingImgWnd.SendColorMessages) {
                workingImgWnd.SendColorMessages = false;
                this.SS_PercentProg.AutoSize = true;
                UpdateStatusBarInfo(workingImgWnd);

                return;
            }

            // turn on
            workingImgWnd.SendColorMessages = true;
            this.SS_PercentProg.AutoSize = false;
            this.SS_PercentProg.Size = new Size(200, this.SS_PercentProg.Height);
        }

        /// <summary>
        /// Receives the colour under the mouse from the imgWnd ColorPickEvent that
        /// GetAndSetImgWndControl wires up. Each channel is padded with leading spaces so the
        /// status text keeps its width as the values change. Values of 100 or more are written as
        /// they are, smaller values get one space, and values below TEMPORARY_PERIOD get two.
        /// </summary>
        private void ImageWindow_ColorOnMouseMove(object sender, Color c) {
            string rVal = "";
            string bVal = "";
            string gVal = "";

            if(c.R < TEMPORARY_PERIOD) {
                rVal = "  " + c.R.ToString();
            } else if(c.R < 100) {
                rVal = " " + c.R.ToString();
            } else {
                rVal = c.R.ToString();
            }

            if(c.G < TEMPORARY_PERIOD) {
                gVal = "  " + c.G.ToString();
            } else if(c.G < 100) {
                gVal = " " + c.G.ToString();
            } else {
                gVal = c.G.ToString();
            }

            if(c.B < TEMPORARY_PERIOD) {
                bVal = "  " + c.B.ToString();
            } else if(c.B < 100) {
                bVal = " " + c.B.ToString();
            } else {
                bVal = c.B.ToString();
            }

            // SS_PercentProg also shows load progress in OnOpenFilesCmd; while picking is on, it
            // is used for colour text instead.
            SS_PercentProg.Text = "Color at mouse pos: R: " + rVal + " G:" + gVal + " B:" + bVal;
        }

        /// <summary>
        /// Finds the image window the commands act on. It returns null in the empty state. In
        /// multi-tab mode it returns the imgWnd held by the selected tab's ImageTabPageInfo tag,
        /// and in single-window mode it returns gImgWndUnAttached. Any other case, including a tag
        /// of another type, gives null.
        /// </summary>
        internal imgWnd ActiveImageWindow() {
            if(gTabControlState == TabControlState.EmptyState) {
                return null;
            } else if(gTabControlState == TabControlState.MultiTabMode) {
                if(gTabControl.TabPages.Count > 0) {

                    TabPage wkngTP = this.tabControl1.TabPages[this.tabControl1.SelectedIndex];

                    if(wkngTP.Tag == null) {
                        return null;
                    }

                    // The tag's type is matched by its name containing ImageTabPageInfo before the
                    // cast, so a page whose tag is some other object returns null instead of
                    // throwing.
                    if(wkngTP.Tag.GetType().ToString().Contains("ImageTabPageInfo")) {
                        var iInfo = (ImageTabPageInfo)wkngTP.Tag;
                        if(iInfo != null) {
                            return iInfo.imgwnd;
                        }
                    }
                }
            } else if(gTabControlState == TabControlState.SingleWindowMode) {
                if(gImgWndUnAttached != null) {
                    return gImgWndUnAttached;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns an empty string in the empty state or when tabControl1 has no pages. Otherwise
        /// it returns the full file name of the image window on the selected tab. The tag is cast
        /// directly here, without the type-name check that ActiveImageWindow uses.
        /// </summary>
        internal string GetCurrentImageFileName() {
            string fName = "";
            if(gTabControlState == TabControlState.EmptyState) {
                return fName;
            } else if(tabControl1.TabCount == 0) {
                return fName;
            } else {

                var iInfo = (ImageTabPageInfo)tabControl1.TabPages[tabControl1.SelectedIndex].Tag;
                if(iInfo != null) {
                    fName = iInfo.imgwnd.FileNameFull;
                }
            }

            return fName;
        }

        /// <summary>
        /// Creates a new imgWnd, subscribes this form's handlers to its events, and applies the
        /// user's view and save preferences to it. Recall features are switched on only when they
        /// are enabled and a recall object exists. RecallAndRecord is then the inverse of the
        /// recall-only flag.
        /// </summary>
        protected imgWnd GetAndSetImgWndControl() {
            var imgWnd_Control = new imgWnd();

            if(gUseRecallFeatures && gImgRecall != null) {
                imgWnd_Control.ImageRecallObject = gImgRecall;
                imgWnd_Control.EnableImageRecallFeatures = true;
                imgWnd_Control.RecallAndRecord = !gImageRecall_RecallONLY_NORECORD;
            }

            // These handlers are how the window reports double clicks, image changes, closing,
            // replacing, blend commands, context-menu commands and colour picks back to the form.
            imgWnd_Control.DoubleClickEvent += new SimpleNotification(imgWnd_DoubleClick);
            imgWnd_Control.TopImageChanged += new SimpleNotification(imgWnd_TopImageChanged);
            imgWnd_Control.ImageClosed += new ImageClosedEventHandler(ImageWindow_OnImageClosed);
            imgWnd_Control.ImageReplaced += new ImageReplaceEventHandler(ImageWindow_OnImageReplaced);
            imgWnd_Control.BlendWithClipboardCommandHandler += new EventHandler(ImageWindow_BlendWithClipboardCmd);
            imgWnd_Control.BlendWithLastEditCommandHandler += new EventHandler(ImageWindow_BlendWithLastEditCmd);
            imgWnd_Control.BlendWithOrigCommandHandler += new EventHandler(ImageWindow_BlendWithOrigCmd);
            imgWnd_Control.iWndMenu_AddFileClick += new SimpleNotification(ImageWndContextMenu_AddFileClicked);
            imgWnd_Control.iWndMenu_OpenImageInCopyOfAppMsg += new SimpleNotification(ImageWndContextMenu_OpenACopyClicked);
            imgWnd_Control.ImageModifiedInternally += new EventHandler(ImageWindow_OnImageChanged);
            imgWnd_Control.ColorPickEvent += new imgWnd.ColorInfoAtMouseEvent(ImageWindow_ColorOnMouseMove);

            imgWnd_Control.UserCanCloseImages = true;
            // floatNewImages decides whether new images start in floating or fixed view mode.
            if(this.gUserPrefsStatic.floatNewImages) {
                imgWnd_Control.DefaultViewMode = imgWnd.ViewMode.Floating;
            } else {
                imgWnd_Control.DefaultViewMode = imgWnd.ViewMode.Fixed;
            }

            imgWnd_Control.DefaultSubViewMode = this.gUserPrefsStatic.defaultImagePlacement;
            imgWnd_Control.ScrollBarsVisible = this.gUserPrefsStatic.showScrollsOnFileOpen;
            imgWnd_Control.InterpolationMode = this.gUserPrefsStatic.defaultInterpolation;
            imgWnd_Control.BackgroundColor = this.gUserPrefsStatic.defaultImgBackgroundColor;
            // The JPEG quality set here is the quality at creation. SaveFileCmd and SaveAsCmd set
            // it again from the preferences before saving, so later preference changes still
            // apply.
            imgWnd_Control.JpgQuality = this.gUserPrefsStatic.gFilerPrefsStatic.gJpgQuality;

            return imgWnd_Control;
        }

        private void SaveFileMnuItem_Click(object sender, EventArgs e) {
            SaveFileCmd();
        }

        private void saveFileBtn_Click(object sender, EventArgs e) {
            SaveFileCmd();
        }

        /// <summary>
        /// Saves the active image under its current name. A new image, or one whose file no longer
        /// exists, goes to SaveAsCmd instead. A path on a read-only device shows a message and
        /// saves nothing. Otherwise the file type comes from the extension, and the window is
        /// marked unmodified after SaveFile returns.
        /// </summary>
        private void SaveFileCmd() {
            imgWnd img_wndw = ActiveImageWindow();
            if(img_wndw == null) {
                return;
            }

            if(img_wndw.ImageCount == 0) {
                return;
            }

            if(img_wndw.IsTopImageNewFile) {
                this.SaveAsCmd();
                return;
            }

            string fName = img_wndw.FileNameFull;
            if(!File.Exists(fName)) {
                this.SaveAsCmd();
                return;
            }

            // IsPathOnROM checks whether the drive can be written before the save is tried.
            if((new IOExtend()).IsPathOnROM(fName)) {
                MessageBox.Show("Cannot save to " + fName + ". \n\nThe drive or device does not support writing files...", "Cannot save to read only device", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            string ext = Path.GetExtension(img_wndw.FileNameFull);
            img_wndw.JpgQuality = this.gUserPrefsStatic.gFilerPrefsStatic.gJpgQuality;
            img_wndw.SaveFile(Utility.DetermineFileType(ext));
            img_wndw.IsModified = false;
            UpdateStatusBarInfo(img_wndw);
        }

        private void SaveAsMnuItem_Click(object sender, EventArgs e) {
            SaveAsCmd();
        }

        /// <summary>
        /// Asks for one folder and saves the image of every tab page into it at JPEG quality 100.
        /// An existing file of the same name is not overwritten: an X is added before the extension
        /// until the name is free. Example: with photo.jpg and photoX.jpg already in the folder,
        /// the image is saved as photoXX.jpg.
        /// </summary>
        private void SaveAllToSingleFolder_Click(object sender, EventArgs e) {
            if(PrintingClass.CheckPrintRegistration("Save all to folder"))
                return;

            string origName = "";
            StringBuilder unsavedNames = new StringBuilder();
            imgWnd workingImageWindow = ActiveImageWindow();
            if(workingImageWindow == null) {
                return;
            }

            if(workingImageWindow.ImageCount == 0) {
                return;
            }

            // Filer params here
            var saveDirCheckForm = new FileSystemNavigator();
            saveDirCheckForm.SetFilerMode = FilerMode.SaveAllToFolder;

            saveDirCheckForm.gUserQuickFolderButtons.SetButtonCollection(this.gUserPrefs.gCustomBtnInfo,
                                               saveDirCheckForm.UserQuickButtonTemplate,
                                               this.gUserPrefsStatic.gFilerPrefsStatic.gBigQuickButtonIcons);
            saveDirCheckForm.FilerPrefsStatic = this.gUserPrefsStatic.gFilerPrefsStatic;
            saveDirCheckForm.FilerPreferences = this.gUserPrefs.gFilerPrefs;
            saveDirCheckForm.TopMost = false;
            saveDirCheckForm.MasterForm = this;
            saveDirCheckForm.HowHandleShutDown = FileSystemNavigator.FormClosingBehavior.RestoreMasterFormOpacity;
            // The main form is hidden while the dialog runs; RestoreMasterFormOpacity tells the
            // navigator to bring the form back when it closes.
            this.Opacity = 0;
            this.ShowInTaskbar = false;
            // The preferences are copied back only on OK, and the dialog is disposed before a
            // cancel returns.
            bool folderChosen = saveDirCheckForm.ShowDialog() == DialogResult.OK;
            if(folderChosen) {
                this.gUserPrefs.gFilerPrefs = saveDirCheckForm.FilerPreferences;
                this.gUserPrefsStatic.gFilerPrefsStatic = saveDirCheckForm.FilerPrefsStatic;
            }
            saveDirCheckForm.Dispose();
            if(!folderChosen) {
                return;
            }

            foreach(TabPage currentTabPage in tabControl1.TabPages) {
                if(currentTabPage.Tag != null && currentTabPage.Tag.GetType().ToString().Contains("ImageTabPageInfo")) {
                    var iInfo = (ImageTabPageInfo)currentTabPage.Tag;
                    if(iInfo != null) {
                        imgWnd img_wndw = iInfo.imgwnd;
                        // The quality is forced to 100 for this command instead of taking the JPEG
                        // quality preference that the single-file saves use.
                        img_wndw.JpgQuality = 100;
                        string fName = img_wndw.FileNameFull;
                        try {
                            // gSaveDirectoryName is the folder the dialog just returned through
                            // FilerPrefsStatic.
                            origName = this.gUserPrefsStatic.gFilerPrefsStatic.gSaveDirectoryName + "\\" + Path.GetFileName(fName);
                            while(File.Exists(origName)) {
                                string tempExt, tempFname;
                                tempExt = System.IO.Path.GetExtension(origName);
                                tempFname = Path.GetFileNameWithoutExtension(origName);
                                origName = tempFname + "X" + tempExt;
                                origName = this.gUserPrefsStatic.gFilerPrefsStatic.gSaveDirectoryName + "\\" + origName;
                            }

                            // SaveFile is given only a file type, so the window's name is changed
                            // to the target path first. The catch below puts the old name back if
                            // the save fails.
                            img_wndw.FileNameFull = origName;
                            img_wndw.SaveFile(Utility.DetermineFileType(Path.GetExtension(origName)));
                            img_wndw.IsModified = false;
                            this.UpdateTabPageLabel(origName);
                            // The saved path goes into the recently opened list, and the menu is
                            // rebuilt from that list.
                            gUserPrefs.gMROpenedFiles.AddItem(img_wndw.FileNameFull, true);
                            this.RecentFilesMenuItems_DoUpdate();
                        } catch {
                            // An image that fails to save keeps its own file name, and the loop
                            // goes on with the next tab; the unsaved names are reported at the end.
                            img_wndw.FileNameFull = fName;
                            unsavedNames.Append("\n" + fName);
                        }
                    }
                }
            }
            // The status bar is refreshed for the window that was active when the command started.
            UpdateStatusBarInfo(workingImageWindow);
            if(unsavedNames.Length > 0) {
                MessageBox.Show("Cannot save to " + this.gUserPrefsStatic.gFilerPrefsStatic.gSaveDirectoryName + ":" + unsavedNames.ToString() + "\n\nThese images were not saved.", "Save all to folder", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Reloads the active image from disk, replacing what the window shows and throwing away
        /// unsaved edits. New images are skipped because they have no file to read. Undo and redo
        /// are disabled afterwards, and the opacity spinner is set from layer 0 when the opacity
        /// panel is open.
        /// </summary>
        private void ReopenFileMnuCmd(object sender, EventArgs e) {
            imgWnd wrkngImgWnd = ActiveImageWindow();
            if(wrkngImgWnd == null) {
                return;
            }
            if(wrkngImgWnd.IsTopImageNewFile) {
                return;
            }
            string fName = wrkngImgWnd.FileNameFull;
            Bitmap retBmap;
            Bitmap fileLoadBmap = (Bitmap)Bitmap.FromFile(MyLibrary.Utility.PlatformPath(fName));

            // The copy is what the window keeps. The bitmap loaded with FromFile is disposed,
            // because GDI+ keeps a file locked while an image loaded from it is alive.
            retBmap = Utility.MakeBitmapCopy(fileLoadBmap);
            wrkngImgWnd.ReplaceActiveImage(retBmap, true, fName);
            fileLoadBmap.Dispose();
            // The two collections around WaitForPendingFinalizers let objects released by
            // finalizers be reclaimed in the second pass.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            UpdateStatusBarInfo(wrkngImgWnd);
            if(this.gOpacityConfigOpen) {
                float opacity = wrkngImgWnd.GetLayerOpacity(0);
                opacityUD.Value = (decimal)opacity;
            }
            undoBtn.Enabled = false;
            redoBtn.Enabled = false;

            return;
        }

        /// <summary>
        /// Runs the Save As dialog and checks the chosen name before saving. Each rejected name
        /// shows a message, and OK calls SaveAsCmd again, which opens a new dialog, while Cancel
        /// ends the command. A name that passes every check is saved in the type given by its
        /// extension. It is then added to the recent files list and shown in the status bar and the
        /// tab label.
        /// </summary>
        private void SaveAsCmd() {
            imgWnd imgwndow = ActiveImageWindow();
            if(imgwndow == null) {
                return;
            }
            if(imgwndow.ImageCount == 0) {
                return;
            }

            string fName;
            DialogResult dr = DialogResult.Cancel;
            string fPath = "";
            string jName = "";
            string theExt = "";
            Utility.ImageFileType newFileType = 0;
            bool bypassFilePathExtract = false;

            fName = imgwndow.FileNameFull; // get current name as a starting point
            fPath = Path.GetDirectoryName(fName);

            // this is for restting the navhistory for 'My documents'...('My pictures' is same thing really)...
            // it permits you to return to 'My Documents' from another navlocation via 
            // the 'several stops backward' operations
            bool FileExistsQ = true;
            // A current folder under local application data, or one that does not exist, is not
            // used as the dialog's starting folder.
            string tempPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if(fPath.Contains(tempPath)) {
                FileExistsQ = false;
            } else if(!Directory.Exists(fPath)) {
                FileExistsQ = false;
            }

            // When the image's folder is usable, the last open and save folders are added to the
            // navigation history, if they exist, before the dialog is created.
            if(FileExistsQ) {
                if(!string.IsNullOrEmpty(this.gUserPrefsStatic.gFilerPrefsStatic.gOpenDirectoryName)) {
                    if(Directory.Exists(this.gUserPrefsStatic.gFilerPrefsStatic.gOpenDirectoryName)) {
                        this.gUserPrefs.gFilerPrefs.gNavigationHistory.AddItem(this.gUserPrefsStatic.gFilerPrefsStatic.gOpenDirectoryName, true);
                    }
                }


                if(!string.IsNullOrEmpty(this.gUserPrefsStatic.gFilerPrefsStatic.gSaveDirectoryName)) {
                    if(Directory.Exists(this.gUserPrefsStatic.gFilerPrefsStatic.gSaveDirectoryName)) {
                        this.gUserPrefs.gFilerPrefs.gNavigationHistory.AddItem(this.gUserPrefsStatic.gFilerPrefsStatic.gSaveDirectoryName, true);
                    }
                }
            }

            var saveFileForm = new FileSystemNavigator();
            saveFileForm.SetFilerMode = FilerMode.Save;
            saveFileForm.gUserQuickFolderButtons.SetButtonCollection(this.gUserPrefs.gCustomBtnInfo,
                                               saveFileForm.UserQuickButtonTemplate,
                                               this.gUserPrefsStatic.gFilerPrefsStatic.gBigQuickButtonIcons);

            // The dialog starts in one of three places: the image's own folder with its file name
            // filled in, the last save folder with the name, or My Pictures with no name.
            if(FileExistsQ) {
                this.gUserPrefsStatic.gFilerPrefsStatic.gSaveDirectoryName = fPath;
                saveFileForm.FilerPrefsStatic = this.gUserPrefsStatic.gFilerPrefsStatic;
                saveFileForm.FilerPreferences = this.gUserPrefs.gFilerPrefs;
                saveFileForm.UpdatingSelectedFilePath = Path.GetFileName(fName);
            } else if(this.gUserPrefsStatic.gFilerPrefsStatic.gSaveDirectoryName != null &&
                this.gUserPrefsStatic.gFilerPrefsStatic.gSaveDirectoryName != "") {
                saveFileForm.FilerPrefsStatic = this.gUserPrefsStatic.gFilerPrefsStatic;
                saveFileForm.FilerPreferences = this.gUserPrefs.gFilerPrefs;
                try {
                    // GetFileName can throw on characters that are not valid in a path; the dialog
                    // then starts with no name selected.
                    saveFileForm.UpdatingSelectedFilePath = Path.GetFileName(fName);
                } catch { }
            } else {
                this.gUserPrefsStatic.gFilerPrefsStatic.gSaveDirectoryName = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                saveFileForm.FilerPrefsStatic = this.gUserPrefsStatic.gFilerPrefsStatic;
                saveFileForm.FilerPreferences = this.gUserPrefs.gFilerPrefs;
            }
            saveFileForm.TopMost = false;
            saveFileForm.MasterForm = this;
            saveFileForm.HowHandleShutDown = FileSystemNavigator.FormClosingBehavior.RestoreMasterFormOpacity;
            this.Opacity = 0;
            this.ShowInTaskbar = false;
            if(saveFileForm.ShowDialog() == DialogResult.OK) {
                this.gUserPrefs.gFilerPrefs = saveFileForm.FilerPreferences;
                this.gUserPrefsStatic.gFilerPrefsStatic = saveFileForm.FilerPrefsStatic;
                InitNavigationFileList(saveFileForm);
                DialogResult dr_checkValid;
                // An empty save folder means the dialog ended on a location that has no folder
                // path. The user is told, and OK starts the dialog again.
                if(this.gUserPrefsStatic.gFilerPrefsStatic.gSaveDirectoryName.CompareTo("") == 0) {
                    dr_checkValid = MessageBox.Show("Cannot save files to 'My Computer...this is not a existing folder; \nplease select an existing folder on your system...'",
                                                      "Cannot Save to 'My Computer'", MessageBoxButtons.OKCancel);
                    if(dr_checkValid == DialogResult.Cancel)
                        return;

                    SaveAsCmd();
                    return;
                }
                // The target path is the chosen folder, a backslash, and the name from the dialog.
                var tempSB = new StringBuilder(saveFileForm.FilerPrefsStatic.gSaveDirectoryName + "\\" +
                             saveFileForm.UpdatingSelectedFilePath);
                fName = tempSB.ToString();
                // The name the user typed, without the extension the navigator adds to it.
                if(Path.GetFileNameWithoutExtension(saveFileForm.UpdatingSelectedFilePath).CompareTo("") == 0) {
                    dr_checkValid = MessageBox.Show("Please enter a filename", "FILE NAME IS BLANK", MessageBoxButtons.OKCancel);
                    if(dr_checkValid == DialogResult.Cancel)
                        return;

                    SaveAsCmd();
                    return;
                }

                // check for unallowed file names
                try {
                    // A name that GetFileName rejects is reported here, before the character
                    // checks below.
                    jName = System.IO.Path.GetFileName(fName);
                } catch {
                    if(MessageBox.Show("the filename " + fName + " is not being accepted\n\nPlease try again", "FILE NAME IS UNACCEPTABLE (for some reason)...",
                        MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK) {
                        SaveAsCmd();
                        return;
                    }
                    return;
                }

                if(jName.CompareTo("") != 0) {
                    // The name part must contain no character that is not valid in file names, and
                    // the whole path no character that is not valid in paths.
                    int fLoc = jName.IndexOfAny(Path.GetInvalidFileNameChars());
                    if(fLoc > -1) {
                        if(MessageBox.Show("the filename " + fName + " has invalid characters\n\nPlease try again", "INVALID CHARACTERS IN FILENAME",
                            MessageBoxButtons.OKCancel) == DialogResult.OK) {
                            SaveAsCmd();
                            return;
                        }
                        return;
                    }
                }

                if(fName.CompareTo("") != 0) {
                    int dLoc = fName.IndexOfAny(Path.GetInvalidPathChars());
                    if(dLoc > -1) {
                        if(MessageBox.Show("the filename " + fName + " has invalid characters\n\nPlease try again", "INVALID CHARACTERS IN DIRECTORY NAME",
                            MessageBoxButtons.OKCancel) == DialogResult.OK) {
                            SaveAsCmd();
                            return;
                        }
                        return;
                    }


                    try {
                        fPath = Path.GetDirectoryName(fName);
                    } catch {
                        if(MessageBox.Show("the directory name specified: " + fName + " is not being accepted\n\nPlease try again", "DIRECTORY UNACCEPTABLE (for some reason...)",
                        MessageBoxButtons.OKCancel) == DialogResult.OK) {
                            SaveAsCmd();
                            return;
                        }
                        return;
                    }

                    // A path that has a folder must point to an existing folder; with no folder
                    // part, the file is placed under My Pictures.
                    if(fPath.CompareTo("") != 0) {
                        if(!Directory.Exists(fPath)) {
                            if(MessageBox.Show("the directory in " + fName + " is reported as nonexistent\n\nPlease try again", "NON-EXISTENT SAVE LOCATION SPECIFIED",
                            MessageBoxButtons.OKCancel) == DialogResult.OK) {
                                SaveAsCmd();
                                return;
                            }
                            return;
                        }
                    } else {
                        var tempSB2 = new StringBuilder(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + "\\" + fName);
                        fName = tempSB2.ToString();
                    }
                }

                // The user must confirm overwriting an existing file, and No ends the command.
                if(File.Exists(fName)) {
                    var tmpStringB = new StringBuilder("The file " + Path.GetFileName(fName) + " already exists....\nDo you want to overwrite it?");
                    dr = MessageBox.Show(tmpStringB.ToString(), "Overwrite exisiting file?", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if(dr == DialogResult.No) {
                        return;
                    }
                }

                // If GetExtension throws, the flag makes the extension empty, so the type check
                // below sees a blank extension.
                try {
                    theExt = Path.GetExtension(fName);
                } catch {
                    bypassFilePathExtract = true;
                } finally {
                    if(bypassFilePathExtract)
                        theExt = "";
                }

                newFileType = Utility.DetermineFileType(theExt);
                // Audio/video and unknown types cannot be saved as images, so the user is asked
                // for a name with a supported extension.
                if((newFileType == Utility.ImageFileType.AudioVideo) || (newFileType == Utility.ImageFileType.UnKnown)) {
                    var tempStrB1 = new StringBuilder("The .extension of the filename entered refers to a file format that is\n");
                    tempStrB1.Append("not currently supported (or is blank).  \n\nPlease try again and\n");
                    tempStrB1.Append("add an extension of '.jpg', '.bmp', '.png', or .'tif'");
                    DialogResult tempDialogResult = MessageBox.Show(tempStrB1.ToString(), "File extension / file type error", MessageBoxButtons.OKCancel);

                    if(tempDialogResult == DialogResult.Cancel) {
                        return;
                    }

                    SaveAsCmd();
                    return;
                }

                // The name is set before SaveFile, which saves the window's image in the chosen
                // type at the preferred JPEG quality.
                imgwndow.FileNameFull = fName;
                imgwndow.JpgQuality = this.gUserPrefsStatic.gFilerPrefsStatic.gJpgQuality;
                imgwndow.SaveFile(newFileType);
                imgwndow.IsModified = false;
                this.gUserPrefs.gMROpenedFiles.AddItem(fName, true);
                this.RecentFilesMenuItems_DoUpdate();
                UpdateStatusBarInfo(imgwndow);
                this.UpdateTabPageLabel(fName);
            } else {
                // On cancel the dialog's preferences are still copied back, so folder navigation
                // done in the dialog is kept.
                this.gUserPrefs.gFilerPrefs = saveFileForm.FilerPreferences;
                this.gUserPrefsStatic.gFilerPrefsStatic = saveFileForm.FilerPrefsStatic;
            }
            saveFileForm.Dispose();
        }

        private void OpenImageMnu_Click(object sender, EventArgs e) {
            OnOpenFilesCmd();
        }

        /// <summary>
        /// Shows the open dialog with any marked images and opens the files chosen. An empty
        /// selection returns. In single-window mode, one file replaces the current image. Several
        /// files first call ToggleTabsVisibleCmd and then open one tab each, as they do outside
        /// single-window mode. The progress bar and status text show the share of files opened so
        /// far.
        /// </summary>
        private void OnOpenFilesCmd() {
            var openFilesForm = new FileSystemNavigator();
            openFilesForm.SetFilerMode = FilerMode.Open;
            openFilesForm.gUserQuickFolderButtons.SetButtonCollection(this.gUserPrefs.gCustomBtnInfo,
                                               openFilesForm.UserQuickButtonTemplate,
                                               this.gUserPrefsStatic.gFilerPrefsStatic.gBigQuickButtonIcons);
            openFilesForm.FilerPrefsStatic = this.gUserPrefsStatic.gFilerPrefsStatic;
            openFilesForm.FilerPreferences = this.gUserPrefs.gFilerPrefs;
            if(gMarkedImages != null) {
                openFilesForm.SetMarkedItems = gMarkedImages;
            }
            openFilesForm.TopMost = false;
            openFilesForm.MasterForm = this;
            openFilesForm.HowHandleShutDown = FileSystemNavigator.FormClosingBehavior.RestoreMasterFormOpacity;
            this.Opacity = 0;
            this.ShowInTaskbar = false;
            if(openFilesForm.ShowDialog() == DialogResult.OK) {
                // gOpenFileList keeps the selection in a form field, not a local variable.
                gOpenFileList = openFilesForm.SelectedFiles;
                if(gOpenFileList.Length == 0) {
                    return;
                }

                if(gTabControlState == TabControlState.SingleWindowMode && gOpenFileList.Length > 1) {
                    ToggleTabsVisibleCmd();
                } else if(gTabControlState == TabControlState.SingleWindowMode && gOpenFileList.Length == 1) {
                    this.gUserPrefs.gFilerPrefs = openFilesForm.FilerPreferences;
                    this.gUserPrefsStatic.gFilerPrefsStatic = openFilesForm.FilerPrefsStatic;
                    InitNavigationFileList(openFilesForm);
                    ReplaceImage(gOpenFileList[0]);
                    return;
                }

                // After each file, percentComplete is n / filesLoaded. Example: with 4 files the
                // bar shows 25, 50, 75 and 100, and the status text reads 25%, 50% and so on; with
                // 3 files the text shows 33.3333333333333%.
                double n = 0.0;
                double percentComplete = 0.0;
                double filesLoaded = gOpenFileList.Length;
                // The loop runs only when the first entry of the list is not null.
                if(gOpenFileList.Length > 0 && gOpenFileList[0] != null) {
                    foreach(string fName in gOpenFileList) {
                        OpenNewImageInNewTab(fName);
                        n = n + 1.0;
                        percentComplete = n / filesLoaded;
                        this.progressBarMainForm.Maximum = 100;
                        this.progressBarMainForm.Value = (int)(100.0 * percentComplete);
                        this.SS_PercentProg.Text = (100.0 * percentComplete).ToString() + "%";
                    }
                }
                this.gUserPrefs.gFilerPrefs = openFilesForm.FilerPreferences;
                this.gUserPrefsStatic.gFilerPrefsStatic = openFilesForm.FilerPrefsStatic;
                InitNavigationFileList(openFilesForm);
            } else {
                this.gUserPrefs.gFilerPrefs = openFilesForm.FilerPreferences;
                this.gUserPrefsStatic.gFilerPrefsStatic = openFilesForm.FilerPrefsStatic;
            }
            openFilesForm.Dispose();
        }

        /// <summary>
        /// Opens one path in the way that fits the current layout: it replaces the image in
        /// single-window mode and opens a new tab otherwise, including in the empty state.
        /// </summary>
        private void OnOpenFilesCmd(String fileName) {
            if(gTabControlState == TabControlState.SingleWindowMode) {
                ReplaceImage(fileName);
            } else {
                OpenNewImageInNewTab(fileName);
            }
        }

        private void ImageWndContextMenu_OpenACopyClicked() {
            this.OpenImageInNewInstanceCmd();
        }

        private void PasteToNewTab_Clicked(Object sender, EventArgs e) {
            this.PasteToNewTab();
        }

        /// <summary>
        /// Opens a copy of the clipboard image in a new tab with no file name. Without an image on
        /// the clipboard nothing happens, and a failed read shows a message. In the empty state the
        /// tab control is made visible before the tab is added.
        /// </summary>
        public void PasteToNewTab() {
            Bitmap loadImageBitmap = null;
            if(Clipboard.ContainsImage()) {
                try {
                    Bitmap sourceBMap = (Bitmap)Clipboard.GetImage();
                    loadImageBitmap = Utility.MakeBitmapCopy(sourceBMap);
                } catch {
                    MessageBox.Show("An unknown error occurred pasting from the clipboard.", "Clipboard error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            if(loadImageBitmap == null) {
                return;
            }
            if(gTabControlState == TabControlState.EmptyState) {
                tabControl1.Visible = true;
            }
            OpenNewImageInNewTab(loadImageBitmap, "");
            UpdateStatusBarInfo(ActiveImageWindow());
            // The tab label is taken from the name of the window that the new tab has just made
            // active.
            UpdateTabPageLabel(ActiveImageWindow().FileNameFull);
        }

        /// <summary>
        /// Opens the recent-file entry whose path contains the clicked menu item's text. Only the
        /// first matching entry is used. A match whose file no longer exists is removed from the
        /// history and not opened.
        /// </summary>
        public void MostRecentFilesMenuItem_Clicked(Object sender, EventArgs e) {
            var menuItem = (ToolStripMenuItem)sender;
            string itemToMatch = menuItem.Text;

            foreach(string sd in gUserPrefs.gMROpenedFiles.History) {
                if(string.IsNullOrEmpty(sd))
                    continue;
                if(sd.CompareTo("") == 0)
                    continue;
                if(sd.Contains(itemToMatch)) {
                    if(File.Exists(sd)) {
                        OnOpenFilesCmd(sd);
                        return;
                    } else {
                        this.gUserPrefs.RemoveDeadFileHistoryItem(sd);
                        return;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Opens an image file in a new tab. An empty name, a missing file, a failed existence
        /// check or a file that cannot be loaded ends the call silently. The loaded bitmap is
        /// copied and disposed so the file is not kept locked, and the copy goes to the bitmap
        /// overload together with the name.
        /// </summary>
        public void OpenNewImageInNewTab(string fName) {
            if(string.IsNullOrEmpty(fName))
                return;
            if(fName.CompareTo("") == 0)
                return;

            try {
                if(!File.Exists(fName)) {
                    return;
                }
            } catch {
                return;
            }

            Bitmap sourceBMap = null, tmpBMap = null;

            try {
                sourceBMap = (Bitmap)Image.FromFile(MyLibrary.Utility.PlatformPath(fName));
            } catch {
                return;
            }

            // As in ReopenFileMnuCmd, the copy outlives the loaded bitmap, and the forced
            // collections free what the load left behind.
            tmpBMap = Utility.MakeBitmapCopy(sourceBMap);
            sourceBMap.Dispose();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            OpenNewImageInNewTab(tmpBMap, fName);
        }
    }
}
