// The main window's controls: the ones its pieces declare and use, with the names, nesting,
// ranges and event wiring that the pieces rely on. InitStartupAssembly (Form1.LayoutAndViewCommands.cs) then moves
// the main panels into their start-up places.
namespace PhotoProjectApp {
    partial class Form1 {
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.MainMnuStrip = new System.Windows.Forms.MenuStrip();
            this.fileMnu = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenImageMnu = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MainMnuReplaceActiveImage = new System.Windows.Forms.ToolStripMenuItem();
            this.reopenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MROpenedItemsMnu = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAllToToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.manageFilesFileNavigatorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenMediaPlayerCmd = new System.Windows.Forms.ToolStripMenuItem();
            this.ReOpenInNewInstanceMMnu = new System.Windows.Forms.ToolStripMenuItem();
            this.captureScreenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toClipboardOnlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toNewTabToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.captureIn5SecsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PrintImageMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CopyMMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PasteMMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ClearMarkedItemsMMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.imageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FloatImageMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CornerImageMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MMImageClose = new System.Windows.Forms.ToolStripMenuItem();
            this.EnableIRecallMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.EnableImageRecallMnuCmd = new System.Windows.Forms.ToolStripMenuItem();
            this.ImageRecall_RecallOnlyMnuCmd = new System.Windows.Forms.ToolStripMenuItem();
            this.ImageRecall_RecallANDRecordMnuCmd = new System.Windows.Forms.ToolStripMenuItem();
            this.ImageRecall_DisableFeaturesMnuCmd = new System.Windows.Forms.ToolStripMenuItem();
            this.imageTabsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeCurrentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CloseAllOtherTabsMnuCmd = new System.Windows.Forms.ToolStripMenuItem();
            this.closeAllUnmodifiedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MMCloseAllTabs = new System.Windows.Forms.ToolStripMenuItem();
            this.DisableTabCloseOnDoubleClickMnuCmd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.HelpStartMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.IBrowseLocalMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.systemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.workAreaPanel = new System.Windows.Forms.Panel();
            this.WorkAreaBrowserTools = new System.Windows.Forms.ToolStrip();
            this.BrowserGoHomeBtn = new System.Windows.Forms.ToolStripButton();
            this.BrowserBackBtn = new System.Windows.Forms.ToolStripButton();
            this.BrowserGoForwardBtn = new System.Windows.Forms.ToolStripButton();
            this.BrowserRefreshBtn = new System.Windows.Forms.ToolStripButton();
            this.BrowserStopBtn = new System.Windows.Forms.ToolStripButton();
            this.BrowserURLDropDown = new System.Windows.Forms.ToolStripComboBox();
            this.BrowserGoBtn = new System.Windows.Forms.ToolStripButton();
            this.BackToViewerBtn = new System.Windows.Forms.ToolStripButton();
            this.tabControl1 = new PhotoProjectApp.ClearTabControl();
            this.toolPanel = new System.Windows.Forms.Panel();
            this.sideButtonsFlowLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.toggleOpenToolsBtn = new System.Windows.Forms.Button();
            this.openFileBtn = new System.Windows.Forms.Button();
            this.prevBtn = new System.Windows.Forms.Button();
            this.nextBtn = new System.Windows.Forms.Button();
            this.zoomPlusBtn = new System.Windows.Forms.Button();
            this.zoomMinusBtn = new System.Windows.Forms.Button();
            this.oneToOneBtn = new System.Windows.Forms.Button();
            this.toWidthBtn = new System.Windows.Forms.Button();
            this.toHeightBtn = new System.Windows.Forms.Button();
            this.bestFitBtn = new System.Windows.Forms.Button();
            this.toggleStatBarOnOffBtn = new System.Windows.Forms.Button();
            this.MarkBtn = new System.Windows.Forms.Button();
            this.deleteBtn = new System.Windows.Forms.Button();
            this.toggleFullScrCtrl = new System.Windows.Forms.Button();
            this.toggleTabsVisibleBtn = new System.Windows.Forms.Button();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.backBtn = new System.Windows.Forms.ToolStripButton();
            this.saveFileBtn = new System.Windows.Forms.ToolStripButton();
            this.saveAllBtn = new System.Windows.Forms.ToolStripButton();
            this.undoBtn = new System.Windows.Forms.ToolStripButton();
            this.redoBtn = new System.Windows.Forms.ToolStripButton();
            this.toggleUnReDoBtn = new System.Windows.Forms.ToolStripButton();
            this.browseWebBtn = new System.Windows.Forms.ToolStripButton();
            this.LittleClockLabel = new System.Windows.Forms.Label();
            this.memoryGauge = new System.Windows.Forms.Label();
            this.ZoomCtrlPanel = new System.Windows.Forms.Panel();
            this.ZoomGrpBox = new System.Windows.Forms.GroupBox();
            this.ZoomTrackBar = new System.Windows.Forms.TrackBar();
            this.zoomMagnifyUD = new System.Windows.Forms.NumericUpDown();
            this.CorrelationCnfgPanel = new System.Windows.Forms.Panel();
            this.CorrelationCfgGB = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.FilterSizeTrackBar = new System.Windows.Forms.TrackBar();
            this.FilterSizeUD = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.SigmaUD = new System.Windows.Forms.NumericUpDown();
            this.UseYUVChk = new System.Windows.Forms.CheckBox();
            this.LuminaChk = new System.Windows.Forms.CheckBox();
            this.FilterHlpBtn = new System.Windows.Forms.Button();
            this.ScriptConfigGBox = new System.Windows.Forms.GroupBox();
            this.SharpnessTBLabel = new System.Windows.Forms.Label();
            this.SharpnessTB = new System.Windows.Forms.TrackBar();
            this.SharpLevelReadOut = new System.Windows.Forms.Label();
            this.LuminaChk2 = new System.Windows.Forms.CheckBox();
            this.MaxPerfChk = new System.Windows.Forms.CheckBox();
            this.UtilizeTitle = new System.Windows.Forms.Label();
            this.CPUTB = new System.Windows.Forms.TrackBar();
            this.CPUReadOut = new System.Windows.Forms.Label();
            this.ScriptHelpBtn = new System.Windows.Forms.Button();
            this.SlideShowPanel = new System.Windows.Forms.Panel();
            this.SlideShowGB = new System.Windows.Forms.GroupBox();
            this.folderCurrentRadioBtn = new System.Windows.Forms.RadioButton();
            this.pickFolderRadioBtn = new System.Windows.Forms.RadioButton();
            this.PickFolderBtn = new System.Windows.Forms.Button();
            this.IncludeSubDirsChk = new System.Windows.Forms.CheckBox();
            this.randomizeFilesChk = new System.Windows.Forms.CheckBox();
            this.UseFadeChk = new System.Windows.Forms.CheckBox();
            this.runSlideShowFullScreenChk = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.secsPerImageUD = new System.Windows.Forms.NumericUpDown();
            this.startSlideShowBtn = new System.Windows.Forms.Button();
            this.ssHelpBtn = new System.Windows.Forms.Button();
            this.OpacityPanel = new System.Windows.Forms.Panel();
            this.AlphaAdjustGBx = new System.Windows.Forms.GroupBox();
            this.opacityTB = new System.Windows.Forms.TrackBar();
            this.opacityUD = new System.Windows.Forms.NumericUpDown();
            this.sendBackBtn = new System.Windows.Forms.Button();
            this.MergeBtn = new System.Windows.Forms.Button();
            this.SizeBABtn = new System.Windows.Forms.Button();
            this.LayerHelpBtn = new System.Windows.Forms.Button();
            this.ResampleCfgPanel = new System.Windows.Forms.Panel();
            this.ResampleGBox = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.NewWidthUD = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.NewHeightUD = new System.Windows.Forms.NumericUpDown();
            this.MaintainAspectRationCheckBox = new System.Windows.Forms.CheckBox();
            this.label11 = new System.Windows.Forms.Label();
            this.InterpolationCombo = new System.Windows.Forms.ComboBox();
            this.applySizeBtn = new System.Windows.Forms.Button();
            this.ResizeHelpBtn = new System.Windows.Forms.Button();
            this.BigBoardPanel = new System.Windows.Forms.Panel();
            this.BigBoardGrpBox = new System.Windows.Forms.GroupBox();
            this.BigBoardMedianBtn = new System.Windows.Forms.Button();
            this.BigBoardMeanBtn = new System.Windows.Forms.Button();
            this.BigBoardDeinterlaceBtn = new System.Windows.Forms.Button();
            this.BigBoardGBlurBtn = new System.Windows.Forms.Button();
            this.BigBoardUnSharpBtn = new System.Windows.Forms.Button();
            this.BigBoardChineeseBtn = new System.Windows.Forms.Button();
            this.BigBoardConSmoothBtn = new System.Windows.Forms.Button();
            this.BigBoardRepairBtn = new System.Windows.Forms.Button();
            this.BigBoardManualCheck = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.BigBoardFilterSizeTrackBar = new System.Windows.Forms.TrackBar();
            this.BigBoardFilterSizeUD = new System.Windows.Forms.NumericUpDown();
            this.BigBoardUndoSomeBtn = new System.Windows.Forms.Button();
            this.BigBoardUndoSomeUD = new System.Windows.Forms.NumericUpDown();
            this.BigBoardReopenSomeBtn = new System.Windows.Forms.Button();
            this.BigBoardReopenSomeUD = new System.Windows.Forms.NumericUpDown();
            this.BigBoardApplyBtn = new System.Windows.Forms.Button();
            this.BigBoardAbortBtn = new System.Windows.Forms.Button();
            this.BigBoardCopyBtn = new System.Windows.Forms.Button();
            this.BigBoardQuitBtn = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.SS_Directory = new System.Windows.Forms.ToolStripStatusLabel();
            this.SS_FileName = new System.Windows.Forms.ToolStripStatusLabel();
            this.SS_ImageSize = new System.Windows.Forms.ToolStripStatusLabel();
            this.SS_WhenModified = new System.Windows.Forms.ToolStripStatusLabel();
            this.SS_ImageSzDisk = new System.Windows.Forms.ToolStripStatusLabel();
            this.SS_RAM = new System.Windows.Forms.ToolStripStatusLabel();
            this.SS_ImageMods = new System.Windows.Forms.ToolStripStatusLabel();
            this.SS_LastFilter = new System.Windows.Forms.ToolStripStatusLabel();
            this.SS_PercentProg = new System.Windows.Forms.ToolStripStatusLabel();
            this.progressBarMainForm = new System.Windows.Forms.ToolStripProgressBar();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.SuspendLayout();
            // MainMnuStrip
            this.MainMnuStrip.Name = "MainMnuStrip";
            this.MainMnuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.fileMnu,
                this.editToolStripMenuItem,
                this.imageToolStripMenuItem,
                this.imageTabsToolStripMenuItem,
                this.toolStripMenuItem1});
            // fileMnu
            this.fileMnu.Name = "fileMnu";
            this.fileMnu.Text = "&File";
            this.fileMnu.Click += new System.EventHandler(this.FileMnu_Click);
            this.fileMnu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.OpenImageMnu,
                this.openToolStripMenuItem,
                this.MainMnuReplaceActiveImage,
                this.reopenToolStripMenuItem,
                this.MROpenedItemsMnu,
                this.toolStripSeparator3,
                this.saveToolStripMenuItem,
                this.saveAsToolStripMenuItem,
                this.saveAllToToolStripMenuItem,
                this.toolStripSeparator9,
                this.manageFilesFileNavigatorToolStripMenuItem,
                this.OpenMediaPlayerCmd,
                this.ReOpenInNewInstanceMMnu,
                this.captureScreenToolStripMenuItem,
                this.PrintImageMnuItem,
                this.toolStripSeparator1,
                this.exitToolStripMenuItem});
            // OpenImageMnu
            this.OpenImageMnu.Name = "OpenImageMnu";
            this.OpenImageMnu.Text = "&Open...";
            this.OpenImageMnu.Click += new System.EventHandler(this.OpenImageMnu_Click);
            // openToolStripMenuItem
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Text = "&Add image(s) to this tab...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.AddImageMnu_Click);
            // MainMnuReplaceActiveImage
            this.MainMnuReplaceActiveImage.Name = "MainMnuReplaceActiveImage";
            this.MainMnuReplaceActiveImage.Text = "&Replace active image...";
            this.MainMnuReplaceActiveImage.Click += new System.EventHandler(this.ReplaceActiveImageWindowImage_Click);
            // reopenToolStripMenuItem
            this.reopenToolStripMenuItem.Name = "reopenToolStripMenuItem";
            this.reopenToolStripMenuItem.Text = "Re&open";
            this.reopenToolStripMenuItem.Click += new System.EventHandler(this.ReopenFileMnuCmd);
            // MROpenedItemsMnu
            this.MROpenedItemsMnu.Name = "MROpenedItemsMnu";
            this.MROpenedItemsMnu.Text = "Recen&t";
            // saveToolStripMenuItem
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.SaveFileMnuItem_Click);
            // saveAsToolStripMenuItem
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Text = "Save &as...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.SaveAsMnuItem_Click);
            // saveAllToToolStripMenuItem
            this.saveAllToToolStripMenuItem.Name = "saveAllToToolStripMenuItem";
            this.saveAllToToolStripMenuItem.Text = "Save all to &folder...";
            this.saveAllToToolStripMenuItem.Click += new System.EventHandler(this.SaveAllToSingleFolder_Click);
            // manageFilesFileNavigatorToolStripMenuItem
            this.manageFilesFileNavigatorToolStripMenuItem.Name = "manageFilesFileNavigatorToolStripMenuItem";
            this.manageFilesFileNavigatorToolStripMenuItem.Text = "&Manage files...";
            this.manageFilesFileNavigatorToolStripMenuItem.Click += new System.EventHandler(this.ManageFilesMenuCmd_Clicked);
            // OpenMediaPlayerCmd
            this.OpenMediaPlayerCmd.Name = "OpenMediaPlayerCmd";
            this.OpenMediaPlayerCmd.Text = "Media &player";
            this.OpenMediaPlayerCmd.Click += new System.EventHandler(this.OpenIWPlayerCmd_Clicked);
            // ReOpenInNewInstanceMMnu
            this.ReOpenInNewInstanceMMnu.Name = "ReOpenInNewInstanceMMnu";
            this.ReOpenInNewInstanceMMnu.Text = "Open in a &new window";
            this.ReOpenInNewInstanceMMnu.Click += new System.EventHandler(this.ReOpenInNewInstanceMMnu_Click);
            // captureScreenToolStripMenuItem
            this.captureScreenToolStripMenuItem.Name = "captureScreenToolStripMenuItem";
            this.captureScreenToolStripMenuItem.Text = "&Capture screen";
            this.captureScreenToolStripMenuItem.Click += new System.EventHandler(this.captureScreenToolStripMenuItem_Click);
            this.captureScreenToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.toClipboardOnlyToolStripMenuItem,
                this.toNewTabToolStripMenuItem,
                this.captureIn5SecsToolStripMenuItem});
            // toClipboardOnlyToolStripMenuItem
            this.toClipboardOnlyToolStripMenuItem.Name = "toClipboardOnlyToolStripMenuItem";
            this.toClipboardOnlyToolStripMenuItem.Text = "To clipboard only";
            this.toClipboardOnlyToolStripMenuItem.Click += new System.EventHandler(this.toClipboardOnlyToolStripMenuItem_Click);
            // toNewTabToolStripMenuItem
            this.toNewTabToolStripMenuItem.Name = "toNewTabToolStripMenuItem";
            this.toNewTabToolStripMenuItem.Text = "To a new tab";
            this.toNewTabToolStripMenuItem.Click += new System.EventHandler(this.toNewTabToolStripMenuItem_Click);
            // captureIn5SecsToolStripMenuItem
            this.captureIn5SecsToolStripMenuItem.Name = "captureIn5SecsToolStripMenuItem";
            this.captureIn5SecsToolStripMenuItem.Text = "In 5 seconds";
            this.captureIn5SecsToolStripMenuItem.Click += new System.EventHandler(this.captureIn5SecsToolStripMenuItem_Click);
            // PrintImageMnuItem
            this.PrintImageMnuItem.Name = "PrintImageMnuItem";
            this.PrintImageMnuItem.Text = "&Print...";
            this.PrintImageMnuItem.Click += new System.EventHandler(this.PrintImageMnuItem_Click);
            // exitToolStripMenuItem
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // editToolStripMenuItem
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Text = "&Edit";
            this.editToolStripMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            this.editToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler(this.editToolStripMenuItem_MouseDown);
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.CopyMMnuItem,
                this.PasteMMnuItem,
                this.ClearMarkedItemsMMenu});
            // CopyMMnuItem
            this.CopyMMnuItem.Name = "CopyMMnuItem";
            this.CopyMMnuItem.Text = "&Copy";
            this.CopyMMnuItem.Click += new System.EventHandler(this.CopyMMnuItem_Click);
            // PasteMMnuItem
            this.PasteMMnuItem.Name = "PasteMMnuItem";
            this.PasteMMnuItem.Text = "&Paste to a new tab";
            this.PasteMMnuItem.Click += new System.EventHandler(this.PasteToNewTab_Clicked);
            // ClearMarkedItemsMMenu
            this.ClearMarkedItemsMMenu.Name = "ClearMarkedItemsMMenu";
            this.ClearMarkedItemsMMenu.Text = "Clear &marked items";
            this.ClearMarkedItemsMMenu.Click += new System.EventHandler(this.ClearMarkedItemsMMenu_Click);
            // imageToolStripMenuItem
            this.imageToolStripMenuItem.Name = "imageToolStripMenuItem";
            this.imageToolStripMenuItem.Text = "&Image";
            this.imageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.FloatImageMnuItem,
                this.CornerImageMnuItem,
                this.MMImageClose,
                this.EnableIRecallMnuItem});
            // FloatImageMnuItem
            this.FloatImageMnuItem.Name = "FloatImageMnuItem";
            this.FloatImageMnuItem.Text = "&Float";
            this.FloatImageMnuItem.Click += new System.EventHandler(this.FloatImage_Click);
            // CornerImageMnuItem
            this.CornerImageMnuItem.Name = "CornerImageMnuItem";
            this.CornerImageMnuItem.Text = "&Corner";
            this.CornerImageMnuItem.Click += new System.EventHandler(this.CornerImage_Click);
            // MMImageClose
            this.MMImageClose.Name = "MMImageClose";
            this.MMImageClose.Text = "C&lose image";
            this.MMImageClose.Click += new System.EventHandler(this.MMImageClose_Click);
            // EnableIRecallMnuItem
            this.EnableIRecallMnuItem.Name = "EnableIRecallMnuItem";
            this.EnableIRecallMnuItem.Text = "Image &recall";
            this.EnableIRecallMnuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.EnableImageRecallMnuCmd,
                this.ImageRecall_RecallOnlyMnuCmd,
                this.ImageRecall_RecallANDRecordMnuCmd,
                this.ImageRecall_DisableFeaturesMnuCmd});
            // EnableImageRecallMnuCmd
            this.EnableImageRecallMnuCmd.Name = "EnableImageRecallMnuCmd";
            this.EnableImageRecallMnuCmd.Text = "Enable";
            this.EnableImageRecallMnuCmd.Click += new System.EventHandler(this.EnableImageRecallMnuCmd_Click);
            // ImageRecall_RecallOnlyMnuCmd
            this.ImageRecall_RecallOnlyMnuCmd.Name = "ImageRecall_RecallOnlyMnuCmd";
            this.ImageRecall_RecallOnlyMnuCmd.Text = "Recall only";
            this.ImageRecall_RecallOnlyMnuCmd.Click += new System.EventHandler(this.ImageRecall_RecallOnlyMnuCmd_Click);
            // ImageRecall_RecallANDRecordMnuCmd
            this.ImageRecall_RecallANDRecordMnuCmd.Name = "ImageRecall_RecallANDRecordMnuCmd";
            this.ImageRecall_RecallANDRecordMnuCmd.Text = "Recall and record";
            this.ImageRecall_RecallANDRecordMnuCmd.Click += new System.EventHandler(this.ImageRecall_RecallANDRecordMnuCmd_Click);
            // ImageRecall_DisableFeaturesMnuCmd
            this.ImageRecall_DisableFeaturesMnuCmd.Name = "ImageRecall_DisableFeaturesMnuCmd";
            this.ImageRecall_DisableFeaturesMnuCmd.Text = "Disable";
            this.ImageRecall_DisableFeaturesMnuCmd.Click += new System.EventHandler(this.DisableIRecallMnuItem_Click);
            // imageTabsToolStripMenuItem
            this.imageTabsToolStripMenuItem.Name = "imageTabsToolStripMenuItem";
            this.imageTabsToolStripMenuItem.Text = "&Tabs";
            this.imageTabsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.closeCurrentToolStripMenuItem,
                this.CloseAllOtherTabsMnuCmd,
                this.closeAllUnmodifiedToolStripMenuItem,
                this.MMCloseAllTabs,
                this.DisableTabCloseOnDoubleClickMnuCmd});
            // closeCurrentToolStripMenuItem
            this.closeCurrentToolStripMenuItem.Name = "closeCurrentToolStripMenuItem";
            this.closeCurrentToolStripMenuItem.Text = "Close &current";
            this.closeCurrentToolStripMenuItem.Click += new System.EventHandler(this.CloseCurrentTab);
            // CloseAllOtherTabsMnuCmd
            this.CloseAllOtherTabsMnuCmd.Name = "CloseAllOtherTabsMnuCmd";
            this.CloseAllOtherTabsMnuCmd.Text = "Close all &others";
            this.CloseAllOtherTabsMnuCmd.Click += new System.EventHandler(this.CloseAllOtherTabsMnuCmd_Click);
            // closeAllUnmodifiedToolStripMenuItem
            this.closeAllUnmodifiedToolStripMenuItem.Name = "closeAllUnmodifiedToolStripMenuItem";
            this.closeAllUnmodifiedToolStripMenuItem.Text = "Close all &unmodified";
            this.closeAllUnmodifiedToolStripMenuItem.Click += new System.EventHandler(this.CloseAllUnModifiedImages);
            // MMCloseAllTabs
            this.MMCloseAllTabs.Name = "MMCloseAllTabs";
            this.MMCloseAllTabs.Text = "Close &all";
            this.MMCloseAllTabs.Click += new System.EventHandler(this.CloseAllTabsMnuCmd_Click);
            // DisableTabCloseOnDoubleClickMnuCmd
            this.DisableTabCloseOnDoubleClickMnuCmd.Name = "DisableTabCloseOnDoubleClickMnuCmd";
            this.DisableTabCloseOnDoubleClickMnuCmd.Text = "&No close on double click";
            this.DisableTabCloseOnDoubleClickMnuCmd.Click += new System.EventHandler(this.DisableTabCloseOnDoubleClickMnuCmd_Click);
            // toolStripMenuItem1
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Text = "&System";
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.HelpStartMnuItem,
                this.IBrowseLocalMnuItem,
                this.systemToolStripMenuItem,
                this.aboutToolStripMenuItem});
            // HelpStartMnuItem
            this.HelpStartMnuItem.Name = "HelpStartMnuItem";
            this.HelpStartMnuItem.Text = "&Help";
            this.HelpStartMnuItem.Click += new System.EventHandler(this.HelpStartMnuItem_Click);
            // IBrowseLocalMnuItem
            this.IBrowseLocalMnuItem.Name = "IBrowseLocalMnuItem";
            this.IBrowseLocalMnuItem.Text = "&Browse this computer";
            this.IBrowseLocalMnuItem.Click += new System.EventHandler(this.IBrowseLocalMnuItem_Click);
            // systemToolStripMenuItem
            this.systemToolStripMenuItem.Name = "systemToolStripMenuItem";
            this.systemToolStripMenuItem.Text = "&Register...";
            this.systemToolStripMenuItem.Click += new System.EventHandler(this.systemToolStripMenuItem_Click);
            // aboutToolStripMenuItem
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Text = "&About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // workAreaPanel
            this.workAreaPanel.Name = "workAreaPanel";
            this.workAreaPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.workAreaPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.workAreaPanel_Paint);
            this.workAreaPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.WorkAreaBrowserTools,
                this.tabControl1});
            // WorkAreaBrowserTools
            this.WorkAreaBrowserTools.Name = "WorkAreaBrowserTools";
            this.WorkAreaBrowserTools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.BrowserGoHomeBtn,
                this.BrowserBackBtn,
                this.BrowserGoForwardBtn,
                this.BrowserRefreshBtn,
                this.BrowserStopBtn,
                this.BrowserURLDropDown,
                this.BrowserGoBtn,
                this.BackToViewerBtn});
            // BrowserGoHomeBtn
            this.BrowserGoHomeBtn.Name = "BrowserGoHomeBtn";
            this.BrowserGoHomeBtn.Text = "Home";
            this.BrowserGoHomeBtn.Click += new System.EventHandler(this.BrowserHomeBtn_Click);
            // BrowserBackBtn
            this.BrowserBackBtn.Name = "BrowserBackBtn";
            this.BrowserBackBtn.Text = "Back";
            this.BrowserBackBtn.Click += new System.EventHandler(this.BrowserBackBtn_Click);
            // BrowserGoForwardBtn
            this.BrowserGoForwardBtn.Name = "BrowserGoForwardBtn";
            this.BrowserGoForwardBtn.Text = "Forward";
            this.BrowserGoForwardBtn.Click += new System.EventHandler(this.BrowserGoForwardBtn_Click);
            // BrowserRefreshBtn
            this.BrowserRefreshBtn.Name = "BrowserRefreshBtn";
            this.BrowserRefreshBtn.Text = "Refresh";
            this.BrowserRefreshBtn.Click += new System.EventHandler(this.BrowserRefreshBtn_Click);
            // BrowserStopBtn
            this.BrowserStopBtn.Name = "BrowserStopBtn";
            this.BrowserStopBtn.Text = "Stop";
            this.BrowserStopBtn.Click += new System.EventHandler(this.BrowserStopBtn_Click);
            // BrowserURLDropDown
            this.BrowserURLDropDown.Name = "BrowserURLDropDown";
            this.BrowserURLDropDown.Size = new System.Drawing.Size(300, 23);
            // BrowserGoBtn
            this.BrowserGoBtn.Name = "BrowserGoBtn";
            this.BrowserGoBtn.Text = "Go";
            this.BrowserGoBtn.Click += new System.EventHandler(this.BrowserGoBtn_Click);
            // BackToViewerBtn
            this.BackToViewerBtn.Name = "BackToViewerBtn";
            this.BackToViewerBtn.Text = "Back to viewer";
            this.BackToViewerBtn.Click += new System.EventHandler(this.BackToViewerBtn_Click);
            // tabControl1
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // toolPanel
            this.toolPanel.Name = "toolPanel";
            this.toolPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.toolPanel.Width = 203;
            this.toolPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.toolPanel_Paint);
            this.toolPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.toolPanel_MouseDown);
            this.toolPanel.DoubleClick += new System.EventHandler(this.toolPanel_DoubleClick);
            this.toolPanel.MouseEnter += new System.EventHandler(this.toolPanel_MouseEnter);
            this.toolPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.sideButtonsFlowLayout,
                this.toggleFullScrCtrl,
                this.toggleTabsVisibleBtn,
                this.toolStrip1,
                this.LittleClockLabel,
                this.memoryGauge,
                this.ZoomCtrlPanel,
                this.CorrelationCnfgPanel});
            // sideButtonsFlowLayout
            this.sideButtonsFlowLayout.Name = "sideButtonsFlowLayout";
            this.sideButtonsFlowLayout.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.sideButtonsFlowLayout.Size = new System.Drawing.Size(32, 560);
            this.sideButtonsFlowLayout.DoubleClick += new System.EventHandler(this.sideButtonsFlowLayout_DoubleClick);
            this.sideButtonsFlowLayout.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.toggleOpenToolsBtn,
                this.openFileBtn,
                this.prevBtn,
                this.nextBtn,
                this.zoomPlusBtn,
                this.zoomMinusBtn,
                this.oneToOneBtn,
                this.toWidthBtn,
                this.toHeightBtn,
                this.bestFitBtn,
                this.toggleStatBarOnOffBtn,
                this.MarkBtn,
                this.deleteBtn});
            // toggleOpenToolsBtn
            this.toggleOpenToolsBtn.Name = "openShowToolBoxBtn";
            this.toggleOpenToolsBtn.Text = ">>";
            this.toggleOpenToolsBtn.Size = new System.Drawing.Size(30, 30);
            this.toggleOpenToolsBtn.Margin = new System.Windows.Forms.Padding(0);
            this.toggleOpenToolsBtn.Click += new System.EventHandler(this.openShowToolBoxBtn_Click);
            // openFileBtn
            this.openFileBtn.Name = "openFileBtn";
            this.openFileBtn.Text = "O";
            this.openFileBtn.Size = new System.Drawing.Size(30, 30);
            this.openFileBtn.Margin = new System.Windows.Forms.Padding(0);
            this.openFileBtn.Click += new System.EventHandler(this.openFileBtn_Click);
            // prevBtn
            this.prevBtn.Name = "prevBtn";
            this.prevBtn.Text = "<";
            this.prevBtn.Size = new System.Drawing.Size(30, 30);
            this.prevBtn.Margin = new System.Windows.Forms.Padding(0);
            this.prevBtn.Click += new System.EventHandler(this.prevFileBtn_Click);
            // nextBtn
            this.nextBtn.Name = "nextBtn";
            this.nextBtn.Text = ">";
            this.nextBtn.Size = new System.Drawing.Size(30, 30);
            this.nextBtn.Margin = new System.Windows.Forms.Padding(0);
            this.nextBtn.Click += new System.EventHandler(this.nextFileBtn_Click);
            // zoomPlusBtn
            this.zoomPlusBtn.Name = "zoomPlusBtn";
            this.zoomPlusBtn.Text = "+";
            this.zoomPlusBtn.Size = new System.Drawing.Size(30, 30);
            this.zoomPlusBtn.Margin = new System.Windows.Forms.Padding(0);
            this.zoomPlusBtn.Click += new System.EventHandler(this.zoomPlus_Click);
            // zoomMinusBtn
            this.zoomMinusBtn.Name = "zoomMinusBtn";
            this.zoomMinusBtn.Text = "-";
            this.zoomMinusBtn.Size = new System.Drawing.Size(30, 30);
            this.zoomMinusBtn.Margin = new System.Windows.Forms.Padding(0);
            this.zoomMinusBtn.Click += new System.EventHandler(this.zoomMinusBtn_Click);
            // oneToOneBtn
            this.oneToOneBtn.Name = "oneToOneBtn";
            this.oneToOneBtn.Text = "1";
            this.oneToOneBtn.Size = new System.Drawing.Size(30, 30);
            this.oneToOneBtn.Margin = new System.Windows.Forms.Padding(0);
            this.oneToOneBtn.Click += new System.EventHandler(this.oneToOneBtn_Click);
            // toWidthBtn
            this.toWidthBtn.Name = "toWidthBtn";
            this.toWidthBtn.Text = "W";
            this.toWidthBtn.Size = new System.Drawing.Size(30, 30);
            this.toWidthBtn.Margin = new System.Windows.Forms.Padding(0);
            this.toWidthBtn.Click += new System.EventHandler(this.toWidthBtn_Click);
            // toHeightBtn
            this.toHeightBtn.Name = "toHeightBtn";
            this.toHeightBtn.Text = "H";
            this.toHeightBtn.Size = new System.Drawing.Size(30, 30);
            this.toHeightBtn.Margin = new System.Windows.Forms.Padding(0);
            this.toHeightBtn.Click += new System.EventHandler(this.toHeightBtn_Click);
            // bestFitBtn
            this.bestFitBtn.Name = "bestFitBtn";
            this.bestFitBtn.Text = "B";
            this.bestFitBtn.Size = new System.Drawing.Size(30, 30);
            this.bestFitBtn.Margin = new System.Windows.Forms.Padding(0);
            this.bestFitBtn.Click += new System.EventHandler(this.bestFitBtn_Click);
            // toggleStatBarOnOffBtn
            this.toggleStatBarOnOffBtn.Name = "showHideStatusBarBtn";
            this.toggleStatBarOnOffBtn.Text = "S";
            this.toggleStatBarOnOffBtn.Size = new System.Drawing.Size(30, 30);
            this.toggleStatBarOnOffBtn.Margin = new System.Windows.Forms.Padding(0);
            this.toggleStatBarOnOffBtn.Click += new System.EventHandler(this.toggleStatBarOnOff_Click);
            // MarkBtn
            this.MarkBtn.Name = "MarkBtn";
            this.MarkBtn.Text = "M";
            this.MarkBtn.Size = new System.Drawing.Size(30, 30);
            this.MarkBtn.Margin = new System.Windows.Forms.Padding(0);
            this.MarkBtn.Click += new System.EventHandler(this.MarkBtn_Click);
            // deleteBtn
            this.deleteBtn.Name = "deleteBtn";
            this.deleteBtn.Text = "X";
            this.deleteBtn.Size = new System.Drawing.Size(30, 30);
            this.deleteBtn.Margin = new System.Windows.Forms.Padding(0);
            this.deleteBtn.Click += new System.EventHandler(this.deleteBtn_Click);
            // toggleFullScrCtrl
            this.toggleFullScrCtrl.Name = "toggleFullScrCtrl";
            this.toggleFullScrCtrl.Text = "Full";
            this.toggleFullScrCtrl.Size = new System.Drawing.Size(40, 22);
            this.toggleFullScrCtrl.Click += new System.EventHandler(this.toggleFullScrCtrl_Clicked);
            // toggleTabsVisibleBtn
            this.toggleTabsVisibleBtn.Name = "toggleTabsVisibleBtn";
            this.toggleTabsVisibleBtn.Text = "Tabs";
            this.toggleTabsVisibleBtn.Size = new System.Drawing.Size(40, 22);
            this.toggleTabsVisibleBtn.Click += new System.EventHandler(this.toggleTabsCtrl_Clicked);
            // toolStrip1
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Location = new System.Drawing.Point(36, 30);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.backBtn,
                this.saveFileBtn,
                this.saveAllBtn,
                this.undoBtn,
                this.redoBtn,
                this.toggleUnReDoBtn,
                this.browseWebBtn});
            // backBtn
            this.backBtn.Name = "backBtn";
            this.backBtn.Text = "Back";
            // saveFileBtn
            this.saveFileBtn.Name = "saveFileBtn";
            this.saveFileBtn.Text = "Save";
            this.saveFileBtn.Click += new System.EventHandler(this.saveFileBtn_Click);
            // saveAllBtn
            this.saveAllBtn.Name = "saveAllBtn";
            this.saveAllBtn.Text = "Save all";
            this.saveAllBtn.Click += new System.EventHandler(this.SaveAllToSingleFolder_Click);
            // undoBtn
            this.undoBtn.Name = "undoBtn";
            this.undoBtn.Text = "Undo";
            this.undoBtn.Click += new System.EventHandler(this.undoBtn_Click);
            // redoBtn
            this.redoBtn.Name = "redoBtn";
            this.redoBtn.Text = "Redo";
            this.redoBtn.Click += new System.EventHandler(this.redoBtn_Click);
            // toggleUnReDoBtn
            this.toggleUnReDoBtn.Name = "toggleUnReDoBtn";
            this.toggleUnReDoBtn.Text = "Undo/Redo last";
            this.toggleUnReDoBtn.Click += new System.EventHandler(this.DoLastDoCmd);
            // browseWebBtn
            this.browseWebBtn.Name = "browseWebBtn";
            this.browseWebBtn.Text = "Web";
            this.browseWebBtn.Click += new System.EventHandler(this.BrowseWebBtn_Click);
            // LittleClockLabel
            this.LittleClockLabel.Name = "LittleClockLabel";
            this.LittleClockLabel.AutoSize = true;
            this.LittleClockLabel.Location = new System.Drawing.Point(40, 60);
            // memoryGauge
            this.memoryGauge.Name = "memoryGauge";
            this.memoryGauge.AutoSize = true;
            this.memoryGauge.Visible = false;
            this.memoryGauge.Location = new System.Drawing.Point(40, 60);
            // ZoomCtrlPanel
            this.ZoomCtrlPanel.Name = "ZoomCtrlPanel";
            this.ZoomCtrlPanel.Size = new System.Drawing.Size(160, 80);
            this.ZoomCtrlPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.ZoomGrpBox});
            // ZoomGrpBox
            this.ZoomGrpBox.Text = "Zoom %";
            this.ZoomGrpBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ZoomGrpBox.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.ZoomTrackBar,
                this.zoomMagnifyUD});
            // ZoomTrackBar
            this.ZoomTrackBar.Name = "ZoomTrackBar";
            this.ZoomTrackBar.Minimum = 1;
            this.ZoomTrackBar.Maximum = 500;
            this.ZoomTrackBar.Value = 100;
            this.ZoomTrackBar.TickFrequency = 50;
            this.ZoomTrackBar.SetBounds(4, 16, 100, 45);
            this.ZoomTrackBar.Scroll += new System.EventHandler(this.ZoomTrackBar_Scroll);
            // zoomMagnifyUD
            this.zoomMagnifyUD.Name = "zoomMagnifyUD";
            this.zoomMagnifyUD.Minimum = 1;
            this.zoomMagnifyUD.Maximum = 500;
            this.zoomMagnifyUD.Value = 100;
            this.zoomMagnifyUD.SetBounds(106, 20, 50, 20);
            this.zoomMagnifyUD.ValueChanged += new System.EventHandler(this.zoomMagnifyUD_ValueChanged);
            // CorrelationCnfgPanel
            this.CorrelationCnfgPanel.Name = "CorrelationCnfgPanel";
            this.CorrelationCnfgPanel.Size = new System.Drawing.Size(160, 260);
            this.CorrelationCnfgPanel.Visible = false;
            this.CorrelationCnfgPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.CorrelationCfgGB,
                this.ScriptConfigGBox});
            // CorrelationCfgGB
            this.CorrelationCfgGB.Name = "CorrelationCfgGB";
            this.CorrelationCfgGB.Size = new System.Drawing.Size(160, 260);
            this.CorrelationCfgGB.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.label2,
                this.FilterSizeTrackBar,
                this.FilterSizeUD,
                this.label3,
                this.SigmaUD,
                this.UseYUVChk,
                this.LuminaChk,
                this.FilterHlpBtn});
            // label2
            this.label2.Text = "Size / power";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 18);
            this.label2.Click += new System.EventHandler(this.label2_Click);
            // FilterSizeTrackBar
            this.FilterSizeTrackBar.Name = "FilterSizeTrackBar";
            this.FilterSizeTrackBar.Minimum = 1;
            this.FilterSizeTrackBar.Maximum = 120;
            this.FilterSizeTrackBar.Value = 3;
            this.FilterSizeTrackBar.SetBounds(4, 34, 100, 45);
            this.FilterSizeTrackBar.Scroll += new System.EventHandler(this.FilterSizeTrackBar_Scroll);
            // FilterSizeUD
            this.FilterSizeUD.Name = "FilterSizeUD";
            this.FilterSizeUD.Minimum = 1;
            this.FilterSizeUD.Maximum = 120;
            this.FilterSizeUD.Value = 3;
            this.FilterSizeUD.SetBounds(106, 38, 50, 20);
            this.FilterSizeUD.ValueChanged += new System.EventHandler(this.FilterSizeUD_ValueChanged);
            // label3
            this.label3.Text = "Sigma";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 86);
            // SigmaUD
            this.SigmaUD.Name = "SigmaUD";
            this.SigmaUD.DecimalPlaces = 3;
            this.SigmaUD.Increment = 0.025M;
            this.SigmaUD.Maximum = 40;
            this.SigmaUD.Value = 0.825M;
            this.SigmaUD.SetBounds(60, 84, 60, 20);
            // UseYUVChk
            this.UseYUVChk.Name = "UseYUVChk";
            this.UseYUVChk.Text = "Luminance only (YUV)";
            this.UseYUVChk.SetBounds(6, 110, 150, 20);
            // LuminaChk
            this.LuminaChk.Name = "LuminaChk";
            this.LuminaChk.Text = "Keep brightness";
            this.LuminaChk.SetBounds(6, 132, 150, 20);
            // FilterHlpBtn
            this.FilterHlpBtn.Name = "FilterHlpBtn";
            this.FilterHlpBtn.Text = "?";
            this.FilterHlpBtn.SetBounds(130, 230, 22, 22);
            this.FilterHlpBtn.Click += new System.EventHandler(this.OnFilterHlpBtn_Click);
            // ScriptConfigGBox
            this.ScriptConfigGBox.Name = "ScriptConfigGBox";
            this.ScriptConfigGBox.Size = new System.Drawing.Size(160, 260);
            this.ScriptConfigGBox.Visible = false;
            this.ScriptConfigGBox.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.SharpnessTBLabel,
                this.SharpnessTB,
                this.SharpLevelReadOut,
                this.LuminaChk2,
                this.MaxPerfChk,
                this.UtilizeTitle,
                this.CPUTB,
                this.CPUReadOut,
                this.ScriptHelpBtn});
            // SharpnessTBLabel
            this.SharpnessTBLabel.Name = "SharpnessTBLabel";
            this.SharpnessTBLabel.AutoSize = true;
            this.SharpnessTBLabel.Location = new System.Drawing.Point(6, 18);
            // SharpnessTB
            this.SharpnessTB.Name = "SharpnessTB";
            this.SharpnessTB.Minimum = 1;
            this.SharpnessTB.Maximum = 5;
            this.SharpnessTB.Value = 3;
            this.SharpnessTB.SetBounds(4, 34, 100, 45);
            this.SharpnessTB.Scroll += new System.EventHandler(this.SharpnessTB_Scroll);
            // SharpLevelReadOut
            this.SharpLevelReadOut.Name = "SharpLevelReadOut";
            this.SharpLevelReadOut.AutoSize = true;
            this.SharpLevelReadOut.Location = new System.Drawing.Point(110, 38);
            // LuminaChk2
            this.LuminaChk2.Name = "LuminaChk2";
            this.LuminaChk2.Text = "Keep brightness";
            this.LuminaChk2.SetBounds(6, 84, 150, 20);
            // MaxPerfChk
            this.MaxPerfChk.Name = "MaxPerfChk";
            this.MaxPerfChk.Text = "Maximum performance";
            this.MaxPerfChk.Checked = true;
            this.MaxPerfChk.SetBounds(6, 106, 150, 20);
            this.MaxPerfChk.CheckedChanged += new System.EventHandler(this.MaxPerfChk_CheckedChanged);
            // UtilizeTitle
            this.UtilizeTitle.Name = "UtilizeTitle";
            this.UtilizeTitle.Text = "CPU use %";
            this.UtilizeTitle.AutoSize = true;
            this.UtilizeTitle.Location = new System.Drawing.Point(6, 130);
            // CPUTB
            this.CPUTB.Name = "CPUTB";
            this.CPUTB.Minimum = 10;
            this.CPUTB.Maximum = 100;
            this.CPUTB.Value = 66;
            this.CPUTB.TickFrequency = 10;
            this.CPUTB.SetBounds(4, 146, 100, 45);
            this.CPUTB.Scroll += new System.EventHandler(this.CPUTB_Scroll);
            // CPUReadOut
            this.CPUReadOut.Name = "CPUReadOut";
            this.CPUReadOut.Text = "66";
            this.CPUReadOut.AutoSize = true;
            this.CPUReadOut.Location = new System.Drawing.Point(110, 150);
            // ScriptHelpBtn
            this.ScriptHelpBtn.Name = "ScriptHelpBtn";
            this.ScriptHelpBtn.Text = "?";
            this.ScriptHelpBtn.SetBounds(130, 230, 22, 22);
            this.ScriptHelpBtn.Click += new System.EventHandler(this.ScriptHelpBtn_Click);
            // SlideShowPanel
            this.SlideShowPanel.Name = "SlideShowPanel";
            this.SlideShowPanel.Size = new System.Drawing.Size(160, 250);
            this.SlideShowPanel.Visible = false;
            this.SlideShowPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.SlideShowGB});
            // SlideShowGB
            this.SlideShowGB.Text = "Slide show";
            this.SlideShowGB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SlideShowGB.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.folderCurrentRadioBtn,
                this.pickFolderRadioBtn,
                this.PickFolderBtn,
                this.IncludeSubDirsChk,
                this.randomizeFilesChk,
                this.UseFadeChk,
                this.runSlideShowFullScreenChk,
                this.label6,
                this.secsPerImageUD,
                this.startSlideShowBtn,
                this.ssHelpBtn});
            // folderCurrentRadioBtn
            this.folderCurrentRadioBtn.Name = "folderCurrentRadioBtn";
            this.folderCurrentRadioBtn.Text = "Current folder";
            this.folderCurrentRadioBtn.Checked = true;
            this.folderCurrentRadioBtn.SetBounds(6, 18, 150, 20);
            // pickFolderRadioBtn
            this.pickFolderRadioBtn.Name = "pickFolderRadioBtn";
            this.pickFolderRadioBtn.Text = "Another folder";
            this.pickFolderRadioBtn.SetBounds(6, 40, 110, 20);
            this.pickFolderRadioBtn.CheckedChanged += new System.EventHandler(this.pickFolderRadioBtn_CheckedChanged);
            // PickFolderBtn
            this.PickFolderBtn.Name = "PickFolderBtn";
            this.PickFolderBtn.Text = "...";
            this.PickFolderBtn.SetBounds(120, 38, 30, 22);
            this.PickFolderBtn.Click += new System.EventHandler(this.PickFolderBtn_Click);
            // IncludeSubDirsChk
            this.IncludeSubDirsChk.Name = "IncludeSubDirsChk";
            this.IncludeSubDirsChk.Text = "Include sub-folders";
            this.IncludeSubDirsChk.SetBounds(6, 64, 150, 20);
            // randomizeFilesChk
            this.randomizeFilesChk.Name = "randomizeFilesChk";
            this.randomizeFilesChk.Text = "Random order";
            this.randomizeFilesChk.SetBounds(6, 86, 150, 20);
            // UseFadeChk
            this.UseFadeChk.Name = "UseFadeChk";
            this.UseFadeChk.Text = "Fade between images";
            this.UseFadeChk.SetBounds(6, 108, 150, 20);
            // runSlideShowFullScreenChk
            this.runSlideShowFullScreenChk.Name = "runSlideShowFullScreenChk";
            this.runSlideShowFullScreenChk.Text = "Full screen";
            this.runSlideShowFullScreenChk.SetBounds(6, 130, 150, 20);
            // label6
            this.label6.Text = "Seconds per image";
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 156);
            // secsPerImageUD
            this.secsPerImageUD.Name = "secsPerImageUD";
            this.secsPerImageUD.DecimalPlaces = 2;
            this.secsPerImageUD.Increment = 0.01M;
            this.secsPerImageUD.Minimum = 0.01M;
            this.secsPerImageUD.Maximum = 3600;
            this.secsPerImageUD.Value = 3;
            this.secsPerImageUD.SetBounds(110, 154, 45, 20);
            this.secsPerImageUD.ValueChanged += new System.EventHandler(this.secsPerImageUD_ValueChanged);
            // startSlideShowBtn
            this.startSlideShowBtn.Name = "startSlideShowBtn";
            this.startSlideShowBtn.Text = "Start";
            this.startSlideShowBtn.SetBounds(6, 184, 75, 24);
            this.startSlideShowBtn.Click += new System.EventHandler(this.startSlideShowBtn_Click);
            // ssHelpBtn
            this.ssHelpBtn.Name = "ssHelpBtn";
            this.ssHelpBtn.Text = "?";
            this.ssHelpBtn.SetBounds(130, 184, 22, 22);
            this.ssHelpBtn.Click += new System.EventHandler(this.ssHelpBtn_Click);
            // OpacityPanel
            this.OpacityPanel.Name = "OpacityPanel";
            this.OpacityPanel.Size = new System.Drawing.Size(160, 170);
            this.OpacityPanel.Visible = false;
            this.OpacityPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.AlphaAdjustGBx});
            // AlphaAdjustGBx
            this.AlphaAdjustGBx.Text = "Layers";
            this.AlphaAdjustGBx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AlphaAdjustGBx.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.opacityTB,
                this.opacityUD,
                this.sendBackBtn,
                this.MergeBtn,
                this.SizeBABtn,
                this.LayerHelpBtn});
            // opacityTB
            this.opacityTB.Name = "opacityTB";
            this.opacityTB.Minimum = 0;
            this.opacityTB.Maximum = 100;
            this.opacityTB.Value = 100;
            this.opacityTB.TickFrequency = 10;
            this.opacityTB.SetBounds(4, 18, 100, 45);
            this.opacityTB.Scroll += new System.EventHandler(this.opacityTB_Scroll);
            // opacityUD
            this.opacityUD.Name = "opacityUD";
            this.opacityUD.DecimalPlaces = 2;
            this.opacityUD.Increment = 0.01M;
            this.opacityUD.Maximum = 1;
            this.opacityUD.Value = 1;
            this.opacityUD.SetBounds(106, 22, 50, 20);
            this.opacityUD.ValueChanged += new System.EventHandler(this.opacityUD_ValueChanged);
            // sendBackBtn
            this.sendBackBtn.Name = "sendBackBtn";
            this.sendBackBtn.Text = "Send back";
            this.sendBackBtn.SetBounds(6, 70, 70, 24);
            this.sendBackBtn.Click += new System.EventHandler(this.sendBackBtn_Click);
            // MergeBtn
            this.MergeBtn.Name = "MergeBtn";
            this.MergeBtn.Text = "Merge";
            this.MergeBtn.SetBounds(80, 70, 70, 24);
            this.MergeBtn.Click += new System.EventHandler(this.CompositeBtn_Click);
            // SizeBABtn
            this.SizeBABtn.Name = "SizeBABtn";
            this.SizeBABtn.Text = "Size B to A";
            this.SizeBABtn.SetBounds(6, 100, 90, 24);
            this.SizeBABtn.Click += new System.EventHandler(this.SizeBABtn_Click);
            // LayerHelpBtn
            this.LayerHelpBtn.Name = "LayerHelpBtn";
            this.LayerHelpBtn.Text = "?";
            this.LayerHelpBtn.SetBounds(130, 100, 22, 22);
            this.LayerHelpBtn.Click += new System.EventHandler(this.LayerHelpBtn_Click);
            // ResampleCfgPanel
            this.ResampleCfgPanel.Name = "ResampleCfgPanel";
            this.ResampleCfgPanel.Size = new System.Drawing.Size(160, 190);
            this.ResampleCfgPanel.Visible = false;
            this.ResampleCfgPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.ResampleGBox});
            // ResampleGBox
            this.ResampleGBox.Text = "Resize";
            this.ResampleGBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResampleGBox.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.label9,
                this.NewWidthUD,
                this.label10,
                this.NewHeightUD,
                this.MaintainAspectRationCheckBox,
                this.label11,
                this.InterpolationCombo,
                this.applySizeBtn,
                this.ResizeHelpBtn});
            // label9
            this.label9.Text = "Width";
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(6, 22);
            // NewWidthUD
            this.NewWidthUD.Name = "NewWidthUD";
            this.NewWidthUD.Maximum = 200000;
            this.NewWidthUD.SetBounds(60, 20, 90, 20);
            this.NewWidthUD.ValueChanged += new System.EventHandler(this.NewWidthUD_ValueChanged);
            // label10
            this.label10.Text = "Height";
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(6, 48);
            // NewHeightUD
            this.NewHeightUD.Name = "NewHeightUD";
            this.NewHeightUD.Maximum = 200000;
            this.NewHeightUD.SetBounds(60, 46, 90, 20);
            this.NewHeightUD.ValueChanged += new System.EventHandler(this.NewHeightUD_ValueChanged);
            // MaintainAspectRationCheckBox
            this.MaintainAspectRationCheckBox.Name = "MaintainAspectRationCheckBox";
            this.MaintainAspectRationCheckBox.Text = "Keep aspect ratio";
            this.MaintainAspectRationCheckBox.Checked = true;
            this.MaintainAspectRationCheckBox.SetBounds(6, 72, 150, 20);
            // label11
            this.label11.Text = "Quality";
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(6, 98);
            // InterpolationCombo
            this.InterpolationCombo.Name = "InterpolationCombo";
            this.InterpolationCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.InterpolationCombo.SetBounds(6, 116, 146, 21);
            // applySizeBtn
            this.applySizeBtn.Name = "applySizeBtn";
            this.applySizeBtn.Text = "Apply";
            this.applySizeBtn.SetBounds(6, 146, 75, 24);
            this.applySizeBtn.Click += new System.EventHandler(this.applySizeBtn_Click);
            // ResizeHelpBtn
            this.ResizeHelpBtn.Name = "ResizeHelpBtn";
            this.ResizeHelpBtn.Text = "?";
            this.ResizeHelpBtn.SetBounds(130, 146, 22, 22);
            this.ResizeHelpBtn.Click += new System.EventHandler(this.ResizeHelpBtn_Click);
            // BigBoardPanel
            this.BigBoardPanel.Name = "BigBoardPanel";
            this.BigBoardPanel.Size = new System.Drawing.Size(180, 560);
            this.BigBoardPanel.Visible = false;
            this.BigBoardPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.BigBoardGrpBox,
                this.BigBoardApplyBtn,
                this.BigBoardAbortBtn,
                this.BigBoardCopyBtn,
                this.BigBoardQuitBtn});
            // BigBoardGrpBox
            this.BigBoardGrpBox.Name = "BigBoardGrpBox";
            this.BigBoardGrpBox.Text = "Filter LAB";
            this.BigBoardGrpBox.SetBounds(4, 4, 172, 290);
            this.BigBoardGrpBox.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.BigBoardMedianBtn,
                this.BigBoardMeanBtn,
                this.BigBoardDeinterlaceBtn,
                this.BigBoardGBlurBtn,
                this.BigBoardUnSharpBtn,
                this.BigBoardChineeseBtn,
                this.BigBoardConSmoothBtn,
                this.BigBoardRepairBtn,
                this.BigBoardManualCheck,
                this.label4,
                this.BigBoardFilterSizeTrackBar,
                this.BigBoardFilterSizeUD,
                this.BigBoardUndoSomeBtn,
                this.BigBoardUndoSomeUD,
                this.BigBoardReopenSomeBtn,
                this.BigBoardReopenSomeUD});
            // BigBoardMedianBtn
            this.BigBoardMedianBtn.Name = "BigBoardMedianBtn";
            this.BigBoardMedianBtn.Text = "Median";
            this.BigBoardMedianBtn.SetBounds(4, 18, 80, 24);
            this.BigBoardMedianBtn.Click += new System.EventHandler(this.BigBoardMedianBtn_Click);
            // BigBoardMeanBtn
            this.BigBoardMeanBtn.Name = "BigBoardMeanBtn";
            this.BigBoardMeanBtn.Text = "Mean";
            this.BigBoardMeanBtn.SetBounds(88, 18, 80, 24);
            this.BigBoardMeanBtn.Click += new System.EventHandler(this.BigBoardMeanBtn_Click);
            // BigBoardDeinterlaceBtn
            this.BigBoardDeinterlaceBtn.Name = "BigBoardDeinterlaceBtn";
            this.BigBoardDeinterlaceBtn.Text = "Deinterlace";
            this.BigBoardDeinterlaceBtn.SetBounds(4, 46, 80, 24);
            this.BigBoardDeinterlaceBtn.Click += new System.EventHandler(this.BigBoardDeinterlaceBtn_Click);
            // BigBoardGBlurBtn
            this.BigBoardGBlurBtn.Name = "BigBoardGBlurBtn";
            this.BigBoardGBlurBtn.Text = "Gaussian blur";
            this.BigBoardGBlurBtn.SetBounds(88, 46, 80, 24);
            this.BigBoardGBlurBtn.Click += new System.EventHandler(this.BigBoardGBlurBtn_Click);
            // BigBoardUnSharpBtn
            this.BigBoardUnSharpBtn.Name = "BigBoardUnSharpBtn";
            this.BigBoardUnSharpBtn.Text = "Unsharp";
            this.BigBoardUnSharpBtn.SetBounds(4, 74, 80, 24);
            this.BigBoardUnSharpBtn.Click += new System.EventHandler(this.BigBoardUnSharpBtn_Click);
            // BigBoardChineeseBtn
            this.BigBoardChineeseBtn.Name = "BigBoardChineeseBtn";
            this.BigBoardChineeseBtn.Text = "Chinese box";
            this.BigBoardChineeseBtn.SetBounds(88, 74, 80, 24);
            this.BigBoardChineeseBtn.Click += new System.EventHandler(this.BigBoardChineeseBoxSharpBtn_Click);
            // BigBoardConSmoothBtn
            this.BigBoardConSmoothBtn.Name = "BigBoardConSmoothBtn";
            this.BigBoardConSmoothBtn.Text = "Cons. smooth";
            this.BigBoardConSmoothBtn.SetBounds(4, 102, 80, 24);
            this.BigBoardConSmoothBtn.Click += new System.EventHandler(this.BigBoardConSmoothBtn_Click);
            // BigBoardRepairBtn
            this.BigBoardRepairBtn.Name = "BigBoardRepairBtn";
            this.BigBoardRepairBtn.Text = "Repair";
            this.BigBoardRepairBtn.SetBounds(88, 102, 80, 24);
            this.BigBoardRepairBtn.Click += new System.EventHandler(this.BigBoardRepairBtn_Click);
            // BigBoardManualCheck
            this.BigBoardManualCheck.Name = "BigBoardManualCheck";
            this.BigBoardManualCheck.Text = "Manual size";
            this.BigBoardManualCheck.SetBounds(4, 134, 160, 20);
            this.BigBoardManualCheck.CheckedChanged += new System.EventHandler(this.BigBoardManualCheck_CheckedChanged);
            // label4
            this.label4.Text = "Size / power";
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(4, 158);
            // BigBoardFilterSizeTrackBar
            this.BigBoardFilterSizeTrackBar.Name = "BigBoardFilterSizeTrackBar";
            this.BigBoardFilterSizeTrackBar.Minimum = 1;
            this.BigBoardFilterSizeTrackBar.Maximum = 120;
            this.BigBoardFilterSizeTrackBar.Value = 3;
            this.BigBoardFilterSizeTrackBar.SetBounds(4, 174, 110, 45);
            this.BigBoardFilterSizeTrackBar.Scroll += new System.EventHandler(this.BigBoardTrackBar_Scroll);
            // BigBoardFilterSizeUD
            this.BigBoardFilterSizeUD.Name = "BigBoardFilterSizeUD";
            this.BigBoardFilterSizeUD.Minimum = 1;
            this.BigBoardFilterSizeUD.Maximum = 120;
            this.BigBoardFilterSizeUD.Value = 3;
            this.BigBoardFilterSizeUD.SetBounds(116, 178, 50, 20);
            this.BigBoardFilterSizeUD.ValueChanged += new System.EventHandler(this.BigBoardUD_ValueChanged);
            // BigBoardUndoSomeBtn
            this.BigBoardUndoSomeBtn.Name = "BigBoardUndoSomeBtn";
            this.BigBoardUndoSomeBtn.Text = "Undo some";
            this.BigBoardUndoSomeBtn.SetBounds(4, 226, 100, 24);
            this.BigBoardUndoSomeBtn.Click += new System.EventHandler(this.BigBoardUndoSome_Click);
            // BigBoardUndoSomeUD
            this.BigBoardUndoSomeUD.Name = "BigBoardUndoSomeUD";
            this.BigBoardUndoSomeUD.DecimalPlaces = 2;
            this.BigBoardUndoSomeUD.Increment = 0.05M;
            this.BigBoardUndoSomeUD.Maximum = 1;
            this.BigBoardUndoSomeUD.Value = 0.5M;
            this.BigBoardUndoSomeUD.SetBounds(110, 228, 56, 20);
            // BigBoardReopenSomeBtn
            this.BigBoardReopenSomeBtn.Name = "BigBoardReopenSomeBtn";
            this.BigBoardReopenSomeBtn.Text = "Re-open some";
            this.BigBoardReopenSomeBtn.SetBounds(4, 256, 100, 24);
            this.BigBoardReopenSomeBtn.Click += new System.EventHandler(this.BigBoardReopenSome_Click);
            // BigBoardReopenSomeUD
            this.BigBoardReopenSomeUD.Name = "BigBoardReopenSomeUD";
            this.BigBoardReopenSomeUD.DecimalPlaces = 2;
            this.BigBoardReopenSomeUD.Increment = 0.05M;
            this.BigBoardReopenSomeUD.Maximum = 1;
            this.BigBoardReopenSomeUD.Value = 0.5M;
            this.BigBoardReopenSomeUD.SetBounds(110, 258, 56, 20);
            // BigBoardApplyBtn
            this.BigBoardApplyBtn.Name = "BigBoardApplyBtn";
            this.BigBoardApplyBtn.Text = "Apply";
            this.BigBoardApplyBtn.SetBounds(4, 452, 80, 24);
            this.BigBoardApplyBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.BigBoardApplyBtn.Click += new System.EventHandler(this.BigBoardApplyBtn_Click);
            // BigBoardAbortBtn
            this.BigBoardAbortBtn.Name = "BigBoardAbortBtn";
            this.BigBoardAbortBtn.Text = "Abort";
            this.BigBoardAbortBtn.SetBounds(92, 452, 80, 24);
            this.BigBoardAbortBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.BigBoardAbortBtn.Click += new System.EventHandler(this.BigBoardAbortBtn_Click);
            // BigBoardCopyBtn
            this.BigBoardCopyBtn.Name = "BigBoardCopyBtn";
            this.BigBoardCopyBtn.Text = "Copy";
            this.BigBoardCopyBtn.SetBounds(4, 480, 80, 24);
            this.BigBoardCopyBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.BigBoardCopyBtn.Click += new System.EventHandler(this.BigBoardCopyBtn_Click);
            // BigBoardQuitBtn
            this.BigBoardQuitBtn.Name = "BigBoardQuitBtn";
            this.BigBoardQuitBtn.Text = "Quit";
            this.BigBoardQuitBtn.SetBounds(92, 480, 80, 24);
            this.BigBoardQuitBtn.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            // statusStrip1
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.SS_Directory,
                this.SS_FileName,
                this.SS_ImageSize,
                this.SS_WhenModified,
                this.SS_ImageSzDisk,
                this.SS_RAM,
                this.SS_ImageMods,
                this.SS_LastFilter,
                this.SS_PercentProg,
                this.progressBarMainForm});
            // SS_Directory
            this.SS_Directory.Name = "SS_Directory";
            // SS_FileName
            this.SS_FileName.Name = "SS_FileName";
            // SS_ImageSize
            this.SS_ImageSize.Name = "SS_ImageSize";
            // SS_WhenModified
            this.SS_WhenModified.Name = "SS_WhenModified";
            // SS_ImageSzDisk
            this.SS_ImageSzDisk.Name = "SS_ImageSzDisk";
            // SS_RAM
            this.SS_RAM.Name = "SS_RAM";
            // SS_ImageMods
            this.SS_ImageMods.Name = "SS_ImageMods";
            // SS_LastFilter
            this.SS_LastFilter.Name = "SS_LastFilter";
            // SS_PercentProg
            this.SS_PercentProg.Name = "SS_PercentProg";
            // progressBarMainForm
            this.progressBarMainForm.Name = "progressBarMainForm";
            // Form1
            this.ClientSize = new System.Drawing.Size(980, 740);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.MainMnuStrip,
                this.workAreaPanel,
                this.toolPanel,
                this.SlideShowPanel,
                this.OpacityPanel,
                this.ResampleCfgPanel,
                this.BigBoardPanel,
                this.statusStrip1});
            this.MainMenuStrip = this.MainMnuStrip;
            this.AllowDrop = true;
            this.Name = "Form1";
            this.Text = "Image Window";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.Form1_Layout);
            this.Resize += new System.EventHandler(this.Form1_Resize);
            this.ResizeBegin += new System.EventHandler(this.Form1_ResizeBegin);
            this.ResizeEnd += new System.EventHandler(this.Form1_ResizeEnd);
            this.LocationChanged += new System.EventHandler(this.Form1_LocationChanged);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Form1_DragEnter);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form1_DragDrop);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form1_MouseDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
