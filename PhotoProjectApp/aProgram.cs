/*
 * Starts the application and defines the preference and history types it keeps, together with a
 * manager for a strip of quick-access folder buttons. Main routes UI-thread exceptions to a
 * handler that traces them and shows them, and then runs the main form. UserPrefsStatic and
 * UserPrefs are serializable containers whose constructors fill in fixed defaults; UserPrefs holds
 * two RotatingHistoryClass lists, one for recent files and one, inside FilerPrefs, for folder
 * navigation. RotatingHistoryClass keeps a newest-first string array with a separate count.
 * ButtonCollection turns stored ButtonStruct entries into ToolStripButtons and raises
 * ButtonClicked with the path of the clicked button. It removes a button only when that button was
 * right-clicked less than four seconds earlier and is the one last hovered.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace PhotoProjectApp
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The handler is attached before Application.Run, so exceptions thrown on the UI
            // thread inside the message loop reach it instead of the default error dialog.
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(UnhandledExceptionCatcher);
            Application.Run(new Form1());
        }
        private static void UnhandledExceptionCatcher(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            LogException(e);
        }
        private static void LogException(System.Threading.ThreadExceptionEventArgs e)
        {
            // The full exception text goes both to trace listeners and to a modal error box; the
            // application keeps running after the box is dismissed.
            System.Diagnostics.Trace.WriteLine(e.Exception.ToString());
            MessageBox.Show(e.Exception.ToString(), "Unhandled error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
    /// <summary>
    /// Holds fixed defaults for the main window, images, slide shows and the file browser. Several
    /// settings, such as the temp folder and JPEG quality, exist both here and in gFilerPrefsStatic
    /// and are set separately.
    /// </summary>
    [Serializable()]
    public class UserPrefsStatic : fenbeVio.UserDefinedPersistantClass
    {
        //Filer Preference section
        public FilerPrefsStatic gFilerPrefsStatic;
        //NON-Filer Preference Section
        //DefaultImage information
        public Size mainFormSize = new Size(980, 772);
        public Point formLocation = new Point(40, 2);

        public ImgWindow.imgWnd.SubViewMode defaultImagePlacement = ImgWindow.imgWnd.SubViewMode.BestFit;
        public bool floatNewImages = true;
        /// <summary>
        /// Opaque black.
        /// </summary>
        public Color defaultImgBackgroundColor = Color.FromArgb(255, 0, 0, 0);

        public string TempDirectory=@"C:\Temp";
        
        private bool gBigQuickButtonIcons = true;
        private int gJpgQuality = 98;

        public bool gUseImageRecall;
        private MyLibrary.FilterIndices gDefaultFileFilterIndex = MyLibrary.FilterIndices.ALL_SUPPORTED_IMAGES;

        public bool gTabDoubleClickCloseDisabled;
        public string HomeDirectory = "";
        public string gOpenDirectoryName="";
        public string gSaveDirectoryName="";
        public string SlideShowPickFolder = "";
        public float slideShowSecsPerImage =8.0f;
        public bool transitionEffectsInSlideShow = true;

        public bool randomizeSlideShow;
        public bool recurseSubFoldersInSlideShow;
        public bool showScrollsOnFileOpen;
        public bool useTransitionEffectsBetweenImages;

        public System.Drawing.Drawing2D.InterpolationMode defaultInterpolation = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

        private bool gSimpleSelectionMode;
        private bool gSeekImageFileCounts;
        private bool gShowAllFiles;

        /// <summary>
        /// The filer object must be created before InitDefaultPrefs, because ReadFilerPrefsStatic
        /// writes straight into its fields.
        /// </summary>
        public UserPrefsStatic(string userName)
        {
            SlideShowPickFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            gFilerPrefsStatic = new FilerPrefsStatic();
            InitDefaultPrefs(userName);
        }
        private void InitDefaultPrefs(string userName)
        {
            ReadFilerPrefsStatic(userName);
        }
        /// <summary>
        /// Only fixed values are assigned here; nothing is read from storage. The 98 quality
        /// replaces the field default of 90 in FilerPrefsStatic.
        /// </summary>
        private void ReadFilerPrefsStatic(string userName)
        {
            gFilerPrefsStatic.gOpenViewPref = ViewType.ThumbNails;
            gFilerPrefsStatic.gSaveViewPref = ViewType.Detail;
            gFilerPrefsStatic.gSelectViewPref = ViewType.Detail;
            gFilerPrefsStatic.gDefaultWindowPos = new System.Drawing.Point(120, 74);
            gFilerPrefsStatic.gDefaultWindowSize = new System.Drawing.Size(900, 625);
            gFilerPrefsStatic.defaultFileColumnToSort = MyLibrary.SortOnColumnType.FileName;
            gFilerPrefsStatic.defaultFileSortingOrder = MyLibrary.SortingOrder.Descending;
            gFilerPrefsStatic.ThumbnailSize = new System.Drawing.Size(134, 130);
            gFilerPrefsStatic.gMultiViewMode = TMultiViewMode.MRUD;
            gFilerPrefsStatic.gFormWindowStatePref = FormWindowState.Normal;
            gFilerPrefsStatic.gUseIWindowForMedia = true;
            // The open and save folders below both start at the user's Pictures folder taken from
            // this value.
            gFilerPrefsStatic.HomeDirectory= Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            gFilerPrefsStatic.gOpenDirectoryName = gFilerPrefsStatic.HomeDirectory;
            gFilerPrefsStatic.gSaveDirectoryName = gFilerPrefsStatic.HomeDirectory;
            gFilerPrefsStatic.TempDirectory = @"C:\Temp";
            gFilerPrefsStatic.gSimpleSelectionMode = false;
            gFilerPrefsStatic.gBigQuickButtonIcons = true;
            gFilerPrefsStatic.gJpgQuality = 98;
            gFilerPrefsStatic.gSeekImageFileCounts = false;
            gFilerPrefsStatic.gShowAllFiles = false;
            gFilerPrefsStatic.gDefaultFileFilterIndex = MyLibrary.FilterIndices.ALL_SUPPORTED_IMAGES;
        }
    }
    /// <summary>
    /// Keeps the user's recent-file history, the file browser's navigation history and the list of
    /// custom button entries.
    /// </summary>
    [Serializable()]
    public class UserPrefs : fenbeVio.UserDefinedPersistantClass
    {
        public const int DEFAULT_FOLDERHISTORY_ITEMS  = 60;
        public const int DEFAULT_FILEHISTORY_ITEMS = 18;
        public const int DEFAULT_FILEFILTER_INDEX = 0;
        //Filer Preference section
        public FilerPrefs gFilerPrefs;

        //NON-Filer Preference Section 
        //Most Recently Opened
        public RotatingHistoryClass gMROpenedFiles;

        //no private data members because
        //all data is public
        //that is how we get it to be saved
        //using the XML Serializer

        public ArrayList gCustomBtnInfo;
        /// <summary>
        /// gFilerPrefs is created before InitDefaultPrefs runs, because ReadFilerPrefs assigns its
        /// navigation history.
        /// </summary>
        public UserPrefs(string userName)
        {
            gFilerPrefs = new FilerPrefs();
            gCustomBtnInfo = new ArrayList();
            InitDefaultPrefs(userName);
        }
        private void InitDefaultPrefs(string userName)
        {
            //initialize all values to defaults
            InitMROFHistoryList(userName);
            ReadFilerPrefs(userName);
        }
        private void InitMROFHistoryList(string userName)
        {
            // Recent files are capped at DEFAULT_FILEHISTORY_ITEMS (18) slots.
            gMROpenedFiles = new RotatingHistoryClass(DEFAULT_FILEHISTORY_ITEMS);
        }
        /// <summary>
        /// Deletes the first entry in the recent-files list that matches deadFile, if there is one.
        /// </summary>
        public void RemoveDeadFileHistoryItem(string deadFile)
        {
            gMROpenedFiles.RemoveItem(deadFile);
        }
        private void ReadFilerPrefs(string userName)
        {
            // Folder navigation history gets DEFAULT_FOLDERHISTORY_ITEMS (60) slots.
            gFilerPrefs.gNavigationHistory = new RotatingHistoryClass(DEFAULT_FOLDERHISTORY_ITEMS);
        }
    }
    [Serializable()]
    public class FilerPrefsStatic
    {
        public string HomeDirectory; //value will be set to user PICTURE folder at local machine
        public string TempDirectory;
        public ViewType gOpenViewPref, gSaveViewPref, gSelectViewPref;
        public Point gDefaultWindowPos;
        public Size gDefaultWindowSize, ThumbnailSize;
        public MyLibrary.SortingOrder defaultFileSortingOrder;
        public MyLibrary.SortOnColumnType defaultFileColumnToSort;
        public TMultiViewMode gMultiViewMode;
        public FormWindowState gFormWindowStatePref;
        public bool gUseIWindowForMedia;
        public string gOpenDirectoryName;
        public string gSaveDirectoryName;
        public bool gSimpleSelectionMode;
        public bool gBigQuickButtonIcons;
        public bool gSeekImageFileCounts;
        public bool gShowAllFiles;
        public MyLibrary.FilterIndices gDefaultFileFilterIndex;
        /// <summary>
        /// The initializer gives 90, but UserPrefsStatic overwrites it with 98 when it fills
        /// defaults.
        /// </summary>
        public int gJpgQuality=90;
    }
    [Serializable()]
    public class FilerPrefs
    {
        //Dynamic File Filter Support
        public const int DEFAULT_FOLDERHISTORY_ITEMS = 60;
        public System.Collections.Specialized.StringCollection gFileFilters;

        //to preserve items that are represented on a form across invocations
        public ListViewItem [] SelectedItemsList;
        public string[] MarkedItemsList;

        //tracks the Navigation history section of the form
        //through a RotatingHistory object
        public RotatingHistoryClass gNavigationHistory;

        /// <summary>
        /// The filter list is taken from a new MyLibrary.FileFiltering instance.
        /// </summary>
        public FilerPrefs() 
        {
            MyLibrary.FileFiltering m = new MyLibrary.FileFiltering();
            gFileFilters = m.FileFilters;
        }
    }

    /// <summary>
    /// A fixed-size string array with the newest item at index 0, plus gDepth, the number of slots
    /// searched as live entries.
    /// </summary>
    [Serializable()]
    public class RotatingHistoryClass
    {
        private string[] gHistory;
        private int gMaxItems;
        private int gDepth;
        public RotatingHistoryClass(int maxItems)
        {
            gMaxItems = maxItems;
            // Slots start as null; Clear sets them to empty strings.
            gHistory = new string[maxItems];
        }
        public void Clear()
        {
            for (int i = 0; i < gHistory.Length; i++)
                gHistory[i] = string.Empty;
            gDepth = 0;
        }
        /// <summary>
        /// Finds the first entry among the first gDepth slots that compares equal to item, shifts
        /// the later entries one slot left, blanks the last live slot and lowers the count. An item
        /// that is not found changes nothing.
        /// </summary>
        public void RemoveItem(string item)
        {
            int loc = -1;
            for (int i = 0; i < gDepth; i++)
            {
                if (gHistory[i].CompareTo(item) == 0)
                {
                    loc = i; break;
                }
            }
            if (loc == -1) return;
            for (int i = loc; i < gDepth; i++)
            {
                gHistory[i] = gHistory[i + 1];
            }
            gHistory[gDepth - 1] = string.Empty;
            gDepth--;
        }
        /// <summary>
        /// With maxItems 3: adding A gives [A] with depth 1, adding B gives [B,A] with depth 2, and
        /// adding C gives [C,B,A] with depth still 2, because depth stops at maxItems minus 1. A
        /// fourth add, D, gives [D,C,B] and drops A. The duplicate check scans only the first
        /// gDepth slots.
        /// </summary>
        public void AddItem(string item, bool NoDups)
        {
            if(NoDups)
            {
                for (int i = 0; i < gDepth; i++)
                {
                    if (gHistory[i].CompareTo(item) == 0)
                        return;
                }
            }
            if (gDepth == 0)
            {
                gHistory[gDepth++] = item;
                return;
            }
            if (gDepth < gMaxItems - 1)
                gDepth++;
            // Walking down from gDepth copies each entry one slot to the right before the new item
            // is written at index 0.
            for (int i = gDepth; i > 0; i--)
            {
                gHistory[i] = gHistory[i - 1];
            }
            gHistory[0] = item;
        }
        /// <summary>
        /// Returns the internal array itself, so changes by the caller show up here. The setter
        /// replaces the array without changing gDepth or gMaxItems.
        /// </summary>
        public string[] History
        {
            get
            {
                return gHistory;
            }
            set
            {
                gHistory = value;
            }
        }
    }
    /// <summary>
    /// Builds tool-strip buttons from a list of ButtonStruct entries and tracks hover and
    /// right-click state so that a button can be removed. The list passed to SetButtonCollection is
    /// kept by reference, so additions and removals here change the caller's list.
    /// </summary>
    public class ButtonCollection
    {
        public const int MAXBUTTONS = 10;
        private int gCollectionSize;
        private ArrayList myButtonConstructInfo;
        private bool gButtonsInitialized;
        
        public event ButtonCollectionClickEvent ButtonClicked;

        private ToolStripButton gCustomBtnHasMouseCtrl, gCustomBtnRightClicked;
        private ToolStripButton gNewButton;
        private bool gBigIcons = true;
        /// <summary>
        /// Time of the last right-click, checked by RemoveCustomBtnUnderMouse against its
        /// four-second window.
        /// </summary>
        private System.DateTime gTimeRightClicked = DateTime.Now;
        public ButtonCollection()
        {
        }
        public ArrayList GetButtonCollection()
        {
            return myButtonConstructInfo;
        }
        public void SetButtonCollection(ArrayList buttonInfo, FileSystemNavigator.QuickButtonProperties qProps, bool bigIcons)
        {
            myButtonConstructInfo = buttonInfo;
            gCollectionSize = myButtonConstructInfo.Count;
            gButtonsInitialized = true;
            gBigIcons = bigIcons;
        }
        public bool ButtonsInitialized
        {
            get
            {
                return gButtonsInitialized;
            }
        }
        /// <summary>
        /// With small icons, buttons keep the configured width but get a 42 pixel height and
        /// SizeToFit scaling; with big icons, the configured size and scaling are used.
        /// </summary>
        private void SetButtonStyling(ToolStripButton aButton, FileSystemNavigator.QuickButtonProperties qProps)
        {
            aButton.BackColor = qProps.BackColor;
            if (!gBigIcons)
                aButton.Size = new Size(qProps.btnSize.Width, 42);
            else
                aButton.Size = qProps.btnSize;
            aButton.DisplayStyle = qProps.dispStyle;
            aButton.ImageAlign = qProps.imgAlign;
            aButton.TextImageRelation = qProps.tImgRelation;
            aButton.TextAlign = qProps.txtAlign;
            if (!gBigIcons)
                aButton.ImageScaling = ToolStripItemImageScaling.SizeToFit;
            else
                aButton.ImageScaling = qProps.scaling;
            aButton.AutoSize = qProps.autoSize;
        }
        /// <summary>
        /// Each entry's buttonMessage is treated as a folder path and stored in the button's Tag.
        /// Layout is suspended while buttons are added, and then one layout pass runs.
        /// </summary>
        public void PerformButtonLayout(ToolStrip ts, ImageList iList, FileSystemNavigator.QuickButtonProperties qBtnProps)
        {
            if (myButtonConstructInfo.Count == 0)
                return;
            ts.SuspendLayout();
            foreach (object obj in myButtonConstructInfo)
            {
                ButtonStruct aBtnStruct = (ButtonStruct)obj;
                ToolStripButton aButton = new ToolStripButton();
                aButton.Tag = aBtnStruct.buttonMessage;
                if (Directory.Exists(aBtnStruct.buttonMessage))
                {
                    MyLibrary.SHGetInfoWrap aSHWrapIcon = new MyLibrary.SHGetInfoWrap();
                    Icon anIcon;
                    if (!gBigIcons)
                        anIcon = aSHWrapIcon.GetSmallIcon(aBtnStruct.buttonMessage);
                    else
                        anIcon = aSHWrapIcon.GetLargeIcon(aBtnStruct.buttonMessage);
                    // The index is read before Add, so it points at the icon just appended.
                    int n = iList.Images.Count;
                    iList.Images.Add(anIcon);
                    aButton.ImageIndex = n;
                    // Only buttons whose folder exists get the Click handler, so missing folders
                    // never raise ButtonClicked.
                    aButton.Click += new EventHandler(Button_Click);
                }
                else
                {
                    // For a missing folder the label is cut to its first six characters plus "
                    // N/A", so "Vacation" becomes "Vacati N/A".
                    int i = aBtnStruct.buttonText.Length >= 6 ? 6 :
                        aBtnStruct.buttonText.Length;
                    aButton.Image = PhotoView.Properties.Resources.cross;
                    aBtnStruct.buttonText = aBtnStruct.buttonText.Substring(0, i) + " N/A";
                    
                }
                aButton.Enabled = true;
                SetButtonStyling(aButton, qBtnProps);
                aButton.Text = aBtnStruct.buttonText;
                aButton.ToolTipText = aBtnStruct.buttonMessage;
                aButton.Visible = true;
                aButton.MouseDown += new MouseEventHandler(CustomBtn_MouseDown);
                aButton.MouseEnter += new EventHandler(customBtn_Entered);
                aButton.MouseLeave += new EventHandler(customBtn_Left);
                ts.Items.Add(aButton);
            }
            
            ts.ResumeLayout(false);
            ts.PerformLayout();
        }

        /// <summary>
        /// Only right-clicks are recorded, together with the button and the time.
        /// </summary>
        private void CustomBtn_MouseDown(object sender, MouseEventArgs mArgs)
        {
            if (mArgs.Button == MouseButtons.Right)
            {
                gCustomBtnRightClicked = (ToolStripButton)sender;
                gTimeRightClicked = DateTime.Now;
            }
        }
        public ToolStripButton CustomBtnContainsMouse
        {
            get
            {
                return gCustomBtnHasMouseCtrl;
            }
        }

        /// <summary>
        /// Nothing clears this on MouseLeave, so it keeps the last button entered even after the
        /// pointer leaves the strip.
        /// </summary>
        private void customBtn_Entered(object sender, EventArgs e)
        {
            gCustomBtnHasMouseCtrl = (ToolStripButton)sender;
        }
        private void customBtn_Left(object sender,EventArgs e)
        {

        }
        /// <summary>
        /// Removes the button only if it is both the last one hovered and the last one
        /// right-clicked, and that right-click was less than 4 seconds ago. A call 3 seconds after
        /// the right-click removes it; a call 5 seconds after does not.
        /// </summary>
        public void RemoveCustomBtnUnderMouse(ToolStrip ts)
        {
            if (CustomBtnContainsMouse != null)
            {
                if (CustomBtnContainsMouse != gCustomBtnRightClicked)
                    return;
                TimeSpan t = DateTime.Now.Subtract(gTimeRightClicked);
                double waitSeconds = t.TotalSeconds;
                if (waitSeconds < 4)
                {
                    ts.Items.Remove(gCustomBtnRightClicked);
                    object locationOfItemToRemove = null;
                    // The first entry whose buttonMessage equals the button's Tag is removed from
                    // the stored list.
                    foreach (object obj in myButtonConstructInfo)
                    {
                        ButtonStruct buttonStruct = (ButtonStruct)obj;
                        if (buttonStruct.buttonMessage.Equals(gCustomBtnRightClicked.Tag))
                        {
                            locationOfItemToRemove = obj;
                            break;
                        }
                    }
                    if (locationOfItemToRemove != null)
                    {
                        myButtonConstructInfo.Remove(locationOfItemToRemove);
                    }
                }
            }
        }        
        private void Button_Click(object sender, EventArgs e)
        {
            ToolStripButton btn = (ToolStripButton)sender;
            // The event is copied to a local before the null check, so a subscriber removed
            // between the check and the call cannot cause a null invocation.
            ButtonCollectionClickEvent buttonClickHandlerEvent=ButtonClicked;
            if(buttonClickHandlerEvent!=null)
                buttonClickHandlerEvent((object)this,(string)btn.Tag);
        }

        public void AddButton(string message, string text, FileSystemNavigator.QuickButtonProperties qBtnProps)
        {
            // Adding stops at MAXBUTTONS (10), and then NewButton is null. The new button is only
            // handed over through NewButton, and the caller must put it on the strip.
            if (myButtonConstructInfo.Count == MAXBUTTONS)
            {
                NewButton = null;
                return;
            }
            ButtonStruct buttonStruct = new ButtonStruct();
            buttonStruct.buttonMessage = message;
            buttonStruct.buttonText = text;
            // Unlike PerformButtonLayout, this does not check the folder or look up an icon, so
            // the new button has no image.
            ToolStripButton btn = new ToolStripButton();
            btn.Tag = buttonStruct.buttonMessage;
            SetButtonStyling(btn, qBtnProps);
            btn.Text = buttonStruct.buttonText;
            btn.Enabled = true;
            btn.Visible = true;
            btn.Click += new EventHandler(Button_Click);
            btn.MouseDown += new MouseEventHandler(CustomBtn_MouseDown);
            btn.MouseEnter += new EventHandler(customBtn_Entered);
            btn.MouseLeave +=new EventHandler(customBtn_Left);
            SetButtonStyling(btn, qBtnProps);
            NewButton = btn;
            // The entry is recorded only after the button is built, so the list length and the
            // MAXBUTTONS check stay in step with the buttons handed out.
            myButtonConstructInfo.Add(buttonStruct);
        }
        public ToolStripButton NewButton
        {
            get{return gNewButton;}
            set{gNewButton = value;}
        }
        public bool UseBigIcons
        {
            get { return gBigIcons; }
            set { gBigIcons = value; }
        }
    }

    /// <summary>
    /// Serializable player settings whose defaults come from the field initializers.
    /// </summary>
    [Serializable()]
    public class mediaPlayerPrefs : fenbeVio.UserDefinedPersistantClass
    {
        public bool continuousPlay;
        public bool repeatPlay;
        //for placing new images within a PhotoProject form
        public bool fitToScreen = true;
        //for setting the lag time in a slide show
        public int slideShowSlicePerImage = 5;
        //for setting the location of the toolBar on the form--locked in at top only
        public DockStyle toolBarDocking = DockStyle.Top;
        //for players opening a file from a FileDialog or FileOpenDialog
        public string InitialCommonDlgFileOpenFolder="";
    }
}
