/*
 * Partial WinForms dialog class that browses folders and files to open, save, batch-save or manage
 * photos, and keeps its navigation, selection, clipboard and file-operation state in fields. Setup
 * depends on an order of property sets. SetFilerMode comes first, because every later setter
 * branches on the mode. FilerPrefsStatic comes next and picks the working folder gCWD and the view
 * settings. FilerPreferences comes last: it loads the filters, checks gCWD, records it in
 * navigation history and then calls PopulateViews. The getters write the live view mode and
 * current folder back into the preference objects, and SetMarkedItems merges outside paths into
 * the multi-function list.
 */
using System.IO;
using System.Collections.Generic;
using System.Collections.Specialized;
using System;

using System.Drawing;

using System.ComponentModel;
using System.Windows.Forms;
using MyLibrary;
using PhotoProjectApp;
using PhotoView;

namespace PhotoProjectApp
{

    public partial class FileSystemNavigator : Form
    {
        /// <summary>
        /// Current working folder. An empty string stands for the "My Computer" level, which the
        /// FilerPreferences setter falls back to when the saved folder is empty or missing.
        /// </summary>
        private string gCWD = "";
        /// <summary>
        /// Loaded from gFilerPrefsStatic and mirrored back by JpegQualitySetting. It is copied into
        /// jpgQualityUD, so it must stay within that control's range.
        /// </summary>
        private int gJpgQuality = 90;
        //predefined u.i. strings
        private const string gGoUpALevelText = ".. < UP A LEVEL > ..";
        /// <summary>
        /// These begin with ":\" and carry no drive letter, so they describe the folder as it
        /// follows any drive letter, e.g. "C" + ":\RECYCLER".
        /// </summary>
        private const string RecycleBinFolderName = @":\RECYCLER";
        private const string SystemVolInfoFolderNamme = @":\System Volume Information";
        //forms control
        private FilerMode gFilerMode = FilerMode.Undefined;
        //
        private const int MAXDIRNUMS = 100;
        private const int LISTSWITCH_THRESHOLD = 6;
        private const double gThumbNailResizeFactor = 0.8;
        //form display state 
        //user configurable quickbutton bar
        public ButtonCollection gUserQuickFolderButtons;
        public QuickButtonProperties gUserQuickButtonProps;
        /// <summary>
        /// Filled by the constructor with a single "My Computer" entry.
        /// </summary>
        private string[] gDefaultQuickButtons;			// default quick button set
        // handle state variables
        private StringCollection gMarkedItemsList;
        /// <summary>
        /// Holds the filter strings and navigation history. It is assigned only through
        /// FilerPreferences, whose setter does most of the dialog setup.
        /// </summary>
        private FilerPrefs gFilerPrefs;
        /// <summary>
        /// Must be assigned before FilerPreferences, whose setter reads its default filter index,
        /// hidden-file flag and folder names; Form1_Load reads it as well.
        /// </summary>
        private FilerPrefsStatic gFilerPrefsStatic;

        private MyLibrary.ThumbGroup thumbPanel;
        /// <summary>
        /// True while the file pane shows thumbnails. The FilerPrefsStatic getter saves it as
        /// ThumbNails or Detail for the current mode.
        /// </summary>
        private bool gThumbViewMode;
        //
        private const int gMultiLvComboItemSelectionList = 0;
        private const int gMultiLvComboItemMRUDIndex = 1;
        //
        private string[] gSelectedFiles;
        // history control
        private Stack<string> gDirHistory;
        // forms
        private ExplodingImplodingForm gExplodingImplodingForm;
        private AnimeForm gNewFolderForm;
        //multi view modes
        private TMultiViewMode gMultiViewMode;
        private ListViewItem[] gSelectedItemStorage; // for moving multiFn item selections to mruList [clear] operation
        // readonlydrives
        private string[] gReadOnlyDriveLetters;
        /// <summary>
        /// Equals the length of gReadOnlyDriveLetters after GetReadOnlyDriveInfo. When it is zero,
        /// CheckForReadOnlyDrives changes nothing.
        /// </summary>
        private int gReadOnlyDriveCount;
        /// <summary>
        /// Set by CheckForReadOnlyDrives when the first three characters of a path match a CD-ROM
        /// drive root.
        /// </summary>
        private bool gCurrentDriveIsReadOnly;
        // icons and thumbnails
        private SHGetInfoWrap SFIWrap;         // forget icons, let SHGetInfoWrap handle IconPlus object
        // Quickbutton image list
        private ImageList gQButtonsImageList;
        private bool gSeekImageFileCounts;
        private bool gCaseSensitiveFileNameSorts;
        // File Operations
        private int gTotalFilesCopiedDuringDirectoryOp;
        private int gDirectoriesCreated;
        private int gDirCopyErrCount;
        private int gTotalCopyMoveFileListCount;
        private bool gAbortFileOperation;
        private int gCopyFileCount;
        private int gFileCountOK;
        private int gFileCountFailed;
        private int gFilesAttemptedCount;
        private FileIOPlus gFileIOPlus;
        // calling form handle for external OINC calls
        private Form gMasterForm;
        // 
        private bool gDisableDoubleClickToOpenFiles;
        private bool gDisableFilterComboAction;
        //
        private FileOperationType gCurrentOperation = FileOperationType.Idle;
        private string gDestinationPath = "";
        // new folder
        private string[] gNewDirectoryNameList;
        // movable form
        private bool gUserMovingForm;
        private byte gNewDirCounter;
        // quickbutton management
        private FormClosingBehavior gDefaultClosingAction = FormClosingBehavior.DoNothing;
        /// <summary>
        /// Starts at -1, below any valid list index.
        /// </summary>
        private int gSelectedItemIndex = -1;
        private bool gThumbSwitchOccurred;
        private bool gFilenameTBxTextIsNowSelected;
        private bool gRecurseIntoSubFolders;
        private bool gRecursiveFileListAvailable;
        // file extension sorting
        private string newExtension = string.Empty;
        // directory sorting
        private SortOrder gCurrentFolderSorting = SortOrder.Ascending;
        // Clipboard support
        private bool gCutClipboardFoldersExist;
        private bool gCopiedClipboardFoldersExist;
        private bool gCutClipboardItemsExist;

        // Error handling
        private List<string> gFileOpsErrLog;
        //context strip for multiFn lv
        ContextMenuStrip gMultiLvContextMenu;
        //collabake sorting
        ListViewColumnSorter gFilesListViewSorter;
        //multiFn thumbview
        ThumbGroup thumbPanel2;
        bool gThumbViewModeMFnLv;

        // controls
        private IContainer components;
        private Panel BasePanelContainer;
        private Button CancelBtn;
        private Label FileNameLb;
        private Label FileMaskLb;
        private SplitContainer DirFilesSpliter;
        private ToolStrip filesToolStrip;
        private Panel favsPanel;
        private Panel dirsPanel;
        private ToolStrip multiFuncToolStrip;
        private ToolStrip foldersToolStrip;
        private ListView multiFuncLv;
        private ListView dirsLv;
        private ColumnHeader NameCh;
        private ColumnHeader ImageCntCh;
        private ColumnHeader MultiNameCh;
        private ColumnHeader MultiSizeCh;
        private ColumnHeader MultiFileModified;
        private ImageList imageList1;
        public Button OpenSaveBtn;
        private ToolStripButton multiCopyBtn;
        private ToolStripButton multiMoveBtn;
        private ToolStripComboBox multiLvDropCmbo;
        private ToolStripButton multiRemoveBtn;
        private ToolStripLabel toolStripLabel1;
        private ToolStripLabel toolStripLabel2;
        public TextBox FileNameTBx;
        public Button AddToMultiSelectionsBtn;
        private ToolStripButton filesToolStripBiggerPicsBtn;
        private ToolStripButton filesToolStripSmallerPicsBtn;
        private ToolTip toolTip1;
        public ContextMenuStrip FListAndPanelCTextMnu;
        private ToolStripMenuItem deleteMnuItem;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem cutMnuItem;
        private ToolStripMenuItem copyToClipboardMnuItem;
        private ToolStripMenuItem PasteFilesFilesLvMenuItem;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem copyToMnuItem;
        private ToolStripMenuItem MoveToDirMnuItem;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripMenuItem SelectSelectionMnuItem;
        private ToolStripMenuItem selectAllMnuItem;
        private ToolStripMenuItem InvertSelMnuItem;
        private ToolStripMenuItem clearSelMnuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem createDirMnuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem simpleSelMethodMnuItem;
        private ToolStripMenuItem standardSelMethodMnuItem;
        private ToolStripButton dirsLvGoBackBtn;
        private ToolStripButton goUpBtn2;
        private ToolStripButton toolStripButton9;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripSeparator toolStripSeparator13;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripButton multiFnLvChgViewBtn;
        private ContextMenuStrip MFnCTextMenu1;
        private ToolStripMenuItem selectionMethodToolStripMenuItem;
        private ToolStripMenuItem SelectMethodSimpleMFnMnuItem;
        private ToolStripMenuItem SelectMethodStdMFnMnuItem;
        private ToolStripMenuItem selectAllToolStripMenuItem;
        private ToolStripMenuItem clearAllSelectionsToolStripMenuItem;
        private ToolStripMenuItem invertSelectionToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator17;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem thumbsToolStripMenuItem;
        private ToolStripMenuItem detailsToolStripMenuItem;
        private ListView filesLv;
        private ColumnHeader FVNameCH;
        private ColumnHeader FVBytesCH;
        private ColumnHeader FVModifiedCH;
        private ToolStripButton MultiViewToggleBtn;
        private ToolStripSeparator toolStripSeparator15;
        private ComboBox FilterCombo;
        private ToolStripButton goBackBtn;
        private ToolStripButton goUpBtn;
        private ToolStripButton newFolderBtn;
        private ToolStripButton chgViewBtn;
        private Panel QuickBtnPanel;
        private ToolStrip QuickBtnToolStrip;
        private ToolStripButton MyComputerQuickButton;
        private ToolStripButton AddNewButton;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel MsgField;
        private ToolStripStatusLabel OperationReportIndicator;
        private ToolStripStatusLabel CopyingFilesIndicator;
        private ToolStripStatusLabel MovingFilesIndicator;
        private System.Diagnostics.Process process1;
        private ContextMenuStrip FoldersContextMenu;
        private ToolStripMenuItem ShowSubFolderImages;
        private ToolStripStatusLabel ErrMsgIndicator;
        private ToolStripProgressBar ProgressIndicator;
        private ComboBox extensionCombo;
        private Label label1;
        private Label jpgQLabel;
        private NumericUpDown jpgQualityUD;
        private ToolStripMenuItem DirsCTMenuFolderCopy;
        private ToolStripStatusLabel CopyingFoldlerIndicator;
        private ToolStripStatusLabel AbortClickLabel;
        private ToolStripMenuItem dirsLvCTextMenudeleteFolder;
        private ToolStripMenuItem dirsLvCTextMenuProperties;
        private ToolStripMenuItem filesCTMenuRename;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem folderCTMenuRename;
        private ToolStripSeparator toolStripSeparator20;
        private ToolStripSeparator toolStripSeparator16;
        private ToolStripSeparator toolStripSeparator18;
        private ToolStripSeparator toolStripSeparator19;
        private ToolStripMenuItem DirsCTMenuFolderMove;
        private ContextMenuStrip QuickBtnBarCTMenu;
        private ToolStripMenuItem removeFolderButtonToolStripMenuItem;
        private ToolStripMenuItem iconSizeToolStripMenuItem;
        private ToolStripMenuItem LargeQuickFolderBtnIconsMnu;
        private ToolStripMenuItem SmallQuickFolderBtnIconsMnu;
        private ColumnHeader FVFTypeCH;
        private ToolStripSeparator toolStripSeparator22;
        private ToolStripMenuItem QuickButtonBlankItem;
        private ToolStripSeparator toolStripSeparator21;
        private ToolStripMenuItem dirsLvNewFolderMnuItem;
        private ToolStripSeparator toolStripSeparator23;
        private ToolStripButton dirsLvNewFolderBtn;
        private ToolStripMenuItem dirsLvMenuBlankItem1;
        private ToolStripMenuItem dirsLvBlankItem2;
        private ToolStripSeparator toolStripSeparator24;
        private ToolStripMenuItem ClearClipBoardLvMenuItem;
        private MenuStrip FSNavMenu;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripMenuItem DisplayFullScreenMnuCmd;
        private ToolStripMenuItem ShowImageCountsMnuCmd;
        private ToolStripSeparator toolStripSeparator27;
        private ToolStripSeparator toolStripSeparator26;
        private ToolStripMenuItem ShowHiddenFiles_DirsLvMnuCmd;
        private ToolStripSeparator toolStripSeparator25;
        private ToolStripMenuItem ExitFSNavCmd;
        private ToolStripButton RefreshViewsDirsLvToolBarBtn;
        private ToolStripMenuItem CopyFolderDirsLvMnuCmd;
        private ToolStripMenuItem CutFolderDirsLvCmd;
        private ToolStripSeparator toolStripSeparator28;
        private ToolStripMenuItem openSelectedMultiLvItemsMnuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem intentionallyBlankToolStripMenuItem;
        private ToolStripMenuItem DeleteSelectedMultiFnMenuItem;
        private ToolStripMenuItem PasteFilesDirsLvMenuItem;
        private Label LookInLabel;
        private ToolStripMenuItem RunExplorerMnuItem;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem folderMapToolStripMenuItem;
        private ToolStripMenuItem disableDoubleClickMnuItem;
        private ToolStripSeparator toolStripSeparator14;
        private ContextMenuStrip FolderNameCTextMenu;
        private ToolStripMenuItem copyFolderNameToClipboardToolStripMenuItem;
        private ToolStripMenuItem intentionallyBlankToolStripMenuItem1;
        private ToolStripMenuItem openMediaMyPlayerMenuItem;

        public FileSystemNavigator()
        {
            // InitializeComponent must run first because SetupQuickButtons assigns an image list
            // to QuickBtnToolStrip and MyComputerQuickButton. SFIWrap must also exist before that
            // call, which asks it for the My Computer icon.
            InitializeComponent();
            SFIWrap = new SHGetInfoWrap();
            SetupQuickButtons();
            // Created after the quick-button image list is built. Its ButtonClicked event is
            // routed to UserQuickButton_Clicked.
            gUserQuickFolderButtons = new ButtonCollection();
            gUserQuickFolderButtons.ButtonClicked += new ButtonCollectionClickEvent(UserQuickButton_Clicked);
            gDefaultQuickButtons = new string[1] {
				"My Computer"
			 }; // set default to my computer etc.
            // Starts in the user's Pictures folder. The FilerPrefsStatic setter later replaces
            // this with the saved open or save folder.
            gCWD = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            gDirHistory = new Stack<string>();
            gMasterForm = null; // need master handle to know from where to send external OINC command
        }

        #region load and closing behaviors

        /// <summary>
        /// Applies the saved window state from gFilerPrefsStatic, so that object must already be
        /// assigned when the form loads. Normal restores the stored size and position and Maximized
        /// maximizes; any other state keeps the designer size and position.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            if (gCWD == null)
                gCWD = System.Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            if (gFilerPrefsStatic.gFormWindowStatePref == FormWindowState.Normal) // form was last shown in normal state
            {
                this.Size = gFilerPrefsStatic.gDefaultWindowSize;
                this.Location = gFilerPrefsStatic.gDefaultWindowPos;
            }
            else if (gFilerPrefsStatic.gFormWindowStatePref == FormWindowState.Maximized)
                this.WindowState = FormWindowState.Maximized;
            // Mirrors the saved media-player preference into the menu check mark.
            if (gFilerPrefsStatic.gUseIWindowForMedia)
                openMediaMyPlayerMenuItem.Checked = true;
            else
                openMediaMyPlayerMenuItem.Checked = false;
            //dont allow tool strip label hover changes to foreground and background color
            ToolStripManager.VisualStylesEnabled = false;
        }

        #endregion

        #region item properties

        /// <summary>
        /// Returns the paths in gSelectedFiles all or nothing. If any path no longer exists, or
        /// gSelectedFiles is null and the foreach throws, the result is an empty array. For
        /// example, {"a.jpg", "b.jpg"} with b.jpg deleted gives an empty array, not {"a.jpg"}.
        /// </summary>
        public string[] SelectedFiles
        {
            get
            {
                // Paths are gathered here first because the final array is sized only after the
                // scan finishes.
                var tempList = new System.Collections.ArrayList();
                var goodList = new string[0];
                try
                {
                    foreach (string filePath in gSelectedFiles)
                    {
                        if (!File.Exists((string)filePath))
                        {
                            return goodList;
                        }
                        tempList.Add(filePath);
                    }
                }
                catch
                {
                    return goodList;
                }
                // Every path has passed the existence check, so the result has the same entries in
                // the same order as gSelectedFiles.
                goodList = new string[tempList.Count];
                int ii = 0;
                foreach (string filePath in tempList)
                {
                    goodList[ii++] = filePath;
                }
                return goodList;
            }
        }

        /// <summary>
        /// Merges paths into multiFuncLv without duplicates, skipping any path that is not an
        /// existing file. Items already in the list stay where they are.
        /// </summary>
        public StringCollection SetMarkedItems
        {
            set
            {
                gMarkedItemsList = value;
                // In MRUD mode the combo is first switched to the selection-list entry (index 0).
                if (gMultiViewMode == TMultiViewMode.MRUD)
                    multiLvDropCmbo.SelectedIndex = gMultiLvComboItemSelectionList;
                // Attaches SFIWrap's small icon list to multiFuncLv so the ImageIndex values
                // assigned below refer to it.
                SFIWrap.SetListViewIconList(multiFuncLv);
                foreach (string strPath in gMarkedItemsList)
                {
                    bool itemExists = false;
                    // Compares each item's Tag, which this setter fills with fi.FullName. This
                    // costs one pass over the whole list for every incoming path.
                    foreach (ListViewItem relic in multiFuncLv.Items)
                    {
                        string relicPath = (string)relic.Tag;
                        // CompareTo is culture-aware, so paths that differ only in letter case
                        // count as different items.
                        if (relicPath.CompareTo(strPath) == 0)
                        {
                            itemExists = true;
                            break;
                        }
                    }
                    if (!itemExists && File.Exists(strPath)) //don't add unless full path is there
                    {
                        FileInfo fi = new FileInfo(strPath);
                        ListViewItem lvItem = new ListViewItem(fi.Name);
                        lvItem.Text = Path.GetFileName(strPath);
                        DateTime lastModDate = fi.LastWriteTime;
                        long bytes = fi.Length;
                        string fileExtension = fi.Extension;
                        // Size column in thousands of bytes, truncated. For 2,500 bytes, 2500 /
                        // 1000.0 = 2.5, which casts to 2. Files under 1,000 bytes show 0.
                        lvItem.SubItems.Add(Convert.ToString((int)(bytes / 1000.0)));//kb
                        lvItem.SubItems.Add(Convert.ToString((DateTime)lastModDate));
                        String ext = "N/A";
                        if (!String.IsNullOrEmpty(fileExtension))
                        {
                            // FileInfo.Extension includes the leading dot, so ".jpg" becomes
                            // "JPG". A file without an extension keeps "N/A".
                            if (fileExtension.Contains("."))
                            {
                                ext = fileExtension.Substring(1).ToUpper();
                            }
                            else
                            {
                                ext = fileExtension.ToUpper();
                            }
                        }
                        lvItem.SubItems.Add(ext);
                        // The full path in Tag is what the duplicate check above, the icon lookup
                        // and the thumbnail panel all read.
                        lvItem.Tag = fi.FullName;
                        multiFuncLv.Items.Add(lvItem);
                        // The last index is the item just added.
                        multiFuncLv.Items[multiFuncLv.Items.Count - 1].ImageIndex = SFIWrap.GetSmIconIndex((string)lvItem.Tag);
                        // Thumbnails are added one at a time but repaged only once, after the
                        // loop.
                        if (gThumbViewModeMFnLv)
                        {
                            thumbPanel2.AddItem((string)lvItem.Tag);
                        }
                    }
                }
                if (gThumbViewModeMFnLv)
                    thumbPanel2.RepageThumbs();
            }
        }

        /// <summary>
        /// Keeps the field and gFilerPrefsStatic.gJpgQuality in step. The setter does not update
        /// jpgQualityUD.
        /// </summary>
        public int JpegQualitySetting
        {
            get
            {
                return gJpgQuality;
            }
            set
            {
                gJpgQuality = value;
                gFilerPrefsStatic.gJpgQuality = value;
            }
        }
        /// <summary>
        /// Configures buttons and inputs for the chosen mode. Each branch only disables, hides or
        /// relabels controls and none re-enables them, so a later mode change does not restore what
        /// an earlier one turned off. Undefined or any unlisted mode changes nothing.
        /// </summary>
        public FilerMode SetFilerMode
        {
            get
            {
                return gFilerMode;
            }
            set
            {
                gFilerMode = value;
                // Batch saving keeps the current file names, so name entry, format and quality
                // inputs are all disabled.
                if (gFilerMode == FilerMode.SaveAllToFolder) //batch mode process
                {
                    OpenSaveBtn.Text = "Save All";
                    this.AddToMultiSelectionsBtn.Enabled = false;
                    this.extensionCombo.Enabled = false;
                    UpdatingSelectedFilePath = "using current file names, current or default formats...";
                    this.FileNameTBx.Enabled = false;
                    jpgQualityUD.Enabled = false;
                }
                else if (value == FilerMode.Save)
                {
                    OpenSaveBtn.Text = "Save";
                    this.AddToMultiSelectionsBtn.Enabled = false;
                }
                else if (value == FilerMode.Open)
                {
                    OpenSaveBtn.Text = "Open";
                    this.extensionCombo.Enabled = false;
                    this.jpgQualityUD.Enabled = false;
                }
                else if (value == FilerMode.ManageFiles)
                {
                    // Managing files produces no open or save result. The button, file name,
                    // format and quality inputs are hidden, and Cancel becomes "Done".
                    OpenSaveBtn.Enabled = false;
                    OpenSaveBtn.Visible = false;
                    this.FileNameTBx.Enabled = false;
                    this.FileNameTBx.Visible = false;
                    this.extensionCombo.Enabled = false;
                    this.extensionCombo.Visible = false;
                    jpgQualityUD.Enabled = false;
                    jpgQualityUD.Visible = false;
                    CancelBtn.Text = "Done";
                    CancelBtn.Image = global::PhotoView.Properties.Resources.accept;
                    this.disableDoubleClickMnuItem.Enabled = false;
                }
            }
        }
        
        /// <summary>
        /// The getter first stores the current thumbnail or detail choice into the open or save
        /// view preference, depending on the mode, so a caller saving the object captures the live
        /// view.
        /// </summary>
        public FilerPrefsStatic FilerPrefsStatic
        {
            get
            {
                if (SetFilerMode == FilerMode.Open || SetFilerMode == FilerMode.ManageFiles)
                {
                    if (gThumbViewMode)
                        gFilerPrefsStatic.gOpenViewPref = ViewType.ThumbNails;
                    else
                        gFilerPrefsStatic.gOpenViewPref = ViewType.Detail;
                }
                else
                {
                    if (gThumbViewMode)
                        gFilerPrefsStatic.gSaveViewPref = ViewType.ThumbNails;
                    else
                        gFilerPrefsStatic.gSaveViewPref = ViewType.Detail;
                }
                return gFilerPrefsStatic;
            }
            set
            {
                // Stored first, because every step below reads from it.
                gFilerPrefsStatic = value;
                // Open and ManageFiles read the open directory here, matching the getter of
                // FilerPreferences, which writes both back to the open directory.
                if (SetFilerMode == FilerMode.Open || SetFilerMode == FilerMode.ManageFiles)
                    gCWD = gFilerPrefsStatic.gOpenDirectoryName;
                else
                    gCWD = gFilerPrefsStatic.gSaveDirectoryName;

                // When the active mode's own view preference is thumbnails, gSelectViewPref is
                // forced to Detail. For example, Open mode with gOpenViewPref set to ThumbNails
                // gets Detail, while Save mode with that same setting is left unchanged.
                if (gFilerPrefsStatic.gOpenViewPref == ViewType.ThumbNails)
                {
                    if (gFilerMode == FilerMode.Open || gFilerMode == FilerMode.ManageFiles)
                        gFilerPrefsStatic.gSelectViewPref = ViewType.Detail;
                }
                if (gFilerPrefsStatic.gSaveViewPref == ViewType.ThumbNails)
                {
                    if (gFilerMode == FilerMode.Save || gFilerMode == FilerMode.SaveAllToFolder)

                        gFilerPrefsStatic.gSelectViewPref = ViewType.Detail;
                }
                // Copies the JPEG quality and image-count flag into fields, then reflects the
                // flags in menu check marks.
                gJpgQuality = gFilerPrefsStatic.gJpgQuality;
                gSeekImageFileCounts = gFilerPrefsStatic.gSeekImageFileCounts;
                if (gSeekImageFileCounts)
                    ShowImageCountsMnuCmd.Checked = true;
                else
                    ShowImageCountsMnuCmd.Checked = false;
                // Exactly one of the two icon-size items ends up checked.
                if (gFilerPrefsStatic.gBigQuickButtonIcons)
                {
                    LargeQuickFolderBtnIconsMnu.Checked = true;
                    SmallQuickFolderBtnIconsMnu.Checked = false;
                }
                else
                {
                    LargeQuickFolderBtnIconsMnu.Checked = false;
                    SmallQuickFolderBtnIconsMnu.Checked = true;
                }
                simpleSelMethodMnuItem.Checked = gFilerPrefsStatic.gSimpleSelectionMode; // causes lots of action do it early
                standardSelMethodMnuItem.Checked = !simpleSelMethodMnuItem.Checked;
                // The Static phase only fixes gMultiViewMode and the toggle button. The combo
                // selection waits for the Dynamic phase run by the FilerPreferences setter.
                InitializeMultiFunctionBox(SetupPhase.Static);
                InitializeFileListView();
            }
        }
        

        /// <summary>
        /// The getter writes gCWD into gFilerPrefsStatic before returning gFilerPrefs. Reading this
        /// property therefore updates the static preferences even though it returns the other
        /// object.
        /// </summary>
        public FilerPrefs FilerPreferences
        {
            get
            {
                if (SetFilerMode == FilerMode.Open || SetFilerMode == FilerMode.ManageFiles)
                    gFilerPrefsStatic.gOpenDirectoryName = gCWD;
                else
                    gFilerPrefsStatic.gSaveDirectoryName = gCWD;
                return gFilerPrefs;
            }
            set
            {
                // Rebuilds the dialog from the preferences and then fills the views. It reads
                // gFilerPrefsStatic and gFilerMode, so both must be set before this.
                gFilerPrefs = value;
                // Raised before FilterCombo's items, text and index are changed below. This setter
                // leaves it raised.
                gDisableFilterComboAction = true; //initialize and load filters list
                FilterCombo.Items.Clear();
                // Combo entries follow gFileFilters order, so combo indexes equal filter indexes
                // until the removal below.
                foreach (string filterString in gFilerPrefs.gFileFilters)
                {
                    FilterCombo.Items.Add(filterString);
                }
                if (gFilerMode != FilerMode.Open && gFilerMode != FilerMode.ManageFiles) //saves and save-alls assume no [All Files]
                {
                    FilterCombo.Enabled = false;
                    gDisableFilterComboAction = true;
                    // gFileFilters needs at least 12 entries here, or RemoveAt throws
                    // ArgumentOutOfRangeException. After the removal, every entry above index 11
                    // shifts down one, so combo indexes of 11 and up no longer match gFileFilters;
                    // index 1 is unaffected.
                    FilterCombo.Items.RemoveAt(11); //remove "All Files..."
                    FilterCombo.Text = gFilerPrefs.gFileFilters[1];//mainForm.Tag allows User [All Supported Formats ( *.jpg, *.gif, *.bmp, *.png, *.tif) Selections
                    FilterCombo.SelectedIndex = 1;
                    FilterCombo.Enabled = true;
                }
                // Sets the text from gFileFilters at the stored default index. In save modes this
                // replaces the index-1 text chosen above.
                FilterCombo.Text = gFilerPrefs.gFileFilters[(int)gFilerPrefsStatic.gDefaultFileFilterIndex];
                ShowHiddenFiles_DirsLvMnuCmd.Checked = gFilerPrefsStatic.gShowAllFiles;
                // The drive list is rebuilt each time preferences are applied, so CD-ROM drives
                // attached since the last call are included.
                GetReadOnlyDriveInfo();
                // Layout is redone only when buttons already exist. AddNewButton is removed and
                // re-added so it stays last, after the user buttons.
                if (gUserQuickFolderButtons.ButtonsInitialized)
                {
                    //Remove+upadate+readd "+" (newQuickButton) button
                    QuickBtnToolStrip.Items.Remove(AddNewButton);
		    gUserQuickFolderButtons.PerformButtonLayout(QuickBtnToolStrip, gQButtonsImageList, UserQuickButtonTemplate);
		    QuickBtnToolStrip.Items.Add (AddNewButton);
                 }
                // Both back buttons start disabled each time preferences are applied.
                InitializeNavigationHistory();
                if (SetFilerMode == FilerMode.Open || SetFilerMode == FilerMode.ManageFiles)
                {
                    // An empty or missing folder falls back to "" with the label "My Computer".
                    // Only an existing folder is pushed into gNavigationHistory.
                    if (String.IsNullOrEmpty(gCWD))
                    {
                        gCWD = "";
                        LookInLabel.Text = "My Computer";
                    }
                    else if (!System.IO.Directory.Exists(gCWD))
                    {
                        gCWD = "";
                        LookInLabel.Text = "My Computer";
                    }
                    else
                    {
                        // gCWD already came from gOpenDirectoryName in the FilerPrefsStatic setter
                        // for Open and ManageFiles, so this repeats the value just checked.
                        gCWD = gFilerPrefsStatic.gOpenDirectoryName;
                        gFilerPrefs.gNavigationHistory.AddItem(gCWD, true);
                    }
                }
                else
                {
                    if (String.IsNullOrEmpty(gCWD))
                    {
                        gCWD = "";
                        LookInLabel.Text = "My Computer";
                    }
                    else if (!System.IO.Directory.Exists(gCWD))
                    {
                        gCWD = "";
                        LookInLabel.Text = "My Computer";
                    }
                    else
                    {
                        // In save modes gCWD came from gSaveDirectoryName in the FilerPrefsStatic
                        // setter, so this repeats the value just checked.
                        gCWD = gFilerPrefsStatic.gSaveDirectoryName;
                        gFilerPrefs.gNavigationHistory.AddItem(gCWD, true);
                    }
                }
                // The Dynamic phase selects the combo entry that matches the gMultiViewMode chosen
                // in the Static phase.
                InitializeMultiFunctionBox(SetupPhase.Dynamic);
                InitializeFileSortingPrefs();
                FilterCombo.Enabled = true;
                // NumericUpDown.Value throws ArgumentOutOfRangeException for values outside
                // jpgQualityUD's Minimum and Maximum, so a stored quality must stay in that range.
                jpgQualityUD.Value = (decimal)gJpgQuality;
                // Runs last, after the filters, mode and folder are settled.
                PopulateViews(gCWD);
            }
        }

        #endregion

        #region Initializations

        /// <summary>
        /// Uses an image list of 32 by 32, 32-bit icons. The My Computer icon is added first so it
        /// takes index 0, the index MyComputerQuickButton uses; later button icons follow it.
        /// </summary>
        private void SetupQuickButtons()
        {
            gQButtonsImageList = new ImageList();
            gQButtonsImageList.ImageSize = new Size(32, 32);
            gQButtonsImageList.ColorDepth = ColorDepth.Depth32Bit;
            QuickBtnToolStrip.ImageList = gQButtonsImageList;
            Icon icon = SFIWrap.GetSpecialFolderIcon((SHGetInfoWrap.FolderID.CSIDL_DRIVES));//.MyComputerLarge;
            gQButtonsImageList.Images.Add(icon);
            MyComputerQuickButton.ImageIndex = 0;
        }
        /// <summary>
        /// Collects CD-ROM drive roots, such as "D:\", into gReadOnlyDriveLetters. Names go into a
        /// 50-slot buffer and are then copied to an exact-size array. Any exception is swallowed,
        /// including a 51st CD-ROM drive overflowing the buffer, and the drives found so far are
        /// kept.
        /// </summary>
        private void GetReadOnlyDriveInfo()
        {
            gReadOnlyDriveLetters = new string[0];
            string[] roList = new string[50];
            int driveNum = 0;
            try
            {
                DriveInfo[] drives = DriveInfo.GetDrives();
                DriveType d;
                foreach (DriveInfo olldir in drives)
                {
                    d = olldir.DriveType;
                    if (d == DriveType.CDRom)
                        roList[driveNum++] = olldir.Name;
                }
            }
            catch { }
            // With no CD-ROM drives, the empty array set at the start stays and the count is 0.
            if (driveNum > 0)
            {
                gReadOnlyDriveLetters = new string[driveNum];
                for (int ii = 0; ii < driveNum; ++ii)
                {
                    gReadOnlyDriveLetters[ii] = roList[ii];
                }
            }
            gReadOnlyDriveCount = driveNum; // 0, 1 +
        }
        /// <summary>
        /// Compares the path's first three characters with each CD-ROM root. For example,
        /// "E:\Photos" yields "E:\", which matches the DriveInfo name "E:\". A path of two
        /// characters or fewer gives "" and matches nothing.
        /// </summary>
        private void CheckForReadOnlyDrives(string pathString)
        {
            string drivePath = "";
            if (pathString != null && pathString.Length > 2) // just to be save
                drivePath = pathString.Substring(0, 3);
            // When no read-only drives are known, neither gCurrentDriveIsReadOnly nor the button
            // is touched.
            if (gReadOnlyDriveCount > 0)
            {
                gCurrentDriveIsReadOnly = false;
                foreach (string str in gReadOnlyDriveLetters)
                {
                    if (str.CompareTo(drivePath) == 0)
                    {
                        gCurrentDriveIsReadOnly = true;
                        // In Save and SaveAllToFolder the button is always disabled on a read-only
                        // drive; in Open or ManageFiles the else branch enables it.
                        if (gFilerMode == FilerMode.Save || gFilerMode == FilerMode.SaveAllToFolder)
                            OpenSaveBtn.Enabled = false;
                        else
                            OpenSaveBtn.Enabled = true;
                    }
                }
                // Off a CD-ROM drive, the button is enabled in every mode except ManageFiles.
                if (!gCurrentDriveIsReadOnly && gFilerMode != FilerMode.ManageFiles)
                    OpenSaveBtn.Enabled = true;
            }
        }
        /// <summary>
        /// Only disables both back buttons; the history itself is left alone.
        /// </summary>
        private void InitializeNavigationHistory()
        {
            goBackBtn.Enabled = false;
            dirsLvGoBackBtn.Enabled = false;
        }
        private void InitializeFileSortingPrefs()
        {
            // Removing the sorter stops filesLv from re-sorting items automatically as they are
            // added.
            filesLv.ListViewItemSorter = null;
            simpleSelMethodMnuItem.Checked = gFilerPrefsStatic.gSimpleSelectionMode; // causes lots of action do it early
            standardSelMethodMnuItem.Checked = !simpleSelMethodMnuItem.Checked;
        }
        /// <summary>
        /// Runs in two phases. Static, from the FilerPrefsStatic setter, fixes gMultiViewMode.
        /// Dynamic, from the FilerPreferences setter, calls SetupMultiMode and selects the matching
        /// combo entry. Open and ManageFiles use the saved mode and allow toggling, while save
        /// modes always use MRUD with the toggle disabled.
        /// </summary>
        private void InitializeMultiFunctionBox(SetupPhase phase)
        {
            if (phase == SetupPhase.Static) // pass in one to one initialization items
            {
                if (gFilerMode == FilerMode.Open || gFilerMode == FilerMode.ManageFiles)
                {
                    gMultiViewMode = gFilerPrefsStatic.gMultiViewMode;                
                    MultiViewToggleBtn.Enabled = true;
                }
                else
                {
                    gMultiViewMode = TMultiViewMode.MRUD;
                    MultiViewToggleBtn.Enabled = false;
                }
            }
            else
            {
                if (gFilerMode == FilerMode.Open || gFilerMode == FilerMode.ManageFiles)
                {
                    SetupMultiMode();
                    // A mode other than MultiSelect or MRUD leaves the combo selection unchanged.
                    if (gMultiViewMode == TMultiViewMode.MultiSelect)
                        multiLvDropCmbo.SelectedIndex = gMultiLvComboItemSelectionList;
                    else if (gMultiViewMode == TMultiViewMode.MRUD)
                        multiLvDropCmbo.SelectedIndex = gMultiLvComboItemMRUDIndex;
                }
                else
                {
                    SetupMultiMode();
                    multiLvDropCmbo.SelectedIndex = gMultiLvComboItemMRUDIndex;
                }
            }
        }
        #endregion
    }
}
