/*
 * Builds the main form at startup and handles the work that follows it. The constructor lays out
 * the tool panel and foldouts, disables image commands until an image is open, loads both
 * preference stores and optional recall data, then starts a fade-in, a clock service and a memory
 * monitor. LoadPreferences reads and writes values under a current-user registry key, picks the
 * About box text from the key type and the days elapsed, and may set PrintingClass.PrintJobs.
 * Command-line files are opened only after a 20 ms polling timer sees that the workspace has a
 * size, and drag-and-drop uses the same tab-opening path. Recall data is kept in a
 * binary-serialized file beside the executable, and the title bar cycles through a fixed set of
 * marquee strings.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using MyLibrary;
using ImgWindow;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;


namespace PhotoProjectApp
{
    /// <summary>
    /// Summary description for Form1.
    /// </summary>
    public partial class Form1 : System.Windows.Forms.Form
    {
        #region Constants and Constant Like Configurations...

        /// <summary>
        /// Starts as EmptyState; ProcessCmdLineArgs and Form1_DragDrop make tabControl1 visible
        /// before opening files while it still holds this value.
        /// </summary>
        private TabControlState gTabControlState = TabControlState.EmptyState;

        /// <summary>
        /// A field initializer can only read static members, so gLocalAppRoot and gUndoRedoTempPath
        /// are static; the stack's folder is their concatenation.
        /// </summary>
        private ImageUndoRedoStack gUndoRedoStacks = new ImageUndoRedoStack(gLocalAppRoot + gUndoRedoTempPath);
        /// <summary>
        /// Overwritten in the constructor from gUserPrefsStatic.gUseImageRecall; it decides which
        /// recall menu items are checked and enabled, and whether LoadRecallData runs.
        /// </summary>
        private bool gUseRecallFeatures = true;
        private bool gUserMovingFormEnded = true;

        private bool gEducationalMode = true;

        /// <summary>
        /// Starts true, so OnPaint skips base painting until something clears it.
        /// </summary>
        bool bPaintingOff = true;

        private int gAnimPanelMoveAmt = 5;
        private int gZoomTrackBarMax = 500;

        private string gCurrentTrashReceptical = "";


        /// <summary>
        /// These two constants name the boolean values of gImageRecall_RecallONLY_NORECORD: true
        /// selects recall only and false selects recall and record.
        /// </summary>
        private const bool BalAndRecordMode = false;
        private const bool BalOnlyMode = true;

        /// <summary>
        /// Starts in recall-only mode; the constructor checks the recall-only menu item with the
        /// same constant, so the two stay consistent.
        /// </summary>
        private bool gImageRecall_RecallONLY_NORECORD = BalOnlyMode;
        private bool gResampleUDownsEventResponseOff = true;

        #region Global SlideShow
        private bool gRunSlideShowFullScreen = true;
        private bool gSlideShowTransitionsOn = true;
        private string gStartSlideShowFolder = "";
        #endregion

        #region ScriptDefaults
        private int gOrdConvFSizeDefault = 3;
        private int gSmartSharpFSizeDefault = 3;
        private int gMeanFSizeDefault = 3;
        private int gSmoothFSizeDefault = 45;
        private int gChrisGSharpFSizeDefault = 16;
        private int gStdSharpFSizeDefault = 45;
        private int gChineeseBoxFSizeDefault = 24;
        private float gRepairRadiusDefault = 0.280f;
        private int gMedianFSizeDefault = 3;
        private int gLightDeinterlaceFPowerDefault = 24;
        #endregion

        private Form1.LastDoCmd gLastDOCmd = Form1.LastDoCmd.Undefined;
        /// <summary>
        /// The constructor applies this priority right after the image commands are disabled.
        /// </summary>
        private System.Diagnostics.ProcessPriorityClass gStandardPriority = System.Diagnostics.ProcessPriorityClass.AboveNormal;
        #endregion
        #region Local Data Definitions...

        /// <summary>
        /// TitleBarMarkeeUpdate copies these into array indices 0 to 2, with the info line at index
        /// 3.
        /// </summary>
        private string gMarkeeItem1 = "   ElmeTra does .NET software consulting projects...";
        private string gMarkeeItem2 = "   Image Window is FOR SALE!!!";
        private string gMarkeeItem3 = "   Do you want to own the franchise rights???  Make a fair offer.";
        private string gMarkeeInfoLine = "Write sales@imagewindow.example for more information.";

        #endregion

        #region Form Data


        #endregion

        #region support menu and toolbar procedures

        /// <summary>
        /// Enables the replace item only when an active image window exists and either the tab
        /// control is showing or a detached image window is present. If there is no active window,
        /// or the tabs are hidden with no detached window, it is disabled.
        /// </summary>
        private void FileMnu_Click(object sender, EventArgs e)
        {
            if (((ImgWindow.imgWnd)this.ActiveImageWindow()) == null || (!tabControl1.Visible && this.gImgWndUnAttached == null))
            {
                MainMnuReplaceActiveImage.Enabled = false;
            }
            else
            {
                MainMnuReplaceActiveImage.Enabled = true;
            }

        }

        #region Title Bar Markee Update

        /// <summary>
        /// Each call advances gCurMarkeeItem one step and shows one string in the form's title. The
        /// array is filled here only while gIsAllocated is false. A registered key sets that flag
        /// in LoadPreferences.
        /// </summary>
        private void TitleBarMarkeeUpdate(object sender, EventArgs e)
        {
            if (!gIsAllocated)
            {
                gMarkeeItems = new string[4];
                gMarkeeItems[0] = gMarkeeItem1;
                gMarkeeItems[1] = gMarkeeItem2;
                gMarkeeItems[2] = gMarkeeItem3;
                gMarkeeItems[3] = gMarkeeInfoLine;
            }

            // The state machine shows index 0 once from state 0. After that it loops through
            // states 1 to 5, giving the order info line, item 2, item 3, info line, item 1, and
            // then back to state 1. A value outside 0 to 5 leaves the title unchanged.
            if (gCurMarkeeItem == 0)
            {
                this.Text = gMarkeeItems[0];
                gCurMarkeeItem = 1;
                return;
            }
            if (gCurMarkeeItem == 1)
            {
                this.Text = gMarkeeItems[3];
                gCurMarkeeItem = 2;
                return;
            }


            if (gCurMarkeeItem == 2)
            {
                this.Text = gMarkeeItems[1];
                gCurMarkeeItem = 3;
                return;
            }
            if (gCurMarkeeItem == 3)
            {
                this.Text = gMarkeeItems[2];
                gCurMarkeeItem = 4;
                return;
            }
            if (gCurMarkeeItem == 4)
            {
                this.Text = gMarkeeItems[3];
                gCurMarkeeItem = 5;
                return;
            }

            if (gCurMarkeeItem == 5)
            {
                this.Text = gMarkeeItems[0];
                gCurMarkeeItem = 1;
                return;
            }
        }

        #endregion

        #endregion

        #region Global Image Commands

        /// <summary>
        /// Greys out every image-dependent foldout group, the filter configurator, the float and
        /// corner menu items and both save buttons. The constructor calls this so nothing acts
        /// without an image.
        /// </summary>
        private void DisableImageCmds()
        {
            InterpolationFoldout.DisableItems("Interpolation");
            
            PrimaryFiltersFoldout.DisableItems("PrimaryFilters");
            PrimaryFiltersFoldout.DisableItems("Filters");

            HistogramFoldout.DisableItems("Histogram Fns");
            HistogramFoldout.DisableItems("Color");

            MostUsedScriptsFoldout.DisableItems("Scripts-Finishing");
            
            AddlSurfaceScriptsFoldout.DisableItems("Scripts-Finishing");
            AddlSurfaceScriptsFoldout.DisableItems("Scripts II");

            BruteForceScriptsFoldout.DisableItems("Brute Force");
            BruteForceScriptsFoldout.DisableItems("Scripts");

            StartupFoldout.DisableItems("Viewer");
            StartupFoldout.DisableItems("Scripts");
            StartupFoldout.DisableItems("Color");
            StartupFoldout.DisableItems("Filters");
            StartupFoldout.DisableItems("Layers");

            gFilterConfigurator.Enabled = false;
            // The opacity and slide show panels are disabled only if their configuration is open.
            // EnableImageCmds turns them on unconditionally.
            if (gOpacityConfigOpen)
            {
                OpacityPanel.Enabled = false;
            }
            if (gSlideShowConfigOpen)
            {
                SlideShowPanel.Enabled = false;
            }

            // Also collapses the startup foldouts. EnableImageCmds has no matching expand step, so
            // they stay folded until the user opens them.
            FoldupAllStartupFoldouts();

            FloatImageMnuItem.Enabled = false;
            CornerImageMnuItem.Enabled = false;

            saveAllBtn.Enabled = false;
            saveFileBtn.Enabled = false;

        }

        /// <summary>
        /// Re-enables the same foldout groups, panels, menu items and buttons that DisableImageCmds
        /// turned off.
        /// </summary>
        private void EnableImageCmds()
        {
            InterpolationFoldout.EnableItems("Interpolation");

            PrimaryFiltersFoldout.EnableItems("PrimaryFilters");
            
            HistogramFoldout.EnableItems("Histogram Fns");
            HistogramFoldout.EnableItems("Color");

            BruteForceScriptsFoldout.EnableItems("Brute Force");
            BruteForceScriptsFoldout.EnableItems("Scripts");
        
            MostUsedScriptsFoldout.EnableItems("Scripts-Finishing");
            
            AddlSurfaceScriptsFoldout.EnableItems("Scripts-Finishing");
            AddlSurfaceScriptsFoldout.EnableItems("Scripts II");
            
            PrimaryFiltersFoldout.EnableItems("Filters");

            
            StartupFoldout.EnableItems("Viewer");
            StartupFoldout.EnableItems("Scripts");
            StartupFoldout.EnableItems("Color");
            StartupFoldout.EnableItems("Filters");
            StartupFoldout.EnableItems("Layers");


            gFilterConfigurator.Enabled = true;
            OpacityPanel.Enabled = true;
            SlideShowPanel.Enabled = true;

            FloatImageMnuItem.Enabled = true;
            CornerImageMnuItem.Enabled = true;

            saveAllBtn.Enabled = true;
            saveFileBtn.Enabled = true;

        }

        #endregion


        #region Form Constructor

        /// <summary>
        /// The order matters. Designer controls must exist first, and gFilterConfigurator must
        /// point at CorrelationCnfgPanel before DisableImageCmds sets its Enabled. The foldout
        /// menus must be built before their items are disabled. gCurrTBMetrics must be set before
        /// the clock client starts reading it.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            ToolStripManager.VisualStylesEnabled = false;
            // gFilterConfigurator is an alias for the correlation configuration panel; Enable and
            // DisableImageCmds switch it through this field.
            gFilterConfigurator = CorrelationCnfgPanel;

            // the application may begin in another mode initialy...
            InitToolBoxMetrics(toolBoxMetricsData.initialToolBox);

            // at the last possible moment...
            InitWindowAssembly(WindowAssembly.StartUp);

            // apply style sheets to all foldouts...
            SetDefFoldoutStyleSheet();
            // Builds the foldout menus after their style sheet is applied and before
            // DisableImageCmds disables groups inside them.
            MakeFoldoutMenus();

            DisableImageCmds();
            AppPriority.SetAppPriority(gStandardPriority);

            // LoadPreferences also runs the registry key check and sets the About box text. It
            // must come before any code that depends on its outcome.
            gUserPrefs = LoadPreferences();
            gUserPrefsStatic = LoadPreferencesStatic();
            // The recall setting comes from the static preferences file, not the one returned by
            // LoadPreferences.
            gUseRecallFeatures = gUserPrefsStatic.gUseImageRecall;

            if (gUseRecallFeatures)
            {
                ImageRecall_DisableFeaturesMnuCmd.Checked = false;
                EnableImageRecallMnuCmd.Checked = true;

                // With recall on, only the recall-only item is checked here; the recall-and-record
                // item keeps whatever check state it already had.
                ImageRecall_RecallOnlyMnuCmd.Checked = BalOnlyMode;

                ImageRecall_RecallOnlyMnuCmd.Enabled = true;
                ImageRecall_RecallANDRecordMnuCmd.Enabled = true;

            }
            else
            {
                EnableImageRecallMnuCmd.Checked = false;
                ImageRecall_DisableFeaturesMnuCmd.Checked = true;

                ImageRecall_RecallANDRecordMnuCmd.Checked = false;
                ImageRecall_RecallANDRecordMnuCmd.Enabled = false;

                ImageRecall_RecallOnlyMnuCmd.Checked = false;
                ImageRecall_RecallOnlyMnuCmd.Enabled = false;


            }


            // This only ever checks the item; when the preference is false the menu item keeps its
            // designer state.
            if (gUserPrefsStatic.gTabDoubleClickCloseDisabled)
            {
                DisableTabCloseOnDoubleClickMnuCmd.Checked = true;

            }

            this.RecentFilesMenuItems_DoUpdate();


            if (gUseRecallFeatures)
            {
                // Recall data is read only when the feature is on; otherwise gImgRecall keeps
                // whatever value it had before.
                gImgRecall = this.LoadRecallData();
            }

            tabControl1.DoubleClick += new EventHandler(TabPageClose_DBLCLICK);

            // Argument 0 is the executable path, so a length of 1 means nothing was passed on the
            // command line.
            string[] s = System.Environment.GetCommandLineArgs();
            int i = s.Length;

            if (i == 1)
            {
                this.Opacity = 0;
                // The fade-in runs only for a plain launch. When files or clipboard arguments are
                // given, the form appears at full opacity.
                new Fader(this, FadeStyle.FadeInOnly, 400, 0, 1.0, 0, true);
            }


            // The zoom trackbar starts at 100. gZoomTrackBarMax holds 500.
            ZoomTrackBar.Value = 100;
            this.CreateApplyLinkLabel();

            // This timer ticks every 20 ms until the workspace has a size. Only then does it
            // process the command line, so that images open into a laid-out window.
            WaitForInterfaceSetDelayTimer = new Timer();
            WaitForInterfaceSetDelayTimer.Tick += new EventHandler(WaitForInterfaceSetDelayTimer_Tick);
            WaitForInterfaceSetDelayTimer.Interval = 20;
            WaitForInterfaceSetDelayTimer.Start();

            // Fixed title text; TitleBarMarkeeUpdate replaces it from the marquee strings each
            // time it runs.
            this.Text = "Image Window version 1.101";

            // setup an internal clock and delegate services...
            gTimeServer = new TimeServer();
            // The clock handler is registered with the time server at an interval of 1000.
            gTimeServer.AddClient(new EventHandler(littleClockTimer_Tick), 1000);
            gTimeServer.StartServer();
            

            // The memory manager shares gTimeServer and is held only in this local variable. Its
            // condition changes are reported through MemoryConditions_Update.
            MemoryManager gMemoryControl = new MemoryManager(660, gTimeServer);
            gMemoryControl.MemConditionsEvent += new MemConditionsCallback(MemoryConditions_Update);
            gMemoryControl.CreateBallast(37500);
            gMemoryControl.Start();

        }
        #endregion
        #region Memory Manager Callback Function

        /// <summary>
        /// Shows or hides the memory gauge in place of the little clock. Conditions 2 and 3 give a
        /// maroon and yellow warning, condition 1 uses the tool panel's colours, and any other
        /// condition restores the clock and hides the gauge.
        /// </summary>
        private void MemoryConditions_Update(MemoryConditions mc, int kBytes)
        {
            // Converts by 1000, not 1024. For example, 1523000 kB gives 1523 and prints through
            // "N" as 1,523.00 in an English culture.
            double mBytes = kBytes / (double)1000 ;
            if (mc == MemoryConditions.Condition3_Exceeded || mc == MemoryConditions.Condition2_Exceeded)
            {
                memoryGauge.BackColor = Color.Maroon;
                memoryGauge.ForeColor = Color.Yellow;
                LittleClockLabel.Visible = false;
                // The gauge takes over the clock's location, so the two never show at once.
                // littleClockTimer_Tick stops updating while the clock label is hidden.
                memoryGauge.Location = this.LittleClockLabel.Location;
                
                memoryGauge.Visible = true;

                memoryGauge.Text = "Mem:" + mBytes.ToString("N") + ">" + mc.ToString();
                return;

            }

            if (mc == MemoryConditions.Condition1_Exceeded)
            {
                memoryGauge.BackColor = this.gToolPanel.BackColor;
                memoryGauge.ForeColor = Color.Black;
                LittleClockLabel.Visible = false;
                memoryGauge.Location = this.LittleClockLabel.Location;

                memoryGauge.Visible = true;
    
                memoryGauge.Text = "Mem:" + mBytes.ToString("N") + ">" + mc.ToString();

                return;
            }

            // This covers every condition not matched above; the clock comes back and the gauge is
            // hidden.
            LittleClockLabel.Visible = true;
            memoryGauge.Visible = false;
            return;
        }

        #endregion
        #region Little Clock Timer

        /// <summary>
        /// Runs once per time-server interval and writes a short day, day-of-month and time string
        /// to the clock label. It skips the work while the tool panel is missing, hidden or
        /// collapsed, or while the memory gauge has replaced the clock.
        /// </summary>
        private void littleClockTimer_Tick(object sender, System.EventArgs e)
        {
            if (gToolPanel == null)
            {
                return;
            }
            if (!gToolPanel.Visible || gCurrTBMetrics.toolPanelCollapsed || !LittleClockLabel.Visible)
            {
                return;
            }


            DateTime tmstamp = System.DateTime.Now;
            // DayOfWeek's enum name is always English, so the first three letters give Mon, Tue
            // and so on regardless of culture. ToShortTimeString does follow the current culture.
            string dayStr = tmstamp.DayOfWeek.ToString().Substring(0, 3);
            this.LittleClockLabel.Text = dayStr + " " + tmstamp.Day.ToString() + " " + tmstamp.ToShortTimeString();

        }

        #endregion

        /// <summary>
        /// Holds the three registry names set in LoadPreferences; only the second one is read.
        /// </summary>
        private struct gLStruct {

            public string[] RegistryLocs;

        }

        /// <summary>
        /// First ensures the registry key holds KV, UNAME and UTIME values, writing fresh ones when
        /// they are missing. It then classifies the stored key against the stored user name to set
        /// the About box text and menu state. Finally it loads the user preferences through a
        /// PreferenceManager, which SavePreferences later writes back.
        /// </summary>
        private UserPrefs LoadPreferences()
        {
            gLStruct gLs = new gLStruct();
            gLs.RegistryLocs = new string[3];
            gLs.RegistryLocs[0] = "GDIClrTableInfo";
            gLs.RegistryLocs[1] = "SystemSoft";
            gLs.RegistryLocs[2] = "UsrGuidUInstallRecs";

            // ======================================= 
            // APPLICATION DATA
            // it is important that this key value remain unchanged. The value...
            string NS_SYSTEM_SOFT;
            string RegistryLoc;
            string KeyValue;
            string UNAME;
            string ActiveUserName;
            // =======================================
            ArrayList uvList;

            string currUTime;
            string UTime;
            string KV;
            int KeyCodeLen;

            NS_SYSTEM_SOFT = gLs.RegistryLocs[1]; // "SystemSoft";
            // Registry.GetValue takes the full path including the HKEY_CURRENT_USER root name.
            RegistryLoc = "HKEY_CURRENT_USER\\Software\\" + NS_SYSTEM_SOFT;

            // Registry.GetValue returns null when the key does not exist and the supplied default
            // when only the value is absent. That is why "null" is tested together with keyMissing
            // below.
            KV = (string)Microsoft.Win32.Registry.GetValue(RegistryLoc, "KV", "null");

            // Under Mono a missing key reads as the "null" default given above, not as null; a
            // value deleted from a key that exists is not missing.
            bool keyMissing = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\" + NS_SYSTEM_SOFT) == null;
            // Seeds a new install: writes an unregistered key built from the user name, plus the
            // raw user name and the current time as UTIME.
            if (KV == null || (KV == "null" && keyMissing) || KV.Contains("not present"))
            {

                DateTime dTime = System.DateTime.Now;

                UTime = dTime.ToString();
                // made from the name as the check below reads it, without spaces, commas and periods
                KeyValue = PrintingClass.GenerateKey(Environment.UserName.Replace(" ", "").Replace(",", "").Replace(".", ""), PrintingClass.KeyType.UNREGISTEREDKEY);
                Microsoft.Win32.Registry.SetValue(RegistryLoc, "KV", KeyValue, Microsoft.Win32.RegistryValueKind.String);
                Microsoft.Win32.Registry.SetValue(RegistryLoc, "UNAME", Environment.UserName, Microsoft.Win32.RegistryValueKind.String);
                Microsoft.Win32.Registry.SetValue(RegistryLoc, "UTIME", UTime, Microsoft.Win32.RegistryValueKind.String);


            }


            // A missing UTIME is repaired on its own, so an existing key with a lost timestamp
            // restarts its clock from now.
            currUTime = (string)Microsoft.Win32.Registry.GetValue(RegistryLoc, "UTIME", "null");
            if (currUTime == null || (currUTime == "null" && keyMissing) || currUTime.Contains("not present"))
            {

                DateTime dTime = System.DateTime.Now;

                UTime = dTime.ToString();
                Microsoft.Win32.Registry.SetValue(RegistryLoc, "UTIME", dTime.ToString(), Microsoft.Win32.RegistryValueKind.String);



            }


            // Both values are read again so that values written just above are the ones checked.
            KV = (string)Microsoft.Win32.Registry.GetValue(RegistryLoc, "KV", "null");
            UNAME = (string)Microsoft.Win32.Registry.GetValue(RegistryLoc, "UNAME", "null");
            ActiveUserName = UNAME;

            // An empty or absent UNAME closes the form.
            if (string.IsNullOrEmpty(ActiveUserName))
            {
                this.Close();
            }

            // Strips spaces, periods and commas from the stored name; for example "ab c.d,e"
            // becomes "abcde", five characters. This matches the stripping applied when the key
            // was generated above.
            uvList = new ArrayList();
            // remove space, comma and period
            foreach (char currChr in ActiveUserName) {
                 if (currChr  ==  ' ') {
                    continue;
                 }
                 else if (currChr  ==  '.') {
                    continue;
                 }
                 else if(currChr == ',') {
                    continue;
                 }
                 else uvList.Add(currChr);
            }

            // A stripped name shorter than three characters also closes the form.
            KeyCodeLen = uvList.Count;
            if (KeyCodeLen < 3) {
                this.Close();
            }

            StringBuilder mB = new StringBuilder();
            foreach (char currentChar in uvList)
            {
                mB.Append(currentChar);
            }

            // GetKeyType compares the stored KV with the stripped name, and every branch below
            // depends on its result.
            PrintingClass.KeyType keyType = MyLibrary.PrintingClass.GetKeyType(KV, mB.ToString());

            // An invalid key closes the form, and any exception thrown by Close is swallowed.
            if (keyType == PrintingClass.KeyType.INVALIDKEY)
            {
                try
                {
                    this.Close();
                }
                catch
                {

                }
            }
            else
            {
                if (keyType == PrintingClass.KeyType.TEMPKEY)
                {
                    // in ten days
                    UTime = (string)Microsoft.Win32.Registry.GetValue(RegistryLoc, "UTIME", "null");
                    TimeSpan myTU = DateTime.Now - Convert.ToDateTime(UTime);

                    // This counts whole days left from UTIME. For example, three days past
                    // TEMPORARY_PERIOD gives -3 and takes the middle branch, which shows the About
                    // box modally. Past -7, PrintingClass.PrintJobs is also set.
                    int temporaryVal = TEMPORARY_PERIOD - myTU.Days;
                    if (temporaryVal > 0)
                    {
                        AboutBox1.SetAboutBoxText("This copy of Image Window is not yet registered and the trail period has expired.  THANK YOU for sending your registration information! When we recieve it, a permanent key will be sent to your email address.");
                        

                    }
                    else if (temporaryVal >= -7)
                    {
                        AboutBox1.SetAboutBoxText("This copy of Image Window is not yet registered and the trail period has expired.  You applied for product registration...Have you checked your email for a permanent key?  Please make sure to install your permanent key within 5 days.");

                        AboutBox1 fromReg = new AboutBox1();
                        fromReg.TopMost = true;
                        fromReg.ShowDialog();

                    }
                    else if (temporaryVal < -7)
                    {
                        AboutBox1.SetAboutBoxText("This copy of Image Window is not yet registered and the trail period has expired.  You must register your copy of Image Window. Some product features will now be deactivated...");
                        AboutBox1 fromReg = new AboutBox1();
                        fromReg.TopMost = true;
                        fromReg.ShowDialog();
                        MyLibrary.PrintingClass.PrintJobs = true;
                    }
 
                    
                }

                else if (keyType == PrintingClass.KeyType.UNREGISTEREDKEY)
                {
                    // in 60 days
                    UTime = (string)Microsoft.Win32.Registry.GetValue(RegistryLoc, "UTIME", "null");
                    TimeSpan myTU = DateTime.Now - Convert.ToDateTime(UTime);
                    double dblVal;
                    // Rounds the days left of a 60-day span upward. For example, 10.5 days elapsed
                    // gives ceil(49.5) = 50.
                    dblVal = Math.Ceiling(60 - myTU.TotalDays);
                    // Subtracts a fifth of the gap between TESTING_PERIOD and that count,
                    // truncated toward zero by the int casts, to give the day figure shown. Zero
                    // shows the warning text, below -7 sets PrintJobs, and anything else is
                    // printed as days left.
                    int trialVal = (int)((TESTING_PERIOD - dblVal) / 5.0);
                    dblVal -= trialVal;
                    trialVal = (int)dblVal;
                    if (trialVal == 0)
                    {
                        AboutBox1.SetAboutBoxText("This copy of Image Window is not yet registered and the trail period has expired.  You must register your copy of Image Window or soon product features will be deactivated...");

                    }
                    else if (trialVal < -7)
                    {
                        AboutBox1.SetAboutBoxText("This copy of Image Window is not yet registered and the trail period has expired.  You must register your copy of Image Window. Some product features will now be deactivated...");
                        MyLibrary.PrintingClass.PrintJobs = true;
                    }
                    else
                    {
                        AboutBox1.SetAboutBoxText("This copy of Image Window is not yet registered...You have " + trialVal.ToString() + " days left in your try-out of Image Window");
                        
                    }

                }
                else if ((keyType == PrintingClass.KeyType.REGISTEREDKEY_SU) || (keyType == PrintingClass.KeyType.REGISTEREDKEY_MU))
                {
                    // Registered single- or multi-user keys rename the first menu item to Help and
                    // hide the system item. Setting gIsAllocated also stops TitleBarMarkeeUpdate
                    // from rebuilding the marquee array.
                    AboutBox1.SetAboutBoxText("Registered to: " + UNAME + ".");

                    this.toolStripMenuItem1.Text = "&Help";
                    this.systemToolStripMenuItem.Visible = false;
                    gIsAllocated = true;

                }
            }

            UserPrefs uPrefs;
            uPrefs = new UserPrefs("");
            // The empty UserPrefs passed in is the default instance for the manager. gAppPrefMan
            // is kept because SavePreferences writes through it.
            gAppPrefMan = new fenbeVio.PreferenceManager(uPrefs, "\\ElmeTra\\Imaging\\UsersPrefs", this);
            

            gAppPrefMan.FileLocation = fenbeVio.StoreLocation.UserAppFolder;
            gAppPrefMan.Format = fenbeVio.StorageFormat.XML;
            // IgnoreAndOverwrite for these preferences, unlike the Auto mode used for the static
            // set.
            gAppPrefMan.InstanceReconcilliationMode = fenbeVio.InstanceReconcillationMethod.IgnoreAndOverwrite;

            // The data read back replaces the empty instance and becomes gUserPrefs.
            uPrefs = (UserPrefs)(gAppPrefMan.ReadPreferenceData());
            return uPrefs;
         
        }

        /// <summary>
        /// Loads the second preference set the same way, into its own file, and keeps
        /// gAppPrefManStatic for SavePreferences. The constructor reads recall and tab-close
        /// settings from the result.
        /// </summary>
        private UserPrefsStatic LoadPreferencesStatic()
        {

            UserPrefsStatic uPrefsStatic;
            uPrefsStatic = new UserPrefsStatic("");
            gAppPrefManStatic = new fenbeVio.PreferenceManager(uPrefsStatic, "\\ElmeTra\\Imaging\\UsersPrefs2", this);


            gAppPrefManStatic.FileLocation = fenbeVio.StoreLocation.UserAppFolder;
            gAppPrefManStatic.Format = fenbeVio.StorageFormat.XML;
            gAppPrefManStatic.InstanceReconcilliationMode = fenbeVio.InstanceReconcillationMethod.Auto;

            uPrefsStatic = (UserPrefsStatic)(gAppPrefManStatic.ReadPreferenceData());
            return uPrefsStatic;
        }

        /// <summary>
        /// Writes both sets through their managers, so both Load methods must have run first.
        /// </summary>
        private void SavePreferences() 
        {
            gAppPrefMan.WritePreferenceData();
            gAppPrefManStatic.WritePreferenceData();
        }

        /// <summary>
        /// Reads the recall object from imageRECALL.dat in the executable's folder. When the file
        /// is absent, or it does not deserialize, the caller gets a new empty ImageRecall.
        /// </summary>
        private ImageRecall LoadRecallData()
        {
            
            ImageRecall storedImageRecall = new ImageRecall();
            
            
            
            string[] s = System.Environment.GetCommandLineArgs();

            // Argument 0 is the executable path; its directory is where the recall file lives.
            StringBuilder markeePathName = new StringBuilder(s[0]);

            String applicationPath = System.IO.Path.GetDirectoryName(markeePathName.ToString());


            StringBuilder readPathName = new StringBuilder(applicationPath + "\\imageRECALL.dat");
            if (!File.Exists(readPathName.ToString()))
            {

                return storedImageRecall;
            }

            BinaryFormatter deserializer = new BinaryFormatter();
            FileStream fs = new FileStream(readPathName.ToString(), FileMode.Open);

            // A deserialization error is swallowed and leaves the empty instance in place. The
            // stream is closed in every case.
            try
            {
                storedImageRecall = (ImageRecall)deserializer.Deserialize(fs);
            }
            catch
            {
            }

            finally
            {
                fs.Close();
            }

            return storedImageRecall;
        }

        /// <summary>
        /// Serializes gImgRecall to the same file LoadRecallData reads. Any failure is swallowed
        /// and the stream is closed if it was opened.
        /// </summary>
        private void SaveRecallData()
        {

            string[] s = System.Environment.GetCommandLineArgs();
            string userName = Environment.UserName;

            BinaryFormatter bf = new BinaryFormatter();

            StringBuilder markeePathName = new StringBuilder(s[0]);
            String applicationPath = System.IO.Path.GetDirectoryName(markeePathName.ToString());


            StringBuilder savePathName = new StringBuilder(applicationPath + "\\imageRECALL.dat");


            FileStream fs = null;

            try
            {
                // FileMode.Create replaces any existing file, so an exception part-way through
                // serialization can leave a truncated file. LoadRecallData then falls back to an
                // empty instance.
                fs = new FileStream(savePathName.ToString(), FileMode.Create);
                bf.Serialize(fs, this.gImgRecall);
            }
            catch
            {
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }


            // Forces a full collection, waits for finalizers, then collects again so that objects
            // freed by those finalizers are reclaimed too.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            return;
        }


        /// <summary>
        /// With a non-sizable border, a left press anywhere on the form drags the window. Sizable
        /// forms are left alone.
        /// </summary>
        private void Form1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.FormBorderStyle == FormBorderStyle.Sizable)
            {
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                // Releasing mouse capture and sending a non-client left-button-down with hit-test
                // 2, the Win32 caption code, makes Windows start a title-bar drag.
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, 2, 0);
            }
        }

        /// <summary>
        /// Polls until gWorkSpace has a non-empty size.
        /// </summary>
        protected void WaitForInterfaceSetDelayTimer_Tick(object sender, EventArgs e)
        {
            if (gWorkSpace.Size.IsEmpty)
            {
                return;
            }
            // The timer is stopped before processing, so the command line is handled exactly once.
            WaitForInterfaceSetDelayTimer.Stop();
            ProcessCmdLineArgs();

        }
    
        /// <summary>
        /// Skips argument 0 and handles the rest. Exactly two arguments with "-fromClipboard" first
        /// open the clipboard image under the second as its path. Otherwise each argument opens in
        /// a new tab, except audio or video files, where only the last one is kept for playback.
        /// </summary>
        private void ProcessCmdLineArgs()
        {
            string[] s = System.Environment.GetCommandLineArgs();

            string currentArg;

  
            bool playFile = false;
            string playPath = "";

            int i = s.Length;
         
            if (i > 1)
            {

                #region From Clipboard
                // If the clipboard holds no image, nothing opens and the remaining arguments are
                // not treated as files.
                if (i == 3 && s[1].Contains("-fromClipboard"))
                {
                    if (!Clipboard.ContainsImage())
                    {
                        return;
                    }
                    this.StartupImageFromClipboard(s[2]);
                    return;
                }
                #endregion

                // Showing the tab control before the first open keeps the new tabs visible when
                // starting from the empty state.
                if (this.gTabControlState == TabControlState.EmptyState)
                {
                    tabControl1.Visible = true;
     
                }
                bool isFirstArg = true;

                foreach (string file in s)
                {
                    if (isFirstArg)
                    {
                        isFirstArg = false;
                        continue;
                    }
                    // The type is decided from the extension alone, not the file contents.
                    currentArg = Path.GetExtension(file);
                    
                    // check for a video here too!!!
                    if (Utility.DetermineFileType(currentArg) == Utility.ImageFileType.AudioVideo)
                    {
                        playPath = file;
                        playFile = true;
                    }
                    else
                    {
                        OpenNewImageInNewTab(file);
                    }
                }


                // The active window's folder becomes the starting folder for the open dialog.
                imgWnd aw = this.ActiveImageWindow();
                if (aw != null)
                {
                    string activeFullPath = aw.FileNameFull;
                    string activeFullPathDir = "";
                    try
                    {
                        // GetDirectoryName can throw on a bad path or return null for a root or
                        // null path. Either way the catch falls back to My Pictures.
                        activeFullPathDir = Path.GetDirectoryName(activeFullPath);
                        if (activeFullPathDir.Length > 0)
                        {
                            this.gUserPrefsStatic.gFilerPrefsStatic.gOpenDirectoryName = activeFullPathDir;
                        }
                    }
                    catch
                    {
                        this.gUserPrefsStatic.gFilerPrefsStatic.gOpenDirectoryName = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                    }


                }

            }

            // Playback starts only after all images are open, and only when CheckPrintRegistration
            // returns false for "Media Playback".
            if (playFile && !PrintingClass.CheckPrintRegistration("Media Playback"))
            {
                PlayMediaFile(playPath);
            }
        }

        /// <summary>
        /// Copies the clipboard bitmap into a new tab named by fullPath, then refreshes the status
        /// bar from the new active window.
        /// </summary>
        private void StartupImageFromClipboard(string fullPath)
        {
            if(!Clipboard.ContainsImage())
            {
                return;
            }

            // A copy is opened rather than the clipboard object itself.
            Bitmap DataBMP = Utility.MakeBitmapCopy ( (Bitmap) Clipboard.GetImage());
            this.OpenNewImageInNewTab(DataBMP, fullPath);
            // When a file already exists at that path, the tab is marked modified because its
            // contents came from the clipboard, not from that file.
            if (File.Exists(fullPath))
            {
                this.ActiveImageWindow().IsModified = true;
            }
            this.UpdateStatusBarInfo(this.ActiveImageWindow());

        }

        /// <summary>
        /// Handles file drops and bitmap drops independently; data carrying both formats runs both
        /// branches.
        /// </summary>
        private void Form1_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // we've already checked via DragEnter that we
                // had a filedrop. 
                string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop);

                // An empty drop list does nothing.
                if (filenames.Length == 0)
                {
                    return;
                }

                // Only the first file is checked for existence. An exception from that check is
                // swallowed and the drop continues.
                try
                {
                    if (!File.Exists(filenames[0]))
                    {
                        return;
                    }
                }
                catch
                {
                }
                // Only the first file's type is checked. Unknown or audio/video types reject the
                // whole drop, while later files in the list are opened regardless of type.
                if ((Utility.DetermineFileType(filenames[0], true) == Utility.ImageFileType.UnKnown) || (Utility.DetermineFileType(filenames[0], true) == Utility.ImageFileType.AudioVideo))
                {
                    return;
                }
                if (this.gTabControlState == TabControlState.EmptyState)
                {
                    tabControl1.Visible = true;
         
                }

                // The first file that fails to open shows its message and stops the rest, and the
                // open folder is not updated.
                try
                {
                    foreach (string fileFullPath in filenames)
                    {
                        OpenNewImageInNewTab(fileFullPath);
                    }

                }

                catch (Exception E)
                {
                    MessageBox.Show(E.Message);
                    return;

                }

                // The first dropped file's folder becomes the open-dialog folder.
                if ((filenames[0] != null) && (filenames[0].CompareTo("") != 0))
                {
                    this.gUserPrefsStatic.gFilerPrefsStatic.gOpenDirectoryName = Path.GetDirectoryName(filenames[0]);

                }
            }



            // Note: Dropping images on the window now assumes a new File name/path
            if (e.Data.GetDataPresent(DataFormats.Bitmap))
            {
                // A dropped bitmap is added to the active image window; with no window open it is
                // ignored.
                if (this.ActiveImageWindow() == null)
                {
                    return;
                }
                imgWnd iw = this.ActiveImageWindow();

                try
                {
                    iw.AddImage((Bitmap)e.Data.GetData(DataFormats.Bitmap));
                }
                catch (Exception E)
                {
                    MessageBox.Show(E.Message);
                    return;

                }

            }
          

        }

        /// <summary>
        /// Only bitmaps and file lists are accepted as copies; any other data shows the no-drop
        /// cursor, so DragDrop is not raised for it.
        /// </summary>
        private void Form1_DragEnter(object sender, DragEventArgs e)
        {

            if (e.Data.GetDataPresent(DataFormats.Bitmap) || e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }

            else
            {
                e.Effect = DragDropEffects.None;
            }


        }

        /// <summary>
        /// While bPaintingOff is true the base call is skipped, so the form's Paint event is not
        /// raised.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            if (bPaintingOff)
            {
                return;
            }
            else
            {
                base.OnPaint(e);
            }

        }

        public enum toolBoxMetricsData
        {
            initialToolBox = 0,
            taskBarInvisable = 1
        }

        /// <summary>
        /// Only initialToolBox fills in metrics. taskBarInvisable leaves gCurrTBMetrics unchanged.
        /// </summary>
        private void InitToolBoxMetrics(toolBoxMetricsData tbSet)
        {
            if (tbSet ==  toolBoxMetricsData.initialToolBox){
                Form1.ToolBoxMetrics ws = new Form1.ToolBoxMetrics();
                ws.toolPanelWidthExpanded = 203;
                ws.vDrawTxtRectLen = 77;
                ws.decorativeRectColor = Color.FromArgb(255, 32, 32, 32);
                ws.toolPanelPeekWidth = 36;
                // The panel starts collapsed, which littleClockTimer_Tick checks before updating
                // the clock.
                ws.toolPanelCollapsed = true;
                ws.vDrawTxtRectWidth = 22;
                ws.vDrawTxtIndent = 8;

                gCurrTBMetrics = ws;
            }
        }

        public enum WindowAssembly
        {
            StartUp = 1
        }

        /// <summary>
        /// StartUp builds the startup layout and stores ArrangeStartupLayout in OnArrange for later
        /// arranging. Any other value does nothing.
        /// </summary>
        private void InitWindowAssembly(WindowAssembly WindowToAssemble)
        {
           
            WindowAssembly w = WindowToAssemble;
            switch (w)
            {
                case WindowAssembly.StartUp:
                    InitStartupAssembly();
                    OnArrange = ArrangeStartupLayout;
                    break;
                default:
                    break;

            }
        }
    }
}
