/*
 * Turns the main form into a full-window filtering board and back again. BigBoard_Click hides the
 * usual tabs and tool panel and docks a new image window and the board panel into the workspace.
 * It copies the active image into that window, runs an image-analytics batch on it and stores a
 * lumina table from the result. Each filter button builds a BatchStep from the manual slider or a
 * default, allocates gPreviewImage and calls ApplyBigBoardFilter, which picks a scan-line
 * processor and runs it slice by slice with a live preview and abort polling. Apply writes the
 * lumina-restored result back to the active image with an undo entry, Quit throws the result away,
 * and Copy puts a restored copy on the clipboard.
 */
using System;
using System.Runtime;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging; 
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using MyLibrary;
using ImgWindow;

namespace PhotoProjectApp
{
	public partial class Form1 : System.Windows.Forms.Form
	{
        /// <summary>
        /// Opens the board. The board panel is added to the workspace before the image window, and
        /// the image window's width is worked out from the panel's width. With no active image, or
        /// one holding no images, the board opens empty with its filter group disabled and no
        /// lumina table stored.
        /// </summary>
        private void BigBoard_Click(object sender, System.EventArgs e)
        { //  get curr image settings objects and colorspaceconverter
            imgWnd activeImgWnd = ActiveImageWindow();
            // The tab toggle only runs when there is an active image window, so an empty board
            // never forces the tabs on.
            if ((activeImgWnd != null) && !tabControl1.Visible)
            {   ToggleTabsVisibleCmd(); // make sure tab control is visible
            }
            if (!gStatusStrip.Visible) gStatusStrip.Visible = true;
            gStatusStrip.Dock = DockStyle.Bottom;
            gTabControl.Visible = false;
            gToolPanel.Hide();
            if ((gImgWndUnAttached != null) && gImgWndUnAttached.Visible) 
                                            gImgWndUnAttached.Hide();                      
            gWorkSpace.Dock = DockStyle.Fill;      
        // add control boards and image control to workspace control  
            gWorkSpace.Controls.Add(BigBoardPanel);
            // Centres the filter group vertically in the panel. For example, a panel 600 high and
            // a group 200 high give y = 300 - 100 = 200.
            BigBoardGrpBox.Location = new Point(BigBoardGrpBox.Location.X, 
                (int)((BigBoardPanel.Height/2f) - (BigBoardGrpBox.Height * .5f))); 
            gBigBoardImgWnd = new imgWnd();
            gBigBoardImgWnd.UserCanCloseImages = false;
            gBigBoardImgWnd.ShowContextMenu = true;
            gBigBoardImgWnd.ScrollBarsVisible = gUserPrefsStatic.showScrollsOnFileOpen;
            // Items are matched by substring of their text, so changing a menu caption changes
            // which items stay usable on the board.
            foreach (ToolStripItem tsi in gBigBoardImgWnd.imgWndCTextMnu.Items)
            {   if (tsi.Text.Contains("Paste image")) tsi.Enabled = false;
                else if (tsi.Text.Contains("Send")) tsi.Enabled = false;
                else if (tsi.Text.Contains("Multi")) tsi.Enabled = false;
                else if (tsi.Text.Contains("Align")) tsi.Enabled = false;
            }
            gBigBoardImgWnd.DefaultViewMode = imgWnd.ViewMode.Fixed;
            gBigBoardImgWnd.DefaultSubViewMode = imgWnd.SubViewMode.hand;
            gBigBoardImgWnd.InterpolationMode = gUserPrefsStatic.defaultInterpolation;
            gWorkSpace.Controls.Add(gBigBoardImgWnd);
            // The width leaves room for the right-docked board panel, and the height leaves room
            // for the status strip docked at the bottom.
            gBigBoardImgWnd.Width = gWorkSpace.Width - BigBoardPanel.Width; 
            gBigBoardImgWnd.Height = gWorkSpace.Height - gStatusStrip.Height;            
            gBigBoardImgWnd.Dock = DockStyle.Left; 
            gBigBoardImgWnd.Anchor = (AnchorStyles)(AnchorStyles.Top | 
                                                    AnchorStyles.Bottom | 
                                                    AnchorStyles.Left | 
                                                    AnchorStyles.Right);
            BigBoardPanel.Dock = DockStyle.Right;
            // Layout passes call BigBoardArranger until Quit or Apply set OnArrange back to
            // ArrangeStartupLayout.
            OnArrange = new PhotoProjectApp.Arranger(BigBoardArranger);
            // taken off first, so that each visit leaves exactly one Quit handler
            BigBoardQuitBtn.Click -= new EventHandler(GoHomeFromBigBoard_Click);
            BigBoardQuitBtn.Click += new EventHandler(GoHomeFromBigBoard_Click);    
            // Undo Some has nothing to blend toward until a filter has run.
            // DoBigBoardPostProcessing turns its up-down on after the first result.
            BigBoardUndoSomeUD.Enabled = false;
            BigBoardUndoSomeBtn.Enabled = false;
            // The filter buttons work on the board's image, so without a photo they stay off.
            BigBoardGrpBox.Enabled = (activeImgWnd != null) && (activeImgWnd.ImageCount != 0);
            ControlBox = false;
        // show board controls panel
            BigBoardPanel.Visible = true;
            // Pumps messages so the board paints before the slow analytics batch below blocks the
            // UI thread.
            System.Windows.Forms.Application.DoEvents();
        // copy source file bitmap and add to big board image window
            if ((activeImgWnd != null) && (activeImgWnd.ImageCount != 0))
            {  // using imgWnd title to get filename.ext string
               // using active image to get bitnmap
                Bitmap bmp = Utility.MakeBitmapCopy(activeImgWnd.Bitmap);                
                this.Cursor = Cursors.WaitCursor;
            // drop into view any lumina differences from taking this snapshot
            // and previous restore.
                gBatchProcessForLuminaCheck = new BatchProcess(bmp, activeImgWnd.FileNameFull);
                // The analytics step is the only step in this batch, and it is told to look on
                // disk for the primary original of the file.
                BatchStep bs = new BatchStep(StepType.ImageAnalytics);
                bs.SearchDiskPrimaryOriginal = true;
                gBatchProcessForLuminaCheck.AddStep(bs);
                gBatchProcessForLuminaCheck.MaximumPerformance = true;
                gBatchProcessForLuminaCheck.TemporaryFileDirectory = GetBatchTempFolderPath();
                gBatchProcessForLuminaCheck.ExecuteScript();          
                // The batch output, not the plain copy, is what the board shows and what the
                // lumina table is stored from.
                bmp = gBatchProcessForLuminaCheck.FinishedImage;

                this.Cursor = Cursors.Default;
                // the board's starting lumina, which Copy restores toward
                gBigBoardColorSpace = new ColorSpace();
                // BigBoardCopyBtn_Click restores lumina against this table. It stays null when the
                // board opened without an image.
                gBigBoardColorSpace.StoreLuminaTable(bmp, ColorSpace.LTableType.Simple3Way);
                gBigBoardImgWnd.AddImage(bmp, activeImgWnd.FileNameFull);
                // An image that was never saved has no file to reopen, so Reopen Some is turned
                // off for this session.
                if (activeImgWnd.IsTopImageNewFile) gBigBoardNoDiskBasedFileExists = true;
                else gBigBoardNoDiskBasedFileExists = false;

                if (gBigBoardNoDiskBasedFileExists) BigBoardReopenSomeBtn.Enabled = false;
                // Derives the automatic filter settings from the image size, for example a 3000 x
                // 2000 photo passes that Size.
                CalculateAutoSettings(bmp.Size);
            }
        }

        /// <summary>
        /// Re-run on every layout pass while the board is up. It puts the image window back into
        /// hand mode when an image is loaded and re-centres the filter group with the same formula
        /// used when the board opens.
        /// </summary>
        private void BigBoardArranger()
        {   if ((gBigBoardImgWnd != null) && (gBigBoardImgWnd.ImageCount != 0)) // shouldn't get called but might
                gBigBoardImgWnd.AddMode(imgWnd.SubViewMode.hand);
            BigBoardGrpBox.Location = new Point(BigBoardGrpBox.Location.X, (int)((BigBoardPanel.Height / 2f) - (BigBoardGrpBox.Height * .5f)));
        }
        /// <summary>
        /// Leaves the board without keeping the result. Only the board's own image window is closed
        /// and disposed, so the image the board was opened from is left as it was. The undocking
        /// comes before the hide so the startup arranger can place the controls freely.
        /// </summary>
        private void GoHomeFromBigBoard_Click(object sender, System.EventArgs e)
        {   // move controls back to the living quarter and close filtering panels
            gStatusStrip.Dock = DockStyle.None;
            gWorkSpace.Dock = DockStyle.None;
            BigBoardPanel.Dock = System.Windows.Forms.DockStyle.None;
            BigBoardPanel.Hide();
            gBigBoardImgWnd.CloseActiveImage(); //closes filtered image with out saving changes/
            gBigBoardColorSpace = null;
            // The second Collect reclaims objects whose finalizers ran during
            // WaitForPendingFinalizers, freeing the board's large bitmaps before the window is
            // disposed.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            gBigBoardImgWnd.Dispose();
            // The startup arranger is restored and then called directly, so the layout is reset at
            // once rather than on the next resize.
            OnArrange = new PhotoProjectApp.Arranger(ArrangeStartupLayout); // to resposition controls
            gTabControl.Visible = true;
            gToolPanel.Show();
            ArrangeStartupLayout();
            ControlBox = true;
        } // end 
        /// <summary>
        /// Leaves the board and keeps the result. The restored bitmap is taken before the board
        /// window is disposed, because it is built from that window's image.
        /// </summary>
        private void BigBoardApplyBtn_Click(object sender, System.EventArgs e)
        {   // closes bigboard options and applies changes to image
        // restore lumina
            Bitmap bmp = null;
            bool bSomaChanges = false;
            // An empty or unmodified board closes with no undo entry and no change to the active
            // image.
            if ((gBigBoardImgWnd.ImageCount != 0) && gBigBoardImgWnd.IsModified)
            {   this.Cursor = Cursors.WaitCursor;
                // The lumina restoration runs through DoRestoreLumina here, while Copy calls
                // gBigBoardColorSpace.RestoreLumina directly.
                bmp = DoRestoreLumina(gBigBoardImgWnd.Bitmap);
                this.Cursor = Cursors.Default;
                gBatchProcessForLuminaCheck = null;
                bSomaChanges = true;
            }
            gStatusStrip.Dock = DockStyle.None;
            gWorkSpace.Dock = DockStyle.None;
            BigBoardPanel.Dock = System.Windows.Forms.DockStyle.None;
            BigBoardPanel.Hide();
            gBigBoardColorSpace = null;
            gBigBoardImgWnd.Dispose();
            OnArrange = new PhotoProjectApp.Arranger(ArrangeStartupLayout);
            gTabControl.Visible = true;
            gToolPanel.Show();
            ArrangeStartupLayout();
            ControlBox = true;
            // The active window is looked up only after the board window has been disposed and the
            // normal layout rebuilt.
            imgWnd activeImgWnd = ActiveImageWindow();
            if (bSomaChanges)
            {
            // push undo saving current image to stack undo image
                ImageUndoRedoStack.StackItem si = new ImageUndoRedoStack.StackItem();
                // The undo entry holds an in-memory copy of the image as it stood before Apply,
                // with no temp file and edit number 0.
                si.bSavedToDisk = false;
                si.editNumber = 0;
                si.id = activeImgWnd.Identifier;
                si.prevImage = Utility.MakeBitmapCopy(activeImgWnd.Bitmap);
                si.tempFileName = ""; 
                si.fileName = activeImgWnd.FileNameFull;
                undoBtn.Visible = true;
                undoBtn.Enabled = true;
                // The entry is pushed before UpdateImage, so the stack holds the old pixels and
                // not the filtered ones.
                gUndoRedoStacks.PushUndoStackItem(si);
                gLastDOCmd = LastDoCmd.Redo;
                activeImgWnd.UpdateImage(bmp, activeImgWnd.Identifier, true);          
                UpdateStatusBarInfo(activeImgWnd); //add filesize and date changed info to statusbar
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            // gLastDOCmd ends as Redo whether or not any change was applied.
            gLastDOCmd = LastDoCmd.Redo;
        }

        /// <summary>
        /// Called before every filter run. Besides the filter group, it locks the three exit and
        /// output buttons so the board cannot be closed or copied in the middle of a pass.
        /// </summary>
        private void DisableBigBoardControls()
        {   // disable board controls while filtering
            foreach (Control ctl in BigBoardGrpBox.Controls)
                ctl.Enabled = false;
            BigBoardApplyBtn.Enabled = false;
            BigBoardQuitBtn.Enabled = false;
            BigBoardCopyBtn.Enabled = false;
            // The Reopen Some and Undo Some amounts stay editable during a run.
            BigBoardReopenSomeUD.Enabled = true;
            BigBoardUndoSomeUD.Enabled = true;
        }

        /// <summary>
        /// Re-enables the whole group first and then switches the exceptions back off. Reversing
        /// that order would re-enable Reopen Some for unsaved files and the size controls in
        /// automatic mode.
        /// </summary>
        private void EnableBigBoardControls()
        {   // add all controls back
            foreach (Control ctl in BigBoardGrpBox.Controls)
                ctl.Enabled = true;
            if (gBigBoardNoDiskBasedFileExists)
                BigBoardReopenSomeBtn.Enabled = false;
            if (!BigBoardManualCheck.Checked)
            {   BigBoardFilterSizeTrackBar.Enabled = false;
                BigBoardFilterSizeUD.Enabled = false;
            }
            BigBoardApplyBtn.Enabled = true;
            BigBoardQuitBtn.Enabled = true;
            BigBoardCopyBtn.Enabled = true;
        }

        /// <summary>
        /// Only raises the flag. DoBigBoardImageProc sees it on its next slice, after DoEvents has
        /// let this click through, and the flag is cleared by whoever handles the abort.
        /// </summary>
        private void BigBoardAbortBtn_Click(object sender, System.EventArgs e)
        {   gAbortFilter = true;
        }

        /// <summary>
        /// Restores lumina on the board's current image and copies the result to the clipboard. The
        /// ImageCount check also keeps an empty board, which has no lumina table, from reaching
        /// RestoreLumina.
        /// </summary>
        private void BigBoardCopyBtn_Click(object sender, System.EventArgs e)
        {   // restore lumina then copy the image to the clipboard
            if (gBigBoardImgWnd.ImageCount != 0)
            {   this.Cursor = Cursors.WaitCursor;
                Bitmap restored = gBigBoardColorSpace.RestoreLumina(gBigBoardImgWnd.Bitmap); 
                // A clipboard failure is dropped silently, and the finally block resets the cursor
                // either way.
                try
                {   Clipboard.SetImage(Utility.MakeBitmapCopy(restored));
                }
                catch
                {
                }
                finally
                {   this.Cursor = Cursors.Default;
        }   }   }

        /// <summary>
        /// Sets up a median step. In manual mode the size comes from the trackbar. In automatic
        /// mode the default is used and written into the up-down.
        /// </summary>
        private void BigBoardMedianBtn_Click(object sender, System.EventArgs e)
        {   DisableBigBoardControls();
            BatchStep bs = new BatchStep(StepType.Median);
            if (BigBoardManualCheck.Checked) 
                bs.iFilterPower = BigBoardFilterSizeTrackBar.Value;    
            else
            {   bs.iFilterPower = gMedianFSizeDefault;
                // Setting the up-down fires BigBoardUD_ValueChanged, which moves the trackbar to
                // the same value.
                BigBoardFilterSizeUD.Value = gMedianFSizeDefault;
            }
            bs.Use_YUV_ColorSpace = true;
            // A blank bitmap with the same size and pixel format as the board image, which
            // HandlePreview fills in row by row while the filter runs.
            gPreviewImage = new Bitmap(gBigBoardImgWnd.Bitmap.Width, gBigBoardImgWnd.Bitmap.Height,
                                                   gBigBoardImgWnd.Bitmap.PixelFormat); 
            ApplyBigBoardFilter(bs);
            EnableBigBoardControls();
        } // done

        /// <summary>
        /// Same pattern as median, with a mean step and its own default size.
        /// </summary>
        private void BigBoardMeanBtn_Click(object sender, System.EventArgs e)
        {   DisableBigBoardControls();
            BatchStep bs = new BatchStep(StepType.Mean);
            if (BigBoardManualCheck.Checked) 
                bs.iFilterPower = BigBoardFilterSizeTrackBar.Value;    
            else
            {   bs.iFilterPower = gMeanFSizeDefault;
                BigBoardFilterSizeUD.Value = gMeanFSizeDefault;
            }
            bs.Use_YUV_ColorSpace = true;
            gPreviewImage = new Bitmap(gBigBoardImgWnd.Bitmap.Width, gBigBoardImgWnd.Bitmap.Height,
                                                   gBigBoardImgWnd.Bitmap.PixelFormat);  
            ApplyBigBoardFilter(bs);
            EnableBigBoardControls();
        } // done

        /// <summary>
        /// Same pattern, but the value is a filter power for the light deinterlace step rather than
        /// a size.
        /// </summary>
        private void BigBoardDeinterlaceBtn_Click(object sender, System.EventArgs e)
        {   DisableBigBoardControls();
            BatchStep bs = new BatchStep(StepType.LightDeinterlace);
            if (BigBoardManualCheck.Checked)
                bs.iFilterPower = BigBoardFilterSizeTrackBar.Value;
            else
            {   bs.iFilterPower = gLightDeinterlaceFPowerDefault;
                BigBoardFilterSizeUD.Value = gLightDeinterlaceFPowerDefault;
            }
            bs.Use_YUV_ColorSpace = true;
            gPreviewImage = new Bitmap(gBigBoardImgWnd.Bitmap.Width, gBigBoardImgWnd.Bitmap.Height,
                                                   gBigBoardImgWnd.Bitmap.PixelFormat);
            ApplyBigBoardFilter(bs);
            EnableBigBoardControls();
        } // done

        /// <summary>
        /// Gaussian blur takes a kernel size plus a float strength instead of a single integer
        /// power.
        /// </summary>
        private void BigBoardGBlurBtn_Click(object sender, System.EventArgs e)
        {   DisableBigBoardControls();
            BatchStep bs = new BatchStep(StepType.GaussianBlur);
            if (BigBoardManualCheck.Checked)
                bs.FilterSize = BigBoardFilterSizeTrackBar.Value;
            else
            {   bs.FilterSize = gOrdConvFSizeDefault;
                BigBoardFilterSizeUD.Value = gOrdConvFSizeDefault;
            }
            // The strength is read after the up-down has synced the trackbar, so in automatic mode
            // it follows the default. For example, a trackbar value of 5 gives 0.28 * 5 = 1.4.
            bs.fFilterPower = 0.28f * BigBoardFilterSizeTrackBar.Value;
            bs.Use_YUV_ColorSpace = true;
            gPreviewImage = new Bitmap(gBigBoardImgWnd.Bitmap.Width, gBigBoardImgWnd.Bitmap.Height,
                                                   gBigBoardImgWnd.Bitmap.PixelFormat);
            ApplyBigBoardFilter(bs);
            EnableBigBoardControls();             
        } // done

        /// <summary>
        /// Same size-and-strength scheme as the Gaussian blur, applied as an unsharp step.
        /// </summary>
        private void BigBoardUnSharpBtn_Click(object sender, System.EventArgs e)
        {   DisableBigBoardControls();                                     
            BatchStep bs = new BatchStep(StepType.UnSharp);
            if (BigBoardManualCheck.Checked)
                bs.FilterSize = BigBoardFilterSizeTrackBar.Value;
            else
            {   bs.FilterSize = gOrdConvFSizeDefault;
                BigBoardFilterSizeUD.Value = gOrdConvFSizeDefault;
            }
            bs.fFilterPower = 0.28f * BigBoardFilterSizeTrackBar.Value;
            bs.Use_YUV_ColorSpace = true;
            gPreviewImage = new Bitmap(gBigBoardImgWnd.Bitmap.Width, gBigBoardImgWnd.Bitmap.Height,
                                                   gBigBoardImgWnd.Bitmap.PixelFormat);
            ApplyBigBoardFilter(bs);
            EnableBigBoardControls();
        } // done

        /// <summary>
        /// Same scheme again. ApplyBigBoardFilter sends this step to PerformSmartSharp rather than
        /// through the scan-line runner.
        /// </summary>
        private void BigBoardSmartSharpBtn_Click(object sender, System.EventArgs e)
        {   DisableBigBoardControls();
            BatchStep bs = new BatchStep(StepType.SmartSharp);
            if (BigBoardManualCheck.Checked)
                bs.FilterSize = BigBoardFilterSizeTrackBar.Value;
            else
            {   bs.FilterSize = gOrdConvFSizeDefault;
                BigBoardFilterSizeUD.Value = gOrdConvFSizeDefault;
            }
            bs.fFilterPower = 0.28f * BigBoardFilterSizeTrackBar.Value;
            bs.Use_YUV_ColorSpace = true;
            gPreviewImage = new Bitmap(gBigBoardImgWnd.Bitmap.Width, gBigBoardImgWnd.Bitmap.Height,
                                                   gBigBoardImgWnd.Bitmap.PixelFormat);
            ApplyBigBoardFilter(bs);
            EnableBigBoardControls();
        }


        /// <summary>
        /// In automatic mode the power is fixed at 3 and, unlike the other filters, is not written
        /// back to the up-down.
        /// </summary>
        private void BigBoardConSmoothBtn_Click(object sender, System.EventArgs e)
        {   DisableBigBoardControls();
            BatchStep bs = new BatchStep(StepType.ConservativeSmooth);
            if (BigBoardManualCheck.Checked)
                bs.iFilterPower = BigBoardFilterSizeTrackBar.Value;
            else
            {   bs.iFilterPower = 3;
            }
            bs.Use_YUV_ColorSpace = true;
            gPreviewImage = new Bitmap(gBigBoardImgWnd.Bitmap.Width, gBigBoardImgWnd.Bitmap.Height,
                                                   gBigBoardImgWnd.Bitmap.PixelFormat);
            ApplyBigBoardFilter(bs);
            EnableBigBoardControls();
        } // done

        /// <summary>
        /// Blends the current image back toward the copy taken before the last filter, by the
        /// amount in the up-down. ApplyBigBoardFilter takes no new backup for this step, so
        /// repeated Undo Some runs all blend toward the same backup.
        /// </summary>
        private void BigBoardUndoSome_Click(object sender, System.EventArgs e)
        {   DisableBigBoardControls();
            BatchStep bs = new BatchStep(StepType.UndoSome);
            bs.fFilterPower = (float)BigBoardUndoSomeUD.Value;
            gPreviewImage = new Bitmap(gBigBoardImgWnd.Bitmap.Width, gBigBoardImgWnd.Bitmap.Height,
                                                   gBigBoardImgWnd.Bitmap.PixelFormat);
            ApplyBigBoardFilter(bs);
            EnableBigBoardControls();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        } // done

        /// <summary>
        /// Blends the current image toward the file on disk by the amount in the up-down. Unsaved
        /// images are refused inside ApplyBigBoardFilter.
        /// </summary>
        private void BigBoardReopenSome_Click(object sender, System.EventArgs e)
        {   // reopen primary file if not to new, otherwise prompts error
            DisableBigBoardControls();
            BatchStep bs = new BatchStep(StepType.CompositeToOriginal);
            // SearchDiskPrimaryOriginal is not set on this step, so the original-file lookup in
            // ApplyBigBoardFilter depends on the step's default value.
            bs.fFilterPower = (float)BigBoardReopenSomeUD.Value; 
            gPreviewImage = new Bitmap(gBigBoardImgWnd.Bitmap.Width, gBigBoardImgWnd.Bitmap.Height,
                                                   gBigBoardImgWnd.Bitmap.PixelFormat);
            ApplyBigBoardFilter(bs);
            EnableBigBoardControls();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        } // done

        private void BigBoardChineeseBoxSharpBtn_Click(object sender, System.EventArgs e)
        {   DisableBigBoardControls();
            BatchStep bs = new BatchStep(StepType.ChineeseBoxSharp);
            if(BigBoardManualCheck.Checked)
                bs.iFilterPower = BigBoardFilterSizeTrackBar.Value;
            else
            {   bs.iFilterPower = gChineeseBoxFSizeDefault;
                BigBoardFilterSizeUD.Value = gChineeseBoxFSizeDefault;
            }
            bs.Use_YUV_ColorSpace = true;
            gPreviewImage = new Bitmap(gBigBoardImgWnd.Bitmap.Width, gBigBoardImgWnd.Bitmap.Height,
                                                   gBigBoardImgWnd.Bitmap.PixelFormat);
            ApplyBigBoardFilter(bs);
            EnableBigBoardControls();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        } // done

        /// <summary>
        /// The size controls are usable only in manual mode. Automatic runs write their defaults
        /// into them instead.
        /// </summary>
        private void BigBoardManualCheck_CheckedChanged(object sender, System.EventArgs e)
        {   // manual/automatic settings 
            BigBoardFilterSizeTrackBar.Enabled = BigBoardManualCheck.Checked;
            BigBoardFilterSizeUD.Enabled = BigBoardManualCheck.Checked;
        }

        /// <summary>
        /// The trackbar holds the repair radius in hundredths. For example, 150 gives 1.5.
        /// </summary>
        private void BigBoardRepairBtn_Click(object sender, System.EventArgs e)
        {   DisableBigBoardControls();
            BatchStep bs = new BatchStep (StepType.Repair);
            if (BigBoardManualCheck.Checked) 
                bs.fFilterPower = (BigBoardFilterSizeTrackBar.Value) / 100f;
            else
            {   bs.fFilterPower = gRepairRadiusDefault;
                // The default radius is scaled back to hundredths for display. For example, a
                // default of 0.5 shows as 50.
                BigBoardFilterSizeUD.Value = (int)(gRepairRadiusDefault * 100f);
            }
            bs.Use_YUV_ColorSpace = true;
            gPreviewImage = new Bitmap(gBigBoardImgWnd.Bitmap.Width, gBigBoardImgWnd.Bitmap.Height,
                                                   gBigBoardImgWnd.Bitmap.PixelFormat);
            ApplyBigBoardFilter(bs);
            EnableBigBoardControls();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        } // done

        /// <summary>
        /// Called after each processing slice. It reads the current scan row Y, copies the quota
        /// rows just above it from the filter's preview buffer into gPreviewImage, and draws a
        /// marker line two rows below Y. For example, with quota 40 and Y = 100, rows 60 to 99 are
        /// copied and the line is drawn at row 102. It does nothing while Y is below quota or
        /// within quota rows of the bottom.
        /// </summary>
        private unsafe void HandlePreview(BitmapPlusRGB FilteringBitmapPlusRGB,  ProcessState state,
                                        ModelProcessor Filter, int quota)
        {   if (gPreviewPen == null)
            {   SolidBrush sb = new SolidBrush(Color.SpringGreen);
                // The pen is made once and kept in gPreviewPen for every later preview.
                gPreviewPen = new Pen(sb, 2f);
            }
            int y = state.DataCounts.Counters["Y"];
            if (y >= FilteringBitmapPlusRGB.Height - quota)
                return;
            int y0 = y - quota;
            if (y0 < 0) return;
            // The line is drawn below the copied band, and the next call's copy paints over it.
            // That way only one marker shows, at the current position.
            Graphics g = Graphics.FromImage(gPreviewImage);
            g.DrawLine(gPreviewPen, new Point(1, y + 2),
                new Point(gPreviewImage.Width - 1, y + 2)); 
            g.Dispose();
            BitmapPlusRGB previewRGB = new BitmapPlusRGB(gPreviewImage);
            previewRGB.Lock(ImageLockMode.ReadWrite);
            for (; y0 < y; y0++)
            {   byte* pixPtrFiltered = Filter.previewPtr(y0);
                byte* pixPtrPreview = previewRGB.p_Y_Ptr(y0);
                // Copies Width * 3 bytes per row, which matches three bytes per pixel in both
                // buffers.
                for (int x = 0; x < FilteringBitmapPlusRGB.Width * 3; x++)
                    *pixPtrPreview++ = *pixPtrFiltered++;
            }
            previewRGB.UnLock();
            // The zoom is read before the update and written back after it, so the view keeps its
            // zoom while previews stream in.
            float zoom = gBigBoardImgWnd.Zoom;
            gBigBoardImgWnd.UpdateImage(new Bitmap(previewRGB.Bitmap), gBigBoardImgWnd.Identifier, true);
            gBigBoardImgWnd.Zoom = zoom;
            // Lets the preview repaint and lets a click on Abort through while the filter is still
            // running.
            System.Windows.Forms.Application.DoEvents();
        } // end method

        /// <summary>
        /// Runs one board filter step. It takes a backup for Undo Some, copies the board image into
        /// gBigBoardBPlus, and builds the processor that the step type needs. All types except
        /// SmartSharp and an unsaved Reopen Some then go to DoBigBoardFiltlerProcs.
        /// </summary>
        private void ApplyBigBoardFilter(BatchStep bs)
        {   string fName = "";
            Bitmap bmp;
            ModelProcessor mp;
            KernelBase kb;
            Bitmap b; 
            ProcessState ps;
            imgWnd activeImgWnd = gBigBoardImgWnd;
            // Undo Some is left out so that its own run does not replace the image it blends
            // toward.
            if (bs.Function!= StepType.UndoSome)
                gBigBoardBackupImage = Utility.MakeBitmapCopy(activeImgWnd.Bitmap); 
            // start filtering                                                       
            fName = activeImgWnd.FileNameFull;
            // b is a separate copy from the backup. The processors read it through gBigBoardBPlus,
            // and it is put back on screen if the run is aborted.
            b = Utility.MakeBitmapCopy(activeImgWnd.Bitmap);
            gBigBoardBPlus = new BitmapPlusRGB(b);
            Guid imageKey = activeImgWnd.Identifier;
            switch (bs.Function) 
            {   
                // Smart sharpen runs through PerformSmartSharp without the slice loop. On abort
                // nothing is posted, and the window keeps the last preview.
                case StepType.SmartSharp: 
                {   SS_LastFilter.Text = "Smart Sharpen";
                    Bitmap bp = PerformSmartSharp(bs,b);
                    if (gAbortFilter)
                    {   // Clears the abort flag so the next filter starts normally.
                        gAbortFilter = false;
                        break;
                    }
                    DoBigBoardPostProcessing(bp, imageKey, fName, activeImgWnd, b);        
                    break;    
                }       
                case StepType.UnSharp:
                {   SS_LastFilter.Text = "G. Sharp";
                    kb = new UnSharp(bs.FilterSize, bs.fFilterPower);
                    ps = new ProcessState();
                    mp = new KernelApplicator(gBigBoardBPlus, kb, ps);
                    DoBigBoardFiltlerProcs(b, kb, mp, ps, bs, imageKey, fName, activeImgWnd);       
                    break;
                }
                case StepType.ChineeseBoxSharp:
                {   SS_LastFilter.Text = "Chineese BoX";
                    kb = new ChineeseBoxSharp(bs.iFilterPower);
                    ps = new ProcessState();
                    mp = new KernelApplicator(gBigBoardBPlus, kb, ps);
                    DoBigBoardFiltlerProcs(b, kb, mp, ps, bs, imageKey, fName, activeImgWnd);        break;
                }
                case StepType.GaussianBlur:
                {   SS_LastFilter.Text = "G.Blur";
                    kb = new GaussianBlur(bs.FilterSize, bs.fFilterPower);
                    ps = new ProcessState();
                    mp = new KernelApplicator(gBigBoardBPlus, kb, ps);
                    DoBigBoardFiltlerProcs(b, kb, mp, ps, bs, imageKey, fName, activeImgWnd);         break;
                }
                // Repair, median and conservative smoothing use their own processors, so kb is
                // null for them.
                case StepType.Repair:
                { SS_LastFilter.Text = "Repair";
                    ps = new ProcessState();
                    kb = null;
                    mp = new RepairFilter(gBigBoardBPlus, bs.fFilterPower, ps);
                    DoBigBoardFiltlerProcs(b, kb, mp, ps, bs, imageKey, fName, activeImgWnd);          
                    break;
                }
                case StepType.Mean:
                {   SS_LastFilter.Text = "Mean";
                    kb = new MeanKernel(bs.iFilterPower, 1);
                    ps = new ProcessState();
                    mp = new KernelApplicator(gBigBoardBPlus, kb, ps);
                    DoBigBoardFiltlerProcs(b, kb, mp, ps, bs, imageKey, fName, activeImgWnd);         break;
                }
                case StepType.Median:
                { SS_LastFilter.Text = "Median";
                    ps = new ProcessState();
                    kb = null;
                    mp = new MedianApplicator(gBigBoardBPlus, bs.iFilterPower, ps);
                    DoBigBoardFiltlerProcs(b, kb, mp, ps, bs, imageKey, fName, activeImgWnd);         break;
                }
                case StepType.ConservativeSmooth:
                { SS_LastFilter.Text = "Consrv Smooth";
                    ps = new ProcessState();
                    kb = null;
                    mp = new ConSmoothApplicator(gBigBoardBPlus, bs.iFilterPower, ps);
                    DoBigBoardFiltlerProcs(b, kb, mp, ps, bs, imageKey, fName, activeImgWnd);         break;
                }
                case StepType.LightDeinterlace:
                { SS_LastFilter.Text = "Light Deinterlace";
                    ps = new ProcessState();
                    kb = new LightDeinterlace(bs.iFilterPower);
                    mp = new KernelApplicator(gBigBoardBPlus, kb, ps);
                    DoBigBoardFiltlerProcs(b, kb, mp, ps, bs, imageKey, fName, activeImgWnd);         break;
                }
                case StepType.UndoSome:
                { SS_LastFilter.Text = "Undo Some%";
                    ps = new ProcessState();
                    SS_LastFilter.Text = "Undo Some%";
                    // The pre-filter backup is the primary source, blended with the current image
                    // by fFilterPower.
                    Bitmap gfiltBmpCpy = gBigBoardBackupImage;
                    mp = new BlendApplicator(new BitmapPlusRGB(gfiltBmpCpy), // backup is primary src
                            gBigBoardBPlus,
                            bs.fFilterPower, ps);
                  
                    DoBigBoardFiltlerProcs(b, null, mp, ps, bs, imageKey, fName, activeImgWnd);
                    break;    
                }
                case StepType.CompositeToOriginal: 
                {   SS_LastFilter.Text = "Re-open Some%";
                    ps = new ProcessState();
                    string reopenFileName = activeImgWnd.FileNameFull;
                    // An unsaved image stops here with a message and no processing. The caller
                    // still re-enables the controls afterward.
                    if (activeImgWnd.IsTopImageNewFile)
                    {   BigBoardReopenSomeBtn.Enabled = false;
                        MessageBox.Show("Cannot re-open some, the file has never been " +
                                        "save to disk...", "Error running filter",
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Asterisk);
                        break;
                    }
                    // When asked, and when an original exists on disk for this file, that original
                    // is blended in instead of the current file.
                    if (bs.SearchDiskPrimaryOriginal)
                    {   OrigInfo origInfo = IOExtend.GetInfoOnOriginalFile(reopenFileName);
                        if (origInfo == OrigInfo.OriginalExists)
                            reopenFileName = IOExtend.GetOriginalFileName(reopenFileName);
                    }
                    bmp = (Bitmap)Image.FromFile(MyLibrary.Utility.PlatformPath(reopenFileName));
                    mp = new BlendApplicator(new BitmapPlusRGB(bmp), // must be primary src
                            gBigBoardBPlus,
                            bs.fFilterPower, ps);
                    DoBigBoardFiltlerProcs(b, null, mp, ps, bs, imageKey, fName, activeImgWnd); 
                    break;
                }
            } // end switch
        } // ApplyBigBoardFilter
        /// <summary>
        /// Wraps the processor's per-line method in a Reiterator that does CyclesPerTimeSlice lines
        /// per slice and can call the processor's Abort. After the loop it either posts the
        /// finished image or, on abort, puts back the unfiltered copy and clears the flag.
        /// </summary>
        private void DoBigBoardFiltlerProcs(Bitmap processBitmap, KernelBase kb, ModelProcessor mp, 
           ProcessState ps, BatchStep bs, Guid imageKey,
           string fName, imgWnd imgControl)
        {   Reiterator rit = new Reiterator(new OneIteration(mp.ProcessScanLine),
                bs.CyclesPerTimeSlice, ps, new AbortProc(mp.Abort));
            DoBigBoardImageProc(rit, kb, mp, ps);
            if (!gAbortFilter)
            {   Bitmap bmp = ((BitmapPlus)mp.FinishedImage).Bitmap;
                DoBigBoardPostProcessing(bmp, imageKey, fName, imgControl, processBitmap);
            }
            else
            {   imgControl.UpdateImage(processBitmap, imageKey, true);
                gAbortFilter = false;
            }
        }
        /// <summary>
        /// Drives the slices on the UI thread. Each pass processes a slice, updates the preview,
        /// pumps messages and then checks for abort. Progress is read through a cast to
        /// ImageScanner, so every processor passed in must also be an ImageScanner.
        /// </summary>
        public void DoBigBoardImageProc(Reiterator rit, KernelBase kb, ModelProcessor mp,
                          ProcessState ps)
        {   while (rit.StillProcessing)
            {   rit.DoSomeProcessing();
                HandlePreview(gBigBoardBPlus, ps, mp, 40);
                System.Windows.Forms.Application.DoEvents();
                if (gAbortFilter)
                {   rit.Abort();
                    break;
                }
                UpdateFilterProgress(((ImageScanner)mp).Progress,
                           ps.DataCounts.Counters["Y"]);
            }
        }
        // run after image finished to render and prep for lumina restoration
        private void DoBigBoardPostProcessing(Bitmap finishedImage, Guid imageKey, string fName,
                                    imgWnd imgControl, Bitmap processBitmap)
        {   bool bTSCI = true;
            if (SS_ImageMods.BackColor == Color.Maroon)
                bTSCI = false; 
            imgControl.UpdateImage(finishedImage, imageKey, true);
            UpdateStatusBarInfo(imgControl);                                // add filesize and date changed info to statusbar
            if (bTSCI)
            {   SS_ImageMods.BackColor = SS_Directory.BackColor;            // make stripe look innocuous
                SS_ImageMods.ForeColor = SS_Directory.ForeColor;
                SS_ImageMods.Text = "--";
            }
            // Enabling the Undo Some amount here means it only turns on once a filter has produced
            // a result.
            BigBoardUndoSomeUD.Enabled = true;
        }

        /// <summary>
        /// The inequality checks in this handler and the next stop the trackbar and up-down from
        /// setting each other back and forth.
        /// </summary>
        private void BigBoardTrackBar_Scroll(object sender, System.EventArgs e)
        {   if (BigBoardFilterSizeUD.Value != BigBoardFilterSizeTrackBar.Value)
                BigBoardFilterSizeUD.Value = BigBoardFilterSizeTrackBar.Value;
        }

        /// <summary>
        /// The cast to int truncates any fractional part of the up-down value.
        /// </summary>
        private void BigBoardUD_ValueChanged(object sender, System.EventArgs e)
        {   if ((decimal)BigBoardFilterSizeTrackBar.Value != BigBoardFilterSizeUD.Value)
                BigBoardFilterSizeTrackBar.Value = (int)BigBoardFilterSizeUD.Value;
        }

        private void MainFormStyleSheet()
        {
        }
    } // end class Form1
} // end namespace
