/*
 * Shows a folder's files as a scrolling grid of thumbnails. One record per file caches its path,
 * date, length, built bitmap and selected flag, and a fixed page of Thumb child controls is reused
 * by assigning it new records as the user scrolls. Metrics works out columns, rows and gutters
 * from the control size, MakeThumbs creates the page and adds a scrollbar when the files outnumber
 * the cells, and ScrollThumbs repaints the page from its first visible index. A background worker
 * builds bitmaps starting from the visible page and shares the record array with the UI thread
 * under a lock, while a timer repaints the page until the bitmaps are ready. Clicks pass through a
 * selection computer whose events set the record flags, the running count and the matching cell,
 * and are then forwarded to subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.IO;
using System.Drawing.Imaging;
using System.ComponentModel;

namespace MyLibrary {
    /// <summary>
    /// Signature for the double-click relayed from a Thumb, carrying the file path and its record
    /// index.
    /// </summary>
    public delegate void ThumbGroupThumbDoubleClicked(string fileName, int index);
    /// <summary>
    /// Signature for per-item selection changes, raised once for each index a click or range
    /// affects.
    /// </summary>
    public delegate void TPThumbSelectionChangedDelegate(string filename, int index, bool selected);

    //-----------------------------------------------------------------------------
    public class ThumbGroup : UserControl {
        // start width control specific
        private SelectionComputerXP selComputer = null;
        /// <summary>
        /// One record per file in display order; an array index here is the image number used by
        /// Thumb.IndexNo, scroll positions and selection events.
        /// </summary>
        private thumbsRec[] gThumbsArr = null;
        /// <summary>
        /// The cell size asked for; Metrics starts from it on every layout.
        /// </summary>
        private Size gThumbNailSizeRequested = new Size(0, 0);
        /// <summary>
        /// The cell size Metrics settles on, which is smaller than the requested size when one cell
        /// cannot fit the available width or height.
        /// </summary>
        private Size gThumbnailSizeActual = new Size(0, 0);
        /// <summary>
        /// Half of the leftover space on each axis, added before the first column and row so the
        /// grid is centred.
        /// </summary>
        private Size gGutterSize = new Size(0, 0);
        private int gPadding = 3;                       // padding around thumbs
        private bool gScrollBarNeeded = false;
        private VScrollBar gVScrollBarCtrl = null;
        /// <summary>
        /// Record shown in the top-left cell. Scrolling always sets it to scrollbar value ×
        /// columns, and the ThumbGroupSize setter rounds it down to a multiple of the column count.
        /// </summary>
        private int gUpperLeftCornerImageIndex = 0;
        private int gNumImages = 0;
        private int gNumColumns = 0;
        private int gNumRows = 0;
        /// <summary>
        /// Corner index at which every visible record last had a bitmap; while the corner still
        /// equals it the timer skips repainting, and -1 means no page has been complete yet.
        /// </summary>
        private int gHaveFlashedPageOnCorner = -1; // 'refresh on idle' is not showing upleft corner img
        // end width control specific

        private BackgroundWorker MainBackgroundWorker;
        /// <summary>
        /// Runs CurrentPageMonitor, which builds bitmaps starting from the visible page; the
        /// constructor starts it.
        /// </summary>
        private BackgroundWorker BackgroundThumbFinisher = null;

        private ThumbGroupThumbDoubleClicked ThumbGroup_ThumbDoubleClicked;
        private TPThumbSelectionChangedDelegate ThumbGroup_ThumbSelectionChanged = null;
        /// <summary>
        /// Repaints the visible page while bitmaps are still being built; the Tag holds the tick
        /// count as a boxed int.
        /// </summary>
        private Timer RefreshTimer = null;

        /// <summary>
        /// Running count kept in step by the selection handlers, ForwardSelections and RemoveItem;
        /// GetSelectedIndices sizes its result from it.
        /// </summary>
        private int gSelectedItemsCount = 0;
        /// <summary>
        /// In simple mode every click reaches the selection computer as a Ctrl click without Shift,
        /// whatever keys are held.
        /// </summary>
        private bool gSelectSimple = true;
        /// <summary>
        /// Tracked from key events on both the group and each Thumb and read on every click in
        /// standard mode.
        /// </summary>
        private bool gShiftKeyDown = false, gCtrlKeyDown = false;
        /// <summary>
        /// Set only when CurrentPageMonitor leaves its loop; the timer stops once it sees this.
        /// </summary>
        private bool gAllThumbsPainted = false;
        /// <summary>
        /// Each flag is true while its worker's DoWork runs; CancelThumbBuilding polls the first
        /// and ResumeMakingThumbs checks the second.
        /// </summary>
        private bool gPageWorkerBusy = false, gMainWorkerBusy = false;
        /// <summary>
        /// Serialises bitmap building on the worker thread with RemoveItem and AddItem resizing the
        /// record array on the UI thread.
        /// </summary>
        private readonly object gThumbsLock = new object();

        /// <summary>
        /// Forwards subscriptions to the private delegate, which Thumb_DoubleClicked invokes.
        /// </summary>
        public event ThumbGroupThumbDoubleClicked OnThumbGroupThumbDoubleClicked {
            add { ThumbGroup_ThumbDoubleClicked += value; }
            remove { ThumbGroup_ThumbDoubleClicked -= value; }
        }

        public event TPThumbSelectionChangedDelegate TGThumbSelectionChanged {
            add { ThumbGroup_ThumbSelectionChanged += value; }
            remove { ThumbGroup_ThumbSelectionChanged -= value; }
        }

        /// <summary>
        /// Builds only the designer components; the public constructor chains here first.
        /// </summary>
        private ThumbGroup() {
            InitializeComponent();
        }

        /// <summary>
        /// The order is needed: the size is set before Metrics reads Width and Height, the records
        /// exist before the worker reads them, and the page is built from index 0 with whatever
        /// bitmaps are ready, the timer filling the rest in later.
        /// </summary>
        public ThumbGroup(string[] sortedFiles, Size thumbPanelSize, Size containerSize ) : this() {
            gAllThumbsPainted = false;

            this.Size = containerSize;

            gNumImages = sortedFiles.Length;

            // instantiate selcomputer
            selComputer = new SelectionComputerXP(gNumImages);
            selComputer.SelectionItemChangeEvent += new SelectionChangeItem(selComputer_SelectionItemChangeEvent);
            selComputer.SelectionRangeChangeEvent += new SelectionChangeRange(selComputer_SelectionRangeChangeEvent);

            // Records are structs, so every field starts at its default before BuildThumbsArr
            // fills paths and file data.
            gThumbsArr = new thumbsRec[gNumImages];
            for (int i = 0; i < gNumImages; ++i) {
                gThumbsArr[i].selected = false;
            }

            BuildThumbsArr( sortedFiles );

            // Requested and actual sizes start equal; Metrics may shrink the actual one.
            gThumbNailSizeRequested = gThumbnailSizeActual = thumbPanelSize;
            gGutterSize = new Size( 0, 0 );

            Metrics();

            BackgroundThumbFinisher = new BackgroundWorker();
            BackgroundThumbFinisher.DoWork += new DoWorkEventHandler(CurrentPageBackgroundWorker_DoWork);
            BackgroundThumbFinisher.WorkerSupportsCancellation = true;
            // With no files the worker is never started.
            if (gNumImages > 0) {
                BackgroundThumbFinisher.RunWorkerAsync();
            }

            // MakeThumbs creates the cells, then ScrollThumbs with false shows and refreshes each
            // cell that has a record.
            MakeThumbs(gUpperLeftCornerImageIndex);
            ScrollThumbs(0, false);

            RefreshTimer = new Timer();
            // First tick after 1.2 s; the handler raises the interval on each later tick.
            RefreshTimer.Interval = 1200;
            RefreshTimer.Tick += new EventHandler(RefreshTimer_Tick);
            RefreshTimer.Tag = 0;
            RefreshTimer.Start();
        }

        /// <summary>
        /// Stopping does not return, so the tick that first sees all bitmaps built still runs the
        /// check and repaint below.
        /// </summary>
        void RefreshTimer_Tick(object sender, EventArgs e) {
            if (gAllThumbsPainted) 
                RefreshTimer.Stop();

            // Once a full page at this corner has had bitmaps, repainting waits until the corner
            // moves.
            if (gUpperLeftCornerImageIndex == gHaveFlashedPageOnCorner) return;

            // Checks every visible record; with 3 columns, 2 rows and corner 6 it looks at 6 to
            // 11, or fewer near the end of the list.
            int maxShown = gNumColumns * gNumRows;
            bool topLeftShown = true;

            int i;
            for (i = gUpperLeftCornerImageIndex; i < gUpperLeftCornerImageIndex + maxShown && i < gNumImages; ++i) {
                if (gThumbsArr[i].thumbImage == null) topLeftShown = false;
            }
            if (topLeftShown)
                gHaveFlashedPageOnCorner = gUpperLeftCornerImageIndex;

            int timesCalled = (int)RefreshTimer.Tag;

            // Capped at 8, so the interval stops growing at 2000 ms.
            if (timesCalled < 8)
                ++timesCalled;

            // Each tick adds 100 ms: the first sets 1300, the second 1400, and the eighth and
            // later ticks set 2000.
            if (timesCalled == 1) RefreshTimer.Interval = 1300;
            if (timesCalled == 2) RefreshTimer.Interval = 1400;
            if (timesCalled == 3) RefreshTimer.Interval = 1500;
            if (timesCalled == 4) RefreshTimer.Interval = 1600;
            if (timesCalled == 5) RefreshTimer.Interval = 1700;
            if (timesCalled == 6) RefreshTimer.Interval = 1800;
            if (timesCalled == 7) RefreshTimer.Interval = 1900;
            if (timesCalled == 8) RefreshTimer.Interval = 2000;

            RefreshTimer.Tag = timesCalled;

            // False makes ScrollThumbs refresh every visible cell, not only those that just got a
            // bitmap.
            ScrollThumbs(gUpperLeftCornerImageIndex, false);
        }


        /// <summary>
        /// Marks the given indices as selected without raising any selection events. An index
        /// outside the array aborts the loop, leaving the entries before it marked and the
        /// selection computer and display not updated. The count is set from the selected flags even
        /// in that case.
        /// </summary>
        public void ForwardSelections(int[] list) {
            // Flags only ever go to true here; entries missing from the list keep their current
            // state.
            try {
                for (int i = 0; i < list.Length; ++i) {
                    this.gThumbsArr[list[i]].selected = true;
                }

            } catch (IndexOutOfRangeException) {
                return;
            } finally {
                this.gSelectedItemsCount = 0;
                for (int i = 0; i < this.gThumbsArr.Length; ++i) {
                    if (this.gThumbsArr[i].selected) this.gSelectedItemsCount++;
                }
            }
            // The selection computer receives the caller's array exactly as given.
            if (this.selComputer != null)
                this.selComputer.SelectedItemIndexes = list;

            this.ScrollThumbs(gUpperLeftCornerImageIndex, false);
        }

        /// <summary>
        /// The array length comes from the running count, so the count must equal the number of set
        /// flags for the fill to land exactly.
        /// </summary>
        public int[] GetSelectedIndices() {
            int[] returnedArray = new int[this.SelectedItemsCount];
            int j = 0;
            for (int i = 0; i < this.gThumbsArr.Length; ++i) {
                if (this.gThumbsArr[i].selected) {
                    returnedArray[j++] = i;
                }
            }

            return returnedArray;
        }

        /// <summary>
        /// The selection computer applies the change and reports it through the two handlers below,
        /// which update the records and cells.
        /// </summary>
        public void SelectAll(bool updateDisplay) {
            if (this.selComputer != null)
                selComputer.SelectAll(updateDisplay);
        }

        public void InvertSelection(bool updateDisplay) {
            if (this.selComputer != null)
                selComputer.InvertSelection(updateDisplay);
        }

        public void SelectNone(bool updateDisplay) {
            if (this.selComputer != null)
                selComputer.SelectNone(updateDisplay);
        }

        /// <summary>
        /// Counts the flags directly instead of using the running count, and returns null rather
        /// than an empty array when nothing is selected.
        /// </summary>
        public string[] SelectedFiles {
            get {
                int j = 0;
                foreach (thumbsRec t in this.gThumbsArr)
                    if (t.selected) ++j;

                if (j == 0) return null;

                string[] returnedItems = new string[j];
                j = 0;

                foreach (thumbsRec t in this.gThumbsArr) {
                    if (t.selected) {
                        returnedItems[j] = t.path;
                        ++j;
                    }
                }
                return returnedItems;
            }
        }

        public int SelectedItemsCount {
            get { return this.gSelectedItemsCount; }
        }

        public bool SimpleSelectMode {
            get { return this.gSelectSimple; }
            set { this.gSelectSimple = value; }
        }

        /// <summary>
        /// Raised by a Thumb on a click; the selection computer decides what changes and raises the
        /// item or range event.
        /// </summary>
        void t_ThumbSelectionChanged(string filename, int index) {
            // called when: ctrl+a hit or left click while over thumb or shift(or ctrl) left click range
            
            if (this.gSelectSimple) {
                this.selComputer.ItemClicked(index, false, true);
            } else {
                this.selComputer.ItemClicked(index, gShiftKeyDown, gCtrlKeyDown);
            }
        }

        /// <summary>
        /// Sets the record flag, updates the cell if it is on the current page, and changes the
        /// count by one. The count moves on every event, so each event must carry a real change.
        /// </summary>
        public void selComputer_SelectionItemChangeEvent(int index, bool selected) {
            // called by selecomputer when single selection change
            // selComputer raises event when selComputer.ItemClicked is called

            this.gThumbsArr[index].selected = selected;

            Thumb o;
            foreach (Control c in this.Controls) {
                // The scrollbar is also a child control; the type-name test skips it before the
                // cast.
                if ( c.GetType().ToString().Contains("Thumb")) {
                    o = (Thumb)c;
                    if (o.IndexNo == index) {
                        o.Selected = selected;
                        break;
                    }
                }
            }

            // Off-page indices have no cell, so only the record and the count change for them.
            if (selected) this.gSelectedItemsCount++;
            else this.gSelectedItemsCount--;

            // this would make no sense if tg's are more than 1--devel state only
            if (this.ThumbGroup_ThumbSelectionChanged != null) {
                this.ThumbGroup_ThumbSelectionChanged(this.gThumbsArr[index].path, index, selected);
            }
        }

        /// <summary>
        /// Applies one state to every index from start to end inclusive. The count changes only
        /// where the flag really flips: an unselected item being selected adds one, a selected item
        /// being cleared subtracts one, and an item already in the target state leaves it
        /// unchanged.
        /// </summary>
        public void selComputer_SelectionRangeChangeEvent(int start, int end, bool selected) {
            // selecomputer raises this event when ActSelecomputer.ItemClicked(index, shift, ctrlkeydown) && shift true called

            for (int i = start; i <= end; ++i) {
                Thumb t;
                foreach (Control c in this.Controls) {
                    t = (c.GetType().ToString().Contains("Thumb")) ? (Thumb)c : null;
                    if (t != null && t.IndexNo == i) {
                        t.Selected = selected;
                        break;
                    }
                }
                if ( this.gThumbsArr[i].selected && !selected)
                    this.gSelectedItemsCount--;
                else if (!this.gThumbsArr[i].selected)
                    if (selected) this.gSelectedItemsCount++;
                    // else nothing

                this.gThumbsArr[i].selected = selected;

                // this would make no sense if tg's are more than 1--devel state only
                if (this.ThumbGroup_ThumbSelectionChanged != null) {
                    // Subscribers receive one call per index in the range, not a single range
                    // notification.
                    this.ThumbGroup_ThumbSelectionChanged(this.gThumbsArr[i].path, i, selected);
                }
            }
        }

        /// <summary>
        /// Relays a Thumb's double-click with its path and record index to subscribers of
        /// OnThumbGroupThumbDoubleClicked.
        /// </summary>
        protected void Thumb_DoubleClicked(string fileName, int index) {
            // Thumb raises [p]ThumGroup_ThumbDoubleClicked when it detects double click
            if (ThumbGroup_ThumbDoubleClicked != null) {
                ThumbGroup_ThumbDoubleClicked(fileName, index);
            }
            
        }
        /// <summary>
        /// Focus on hover, so key events for Shift and Ctrl tracking keep arriving while the mouse
        /// is over a cell.
        /// </summary>
        public void Thumb_MouseHovering(Point loc) {
            this.Focus();
        }

        /// <summary>
        /// Example, if the scrollbar is 17 px wide: a 417×400 control with requested 120×160 and
        /// padding 3 gives cells of 126×166 and 400×400 of space, so 3 columns and 2 rows; 378×332
        /// is used, leaving gutters of 11 and 34.
        /// </summary>
        private void Metrics() {
            // work out best layout for what we have & the size of our window
            // doesn't actually draw or fill thumbs

            VScrollBar vs = new VScrollBar();
            // A throwaway scrollbar gives the default width, and that width is reserved whether or
            // not a bar is needed.
            int scrollWidth = vs.Width;
            vs = null;

            this.gThumbnailSizeActual = this.gThumbNailSizeRequested;

            float thumbWidth = this.gThumbNailSizeRequested.Width + (gPadding * 2);
            float thumbHeight = this.gThumbNailSizeRequested.Height + (gPadding * 2);
            float totalWidth;
            float totalHeight;

            // get total available by reducing window by scrollbar
            totalWidth = this.Width - scrollWidth;
            totalHeight = this.Height;

            int minWidthThumbPanel = 120;
            int minHeightThumbPanel = 160;
            // Below the minimums the method returns after resetting the actual size, leaving the
            // earlier column and row counts. If they are still zero, the ThumbGroupSize setter's
            // modulo throws and the setter returns without making cells.
            if (totalWidth < minWidthThumbPanel) return;
            if (totalHeight < minHeightThumbPanel) return;

            // how many can we fit in width?
            bool bb = false;
            // A ratio of exactly 1 also counts as not fitting. The cell then shrinks to the
            // available width minus padding, which gives one column.
            bb = (totalWidth / thumbWidth) > 1;

            // if thumbWidth >= totalWidth change thumbWidth & size
            // ( we'll never be able to fit a thumb onscreen)
            if (!bb) {
                this.gThumbnailSizeActual = new Size(
                    ((int)totalWidth - (gPadding * 2)),
                    this.gThumbNailSizeRequested.Height);
                thumbWidth = this.gThumbnailSizeActual.Width;
            }
            // The same test and shrink applied to the height, which gives one row.
            bb = ((totalHeight / thumbHeight) > 1);
            if (!bb) {
                this.gThumbnailSizeActual = new Size(
                    this.gThumbnailSizeActual.Width,
                    ((int)totalHeight - (gPadding * 2)));
                thumbHeight = this.gThumbnailSizeActual.Height;
            }

            // adjust how many thumbs we can fit
            this.gNumColumns = (int)(totalWidth / thumbWidth);
            this.gNumRows = (int)(totalHeight / thumbHeight);

            // Guarantees at least one cell per axis for the page arithmetic in MakeThumbs and
            // ScrollThumbs.
            if (this.gNumColumns == 0) this.gNumColumns = 1;
            if (this.gNumRows == 0) this.gNumRows = 1;

            int thumbsWidth = (int)((float)this.gNumColumns * thumbWidth);
            int thumbsHeight = (int)((float)this.gNumRows * thumbHeight);

            int totalGutWidth = (int)totalWidth - thumbsWidth;
            int totalGutHeight = (int)totalHeight - thumbsHeight;

            // Halving centres the grid; an odd leftover pixel is lost to truncation.
            this.gGutterSize = new Size((int)((float)totalGutWidth / 2f), (int)((float)totalGutHeight / 2f));
        }

        /// <summary>
        /// Rebuilds the whole page for a new size: computes the layout, disposes every child
        /// including the scrollbar, rounds the corner down to a column boundary, recreates the
        /// cells and scrollbar, then moves the bar to the corner's row.
        /// </summary>
        public Size ThumbGroupSize {
            get { return this.Size; }
            set { 
                this.SuspendLayout();

                this.Size = value;

                this.Metrics();     //what's ideal for our new size

                Control[] oldControls = new Control[this.Controls.Count];
                this.Controls.CopyTo(oldControls, 0);
                this.Controls.Clear();   // destroy old thumbs & reassign
                // Clear only detaches them, so they are disposed here; the cached thumbnail
                // bitmaps stay with the records.
                foreach (Control c in oldControls)
                    c.Dispose();
                        
                // NOTE--array index values ourside gnum images mast match cntrls, so don't change this:...
                try {
                    // Example: corner 7 with 3 columns steps down to 6. With zero columns the
                    // modulo throws and the setter returns with no children.
                    while (this.gUpperLeftCornerImageIndex % this.gNumColumns != 0)
                        this.gUpperLeftCornerImageIndex--;
                } catch (DivideByZeroException) {
                    this.ResumeLayout();
                    return;
                }

                // MakeThumbs may start earlier so a full page exists, then scrolls back to this
                // corner.
                MakeThumbs(this.gUpperLeftCornerImageIndex);

                if (this.gVScrollBarCtrl != null) {
                    if (this.gUpperLeftCornerImageIndex == 0) {
                        this.gVScrollBarCtrl.Value = 0;
                    } else {
                        try {
                            // The corner is a multiple k×columns, so (k×columns−1)/columns is k−1
                            // and newVal+1 is k, the corner's row; corner 6 with 3 columns gives
                            // row 2. Widening Maximum or Minimum first keeps the Value assignment
                            // in range, and any other failure leaves the bar unchanged.
                            int newVal = (this.gUpperLeftCornerImageIndex - 1) / this.gNumColumns;
                            if (this.gVScrollBarCtrl.Maximum < newVal + 1) {
                                this.gVScrollBarCtrl.Maximum = newVal + 1;
                            } else if (this.gVScrollBarCtrl.Minimum > newVal + 1) {
                                this.gVScrollBarCtrl.Minimum = newVal + 1;
                            }
                            this.gVScrollBarCtrl.Value = newVal + 1;
                        } catch { }
                    }
                }

                // Layout is resumed without running it, then run once after all children are
                // placed.
                this.ResumeLayout(false);
                this.PerformLayout();
             }
        }

        /// <summary>
        /// Only stores the size; it takes effect the next time Metrics runs, for example through
        /// the ThumbGroupSize setter.
        /// </summary>
        public Size ThumbPanelSize {
            get { return this.gThumbNailSizeRequested; }
            set { this.gThumbNailSizeRequested = value; }
        }

        /// <summary>
        /// Setting it changes only the count; the record array keeps its length.
        /// </summary>
        public int NumImages {
            get { return this.gNumImages; }
            set { this.gNumImages = value; }
        }

        /// <summary>
        /// Creates one Thumb per cell, from startImageNum (or earlier, so that a full page of cells
        /// exists when the list allows) until the page of columns × rows is full
        /// or the files run out. Thumbs start hidden and are only shown at the end, so partial
        /// layout is not drawn.
        /// </summary>
        private void MakeThumbs(int startImageNum) {
            gScrollBarNeeded = false;
            // Example: 10 files, a 3×2 page and start 6 give min(6, max(0, 4)) = 4, so cells are
            // made for 4 to 9, and the call at the end repaints from 6, hiding the two cells past
            // the list end.
            int firstMade = Math.Min(startImageNum, Math.Max(0, this.gNumImages - this.gNumColumns * this.gNumRows));
            int index = firstMade;
            int rowNum = 0;
            int columnNum = 0;

            Thumb t;

            // Make controls
            for (; index < this.gNumImages; ++index) {
                t = new Thumb();
                t.Visible = false;
                t.FileName = this.gThumbsArr[index].path;
                // Placeholder; ScrollThumbs copies the real value from the record.
                t.ThumbsFileIsAnImage = false;      // unknown at this stage

                t.IndexNo = index;
                t.Size = this.gThumbnailSizeActual;
                // Placed from the running column and row counters, which wrap at the column count
                // below.
                t.Location = GetNextControlLocation(columnNum, rowNum, t);
                t.ImageDate = this.gThumbsArr[index].dt;
                t.ImageBytes = this.gThumbsArr[index].fileLength;

                // Uses the cached bitmap if one exists, otherwise null until a later repaint.
                t.Image = GetControlsThumb(t, index);            // try on the fly & if not avail backgrnd build

                t.ThumbDoubleClicked += new ThumbDoubledClicked(Thumb_DoubleClicked);
                t.MouseHovering += new MouseHoveringDelegate(Thumb_MouseHovering);
                t.ThumbSelectionChanged += new ThumbSelectionChangedDelegate(t_ThumbSelectionChanged);

                // Cells usually hold focus, so their key events feed the same Shift and Ctrl
                // tracking as the group's own handlers.
                t.KeyDown += new KeyEventHandler(ThumbGroup_KeyDown);
                t.KeyUp += new KeyEventHandler(ThumbGroup_KeyUp);

                this.Controls.Add(t);

                columnNum++;
                if (columnNum == this.gNumColumns) {
                    columnNum = 0;
                    rowNum++;
                }
                // Stops once the last row is filled; only one page of cells exists at any time.
                if (rowNum == this.gNumRows) break;
            }

            // do we need to scroll thumbs on display??
            if (this.gNumImages > (this.gNumColumns * this.gNumRows)) {
                this.gScrollBarNeeded = true;
            }

            if (this.gScrollBarNeeded)  // if so, do
                AddScrollBar();

            // Cells are all shown together after placement, so a half-built grid is never drawn.
            foreach (Control c in this.Controls) {
                System.Type ct = c.GetType();
                if (ct.ToString().Contains("Thumb")) {
                     Thumb t2 = (Thumb)c;
                    c.Visible = true;
                    c.Refresh();
                }
            }

            // When the first cell was moved earlier, the page is repainted from the requested
            // start.
            if (firstMade != startImageNum)
                ScrollThumbs(startImageNum, false);
        }

        private void ThumbGroup_MouseHover(object sender, EventArgs e) {
            this.Focus();   //ThumbGroup needs focus for keydown events
        }

        /// <summary>
        /// When Ctrl is held the method returns before checking Shift, so a single event records
        /// only Ctrl.
        /// </summary>
        private void ThumbGroup_KeyDown(object sender, KeyEventArgs e) {
            // when other objects get focus ThumbGroup.keydowns don't get fired
            // but embedded thumbs are always registered when hovered
            if (e.Control) {
                this.gCtrlKeyDown = true;
                return;
            }

            if (e.Shift)
                this.gShiftKeyDown = true;
        }

        private void ThumbGroup_KeyUp(object sender, KeyEventArgs e) {
            // the problem we face is that though it looks like TG has focus
            // the thumb has actual focus and
            //    _could_ have shift & ctrl set simeltaneously on keydown
            //    C# only allows one event at a time--
            //    so the set key is set true & released key zeroe'd

            // ctrl = 17; shift = 16
            if (e.KeyValue == 17 && this.gCtrlKeyDown) {
                this.gCtrlKeyDown = false;
            }
            if (e.KeyValue == 16 && this.gShiftKeyDown) {
                this.gShiftKeyDown = false;
            }
        }

        /// <summary>
        /// Reassigns records to the cells from the current corner and refreshes them all, for
        /// callers that change records from outside.
        /// </summary>
        public void RepageThumbs() {
            ScrollThumbs(gUpperLeftCornerImageIndex, false);
        }

        /// <summary>
        /// Walks the Thumb children in Controls order, which is the creation and layout order,
        /// assigning consecutive records from startingImg and hiding cells past the list end. The
        /// readiness check below uses the stored corner; every caller here passes that same corner.
        /// </summary>
        private void ScrollThumbs(int startingImg, bool refreshOnlyNewThumbs) {
            int index = startingImg;

            int maxShown = this.gNumColumns * this.gNumRows;
            bool topLeftShown = true;

            int i;
            for (i = gUpperLeftCornerImageIndex; i < gUpperLeftCornerImageIndex + maxShown && i < gNumImages; ++i) {
                if (gThumbsArr[i].thumbImage == null) topLeftShown = false;
            }
            if (topLeftShown) this.gHaveFlashedPageOnCorner = gUpperLeftCornerImageIndex;

            // here we're assigning new pages of thumbs to the thumbnails we already have
            // so we don't have to delete / destroy / dispose-of
            // bon't forget--only here in this fn do we do t.image
            // the filename is the index for calls to the directory or whatever
            // most of these props are just jammed in willy-nilly rather than intelligently designed
            // they are (most?) pertinent to the window / thumb--change if needed elsewhere
            Thumb t;
            foreach( Control c in this.Controls) {
                System.Type ct = c.GetType();
                // An exact type-name match here, where other loops use Contains; either way the
                // scrollbar is skipped.
                if (ct.Name == "Thumb") {
                    t = (Thumb)c;
                    if (index < this.gNumImages) {

                        t.FileName = this.gThumbsArr[index].path;
                        t.Selected = this.gThumbsArr[index].selected;

                        t.IndexNo = index;
                        t.ImageBytes = this.gThumbsArr[index].fileLength;
                        t.ImageDate = this.gThumbsArr[index].dt;
                        t.ImageSize = this.gThumbsArr[index].imgDims;
                        t.ThumbsFileIsAnImage = this.gThumbsArr[index].thumbsFileIsAnImage;

                        // Asks again for the cached bitmap, which the worker may have filled since
                        // the check; a null leaves the cell without an image until a later
                        // repaint.
                        if (this.gThumbsArr[index].thumbImage == null) {        // don't have image yet--try on the fly
                            t.Image = this.GetControlsThumb(t, index);
                            if (t.Image != null) {              // only refresh if a new one's drawn
                                if (refreshOnlyNewThumbs)
                                    t.Refresh();
                            }
                        } else {                    // got image
                            t.Image = this.gThumbsArr[index].thumbImage;
                        }
                    } else {
                        // A hidden cell is shown again by the second pass once scrolling gives it
                        // a record.
                        t.Hide();                 // no images belonging index, so hide thumb
                    }
                    index++;
                }
            }

            // If refresh only specified new thumbs we're done here
            // otherwise refresh all thumb cells
            if (!refreshOnlyNewThumbs) {
                index = startingImg;
                foreach (Control c in this.Controls) {
                    System.Type ct = c.GetType();
                    if (ct.Name == "Thumb") {
                        t = (Thumb)c;
                        // The postfix increment advances the index for every cell, shown or not.
                        if (index++ < this.gNumImages) {
                            if (!t.Visible) t.Show();
                            t.Refresh();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each wheel event moves exactly one row whatever the size of the delta, and the corner is
        /// recomputed from the new scrollbar value.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e) {
            if (this.gVScrollBarCtrl != null) {
                if (this.gVScrollBarCtrl.Visible) {
                    if (e.Delta < 0) {                                                   // wheeled down
                        if (this.gVScrollBarCtrl.Value >= this.gVScrollBarCtrl.Maximum) return;
                        // Example: 10 files on a 3×2 page; from corner 3, 3+6 < 10 allows a move
                        // to 6, and from 6, 6+6 ≥ 10 stops, because the last page is already
                        // showing.
                        if (this.gUpperLeftCornerImageIndex + (this.gNumRows * this.gNumColumns) >= this.gNumImages) return;
                        this.gVScrollBarCtrl.Value += 1;
                        this.gUpperLeftCornerImageIndex = (this.gVScrollBarCtrl.Value * this.gNumColumns);
                        this.SuspendLayout();
                            this.ScrollThumbs(this.gUpperLeftCornerImageIndex, false);
                        this.ResumeLayout();
                    } else if (e.Delta > 0) { 
                        if (this.gUpperLeftCornerImageIndex == 0) return;
                        if (this.gVScrollBarCtrl.Value == gVScrollBarCtrl.Minimum) return;
                        this.gVScrollBarCtrl.Value -= 1;
                        this.gUpperLeftCornerImageIndex = (this.gVScrollBarCtrl.Value * this.gNumColumns);
                        this.SuspendLayout();
                            this.ScrollThumbs(this.gUpperLeftCornerImageIndex, false);
                        this.ResumeLayout();
                    }
                }
            }
        }

        /// <summary>
        /// The scrollbar value counts rows, so value 2 with 3 columns makes corner 6.
        /// </summary>
        private void vScroll_Scroll(object sender, ScrollEventArgs e) {
            if (e.NewValue == e.OldValue) return;
            this.gUpperLeftCornerImageIndex = e.NewValue * this.gNumColumns;
            this.SuspendLayout();
            this.ScrollThumbs(this.gUpperLeftCornerImageIndex, false);
            this.ResumeLayout();
        }

        private void ThumbGroup_Resize(object sender, EventArgs e) {
        }

        private void ThumbGroup_Layout(object sender, LayoutEventArgs e) {
        }


        /// <summary>
        /// Fills paths and file data for the first gNumImages entries; a file whose metadata cannot
        /// be read gets the current time and a length of 0.
        /// </summary>
        private void BuildThumbsArr(string[] sortedFiles) {
            for (int i = 0; i < gNumImages; ++i) {
                this.gThumbsArr[i].path = sortedFiles[i];
                this.gThumbsArr[i].index = i;
                this.gThumbsArr[i].thumbImage = null;
                this.gThumbsArr[i].thumbsFileIsAnImage = false;

                FileInfo f = new FileInfo(sortedFiles[i]);

                try {
                    this.gThumbsArr[i].dt = f.LastWriteTime;
                    this.gThumbsArr[i].fileLength = f.Length;
                } catch {
                    this.gThumbsArr[i].dt = DateTime.Now;
                    this.gThumbsArr[i].fileLength = 0;
                }
            }
        }

        /// <summary>
        /// Builds and caches the bitmap for record x under the lock, doing nothing if one exists.
        /// Unknown or audio-video types get a shell-icon tile and pictures are scaled to the area
        /// above the label. Any failure, including an index out of range, is swallowed and leaves
        /// the bitmap null, so later passes try that record again. The lock is re-entrant, so a
        /// thread that already holds it can call in.
        /// </summary>
        public void GetOneThumbNail(int x) {
            lock (gThumbsLock)
            try {
                if (gThumbsArr[x].thumbImage == null) {                         // if we aren't already showing it..
                    string ext = System.IO.Path.GetExtension(gThumbsArr[x].path);
                    Utility.ImageFileType f = Utility.DetermineFileType(ext);
                    
                    if (f == Utility.ImageFileType.UnKnown ||
                        f == Utility.ImageFileType.AudioVideo) {
                            gThumbsArr[x].thumbsFileIsAnImage = false;

                        try {               // show shell icon

                            // to find associated icons (exe, dll, whatever) would need to do a directory listing
                            // to find the file, open it and get the bits that way (lots of them, no thumbs)
                            Icon winIcon = Icon.ExtractAssociatedIcon(gThumbsArr[x].path);      // try for it
                            // Any failure here, such as no associated icon, leaves the record
                            // without a bitmap.
                            Bitmap bmp = winIcon.ToBitmap();

                            // Non-image files get a white tile, the label area shorter than the cell,
                            // with the shell icon centred and lifted 20 pixels to leave room for
                            // the label.
                            Bitmap imgThumb = new Bitmap(this.gThumbnailSizeActual.Width, this.gThumbnailSizeActual.Height - Thumb.LabelAreaHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                            Graphics gg = Graphics.FromImage(imgThumb);
                            // The fill covers the full cell height; the part below the bitmap's
                            // shorter height is clipped.
                            gg.FillRectangle(Brushes.White, 0, 0, gThumbnailSizeActual.Width, gThumbnailSizeActual.Height);

                            // bmp is (should be) a square--at least partly will fit into thumb--try to draw to thumbs center
                            int tlx = -(bmp.Width / 2);
                            int tly = -(bmp.Height / 2);
                            int midx = this.gThumbnailSizeActual.Width / 2;
                            int midy = this.gThumbnailSizeActual.Height / 2;

                            // shift y back up for label space
                            midy -= 20;

                            // Example: a 120×160 cell and a 32×32 icon give x = 60−16 = 44 and y =
                            // 80−20−16 = 44.
                            gg.DrawImage(bmp, midx + tlx, midy + tly, bmp.Width, bmp.Height);

                            gg.Dispose();
                            this.gThumbsArr[x].thumbImage = imgThumb;

                        } catch {
                        }

                    } else {    // we've got a picture file
                        // Image.FromFile keeps the file open until the image is disposed, which
                        // happens after scaling below.
                        Image srcImg = Image.FromFile(Utility.PlatformPath(gThumbsArr[x].path));
                        gThumbsArr[x].thumbsFileIsAnImage = true;

                        // Resize to current thumbnailsize with same aspect ratio.
                        gThumbsArr[x].imgDims = srcImg.Size;

                        // correct for caption--in Thumb.cs button's draw rect loads label into square below button
                        // with text & it's border the square needs to be height + Thumb.LabelAreaHeight to look good
                        Size szNewBtnImgSize = new Size(gThumbnailSizeActual.Width, gThumbnailSizeActual.Height - Thumb.LabelAreaHeight);
                        // The source ratio, such as 1.5 for a 3000×2000 photo, goes with the
                        // target box to Rect.FindSidesARCorrect, and its result sets the bitmap
                        // size.
                        Size dims = Rect.FindSidesARCorrect((double)((float)srcImg.Width / (float)srcImg.Height), szNewBtnImgSize);

                        // then draw the resized original where we want it
                        Bitmap dstImg = new Bitmap(dims.Width, dims.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                        Graphics g = Graphics.FromImage(dstImg);
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.DrawImage(srcImg, 0, 0, dims.Width, dims.Height);
                        g.Dispose();

                        gThumbsArr[x].thumbImage = dstImg;

                        srcImg.Dispose();
                    }
                }
            } catch {
            }
         }

        /// <summary>
        /// A full sweep from record 0 to the end, pumping messages after each item and stopping
        /// when cancellation is requested; it returns true in every case.
        /// </summary>
        private bool BackGroundThumbMaker() {
            // worker called also by ResumeMakingThumbs

            for (int i = 0; i < gNumImages; ++i) {
                GetOneThumbNail(i);
                Application.DoEvents();
                if (MainBackgroundWorker.CancellationPending) return true;
            }

            return true;
        }

        /// <summary>
        /// Reports only the page worker started by the constructor, not the one started by
        /// ResumeMakingThumbs.
        /// </summary>
        public bool ThumbMakerIsBusy {
            get { return this.gPageWorkerBusy; }
        }

        /// <summary>
        /// Requests cancellation, then blocks the calling thread for up to 15 × 300 ms = 4.5 s
        /// until the page worker's busy flag clears.
        /// </summary>
        public void CancelThumbBuilding() {
            if (ThumbMakerIsBusy)
                BackgroundThumbFinisher.CancelAsync();

            for (int i = 0; ThumbMakerIsBusy && i < 15; ++i ) {
                System.Threading.Thread.Sleep(300);
            }
        }
        
        /// <summary>
        /// Runs on the page worker. Each pass builds missing bitmaps forward from the corner, or
        /// from the first gap found by the previous pass, and restarts when the user scrolls. It
        /// ends on cancellation, an empty list, no missing bitmaps, or a pass that builds nothing,
        /// and sets gAllThumbsPainted on every exit.
        /// </summary>
        private bool CurrentPageMonitor() {
            // prioritize page builder--build upleft corner image then descend down list
            // if we haven't got all (ie we're done)

            int startFrom = this.gUpperLeftCornerImageIndex;
            int lastCellBuilt = startFrom;   // start looking (again) from last place
            int lastStartingPos = startFrom;
            while (!BackgroundThumbFinisher.CancellationPending) {
                // The corner moved, so the new page gets priority over the gap found before.
                if (startFrom != this.gUpperLeftCornerImageIndex) {
                    startFrom = this.gUpperLeftCornerImageIndex;
                    lastCellBuilt = startFrom;
                } else {
                    lastCellBuilt = lastStartingPos;
                }

                int i;
                bool builtAny = false;
                for (i = lastCellBuilt; i < gNumImages; ++i) {
                    // The count is tested again inside the lock because RemoveItem may shrink the
                    // list between the loop test and acquiring it.
                    lock (gThumbsLock) if (i < gNumImages && this.gThumbsArr[i].thumbImage == null) {
                        GetOneThumbNail(i);
                        if (this.gThumbsArr[i].thumbImage != null) builtAny = true;
                    }
                    // A scroll ends the pass early, so the next pass starts at the new corner.
                    if (BackgroundThumbFinisher.CancellationPending || startFrom != this.gUpperLeftCornerImageIndex) break;
                }

                if (BackgroundThumbFinisher.CancellationPending) break;

                lock (gThumbsLock) {
                bool workRemains = false;       // true while thumbs remain to build (else break out of while loop)
                // Breaking here leaves both the lock and the outer loop.
                if (gNumImages <= 0) break;

                // After a pass reaches the end of the list, the whole array is scanned for any
                // thumb still missing; that index becomes the next starting point.
                if (gThumbsArr[gNumImages - 1].thumbImage != null) {
                    for (int j = 0; j < gNumImages; ++j ) {
                        if (gThumbsArr[j].thumbImage == null) { workRemains = true; lastStartingPos = j; break; }
                    }
                } else {
                    if (gThumbsArr[gNumImages - 1].thumbImage == null) {
                        workRemains = true;
                    }
                }              
                
                if (!workRemains) break;

                // A full pass from the first missing thumb that built nothing leaves only thumbs
                // that cannot be built, so the loop ends.
                int firstMissing = 0;
                while (firstMissing < gNumImages && gThumbsArr[firstMissing].thumbImage != null) ++firstMissing;
                // Example: with 10 records where record 4 always fails, the first pass builds the
                // rest and records 4 as the gap; the next pass starts at 4, builds nothing and
                // reaches the end, so the loop ends.
                if (!builtAny && i >= gNumImages && lastCellBuilt <= firstMissing) break;
                lastStartingPos = firstMissing;
                }
            } // while true

            gAllThumbsPainted = true;
            return true;
        }

        /// <summary>
        /// Runs on a thread-pool thread; the busy flag brackets the monitor so CancelThumbBuilding
        /// can wait on it.
        /// </summary>
        private void CurrentPageBackgroundWorker_DoWork(object sender, DoWorkEventArgs e) {
            // worker only called by constructor
            this.gPageWorkerBusy = true;
            BackgroundWorker bw = sender as BackgroundWorker;
            e.Result = CurrentPageMonitor();
            this.gPageWorkerBusy = false;
            if(bw.CancellationPending) {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Same pattern for the full sweep started by ResumeMakingThumbs.
        /// </summary>
        private void MainBackgroundWorker_DoWork(object sender, DoWorkEventArgs e) {
            // worker only called by ResumeMakingThumbs()
            this.gMainWorkerBusy = true;
            BackgroundWorker bw = sender as BackgroundWorker;
            e.Result = this.BackGroundThumbMaker();
            this.gMainWorkerBusy = false;
            if (bw.CancellationPending) {
                e.Cancel = true;
            }
        }
        
        /// <summary>
        /// Each call replaces the worker with a new one for a full sweep from record 0, but only
        /// when the previous sweep has finished and there are files.
        /// </summary>
        public void ResumeMakingThumbs() {
            if (!this.gMainWorkerBusy) {
                this.MainBackgroundWorker = new BackgroundWorker();
                this.MainBackgroundWorker.DoWork += new DoWorkEventHandler(MainBackgroundWorker_DoWork);
                this.MainBackgroundWorker.WorkerSupportsCancellation = true;
                if (gNumImages > 0) {
                    MainBackgroundWorker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Stops the timer and waits for the page worker when it is busy, removes records from the
        /// front one at a time, then repaints, which hides every cell. The corner index is left
        /// unchanged.
        /// </summary>
        public void Clear() {
            if (gNumImages <= 0) return;
            Cursor = Cursors.WaitCursor;

            if (ThumbMakerIsBusy) {
                RefreshTimer.Stop();
                CancelThumbBuilding();
            }

            while (gNumImages > 0) {
                RemoveItem(0);
            }

            if( this.Visible)
                RepageThumbs();

            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Under the lock, adjusts the selected count, the file count and the selection computer,
        /// shifts later records down one place and copies them into an array one shorter. Nothing
        /// is repainted, so callers repaint when needed. Example: removing 1 of 5 moves 2, 3 and 4
        /// into 1, 2 and 3.
        /// </summary>
        public void RemoveItem(int index) {
            lock (gThumbsLock) {
            if (this.gThumbsArr[index].selected) this.gSelectedItemsCount--;

            this.gNumImages--;      // new file count
            this.selComputer.RemoveItem(index);

            // shift down 1 y85th is actually shifting them off the end of array & discarding
            // no problem since thumb's directory's already updated :-)
            for (int i = index; i < this.gThumbsArr.Length - 1; ++i)
                this.gThumbsArr[i] = this.gThumbsArr[i + 1];

            // and shorten array (re-build damn marshalstructs) to match (copy old to new array)
            thumbsRec[] tmp = new thumbsRec[this.gThumbsArr.Length - 1];
            System.Array.Copy(this.gThumbsArr, tmp, this.gThumbsArr.Length - 1);
            this.gThumbsArr = tmp;
            }
        }

        /// <summary>
        /// Only the path changes; the cached bitmap and file data stay, and the repaint updates the
        /// cell.
        /// </summary>
        public void RenameItem(int index, string newPathName ) {
            this.gThumbsArr[index].path = newPathName;
            ScrollThumbs(gUpperLeftCornerImageIndex, false);
        }

        /// <summary>
        /// Appends a record at the end, grows the array by one under the lock, builds its bitmap at
        /// once on the calling thread, then reassigns the current size so the setter rebuilds the
        /// layout and scrollbar for the new count.
        /// </summary>
        public void AddItem(string path ) {
            // add arrays by 1
            this.selComputer.AddItem();

            thumbsRec t = new thumbsRec();
            t.path = path;
            t.selected = false;
            t.thumbsFileIsAnImage = false;
            t.index = gNumImages;
            try {
                FileInfo f = new FileInfo(path);
                t.dt = f.LastWriteTime;
                t.fileLength = f.Length;
            } catch {
                t.fileLength = 0;
                t.dt = DateTime.Now;
            }
            lock (gThumbsLock) {
            gNumImages++;          // change before lkg for new
            t.thumbImage = null;

            thumbsRec[] tmp = new thumbsRec[gNumImages];
            // Copies the gNumImages−1 existing records; the new record goes in the last slot.
            System.Array.Copy(gThumbsArr, tmp, gNumImages - 1);
            gThumbsArr = tmp;

            this.gThumbsArr[gNumImages - 1] = t;
            }

            // and refresh
            GetOneThumbNail(gNumImages - 1);
            // Assigning the same size still runs the setter in full.
            this.ThumbGroupSize = this.Size;
        }

        //
        // Utility fns for thumbs here--
        //

        private Point GetNextControlLocation(int col, int row, Thumb t) {
            // determines next cell location (for drawing new thumbs)

            // col values & current thumbwidth
            int side = col * t.Width;

            // col * gPadding + gPadding = padding around thumb
            int pad = ((col + 1) * gPadding);

            // cells & gap
            int tlx = side + pad + this.gGutterSize.Width;

            // same for top:

            // rows (with default thumb height) =
            int top = row * t.Height;
            // Rows repeat the column arithmetic with the cell height and the vertical gutter.
            int shiftDown = (row + 1) * gPadding;
            int tly = top + shiftDown + this.gGutterSize.Height;

            // Example: column 2, row 1, a 120×160 cell, padding 3 and gutters 11 and 34 give x =
            // 240+9+11 = 260 and y = 160+6+34 = 200.
            return new Point(tlx, tly);
        }

        /// <summary>
        /// Never builds anything: returns the cached bitmap and sets the cell's image size, or
        /// returns null.
        /// </summary>
        private Bitmap GetControlsThumb(Thumb t, int imageNo) {
            // use already built thumbs if it exists
            if (gThumbsArr[imageNo].thumbImage != null) {
                t.ImageSize = gThumbsArr[imageNo].imgDims;
                return gThumbsArr[imageNo].thumbImage;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Example: 10 files with 3 columns and 2 rows give 4 full rows, 2 hidden rows and Maximum
        /// 2+1 = 3. With LargeChange 2 the user can reach value Maximum−LargeChange+1 = 2, which is
        /// corner 6, the last page.
        /// </summary>
        private void AddScrollBar() {
            // need to calc how many rows are invisible
            int fullRows = (int)Math.Ceiling((double)this.gNumImages / this.gNumColumns);

            int numberOfRows = fullRows - this.gNumRows;

            gVScrollBarCtrl = new VScrollBar();
            this.gVScrollBarCtrl.SmallChange = 1;
            this.gVScrollBarCtrl.LargeChange = this.gNumRows;
            this.gVScrollBarCtrl.Location = new Point(this.Width - this.gVScrollBarCtrl.Width, 0);
            this.gVScrollBarCtrl.Size = new System.Drawing.Size(this.gVScrollBarCtrl.Width, this.Height);
            this.gVScrollBarCtrl.Maximum = numberOfRows + (this.gVScrollBarCtrl.LargeChange-1);
            this.gVScrollBarCtrl.Minimum = 0;
            this.gVScrollBarCtrl.Value = 0;

            this.gVScrollBarCtrl.Visible = true;
            this.gVScrollBarCtrl.Scroll += new ScrollEventHandler(vScroll_Scroll);
            this.Controls.Add(this.gVScrollBarCtrl);
        }

        /// <summary>
        /// A value type, so changes are made through the array element; a foreach copy cannot write
        /// back. The image dimensions are set only for picture files.
        /// </summary>
        internal struct thumbsRec {
            internal string path;
            internal DateTime dt;
            internal long fileLength;
            internal Bitmap thumbImage;
            internal bool thumbsFileIsAnImage;
            internal Size imgDims;
            internal bool selected;
            internal int index;
        }

        #region designer generated code

        private IContainer components;

        /// <summary>
        /// Stops the timer, cancels and waits for the page worker, pumps pending messages before
        /// disposing the designer components, then lets the base dispose the children.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                if (RefreshTimer != null) {
                    RefreshTimer.Stop();
                }

                if (BackgroundThumbFinisher.IsBusy) {
                    CancelThumbBuilding();
                }

                for (int i = 0; i < 100; ++i) {
                    Application.DoEvents();
                }

                components.Dispose();

            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the context menu's items, texts, images and order, and wires the control's key,
        /// hover, resize and layout handlers and the designer worker's DoWork.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.MainBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.ThumbGroupCTextMnu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.cutMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToClipboardMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyFileInfoMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyImageDataMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.copyToMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MoveToDirMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.MarkMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SelectSelectionMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.InvertSelMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearSelMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.createDirMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.simpleleftClickSelectsUnselectsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.standardwithCtrlShiftExtensionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewDetailsMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sortByMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dateModifiedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.typeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ThumbGroupCTextMnu.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainBackgroundWorker
            // 
            this.MainBackgroundWorker.WorkerReportsProgress = true;
            this.MainBackgroundWorker.WorkerSupportsCancellation = true;
            this.MainBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.MainBackgroundWorker_DoWork);
            // 
            // ThumbGroupCTextMnu
            // 
            this.ThumbGroupCTextMnu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteMnuItem,
            this.toolStripSeparator5,
            this.toolStripMenuItem5,
            this.toolStripSeparator4,
            this.cutMnuItem,
            this.copyToClipboardMnuItem,
            this.toolStripMenuItem2,
            this.toolStripSeparator6,
            this.copyToMnuItem,
            this.MoveToDirMnuItem,
            this.toolStripSeparator7,
            this.MarkMnuItem,
            this.SelectSelectionMnuItem,
            this.selectAllMnuItem,
            this.InvertSelMnuItem,
            this.clearSelMnuItem,
            this.toolStripSeparator2,
            this.createDirMnuItem,
            this.toolStripSeparator1,
            this.toolStripMenuItem1,
            this.viewDetailsMnuItem,
            this.sortByMnuItem});
            this.ThumbGroupCTextMnu.Name = "ThumbGroupCTextMnu";
            this.ThumbGroupCTextMnu.Size = new System.Drawing.Size(255, 392);
            // 
            // deleteMnuItem
            // 
            this.deleteMnuItem.Image = global::tGroup.Properties.Resources.cross;
            this.deleteMnuItem.Name = "deleteMnuItem";
            this.deleteMnuItem.Size = new System.Drawing.Size(254, 22);
            this.deleteMnuItem.Text = "Delete selected file(s)";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(251, 6);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.ForeColor = System.Drawing.SystemColors.ButtonShadow;
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(254, 22);
            this.toolStripMenuItem5.Text = "Intentionally blank";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(251, 6);
            // 
            // cutMnuItem
            // 
            this.cutMnuItem.Image = global::tGroup.Properties.Resources.cut;
            this.cutMnuItem.Name = "cutMnuItem";
            this.cutMnuItem.Size = new System.Drawing.Size(254, 22);
            this.cutMnuItem.Text = "Cut";
            // 
            // copyToClipboardMnuItem
            // 
            this.copyToClipboardMnuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyFileInfoMnuItem,
            this.copyImageDataMnuItem});
            this.copyToClipboardMnuItem.Image = global::tGroup.Properties.Resources.copy;
            this.copyToClipboardMnuItem.Name = "copyToClipboardMnuItem";
            this.copyToClipboardMnuItem.Size = new System.Drawing.Size(254, 22);
            this.copyToClipboardMnuItem.Text = "Copy to clipboad";
            // 
            // copyFileInfoMnuItem
            // 
            this.copyFileInfoMnuItem.Name = "copyFileInfoMnuItem";
            this.copyFileInfoMnuItem.Size = new System.Drawing.Size(253, 22);
            this.copyFileInfoMnuItem.Text = "File info (to copy and paste file)";
            // 
            // copyImageDataMnuItem
            // 
            this.copyImageDataMnuItem.Name = "copyImageDataMnuItem";
            this.copyImageDataMnuItem.Size = new System.Drawing.Size(253, 22);
            this.copyImageDataMnuItem.Text = "Image (to paste image into viewer)";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Image = global::tGroup.Properties.Resources.page_paste;
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(254, 22);
            this.toolStripMenuItem2.Text = "Paste clipboard file list";
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(251, 6);
            // 
            // copyToMnuItem
            // 
            this.copyToMnuItem.Image = global::tGroup.Properties.Resources.folder_image;
            this.copyToMnuItem.Name = "copyToMnuItem";
            this.copyToMnuItem.Size = new System.Drawing.Size(254, 22);
            this.copyToMnuItem.Text = "Copy selected file(s)  to...";
            // 
            // MoveToDirMnuItem
            // 
            this.MoveToDirMnuItem.Image = global::tGroup.Properties.Resources.folder_delete;
            this.MoveToDirMnuItem.Name = "MoveToDirMnuItem";
            this.MoveToDirMnuItem.Size = new System.Drawing.Size(254, 22);
            this.MoveToDirMnuItem.Text = "Move selected files(s) to...";
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(251, 6);
            // 
            // MarkMnuItem
            // 
            this.MarkMnuItem.Image = global::tGroup.Properties.Resources.award_star_gold_2;
            this.MarkMnuItem.Name = "MarkMnuItem";
            this.MarkMnuItem.Size = new System.Drawing.Size(254, 22);
            this.MarkMnuItem.Text = "Mark / add to \'Marked Items\' Folder";
            // 
            // SelectSelectionMnuItem
            // 
            this.SelectSelectionMnuItem.Image = global::tGroup.Properties.Resources.accept;
            this.SelectSelectionMnuItem.Name = "SelectSelectionMnuItem";
            this.SelectSelectionMnuItem.Size = new System.Drawing.Size(254, 22);
            this.SelectSelectionMnuItem.Text = "Add to multi-directory selection";
            // 
            // selectAllMnuItem
            // 
            this.selectAllMnuItem.Image = global::tGroup.Properties.Resources.shape_square_add;
            this.selectAllMnuItem.Name = "selectAllMnuItem";
            this.selectAllMnuItem.Size = new System.Drawing.Size(254, 22);
            this.selectAllMnuItem.Text = "Select all";
            // 
            // InvertSelMnuItem
            // 
            this.InvertSelMnuItem.Image = global::tGroup.Properties.Resources.arrow_rotate_clockwise;
            this.InvertSelMnuItem.Name = "InvertSelMnuItem";
            this.InvertSelMnuItem.Size = new System.Drawing.Size(254, 22);
            this.InvertSelMnuItem.Text = "Invert selection";
            // 
            // clearSelMnuItem
            // 
            this.clearSelMnuItem.Image = global::tGroup.Properties.Resources.shape_square_delete1;
            this.clearSelMnuItem.Name = "clearSelMnuItem";
            this.clearSelMnuItem.Size = new System.Drawing.Size(254, 22);
            this.clearSelMnuItem.Text = "Clear all selections...";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(251, 6);
            // 
            // createDirMnuItem
            // 
            this.createDirMnuItem.Image = global::tGroup.Properties.Resources.NewFolder1;
            this.createDirMnuItem.Name = "createDirMnuItem";
            this.createDirMnuItem.Size = new System.Drawing.Size(254, 22);
            this.createDirMnuItem.Text = "Create new folder (here)";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(251, 6);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.simpleleftClickSelectsUnselectsToolStripMenuItem,
            this.standardwithCtrlShiftExtensionsToolStripMenuItem});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(254, 22);
            this.toolStripMenuItem1.Text = "Selection method";
            // 
            // simpleleftClickSelectsUnselectsToolStripMenuItem
            // 
            this.simpleleftClickSelectsUnselectsToolStripMenuItem.Checked = true;
            this.simpleleftClickSelectsUnselectsToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.simpleleftClickSelectsUnselectsToolStripMenuItem.Name = "simpleleftClickSelectsUnselectsToolStripMenuItem";
            this.simpleleftClickSelectsUnselectsToolStripMenuItem.Size = new System.Drawing.Size(264, 22);
            this.simpleleftClickSelectsUnselectsToolStripMenuItem.Text = "Simple (left click selects, unselects)";
            // 
            // standardwithCtrlShiftExtensionsToolStripMenuItem
            // 
            this.standardwithCtrlShiftExtensionsToolStripMenuItem.Name = "standardwithCtrlShiftExtensionsToolStripMenuItem";
            this.standardwithCtrlShiftExtensionsToolStripMenuItem.Size = new System.Drawing.Size(264, 22);
            this.standardwithCtrlShiftExtensionsToolStripMenuItem.Text = "Standard (with Ctrl, Shift extensions)";
            // 
            // viewDetailsMnuItem
            // 
            this.viewDetailsMnuItem.Name = "viewDetailsMnuItem";
            this.viewDetailsMnuItem.Size = new System.Drawing.Size(254, 22);
            this.viewDetailsMnuItem.Text = "View details";
            // 
            // sortByMnuItem
            // 
            this.sortByMnuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileNameToolStripMenuItem,
            this.sizeToolStripMenuItem,
            this.dateModifiedToolStripMenuItem,
            this.typeToolStripMenuItem});
            this.sortByMnuItem.Name = "sortByMnuItem";
            this.sortByMnuItem.Size = new System.Drawing.Size(254, 22);
            this.sortByMnuItem.Text = "Sort thumbs by";
            // 
            // fileNameToolStripMenuItem
            // 
            this.fileNameToolStripMenuItem.Name = "fileNameToolStripMenuItem";
            this.fileNameToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            this.fileNameToolStripMenuItem.Text = "File name";
            // 
            // sizeToolStripMenuItem
            // 
            this.sizeToolStripMenuItem.Name = "sizeToolStripMenuItem";
            this.sizeToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            this.sizeToolStripMenuItem.Text = "Size";
            // 
            // dateModifiedToolStripMenuItem
            // 
            this.dateModifiedToolStripMenuItem.Checked = true;
            this.dateModifiedToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.dateModifiedToolStripMenuItem.Name = "dateModifiedToolStripMenuItem";
            this.dateModifiedToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            this.dateModifiedToolStripMenuItem.Text = "Date modified";
            // 
            // typeToolStripMenuItem
            // 
            this.typeToolStripMenuItem.Name = "typeToolStripMenuItem";
            this.typeToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            this.typeToolStripMenuItem.Text = "Type";
            // 
            // ThumbGroup
            // 
            this.Name = "ThumbGroup";
            this.Size = new System.Drawing.Size(303, 219);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ThumbGroup_Layout);
            this.Resize += new System.EventHandler(this.ThumbGroup_Resize);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ThumbGroup_KeyUp);
            this.MouseHover += new System.EventHandler(this.ThumbGroup_MouseHover);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ThumbGroup_KeyDown);
            this.ThumbGroupCTextMnu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The only public designer field, so code outside the control can reach the menu and,
        /// through its Items, the entries below.
        /// </summary>
        public System.Windows.Forms.ContextMenuStrip ThumbGroupCTextMnu;
        private System.Windows.Forms.ToolStripMenuItem selectAllMnuItem;
        private System.Windows.Forms.ToolStripMenuItem InvertSelMnuItem;
        private System.Windows.Forms.ToolStripMenuItem clearSelMnuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem createDirMnuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem viewDetailsMnuItem;
        private ToolStripMenuItem sortByMnuItem;
        private ToolStripMenuItem fileNameToolStripMenuItem;
        private ToolStripMenuItem sizeToolStripMenuItem;
        private ToolStripMenuItem dateModifiedToolStripMenuItem;
        private ToolStripMenuItem typeToolStripMenuItem;
        private ToolStripMenuItem copyToClipboardMnuItem;
        private ToolStripMenuItem copyToMnuItem;
        private ToolStripMenuItem MoveToDirMnuItem;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem deleteMnuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem cutMnuItem;
        private ToolStripMenuItem copyFileInfoMnuItem;
        private ToolStripMenuItem copyImageDataMnuItem;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem simpleleftClickSelectsUnselectsToolStripMenuItem;
        private ToolStripMenuItem standardwithCtrlShiftExtensionsToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem2;
        private ToolStripMenuItem SelectSelectionMnuItem;
        private ToolStripMenuItem MarkMnuItem;

        #endregion
    }
}
