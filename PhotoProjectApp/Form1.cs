/*
 * Declares the state of the main form's partial class: constants, fields for panels, menus,
 * timers, bitmaps, preference managers and a WebBrowser, and the designer-created menu items,
 * buttons and status labels. Apart from fields it holds only the Dispose override and two user32
 * imports, so the code that reads and writes these fields lives in the class's other parts. Fields
 * without initializers start at their language defaults: null references, false flags, zero
 * counters, Color.Empty, and empty Point and Rectangle values. Code reading them must handle those
 * defaults until they are assigned.
 */
namespace PhotoProjectApp {
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Collections.Specialized;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using Microsoft.Win32;
    using System.Security.Permissions;

		[PermissionSet(SecurityAction.Demand, Name= "FullTrust")]
		[ComVisible(false)]
		public partial class Form1 : Form
		{
			// Private constants
            private const string gAppName = "Image Window";
			/// <summary>
			/// Starts with a backslash and has no drive, so it forms a full path only when appended
			/// to a root that has no trailing separator: a root of C:\Work gives C:\Work\Temp\UNDO,
			/// while C:\Work\ would give a doubled separator.
			/// </summary>
			private const string gUndoRedoTempPath = "\\Temp\\UNDO";
			/// <summary>
			/// Has the same leading-backslash form as gUndoRedoTempPath, so when both are appended
			/// to one root they end up side by side under the same Temp folder.
			/// </summary>
			private const string gBatchTempFileDirectory =  "\\Temp\\Scratch";
			/// <summary>
			/// Also relative with a leading backslash, so plain concatenation nests it with a temp
			/// constant: gLocalAppRoot + gUndoRedoTempPath ends in \Imaging\Temp\UNDO.
			/// </summary>
			private const string gLocalAppRoot = "\\ElmeTra\\Imaging";

			/// <summary>
			/// Null until assigned, so reads need a null check; an index into it must lie from 0 to
			/// Length - 1, otherwise IndexOutOfRangeException is thrown.
			/// </summary>
			private string[] gMarkeeItems;

			private bool gIsAllocated;

			// Private items
			private int gCurMarkeeItem;

			/// <summary>
			/// These g-prefixed control references are separate fields from the designer fields
			/// declared later, such as toolPanel, tabControl1 and statusStrip1, so assigning one
			/// leaves the other unchanged.
			/// </summary>
			private Panel gFoundationPanel;
			private StatusStrip gStatusStrip;
			private Panel gToolPanel;
			private Panel gWorkSpace;
			private MenuStrip gMenuStrip;
            private TabControl gTabControl;

            private FlowLayoutPanel gSideButtonsFlowLayout;
            private Panel gFilterConfigurator;

            /// <summary>
            /// Holds a reference, not a copy, so when it is set to one of the named foldout fields
            /// below, changes made through it show up through that field too.
            /// </summary>
            private MyLibrary.FoldoutPanelMenu gCurrentFoldoutSection;

            private UserPrefs gUserPrefs;
            private UserPrefsStatic gUserPrefsStatic;

			private Arranger OnArrange;

            private Form1.ControlInControl ApplyCorrelationCtrl;

			private ImgWindow.imgWnd gImgWndUnAttached;
			private MyLibrary.ImageRecall gImgRecall;
			private string[] gOpenFileList;
			private bool gFadeAnimationsOn;

            /// <summary>
            /// Initialized to 1 rather than 0; field initializers run before the constructor body,
            /// so constructor code already sees 1.
            /// </summary>
            int gTabPageCount = 1;


            ToolBoxMetrics gCurrTBMetrics;

            /// <summary>
            /// A Windows Forms timer raises Tick on the UI thread through the message loop, so its
            /// handler can touch controls directly, but a long-running handler freezes the
            /// interface.
            /// </summary>
            private System.Windows.Forms.Timer WaitForInterfaceSetDelayTimer;
			private MyLibrary.TimeServer gTimeServer;

            private fenbeVio.PreferenceManager gAppPrefMan;
            private fenbeVio.PreferenceManager gAppPrefManStatic;
            /// <summary>
            /// The list stores references to live Control objects, so a control disposed elsewhere
            /// stays in the list as a disposed object until it is removed.
            /// </summary>
            private List <Control> currentWindowsControls;
            private List <Control> InitialWindowControls;
            private System.Windows.Forms.Panel StartupFoundation;

            private ToolBoxAnimType gToolBoxAnimType;
            /// <summary>
            /// Ticks on the UI thread like WaitForInterfaceSetDelayTimer, so animation steps run
            /// between other UI messages rather than in parallel with them.
            /// </summary>
            private System.Windows.Forms.Timer gAnimationTimer;
            private bool gToolBoxAnimationStarted;
            private HeadsUpForm HeadsUpToolBar;
            private bool gSuspendResize;

            /// <summary>
            /// StringCollection accepts duplicates and null entries, so adding the same string
            /// twice stores it twice unless the caller checks Contains first.
            /// </summary>
            private StringCollection gMarkedImages;

            private bool gSlideShowStarted;
            private ImgWindow.imgWnd.SubViewMode gOriginalMode;
            private SlideShow gSShow;
            private bool gUserPickedNewSlideShowFolder;

            /// <summary>
            /// If gFileNavigationCursor indexes this array, it must lie from 0 to Length - 1; an
            /// empty listing has no valid index, so the cursor's default of 0 is already out of
            /// range.
            /// </summary>
            private string [] gDirListing;
            private int gFileNavigationCursor;


            private ImgWindow.imgWnd gBigBoardImgWnd;
            /// <summary>
            /// Bitmap wraps a GDI+ image and is IDisposable; if the reference is overwritten
            /// without calling Dispose, the native memory stays allocated until the finalizer runs.
            /// </summary>
            private Bitmap gPreviewImage;
            private Bitmap gBigBoardBackupImage;

			private MyLibrary.ColorSpace gBigBoardColorSpace;
			private bool gBigBoardNoDiskBasedFileExists;
            private bool gColorFixAppliedToSelection;
            /// <summary>
            /// Rectangle is a value type, so it starts as Rectangle.Empty (0, 0, 0, 0), and each
            /// assignment copies the four values instead of sharing them.
            /// </summary>
            private Rectangle gSelectedRectangle2;

            private MediaControl.mediaControl gcMediaCtrl;
            private fenbeVio.PreferenceManager gMediaPrefMan;
            private Panel gMoviePanel;

            /// <summary>
            /// The explicit 0 equals the int default, so this initializer changes nothing at
            /// runtime.
            /// </summary>
            private int gSeqNum = 0;
            private RipFramesForm RipDlg;

            private mediaPlayerPrefs gMediaPrefs;


            private MyLibrary.ClrConfigurator gConfigurator;
            private MyLibrary.BitmapPlusRGB gBigBoardBPlus;
            /// <summary>
            /// Pen holds a GDI+ handle and is IDisposable, the same as the Bitmap fields.
            /// </summary>
            private Pen gPreviewPen;

            /// <summary>
            /// Color is a struct that defaults to Color.Empty, which differs from Color.Transparent
            /// even though both have zero alpha; == tells them apart, so an unset color does not
            /// compare equal to Transparent.
            /// </summary>
            private Color gDefFoldoutButtonColor;
            /// <summary>
            /// Font is immutable and IDisposable, so a different size or style needs a new Font
            /// instance rather than an edit to this one.
            /// </summary>
            private Font gDefFoldoutButtonFont;
            private Color gDefFoldoutButtonTextColor;

            private Color gDefItemBackColor;
            private Color gDefItemMouseOverColor;
            private Color gDefItemMouseOverBorderColor;
            private Color gDefItemTextColor;
            private Color gDefAmbientColor;

            /// <summary>
            /// Point defaults to (0, 0), the same as Point.Empty, so an unset location places a
            /// control at its parent's top-left corner.
            /// </summary>
            private Point gDefFoldoutLocation;
            private Font gDefFoldoutItemFont;
            private Font gDefHighlightItemFont;
            private int  gDefFoldoutWidth;

            private bool gSlideShowConfigOpen;

            private Point gDefSlideShowPanelLocation;

            private bool gResampleConfigOpen;

            private Point gDefResamplePanelLocation;
            private bool gOpacityConfigOpen;
            private Point gDefOpacityPanelLocation;
            private MyLibrary.FoldoutPanelMenu StartupFoldout;
            private MyLibrary.FoldoutPanelMenu InterpolationFoldout;
            private MyLibrary.FoldoutPanelMenu PrimaryFiltersFoldout;
            private MyLibrary.FoldoutPanelMenu MedianFoldout;
            private MyLibrary.FoldoutPanelMenu DeinterlaceFoldout;
            private MyLibrary.FoldoutPanelMenu DilateErodeFoldout;
            private MyLibrary.FoldoutPanelMenu BlendFoldout;
            private MyLibrary.FoldoutPanelMenu FxFoldout;
            private MyLibrary.FoldoutPanelMenu MostUsedScriptsFoldout;
            private MyLibrary.FoldoutPanelMenu AddlSurfaceScriptsFoldout;
            private MyLibrary.FoldoutPanelMenu BruteForceScriptsFoldout;
            private MyLibrary.FoldoutPanelMenu HistogramFoldout;
            private Label gDirectionOfEffectLabel;

            private MyLibrary.BitmapPlusRGB gBPlus;
            // the image from another tab or a file that the blend panel's Apply blends with
            private Bitmap gBlendWithBitmap;

            private MyLibrary.BatchProcess gBatchProcessForLuminaCheck;

			private bool gFilterAppliedToSelection;
			/// <summary>
			/// Starts as Rectangle.Empty, whose IsEmpty is true, so an unset selection can be told
			/// apart from any rectangle with a nonzero width or height.
			/// </summary>
			private Rectangle gSelectionRectangle;
			private bool gAbortFilter;

			private MyLibrary.BatchProcess gBatchProcess;

			private MyLibrary.PerformanceClock gClock;

			private Bitmap gScriptSourceImage;

            private MyLibrary.InternalScripts gIScripts;

            private bool gOddEven;

            /// <summary>
            /// The WebBrowser control hosts the system browser engine through ActiveX, so it must
            /// be created and used on an STA thread, which is what the Windows Forms UI thread
            /// normally is.
            /// </summary>
            private System.Windows.Forms.WebBrowser WebBrowser1;
            private System.Windows.Forms.Timer delayedNavigationTimer;
            private System.Windows.Forms.StatusStrip WebStatusStrip;
            private System.Windows.Forms.ToolStripStatusLabel statusTextLabel;

            private string gStatusText;   // Text that is the status of loading of the Web Document

            private bool gNoMoreTicks;

            #region Win_DialogMovers

            /// <summary>
            /// ReleaseCapture frees the mouse capture that a control on this thread took when the
            /// button went down; without this, the capture stays with that control while Windows
            /// tries to run its own window-move handling.
            /// </summary>
            [DllImport("user32.dll")]
            public static extern bool ReleaseCapture();
            /// <summary>
            /// SendMessage is synchronous and returns only after the target window procedure
            /// handles the message; for WM_NCLBUTTONDOWN with HTCAPTION, that means after the user
            /// finishes the drag.
            /// </summary>
            [DllImport("user32.dll")]
            public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

            #endregion
				
		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
    protected override void Dispose(bool disposing)
    {
      // disposing is true only for an explicit Dispose call; when called from a finalizer it is
      // false, and managed objects such as components may already be finalized, so they are left
      // alone.
      if (disposing)
      {
        // components stays null if nothing ever assigned it, so this check avoids a
        // NullReferenceException.
        if (components != null)
        {
          // Disposing the container disposes each component that was added to it; fields that were
          // never added are not reached by this call.
          components.Dispose();
        }
      }

      // base.Dispose runs in both cases and releases the window handle; when disposing is true it
      // also disposes the child controls in the Controls collection, so controls placed on the
      // form need no separate call here.
      base.Dispose(disposing);
    }

        /// <summary>
        /// Null until assigned, which is why Dispose checks it before use.
        /// </summary>
        private IContainer components;

    #region
    #region declare
    private System.Windows.Forms.Panel workAreaPanel;
    private System.Windows.Forms.Panel toolPanel;
    private PhotoProjectApp.ClearTabControl tabControl1;
    private System.Windows.Forms.FlowLayoutPanel sideButtonsFlowLayout;
    private System.Windows.Forms.StatusStrip statusStrip1;
    private System.Windows.Forms.MenuStrip MainMnuStrip;
    private System.Windows.Forms.ToolStripMenuItem fileMnu;
    private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem OpenImageMnu;
    private System.Windows.Forms.ToolStripMenuItem recentToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
    private System.Windows.Forms.Button toggleOpenToolsBtn;
    private System.Windows.Forms.Button openFileBtn;
    private System.Windows.Forms.Button nextBtn;
    private System.Windows.Forms.Button prevBtn;
    private System.Windows.Forms.Button zoomPlusBtn;
    private System.Windows.Forms.Button zoomMinusBtn;
    private System.Windows.Forms.Button oneToOneBtn;
    private System.Windows.Forms.Button toHeightBtn;
    private System.Windows.Forms.Button toWidthBtn;
    private System.Windows.Forms.Button bestFitBtn;
    private System.Windows.Forms.Button toggleStatBarOnOffBtn;
    private System.Windows.Forms.Button deleteBtn;
    /// <summary>
    /// Setting Value outside the range from Minimum to Maximum throws ArgumentOutOfRangeException,
    /// so progress values need clamping before they are assigned.
    /// </summary>
    private System.Windows.Forms.ToolStripProgressBar progressBarMainForm;
    private System.Windows.Forms.ToolStripStatusLabel SS_Directory;
    private System.Windows.Forms.ToolStripStatusLabel SS_FileName;
    private System.Windows.Forms.ToolStripStatusLabel SS_ImageSize;
    private System.Windows.Forms.ToolStripStatusLabel SS_WhenModified;
    private System.Windows.Forms.ToolStripStatusLabel SS_ImageSzDisk;
    private System.Windows.Forms.ToolStripStatusLabel SS_RAM;
    private System.Windows.Forms.ToolStripStatusLabel SS_ImageMods;
    private System.Windows.Forms.Panel ZoomCtrlPanel;
    private System.Windows.Forms.GroupBox ZoomGrpBox;
    /// <summary>
    /// NumericUpDown.Value is a decimal and TrackBar.Value is an int, so syncing this pair needs a
    /// conversion each way, and each control throws if given a value outside its own Minimum to
    /// Maximum range.
    /// </summary>
    private System.Windows.Forms.NumericUpDown zoomMagnifyUD;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TrackBar ZoomTrackBar;
    private System.Windows.Forms.Panel CorrelationCnfgPanel;
    private System.Windows.Forms.GroupBox CorrelationCfgGB;
    private System.Windows.Forms.CheckBox LuminaChk;
    private System.Windows.Forms.CheckBox UseYUVChk;
    private System.Windows.Forms.Label label3;
    /// <summary>
    /// Values are decimal and limited to the control's Minimum and Maximum, so an assigned number
    /// outside that range throws instead of clamping.
    /// </summary>
    private System.Windows.Forms.NumericUpDown SigmaUD;
    private System.Windows.Forms.NumericUpDown FilterSizeUD;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TrackBar FilterSizeTrackBar;
    private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem imageToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem FloatImageMnuItem;
    private System.Windows.Forms.ToolStripMenuItem CornerImageMnuItem;
    private System.Windows.Forms.Panel BigBoardPanel;
    private System.Windows.Forms.Button BigBoardQuitBtn;
    private System.Windows.Forms.Button BigBoardApplyBtn;
    private System.Windows.Forms.GroupBox BigBoardGrpBox;
    private System.Windows.Forms.NumericUpDown BigBoardReopenSomeUD;
    private System.Windows.Forms.Button BigBoardReopenSomeBtn;
    private System.Windows.Forms.NumericUpDown BigBoardUndoSomeUD;
    private System.Windows.Forms.Button BigBoardUndoSomeBtn;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.NumericUpDown BigBoardFilterSizeUD;
    private System.Windows.Forms.Button BigBoardRepairBtn;
    private System.Windows.Forms.Button BigBoardConSmoothBtn;
    private System.Windows.Forms.Button BigBoardChineeseBtn;
    private System.Windows.Forms.Button BigBoardUnSharpBtn;
    private System.Windows.Forms.Button BigBoardGBlurBtn;
    private System.Windows.Forms.Button BigBoardDeinterlaceBtn;
    private System.Windows.Forms.Button BigBoardMeanBtn;
    private System.Windows.Forms.Button BigBoardMedianBtn;
    private System.Windows.Forms.TrackBar BigBoardFilterSizeTrackBar;
    private System.Windows.Forms.Button BigBoardCopyBtn;
    private System.Windows.Forms.ToolStripStatusLabel SS_LastFilter;
    private System.Windows.Forms.ToolStripStatusLabel SS_PercentProg;
    private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem CopyMMnuItem;
    private System.Windows.Forms.ToolStripMenuItem PasteMMnuItem;
    private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
    private System.Windows.Forms.CheckBox BigBoardManualCheck;
    private System.Windows.Forms.Button BigBoardAbortBtn;
    private System.Windows.Forms.Button toggleTabsVisibleBtn;
    private System.Windows.Forms.Button toggleFullScrCtrl;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.Button saveFileSideBtn;
    private System.Windows.Forms.ToolStripMenuItem saveAllToToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    private System.Windows.Forms.ToolStripMenuItem MROpenedItemsMnu;
    private System.Windows.Forms.ToolStripMenuItem MainMnuReplaceActiveImage;
    /// <summary>
    /// TrackBar.Value accepts only integers from Minimum to Maximum, so fractional levels must be
    /// scaled before they are assigned.
    /// </summary>
    private System.Windows.Forms.TrackBar SharpnessTB;
    private System.Windows.Forms.GroupBox ScriptConfigGBox;
    private System.Windows.Forms.Label SharpnessTBLabel;
    private System.Windows.Forms.Label UtilizeTitle;
    private System.Windows.Forms.CheckBox MaxPerfChk;
    private System.Windows.Forms.TrackBar CPUTB;
    private System.Windows.Forms.Label CPUReadOut;
    private System.Windows.Forms.Label SharpLevelReadOut;
    private System.Windows.Forms.CheckBox LuminaChk2;
    private System.Windows.Forms.ToolStrip WorkAreaBrowserTools;
    private System.Windows.Forms.ToolStripButton BrowserGoHomeBtn;
    private System.Windows.Forms.ToolStripButton BrowserBackBtn;
    private System.Windows.Forms.ToolStripButton BrowserGoForwardBtn;
    private System.Windows.Forms.ToolStripButton BrowserRefreshBtn;
    private System.Windows.Forms.ToolStripButton BrowserStopBtn;
    private System.Windows.Forms.ToolStripButton BackToViewerBtn;
    /// <summary>
    /// ToolStripComboBox wraps a ComboBox, so its Text can hold typed input that does not match any
    /// entry in Items.
    /// </summary>
    private System.Windows.Forms.ToolStripComboBox BrowserURLDropDown;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
    private System.Windows.Forms.ToolStripButton BrowserGoBtn;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
    private System.Windows.Forms.ToolStripMenuItem manageFilesFileNavigatorToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
    private System.Windows.Forms.Label LittleClockLabel;
    private System.Windows.Forms.ToolStrip toolStrip1;
    private System.Windows.Forms.ToolStripButton backBtn;
    private System.Windows.Forms.ToolStripButton openFilesBtn;
    private System.Windows.Forms.ToolStripButton saveFileBtn;
    private System.Windows.Forms.ToolStripButton saveAllBtn;
    private System.Windows.Forms.ToolStripButton undoBtn;
    private System.Windows.Forms.ToolStripButton redoBtn;
    private System.Windows.Forms.ToolStripButton toggleUnReDoBtn;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
    private System.Windows.Forms.ToolStripButton browseWebBtn;
    private System.Windows.Forms.Panel SlideShowPanel;
    private System.Windows.Forms.GroupBox SlideShowGB;
    private System.Windows.Forms.CheckBox UseFadeChk;
    /// <summary>
    /// The seconds value is a decimal, so converting it to a millisecond int multiplies by 1000
    /// first: 2.5 seconds gives 2500.
    /// </summary>
    private System.Windows.Forms.NumericUpDown secsPerImageUD;
    private System.Windows.Forms.Label label6;
    /// <summary>
    /// RadioButtons uncheck each other automatically only when they share the same parent
    /// container.
    /// </summary>
    private System.Windows.Forms.RadioButton pickFolderRadioBtn;
    private System.Windows.Forms.RadioButton folderCurrentRadioBtn;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.CheckBox IncludeSubDirsChk;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.Button startSlideShowBtn;
    private System.Windows.Forms.CheckBox randomizeFilesChk;
    private System.Windows.Forms.Button PickFolderBtn;
    private System.Windows.Forms.CheckBox runSlideShowFullScreenChk;
    private System.Windows.Forms.Button ssHelpBtn;
    private System.Windows.Forms.Panel OpacityPanel;
    private System.Windows.Forms.GroupBox AlphaAdjustGBx;
    private System.Windows.Forms.TrackBar opacityTB;
    private System.Windows.Forms.Button sendBackBtn;
    private System.Windows.Forms.NumericUpDown opacityUD;
    private System.Windows.Forms.Button MergeBtn;
    private System.Windows.Forms.Button SizeBABtn;
    private System.Windows.Forms.ToolStripMenuItem MMImageClose;
    private System.Windows.Forms.ToolStripMenuItem imageTabsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem closeCurrentToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem CloseAllOtherTabsMnuCmd;
    private System.Windows.Forms.ToolStripMenuItem MMCloseAllTabs;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
    private System.Windows.Forms.ToolStripMenuItem FileCloseFileMnuItem;
    private System.Windows.Forms.ToolStripMenuItem reopenToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
    private System.Windows.Forms.ToolStripMenuItem closeAllUnmodifiedToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem reopenToolStripMenuItem1;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
    private System.Windows.Forms.ToolStripMenuItem DisableTabCloseOnDoubleClickMnuCmd;
    private System.Windows.Forms.ToolStripMenuItem EnableIRecallMnuItem;
    private System.Windows.Forms.Button MarkBtn;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator17;
    private System.Windows.Forms.ToolStripMenuItem ClearMarkedItemsMMenu;
    private System.Windows.Forms.ToolStripMenuItem ImageRecall_RecallOnlyMnuCmd;
    private System.Windows.Forms.ToolStripMenuItem ImageRecall_RecallANDRecordMnuCmd;
    private System.Windows.Forms.ToolStripMenuItem ImageRecall_DisableFeaturesMnuCmd;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator18;
    private System.Windows.Forms.ToolStripMenuItem EnableImageRecallMnuCmd;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator19;
    private System.Windows.Forms.Panel ResampleCfgPanel;
    private System.Windows.Forms.GroupBox ResampleGBox;
    private System.Windows.Forms.Label label10;
    private System.Windows.Forms.Label label9;
    /// <summary>
    /// Width and height are separate controls, so changing one leaves the other unchanged unless
    /// code updates it.
    /// </summary>
    private System.Windows.Forms.NumericUpDown NewWidthUD;
    private System.Windows.Forms.NumericUpDown NewHeightUD;
    private System.Windows.Forms.CheckBox MaintainAspectRationCheckBox;
    private System.Windows.Forms.ComboBox InterpolationCombo;
    private System.Windows.Forms.Label label11;
    private System.Windows.Forms.Button applySizeBtn;
    private System.Windows.Forms.ToolStripMenuItem ReOpenInNewInstanceMMnu;
    private System.Windows.Forms.Button ScriptHelpBtn;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
    private System.Windows.Forms.ToolStripMenuItem systemToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem HelpStartMnuItem;
    private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
    /// <summary>
    /// Color holds the user's choice only when ShowDialog returns DialogResult.OK; after a cancel
    /// it keeps its previous value.
    /// </summary>
    private System.Windows.Forms.ColorDialog colorDialog1;
    private System.Windows.Forms.ToolStripMenuItem PrintImageMnuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator20;
    private System.Windows.Forms.Label memoryGauge;
    private System.Windows.Forms.ToolStripMenuItem IBrowseLocalMnuItem;
    private System.Windows.Forms.ToolStripMenuItem OpenMediaPlayerCmd;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.Button FilterHlpBtn;
    private System.Windows.Forms.Button ResizeHelpBtn;
    private System.Windows.Forms.Button LayerHelpBtn;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator21;
   	private System.Windows.Forms.ToolStripMenuItem captureScreenToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem toClipboardOnlyToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem toNewTabToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem captureIn5SecsToolStripMenuItem;
    #endregion
    #endregion

		private const int TEMPORARY_PERIOD = 10;
		private const int TESTING_PERIOD = 60;
		private const int aLitteExtraTime = 7;  // seconds

		/// <summary>
		/// When sent after ReleaseCapture with HTCAPTION as wParam, this message makes Windows
		/// treat a press on any control as a press on the title bar, so the form can be dragged
		/// from that control.
		/// </summary>
		private const int WM_NCLBUTTONDOWN = 0xA1; // 161
		private const int HTCAPTION = 0x2;    // 2  

		private const int DBLCLCK_FADING_MILLISECS = 160;

		/// <summary>
		/// The three indexes must stay distinct; if they select entries in a list, they must also
		/// match that list's order, or reordering the list maps an index to the wrong resampling
		/// mode.
		/// </summary>
		private const int Resampling_BICUBIC_HQ_Index = 0;
		private const int Resampling_BILINEAR_HQ_Index = 1;
		private const int Resampling_NNEIGHBOR_Index = 2;

        private const int gSlideShowStartStopItem = 6;
        private const int gSlideShowConfigItem = 5;

        /// <summary>
        /// These are declared as double even when they hold whole numbers, so they feed
        /// floating-point math without casts, but they need an explicit cast to decimal before
        /// going into a NumericUpDown.Value.
        /// </summary>
        private const double cOrdConvFSizeDefault = 3.0;
		private const double cChineeseBoxFSizeDefault = 24.0;
		/// <summary>
		/// The only fractional default among these constants, so any integer-only control would
		/// truncate it to 0.
		/// </summary>
		private const double cRepairRadiusDefault = 0.28;
		private const double cSmoothFSizeDefault = 45.0;
		private const double cChrisGSharpFSizeDefault = 16.0;
		private const double cStdSharpFSizeDefault = 45.0;
		private const double cMedianFSizeDefault = 3.0;
		private const double cLightDeinterlaceFPowerDefault = 24.0;
        #endregion
	  }
    }
