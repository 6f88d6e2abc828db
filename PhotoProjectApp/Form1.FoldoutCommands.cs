/*
 * Drives the tool panel's foldout navigation and the Startup foldout's configuration panels. A
 * category click removes the foldout held in gCurrentFoldoutSection from gToolPanel, adds the
 * chosen foldout, records it in gCurrentFoldoutSection and opens one of its sections. It then
 * hooks a matching GoHome handler onto backBtn, which later unhooks itself and brings
 * StartupFoldout back. The slide show, resample and opacity handlers instead place a config panel
 * above the current foldout, push the foldout down, raise an open flag and fold up the Startup
 * sections. The Hide methods, called together from the activator-button handler, reverse that
 * using the same flags, and SetDefFoldoutStyleSheet supplies the default locations all of them
 * read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MyLibrary;

/* This block of methods retains event code responses that create and manage the following configuration dialogs opened
 * from the Startup foldout panel:
 * 1. setBackgroundColor_Click
 * 2. startSlideShow_Click
 * 3. slideShowCfg_Click
 * 4. setDefaultSizing_Click
 * 5. AdjustOpacityCfg_Click
 */

namespace PhotoProjectApp
{
    partial class Form1
    {
        /// <summary>
        /// Closes Startup sections 0 through 5. ToggleFoldup is called only for a section reported
        /// unfolded, so calling this again leaves every section folded rather than reopening any.
        /// </summary>
        private void FoldupAllStartupFoldouts()
        {
            if (StartupFoldout.IsUnfolded(0))
                StartupFoldout.ToggleFoldup(0);
            if (StartupFoldout.IsUnfolded(1))
                StartupFoldout.ToggleFoldup(1);
            if (StartupFoldout.IsUnfolded(2))
                StartupFoldout.ToggleFoldup(2);
            if (StartupFoldout.IsUnfolded(3))
                StartupFoldout.ToggleFoldup(3);
            if (StartupFoldout.IsUnfolded(4))
                StartupFoldout.ToggleFoldup(4);
            if (StartupFoldout.IsUnfolded(5))
                StartupFoldout.ToggleFoldup(5);
        }
        private void setBackgroundColor_Click(object sender, EventArgs e)
        {
            // The dialog starts from the saved default colour unless an image window is active; in
            // that case it shows that window's current background instead.
            Color bkgnd = gUserPrefsStatic.defaultImgBackgroundColor;
            ImgWindow.imgWnd imgWnd = ActiveImageWindow();
            if (imgWnd != null)
                bkgnd = imgWnd.BackgroundColor;
            colorDialog1.Color = bkgnd;
            // On Cancel nothing is saved, repainted or restarted.
            DialogResult cdRes = colorDialog1.ShowDialog();
            if (cdRes == DialogResult.OK)
            {
                // The chosen colour becomes the stored default for image backgrounds and is
                // written out with the rest of the preferences at once.
                gUserPrefsStatic.defaultImgBackgroundColor = colorDialog1.Color;
                gAppPrefManStatic.WritePreferenceData();
                // The active window is looked up again after the modal dialog closes rather than
                // reusing the reference taken before it.
                imgWnd = ActiveImageWindow();
                // An active window with no images keeps its old background; only the stored
                // default changes.
                if (imgWnd != null && imgWnd.ImageCount > 0)
                {
                    imgWnd.BackgroundColor = gUserPrefsStatic.defaultImgBackgroundColor;
                    imgWnd.ForceRepaint();
                }
                // For a window with SendColorMessages set, the colour picker is also restarted,
                // with a null sender.
                if(imgWnd != null && imgWnd.SendColorMessages)
                    StartColorPicker(null, new EventArgs());
            }
        }
        private void setInterpolationMode_Click(object sender, EventArgs e)
         {
            //Subject foldout panel to test whether either item is currently displayed & unfolded:
            gToolPanel.Controls.Remove(gCurrentFoldoutSection);
            // Swaps whatever foldout is showing for the interpolation foldout; unlike the filter
            // handlers, its Location is left unchanged.
            gToolPanel.Controls.Add(InterpolationFoldout);
            gCurrentFoldoutSection = InterpolationFoldout;
            // Section 0 is toggled only when it is closed, so an already open section stays open.
            if (!gCurrentFoldoutSection.IsUnfolded(0))
                gCurrentFoldoutSection.ToggleFoldup(0);
            // GoHomeFromInterpolation unsubscribes itself on return, so each visit adds one
            // handler to backBtn and each return removes one.
            backBtn.Click += new EventHandler(GoHomeFromInterpolation);
            backBtn.Enabled = true;
            // The Interpolation items are enabled only while an image window is active.
            if (ActiveImageWindow() == null)
        gCurrentFoldoutSection.DisableItems("Interpolation");
        else
        gCurrentFoldoutSection.EnableItems("Interpolation");
       }
        private void startSlideShow_Click(object sender, EventArgs e)
        {
            // A true result from CheckPrintRegistration ends the handler before anything starts;
            // otherwise SlideShowAutoStartCmd starts the show.
            if(PrintingClass.CheckPrintRegistration("Slide show"))
              return;
            SlideShowAutoStartCmd(); 
        }
        private void slideShowCfg_Click(object sender, EventArgs e)
        {
            if (PrintingClass.CheckPrintRegistration("Slide Show")) return;
            // Configuration is refused while a show is running: the user is told to stop it first,
            // and no panel is opened and nothing is moved.
            if (gSlideShowStarted)
            {
                MessageBox.Show("Slide show is already running.  To re-configure slide shows, please click" +
                    " 'Stop slide show' to stop the current show first.", "Slide show already running",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // This flag is what later lets HideSlideShowConfig remove the panel and put the
            // foldout back at its default position.
            gSlideShowConfigOpen = true;
            // The foldout drops by the panel height plus an 8-pixel gap to make room for the panel
            // above it. For example, starting from the default (40, 107) with a 200-pixel panel,
            // it moves to (40, 315), and the panel sits at (45, 102).
            gCurrentFoldoutSection.Location = new Point(gCurrentFoldoutSection.Location.X,
                gCurrentFoldoutSection.Location.Y + SlideShowPanel.Height + 8);
            gToolPanel.Controls.Add(SlideShowPanel);
            SlideShowPanel.Location = gDefSlideShowPanelLocation;
            SlideShowPanel.Visible = true;
            FoldupAllStartupFoldouts();
            // Each opening selects the current-folder option and copies the remaining settings
            // from the saved user preferences. The seconds value is cast to decimal for the
            // up-down.
            pickFolderRadioBtn.Checked = false;
            folderCurrentRadioBtn.Checked = true;
            secsPerImageUD.Value = (decimal)gUserPrefsStatic.slideShowSecsPerImage;
            randomizeFilesChk.Checked = gUserPrefsStatic.randomizeSlideShow;
            IncludeSubDirsChk.Checked = gUserPrefsStatic.recurseSubFoldersInSlideShow;
            UseFadeChk.Checked = gUserPrefsStatic.transitionEffectsInSlideShow;
            // Clearing gStartSlideShowFolder drops any folder picked during an earlier opening.
            gStartSlideShowFolder = "";
        }
        public void setSizeByZoom_Click(object sender, EventArgs e)
        {
            // Returns without any change when no image window is active or when the window reports
            // an empty ZoomSize.
            ImgWindow.imgWnd imgWnd = ActiveImageWindow();
            if (imgWnd == null)
                return;
            Size zSize = imgWnd.ZoomSize;
            if (zSize == Size.Empty)
                return;
            Bitmap origBMP = imgWnd.Bitmap;
            // The new bitmap is made at the zoomed size in the source pixel format (32-bit ARGB for
            // an indexed source), so the draw below does the resampling. For example, an 800x600
            // image shown at zoom 0.5 gives a 400x300 bitmap.
            Bitmap resampledBMP = new Bitmap(zSize.Width, zSize.Height,
                (origBMP.PixelFormat & System.Drawing.Imaging.PixelFormat.Indexed) != 0 ? System.Drawing.Imaging.PixelFormat.Format32bppArgb : origBMP.PixelFormat);
            Graphics ZoomGraphics = Graphics.FromImage(resampledBMP);
            Rectangle destRect = new Rectangle(0, 0, zSize.Width, zSize.Height);
            Rectangle srcRect = new Rectangle(0, 0, origBMP.Width, origBMP.Height);
            ZoomGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            // The whole source rectangle is drawn into the whole destination rectangle, so the
            // image is scaled to fill the new bitmap using bicubic sampling.
            ZoomGraphics.DrawImage(origBMP, destRect, srcRect, GraphicsUnit.Pixel);
            // The original bitmap is pushed as an undo item for this window, with edit number 0
            // and marked as not saved to disk, and the undo button is enabled to match.
            ImageUndoRedoStack.StackItem itemSaved = default(ImageUndoRedoStack.StackItem);
            itemSaved.bSavedToDisk = false;
            itemSaved.editNumber = 0;
            itemSaved.id = imgWnd.Identifier;
            itemSaved.prevImage = origBMP;
            gUndoRedoStacks.PushUndoStackItem(itemSaved);
            gLastDOCmd = LastDoCmd.Redo;
            undoBtn.Enabled = true;
            // After the window takes the resampled bitmap, its zoom is reset to 1.0 so the
            // on-screen size stays the same. For example, a 400x300 bitmap at zoom 1.0 fills the
            // area the 800x600 image filled at 0.5.
            imgWnd.UpdateImage(resampledBMP, imgWnd.Identifier, false);
            imgWnd.Zoom = 1.0f;
            // The status bar is refreshed so it reports the new pixel size.
            UpdateStatusBarInfo(ActiveImageWindow());
        }
        protected void CompositeCollage_Click(object sender, EventArgs e)
        {
            // Requires an active window and a false registration check; the window then performs
            // the compositing itself.
            ImgWindow.imgWnd imgWnd = ActiveImageWindow();
            if (imgWnd == null)
                return;
            if (PrintingClass.CheckPrintRegistration("Merge / Compositing")) return;
            imgWnd.CompositeCollage();
        }
        public void setDefaultSizing_Click(object sender, EventArgs e)
        {
            ImgWindow.imgWnd imgWnd = ActiveImageWindow();
            if (imgWnd == null)
                return;
            // The window is first reset to zoom 1.0 and standard centering before the panel reads
            // its size.
            imgWnd.Zoom = 1.0f;
            imgWnd.CenteringStd();
            // The combo is cleared and refilled on every opening, so its three entries never pile
            // up, and it always starts on High Quality Bicubic.
            InterpolationCombo.Items.Clear();
            InterpolationCombo.Items.Add("High Quality Bicubic");
            InterpolationCombo.Items.Add("High Quality Bilinear");
            InterpolationCombo.Items.Add("Nearest Neighbor");
            InterpolationCombo.SelectedIndex = 0;
            int imgHeight = imgWnd.Bitmap.Height;
            int imgWidth = imgWnd.Bitmap.Width;
            // Minimum and Maximum are widened before Value is assigned, because NumericUpDown
            // throws when Value falls outside its range. A 5000x4000 image then starts the boxes
            // at 4000 high and 5000 wide.
            NewHeightUD.Minimum = -200000;
            NewHeightUD.Maximum = 200000;
            NewWidthUD.Minimum = -200000;
            NewWidthUD.Maximum = 200000;
            NewHeightUD.Value = imgHeight;
            NewWidthUD.Value = imgWidth;
            // Placement follows the slide show panel: the foldout is pushed down by the panel
            // height plus 8, and the panel goes to its default location.
            gResampleConfigOpen = true;
            gCurrentFoldoutSection.Location = new Point(gCurrentFoldoutSection.Location.X,
                gCurrentFoldoutSection.Location.Y + ResampleCfgPanel.Height + 8);
            gToolPanel.Controls.Add(ResampleCfgPanel);
            ResampleCfgPanel.Location = gDefResamplePanelLocation;
            ResampleCfgPanel.Visible = true;
            FoldupAllStartupFoldouts();
            // The flag is cleared only after the up-downs hold the image's own size, as the very
            // last step of opening the panel.
            gResampleUDownsEventResponseOff = false;
        }
        private void AdjustOpacityCfg_Click(object sender, EventArgs e)
        {
            ImgWindow.imgWnd imgWnd = ActiveImageWindow();
            if (imgWnd == null) return;
            if (PrintingClass.CheckPrintRegistration("Opacity adjustment")) return;
            // Shows the opacity of layer 0. A value outside 0 to 1 is not copied, so the up-down
            // keeps whatever value it held before.
            float currOpacity = imgWnd.GetLayerOpacity(0);
            if (currOpacity <= 1.0f && currOpacity >= 0.0f)
                opacityUD.Value = (decimal)currOpacity;
            // Opens the panel the same way as the slide show and resample panels, and sets the
            // flag that HideOpacityConfig checks.
            gOpacityConfigOpen = true;
            gCurrentFoldoutSection.Location = new Point(gCurrentFoldoutSection.Location.X,
                gCurrentFoldoutSection.Location.Y + OpacityPanel.Height + 8);
            gToolPanel.Controls.Add(OpacityPanel);
            OpacityPanel.Location = gDefOpacityPanelLocation;
            OpacityPanel.Visible = true;
            FoldupAllStartupFoldouts();
        }
        private void GoHomeFromFilters(object sender, EventArgs e)
        {
            // Brings StartupFoldout back at its default location, unhooks this handler, disables
            // backBtn and hides gFilterConfigurator, which the filter foldouts sit below.
            gToolPanel.Controls.Remove(gCurrentFoldoutSection);
            gToolPanel.Controls.Add(StartupFoldout);
            gCurrentFoldoutSection = StartupFoldout;
            gCurrentFoldoutSection.Location = gDefFoldoutLocation;
            // A new EventHandler for the same method on the same form compares equal to the one
            // that was added, so -= removes that subscription.
            backBtn.Click -= new EventHandler(GoHomeFromFilters);
            backBtn.Enabled = false;
            gFilterConfigurator.Visible = false;
            FoldupAllStartupFoldouts();
        }
        private void GoHomeFromInterpolation(object sender, EventArgs e)
        {
            // Returns to Startup without resetting Location or hiding gFilterConfigurator, which
            // mirrors what setInterpolationMode_Click changed.
            gToolPanel.Controls.Remove(gCurrentFoldoutSection);
            gToolPanel.Controls.Add(StartupFoldout);
            gCurrentFoldoutSection = StartupFoldout;
            backBtn.Click -= new EventHandler(GoHomeFromInterpolation);
            backBtn.Enabled = false;
            FoldupAllStartupFoldouts();
        }
        private void GoHomeFromScripts(object sender, EventArgs e)
        {
            // Besides restoring Startup, this reverses the script handlers' control moves.
            // ScriptConfigGBox leaves gFilterConfigurator, ApplyCorrelationCtrl goes back into
            // CorrelationCfgGB, and CorrelationCfgGB returns visible at the configurator's
            // top-left corner.
            gToolPanel.Controls.Remove(gCurrentFoldoutSection);
            gToolPanel.Controls.Add(StartupFoldout);
            gCurrentFoldoutSection = StartupFoldout;
            gCurrentFoldoutSection.Location = gDefFoldoutLocation;
            backBtn.Click -= new EventHandler(GoHomeFromScripts);
            backBtn.Enabled = false;
            gFilterConfigurator.Visible = false;
            ScriptConfigGBox.Visible = false;
            gFilterConfigurator.Controls.Remove(ScriptConfigGBox);
            ScriptConfigGBox.Controls.Remove(ApplyCorrelationCtrl);
            gFilterConfigurator.Controls.Add(CorrelationCfgGB);
            CorrelationCfgGB.Location = new Point(0, 0);
            CorrelationCfgGB.Controls.Add(ApplyCorrelationCtrl);
            CorrelationCfgGB.Visible = true;
            FoldupAllStartupFoldouts();
        }
        private void GoHomeFromHisto(object sender, EventArgs e)
        {
            //The filter options foldout panel was closed, bring the startup panel back:
            gToolPanel.Controls.Remove(gCurrentFoldoutSection);
            // Performs the same restore as GoHomeFromScripts but unhooks GoHomeFromHisto, the
            // handler that HistogramFunc_Click attaches.
            gToolPanel.Controls.Add(StartupFoldout);
            gCurrentFoldoutSection = StartupFoldout;
            gCurrentFoldoutSection.Location = gDefFoldoutLocation;
            backBtn.Click -= new EventHandler(GoHomeFromHisto);
            backBtn.Enabled = false;

            gFilterConfigurator.Visible = false;
            ScriptConfigGBox.Visible = false;
            gFilterConfigurator.Controls.Remove(ScriptConfigGBox);
            ScriptConfigGBox.Controls.Remove(ApplyCorrelationCtrl);
            gFilterConfigurator.Controls.Add(CorrelationCfgGB);
            CorrelationCfgGB.Location = new Point(0, 0);
            CorrelationCfgGB.Controls.Add(ApplyCorrelationCtrl);
            CorrelationCfgGB.Visible = true;
            FoldupAllStartupFoldouts();
        }
        public void MostUsedScripts_Click(object sender, EventArgs e)
        {
            // Script foldouts are placed below gFilterConfigurator: their Y is the configurator's
            // height plus the default Y. For example, a height of 150 gives 150 + 107 = 257.
            gToolPanel.Controls.Remove(gCurrentFoldoutSection);
            gToolPanel.Controls.Add(MostUsedScriptsFoldout);
            gCurrentFoldoutSection = MostUsedScriptsFoldout;
            gCurrentFoldoutSection.Location = new Point(gDefFoldoutLocation.X, (gFilterConfigurator.Height) + gDefFoldoutLocation.Y);
            // Section 1, not section 0, is the one opened here.
            if (!gCurrentFoldoutSection.IsUnfolded(1))
                gCurrentFoldoutSection.ToggleFoldup(1);
            // ApplyCorrelationCtrl moves from CorrelationCfgGB into ScriptConfigGBox, which then
            // replaces CorrelationCfgGB and fills the whole configurator. Each step is guarded by
            // a Contains check, so going straight from one script foldout to another neither
            // re-adds nor resizes anything.
            if (CorrelationCfgGB.Controls.Contains(ApplyCorrelationCtrl))
            {
                CorrelationCfgGB.Visible = false;
                CorrelationCfgGB.Controls.Remove(ApplyCorrelationCtrl);
                ScriptConfigGBox.Controls.Add(ApplyCorrelationCtrl);
            }
            if (gFilterConfigurator.Controls.Contains(CorrelationCfgGB))
                gFilterConfigurator.Controls.Remove(CorrelationCfgGB);
            if (!gFilterConfigurator.Controls.Contains(ScriptConfigGBox))
            {
                gFilterConfigurator.Controls.Add(ScriptConfigGBox);
                ScriptConfigGBox.Location = new Point(0, 0);
                ScriptConfigGBox.Size = new Size(gFilterConfigurator.Width, gFilterConfigurator.Height);
            }
            // GoHomeFromScripts reverses these control moves when the back button is pressed.
            backBtn.Click += new EventHandler(GoHomeFromScripts);
            backBtn.Enabled = true;
            if (ActiveImageWindow() == null)
                gCurrentFoldoutSection.DisableItems("Scripts-Finishing");
            else
                gCurrentFoldoutSection.EnableItems("Scripts-Finishing");
        }
        public void AddlSurfaceScripts_Click(object sender, EventArgs e)
        {
            // Follows the same steps as MostUsedScripts_Click; only the foldout and the item group
            // "Scripts II" differ.
            gToolPanel.Controls.Remove(gCurrentFoldoutSection);
            gToolPanel.Controls.Add(AddlSurfaceScriptsFoldout);
            gCurrentFoldoutSection = AddlSurfaceScriptsFoldout;
            gCurrentFoldoutSection.Location = new Point(gDefFoldoutLocation.X,
                (gFilterConfigurator.Height) + gDefFoldoutLocation.Y);
            if (!gCurrentFoldoutSection.IsUnfolded(1))
                gCurrentFoldoutSection.ToggleFoldup(1);
            if (CorrelationCfgGB.Controls.Contains(ApplyCorrelationCtrl))
            {
                CorrelationCfgGB.Visible = false;
                CorrelationCfgGB.Controls.Remove(ApplyCorrelationCtrl);
                ScriptConfigGBox.Controls.Add(ApplyCorrelationCtrl);
            }
            if (gFilterConfigurator.Controls.Contains(CorrelationCfgGB))
                gFilterConfigurator.Controls.Remove(CorrelationCfgGB);
            if (!gFilterConfigurator.Controls.Contains(ScriptConfigGBox))
            {
                gFilterConfigurator.Controls.Add(ScriptConfigGBox);
                ScriptConfigGBox.Location = new Point(0, 0);
                ScriptConfigGBox.Size = new Size(gFilterConfigurator.Width, gFilterConfigurator.Height);
            }
            backBtn.Click += new EventHandler(GoHomeFromScripts);
            backBtn.Enabled = true;
            if (ActiveImageWindow() == null)
                gCurrentFoldoutSection.DisableItems("Scripts II");
            else
                gCurrentFoldoutSection.EnableItems("Scripts II");
        }
        public void BruteForceScripts_Click(object sender, EventArgs e)
        {
            // Follows the same steps as MostUsedScripts_Click for the brute-force foldout and its
            // "Brute Force" item group.
            gToolPanel.Controls.Remove(gCurrentFoldoutSection);
            gToolPanel.Controls.Add(BruteForceScriptsFoldout);
            gCurrentFoldoutSection = BruteForceScriptsFoldout;
            gCurrentFoldoutSection.Location = new Point(gDefFoldoutLocation.X,
                (gFilterConfigurator.Height) + gDefFoldoutLocation.Y);
            if (!gCurrentFoldoutSection.IsUnfolded(1))
                gCurrentFoldoutSection.ToggleFoldup(1);
            if (CorrelationCfgGB.Controls.Contains(ApplyCorrelationCtrl))
            {
                CorrelationCfgGB.Visible = false;
                CorrelationCfgGB.Controls.Remove(ApplyCorrelationCtrl);
                ScriptConfigGBox.Controls.Add(ApplyCorrelationCtrl);
            }
            if (gFilterConfigurator.Controls.Contains(CorrelationCfgGB))
                gFilterConfigurator.Controls.Remove(CorrelationCfgGB);
            if (!gFilterConfigurator.Controls.Contains(ScriptConfigGBox))
            {
                gFilterConfigurator.Controls.Add(ScriptConfigGBox);
                ScriptConfigGBox.Location = new Point(0, 0);
                ScriptConfigGBox.Size = new Size(gFilterConfigurator.Width, gFilterConfigurator.Height);
            }
            backBtn.Click += new EventHandler(GoHomeFromScripts);
            backBtn.Enabled = true;
            if (ActiveImageWindow() == null)
                gCurrentFoldoutSection.DisableItems("Brute Force");
            else
                gCurrentFoldoutSection.EnableItems("Brute Force");

        }
        public void SharpenSoften_Click(object sender, EventArgs e)
        {
            // Filter foldouts use the script layout below gFilterConfigurator but leave its
            // contents untouched; GoHomeFromFilters is their return path.
            gToolPanel.Controls.Remove(gCurrentFoldoutSection);
            gToolPanel.Controls.Add(PrimaryFiltersFoldout);
            gCurrentFoldoutSection = PrimaryFiltersFoldout;
            gCurrentFoldoutSection.Location = new Point(gDefFoldoutLocation.X,
                (gFilterConfigurator.Height) + gDefFoldoutLocation.Y);
            if (!gCurrentFoldoutSection.IsUnfolded(1))
                gCurrentFoldoutSection.ToggleFoldup(1);
            backBtn.Click += new EventHandler(GoHomeFromFilters);
            backBtn.Enabled = true;

            if (ActiveImageWindow() == null)
                gCurrentFoldoutSection.DisableItems("PrimaryFilters");
            else
                gCurrentFoldoutSection.EnableItems("PrimaryFilters");

        }
        public void Median_Click(object sender, EventArgs e)
        {
            // Follows the same steps as SharpenSoften_Click, using the median foldout and its
            // "Median" item group.
            gToolPanel.Controls.Remove(gCurrentFoldoutSection);
            gToolPanel.Controls.Add(MedianFoldout);
            gCurrentFoldoutSection = MedianFoldout;
            gCurrentFoldoutSection.Location = new Point(gDefFoldoutLocation.X,
                (gFilterConfigurator.Height) + gDefFoldoutLocation.Y);
            if (!gCurrentFoldoutSection.IsUnfolded(1))
                gCurrentFoldoutSection.ToggleFoldup(1);
            backBtn.Click += new EventHandler(GoHomeFromFilters);
            backBtn.Enabled = true;
            if (ActiveImageWindow() == null)
                gCurrentFoldoutSection.DisableItems("Median");
            else
                gCurrentFoldoutSection.EnableItems("Median");
        }
        public void Deinterlace_Click(object sender, EventArgs e)
        {
            // Follows the same steps as SharpenSoften_Click, using the deinterlace foldout.
            gToolPanel.Controls.Remove(gCurrentFoldoutSection);
            gToolPanel.Controls.Add(DeinterlaceFoldout);
            gCurrentFoldoutSection = DeinterlaceFoldout;
            gCurrentFoldoutSection.Location = new Point(gDefFoldoutLocation.X,
                (gFilterConfigurator.Height) + gDefFoldoutLocation.Y);
            if (!gCurrentFoldoutSection.IsUnfolded(1))
                gCurrentFoldoutSection.ToggleFoldup(1);
            backBtn.Click += new EventHandler(GoHomeFromFilters);
            backBtn.Enabled = true;
            if (ActiveImageWindow() == null)
                gCurrentFoldoutSection.DisableItems("Deinterlace");
            else
                gCurrentFoldoutSection.EnableItems("Deinterlace");
        }
        public void DilateErode_Click(object sender, EventArgs e)
        {
            // Follows the same steps as SharpenSoften_Click, using the dilate/erode foldout.
            gToolPanel.Controls.Remove(gCurrentFoldoutSection);
            gToolPanel.Controls.Add(DilateErodeFoldout);
            gCurrentFoldoutSection = DilateErodeFoldout;
            gCurrentFoldoutSection.Location = new Point(gDefFoldoutLocation.X,
                (gFilterConfigurator.Height) + gDefFoldoutLocation.Y);
            if (!gCurrentFoldoutSection.IsUnfolded(1))
                gCurrentFoldoutSection.ToggleFoldup(1);
            backBtn.Click += new EventHandler(GoHomeFromFilters);
            backBtn.Enabled = true;
            if (ActiveImageWindow() == null)
                gCurrentFoldoutSection.DisableItems("DilateErode");
            else
                gCurrentFoldoutSection.EnableItems("DilateErode");
        }
        public void Blend_Click(object sender, EventArgs e)
        {
            // Follows the same steps as SharpenSoften_Click, using the blend foldout.
            gToolPanel.Controls.Remove(gCurrentFoldoutSection);
            gToolPanel.Controls.Add(BlendFoldout);
            gCurrentFoldoutSection = BlendFoldout;
            gCurrentFoldoutSection.Location = new Point(gDefFoldoutLocation.X,
                (gFilterConfigurator.Height) + gDefFoldoutLocation.Y);
            if (!gCurrentFoldoutSection.IsUnfolded(1))
                gCurrentFoldoutSection.ToggleFoldup(1);
            backBtn.Click += new EventHandler(GoHomeFromFilters);
            backBtn.Enabled = true;
            if (ActiveImageWindow() == null)
                gCurrentFoldoutSection.DisableItems("Blend");
            else
                gCurrentFoldoutSection.EnableItems("Blend");
        }
        public void Fx_Click(object sender, EventArgs e)
        {
            // Follows the same steps as SharpenSoften_Click, using the Fx foldout.
            gToolPanel.Controls.Remove(gCurrentFoldoutSection);
            gToolPanel.Controls.Add(FxFoldout);
            gCurrentFoldoutSection = FxFoldout;
            gCurrentFoldoutSection.Location = new Point(gDefFoldoutLocation.X,
                (gFilterConfigurator.Height) + gDefFoldoutLocation.Y);
            if (!gCurrentFoldoutSection.IsUnfolded(1))
                gCurrentFoldoutSection.ToggleFoldup(1);
            backBtn.Click += new EventHandler(GoHomeFromFilters);
            backBtn.Enabled = true;
            if (ActiveImageWindow() == null)
                gCurrentFoldoutSection.DisableItems("Fx");
            else
                gCurrentFoldoutSection.EnableItems("Fx");
        }
        public void HistogramFunc_Click(object sender, EventArgs e)
        {
            // Makes the same control moves as the script handlers but attaches GoHomeFromHisto,
            // which reverses them.
            gToolPanel.Controls.Remove(gCurrentFoldoutSection);
            gToolPanel.Controls.Add(HistogramFoldout);
            gCurrentFoldoutSection = HistogramFoldout;
            gCurrentFoldoutSection.Location = new Point(gDefFoldoutLocation.X,
                (gFilterConfigurator.Height) + gDefFoldoutLocation.Y);
            if (!gCurrentFoldoutSection.IsUnfolded(1))
                gCurrentFoldoutSection.ToggleFoldup(1);
            if (CorrelationCfgGB.Controls.Contains(ApplyCorrelationCtrl))
            {
                CorrelationCfgGB.Visible = false;
                CorrelationCfgGB.Controls.Remove(ApplyCorrelationCtrl);
                ScriptConfigGBox.Controls.Add(ApplyCorrelationCtrl);
            }
            if (gFilterConfigurator.Controls.Contains(CorrelationCfgGB))
                gFilterConfigurator.Controls.Remove(CorrelationCfgGB);
            if (!gFilterConfigurator.Controls.Contains(ScriptConfigGBox))
            {
                gFilterConfigurator.Controls.Add(ScriptConfigGBox);
                ScriptConfigGBox.Location = new Point(0, 0);
                ScriptConfigGBox.Size = new Size(gFilterConfigurator.Width, gFilterConfigurator.Height);
            }
            backBtn.Click += new EventHandler(GoHomeFromHisto);
            backBtn.Enabled = true;
            if (ActiveImageWindow() == null)
                gCurrentFoldoutSection.DisableItems("Histogram Fns");
            else
                gCurrentFoldoutSection.EnableItems("Histogram Fns");
        }
        internal void SetDefFoldoutStyleSheet()
        {
            //Housekeeping consts for code clarity:
            //Dialog locations:
            // The panels start a row lower than under a one-row menu strip: the strip takes two
            // rows to show every top-level menu in the tool panel's width.
            int menuSecondRow = 22;
            // All three config panels open at the same point, (45, 102), just above and right of
            // the foldout default of (40, 107).
            gDefSlideShowPanelLocation = new Point(45, 80 + menuSecondRow);
            gDefOpacityPanelLocation = new Point(45, 80 + menuSecondRow);
            gDefResamplePanelLocation = new Point(45, 80 + menuSecondRow);

            //Default Foldout panel style for lines across the norm.:
            //Foldout width:
            gDefFoldoutWidth = 155;
            // Most colours here take full opacity from three-argument FromArgb; the mouse-over
            // fill and border colours give their alpha of 255 explicitly.
            gDefFoldoutButtonColor = Color.FromArgb(255, 255, 255);
            gDefFoldoutButtonFont = new Font("Arial Black", 8.75f, FontStyle.Regular);
            gDefFoldoutButtonTextColor = Color.FromArgb(0, 0, 0);
            gDefItemBackColor = Color.FromArgb(252, 252, 225);
            gDefItemMouseOverColor = Color.FromArgb(255, 193, 210, 238);
            gDefItemMouseOverBorderColor = Color.FromArgb(255, 123, 140, 255);
            gDefFoldoutButtonColor = System.Drawing.SystemColors.MenuBar;
            gDefItemTextColor = Color.FromArgb(0, 0, 0);
            gDefAmbientColor = Color.FromArgb(255, 255, 237);
            // The handlers here read gDefFoldoutLocation and the panel locations, so this method
            // has to run before any of them does.
            gDefFoldoutLocation = new Point(40, 85 + menuSecondRow);  // initial location in gToolPanel
            gDefFoldoutItemFont = new Font("Trebuchet MS", 8.25f, FontStyle.Regular);
            gDefHighlightItemFont = new Font("Trebuchet MS", 9.25f, FontStyle.Bold | FontStyle.Underline);
            gDefFoldoutButtonFont = new Font("Arial Black", 8.75f, FontStyle.Regular);
        }
        private void HideSlideShowConfig()
        {
            // Each Hide method acts only while its flag is set, so calling it with the panel
            // already closed changes nothing. The flag is cleared, the panel is removed, and the
            // foldout returns to gDefFoldoutLocation.
            if (gSlideShowConfigOpen)
            {
                gSlideShowConfigOpen = false;
                SlideShowPanel.Visible = false;
                gToolPanel.Controls.Remove(SlideShowPanel);
                gCurrentFoldoutSection.Location = gDefFoldoutLocation;
            }
        }
        private void HideResampleConfig()
        {
            // Follows the same guarded pattern for the resample panel, undoing what
            // setDefaultSizing_Click placed.
            if (gResampleConfigOpen)
            {
                gResampleConfigOpen = false;
                ResampleCfgPanel.Visible = false;
                gToolPanel.Controls.Remove(ResampleCfgPanel);
                gCurrentFoldoutSection.Location = gDefFoldoutLocation;
            }
        }
        private void HideOpacityConfig()
        {
            // Follows the same guarded pattern for the opacity panel, undoing what
            // AdjustOpacityCfg_Click placed.
            if (gOpacityConfigOpen)
            {
                gOpacityConfigOpen = false;
                OpacityPanel.Visible = false;
                gToolPanel.Controls.Remove(OpacityPanel);
                gCurrentFoldoutSection.Location = gDefFoldoutLocation;
            }
        }
        private void OnAnyStartupFoldoutActivatorBtn_Clicked(object sender, EventArgs e)
        {
            // Any Startup activator button closes whichever config panels are open. Closed panels
            // are skipped by their flags, so calling all three changes only the open ones, in any
            // order.
            HideSlideShowConfig();
            HideOpacityConfig();
            HideResampleConfig();
        }
    }
}
