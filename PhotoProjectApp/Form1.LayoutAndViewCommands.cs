/*
 * Builds the main window's working layout at startup and runs the commands that reshape it: full
 * screen, status bar, tabs, zoom and fit modes, the sliding tool panel and a floating heads-up
 * toolbar. InitStartupAssembly detaches the designer's controls and re-parents them under one
 * fill-docked panel, and publishes them through the g-prefixed fields that every later method
 * uses. Resize and layout events call OnArrange, and ArrangeStartupLayout sizes the status strip,
 * tool panel and work area from gCurrTBMetrics. The tool panel's state lives in
 * gCurrTBMetrics.toolPanelCollapsed and gToolBoxAnimationStarted, and the tab mode lives in
 * gTabControlState together with gImgWndUnAttached. toolPanel_Paint computes the hot rectangle
 * that toolPanel_MouseDown tests, so a click only hits it after at least one paint.
 */
using MyLibrary;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace PhotoProjectApp
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Strips every listed control of its parent, docking, anchoring and visibility, then
        /// rebuilds the hierarchy under a new StartupFoundation panel. The list of detached
        /// controls is kept in InitialWindowControls and currentWindowsControls.
        /// </summary>
        private void InitStartupAssembly()
        {
            WorkAreaBrowserTools.Visible = false;
            WorkAreaBrowserTools.Enabled = false;
            // The browser tools are hidden, disabled and removed from the work area, and this
            // method never adds them back.
            workAreaPanel.Controls.Remove(WorkAreaBrowserTools);

            List<Control> ctrls = new List<Control>();

            ctrls.Add(toolPanel);
            ctrls.Add(workAreaPanel);
            ctrls.Add(tabControl1);
            ctrls.Add(sideButtonsFlowLayout);
            ctrls.Add(statusStrip1);
            ctrls.Add(MainMnuStrip);
            ctrls.Add(ZoomCtrlPanel);


            foreach (Control ctrl in ctrls)
            {
                ctrl.Visible = false;
                ctrl.TabStop = false;
                ctrl.Anchor = AnchorStyles.None;
                ctrl.Dock = DockStyle.None;
                ctrl.Enabled = false;
                // Clearing Parent detaches each control from its designer container so it can be
                // added again under the new panel below.
                ctrl.Parent = null;
                ctrl.TabIndex = 0;
            }

            // Create a new panel to hold all the controls used in the startup appearance.
            // This is the container that will be used when the app's "Opening Form" is closed,
            // and all the other controls are resumed.  At that time the opening form is disposed.
            StartupFoundation = new Panel();
            StartupFoundation.Visible = true;
            StartupFoundation.BackColor = Color.LightGray;

            // The panel is added to the form before Dock is set, so it fills the client area of
            // the form that now owns it.
            this.Controls.Add(StartupFoundation);
            StartupFoundation.Dock = DockStyle.Fill;
            StartupFoundation.Paint += new PaintEventHandler(StartupFoundation_Paint);
            StartupFoundation.Font =
                       new Font("Trebuchet MS",
                                  8.25f,
                                  System.Drawing.FontStyle.Regular);

            // Restore the controls in their proper order.
            StartupFoundation.Controls.Add(statusStrip1);
            statusStrip1.BackColor = System.Drawing.SystemColors.InactiveBorder;
            StartupFoundation.Controls.Add(toolPanel);
            // The side buttons and the menu strip become children of the tool panel, so they move
            // with it when it slides in or out.
            toolPanel.Controls.Add(sideButtonsFlowLayout);
            toolPanel.Controls.Add(MainMnuStrip);
            MainMnuStrip.Visible = false;
            MainMnuStrip.Dock = DockStyle.Top;
            // Every top-level menu shows in the panel's width on two rows. Set after Dock, which
            // under Mono puts the strip back to a single row.
            MainMnuStrip.LayoutStyle = ToolStripLayoutStyle.Flow;

            toolPanel.Controls.Add(toggleFullScrCtrl);
            toggleFullScrCtrl.Location = new Point(sideButtonsFlowLayout.Width + TEMPORARY_PERIOD, MainMnuStrip.Height + 3);
            toggleFullScrCtrl.Anchor = AnchorStyles.Top | AnchorStyles.Left;


            toolPanel.Controls.Add(toggleTabsVisibleBtn);
            // Places the tabs toggle to the right of the full-screen toggle. Both sit one row
            // below the menu strip, with 5-pixel gaps.
            toggleTabsVisibleBtn.Location = new Point(sideButtonsFlowLayout.Width + 5 + toggleFullScrCtrl.Width + 5, MainMnuStrip.Height + 3);
            toggleTabsVisibleBtn.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            toggleOpenToolsBtn.Location = new Point(4, 4);
            // The side buttons start at Y 116. Opening the panel moves them 42 pixels down and
            // collapsing moves them 42 pixels up, so their Y depends on how the panel has been
            // toggled.
            sideButtonsFlowLayout.Location = new Point(2, 116);
            sideButtonsFlowLayout.Margin = new Padding(0);
            sideButtonsFlowLayout.Anchor = AnchorStyles.Top;
            sideButtonsFlowLayout.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            sideButtonsFlowLayout.Visible = true;
            sideButtonsFlowLayout.Enabled = true;

            toolPanel.Controls.Add(ZoomCtrlPanel);
            // Pins the zoom panel 5 pixels above the tool panel's bottom edge, just right of the
            // side buttons. ArrangeStartupLayout repeats this with a 1-pixel gap.
            ZoomCtrlPanel.Location = new Point(sideButtonsFlowLayout.Width + 5, toolPanel.Height - (ZoomCtrlPanel.Height + 5));

            toolPanel.Controls.Add(gFilterConfigurator);
            gFilterConfigurator.Location = gDefFoldoutLocation;

            ZoomTrackBar.Maximum = gZoomTrackBarMax;
            // The up-down and the track bar get the same maximum so they share one scale.
            // ZoomInCmd and ZoomOutCmd double both of them together.
            zoomMagnifyUD.Maximum = (decimal) gZoomTrackBarMax;

            // Restore the original work area.
            workAreaPanel.BackColor = Color.FromArgb(0xEC, 0xE9, 0xD8);
            workAreaPanel.Controls.Add(tabControl1);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Enabled = true; 
            StartupFoundation.Controls.Add(workAreaPanel);

            // And enable it all.
            StartupFoundation.Enabled = true;
            // Reading Handle makes WinForms create the panel's native window now, before the child
            // controls are shown.
            var startupFoundationHandle = StartupFoundation.Handle;
            StartupFoundation.Visible = true;
            workAreaPanel.Enabled = true;
            workAreaPanel.Visible = true;
            toolPanel.Enabled = true;
            toolPanel.Visible = true;
            sideButtonsFlowLayout.Enabled = true;
            sideButtonsFlowLayout.Visible = true;
            statusStrip1.Enabled = true;
            statusStrip1.Visible = true;
            ZoomCtrlPanel.Enabled = true;
            ZoomCtrlPanel.Visible = true;
            gFilterConfigurator.Enabled = true;

            // ArrangeStartupLayout returns early while gFoundationPanel is null, so layout passes
            // that run before this point leave the controls where they are.
            gFoundationPanel = StartupFoundation;

            // Assign global controls.
            gStatusStrip = statusStrip1;
            // All later methods reach these controls through the g-prefixed fields. gToolPanel and
            // toolPanel, for example, are the same object from here on.
            gWorkSpace = workAreaPanel;
            gToolPanel = toolPanel;
            gSideButtonsFlowLayout = sideButtonsFlowLayout;
            gMenuStrip = MainMnuStrip;
            gTabControl = tabControl1;


            // At startup, all the physical controls get made invisible and detached.
            // Above, the "StartupFoundation" panel is created and filled with those
            // previously set up controls.  Keep a list of these GUI controls so they
            // can be handled when the startup sequence in that panel is concluded.
            InitialWindowControls = currentWindowsControls = ctrls;
        }
        protected void StartupFoundation_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Each layout pass of the form runs whatever handler is assigned to OnArrange.
        /// ToolBoxAnimationStart unhooks this handler for the length of the slide animation.
        /// </summary>
        private void Form1_Layout(object sender, LayoutEventArgs e)
        {
            if (OnArrange != null) OnArrange();
        }

        private void Form1_Resize(object sender, EventArgs e)
        {
            if (OnArrange != null) OnArrange();

            // After the form is resized, the heads-up toolbar is moved back to its start position.
            HUDToStartPos();
        }

        /// <summary>
        /// Lays out the foundation panel: the status strip along the bottom, the tool panel on the
        /// right edge, and the work area filling what is left from the top-left corner. For
        /// example, with a 1000x700 panel, a visible 22-pixel status strip and an expanded width of
        /// 300, the tool panel is 300x678 at X 700 and the work area is 700x678. If the panel is
        /// collapsed with a peek width of 30, it sits at X 970 and the work area is 970 wide.
        /// </summary>
        public void ArrangeStartupLayout()
        {
            // The whole pass is skipped while gSuspendResize is set, and the controls keep their
            // current bounds.
            if (gSuspendResize) return;

            if (gFoundationPanel == null) return;

            int leftSideAux = 0;
            int statBarHeight = 0;
            int rtSideAux = 0;
            
            // A hidden status strip adds nothing to the reserved height, so the tool panel and
            // work area extend to the bottom.
            if (gStatusStrip.Visible)
                statBarHeight += statusStrip1.Height;

            int width = gFoundationPanel.Width;
            int height = gFoundationPanel.Height;

            gStatusStrip.Location = new Point(0, height - gStatusStrip.Height);
            gStatusStrip.Size = new Size(width, gStatusStrip.Height);
            // The tool panel always gets its expanded width. When collapsed, only its left peek
            // strip shows, because it is pushed past the right edge.
            gToolPanel.Size = new Size(gCurrTBMetrics.toolPanelWidthExpanded, height - (leftSideAux + statBarHeight));

            ZoomCtrlPanel.Location = new Point(gSideButtonsFlowLayout.Width + 5, gToolPanel.Height - (ZoomCtrlPanel.Height + 1));
            gFilterConfigurator.Location = new Point(gDefFoldoutLocation.X, gDefFoldoutLocation.Y);

            // When collapsed, only toolPanelPeekWidth pixels of the panel stay inside the window,
            // and the tool strip is hidden.
            if (gCurrTBMetrics.toolPanelCollapsed)
            {
                gToolPanel.Location = new Point(width - gCurrTBMetrics.toolPanelPeekWidth, 0);
                toolStrip1.Visible = false;
            }
            else
            {
                gToolPanel.Location = new Point(width - gToolPanel.Width, 0);
                toolStrip1.Visible = true;
                // When expanded, the two toggle buttons sit 5 pixels below the menu strip plus the
                // tool strip, and the clock label follows just right of the tabs toggle.
                toggleFullScrCtrl.Location = new Point(toggleFullScrCtrl.Location.X, MainMnuStrip.Height + toolStrip1.Height + 5);
                toggleTabsVisibleBtn.Location = new Point(toggleTabsVisibleBtn.Location.X, MainMnuStrip.Height + toolStrip1.Height + 5);

                LittleClockLabel.Location = new Point(toggleTabsVisibleBtn.Location.X + toggleTabsVisibleBtn.Width,
                                                            toggleTabsVisibleBtn.Location.Y + 5);
                LittleClockLabel.Text = "";
                LittleClockLabel.Visible = true;
                // While the slide show settings are open, the slide show panel takes the default
                // foldout spot, and the current foldout section is stacked 8 pixels below it.
                if (gSlideShowConfigOpen)
                {
                    SlideShowPanel.Location = gDefSlideShowPanelLocation;

                    if (gCurrentFoldoutSection != null)
                    {
                        ((Control)gCurrentFoldoutSection).Location =
                                                new Point(gDefFoldoutLocation.X, gDefFoldoutLocation.Y + SlideShowPanel.Height + 8);
                    }
                }
            }

            // The work area gives up width only for the part of the tool panel that is visible. A
            // hidden panel leaves rtSideAux at 0, so the work area spans the full width.
            if (gToolPanel.Visible)
            {
                if (gCurrTBMetrics.toolPanelCollapsed)
                {
                    rtSideAux += gCurrTBMetrics.toolPanelPeekWidth;
                }
                else
                {
                    rtSideAux = gToolPanel.Width;
                }
            }

            gWorkSpace.Size = new Size(width - (rtSideAux + leftSideAux), height - (statBarHeight + leftSideAux));
            gWorkSpace.Location = new Point(0, 0);
        }

        /// <summary>
        /// Switches between a sizable window and a borderless maximized one. The form is hidden
        /// while its border changes and shown afterward. Going back to Sizable leaves WindowState
        /// unchanged, so imgWnd_DoubleClick sets it to Normal itself.
        /// </summary>
        private void ToggleFullScrCmd()
        {
            this.Hide();

            if (this.FormBorderStyle == FormBorderStyle.Sizable)
            {
                this.FormBorderStyle = FormBorderStyle.None;
                this.WindowState = FormWindowState.Maximized;
            }
            else
            {
                this.FormBorderStyle = FormBorderStyle.Sizable;
            }

            this.Show();
        }

        private void toggleStatBarOnOff_Click(object sender, EventArgs e)
        {
            ToggleStatusBarOnOffCmd();
        }

        /// <summary>
        /// Flips the status strip's visibility, then runs layout on the foundation panel and the
        /// form so ArrangeStartupLayout-style sizing can reclaim or reserve the strip's height. The
        /// tool panel is refreshed so its painted border matches the new height.
        /// </summary>
        private void ToggleStatusBarOnOffCmd()
        {
            gStatusStrip.Visible = !gStatusStrip.Visible;
            gFoundationPanel.PerformLayout();
            this.PerformLayout();
            gToolPanel.Refresh();
        }

        private void hideTabsLabel_Click(object sender, EventArgs e)
        {
            ToggleTabsVisibleCmd();
        }

        /// <summary>
        /// Switches between showing all tabs and showing one image window alone in the work area.
        /// The window is moved between the selected tab page and gWorkSpace, and gImgWndUnAttached
        /// remembers it while it is outside the tab control.
        /// </summary>
        private void ToggleTabsVisibleCmd()
        {
            TabPage tp = null;
            ImageTabPageInfo iPageInfo = null;


            // Get the current tab, so we can restore the window to that
            // page when we reopen the tab controller.
            if (gTabControl.TabCount == 0)
                return;

            // Get the current tab so, when we switch to single window mode,
            // we know where it goes, and when we switch back to multi-window
            // mode, we know which tab it goes in.
            tp = gTabControl.TabPages[gTabControl.SelectedIndex];

            // A page without a Tag leaves iPageInfo null. Leaving single-window mode still works,
            // but entering it is then skipped, and the tabs stay shown.
            if (tp.Tag != null)
                iPageInfo = (ImageTabPageInfo)tp.Tag;
            // Else, this will allow us to exit single-window mode and
            // go into multi-window mode instead of crashing.

            // We're currently in single-window mode.  Return to multi-window mode.
            if (gTabControlState == TabControlState.SingleWindowMode)
            {
                // By this time, the image window has been exited into single window
                // mode.  We have to put it back in the list of tabs.
                if (gImgWndUnAttached != null)
                {
                    // Put the image window back under the tab
                    // control's controls, surrending to the appropriate page in the controller.
                    gWorkSpace.Controls.Remove(gImgWndUnAttached);
                    // The window goes back to whichever page is selected now. While the tab
                    // control is hidden, that is normally the page it came from.
                    gImgWndUnAttached.Parent = tp;
                    tp.Controls.Add(gImgWndUnAttached);
                    gImgWndUnAttached.Dock = DockStyle.Fill;
                }

                gTabControl.Enabled = true;
                gTabControl.Visible = true;

                // We're now back in multi-window mode.  Next time we switch to
                // single-window mode, we need to take whatever the current imgwindow is
                // and break it out into single-window mode.
                gTabControlState = TabControlState.MultiTabMode;
            }

            // If we were in multi-window mode, switch to single-window mode.
            else if (gTabControlState == TabControlState.MultiTabMode)
            {
                // And bring out with the image window currently displayed.
                if (tp != null && (iPageInfo != null))
                {
                    // Hide the multi-tab controller.
                    gTabControl.Visible = false;
                    gTabControl.Enabled = false;

                    gImgWndUnAttached = iPageInfo.imgwnd;

                    tp.Controls.Remove(iPageInfo.imgwnd);
                    // Both Parent and Controls.Add are set. gWorkSpace and workAreaPanel refer to
                    // the same panel after InitStartupAssembly.
                    gImgWndUnAttached.Parent = workAreaPanel;
                    gImgWndUnAttached.Visible = true;
                    gWorkSpace.Controls.Add(gImgWndUnAttached);

                    // Once this is attached, the tabpage should hold no controls and no imgWnds,
                    // but only the image information, which always manages the imgWnd instance
                    // that is attached to it. We should be able to use that
                    // info at any time to put the current instance back under a tab page.
                    gTabControlState = TabControlState.SingleWindowMode;
                }
            }

            // Pending window messages are pumped so the moved controls settle before the form lays
            // itself out again.
            Application.DoEvents();
            this.PerformLayout();
        }

        private void openFileBtn_Click(object sender, EventArgs e)
        {
            OnOpenFilesCmd();
        }

        private void prevFileBtn_Click(object sender, EventArgs e)
        {
            NavigateCmd(DirectoryNavigationDir.backward);
        }

        private void nextFileBtn_Click(object sender, EventArgs e)
        {
            NavigateCmd(DirectoryNavigationDir.forward);
        }

        private void zoomPlus_Click(object sender, EventArgs e)
        {
            ZoomInCmd();
        }

        /// <summary>
        /// Multiplies the active window's zoom by its ZoomInIncrement and shows the result as a
        /// percentage. For example, a zoom of 1.5 times an increment of 1.25 gives 1.875, which is
        /// 187 percent. If the up-down's maximum is 100, the loop doubles it to 200 before the
        /// value is set.
        /// </summary>
        private void ZoomInCmd()
        {
            ImgWindow.imgWnd imgWnd = ActiveImageWindow();

            // Without an active image window the command does nothing.
            if (imgWnd == null)
                return;

            double incr = imgWnd.ZoomInIncrement;

            double zr = imgWnd.Zoom;
            zr = zr * incr;
            imgWnd.Zoom = (float)zr;

            int test = (int)(imgWnd.Zoom * 100.0f);
            // A NumericUpDown throws if Value is set above Maximum. The maximum is doubled, with
            // the track bar kept in step, until the percentage fits below it.
            while (test >= zoomMagnifyUD.Maximum)
            {
                zoomMagnifyUD.Maximum = zoomMagnifyUD.Maximum * 2;
                ZoomTrackBar.Maximum = (int)zoomMagnifyUD.Maximum;
            }
            zoomMagnifyUD.Value = (int)(imgWnd.Zoom * 100.0f);

        }

        private void zoomMinusBtn_Click(object sender, EventArgs e)
        {
            ZoomOutCmd();
        }

        /// <summary>
        /// Works like ZoomInCmd, but multiplies by the window's ZoomOutIncrement and shows the new
        /// percentage.
        /// </summary>
        private void ZoomOutCmd()
        {
            ImgWindow.imgWnd imgWnd = ActiveImageWindow();

            if (imgWnd == null)
                return;

            var incr = imgWnd.ZoomOutIncrement;

            double zr = imgWnd.Zoom;
            zr = zr * incr;
            imgWnd.Zoom = (float)zr;

            int test = (int)(imgWnd.Zoom * 100.0f);
            while (test >= zoomMagnifyUD.Maximum)
            {
                zoomMagnifyUD.Maximum = zoomMagnifyUD.Maximum * 2;
                ZoomTrackBar.Maximum = (int)zoomMagnifyUD.Maximum;
            }

            zoomMagnifyUD.Value = (int)(imgWnd.Zoom * 100.0f);
            zoomMagnifyUD.Value = (int)(imgWnd.Zoom * 100.0f);

        }

        /// <summary>
        /// The fit mode is applied to the active window first. The preference is then saved as the
        /// default placement, even when no image window is open.
        /// </summary>
        private void oneToOneBtn_Click(object sender, EventArgs e)
        {
            OneToOneCmd();
            gUserPrefsStatic.defaultImagePlacement = ImgWindow.imgWnd.SubViewMode.NoFit;
            gAppPrefManStatic.WritePreferenceData();
        }

        /// <summary>
        /// AddMode and DefaultSubViewMode both get the same mode, and ForceRepaint redraws the
        /// image at its new placement. ToWidthCmd, ToHeightCmd and BestFitCmd follow the same three
        /// steps with their own mode.
        /// </summary>
        private void OneToOneCmd()
        {
            ImgWindow.imgWnd imgWnd = ActiveImageWindow();

            if (imgWnd == null)
                return;

            imgWnd.AddMode(ImgWindow.imgWnd.SubViewMode.NoFit);
            imgWnd.DefaultSubViewMode = ImgWindow.imgWnd.SubViewMode.NoFit;
            imgWnd.ForceRepaint();
        }

        /// <summary>
        /// Applies fit-to-width to the active window and stores it as the saved default placement.
        /// </summary>
        private void toWidthBtn_Click(object sender, EventArgs e)
        {
            ToWidthCmd();
            gUserPrefsStatic.defaultImagePlacement = ImgWindow.imgWnd.SubViewMode.ToWidth;
            gAppPrefManStatic.WritePreferenceData();
        }

        private void ToWidthCmd()
        {
            ImgWindow.imgWnd imgWnd = ActiveImageWindow();

            if (imgWnd == null)
                return;

            imgWnd.AddMode(ImgWindow.imgWnd.SubViewMode.ToWidth);
            imgWnd.DefaultSubViewMode = ImgWindow.imgWnd.SubViewMode.ToWidth;
            imgWnd.ForceRepaint();

        }

        /// <summary>
        /// Applies fit-to-height to the active window and stores it as the saved default placement.
        /// </summary>
        private void toHeightBtn_Click(object sender, EventArgs e)
        {
            ToHeightCmd();
            gUserPrefsStatic.defaultImagePlacement = ImgWindow.imgWnd.SubViewMode.ToHeight;
            gAppPrefManStatic.WritePreferenceData();
        }

        private void ToHeightCmd()
        {
            ImgWindow.imgWnd imgWnd = ActiveImageWindow();

            if (imgWnd == null)
                return;

            imgWnd.AddMode(ImgWindow.imgWnd.SubViewMode.ToHeight);
            imgWnd.DefaultSubViewMode = ImgWindow.imgWnd.SubViewMode.ToHeight;
            imgWnd.ForceRepaint();
        }

        /// <summary>
        /// Applies best fit to the active window and stores it as the saved default placement.
        /// </summary>
        private void bestFitBtn_Click(object sender, EventArgs e)
        {
            BestFitCmd();
            gUserPrefsStatic.defaultImagePlacement = ImgWindow.imgWnd.SubViewMode.BestFit;
            gAppPrefManStatic.WritePreferenceData();
        }

        private void BestFitCmd()
        {
            ImgWindow.imgWnd imgWnd = ActiveImageWindow();

            if (imgWnd == null)
                return;

            imgWnd.AddMode(ImgWindow.imgWnd.SubViewMode.BestFit);
            imgWnd.DefaultSubViewMode = ImgWindow.imgWnd.SubViewMode.BestFit;
            imgWnd.ForceRepaint();
        }

        private void ToggleScrollBarShowBtn_Click(object sender, EventArgs e)
        {
            ToggleScrollsCmd();
        }

        /// <summary>
        /// Flips scroll bar visibility on the active image window only. With no window open,
        /// nothing happens.
        /// </summary>
        private void ToggleScrollsCmd()
        {
            ImgWindow.imgWnd imgWnd = ActiveImageWindow();

            if (imgWnd == null)
                return;

            imgWnd.ScrollBarsVisible = !imgWnd.ScrollBarsVisible;
        }

        /// <summary>
        /// Toggles a bare full-screen view. From borderless, it restores the border, tabs, status
        /// bar and open tool panel, and sets the window to Normal. From the normal view, it hides
        /// the tabs, collapses the panel, hides the status bar and goes full screen. In that case
        /// the panel and status bar change only if the tabs were visible. The image window is
        /// disabled while this runs and enabled again at the end.
        /// </summary>
        public void imgWnd_DoubleClick()
        {
            bool reactivate = false;
            ImgWindow.imgWnd iWnd = ActiveImageWindow();

            if (iWnd != null)    // See if any windows are open
                iWnd.Enabled = false;   // Ignore keystrokes while processing this double click.


            // While fades are on, the form fades out before the change and back in afterward.
            // gFadeAnimationsOn is cleared in between and set again once the fade-in starts.
            if (gFadeAnimationsOn)
            {
                reactivate = true;
                gFadeAnimationsOn = false;
                new Fader(this, FadeStyle.FadeOutOnly, DBLCLCK_FADING_MILLISECS,
                                DBLCLCK_FADING_MILLISECS, 0, 0, false);
            }

            if (this.FormBorderStyle == FormBorderStyle.None)
            {
                ToggleFullScrCmd();

                if (!gTabControl.Visible)
                    ToggleTabsVisibleCmd();

                if (!gStatusStrip.Visible)
                    ToggleStatusBarOnOffCmd();

                if (gCurrTBMetrics.toolPanelCollapsed)
                    ToolPanelInOut(25);

                this.WindowState = FormWindowState.Normal;
            }
            else
            {
                if (gTabControl.Visible)
                {
                    ToggleTabsVisibleCmd();
                    // Collapsing happens at once inside ToolPanelInOut, with no animation.
                    if (!gCurrTBMetrics.toolPanelCollapsed)
                        ToolPanelInOut(25);

                    if (gStatusStrip.Visible)
                        ToggleStatusBarOnOffCmd();
                }

                ToggleFullScrCmd();
            }


            if (reactivate)
            {
                new Fader(this, FadeStyle.FadeInOnly, DBLCLCK_FADING_MILLISECS,
                            DBLCLCK_FADING_MILLISECS, 1, 0, false);
                gFadeAnimationsOn = true;
            }

            if (iWnd != null)
                iWnd.Enabled = true;
        }

        private void sideButtonsFlowLayout_DoubleClick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Enables side buttons by name. NoFileOpenSet enables only the five buttons whose names
        /// contain the listed substrings and leaves the others as they are. All enables every child
        /// of the flow layout. No branch disables anything.
        /// </summary>
        internal void EnableSideButtons(SideButtonSet buttonSet)
        {
            if (buttonSet == SideButtonSet.NoFileOpenSet)
            {
                // Set the reachable buttons to be with color and enable.
                foreach (Control ctrl in gSideButtonsFlowLayout.Controls)
                {
                    if (ctrl.Name.Contains("nextBtn"))
                        ctrl.Enabled = true;

                    if (ctrl.Name.Contains("prevBtn"))
                        ctrl.Enabled = true;

                    if (ctrl.Name.Contains("openFileBtn"))
                        ctrl.Enabled = true;

                    if (ctrl.Name.Contains("showHideStatusBarBtn"))
                        ctrl.Enabled = true;

                    if (ctrl.Name.Contains("openShowToolBoxBtn"))
                        ctrl.Enabled = true;
                }
            }
            else if (buttonSet == SideButtonSet.All)
            {
                foreach (Control ctrl in gSideButtonsFlowLayout.Controls)
                {
                    ctrl.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Puts the startup foldout into the tool panel as the current foldout section, then
        /// restores the saved form size and location from the user preferences.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            gCurrentFoldoutSection = StartupFoldout;
            gToolPanel.Controls.Add(gCurrentFoldoutSection);

            this.Size = gUserPrefsStatic.mainFormSize;
            this.Location = gUserPrefsStatic.formLocation;
        }

        private void openShowToolBoxBtn_Click(object sender, EventArgs e)
        {
            ToolPanelInOut(gAnimPanelMoveAmt);
        }

        /// <summary>
        /// A press counts only inside toolPanelHotRect, which toolPanel_Paint last computed in tool
        /// panel coordinates.
        /// </summary>
        private void toolPanel_MouseDown(object sender, MouseEventArgs e)
        {
            if (gCurrTBMetrics.toolPanelHotRect.Contains(e.Location))
            {
                ToolPanelInOut(gAnimPanelMoveAmt);
            }
        }

        /// <summary>
        /// Starts the opening slide with a 1 ms WinForms timer. A new timer is created and hooked
        /// to AnimationTimer_Tick on every call. The panel's paint handler and the form's Layout
        /// handler stay unhooked until the slide ends, so no decorative outline is drawn and no
        /// layout pass runs OnArrange mid-slide.
        /// </summary>
        private void ToolBoxAnimationStart(int animationRate)
        {
            // Slide the toolpanel into the viewarea of the main window.
            if (gCurrTBMetrics.toolPanelCollapsed)
            {
                gToolBoxAnimType = ToolBoxAnimType.opening;
                // Turn off the callback that draws the decorative outline around the sheathed panel.
                gToolPanel.Paint -= new PaintEventHandler(toolPanel_Paint);
                this.Layout -= new LayoutEventHandler(Form1_Layout);
                gAnimationTimer = new System.Windows.Forms.Timer();
                gAnimationTimer.Tick += new EventHandler(AnimationTimer_Tick);

                // A non-positive rate keeps the previous step size in gAnimPanelMoveAmt.
                if (animationRate > 0) gAnimPanelMoveAmt = animationRate;

                gAnimationTimer.Interval = 1;
                gAnimationTimer.Start();
            }
            else
            {
                gToolBoxAnimType = ToolBoxAnimType.closing;
            }
        }

        /// <summary>
        /// Each tick moves the tool panel left by gAnimPanelMoveAmt until its X is no greater than
        /// the width minus its own width, then snaps it to that position. For example, with a width
        /// of 1000, a panel width of 300, a start X of 970 and a step of 25, eleven ticks reach 695
        /// and the twelfth snaps it to 700.
        /// </summary>
        public void AnimationTimer_Tick(object sender, EventArgs e)
        {
            int width;

            // Get refined width from the window.
            if (this.FormBorderStyle != FormBorderStyle.None)
            {
                width = ClientSize.Width;
            }
            else
            {
                width = this.Bounds.Width;
            }

            // We're opening the toolpanel.
            if (gToolBoxAnimType == ToolBoxAnimType.opening)
            {
                Point testPnt = gToolPanel.Location;

                if (testPnt.X > (width - gToolPanel.Width))
                {
                    gToolPanel.Location = new Point(gToolPanel.Location.X - gAnimPanelMoveAmt, gToolPanel.Location.Y);
                }
                else
                {
                    // Stop the animation.
                    gToolBoxAnimationStarted = false;
                    gAnimationTimer.Stop();

                    // Get all the controls the correct location inside the tool panel.
                    gToolPanel.Location = new Point(width - gToolPanel.Width, gToolPanel.Location.Y);
                    gMenuStrip.Visible = true;
                    gMenuStrip.Enabled = true;

                    // Restore the click bar to the left of the panel.
                    gCurrTBMetrics.toolPanelCollapsed = false;
                    toggleOpenToolsBtn.Location = new Point(4, 50);

                    // Shift the tools buttons downward for this action.
                    gSideButtonsFlowLayout.Location = new Point(2, gSideButtonsFlowLayout.Location.Y + 42);

                    this.Layout += new LayoutEventHandler(Form1_Layout);
                    this.PerformLayout();

                    gToolPanel.Paint += new PaintEventHandler(toolPanel_Paint);
                    gToolPanel.Refresh();
                }
            }
        }

        /// <summary>
        /// Opening is delegated to the timer animation and guarded by gToolBoxAnimationStarted, so
        /// repeated clicks during a slide are ignored. Collapsing happens at once: the flag is set,
        /// the menu is hidden, the toggle button and side buttons move up, and the form lays itself
        /// out again.
        /// </summary>
        private void ToolPanelInOut(int animationRate)
        {
            if (gToolBoxAnimationStarted)
                return;

            // If we're sliding it back in horizontally, then do it all here.
            if (gCurrTBMetrics.toolPanelCollapsed)
            {
                gToolBoxAnimationStarted = true;
                ToolBoxAnimationStart(animationRate);
                return;
            }

            int currIndex = 0;
            // The selected tab page is hidden during the collapse and shown again afterward. Both
            // steps are skipped when there are no pages.
            if (gTabControl.TabPages.Count > 0)
            {
                currIndex = gTabControl.SelectedIndex;
                gTabControl.TabPages[currIndex].Hide();
            }

            gCurrTBMetrics.toolPanelCollapsed = true;
            gMenuStrip.Visible = false;
            toggleOpenToolsBtn.Location = new Point(4, 5);
            gSideButtonsFlowLayout.Location = new Point(2, gSideButtonsFlowLayout.Location.Y - 42);
            if (gTabControl.TabPages.Count > 0)
                gTabControl.TabPages[currIndex].Show();
            PerformLayout();
            gToolPanel.Invalidate();


            var myWnd = ActiveImageWindow();
            if ((myWnd != null) && myWnd.ScrollBarsVisible)
            {
                myWnd.Width += 1; myWnd.Width -= 1; // Here to just force a repaint on the current image.
            }
        }

        /// <summary>
        /// Draws the vertical "Open Tools" or "Close Tools" label with a faint offset shadow, the
        /// outline around the side-button column and, in educational mode, a full-screen hint.
        /// toolPanelHotRect is set to the text rectangle and then to the shadow rectangle for
        /// drawing, and finally to the whole-bar hotspot that toolPanel_MouseDown tests.
        /// </summary>
        private void toolPanel_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // The text rectangle's length is reset to 77 on every paint, and the final hotspot
            // uses the same length.
            gCurrTBMetrics.vDrawTxtRectLen = 77;

            Font f1 = new Font("Trebuchet MS", 8.0f,
                                System.Drawing.FontStyle.Regular);
            StringFormat strFormatter = new StringFormat(StringFormatFlags.DirectionVertical);

            // The background fill and the outline are drawn only once gUserMovingFormEnded is set.
            if (gUserMovingFormEnded)
                using (SolidBrush sbrush = new SolidBrush(gSideButtonsFlowLayout.BackColor))
                using (Pen pnTool = new Pen(sbrush))
                {
                    g.FillRectangle(sbrush, new Rectangle(1, 1, gSideButtonsFlowLayout.Width + 1, gToolPanel.Height));
                }


            // Prepare the rectangle of hits and make it available.
            string tx = "";

            // The label starts vDrawTxtIndent pixels below the toggle button. For example, a
            // button at Y 5 with height 30 and an indent of 4 gives a top of 39.
            int txtRectTop = toggleOpenToolsBtn.Location.Y + toggleOpenToolsBtn.Height + gCurrTBMetrics.vDrawTxtIndent;

            gCurrTBMetrics.toolPanelHotRect = new Rectangle(gCurrTBMetrics.vDrawTxtIndent,
                                                txtRectTop,
                                                gCurrTBMetrics.vDrawTxtRectWidth,
                                                gCurrTBMetrics.vDrawTxtRectLen);

            if (gCurrTBMetrics.toolPanelCollapsed)
            {
                tx = "Open Tools";
            }
            else
            {
                tx = "Close Tools";
            }

            // Draw the main texts for the bar and the shadow.
            e.Graphics.DrawString(tx, f1, Brushes.Black, gCurrTBMetrics.toolPanelHotRect, strFormatter);

            gCurrTBMetrics.toolPanelHotRect = new Rectangle(gCurrTBMetrics.vDrawTxtIndent + 1,
                                                txtRectTop + 1,
                                                gCurrTBMetrics.vDrawTxtRectWidth,
                                                gCurrTBMetrics.vDrawTxtRectLen);

            Color col = Color.FromArgb(64, 32, 32, 32);
            using (SolidBrush blb = new SolidBrush(col))
            {
                e.Graphics.DrawString(tx, f1, blb, gCurrTBMetrics.toolPanelHotRect, strFormatter);
            }


            // Set the hot spot for the whole bar.
            gCurrTBMetrics.toolPanelHotRect = new Rectangle(0, (int)(txtRectTop - gCurrTBMetrics.vDrawTxtIndent - 1),
                                                            gCurrTBMetrics.toolPanelPeekWidth + 4,
                                                            gCurrTBMetrics.vDrawTxtRectLen);


            // Draw a boundary around the whole thing.
            if (gUserMovingFormEnded)
                using (SolidBrush snb = new SolidBrush(gCurrTBMetrics.decorativeRectColor))
                using (Pen peD = new Pen(snb))
                {
                    g.DrawRectangle(peD, 0, 0, gSideButtonsFlowLayout.Width + 2, gToolPanel.Height - 1);

                    // The hint below the side buttons appears only with an image open, in
                    // educational mode, and while the form is borderless or maximized.
                    if ((ActiveImageWindow() != null) && (gEducationalMode))
                    {
                        if (this.FormBorderStyle == FormBorderStyle.None || this.WindowState == FormWindowState.Maximized)
                        {
                            Rectangle rtPadd1 = new Rectangle((int) (gCurrTBMetrics.vDrawTxtIndent - 3), gSideButtonsFlowLayout.Location.Y + (int) (sideButtonsFlowLayout.Height + gCurrTBMetrics.vDrawTxtIndent),
                                                                (int)(gSideButtonsFlowLayout.Width - (gCurrTBMetrics.vDrawTxtIndent + 3)),
                                                                (int)(gToolPanel.Height - gSideButtonsFlowLayout.Location.Y - gSideButtonsFlowLayout.Height - (gCurrTBMetrics.vDrawTxtIndent + 6)));

                            tx = "double-click for HUD";
                            e.Graphics.DrawString(tx, f1, Brushes.Black, rtPadd1, strFormatter);
                        }
                    }
                }

            // Clean up.
            f1.Dispose();
            strFormatter.Dispose();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Enters heads-up mode: the tool panel, status bar and tabs are hidden and the form goes
        /// full screen, then the floating toolbar is shown. Nothing happens when no image window is
        /// open or when printing has registered the heads-up display.
        /// </summary>
        private void toolPanel_DoubleClick(object sender, EventArgs e)
        {
            // No images -> no hud!
            if (ActiveImageWindow() == null) return;

            // No hud for printing (immunity to focus shifting)
            if (PrintingClass.CheckPrintRegistration("Heads up display")) return;

            // Hide the toolpanel.
            gToolPanel.Visible = false;

            // Turn off these controls.
            if (gStatusStrip.Visible)
                ToggleStatusBarOnOffCmd();

            // Turn off the Viewing Tabs
            if (tabControl1.Visible)
                ToggleTabsVisibleCmd();

            // Toggle the full screen view option.
            if (this.FormBorderStyle == FormBorderStyle.Sizable)
                ToggleFullScrCmd();

            // The toolbar is created and its events are wired only the first time, so later
            // entries reuse the same instance without adding handlers again.
            if (HeadsUpToolBar == null)
            {
                HeadsUpToolBar = new HeadsUpForm();

                HeadsUpToolBar.HudDoubleClicked += HeadsUpToolBar_HudDoubleClicked;
                HeadsUpToolBar.HudLocationChanged += HeadsUpToolBar_HudLocationChanged;
                HeadsUpToolBar.HudNextBtnClicked += HeadsUpToolBar_NextBtnClicked;
                HeadsUpToolBar.HudHideStatBarBtnClicked += HeadsUpToolBar_ToggleStatBarClicked;
                HeadsUpToolBar.HudPrevBtnClicked += HeadsUpToolBar_PrevBtnClicked;
                HeadsUpToolBar.HudZoomInBtnClicked += HeadsUpToolBar_ZoomInBtnClicked;
                HeadsUpToolBar.HudZoomOutBtnClicked += HeadsUpToolBar_ZoomOutBtnClicked;
                HeadsUpToolBar.HudToHeightBtnClicked += HeadsUpToolBar_ToHeightClicked;
                HeadsUpToolBar.HudToWidthBtnClicked += HeadsUpToolBar_ToWidthClicked;
                HeadsUpToolBar.HudOpenFileBtnClicked += HeadsUpToolBar_OpenFileClicked;
                HeadsUpToolBar.HudBestFitBtnClicked += HeadsUpToolBar_BestFitClicked;
                HeadsUpToolBar.HudOneToOneBtnClicked += HeadsUpToolBar_OneToOneClicked;
                HeadsUpToolBar.HudDeleteBtnClicked += HeadsUpToolBar_DeleteBtnClicked;
                HeadsUpToolBar.HudMarkFileBtnClicked += HeadsUpToolBar_HudMarkFileBtnClicked;
                HeadsUpToolBar.HudToggleScrollBarsBtnClicked += HeadsUpToolBar_ToggleScrollBarsClicked;
            }

            HeadsUpToolBar.Show();

            // Messages are pumped so the toolbar has its real size before HUDToStartPos places it.
            Application.DoEvents();

            HUDToStartPos();

            // Let the image window open up all the way across the workspace viewer.
            gWorkSpace.Width = ClientSize.Width;

        }

        /// <summary>
        /// Forwards the toolbar's mark button to the side-button handler with a null sender.
        /// </summary>
        private void HeadsUpToolBar_HudMarkFileBtnClicked()
        {
            MarkBtn_Click(null, new EventArgs());
        }

        /// <summary>
        /// Leaves heads-up mode only while the tool panel is hidden: the panel is shown, the work
        /// area leaves room for its peek width, and the toolbar is hidden. The full-screen, tab and
        /// status bar changes made on entry are not undone here.
        /// </summary>
        private void HeadsUpToolBar_HudDoubleClicked()
        {
            if (!toolPanel.Visible)
            {
                // Restore the Side toolpanel
                gToolPanel.Visible = true;

                gWorkSpace.Width = ClientSize.Width - (int)gCurrTBMetrics.toolPanelPeekWidth;

                // Hide the floater
                if (HeadsUpToolBar.Visible)
                    HeadsUpToolBar.Visible = false;
            }
        }

        /// <summary>
        /// The toolbar's next button runs the same forward navigation as the side panel's next
        /// button.
        /// </summary>
        private void HeadsUpToolBar_NextBtnClicked()
        {
            NavigateCmd(DirectoryNavigationDir.forward);
        }


    }
}
