/*
 * Keeps up to maxImages bitmaps in a fixed array. Each one has an ImageItem and a Viewport2D that
 * maps the scaled bitmap into the shared viewWindow panel, and topImage marks the foreground
 * entry. AddImage builds the item and its viewport and hooks the viewport's mouse handlers to
 * viewWindow. It then stores the item after the last one, calls reorderImageList, and sets
 * position and zoom either from recalled history or from the default view and sub-view modes.
 * CenterImage turns the difference between the viewport's Size and its obsItem Size into an
 * offset, and in its optimal mode it first picks a zoom through ZoomSet. SaveFile stamps and
 * copies the current bitmap, hands the copy back through UpdateImage, and writes it with a quality
 * that depends on the format. The custom event accessors lock the control while they combine or
 * remove delegates.
 */
namespace ImgWindow {
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing.Drawing2D;
	using System.IO;
	using System.Text;
	using System.Xml.Serialization;
	using System.Threading;

	using MyLibrary;

	//*********************************************************************
	/// <summary>
	///   imgWnd Class
	///
	///   Multiple image display and interaction window
	/// </summary>
	//*********************************************************************
	public partial class imgWnd : UserControl {
        /// <summary>
        /// Set by AddImage when viewWindow has an empty size, the case where the fit step is
        /// skipped and the image is parked at the origin with NoFit.
        /// </summary>
        private bool gImageAddedWhenMinimized;
        private bool gImageRecall_UpdateChanges;
        /// <summary>
        /// Consulted by AddImage only when gImageRecallFeaturesEnabled is set and this is non-null;
        /// it returns stored location, zoom and interpolation mode for a file path.
        /// </summary>
        private ImageRecall gImgDataHistory;
        private bool gImageRecallFeaturesEnabled;
        private TransitionEffects gCurrentTransitionEffect;
        private bool gUseTransitionEffect;
        private bool gSelectionStarted;
        private ClearPanelClass gDebugViewPortPane;
        private bool gPerformDebugDisplay;
        private Point gLastRightClickLocation;
        private bool gColorPicking;
        private ColorInfoAtMouseEvent gColorAtSelectedPixel;
        private bool gSelectionStartingMaybe;
        private Point gStartPointMaybe;
        private bool gSelectionPanelFuckingUpDownControlsDontRespondToEventsPlease = false;
        private Bitmap gUndoBitmap;
        private bool gControlKeyDown;
        private bool gShiftKeyDown;

        private Color gBackGroundClr = Color.DarkGray;
		bool useScrollBars = true;

		/// <summary>
		/// Capacity of imageLst, allocated once in the constructor; slots 0 to imageCount-1 hold
		/// images and the rest stay null.
		/// </summary>
		public const int maxImages = 200;


		/// <summary>	identifies </summary>
		private bool gContextMenuAllowed = true;

		/// <summary>
		/// Backing delegates for the custom event accessors below; they are combined and removed
		/// only inside lock(this).
		/// </summary>
		private SimpleNotification DoubleClickEventHandler;
		private SimpleNotification TopImageChangedEventHandler;
		private ImageClosedEventHandler ImageClosedEventHandler;
		private ImageReplaceEventHandler ImageReplacedEventHandler;

		private const int minViewSurface = 33;
		private const int MINIMUM_SELECTION_DRAGLENGTH = 6;
		private const int BULLS_EYE_X = 64;
		private const int BULLS_EYE_Y = 64;

        /// <summary>
        /// The contex menu's add files 'clickd' event.
        /// The application must provide a hander implementation
        /// </summary>
		public event SimpleNotification iWndMenu_AddFileClick;
        /// <summary>
        /// The contex menu's open file (new app-copy) 'clickd' event.
        /// The application must provide a hander implementation
        /// </summary>
		public event SimpleNotification iWndMenu_OpenImageInCopyOfAppMsg;
		
		
		/// <summary>
		/// The new image counter
		/// </summary>
		private int gNewImageCounter = 1;

		/// <summary>	identifies </summary>
		public MyLibrary.ClearPanelClass viewWindow;
		/// <summary>
		/// Hosts viewWindow and owns the scroll bars; the constructor takes vScroll and hScroll
		/// from it and hands it the margins array.
		/// </summary>
		private ScrollingPanel sPanel;
		/// <summary>
		/// Built with the same scrollbar width and margins array as sPanel, so both see margin
		/// changes made through that shared array.
		/// </summary>
		private ScrollbarComputer sBarComputer;
		private VScrollBar vScroll;
		private HScrollBar hScroll;

		private BufferedGraphicsContext currentContext;
		private BufferedGraphics myBuffer;

		/// <summary>	Maximum number of  images </summary>
		private ImageItem[] imageLst;
		
		/// <summary>
		/// Index into imageLst of the foreground image; Identifier, IsTopImageNewFile, ZoomSize and
		/// the mode setup in AddImage all read this slot.
		/// </summary>
		private int topImage;

		/// <summary>
		/// Number of filled slots; AddImage writes the next image at this index before incrementing
		/// it.
		/// </summary>
		private int imageCount;

		/// <summary>	The zoom </summary>
		private double zoom = 1;

		/// <summary>	identifies </summary>
		private double zoomOutInc = .75;

		/// <summary>	identifies </summary>
		private double zoomInInc = 1.33;

		/// <summary>	UI Message Timer </summary>
		private System.Windows.Forms.Timer layoutTimer;

		/// <summary>	Identifies </summary>
		private InterpolationMode iMode = InterpolationMode.NearestNeighbor;

		/// <summary>	identifies </summary>
		private int canvasWidth, canvasHeight;
		/// <summary>	identifies </summary>
		private bool bPaintingOff;

		internal ViewMode defaultVMode = ViewMode.Floating;
		internal SubViewMode defaultSubVMode;
		
		/// <summary>
		/// Four-entry array passed by reference to both sPanel and sBarComputer; AddImage later
		/// assigns a new array here but zeroes sPanel.Margins directly, so the panel's copy is
		/// reset too.
		/// </summary>
		private int[] margins;

		public System.Windows.Forms.ContextMenuStrip imgWndCTextMnu;
		private System.Windows.Forms.ToolStripMenuItem ZoomInMnuItem;
		private System.Windows.Forms.ToolStripMenuItem zoomOutMnuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem copyToClipboardMnuItem;
		private System.Windows.Forms.ToolStripMenuItem hideShowScrollbarsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem CornerImageMnuItem;
		private System.Windows.Forms.ToolStripMenuItem multiImageToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem CTMenuSendToBack;
		private System.Windows.Forms.ToolStripMenuItem AlignABMnuItem;
		private System.Windows.Forms.ToolStripMenuItem AlignAllMnuItem;
		private System.Windows.Forms.ToolStripMenuItem PasteAsNewMnuItem;
		private System.Windows.Forms.ToolStripMenuItem CloseImageMnuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
		private System.Windows.Forms.ToolStripMenuItem KillSelection;
		private System.Windows.Forms.ToolStripMenuItem SelectAll;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
		private System.Windows.Forms.ToolStripMenuItem CTextMenuAddImages;
		private System.Windows.Forms.ToolStripMenuItem CTMenuStackImages;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
		private System.Windows.Forms.ToolStripMenuItem CTMenuMergeAll;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem12;
		private System.Windows.Forms.ToolStripMenuItem InterpolationNNMnuItem;
		private System.Windows.Forms.ToolStripMenuItem InterpolationBiLinMnuItem;
        private System.Windows.Forms.ToolStripMenuItem InterpolationBiCubeMnuItem;
		
		/// <summary>
		/// Used by SaveFile as the quality for the Jpg type only; other types get fixed values
		/// there.
		/// </summary>
		private int gJpgQuality = 90;
		private float gFadeEffectTransitionFrames = 6f;
		private bool gUserCloseImagesOK = true;
		private Point gSelectionStartPoint = Point.Empty;
		private Rectangle gSelectionDisplayRect = Rectangle.Empty;
		private Rectangle gBitmapSelectionRectangle = Rectangle.Empty;
		private Color currColor = Color.Empty;
		private bool gPermitColorClickBackgroundColorChange = true;
		private System.Windows.Forms.ToolStripMenuItem CTextMenuMirrorImage;
		private System.Windows.Forms.ToolStripMenuItem CTextMenuFlip;
		private System.Windows.Forms.ToolStripMenuItem CTextMenuPointsToRotates;
		private System.Windows.Forms.ToolStripMenuItem CTextRotateRight90;
		private System.Windows.Forms.ToolStripMenuItem CTextRotateLeft90;
		private System.Windows.Forms.ToolStripMenuItem CTextRotateRight180;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
		private System.Windows.Forms.ToolStripMenuItem CTextMenuTranspose;
		private System.Windows.Forms.Panel selectionCtrlPanel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown rectangleXUD;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown rectangleWidthUD;
		private System.Windows.Forms.NumericUpDown rectangleHeightUD;
		private System.Windows.Forms.NumericUpDown rectangleYUD;
		private System.Windows.Forms.Button selectionConfigPanelDoneBtn;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;

		private System.Windows.Forms.ToolStripMenuItem InterpolationDefaultMnuItem;
		private System.Windows.Forms.ToolStripMenuItem InterpolationLowMnuItem;
		private System.Windows.Forms.ToolStripMenuItem InterpolationHighMnuItem;
		private System.Windows.Forms.ToolStripMenuItem blendToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem BlendWithOrigMnuItem;
		private System.Windows.Forms.ToolStripMenuItem blendWithClipboardMnuItem;
		private System.Windows.Forms.ToolStripMenuItem BlendWithLastEditMnuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// viewWindow is read right after InitializeComponent, so it must already be set when the
        /// scrolling panel is built around it.
        /// </summary>
        public imgWnd() {
            InitializeComponent();

            this.margins = new int[4];

            System.Windows.Forms.Control[] Pane = { this.viewWindow };

            // This scroll bar is created only to read the default vertical scrollbar width, which
            // sizes both the panel and the scrollbar computer.
            VScrollBar vsb = new VScrollBar();
            this.sPanel = new ScrollingPanel(vsb.Width, this, Pane);

            // The panel gets the same array instance as the field, not a copy, so writes through
            // either reach the other.
            this.sPanel.Margins = this.margins;
            this.vScroll = this.sPanel.vScroll;
            this.hScroll = this.sPanel.hScroll;

            // Page steps are tripled and single-click steps set to one unit; both bars report
            // their movement through the Scroll handlers attached next.
            this.vScroll.LargeChange *= 3;
            this.hScroll.LargeChange *= 3;
            this.vScroll.SmallChange = 1;
            this.hScroll.SmallChange = 1;
            this.hScroll.Scroll += new ScrollEventHandler(hScrollBar_Scroll);
            this.vScroll.Scroll += new ScrollEventHandler(vScrollBar_Scroll);

            this.sBarComputer = new ScrollbarComputer(vsb.Width, this.margins);
            // Wheel input is taken from viewWindow, the child that receives focus and mouse
            // events, not from the control itself.
            this.viewWindow.MouseWheel += new MouseEventHandler(viewWindow_MouseWheel);
            this.sPanel.PerformLayout();


			imageLst = new ImageItem[maxImages];
			
			// These defaults are applied to every image added while viewWindow has a non-empty
			// size: Floating decides whether the image is fixed, and BestFit decides the initial
			// fit.
			defaultVMode = ViewMode.Floating;
			defaultSubVMode = SubViewMode.BestFit;
			
			AdjustScrollBars();
			this.sPanel.PerformLayout();
		}

		/// <summary>
		/// Adds the Win32 WS_EX_TRANSPARENT extended style to the window style from the base class.
		/// </summary>
		protected override CreateParams CreateParams {
			get {
				CreateParams cp = base.CreateParams;
				cp.ExStyle |= 0x0020;
				return cp;
			}
		}

		/// <summary>
		/// No erase to eliminate any flicker
		/// </summary>
		/// <param name="pevent"></param>
		protected override void OnPaintBackground(PaintEventArgs pevent) {
		}


        /// <summary>
        /// While bPaintingOff is set, base.OnPaint is skipped, so subscribed Paint handlers do not
        /// run either.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
			if( !bPaintingOff ) {
				base.OnPaint(e);
			}
		}

		/// <param name="ImgIndex">index of image to position</param>
		/// <param name="cStyle">centering strategy</param>
		protected void CenterImage(int ImgIndex, CenterStyle cStyle) {
			// origImageSize holds the viewport's own Size and viewportSize holds obsItem.Size,
			// which AddImage sets to the bitmap size times the zoom; all the offsets below come
			// from half of each.
			Size origImageSize = this.imageLst[ImgIndex].view.Size;
			Size viewportSize = this.imageLst[ImgIndex].view.obsItem.Size;

			float halfOf_vpSize_width = (float)viewportSize.Width / 2.0f;
			float halfOf_origSize_width = (float)origImageSize.Width / 2.0f;
			float halfOf_vpSize_height = (float)viewportSize.Height / 2.0f;
			float halfOf_origSize_height = (float)origImageSize.Height / 2.0f;

			// The final location is (HohRSC − HohRSOS, HohNRS − Vlc). For example, with a view 800
			// wide and an obsItem 1000 wide, HohRSC = 500 − 400 = 100 and x = 100; with an obsItem
			// 600 wide, HohRSOS = 400 − 300 = 100 and x = −100.
			int Hlc = 0, Vlc = 0, HohRSOS = 0, HohRSC = 0, HohNRS = 0;

			// A style not matched here leaves all offsets at zero, so vpLocation becomes (0,0).
			switch (cStyle) {
				case CenterStyle.HorizontalAndVerticalAxes:
					if (viewportSize.Width >= origImageSize.Width) {
						HohRSC = (int)(halfOf_vpSize_width - halfOf_origSize_width);
					} else {
						HohRSOS = (int)(halfOf_origSize_width - halfOf_vpSize_width);
					}

					if (viewportSize.Height >= origImageSize.Height) {
						HohNRS = (int)(halfOf_vpSize_height - halfOf_origSize_height);
					} else {
						Vlc = (int)(halfOf_origSize_height - halfOf_vpSize_height);
					}
					break;
				// Only the horizontal offset is computed here; both vertical terms are forced to
				// zero.
				case CenterStyle.VerticalAxis:
					if (viewportSize.Width >= origImageSize.Width) {
						HohRSC = (int)(halfOf_vpSize_width - halfOf_origSize_width);
					} else {
						HohRSOS = (int)(halfOf_origSize_width - halfOf_vpSize_width);
					}

					HohNRS = Vlc = 0;
					break;
				// Only the vertical offset is computed here; both horizontal terms are forced to
				// zero.
				case CenterStyle.HorizontalAxis:
					if (viewportSize.Height >= origImageSize.Height) {
						HohNRS = (int)(halfOf_vpSize_height - halfOf_origSize_height);
					} else {
						Vlc = (int)(halfOf_origSize_height - halfOf_vpSize_height);
					}

					HohRSOS = HohRSC = 0;
					break;
				// When obsItem is smaller than the view in both height and width, the viewport is
				// moved to the origin. It is then sized to viewWindow with its height tuned to the
				// aspect-correct fit of the control, and centered on both axes.
				case CenterStyle.OptimalView:
					Size vpsize;
					vpsize = this.imageLst[ImgIndex].view.obsItem.Size;
					if (vpsize.Height < this.imageLst[ImgIndex].view.Size.Height) {
						Size vpsizeB;
						vpsizeB = this.imageLst[ImgIndex].view.obsItem.Size;
						if (vpsizeB.Width < this.imageLst[ImgIndex].view.Size.Width) {
							this.imageLst[ImgIndex].view.Location = new Point(0, 0);
							double aspRatio = (double)((BitmapPlus)(this.imageLst[ImgIndex].wrap)).Width / (double)((BitmapPlus)(this.imageLst[ImgIndex].wrap)).Height;
							// The size found from the bitmap's width-to-height ratio and the
							// control's size is used only for its Height, which goes to
							// TuneHeight.
							Size ss = Rect.FindSidesARCorrect(aspRatio, new Size(this.Width, this.Height));
							
						    this.TuneHeight(ImgIndex,ss.Height);
							this.imageLst[ImgIndex].view.Size = this.viewWindow.Size;
							
							
							// The recursive call sets vpLocation and invalidates, so the return
							// skips the zoom logic below.
							CenterImage(ImgIndex, CenterStyle.HorizontalAndVerticalAxes);
							
							return;
						}
					}

					// Otherwise the zoom is the larger of the two obsItem-to-view ratios, capped
					// at 1.25. For obsItem 1000x500 in a view of 800x600, the ratios are 1.25 and
					// 0.83, so zf2 = 1.25 and the target comes from 1000x750.
					double zRat1 = ((double)viewportSize.Width / (double)origImageSize.Width);
					double zRat2 = ((double)viewportSize.Height / (double)origImageSize.Height);
					double zf = 0.0;
							zf = Math.Max(zRat1, zRat2);
					double zf2 = Math.Min(zf, 1.25);
					Size szs = MyLibrary.Rect.FindSidesARCorrect(((BitmapPlus)this.imageLst[ImgIndex].wrap).AspectRatio, new Size((int)((float)origImageSize.Width * zf2), (int)((float)origImageSize.Height * zf2)));
					// The zoom factor is the target side divided by the matching bitmap side:
					// width when the target is taller than wide, height otherwise.
					if (szs.Height > szs.Width) {
						this.ZoomSet((float)szs.Width / (float)((BitmapPlus)this.imageLst[ImgIndex].wrap).Bitmap.Width);
					} else {
						this.ZoomSet((float)szs.Height / (float)((BitmapPlus)this.imageLst[ImgIndex].wrap).Bitmap.Height);
					}
					{
						Size sze;
						// obsItem is read again because ZoomSet may have resized it; the offsets
						// are then recomputed from the new size.
						sze = this.imageLst[ImgIndex].view.obsItem.Size;
						viewportSize.Width = sze.Width;
						viewportSize.Height = this.imageLst[ImgIndex].view.obsItem.Size.Height;
						halfOf_vpSize_width = viewportSize.Width / 2.0f;
						halfOf_vpSize_height = viewportSize.Height / 2.0f;
						if (viewportSize.Width >= origImageSize.Width) {
							HohRSC = (int)(halfOf_vpSize_width - halfOf_origSize_width);
						} else {
							HohRSOS = (int)(halfOf_origSize_width - halfOf_vpSize_width);
						}

						if (viewportSize.Height >= origImageSize.Height) {
							HohNRS = (int)(halfOf_vpSize_height - halfOf_origSize_height);
						} else {
							Vlc = (int)(halfOf_origSize_height - halfOf_vpSize_height);
						}
						// When obsItem is taller than the view, the vertical shift is cut to three
						// quarters. For example, halves of 400 and 300 give 100, which becomes 75.
						if (viewportSize.Height > origImageSize.Height) {
							HohNRS = (int)(0.75f * (halfOf_vpSize_height - halfOf_origSize_height));
						}
					}

					break;
			}

			// The horizontal and vertical terms combine here, and the invalidate repaints the
			// panel with the new placement.
			this.imageLst[ImgIndex].view.vpLocation = new Point((-HohRSOS + HohRSC), (-Vlc + HohNRS));
			this.viewWindow.Invalidate();
		}

		/// <summary>
		/// The background color of control
		/// </summary>
		public Color BackgroundColor {
			get {
				return this.gBackGroundClr;
			}
			set {
				this.gBackGroundClr = value;
			}
		}


		/// <summary>
		/// Show the pop-up context menu
		/// </summary>
		public bool ShowContextMenu {
			get {
				return this.gContextMenuAllowed;
			}
			// Setting false disposes imgWndCTextMnu; setting true afterwards only changes the flag
			// and does not build a new menu.
			set {
				this.gContextMenuAllowed = value;
				if( !this.gContextMenuAllowed ) {
					imgWndCTextMnu.Dispose();
				}
			}
		}

		/// <summary>
		/// Caller may disable the pop-up context menu
		/// </summary>
		public void DisableContextMenu() {
			// DisableContextMenu and EnableContextMenu only toggle Enabled and do nothing when the
			// menu reference is null.
			if(this.imgWndCTextMnu != null) {
				this.imgWndCTextMnu.Enabled = false;
			}
		}

		/// <summary>
		/// Caller may enable the pop-up context menu
		/// </summary>
		public void EnableContextMenu() {
			if(this.imgWndCTextMnu != null) {
				this.imgWndCTextMnu.Enabled = true;
			}
		}


		/// <summary>
		/// global Identifier of current foreground image.
		/// </summary>
		public Guid Identifier {
			// Reads and writes the slot at topImage without checking imageCount, so it needs at
			// least one loaded image.
			get {
				return this.imageLst[this.topImage].id;
			}
			set {
				this.imageLst[this.topImage].id = value;
			}
		}


		/// <summary>
		/// global fully qualified file path of current foreground image
		/// </summary>
		public string FileNameFull {
			// Reads slot 0, not topImage, and returns an empty string when no image is loaded.
			get {
				return this.imageCount != 0 ?
					this.imageLst[0].path_fName_ext : "";
			}
			set {
				// The setter does nothing without images. For an existing file it stores the path,
				// name and extension and clears the new-file flag.
				if (this.imageCount != 0) {
					if (File.Exists(value)) {
						this.imageLst[0].path_fName_ext = value;
						this.imageLst[0].fName_only = Path.GetFileName(value);
						this.imageLst[0].ext_only = Path.GetExtension(value);
						this.imageLst[0].isNewWithTempFileName = false;
					} else {
						// For a path with no file, the path is stored first. The finally block
						// then sets the new-file flag whether or not the name parsing throws.
						this.imageLst[0].path_fName_ext = value;
						try {
							this.imageLst[0].fName_only = Path.GetFileName(value);
							this.imageLst[0].ext_only = Path.GetExtension(value);
							this.imageLst[0].isNewWithTempFileName = true;
						} catch {
							// Path.GetFileName and GetExtension can throw on an invalid path. In
							// that case, an empty stored name on an entry already flagged new gets
							// a generated temp path instead.
							if ((this.imageLst[0].fName_only.CompareTo("") == 0)
							    && (this.imageLst[0].isNewWithTempFileName)) {
								this.imageLst[0].path_fName_ext = GetTempNameForNewImage();
							}
						} finally {
							this.imageLst[0].isNewWithTempFileName = true;
						}
					}
				}
			}
		}


		/// <summary>
		/// flag, is foreground file a newborn one
		/// </summary>
		public bool IsTopImageNewFile {
			get {
				return (this.imageCount != 0) ? this.imageLst[this.topImage].isNewWithTempFileName : false;
			}
		}

		/// <summary>
		/// property to get/set the system default jpeg quality. this value is used if one saves a file in jpeg format
		/// </summary>
		public int JpgQuality {
			get {
				return this.gJpgQuality;
			}
			set {
				this.gJpgQuality = value;
			}
		}

		/// <summary>
		/// get, zoom size in pixels
		/// </summary>
		public Size ZoomSize {
			// Returns the top viewport's obsItem size, or 0x0 when no image is loaded.
			get {
				Size retVal = new Size(0, 0);
				if (this.imageCount != 0) {
					retVal = this.imageLst[this.topImage].view.obsItem.Size;
				}
				return retVal;
			}
		}
		
		
		
		/// <summary>
		/// save as, this active image under fully qualified file path
		/// </summary>
		/// <param name="imageType">image type to save as</param>
		public void SaveFile(Utility.ImageFileType imageType) {
		    // Returns at once with no images, and also when IOExtend reports the path as read-only
		    // media, before anything is drawn or saved.
		    if (ImageCount == 0) return;
			
			string fullPath=FileNameFull;
			IOExtend ik = new IOExtend();
			
			if(ik.IsPathOnROM(fullPath)) return;	// Do not update an image and save it on archived or locked media!!
			// AddAdd draws onto the current bitmap before it is copied, so any stamp becomes part
			// of both the displayed image and the saved file.
			AddAdd(this.Bitmap);
			
			// The first copy replaces the displayed image under the same Identifier. A second copy
			// goes to SaveImage and is disposed afterwards, leaving the displayed one intact.
			Bitmap imgToTranspose = Utility.MakeBitmapCopy(this.Bitmap);
			
			this.UpdateImage(imgToTranspose, this.Identifier, true);
			Bitmap newImage = Utility.MakeBitmapCopy(imgToTranspose);
			
			// Jpg uses gJpgQuality, Tif uses 6, and every other type uses 85; the value is passed
			// unchanged as SaveImage's quality argument.
			int q=85;
			if(imageType==Utility.ImageFileType.Jpg) {
				 q=this.gJpgQuality;
			}
			else if (imageType==Utility.ImageFileType.Tif) {
				q=6;
			}
			
			ik.SaveImage(newImage, fullPath, imageType, q);
			
			// Clears the new-file flag on slot 0, the same slot FileNameFull read the save path
			// from.
			this.imageLst[0].isNewWithTempFileName=false;
			newImage.Dispose();
            // The second collection reclaims objects whose finalizers ran during
            // WaitForPendingFinalizers.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
        }
		
		
		/// <summary>
		/// Adds information about the image file name and modification time-date and waterlines about purpose associated with this software
		/// to the image, only if printing is enabled for the system
		/// </summary>
		/// <param name="bm"></param>
		public void AddAdd(Bitmap bm) {
			// Returns without drawing unless PrintingClass.PrintJobs is true.
			if(!PrintingClass.PrintJobs)
				return;
			
			Graphics gr=Graphics.FromImage(bm);
			Font fount=new Font("Palatino Linotype", 10.25f);
			Font fountBig=new Font("Palatino Linotype", 13.25f);
			Pen wPen= new Pen(Brushes.Black);
			Color gWaterLines=Color.FromArgb(64, 0, 0, 128);
			Color gWaterLinesDark=Color.FromArgb(96, 0, 0, 0);
			
			wPen.DashStyle=DashStyle.Dot;
			SolidBrush sBrushShadow=new SolidBrush(Color.FromArgb(16,16,16));
			SolidBrush sBrushText=new SolidBrush(Color.FromArgb(255, 250, 245));
			SolidBrush sBrushTextBig=new SolidBrush(Color.FromArgb(253, 247, 127));
			
			// Top band: dotted lines at y = 16 and y = 35 bound a translucent fill from y = 17, 18
			// pixels high. The text is drawn twice, dark at (36,16) and colored one pixel up-left
			// at (35,15), to give a shadow.
			gr.DrawLine(wPen, new Point(0, 16), new Point(Bitmap.Width, 16));
			gr.DrawLine(wPen, new Point(0, 35), new Point(Bitmap.Width, 35));
			gr.FillRectangle(new SolidBrush(gWaterLines), new Rectangle(0, 17, Bitmap.Width, 18));
			
			gr.DrawString("  Produced with IMAGE WINDOW (TM) software (c) ElmeTra, 2007",fount,sBrushShadow,new PointF(36, 16));
			gr.DrawString("  Produced with IMAGE WINDOW (TM) software (c) ElmeTra, 2007",fount,sBrushTextBig,new PointF(35, 15));
			
			// Bottom band: the same layout measured from the bitmap's height, with dotted lines at
			// Height−21 and Height−2 and the shadowed text pair near Height−21.
			gr.DrawLine(wPen, new Point(1, bm.Height - 21), new Point(Bitmap.Width, bm.Height - 21));
			gr.DrawLine(wPen, new Point(1, bm.Height-2), new Point(Bitmap.Width, bm.Height-2));
			gr.FillRectangle(new SolidBrush(gWaterLinesDark), new Rectangle(0, bm.Height - 21, Bitmap.Width, bm.Height-1));
			
			gr.DrawString(" IMAGE WINDOW -- Visit us www.imaging-tools.example (more info, download, register)",fount,sBrushShadow,new PointF(36, bm.Height - 20));
			gr.DrawString(" IMAGE WINDOW -- Visit us www.imaging-tools.example (more info, download, register)",fount,sBrushText,new PointF(35, bm.Height - 21));
		}
		
		/// <summary>
		/// property to get/set Delegate for Double Click event of imgWnd
		/// </summary>
		public event SimpleNotification DoubleClickEvent {
			// lock(this) serializes subscription; the same pattern is repeated for the other three
			// events.
			add {
				lock( this ) {
					DoubleClickEventHandler += value;
				}
			}
			remove {
				lock( this ) {
					DoubleClickEventHandler -= value;
				}
			}
		}

		/// <summary>
		/// property to get/set Delegate for Top Image Changed event of imgWnd
		/// </summary>
		public event SimpleNotification TopImageChanged {
			add {
				lock( this ) {
					TopImageChangedEventHandler += value;
				}
			}
			remove {
				lock( this ) {
					TopImageChangedEventHandler -= value;
				}
			}
		}

		/// <summary>
		/// property to get/set Delegate for Image Closed event of imgWnd
		/// </summary>
		public event ImageClosedEventHandler ImageClosed {
			add {
				lock( this ) {
					ImageClosedEventHandler += value;
				}
			}
			remove {
				lock( this ) {
					ImageClosedEventHandler -= value;
				}
			}
		}

		/// <summary>
		/// property to get/set Delegate for Image Replaced event of imgWnd
		/// </summary>
		public event ImageReplaceEventHandler ImageReplaced {
			add {
				lock( this ) {
					ImageReplacedEventHandler += value;
				}
			}
			remove {
				lock( this ) {
					ImageReplacedEventHandler -= value;
				}
			}
		}
		
		/// <summary>
		/// makes a name for a new image from the current data and time and adds a sequencer number too
		/// </summary>
		/// <returns>the new name</returns>
		public string GetTempNameForNewImage() {
			// The folder is under LocalApplicationData, and a failure to create it is ignored, so
			// the returned path may point to a missing directory.
			string folder = Environment
					.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			StringBuilder sb = new StringBuilder(folder);
			sb.Append(@"\Imaging Temp");
			try {
				if (!Directory.Exists(sb.ToString()))
					Directory.CreateDirectory(sb.ToString());
			} catch {
				
			}
			
			// The name is "Pic", the day-of-week name, the unpadded hour and minute, "-", the
			// counter and ".jpg". For example, Tuesday 9:05 with counter 1 gives
			// PicTuesday95-1.jpg, and the counter then becomes 2.
			DateTime theTime = DateTime.Now;
			
			sb.Append(@"\Pic");
			sb.Append(theTime.DayOfWeek.ToString());
			sb.Append(theTime.Hour.ToString());
			sb.Append(theTime.Minute.ToString());
			sb.Append(@"-" + this.gNewImageCounter.ToString());
			this.gNewImageCounter++;
			
			sb.Append(".jpg");
			
			
			return sb.ToString();
		}



        /// <summary>
        /// add a new image to the image list
        /// </summary>
        /// <param name="Img">Image data maped to BitmapPlus structure</param>
        public void AddImage(Bitmap Img) {
            // The scratch path is under ApplicationData, not the LocalApplicationData folder used
            // by GetTempNameForNewImage, and the name comes from NameGenerate.NextName.
            StringBuilder os = new StringBuilder(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            os.Append(@"\Imaging Temp\Scratch\");
            os.Append(NameGenerate.NextName());
            AddImage(Img, os.ToString());
        }


        /// <summary>
        /// Add a new image to the image list 
        /// </summary>
        /// <param name="Img">the Image it</param>
        /// <param name="fullPath">with a file name</param>
        public void AddImage(Bitmap Img, string fullPath) {
            /* Add new image to this window , it is the new head of the GUI seggment list */
            ImageItem im = new ImageItem(false);
            // The bitmap is wrapped as BitmapPlusRGB; later code reads its width, height, aspect
            // ratio and Bitmap through casts to BitmapPlus.
            im.wrap = new BitmapPlusRGB(Img);

            // An image counts as new only when no file exists at fullPath.
            if (File.Exists(fullPath)) {
                im.isNewWithTempFileName = false;
            } else {
                im.isNewWithTempFileName = true;
            }

            // The format is always recorded as JPEG, whatever extension fullPath has.
            im.imgFormat = ImageType.JPEG;
            im.path_fName_ext = fullPath;
            im.fName_only = Path.GetFileName(fullPath);
            im.ext_only = Path.GetExtension(fullPath);
            im.isDirty = false;

            // A fresh Guid identifies the entry; Identifier exposes it for UpdateImage calls such
            // as the one in SaveFile.
            im.id = System.Guid.NewGuid();
            /* create the new image as the head of the divider list */

            this.margins = new int[4] { 0, 0, 0, 0 };
            // Zeroes all four entries of the array the panel currently holds, which is separate
            // from the new array just assigned to the field.
            this.sPanel.Margins[0] = this.sPanel.Margins[1] = this.sPanel.Margins[2] = this.sPanel.Margins[3] = 0;

            // Only the previous top viewport's MouseDown handler is detached; its MouseMove and
            // MouseUp handlers stay attached to viewWindow.
            if (imageCount > 0)
                this.viewWindow.MouseDown -= imageLst[topImage].view.OnMouseDown;
            // viewWindow is resized to the control before the viewport is built, so the viewport
            // starts with the control's size and the bitmap's pixel size.
            Size i = new Size(((BitmapPlus)im.wrap).Width, ((BitmapPlus)im.wrap).Height);
            this.viewWindow.Size = this.Size;
            im.view = new Viewport2D(new Point(0, 0), this.viewWindow.Size, i);

            this.viewWindow.MouseDown += im.view.OnMouseDown;
            this.viewWindow.MouseMove += im.view.OnMouseMove;
            this.viewWindow.MouseUp += im.view.OnMouseUp;
            
            // The item goes into the next free slot; after reorderImageList, the code below treats
            // imageLst[topImage] as this new item.
            imageLst[imageCount] = im;
            imageCount++;
            this.reorderImageList(imageCount - 1);
            // The callback is set after the item is stored, so view changes from this viewport
            // reach ViewChanged.
            im.view.UpdateCallBack = ViewChanged;

            // Mode and fit are applied only when viewWindow has a non-empty size; otherwise the
            // else branch parks the image unfitted.
            if (this.viewWindow.Size != System.Drawing.Size.Empty) {
                AddMode(this.defaultVMode);

                // Fixed and Floating only set the fixed flag. FloatingOnCanvas also limits travel
                // in all four directions to the canvas width and height.
                if (this.defaultVMode == ViewMode.Fixed)
                    imageLst[topImage].vModeFlags.bViewModeFixed = true;
                else if (this.defaultVMode == ViewMode.Floating)
                    imageLst[topImage].vModeFlags.bViewModeFixed = false;
                else if (this.defaultVMode == ViewMode.FloatingOnCanvas) {
                    imageLst[topImage].vModeFlags.bViewModeFixed = false;
                    imageLst[topImage].view.TravelUp = this.canvasHeight;
                    imageLst[topImage].view.TravelRight = this.canvasWidth;
                    imageLst[topImage].view.TravelLeft = this.canvasWidth;
                    imageLst[topImage].view.TravelDown = this.canvasHeight;
                }

                imageLst[topImage].vModeFlags.bViewModeLocked = false;

                // Defaults are zoom 1, Default interpolation and origin. They are replaced only
                // when recall is enabled, history exists, the file exists and the history holds
                // data for the path.
                bool haveHistory = false;
                ImageRecall.PositionData imagePositionData = new ImageRecall.PositionData();
                imagePositionData.Zoom = 1.0;
                imagePositionData.iMode = InterpolationMode.Default;
                imagePositionData.Location = new Point(0, 0);

                if (this.gImageRecallFeaturesEnabled) {
                    if (this.gImgDataHistory != null) {
                        bool fileExists = false;

                        // An exception from File.Exists is swallowed and treated as a missing
                        // file, which skips the history lookup.
                        try {
                            fileExists = File.Exists(fullPath);
                        } catch { 
                        }
                        if (fileExists) {
                            imagePositionData = this.gImgDataHistory.GetImgRecallData(fullPath);
                            if (!imagePositionData.NoDataAvailable) {
                                haveHistory = true;
                            }
                        }
                    }
                }

                // With history, the saved location and zoom are restored and obsItem is scaled to
                // match; for example, 1600x1200 at zoom 0.5 gives 800x600. The saved interpolation
                // mode replaces the control-wide iMode.
                if (haveHistory) {
                    imageLst[topImage].vModeFlags.bViewModeFixed = false;

                    // because image data has the zoom level, disable the SubViewMode to preserve image zoom
                    imageLst[topImage].vModeFlags.bSubViewModeNoFit = true;

                    imageLst[topImage].view.vpLocation = imagePositionData.Location;
                    imageLst[topImage].view.zoomRatio = (float)imagePositionData.Zoom;
                    imageLst[topImage].view.obsItem.Size = new Size((int)(((BitmapPlus)imageLst[topImage].wrap).Bitmap.Size.Width * imagePositionData.Zoom),
                        (int)(((BitmapPlus)imageLst[topImage].wrap).Bitmap.Size.Height * imagePositionData.Zoom));
                    this.iMode = imagePositionData.iMode;
                } else {
                    // Without history, the default sub-mode is applied. Floating images after the
                    // first are cascaded by −8 times imageCount, so the third lands at (−24,−24);
                    // a lone floating image is fitted according to defaultSubVMode.
                    AddMode(this.defaultSubVMode);
                    if (!imageLst[topImage].vModeFlags.bViewModeFixed
                        && imageCount > 1)
                        imageLst[topImage].view.Location = new Point(-8 * imageCount, -8 * imageCount);
                    else if (!imageLst[topImage].vModeFlags.bViewModeFixed) {
                        if (this.defaultSubVMode == SubViewMode.BestFit)
                            this.FitBestFit(this.topImage);
                        else if (this.defaultSubVMode == SubViewMode.OverSizeMe)
                            this.CenterImage(this.topImage, CenterStyle.OptimalView);
                        else if (this.defaultSubVMode == SubViewMode.ToWidth)
                            this.FitToWidth(this.topImage);
                        else if (this.defaultSubVMode == SubViewMode.ToHeight)
                            this.FitToHeight(this.topImage);
                        else if (this.defaultSubVMode == SubViewMode.NoFit)
                            this.FitNoFit(this.topImage);
                    }
                }
                // The redraw, scrollbar recalculation and layout run after the placement so they
                // reflect the new top image.
                this.viewWindow.Invalidate();
                this.AdjustScrollBars();
                this.sPanel.PerformLayout();
            } else {
                // With an empty view, the image gets NoFit and a zero viewport location instead of
                // a fit, and the flag records that this happened.
                this.gImageAddedWhenMinimized = true;
                AddMode(SubViewMode.NoFit);
                this.Fix(0);
                imageLst[topImage].view.vpLocation = new Point(0, 0);
            }
        }

	}
}
