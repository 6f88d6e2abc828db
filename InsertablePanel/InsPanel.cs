/*
 * Hosts a media display panel inside a caller-supplied scrollable container and keeps it sized and
 * centred as the container changes, with a context-menu driven full-screen mode. InitializeDisplay
 * wires the main form and container, creates the panel and subscribes to resize events; container
 * resizes, the RealMediaSize setter and the end of a form drag all call AdjustInsertSizing. That
 * method measures the container space not taken by large sibling controls, then either places the
 * media at its zoomed size or scales it to fit, and both paths centre it and shift it past
 * controls on the top or left. DoFullScreenSetup and UnDoFullScreenSetup share saved form state,
 * the list of hidden controls and a flag that suppresses resizing while the layout is in flux;
 * teardown raises FullScreenTearDownEvent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace InsertablePanel 
{
    public partial class InsPanel : UserControl
    {
        /// <summary>
        /// InitializeDisplay must still be called before the sizing members are used, since the
        /// panel, container and form fields are only set there.
        /// </summary>
        public InsPanel()
        {
            InitializeComponent();
        }

        //  protected properties
        protected enum MediaSizeMode
        {
            FitToScreen,
            NoFit,
            Custom
        };

        /// <summary>
        /// Index into gCustomFitSizes used in Custom mode; 3 selects 0.4 there, and it must stay
        /// within the 28 entries of that array.
        /// </summary>
        protected int gCustomFitSizeIndex = 3;
        protected Panel gMediaDisplayPanel;
        protected ScrollableControl gBackgroundContainer;
        protected Form gMainForm;
        protected Size gUsersAvailableClientRect;
        protected Size gMediaOriginalSize;
        private double[] gCustomFitSizes;
        protected MediaSizeMode gSizeModeEnum;
        protected Size gRealContainerSize;
        /// <summary>
        /// Reset to 1.0 at each sizing pass and only taken from the custom table in Custom mode.
        /// </summary>
        protected double gZoomFactor = 1.0;
        protected FormWindowState gStateBeforeTheaterMode;
        protected FormBorderStyle gFormBSBeforeTheaterMode;
        /// <summary>
        /// These defaults apply only until DoFullScreenSetup first records the form's real location
        /// and size.
        /// </summary>
        protected Point gLocationBeforeTheaterMode = new Point(120, 74);
        protected Size gSizeBeforeTheaterMode = new Size(900, 625);
        /// <summary>
        /// When true, AdjustInsertSizing returns at once; it is set during a form drag and while
        /// full-screen changes rearrange the layout.
        /// </summary>
        private bool gNoResizeMediaWindow;
        /// <summary>
        /// True only after a full-screen entry that hid other controls; UnDoFullScreenSetup uses it
        /// to decide whether those controls and the menu items need restoring.
        /// </summary>
        private bool gTotalFullScreen;
        /// <summary>
        /// Controls hidden on entering full screen, so exit shows only these and leaves controls
        /// that were already hidden alone.
        /// </summary>
        private List<Control> gHiddenForFullScreen = new List<Control>();
        //  public Events
        public event EventHandler FullScreenTearDownEvent;

        //  public methods
        public virtual void InitializeDisplay(Form MainForm, ScrollableControl BackgroundPane)
        {
            gMainForm = MainForm;
            gBackgroundContainer = BackgroundPane;
            gUsersAvailableClientRect = BackgroundPane.Size;
            gBackgroundContainer.Resize += new EventHandler(gBackgroundContainer_Resize);

            // also subscribe to the main form's resize begin/end, so as to not 
            // recalculate sizing unnecessarily while the form is being resized.
            gMainForm.ResizeBegin += new EventHandler(MainForm_ResizeBegin);
            gMainForm.ResizeEnd += new EventHandler(MainForm_ResizeEnd);

            // The panel first fills the container's client area, and that size also becomes the
            // initial media size until RealMediaSize is set.
            gMediaDisplayPanel = new Panel();
            gMediaDisplayPanel.BorderStyle = BorderStyle.None;
            gMediaDisplayPanel.BackColor = Color.Transparent;
            // The full-screen menu is attached to the media panel, so it opens on a right-click
            // over the media.
            gMediaDisplayPanel.ContextMenuStrip = FSCmdsMenu;
            gBackgroundContainer.Controls.Add(gMediaDisplayPanel);

            gMediaDisplayPanel.Size = new Size(gBackgroundContainer.ClientSize.Width, gBackgroundContainer.ClientSize.Height);
            gMediaDisplayPanel.Location = new Point(0, 0);

            gMediaOriginalSize = gMediaDisplayPanel.Size;

            // Zoom steps for Custom mode, ascending from 0.25 to 10.0, picked by
            // gCustomFitSizeIndex.
            gCustomFitSizes = new double[]{0.25, .3, .33, 0.4, 0.5, 0.6, 0.66, 0.7, 0.75,
                                              0.8, 0.9, 1.0, 1.1, 1.2, 1.25, 1.3,
                                              1.4, 1.5, 1.75, 2.0, 2.25, 2.5, 3.0,
                                              3.5, 4.0, 5.0, 7.5, 10.0};
        }
        //  protected properties
        protected MediaSizeMode MediaSizingMode
        {
            get
            {
                return gSizeModeEnum;
            }
            set
            {
                gSizeModeEnum = value;
            }
        }

        // used to set the real size of the media about to be inserted
        protected Size RealMediaSize
        {
            get
            {
                return gMediaOriginalSize;
            }
            set
            {
                // Setting the size triggers a sizing pass at once, so MediaSizingMode should be
                // set before this property to avoid a pass with the old mode.
                gMediaOriginalSize = value;
                AdjustInsertSizing();
            }
        }

        //  protected methods
        protected virtual void gBackgroundContainer_Resize(Object sender, EventArgs e)
        {
            AdjustInsertSizing();
        }
        protected virtual void MainForm_ResizeBegin(Object sender, EventArgs e)
        {
            // Resize events during the drag are ignored; ResizeEnd clears this and does a single
            // pass.
            gNoResizeMediaWindow = true;
        }
        protected virtual void MainForm_ResizeEnd(Object sender, EventArgs e)
        {
            gNoResizeMediaWindow = false;
            AdjustInsertSizing();
        }
        /// <summary>
        /// NoFit uses zoom 1.0 and Custom the table value, and either falls back to fitting when
        /// the zoomed media is not strictly smaller than the free space in both dimensions.
        /// Example: index 3 gives 0.4, so 1000x500 media becomes 400x200 and, in a 600x400 free
        /// area, is placed rather than fitted.
        /// </summary>
        protected virtual void AdjustInsertSizing()
        {
            if (gNoResizeMediaWindow)
                return;

            // The zoom is reset each pass so an earlier Custom value does not carry into
            // FitToScreen or NoFit.
            gZoomFactor = 1.0;
            gRealContainerSize = CalculateTrueClientSize();

            if (gSizeModeEnum == MediaSizeMode.FitToScreen)
            {
                FitMediaToContainerPanel();
            }
            else if (gSizeModeEnum == MediaSizeMode.NoFit)
            {
                // check to see if it needs fitting first
                if (gMediaOriginalSize.Width < gRealContainerSize.Width &&
                    gMediaOriginalSize.Height < gRealContainerSize.Height)
                {
                    PlaceDisplayForOriginalMedia();
                }
                else
                {
                    FitMediaToContainerPanel();
                }
                    
            }
            else if (gSizeModeEnum == MediaSizeMode.Custom)
            {
                gZoomFactor = gCustomFitSizes[gCustomFitSizeIndex];

                // users currenly selected media size is small enough to just
                // insert at those sizes
                if ((gMediaOriginalSize.Width * gZoomFactor) < gRealContainerSize.Width &&
                    (gMediaOriginalSize.Height * gZoomFactor) < gRealContainerSize.Height)
                {
                    PlaceDisplayForOriginalMedia();
                }
                else
                {
                    FitMediaToContainerPanel();
                }  
            }
        }

        protected virtual void PlaceDisplayForOriginalMedia()
        {

            // Casts truncate, so 0.33 on a 100-pixel width yields 33. With 600x400 free space and
            // a 400x200 display, the centred point is (100, 100) before the offset for other
            // controls.
            Size adjusted = new Size((int)(gMediaOriginalSize.Width * gZoomFactor), (int)(gMediaOriginalSize.Height * gZoomFactor));
            int width_difference = (gRealContainerSize.Width - adjusted.Width);
            int height_difference = (gRealContainerSize.Height - adjusted.Height);

            gMediaDisplayPanel.Size = adjusted;
            
            Point adjusted_location = new Point((int)(width_difference / 2.0), (int)(height_difference / 2.0));
            adjusted_location = AdjustLocationForOtherControls(adjusted_location);

            gMediaDisplayPanel.Location = adjusted_location;
        }
        protected virtual void FitMediaToContainerPanel()
        {
            // Scales by the smaller of the two ratios so the panel fills one dimension and keeps
            // the aspect ratio; media smaller than the space is scaled up too. The zoom factor
            // cancels out, so the result depends only on the media proportions and the free space.
            // Example: 800x600 media in 400x400 gives ratios 0.5 and 0.667, so width rules, the
            // panel becomes 400x300 and is placed at (0, 50).
            double gZoomWidth = gMediaOriginalSize.Width * gZoomFactor;
            double gZoomHeight = gMediaOriginalSize.Height * gZoomFactor;

            double width_differential = gRealContainerSize.Width / gZoomWidth;
            double height_differential = gRealContainerSize.Height / gZoomHeight;

            double new_width = 0.0;
            double new_height = 0.0;

            if (width_differential <= height_differential)
            {
                // fit based on width
                new_width = (width_differential * gZoomWidth);
                new_height = (width_differential * gZoomHeight);
            }
            else
            {
                new_width = height_differential * gZoomWidth;
                new_height = height_differential * gZoomHeight;
            }

            // Convert.ToInt32 rounds to the nearest integer, with halves to even, while the
            // location below uses truncating casts.
            gMediaDisplayPanel.Size = new Size(Convert.ToInt32(new_width),
                                               Convert.ToInt32(new_height));
            
            int zero_index_width_delta = (gRealContainerSize.Width - gMediaDisplayPanel.Width);
            int zero_index_height_delta = (gRealContainerSize.Height - gMediaDisplayPanel.Height);

            Point adjusted_location = new Point((int)(zero_index_width_delta / 2.0), 
                                                    (int)(zero_index_height_delta / 2.0));
            adjusted_location = AdjustLocationForOtherControls(adjusted_location);

            gMediaDisplayPanel.Location = adjusted_location;
        }

        /// <summary>
        /// takeOverScreen hides the form's other visible controls and resizes the container;
        /// without it only the form border and maximised state change. hidestrip also hides this
        /// control, which then takes no height and makes the context menu offer Exit instead of
        /// Full Screen.
        /// </summary>
        protected virtual void DoFullScreenSetup(bool takeOverScreen, bool hidestrip)
        {
            if (takeOverScreen)
            {
                gTotalFullScreen = true;
                // Sizing stays suppressed while controls are hidden and the border changes, then
                // one pass runs after the container has its final size.
                gNoResizeMediaWindow = true;

                if (hidestrip)
                    this.Hide();
                
                foreach (Control c in gMainForm.Controls)
                {
                    if (c != this && c != gMediaDisplayPanel && c != gBackgroundContainer && c.Visible)
                    {
                        gHiddenForFullScreen.Add(c);
                        c.Hide();
                    }
                }
            }

            // The form's state is saved after controls are hidden but before its border and window
            // state change, so UnDoFullScreenSetup can put size, location and window state back.
            gFormBSBeforeTheaterMode = gMainForm.FormBorderStyle;
            gSizeBeforeTheaterMode = gMainForm.Size;
            gStateBeforeTheaterMode = gMainForm.WindowState;
            gLocationBeforeTheaterMode = gMainForm.Location;

            gMainForm.FormBorderStyle = FormBorderStyle.None;
            gMainForm.WindowState = FormWindowState.Maximized;
            gMainForm.ControlBox = false;

            if (takeOverScreen)
            {
                int StripHeight = 0;
                // If this strip is still visible and docked at the top, the container starts below
                // it and loses its height; otherwise it covers the whole client area.
                if (this.Visible)
                    StripHeight = this.Height;

                if (!this.Visible)
                {
                    FullScreenCmd.Enabled = false;
                    exitFullScreenCmd.Enabled = true;
                    FullScreenCmd.Visible = false;
                    exitFullScreenCmd.Visible = true;
                }

                // When the container is the form itself it already spans the client area, so only
                // the sizing pass is needed.
                if (gBackgroundContainer != gMainForm)
                {
                    if (this.Dock == DockStyle.Top)
                    {
                        gBackgroundContainer.Location = new Point(0, StripHeight);
                    }
                    else
                    {
                        gBackgroundContainer.Location = new Point(0, 0);
                    }

                    gBackgroundContainer.Size = new Size(gMainForm.ClientSize.Width,
                                                           gMainForm.ClientSize.Height - StripHeight);
                    gNoResizeMediaWindow = false;

                    AdjustInsertSizing();
                }
                else
                {
                    gNoResizeMediaWindow = false;
                    AdjustInsertSizing();
                }
            }
        }

        /// <summary>
        /// Control restoration runs only after a full-screen entry with takeOverScreen, while the
        /// form border, window state, size and location are always put back and the tear-down event
        /// is always raised.
        /// </summary>
        protected virtual void UnDoFullScreenSetup()
        {
            if (gTotalFullScreen)
            {
                FullScreenCmd.Enabled = true;
                exitFullScreenCmd.Enabled = false;
                FullScreenCmd.Visible = true;
                exitFullScreenCmd.Visible = false;

                gNoResizeMediaWindow = true;

                // unsqueeze the containers z-ordering
                gMediaDisplayPanel.Dock = DockStyle.None;

                // Dock styles are saved before being cleared so this control and the container can
                // be re-docked after the hidden controls are shown again.
                DockStyle PanelDirection = this.Dock;
                DockStyle gBackgroundDockStyle = DockStyle.None;

                if (this.Dock != DockStyle.None)
                    this.Dock = DockStyle.None;

                if (gBackgroundContainer != gMainForm)
                {
                    gBackgroundDockStyle = gBackgroundContainer.Dock;
                    gBackgroundContainer.Hide();
                }

                if (this.Visible)
                    Hide();

                // Only the form controls hidden when full screen started are shown again.
                foreach (Control c in gMainForm.Controls)
                {
                    if (c != gMediaDisplayPanel && gHiddenForFullScreen.Contains(c))
                    {
                        c.Show();
                    }
                }
                // Clearing the list keeps a later full screen from re-showing controls recorded by
                // an earlier one.
                gHiddenForFullScreen.Clear();
                this.Show();

                this.Dock = PanelDirection;

                if (gBackgroundContainer != gMainForm)
                {
                    gBackgroundContainer.Show();
                    gBackgroundContainer.Dock = gBackgroundDockStyle;
                }
                gNoResizeMediaWindow = false;
            }
            gTotalFullScreen = false;

            // Window state is restored first, then size and location are set from the values saved
            // on entry.
            gMainForm.FormBorderStyle = FormBorderStyle.Sizable;
            gMainForm.WindowState = gStateBeforeTheaterMode;
            gMainForm.ControlBox = true;

            gMainForm.Size = gSizeBeforeTheaterMode;
            gMainForm.Location = gLocationBeforeTheaterMode;

            // Subscribers are told only after the form has been restored.
            if (FullScreenTearDownEvent != null)
                FullScreenTearDownEvent(this, new EventArgs());
        }

        /// <summary>
        /// Subtracts the space taken by visible sibling controls: one at least half the container
        /// width counts as a horizontal bar and removes its height, otherwise one at least half the
        /// height removes its width, and smaller controls are ignored. Example: in 800x600, an
        /// 800x30 toolbar and a 150x600 sidebar leave 650x570.
        /// </summary>
        private Size CalculateTrueClientSize()
        {
            int gUnavailableHeight = 0;
            int gUnavailableWidth = 0;

            // Before InitializeDisplay there is no container, so the free size is empty.
            if (gBackgroundContainer == null)
                return new Size(0, 0);

            foreach (Control c in gBackgroundContainer.Controls)
            {
                if (c != gMediaDisplayPanel && c.Visible)
                {
                    double width_ratio = (double)c.Width / gBackgroundContainer.ClientSize.Width;
                    double height_ratio = (double)c.Height / gBackgroundContainer.ClientSize.Height;

                    if (width_ratio >= 0.50)
                    {
                        gUnavailableHeight += c.Height;
                    }
                    else if (height_ratio >= 0.50)
                    {
                        gUnavailableWidth += c.Width;
                    }
                }
            }

            return new Size(gBackgroundContainer.ClientSize.Width - gUnavailableWidth,
                            gBackgroundContainer.ClientSize.Height - gUnavailableHeight);
        }
        /// <summary>
        /// Only controls in the top or left half push the media down or right; controls at the
        /// bottom or right reduce the free size but do not change the offset. This check skips
        /// hidden controls.
        /// </summary>
        private Point AdjustLocationForOtherControls(Point BeforeAdjustment)
        {
            Point retVal = new Point(BeforeAdjustment.X, BeforeAdjustment.Y);
            int unavailableHeight = 0;
            int unavailableWidth = 0;

            // Example: in a 600-high container, an 800-wide toolbar at Y 0 with height 30 moves
            // the media down by 30, while the same bar at Y 570 does not.
            int center_height = (int)(gBackgroundContainer.ClientSize.Height / 2.0);
            int center_width = (int)(gBackgroundContainer.ClientSize.Width / 2.0);

            foreach (Control c in gBackgroundContainer.Controls)
            {
                if (c != gMediaDisplayPanel && c.Visible)
                {
                    double width_ratio = (double)c.Width / gBackgroundContainer.ClientSize.Width;
                    double height_ratio = (double)c.Height / gBackgroundContainer.ClientSize.Height;

                    // The horizontal-bar test is tried first; a control failing it, such as a wide
                    // bar in the lower half, can still count as a left-hand column if it starts
                    // left of centre and is at least half as tall as the container.
                    if (c.Location.Y < center_height && width_ratio >= 0.50)
                    {
                        unavailableHeight += c.Height;
                    }
                    else if (c.Location.X < center_width && height_ratio >= 0.50)
                    {
                        unavailableWidth += c.Width;
                    }
                }
            }

            retVal = new Point(retVal.X + unavailableWidth, retVal.Y + unavailableHeight);

            return retVal;
        }

        protected virtual void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Exit is only enabled and shown once full screen has hidden this control.
            UnDoFullScreenSetup();
        }
        protected virtual void FullScreenCmd_Click(object sender, EventArgs e)
        {
            // Full Screen always takes over the screen and hides this strip.
            DoFullScreenSetup(true, true);
        }

    }
}
