using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace PhotoProjectApp
{
    public partial class FileSystemNavigator : Form
    {

        /// <summary>
        /// Builds all controls; layout is suspended until every child is configured.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileSystemNavigator));
            this.BasePanelContainer = new System.Windows.Forms.Panel();
            this.favsPanel = new System.Windows.Forms.Panel();
            multiFuncToolStrip = new ToolStrip();
            multiCopyBtn = new ToolStripButton();
            multiMoveBtn = new ToolStripButton();
            toolStripSeparator10 = new ToolStripSeparator();
            multiRemoveBtn = new ToolStripButton();
            toolStripSeparator11 = new ToolStripSeparator();
            multiFnLvChgViewBtn = new ToolStripButton();
            toolStripLabel2 = new ToolStripLabel();
            toolStripLabel1 = new ToolStripLabel();
            multiLvDropCmbo = new ToolStripComboBox();
            MultiViewToggleBtn = new ToolStripButton();
            multiFuncLv = new ListView();
            MultiNameCh = new ColumnHeader();
            MultiSizeCh = new ColumnHeader();
            MultiFileModified = new ColumnHeader();
            MFnCTextMenu1 = new ContextMenuStrip(this.components);
            selectAllToolStripMenuItem = new ToolStripMenuItem();
            clearAllSelectionsToolStripMenuItem = new ToolStripMenuItem();
            invertSelectionToolStripMenuItem = new ToolStripMenuItem();
            toolStripSeparator15 = new ToolStripSeparator();
            selectionMethodToolStripMenuItem = new ToolStripMenuItem();
            SelectMethodSimpleMFnMnuItem = new ToolStripMenuItem();
            SelectMethodStdMFnMnuItem = new ToolStripMenuItem();
            toolStripSeparator17 = new ToolStripSeparator();
            openSelectedMultiLvItemsMnuItem = new ToolStripMenuItem();
            toolStripSeparator4 = new ToolStripSeparator();
            viewToolStripMenuItem = new ToolStripMenuItem();
            thumbsToolStripMenuItem = new ToolStripMenuItem();
            detailsToolStripMenuItem = new ToolStripMenuItem();
            intentionallyBlankToolStripMenuItem = new ToolStripMenuItem();
            DeleteSelectedMultiFnMenuItem = new ToolStripMenuItem();
            this.dirsPanel = new System.Windows.Forms.Panel();
            this.DirFilesSpliter = new System.Windows.Forms.SplitContainer();
            this.dirsLv = new System.Windows.Forms.ListView();
            this.NameCh = new System.Windows.Forms.ColumnHeader();
            this.ImageCntCh = new System.Windows.Forms.ColumnHeader();
            this.FoldersContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            dirsLvNewFolderMnuItem = new ToolStripMenuItem();
            toolStripSeparator23 = new ToolStripSeparator();
            CutFolderDirsLvCmd = new ToolStripMenuItem();
            CopyFolderDirsLvMnuCmd = new ToolStripMenuItem();
            PasteFilesDirsLvMenuItem = new ToolStripMenuItem();
            toolStripSeparator28 = new ToolStripSeparator();
            folderCTMenuRename = new ToolStripMenuItem();
            toolStripSeparator20 = new ToolStripSeparator();
            DirsCTMenuFolderCopy = new ToolStripMenuItem();
            DirsCTMenuFolderMove = new ToolStripMenuItem();
            toolStripSeparator16 = new ToolStripSeparator();
            ShowSubFolderImages = new ToolStripMenuItem();
            toolStripSeparator18 = new ToolStripSeparator();
            dirsLvMenuBlankItem1 = new ToolStripMenuItem();
            dirsLvCTextMenudeleteFolder = new ToolStripMenuItem();
            toolStripSeparator19 = new ToolStripSeparator();
            dirsLvBlankItem2 = new ToolStripMenuItem();
            dirsLvCTextMenuProperties = new ToolStripMenuItem();
            this.foldersToolStrip = new System.Windows.Forms.ToolStrip();
            this.dirsLvGoBackBtn = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.goUpBtn2 = new System.Windows.Forms.ToolStripButton();
            RefreshViewsDirsLvToolBarBtn = new ToolStripButton();
            toolStripButton9 = new ToolStripButton();
            dirsLvNewFolderBtn = new ToolStripButton();
            this.FListAndPanelCTextMnu = new System.Windows.Forms.ContextMenuStrip(this.components);
            createDirMnuItem = new ToolStripMenuItem();
            toolStripSeparator3 = new ToolStripSeparator();
            selectAllMnuItem = new ToolStripMenuItem();
            clearSelMnuItem = new ToolStripMenuItem();
            InvertSelMnuItem = new ToolStripMenuItem();
            toolStripSeparator2 = new ToolStripSeparator();
            cutMnuItem = new ToolStripMenuItem();
            copyToClipboardMnuItem = new ToolStripMenuItem();
            PasteFilesFilesLvMenuItem = new ToolStripMenuItem();
            toolStripSeparator24 = new ToolStripSeparator();
            ClearClipBoardLvMenuItem = new ToolStripMenuItem();
            toolStripSeparator6 = new ToolStripSeparator();
            copyToMnuItem = new ToolStripMenuItem();
            MoveToDirMnuItem = new ToolStripMenuItem();
            toolStripSeparator7 = new ToolStripSeparator();
            filesCTMenuRename = new ToolStripMenuItem();
            toolStripSeparator1 = new ToolStripSeparator();
            SelectSelectionMnuItem = new ToolStripMenuItem();
            toolStripSeparator12 = new ToolStripSeparator();
            toolStripMenuItem1 = new ToolStripMenuItem();
            simpleSelMethodMnuItem = new ToolStripMenuItem();
            standardSelMethodMnuItem = new ToolStripMenuItem();
            toolStripSeparator13 = new ToolStripSeparator();
            toolStripMenuItem5 = new ToolStripMenuItem();
            deleteMnuItem = new ToolStripMenuItem();
            intentionallyBlankToolStripMenuItem1 = new ToolStripMenuItem();
            this.filesLv = new System.Windows.Forms.ListView();
            FVNameCH = new ColumnHeader();
            FVBytesCH = new ColumnHeader();
            FVModifiedCH = new ColumnHeader();
            FVFTypeCH = new ColumnHeader();
            this.filesToolStrip = new System.Windows.Forms.ToolStrip();
            this.goBackBtn = new System.Windows.Forms.ToolStripButton();
            this.goUpBtn = new System.Windows.Forms.ToolStripButton();
            this.filesToolStripBiggerPicsBtn = new System.Windows.Forms.ToolStripButton();
            this.filesToolStripSmallerPicsBtn = new System.Windows.Forms.ToolStripButton();
            this.chgViewBtn = new System.Windows.Forms.ToolStripButton();
            newFolderBtn = new ToolStripButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.OpenSaveBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.FileNameLb = new System.Windows.Forms.Label();
            this.FileMaskLb = new System.Windows.Forms.Label();
            this.FileNameTBx = new System.Windows.Forms.TextBox();
            this.AddToMultiSelectionsBtn = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.FilterCombo = new System.Windows.Forms.ComboBox();
            this.QuickBtnPanel = new System.Windows.Forms.Panel();
            this.QuickBtnToolStrip = new System.Windows.Forms.ToolStrip();
            this.QuickBtnBarCTMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.iconSizeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LargeQuickFolderBtnIconsMnu = new System.Windows.Forms.ToolStripMenuItem();
            this.SmallQuickFolderBtnIconsMnu = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
            this.QuickButtonBlankItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
            this.removeFolderButtonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MyComputerQuickButton = new System.Windows.Forms.ToolStripButton();
            this.AddNewButton = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.MsgField = new System.Windows.Forms.ToolStripStatusLabel();
            this.OperationReportIndicator = new System.Windows.Forms.ToolStripStatusLabel();
            this.AbortClickLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.CopyingFilesIndicator = new System.Windows.Forms.ToolStripStatusLabel();
            this.MovingFilesIndicator = new System.Windows.Forms.ToolStripStatusLabel();
            this.CopyingFoldlerIndicator = new System.Windows.Forms.ToolStripStatusLabel();
            this.ErrMsgIndicator = new System.Windows.Forms.ToolStripStatusLabel();
            this.ProgressIndicator = new System.Windows.Forms.ToolStripProgressBar();
            this.process1 = new System.Diagnostics.Process();
            this.label1 = new System.Windows.Forms.Label();
            this.extensionCombo = new System.Windows.Forms.ComboBox();
            this.jpgQualityUD = new System.Windows.Forms.NumericUpDown();
            this.jpgQLabel = new System.Windows.Forms.Label();
            this.FSNavMenu = new System.Windows.Forms.MenuStrip();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisplayFullScreenMnuCmd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator27 = new System.Windows.Forms.ToolStripSeparator();
            this.ShowImageCountsMnuCmd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator26 = new System.Windows.Forms.ToolStripSeparator();
            this.ShowHiddenFiles_DirsLvMnuCmd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator25 = new System.Windows.Forms.ToolStripSeparator();
            this.folderMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RunExplorerMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.disableDoubleClickMnuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.openMediaMyPlayerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExitFSNavCmd = new System.Windows.Forms.ToolStripMenuItem();
            this.LookInLabel = new System.Windows.Forms.Label();
            this.FolderNameCTextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyFolderNameToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BasePanelContainer.SuspendLayout();
            this.favsPanel.SuspendLayout();
            multiFuncToolStrip.SuspendLayout();
            MFnCTextMenu1.SuspendLayout();
            this.dirsPanel.SuspendLayout();
            this.DirFilesSpliter.Panel1.SuspendLayout();
            this.DirFilesSpliter.Panel2.SuspendLayout();
            this.DirFilesSpliter.SuspendLayout();
            this.FoldersContextMenu.SuspendLayout();
            this.foldersToolStrip.SuspendLayout();
            this.FListAndPanelCTextMnu.SuspendLayout();
            this.filesToolStrip.SuspendLayout();
            this.QuickBtnPanel.SuspendLayout();
            this.QuickBtnToolStrip.SuspendLayout();
            this.QuickBtnBarCTMenu.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jpgQualityUD)).BeginInit();
            this.FSNavMenu.SuspendLayout();
            this.FolderNameCTextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // BasePanelContainer
            // 
            this.BasePanelContainer.Anchor = AnchorStyles.None;
            this.BasePanelContainer.BackColor = System.Drawing.Color.White;
            this.BasePanelContainer.Controls.Add(this.DirFilesSpliter);
            this.BasePanelContainer.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BasePanelContainer.ForeColor = System.Drawing.SystemColors.ControlText;
            this.BasePanelContainer.Location = new System.Drawing.Point(76, 45);
            this.BasePanelContainer.Margin = new Padding(0);
            this.BasePanelContainer.Name = "BasePanelContainer";
            this.BasePanelContainer.Size = new System.Drawing.Size(882, 620);
            this.BasePanelContainer.TabIndex = 0;
            // 
            // favsPanel
            // 
            this.favsPanel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.favsPanel.BackColor = System.Drawing.SystemColors.Window;
            this.favsPanel.Controls.Add(multiFuncToolStrip);
            this.favsPanel.Controls.Add(multiFuncLv);
            this.favsPanel.Location = new System.Drawing.Point(3, 315);
            this.favsPanel.Margin = new Padding(3, 4, 3, 4);
            this.favsPanel.Name = "favsPanel";
            this.favsPanel.Size = new System.Drawing.Size(378, 293);
            this.favsPanel.TabIndex = 1;
            this.favsPanel.Resize += new System.EventHandler(this.favsPanel_Resize);
            // 
            // multiFuncToolStrip
            // 
            multiFuncToolStrip.BackColor = System.Drawing.Color.FromArgb(240, 239, 242);
            multiFuncToolStrip.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            multiFuncToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            multiFuncToolStrip.Items.AddRange(new ToolStripItem[] {
            multiCopyBtn,
            multiMoveBtn,
            toolStripSeparator10,
            multiRemoveBtn,
            toolStripSeparator11,
            multiFnLvChgViewBtn,
            toolStripLabel2,
            toolStripLabel1,
            multiLvDropCmbo,
            MultiViewToggleBtn});
            multiFuncToolStrip.Location = new System.Drawing.Point(0, 0);
            multiFuncToolStrip.Name = "multiFuncToolStrip";
            multiFuncToolStrip.RenderMode = ToolStripRenderMode.Professional;
            multiFuncToolStrip.Size = new System.Drawing.Size(378, 25);
            multiFuncToolStrip.TabIndex = 0;
            multiFuncToolStrip.Text = "toolStrip2";
            // 
            // multiCopyBtn
            // 
            multiCopyBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            multiCopyBtn.Image = ((System.Drawing.Bitmap)(resources.GetObject("multiCopyBtn.Image")));
            multiCopyBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            multiCopyBtn.Name = "multiCopyBtn";
            multiCopyBtn.Size = new System.Drawing.Size(23, 22);
            multiCopyBtn.Text = "Copy SELECTED files to the currently open folder";
            multiCopyBtn.ToolTipText = "Copy to selected folder";
            multiCopyBtn.Click += new System.EventHandler(this.MultiFuncLvCopyBtn_Click);
            // 
            // multiMoveBtn
            // 
            multiMoveBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            multiMoveBtn.Image = ((System.Drawing.Bitmap)(resources.GetObject("multiMoveBtn.Image")));
            multiMoveBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            multiMoveBtn.Name = "multiMoveBtn";
            multiMoveBtn.Size = new System.Drawing.Size(23, 22);
            multiMoveBtn.Text = "Move SELECTED files to the currently open folder";
            multiMoveBtn.ToolTipText = "Move to selected folder";
            multiMoveBtn.Click += new System.EventHandler(this.multiMoveBtn_Click);
            // 
            // toolStripSeparator10
            // 
            toolStripSeparator10.Name = "toolStripSeparator10";
            toolStripSeparator10.Size = new System.Drawing.Size(6, 25);
            // 
            // multiRemoveBtn
            // 
            multiRemoveBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            multiRemoveBtn.Image = ((System.Drawing.Bitmap)(resources.GetObject("multiRemoveBtn.Image")));
            multiRemoveBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            multiRemoveBtn.Name = "multiRemoveBtn";
            multiRemoveBtn.Size = new System.Drawing.Size(23, 22);
            multiRemoveBtn.Text = "Clear items (does not delete from disk)";
            multiRemoveBtn.ToolTipText = "Remove selected item(s) from the Selection list (but NOT from disk)";
            multiRemoveBtn.Click += new System.EventHandler(this.multiRemoveBtn_Click);
            // 
            // toolStripSeparator11
            // 
            toolStripSeparator11.Name = "toolStripSeparator11";
            toolStripSeparator11.Size = new System.Drawing.Size(6, 25);
            // 
            // multiFnLvChgViewBtn
            // 
            multiFnLvChgViewBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            multiFnLvChgViewBtn.Image = ((System.Drawing.Bitmap)(resources.GetObject("multiFnLvChgViewBtn.Image")));
            multiFnLvChgViewBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            multiFnLvChgViewBtn.Name = "multiFnLvChgViewBtn";
            multiFnLvChgViewBtn.Size = new System.Drawing.Size(23, 22);
            multiFnLvChgViewBtn.Text = "Switch between thumbs and details view";
            multiFnLvChgViewBtn.Click += new System.EventHandler(this.multiFnChgViewBtn_Click);
            // 
            // toolStripLabel2
            // 
            toolStripLabel2.AutoSize = false;
            toolStripLabel2.BackColor = System.Drawing.SystemColors.Control;
            toolStripLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            toolStripLabel2.Name = "toolStripLabel2";
            toolStripLabel2.Size = new System.Drawing.Size(16, 22);
            // 
            // toolStripLabel1
            // 
            toolStripLabel1.BackColor = System.Drawing.Color.Transparent;
            toolStripLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            toolStripLabel1.Name = "toolStripLabel1";
            toolStripLabel1.Size = new System.Drawing.Size(41, 22);
            toolStripLabel1.Text = "Display";
            toolStripLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // multiLvDropCmbo
            // 
            multiLvDropCmbo.AutoSize = false;
            multiLvDropCmbo.DropDownStyle = ComboBoxStyle.DropDownList;
            multiLvDropCmbo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            multiLvDropCmbo.Items.AddRange(new object[] {
            "Selection List",
            "Recent directories"});
            multiLvDropCmbo.Name = "multiLvDropCmbo";
            multiLvDropCmbo.Size = new System.Drawing.Size(140, 21);
            multiLvDropCmbo.ToolTipText = "Choose what to view in this section";
            multiLvDropCmbo.SelectedIndexChanged += new System.EventHandler(this.multiLvDropCmbo_SelectedIndexChanged);
            // 
            // MultiViewToggleBtn
            // 
            MultiViewToggleBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            MultiViewToggleBtn.Image = global::PhotoView.Properties.Resources.arrow_refresh_small;
            MultiViewToggleBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            MultiViewToggleBtn.Name = "MultiViewToggleBtn";
            MultiViewToggleBtn.Size = new System.Drawing.Size(23, 22);
            MultiViewToggleBtn.Text = "Toggle View";
            MultiViewToggleBtn.ToolTipText = "Toggle between selection list and directory history";
            MultiViewToggleBtn.Click += new System.EventHandler(this.MultiViewToggleBtn_Click);
            // 
            // multiFuncLv
            // 
            multiFuncLv.BackColor = System.Drawing.SystemColors.Window;
            multiFuncLv.BorderStyle = BorderStyle.None;
            multiFuncLv.Columns.AddRange(new ColumnHeader[] {
            MultiNameCh,
            MultiSizeCh,
            MultiFileModified});
            multiFuncLv.ContextMenuStrip = MFnCTextMenu1;
            multiFuncLv.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            multiFuncLv.FullRowSelect = true;
            multiFuncLv.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            multiFuncLv.HideSelection = false;
            multiFuncLv.Location = new System.Drawing.Point(0, 26);
            multiFuncLv.Margin = new Padding(3, 4, 3, 4);
            multiFuncLv.Name = "multiFuncLv";
            multiFuncLv.ShowGroups = false;
            multiFuncLv.Size = new System.Drawing.Size(374, 263);
            multiFuncLv.TabIndex = 1;
            multiFuncLv.UseCompatibleStateImageBehavior = false;
            multiFuncLv.View = View.Details;
            multiFuncLv.DoubleClick += new System.EventHandler(this.multiFuncLv_DoubleClick);
            multiFuncLv.Resize += new System.EventHandler(this.multiFuncLv_Resize);
            // 
            // MultiNameCh
            // 
            MultiNameCh.Text = "File name";
            MultiNameCh.Width = 200;
            // 
            // MultiSizeCh
            // 
            MultiSizeCh.Text = "Size";
            // 
            // MultiFileModified
            // 
            MultiFileModified.Text = "Last modified";
            MultiFileModified.Width = 130;
            // 
            // MFnCTextMenu1
            // 
            MFnCTextMenu1.BackColor = SystemColors.GradientActiveCaption;
            MFnCTextMenu1.Items.AddRange(new ToolStripItem[] {
            selectAllToolStripMenuItem,
            clearAllSelectionsToolStripMenuItem,
            invertSelectionToolStripMenuItem,
            toolStripSeparator15,
            selectionMethodToolStripMenuItem,
            toolStripSeparator17,
            openSelectedMultiLvItemsMnuItem,
            toolStripSeparator4,
            viewToolStripMenuItem,
            intentionallyBlankToolStripMenuItem,
            DeleteSelectedMultiFnMenuItem});
            MFnCTextMenu1.Name = "contextMenuStrip1";
            MFnCTextMenu1.Size = new System.Drawing.Size(194, 198);
            // 
            // selectAllToolStripMenuItem
            // 
            selectAllToolStripMenuItem.Image = global::PhotoView.Properties.Resources.accept;
            selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            selectAllToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            selectAllToolStripMenuItem.Text = "Select all items";
            selectAllToolStripMenuItem.Click += new System.EventHandler(this.SelectAllMFnMnu_Click);
            // 
            // clearAllSelectionsToolStripMenuItem
            // 
            clearAllSelectionsToolStripMenuItem.Image = global::PhotoView.Properties.Resources.Remove;
            clearAllSelectionsToolStripMenuItem.Name = "clearAllSelectionsToolStripMenuItem";
            clearAllSelectionsToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            clearAllSelectionsToolStripMenuItem.Text = "Select NONE";
            clearAllSelectionsToolStripMenuItem.Click += new System.EventHandler(this.clearAllSelectionsToolStripMenuItem_Click);
            // 
            // invertSelectionToolStripMenuItem
            // 
            invertSelectionToolStripMenuItem.Name = "invertSelectionToolStripMenuItem";
            invertSelectionToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            invertSelectionToolStripMenuItem.Text = "Invert selection";
            invertSelectionToolStripMenuItem.Click += new System.EventHandler(this.invertSelectionToolStripMenuItem_Click);
            // 
            // toolStripSeparator15
            // 
            toolStripSeparator15.Name = "toolStripSeparator15";
            toolStripSeparator15.Size = new System.Drawing.Size(190, 6);
            // 
            // selectionMethodToolStripMenuItem
            // 
            selectionMethodToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            SelectMethodSimpleMFnMnuItem,
            SelectMethodStdMFnMnuItem});
            selectionMethodToolStripMenuItem.Name = "selectionMethodToolStripMenuItem";
            selectionMethodToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            selectionMethodToolStripMenuItem.Text = "Selection method";
            // 
            // SelectMethodSimpleMFnMnuItem
            // 
            SelectMethodSimpleMFnMnuItem.Checked = true;
            SelectMethodSimpleMFnMnuItem.CheckState = CheckState.Checked;
            SelectMethodSimpleMFnMnuItem.Name = "SelectMethodSimpleMFnMnuItem";
            SelectMethodSimpleMFnMnuItem.Size = new System.Drawing.Size(247, 22);
            SelectMethodSimpleMFnMnuItem.Text = "Simple";
            SelectMethodSimpleMFnMnuItem.Click += new System.EventHandler(this.SelectMethodSimpleMFnMnuItem_Click);
            // 
            // SelectMethodStdMFnMnuItem
            // 
            SelectMethodStdMFnMnuItem.Name = "SelectMethodStdMFnMnuItem";
            SelectMethodStdMFnMnuItem.Size = new System.Drawing.Size(247, 22);
            SelectMethodStdMFnMnuItem.Text = "Standard (Shift + Ctrl extensions)";
            SelectMethodStdMFnMnuItem.Click += new System.EventHandler(this.SelectionMethodStdMFnMnu_Click);
            // 
            // toolStripSeparator17
            // 
            toolStripSeparator17.Name = "toolStripSeparator17";
            toolStripSeparator17.Size = new System.Drawing.Size(190, 6);
            // 
            // openSelectedMultiLvItemsMnuItem
            // 
            openSelectedMultiLvItemsMnuItem.Image = global::PhotoView.Properties.Resources.openFile22;
            openSelectedMultiLvItemsMnuItem.Name = "openSelectedMultiLvItemsMnuItem";
            openSelectedMultiLvItemsMnuItem.Size = new System.Drawing.Size(193, 22);
            openSelectedMultiLvItemsMnuItem.Text = "Open selected item(s)";
            openSelectedMultiLvItemsMnuItem.Click += new System.EventHandler(this.openSelectedMultiLvItemsMnuItem_Click);
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new System.Drawing.Size(190, 6);
            // 
            // viewToolStripMenuItem
            // 
            viewToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            thumbsToolStripMenuItem,
            detailsToolStripMenuItem});
            viewToolStripMenuItem.Image = ((System.Drawing.Bitmap)(resources.GetObject("viewToolStripMenuItem.Image")));
            viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            viewToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            viewToolStripMenuItem.Text = "View";
            // 
            // thumbsToolStripMenuItem
            // 
            thumbsToolStripMenuItem.Name = "thumbsToolStripMenuItem";
            thumbsToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            thumbsToolStripMenuItem.Text = "Thumbs";
            thumbsToolStripMenuItem.Click += new System.EventHandler(this.ShowThumbsMFnMnu_Click);
            // 
            // detailsToolStripMenuItem
            // 
            detailsToolStripMenuItem.Name = "detailsToolStripMenuItem";
            detailsToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            detailsToolStripMenuItem.Text = "Details";
            detailsToolStripMenuItem.Click += new System.EventHandler(this.ShowDetailsMFnMnu_Click);
            // 
            // intentionallyBlankToolStripMenuItem
            // 
            intentionallyBlankToolStripMenuItem.Enabled = false;
            intentionallyBlankToolStripMenuItem.Name = "intentionallyBlankToolStripMenuItem";
            intentionallyBlankToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            intentionallyBlankToolStripMenuItem.Text = "Intentionally blank";
            // 
            // DeleteSelectedMultiFnMenuItem
            // 
            DeleteSelectedMultiFnMenuItem.Image = global::PhotoView.Properties.Resources.cross;
            DeleteSelectedMultiFnMenuItem.Name = "DeleteSelectedMultiFnMenuItem";
            DeleteSelectedMultiFnMenuItem.Size = new System.Drawing.Size(193, 22);
            DeleteSelectedMultiFnMenuItem.Text = "Delete selected item(s)";
            DeleteSelectedMultiFnMenuItem.Click += new System.EventHandler(this.DeleteSelectedMultiFnMenuItem_Click);
            // 
            // dirsPanel
            // 
            this.dirsPanel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.dirsPanel.BackColor = System.Drawing.SystemColors.Window;
            this.dirsPanel.Controls.Add(this.dirsLv);
            this.dirsPanel.Controls.Add(this.foldersToolStrip);
            this.dirsPanel.Location = new System.Drawing.Point(3, -2);
            this.dirsPanel.Margin = new Padding(3, 4, 3, 4);
            this.dirsPanel.Name = "dirsPanel";
            this.dirsPanel.Size = new System.Drawing.Size(378, 313);
            this.dirsPanel.TabIndex = 0;
            // 
            // DirFilesSpliter
            // 
            this.DirFilesSpliter.Anchor = AnchorStyles.None;
            this.DirFilesSpliter.BackColor = System.Drawing.Color.Lavender;
            this.DirFilesSpliter.Location = new System.Drawing.Point(0, 4);
            this.DirFilesSpliter.Margin = new Padding(0);
            this.DirFilesSpliter.Name = "DirFilesSpliter";
            // 
            // DirFilesSpliter.Panel1
            // 
            this.DirFilesSpliter.Panel1.BackColor = System.Drawing.SystemColors.Window;
            this.DirFilesSpliter.Panel1.Controls.Add(this.favsPanel);
            this.DirFilesSpliter.Panel1.Controls.Add(this.dirsPanel);
            this.DirFilesSpliter.Panel1.Resize += new System.EventHandler(this.DirFilesSpliter_Panel1_Resize);
            // 
            // DirFilesSpliter.Panel2
            // 
            this.DirFilesSpliter.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this.DirFilesSpliter.Panel2.ContextMenuStrip = this.FListAndPanelCTextMnu;
            this.DirFilesSpliter.Panel2.Controls.Add(this.filesLv);
            this.DirFilesSpliter.Panel2.Controls.Add(this.filesToolStrip);
            this.DirFilesSpliter.Panel2.Resize += new System.EventHandler(this.DirFilesSpliter_Panel2_Resize);
            this.DirFilesSpliter.Panel2.Margin = new Padding(2);
            this.DirFilesSpliter.Size = new System.Drawing.Size(882, 612);
            this.DirFilesSpliter.SplitterDistance = 380;
            this.DirFilesSpliter.SplitterWidth = 2;
            this.DirFilesSpliter.TabIndex = 0;
            // 
            // dirsLv
            // 
            this.dirsLv.BackColor = System.Drawing.SystemColors.Window;
            this.dirsLv.BorderStyle = BorderStyle.None;
            this.dirsLv.Columns.AddRange(new ColumnHeader[] {
            NameCh,
            ImageCntCh});
            this.dirsLv.ContextMenuStrip = this.FoldersContextMenu;
            this.dirsLv.Dock = DockStyle.Fill;
            this.dirsLv.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dirsLv.FullRowSelect = true;
            this.dirsLv.HideSelection = false;
            this.dirsLv.Location = new System.Drawing.Point(0, 25);
            this.dirsLv.Margin = new Padding(9, 4, 3, 4);
            this.dirsLv.Name = "dirsLv";
            this.dirsLv.Size = new System.Drawing.Size(378, 288);
            this.dirsLv.Sorting = SortOrder.Ascending;
            this.dirsLv.TabIndex = 1;
            this.dirsLv.UseCompatibleStateImageBehavior = false;
            this.dirsLv.View = View.Details;
            this.dirsLv.DoubleClick += new System.EventHandler(this.dirsLv_DoubleClick);
            this.dirsLv.ColumnClick += new ColumnClickEventHandler(this.dirsLv_ColumnClick);
            // 
            // NameCh
            // 
            this.NameCh.Text = "Directory";
            this.NameCh.Width = 424;
            // 
            // ImageCntCh
            // 
            this.ImageCntCh.Text = "Images";
            this.ImageCntCh.TextAlign = HorizontalAlignment.Center;
            // 
            // FoldersContextMenu
            // 
            this.FoldersContextMenu.BackColor = SystemColors.GradientActiveCaption;
            this.FoldersContextMenu.Items.AddRange(new ToolStripItem[] {
            dirsLvNewFolderMnuItem,
            toolStripSeparator23,
            CutFolderDirsLvCmd,
            CopyFolderDirsLvMnuCmd,
            PasteFilesDirsLvMenuItem,
            toolStripSeparator28,
            folderCTMenuRename,
            toolStripSeparator20,
            DirsCTMenuFolderCopy,
            DirsCTMenuFolderMove,
            toolStripSeparator16,
            ShowSubFolderImages,
            toolStripSeparator18,
            dirsLvMenuBlankItem1,
            dirsLvCTextMenudeleteFolder,
            toolStripSeparator19,
            dirsLvBlankItem2,
            dirsLvCTextMenuProperties});
            this.FoldersContextMenu.Name = "FoldersContextMenu";
            this.FoldersContextMenu.Size = new System.Drawing.Size(203, 304);
            // 
            // dirsLvNewFolderMnuItem
            // 
            dirsLvNewFolderMnuItem.Image = ((System.Drawing.Bitmap)(resources.GetObject("dirsLvNewFolderMnuItem.Image")));
            dirsLvNewFolderMnuItem.Name = "dirsLvNewFolderMnuItem";
            dirsLvNewFolderMnuItem.Size = new System.Drawing.Size(202, 22);
            dirsLvNewFolderMnuItem.Text = "Create &new folder...";
            dirsLvNewFolderMnuItem.ToolTipText = "Create a new folder in the currently open folder (and optionally switch to it)";
            dirsLvNewFolderMnuItem.Click += new System.EventHandler(this.CreateDirMnuItem_Click);
            // 
            // toolStripSeparator23
            // 
            toolStripSeparator23.Name = "toolStripSeparator23";
            toolStripSeparator23.Size = new System.Drawing.Size(199, 6);
            // 
            // CutFolderDirsLvCmd
            // 
            CutFolderDirsLvCmd.Image = global::PhotoView.Properties.Resources.cut;
            CutFolderDirsLvCmd.Name = "CutFolderDirsLvCmd";
            CutFolderDirsLvCmd.Size = new System.Drawing.Size(202, 22);
            CutFolderDirsLvCmd.Text = "C&ut";
            CutFolderDirsLvCmd.Click += new System.EventHandler(this.CutFolderDirsLvMnuCmd_Click);
            // 
            // CopyFolderDirsLvMnuCmd
            // 
            CopyFolderDirsLvMnuCmd.Image = global::PhotoView.Properties.Resources.copy;
            CopyFolderDirsLvMnuCmd.Name = "CopyFolderDirsLvMnuCmd";
            CopyFolderDirsLvMnuCmd.Size = new System.Drawing.Size(202, 22);
            CopyFolderDirsLvMnuCmd.Text = "&Copy";
            CopyFolderDirsLvMnuCmd.Click += new System.EventHandler(this.CopyFolderDirsLvMnuCmd_Click);
            // 
            // PasteFilesDirsLvMenuItem
            // 
            PasteFilesDirsLvMenuItem.Image = global::PhotoView.Properties.Resources.page_paste;
            PasteFilesDirsLvMenuItem.Name = "PasteFilesDirsLvMenuItem";
            PasteFilesDirsLvMenuItem.Size = new System.Drawing.Size(202, 22);
            PasteFilesDirsLvMenuItem.Text = "Paste (in current folder)";
            PasteFilesDirsLvMenuItem.Click += new System.EventHandler(this.PasteFILES_OR_FOLDERS_MnuItem_Click);
            // 
            // toolStripSeparator28
            // 
            toolStripSeparator28.Name = "toolStripSeparator28";
            toolStripSeparator28.Size = new System.Drawing.Size(199, 6);
            // 
            // folderCTMenuRename
            // 
            folderCTMenuRename.Name = "folderCTMenuRename";
            folderCTMenuRename.Size = new System.Drawing.Size(202, 22);
            folderCTMenuRename.Text = "&Rename...";
            folderCTMenuRename.ToolTipText = "Rename the SELECTED folder";
            folderCTMenuRename.Click += new System.EventHandler(this.Rename_DIRECTORY_dirsLvMenu_Click);
            // 
            // toolStripSeparator20
            // 
            toolStripSeparator20.Name = "toolStripSeparator20";
            toolStripSeparator20.Size = new System.Drawing.Size(199, 6);
            // 
            // DirsCTMenuFolderCopy
            // 
            DirsCTMenuFolderCopy.Image = ((System.Drawing.Bitmap)(resources.GetObject("DirsCTMenuFolderCopy.Image")));
            DirsCTMenuFolderCopy.Name = "DirsCTMenuFolderCopy";
            DirsCTMenuFolderCopy.Size = new System.Drawing.Size(202, 22);
            DirsCTMenuFolderCopy.Text = "Copy folder to...";
            DirsCTMenuFolderCopy.ToolTipText = "Copy the SELECTED folder to another location";
            DirsCTMenuFolderCopy.Click += new System.EventHandler(this.CopyFolderTO__DirsLvMenu_Click);
            // 
            // DirsCTMenuFolderMove
            // 
            DirsCTMenuFolderMove.Image = ((System.Drawing.Bitmap)(resources.GetObject("DirsCTMenuFolderMove.Image")));
            DirsCTMenuFolderMove.Name = "DirsCTMenuFolderMove";
            DirsCTMenuFolderMove.Size = new System.Drawing.Size(202, 22);
            DirsCTMenuFolderMove.Text = "Move folder to...";
            DirsCTMenuFolderMove.ToolTipText = "Move the SELECTED folder to another location";
            DirsCTMenuFolderMove.Click += new System.EventHandler(this.MoveDirectoryTO__DirsLvMenu_Click);
            // 
            // toolStripSeparator16
            // 
            toolStripSeparator16.Name = "toolStripSeparator16";
            toolStripSeparator16.Size = new System.Drawing.Size(199, 6);
            // 
            // ShowSubFolderImages
            // 
            ShowSubFolderImages.Image = ((System.Drawing.Bitmap)(resources.GetObject("ShowSubFolderImages.Image")));
            ShowSubFolderImages.Name = "ShowSubFolderImages";
            ShowSubFolderImages.Size = new System.Drawing.Size(202, 22);
            ShowSubFolderImages.Text = "Recurse &Into sub-folders";
            ShowSubFolderImages.ToolTipText = "Recurse into the SELECTED folder\'s sub-folders and show all files found (thumbs o" +
                "r list)";
            ShowSubFolderImages.Click += new System.EventHandler(this.ShowSubFolderImages_Click);
            // 
            // toolStripSeparator18
            // 
            toolStripSeparator18.Name = "toolStripSeparator18";
            toolStripSeparator18.Size = new System.Drawing.Size(199, 6);
            // 
            // dirsLvMenuBlankItem1
            // 
            dirsLvMenuBlankItem1.Enabled = false;
            dirsLvMenuBlankItem1.Name = "dirsLvMenuBlankItem1";
            dirsLvMenuBlankItem1.Size = new System.Drawing.Size(202, 22);
            dirsLvMenuBlankItem1.Text = "intentionally blank";
            // 
            // dirsLvCTextMenudeleteFolder
            // 
            dirsLvCTextMenudeleteFolder.Image = ((System.Drawing.Bitmap)(resources.GetObject("dirsLvCTextMenudeleteFolder.Image")));
            dirsLvCTextMenudeleteFolder.Name = "dirsLvCTextMenudeleteFolder";
            dirsLvCTextMenudeleteFolder.Size = new System.Drawing.Size(202, 22);
            dirsLvCTextMenudeleteFolder.Text = "&Delete folder...";
            dirsLvCTextMenudeleteFolder.ToolTipText = "Delete SELECTED folder and all subfold (to recycler)";
            dirsLvCTextMenudeleteFolder.Click += new System.EventHandler(this.DeleteFolder_Click);
            // 
            // toolStripSeparator19
            // 
            toolStripSeparator19.Name = "toolStripSeparator19";
            toolStripSeparator19.Size = new System.Drawing.Size(199, 6);
            // 
            // dirsLvBlankItem2
            // 
            dirsLvBlankItem2.Enabled = false;
            dirsLvBlankItem2.Name = "dirsLvBlankItem2";
            dirsLvBlankItem2.Size = new System.Drawing.Size(202, 22);
            dirsLvBlankItem2.Text = "intentionally blank";
            // 
            // dirsLvCTextMenuProperties
            // 
            dirsLvCTextMenuProperties.Image = ((System.Drawing.Bitmap)(resources.GetObject("dirsLvCTextMenuProperties.Image")));
            dirsLvCTextMenuProperties.Name = "dirsLvCTextMenuProperties";
            dirsLvCTextMenuProperties.Size = new System.Drawing.Size(202, 22);
            dirsLvCTextMenuProperties.Text = "&Properties";
            dirsLvCTextMenuProperties.ToolTipText = "Scan SELECTED folder for subfolders and files, show report";
            dirsLvCTextMenuProperties.Click += new System.EventHandler(this.Properties_dirsLvMenu_Click);
            // 
            // foldersToolStrip
            // 
            this.foldersToolStrip.BackColor = System.Drawing.Color.FromArgb(240, 239, 242);
            this.foldersToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.foldersToolStrip.Items.AddRange(new ToolStripItem[] {
            this.dirsLvGoBackBtn,
            this.toolStripSeparator8,
            this.goUpBtn2,
            RefreshViewsDirsLvToolBarBtn,
            toolStripButton9,
            dirsLvNewFolderBtn});
            this.foldersToolStrip.Location = new System.Drawing.Point(0, 0);
            this.foldersToolStrip.Name = "foldersToolStrip";
            this.foldersToolStrip.RenderMode = ToolStripRenderMode.Professional;
            this.foldersToolStrip.Size = new System.Drawing.Size(378, 25);
            this.foldersToolStrip.TabIndex = 0;
            this.foldersToolStrip.Text = "toolStrip1";
            // 
            // dirsLvGoBackBtn
            // 
            this.dirsLvGoBackBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.dirsLvGoBackBtn.Image = ((System.Drawing.Bitmap)(resources.GetObject("dirsLvGoBackBtn.Image")));
            this.dirsLvGoBackBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.dirsLvGoBackBtn.Name = "dirsLvGoBackBtn";
            this.dirsLvGoBackBtn.Size = new System.Drawing.Size(23, 22);
            this.dirsLvGoBackBtn.Text = "Navigate to last folder";
            this.dirsLvGoBackBtn.ToolTipText = "Navigate to previous folder";
            this.dirsLvGoBackBtn.Click += new System.EventHandler(this.goBackBtn_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(6, 25);
            // 
            // goUpBtn2
            // 
            this.goUpBtn2.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.goUpBtn2.Image = ((System.Drawing.Bitmap)(resources.GetObject("goUpBtn2.Image")));
            this.goUpBtn2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.goUpBtn2.Name = "goUpBtn2";
            this.goUpBtn2.Size = new System.Drawing.Size(23, 22);
            this.goUpBtn2.Text = "toolStripButton2";
            this.goUpBtn2.ToolTipText = "Up a level";
            this.goUpBtn2.Click += new System.EventHandler(this.goUpBtn_Click);
            // 
            // RefreshViewsDirsLvToolBarBtn
            // 
            RefreshViewsDirsLvToolBarBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            RefreshViewsDirsLvToolBarBtn.Image = global::PhotoView.Properties.Resources.arrow_refresh;
            RefreshViewsDirsLvToolBarBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            RefreshViewsDirsLvToolBarBtn.Name = "RefreshViewsDirsLvToolBarBtn";
            RefreshViewsDirsLvToolBarBtn.Size = new System.Drawing.Size(23, 22);
            RefreshViewsDirsLvToolBarBtn.ToolTipText = "\"Refresh all views\"";
            RefreshViewsDirsLvToolBarBtn.Click += new System.EventHandler(this.RefreshViewsDirsLvToolBarBtn_Click);
            // 
            // toolStripButton9
            // 
            toolStripButton9.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton9.Enabled = false;
            toolStripButton9.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton9.Name = "toolStripButton9";
            toolStripButton9.Size = new System.Drawing.Size(23, 22);
            // 
            // dirsLvNewFolderBtn
            // 
            dirsLvNewFolderBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            dirsLvNewFolderBtn.Image = ((System.Drawing.Bitmap)(resources.GetObject("dirsLvNewFolderBtn.Image")));
            dirsLvNewFolderBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            dirsLvNewFolderBtn.Name = "dirsLvNewFolderBtn";
            dirsLvNewFolderBtn.Size = new System.Drawing.Size(23, 22);
            dirsLvNewFolderBtn.Text = "toolStripButton1";
            dirsLvNewFolderBtn.Click += new System.EventHandler(this.CreateDirMnuItem_Click);
            // 
            // FListAndPanelCTextMnu
            // 
            this.FListAndPanelCTextMnu.BackColor = SystemColors.GradientActiveCaption;
            this.FListAndPanelCTextMnu.Items.AddRange(new ToolStripItem[] {
            createDirMnuItem,
            toolStripSeparator3,
            selectAllMnuItem,
            clearSelMnuItem,
            InvertSelMnuItem,
            toolStripSeparator2,
            cutMnuItem,
            copyToClipboardMnuItem,
            PasteFilesFilesLvMenuItem,
            toolStripSeparator24,
            ClearClipBoardLvMenuItem,
            toolStripSeparator6,
            copyToMnuItem,
            MoveToDirMnuItem,
            toolStripSeparator7,
            filesCTMenuRename,
            toolStripSeparator1,
            SelectSelectionMnuItem,
            toolStripSeparator12,
            toolStripMenuItem1,
            toolStripSeparator13,
            toolStripMenuItem5,
            deleteMnuItem,
            intentionallyBlankToolStripMenuItem1});
            this.FListAndPanelCTextMnu.Name = "ThumbGroupCTextMnu";
            this.FListAndPanelCTextMnu.Size = new System.Drawing.Size(244, 404);
            // 
            // createDirMnuItem
            // 
            createDirMnuItem.Image = ((System.Drawing.Bitmap)(resources.GetObject("createDirMnuItem.Image")));
            createDirMnuItem.Name = "createDirMnuItem";
            createDirMnuItem.Size = new System.Drawing.Size(243, 22);
            createDirMnuItem.Text = "Create new folder (here)";
            createDirMnuItem.ToolTipText = "Create a new folder in the currently open folder (and optionally switch to it)";
            createDirMnuItem.Click += new System.EventHandler(this.CreateDirMnuItem_Click);
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new System.Drawing.Size(240, 6);
            // 
            // selectAllMnuItem
            // 
            selectAllMnuItem.Image = global::PhotoView.Properties.Resources.accept;
            selectAllMnuItem.Name = "selectAllMnuItem";
            selectAllMnuItem.Size = new System.Drawing.Size(243, 22);
            selectAllMnuItem.Text = "Select all";
            selectAllMnuItem.ToolTipText = "Select all items (Ctrl+A from Kbd)";
            selectAllMnuItem.Click += new System.EventHandler(this.SelectAllMnuItem_Click);
            // 
            // clearSelMnuItem
            // 
            clearSelMnuItem.Image = global::PhotoView.Properties.Resources.Remove;
            clearSelMnuItem.Name = "clearSelMnuItem";
            clearSelMnuItem.Size = new System.Drawing.Size(243, 22);
            clearSelMnuItem.Text = "Clear all selections...";
            clearSelMnuItem.ToolTipText = "Clear the current selections";
            clearSelMnuItem.Click += new System.EventHandler(this.ClearSelMnuItem_Click);
            // 
            // InvertSelMnuItem
            // 
            InvertSelMnuItem.Name = "InvertSelMnuItem";
            InvertSelMnuItem.Size = new System.Drawing.Size(243, 22);
            InvertSelMnuItem.Text = "Invert selection";
            InvertSelMnuItem.ToolTipText = "switch selected and unselected items";
            InvertSelMnuItem.Click += new System.EventHandler(this.InvertSelMnuItem_Click);
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(240, 6);
            // 
            // cutMnuItem
            // 
            cutMnuItem.Image = ((System.Drawing.Bitmap)(resources.GetObject("cutMnuItem.Image")));
            cutMnuItem.Name = "cutMnuItem";
            cutMnuItem.Size = new System.Drawing.Size(243, 22);
            cutMnuItem.Text = "C&ut";
            cutMnuItem.Click += new System.EventHandler(this.CutToClipboard_filesLvMenu_Click);
            // 
            // copyToClipboardMnuItem
            // 
            copyToClipboardMnuItem.Image = ((System.Drawing.Bitmap)(resources.GetObject("copyToClipboardMnuItem.Image")));
            copyToClipboardMnuItem.Name = "copyToClipboardMnuItem";
            copyToClipboardMnuItem.Size = new System.Drawing.Size(243, 22);
            copyToClipboardMnuItem.Text = "&Copy";
            copyToClipboardMnuItem.ToolTipText = "Copy selected files to clipboard (COPY FILES FROM MULTIPLE FOLDERS OK!)";
            copyToClipboardMnuItem.Click += new System.EventHandler(this.CopyFilesMnuItem_Click);
            // 
            // PasteFilesFilesLvMenuItem
            // 
            PasteFilesFilesLvMenuItem.Image = ((System.Drawing.Bitmap)(resources.GetObject("PasteFilesFilesLvMenuItem.Image")));
            PasteFilesFilesLvMenuItem.Name = "PasteFilesFilesLvMenuItem";
            PasteFilesFilesLvMenuItem.Size = new System.Drawing.Size(243, 22);
            PasteFilesFilesLvMenuItem.Text = "& Paste";
            PasteFilesFilesLvMenuItem.ToolTipText = "Paste (copy files from copy or cut selection to CURRENTLY open folder";
            PasteFilesFilesLvMenuItem.Click += new System.EventHandler(this.PasteFILES_OR_FOLDERS_MnuItem_Click);
            // 
            // toolStripSeparator24
            // 
            toolStripSeparator24.Name = "toolStripSeparator24";
            toolStripSeparator24.Size = new System.Drawing.Size(240, 6);
            // 
            // ClearClipBoardLvMenuItem
            // 
            ClearClipBoardLvMenuItem.Name = "ClearClipBoardLvMenuItem";
            ClearClipBoardLvMenuItem.Size = new System.Drawing.Size(243, 22);
            ClearClipBoardLvMenuItem.Text = "Clear Clip Board";
            ClearClipBoardLvMenuItem.Click += new System.EventHandler(this.ClearClipBoardLvMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            toolStripSeparator6.Name = "toolStripSeparator6";
            toolStripSeparator6.Size = new System.Drawing.Size(240, 6);
            // 
            // copyToMnuItem
            // 
            copyToMnuItem.Image = global::PhotoView.Properties.Resources.copy;
            copyToMnuItem.Name = "copyToMnuItem";
            copyToMnuItem.Size = new System.Drawing.Size(243, 22);
            copyToMnuItem.Text = "Copy selected file(s)  to...";
            copyToMnuItem.ToolTipText = "Copy selected files to another or new folder (brings up folder picker)";
            copyToMnuItem.Click += new System.EventHandler(this.Copy_FILES_TO_MnuItem_Click);
            // 
            // MoveToDirMnuItem
            // 
            MoveToDirMnuItem.Image = global::PhotoView.Properties.Resources.MoveTo;
            MoveToDirMnuItem.Name = "MoveToDirMnuItem";
            MoveToDirMnuItem.Size = new System.Drawing.Size(243, 22);
            MoveToDirMnuItem.Text = "Move selected files(s) to...";
            MoveToDirMnuItem.ToolTipText = "Move selected files to another or new folder (brings up folder picker)";
            MoveToDirMnuItem.Click += new System.EventHandler(this.Move_FILES_TO_MnuItem_Click);
            // 
            // toolStripSeparator7
            // 
            toolStripSeparator7.Name = "toolStripSeparator7";
            toolStripSeparator7.Size = new System.Drawing.Size(240, 6);
            // 
            // filesCTMenuRename
            // 
            filesCTMenuRename.Name = "filesCTMenuRename";
            filesCTMenuRename.Size = new System.Drawing.Size(243, 22);
            filesCTMenuRename.Text = "Rename...";
            filesCTMenuRename.ToolTipText = "Rename the currently selected file";
            filesCTMenuRename.Click += new System.EventHandler(this.Rename_FILE_filesLvMenu_Click);
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(240, 6);
            // 
            // SelectSelectionMnuItem
            // 
            SelectSelectionMnuItem.Image = ((System.Drawing.Bitmap)(resources.GetObject("SelectSelectionMnuItem.Image")));
            SelectSelectionMnuItem.Name = "SelectSelectionMnuItem";
            SelectSelectionMnuItem.Size = new System.Drawing.Size(243, 22);
            SelectSelectionMnuItem.Text = "Add to multi-directory selection";
            SelectSelectionMnuItem.ToolTipText = "Add selections to the selection box (lower left).  Pick and choose items from mul" +
                "tiple directories...";
            SelectSelectionMnuItem.Click += new System.EventHandler(this.SelectSelectionMnuItem_Click);
            // 
            // toolStripSeparator12
            // 
            toolStripSeparator12.Name = "toolStripSeparator12";
            toolStripSeparator12.Size = new System.Drawing.Size(240, 6);
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.DropDownItems.AddRange(new ToolStripItem[] {
            simpleSelMethodMnuItem,
            standardSelMethodMnuItem});
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new System.Drawing.Size(243, 22);
            toolStripMenuItem1.Text = "Selection method";
            // 
            // simpleSelMethodMnuItem
            // 
            simpleSelMethodMnuItem.Name = "simpleSelMethodMnuItem";
            simpleSelMethodMnuItem.Size = new System.Drawing.Size(265, 22);
            simpleSelMethodMnuItem.Text = "Simple (left click selects, unselects)";
            simpleSelMethodMnuItem.ToolTipText = "Hands off keyboard selections, just click to select, unselect items";
            simpleSelMethodMnuItem.Click += new System.EventHandler(this.SimpleSelMethodMnuItem_Click);
            // 
            // standardSelMethodMnuItem
            // 
            standardSelMethodMnuItem.Checked = true;
            standardSelMethodMnuItem.CheckState = CheckState.Checked;
            standardSelMethodMnuItem.Name = "standardSelMethodMnuItem";
            standardSelMethodMnuItem.Size = new System.Drawing.Size(265, 22);
            standardSelMethodMnuItem.Text = "Standard (with Ctrl, Shift extensions)";
            standardSelMethodMnuItem.ToolTipText = "Normal Windows selection style";
            standardSelMethodMnuItem.Click += new System.EventHandler(this.StandardSelMethodMnuItem_Clicked);
            // 
            // toolStripSeparator13
            // 
            toolStripSeparator13.Name = "toolStripSeparator13";
            toolStripSeparator13.Size = new System.Drawing.Size(240, 6);
            // 
            // toolStripMenuItem5
            // 
            toolStripMenuItem5.Enabled = false;
            toolStripMenuItem5.ForeColor = SystemColors.ButtonShadow;
            toolStripMenuItem5.Name = "toolStripMenuItem5";
            toolStripMenuItem5.Size = new System.Drawing.Size(243, 22);
            toolStripMenuItem5.Text = "Intentionally blank";
            // 
            // deleteMnuItem
            // 
            deleteMnuItem.Image = ((System.Drawing.Bitmap)(resources.GetObject("deleteMnuItem.Image")));
            deleteMnuItem.Name = "deleteMnuItem";
            deleteMnuItem.Size = new System.Drawing.Size(243, 22);
            deleteMnuItem.Text = "Delete selected file(s)";
            deleteMnuItem.ToolTipText = "NO CONFIRMATION (deletes to recycler)";
            deleteMnuItem.Click += new System.EventHandler(this.DeleteMnuItem_Click);
            // 
            // intentionallyBlankToolStripMenuItem1
            // 
            intentionallyBlankToolStripMenuItem1.Enabled = false;
            intentionallyBlankToolStripMenuItem1.Name = "intentionallyBlankToolStripMenuItem1";
            intentionallyBlankToolStripMenuItem1.Size = new System.Drawing.Size(243, 22);
            intentionallyBlankToolStripMenuItem1.Text = "Intentionally blank";
            // 
            // filesLv
            // 
            this.filesLv.Activation = ItemActivation.OneClick;
            this.filesLv.AllowColumnReorder = true;
            this.filesLv.BackColor = System.Drawing.SystemColors.Window;
            this.filesLv.BorderStyle = BorderStyle.None;
            this.filesLv.Columns.AddRange(new ColumnHeader[] {
            FVNameCH,
            FVBytesCH,
            FVModifiedCH,
            FVFTypeCH});
            this.filesLv.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.filesLv.FullRowSelect = true;
            this.filesLv.HideSelection = false;
            this.filesLv.Location = new System.Drawing.Point(48, 78);
            this.filesLv.Margin = new Padding(3, 4, 3, 4);
            this.filesLv.Name = "filesLv";
            this.filesLv.ShowGroups = false;
            this.filesLv.Size = new System.Drawing.Size(360, 383);
            this.filesLv.TabIndex = 1;
            this.filesLv.TileSize = new System.Drawing.Size(128, 128);
            this.filesLv.UseCompatibleStateImageBehavior = false;
            this.filesLv.View = View.Details;
            this.filesLv.DoubleClick += new System.EventHandler(this.filesLv_DoubleClick);
            this.filesLv.ColumnClick += new ColumnClickEventHandler(this.filesLv_ColumnClick);
            this.filesLv.Click += new EventHandler(this.filesLv_Click);
            this.filesLv.KeyDown += new KeyEventHandler(this.filesLv_KeyDown);
            // 
            // FVNameCH
            // 
            this.FVNameCH.Text = "File name";
            this.FVNameCH.Width = 300;
            // 
            // FVBytesCH
            // 
            this.FVBytesCH.Text = "Size (k)";
            this.FVBytesCH.TextAlign = HorizontalAlignment.Right;
            this.FVBytesCH.Width = MAXDIRNUMS;
            // 
            // FVModifiedCH
            // 
            this.FVModifiedCH.DisplayIndex = 3;
            this.FVModifiedCH.Text = "Last modified";
            this.FVModifiedCH.Width = 150;
            // 
            // FVFTypeCH
            // 
            this.FVFTypeCH.DisplayIndex = 2;
            this.FVFTypeCH.Text = "File Type";
            this.FVFTypeCH.TextAlign = HorizontalAlignment.Center;
            // 
            // filesToolStrip
            // 
            this.filesToolStrip.BackColor = System.Drawing.Color.FromArgb(240, 239, 242);
            this.filesToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.filesToolStrip.Items.AddRange(new ToolStripItem[] {
            this.goBackBtn,
            this.goUpBtn,
            this.filesToolStripBiggerPicsBtn,
            this.filesToolStripSmallerPicsBtn,
            this.chgViewBtn,
            newFolderBtn});
            this.filesToolStrip.Location = new System.Drawing.Point(0, 0);
            this.filesToolStrip.Name = "filesToolStrip";
            this.filesToolStrip.RenderMode = ToolStripRenderMode.Professional;
            this.filesToolStrip.Size = new System.Drawing.Size(500, 25);
            this.filesToolStrip.TabIndex = 0;
            this.filesToolStrip.Text = "toolStrip3";
            // 
            // goBackBtn
            // 
            this.goBackBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.goBackBtn.Image = ((System.Drawing.Bitmap)(resources.GetObject("goBackBtn.Image")));
            this.goBackBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.goBackBtn.Margin = new Padding(12, 1, 0, 2);
            this.goBackBtn.Name = "goBackBtn";
            this.goBackBtn.Size = new System.Drawing.Size(23, 22);
            this.goBackBtn.Text = "toolStripButton1";
            this.goBackBtn.ToolTipText = "Navigate to previous directory";
            this.goBackBtn.Click += new System.EventHandler(this.goBackBtn_Click);
            // 
            // goUpBtn
            // 
            this.goUpBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.goUpBtn.Image = ((System.Drawing.Bitmap)(resources.GetObject("goUpBtn.Image")));
            this.goUpBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.goUpBtn.Name = "goUpBtn";
            this.goUpBtn.Size = new System.Drawing.Size(23, 22);
            this.goUpBtn.Text = "toolStripButton3";
            this.goUpBtn.ToolTipText = "Up a level";
            this.goUpBtn.Click += new System.EventHandler(this.goUpBtn_Click);
            // 
            // filesToolStripBiggerPicsBtn
            // 
            this.filesToolStripBiggerPicsBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.filesToolStripBiggerPicsBtn.Image = ((System.Drawing.Bitmap)(resources.GetObject("filesToolStripBiggerPicsBtn.Image")));
            this.filesToolStripBiggerPicsBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.filesToolStripBiggerPicsBtn.Margin = new Padding(12, 1, 0, 2);
            this.filesToolStripBiggerPicsBtn.Name = "filesToolStripBiggerPicsBtn";
            this.filesToolStripBiggerPicsBtn.Size = new System.Drawing.Size(23, 22);
            this.filesToolStripBiggerPicsBtn.Text = "Larger thumbs";
            this.filesToolStripBiggerPicsBtn.ToolTipText = "Increase size of thumnails";
            this.filesToolStripBiggerPicsBtn.Click += new System.EventHandler(this.BiggerThumbsBtn_Click);
            // 
            // filesToolStripSmallerPicsBtn
            // 
            this.filesToolStripSmallerPicsBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.filesToolStripSmallerPicsBtn.Image = ((System.Drawing.Bitmap)(resources.GetObject("filesToolStripSmallerPicsBtn.Image")));
            this.filesToolStripSmallerPicsBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.filesToolStripSmallerPicsBtn.Name = "filesToolStripSmallerPicsBtn";
            this.filesToolStripSmallerPicsBtn.Size = new System.Drawing.Size(23, 22);
            this.filesToolStripSmallerPicsBtn.Text = "Smaller thumbs";
            this.filesToolStripSmallerPicsBtn.ToolTipText = "Decrease size of thumnails";
            this.filesToolStripSmallerPicsBtn.Click += new System.EventHandler(this.SmallerThumbsBtn_Click);
            // 
            // chgViewBtn
            // 
            this.chgViewBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.chgViewBtn.Image = ((System.Drawing.Bitmap)(resources.GetObject("chgViewBtn.Image")));
            this.chgViewBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.chgViewBtn.Margin = new Padding(12, 1, 0, 2);
            this.chgViewBtn.Name = "chgViewBtn";
            this.chgViewBtn.Size = new System.Drawing.Size(23, 22);
            this.chgViewBtn.Text = "toolStripButton5";
            this.chgViewBtn.ToolTipText = "View thumbs/detail";
            this.chgViewBtn.Click += new System.EventHandler(this.chgViewBtn_Click);
            // 
            // newFolderBtn
            // 
            newFolderBtn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            newFolderBtn.Image = ((System.Drawing.Bitmap)(resources.GetObject("newFolderBtn.Image")));
            newFolderBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            newFolderBtn.Margin = new Padding(12, 1, 0, 2);
            newFolderBtn.Name = "newFolderBtn";
            newFolderBtn.Size = new System.Drawing.Size(23, 22);
            newFolderBtn.Text = "toolStripButton4";
            newFolderBtn.ToolTipText = "Create new folder here";
            newFolderBtn.Click += new System.EventHandler(this.CreateDirMnuItem_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "FolderWhiteBkGrnd.bmp");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "CDROM.png");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "FolderFile.bmp");
            this.imageList1.Images.SetKeyName(5, "FolderPics.bmp");
            // 
            // OpenSaveBtn
            // 
            this.OpenSaveBtn.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.OpenSaveBtn.BackColor = System.Drawing.SystemColors.Control;
            this.OpenSaveBtn.DialogResult = DialogResult.OK;
            this.OpenSaveBtn.FlatAppearance.BorderSize = 0;
            this.OpenSaveBtn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OpenSaveBtn.Location = new System.Drawing.Point(800, 701);
            this.OpenSaveBtn.Margin = new Padding(3, 4, 3, 4);
            this.OpenSaveBtn.Name = "OpenSaveBtn";
            this.OpenSaveBtn.Size = new System.Drawing.Size(74, 28);
            this.OpenSaveBtn.TabIndex = 12;
            this.OpenSaveBtn.Text = "Open";
            this.OpenSaveBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.OpenSaveBtn.UseVisualStyleBackColor = true;
            this.OpenSaveBtn.Click += new System.EventHandler(this.OpenSaveBtn_Click);
            // 
            // CancelBtn
            // 
            this.CancelBtn.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.CancelBtn.BackColor = System.Drawing.SystemColors.Control;
            this.CancelBtn.DialogResult = DialogResult.Cancel;
            this.CancelBtn.FlatAppearance.BorderSize = 0;
            this.CancelBtn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CancelBtn.Image = global::PhotoView.Properties.Resources.Remove;
            this.CancelBtn.Location = new System.Drawing.Point(885, 701);
            this.CancelBtn.Margin = new Padding(3, 4, 3, 4);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(74, 28);
            this.CancelBtn.TabIndex = 13;
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.CancelBtn.UseVisualStyleBackColor = true;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // FileNameLb
            // 
            this.FileNameLb.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.FileNameLb.AutoSize = true;
            this.FileNameLb.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FileNameLb.Location = new System.Drawing.Point(84, 678);
            this.FileNameLb.Name = "FileNameLb";
            this.FileNameLb.Size = new System.Drawing.Size(56, 13);
            this.FileNameLb.TabIndex = 14;
            this.FileNameLb.Text = "File name:";
            // 
            // FileMaskLb
            // 
            this.FileMaskLb.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.FileMaskLb.AutoSize = true;
            this.FileMaskLb.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FileMaskLb.Location = new System.Drawing.Point(81, 707);
            this.FileMaskLb.Name = "FileMaskLb";
            this.FileMaskLb.Size = new System.Drawing.Size(59, 13);
            this.FileMaskLb.TabIndex = 15;
            this.FileMaskLb.Text = "Show files:";
            // 
            // FileNameTBx
            // 
            this.FileNameTBx.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.FileNameTBx.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FileNameTBx.Location = new System.Drawing.Point(143, 675);
            this.FileNameTBx.Margin = new Padding(3, 4, 3, 4);
            this.FileNameTBx.Name = "FileNameTBx";
            this.FileNameTBx.Size = new System.Drawing.Size(516, 21);
            this.FileNameTBx.TabIndex = 16;
            this.FileNameTBx.Click += new System.EventHandler(this.FileNameTBx_Click);
            // 
            // AddToMultiSelectionsBtn
            // 
            this.AddToMultiSelectionsBtn.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.AddToMultiSelectionsBtn.BackColor = System.Drawing.SystemColors.Control;
            this.AddToMultiSelectionsBtn.FlatAppearance.BorderSize = 0;
            this.AddToMultiSelectionsBtn.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AddToMultiSelectionsBtn.Image = ((System.Drawing.Bitmap)(resources.GetObject("AddToMultiSelectionsBtn.Image")));
            this.AddToMultiSelectionsBtn.Location = new System.Drawing.Point(583, 701);
            this.AddToMultiSelectionsBtn.Margin = new Padding(3, 4, 3, 4);
            this.AddToMultiSelectionsBtn.Name = "AddToMultiSelectionsBtn";
            this.AddToMultiSelectionsBtn.Size = new System.Drawing.Size(117, 28);
            this.AddToMultiSelectionsBtn.TabIndex = 20;
            this.AddToMultiSelectionsBtn.Text = "Add to selections";
            this.AddToMultiSelectionsBtn.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.AddToMultiSelectionsBtn, "Add selected files to the multi folder select list (box on lower left) and contin" +
                "ue browsing in this or other folders...");
            this.AddToMultiSelectionsBtn.UseVisualStyleBackColor = true;
            this.AddToMultiSelectionsBtn.Click += new System.EventHandler(this.fNavSelectBtn_Click);
            // 
            // FilterCombo
            // 
            this.FilterCombo.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.FilterCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.FilterCombo.Enabled = false;
            this.FilterCombo.FlatStyle = FlatStyle.Popup;
            this.FilterCombo.FormattingEnabled = true;
            this.FilterCombo.Items.AddRange(new object[] {
            "All supported image formats: *.jpg; *.bmp; *.png; *.tif; *.ico; *.gif;",
            "*.jpg",
            "*.bmp",
            "*.png",
            "*.tif",
            "*.ico",
            "*.gif",
            "All Files (*.*)"});
            this.FilterCombo.Location = new System.Drawing.Point(143, 703);
            this.FilterCombo.Margin = new Padding(3, 4, 3, 4);
            this.FilterCombo.Name = "FilterCombo";
            this.FilterCombo.Size = new System.Drawing.Size(408, 24);
            this.FilterCombo.TabIndex = 21;
            this.FilterCombo.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // QuickBtnPanel
            // 
            this.QuickBtnPanel.BackColor = System.Drawing.Color.FromArgb(127, 119, MAXDIRNUMS);
            this.QuickBtnPanel.Controls.Add(this.QuickBtnToolStrip);
            this.QuickBtnPanel.Location = new System.Drawing.Point(0, 24);
            this.QuickBtnPanel.Name = "QuickBtnPanel";
            this.QuickBtnPanel.Size = new System.Drawing.Size(77, 699);
            this.QuickBtnPanel.TabIndex = 22;
            // 
            // QuickBtnToolStrip
            // 
            this.QuickBtnToolStrip.AutoSize = false;
            this.QuickBtnToolStrip.BackColor = System.Drawing.Color.Transparent;
            this.QuickBtnToolStrip.ContextMenuStrip = this.QuickBtnBarCTMenu;
            this.QuickBtnToolStrip.Dock = DockStyle.Fill;
            this.QuickBtnToolStrip.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.QuickBtnToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.QuickBtnToolStrip.Items.AddRange(new ToolStripItem[] {
            this.MyComputerQuickButton,
            this.AddNewButton});
            this.QuickBtnToolStrip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.QuickBtnToolStrip.Location = new System.Drawing.Point(0, 0);
            this.QuickBtnToolStrip.Name = "QuickBtnToolStrip";
            this.QuickBtnToolStrip.RenderMode = ToolStripRenderMode.Professional;
            this.QuickBtnToolStrip.Size = new System.Drawing.Size(77, 699);
            this.QuickBtnToolStrip.TabIndex = 0;
            this.QuickBtnToolStrip.Text = "toolStrip3";
            // 
            // QuickBtnBarCTMenu
            // 
            this.QuickBtnBarCTMenu.Items.AddRange(new ToolStripItem[] {
            this.iconSizeToolStripMenuItem,
            this.toolStripSeparator22,
            this.QuickButtonBlankItem,
            this.toolStripSeparator21,
            this.removeFolderButtonToolStripMenuItem});
            this.QuickBtnBarCTMenu.Name = "QuickBtnBarCTMenu";
            this.QuickBtnBarCTMenu.Size = new System.Drawing.Size(193, 82);
            // 
            // iconSizeToolStripMenuItem
            // 
            this.iconSizeToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.LargeQuickFolderBtnIconsMnu,
            this.SmallQuickFolderBtnIconsMnu});
            this.iconSizeToolStripMenuItem.Name = "iconSizeToolStripMenuItem";
            this.iconSizeToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.iconSizeToolStripMenuItem.Text = "Icon Size";
            // 
            // LargeQuickFolderBtnIconsMnu
            // 
            this.LargeQuickFolderBtnIconsMnu.Checked = true;
            this.LargeQuickFolderBtnIconsMnu.CheckState = CheckState.Checked;
            this.LargeQuickFolderBtnIconsMnu.Name = "LargeQuickFolderBtnIconsMnu";
            this.LargeQuickFolderBtnIconsMnu.Size = new System.Drawing.Size(103, 22);
            this.LargeQuickFolderBtnIconsMnu.Text = "Large";
            this.LargeQuickFolderBtnIconsMnu.ToolTipText = "Show large icons for quick forlder buttons";
            this.LargeQuickFolderBtnIconsMnu.Click += new System.EventHandler(this.LargeQuickFolderBtnIcons_Click);
            // 
            // SmallQuickFolderBtnIconsMnu
            // 
            this.SmallQuickFolderBtnIconsMnu.Name = "SmallQuickFolderBtnIconsMnu";
            this.SmallQuickFolderBtnIconsMnu.Size = new System.Drawing.Size(103, 22);
            this.SmallQuickFolderBtnIconsMnu.Text = "Small";
            this.SmallQuickFolderBtnIconsMnu.ToolTipText = "Show small icons for quick folder buttons";
            this.SmallQuickFolderBtnIconsMnu.Click += new System.EventHandler(this.SmallQuickFolderBtnIconsMnu_Click);
            // 
            // toolStripSeparator22
            // 
            this.toolStripSeparator22.Name = "toolStripSeparator22";
            this.toolStripSeparator22.Size = new System.Drawing.Size(189, 6);
            // 
            // QuickButtonBlankItem
            // 
            this.QuickButtonBlankItem.Enabled = false;
            this.QuickButtonBlankItem.Name = "QuickButtonBlankItem";
            this.QuickButtonBlankItem.Size = new System.Drawing.Size(192, 22);
            this.QuickButtonBlankItem.Text = "Intentionally Blank";
            // 
            // toolStripSeparator21
            // 
            this.toolStripSeparator21.Name = "toolStripSeparator21";
            this.toolStripSeparator21.Size = new System.Drawing.Size(189, 6);
            // 
            // removeFolderButtonToolStripMenuItem
            // 
            this.removeFolderButtonToolStripMenuItem.Image = ((System.Drawing.Bitmap)(resources.GetObject("removeFolderButtonToolStripMenuItem.Image")));
            this.removeFolderButtonToolStripMenuItem.Name = "removeFolderButtonToolStripMenuItem";
            this.removeFolderButtonToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.removeFolderButtonToolStripMenuItem.Text = "Remove Folder Button";
            this.removeFolderButtonToolStripMenuItem.ToolTipText = "Remove this quick folder button (does NOT delete folder!)";
            this.removeFolderButtonToolStripMenuItem.Click += new System.EventHandler(this.removeQuickFolderButton_Click);
            // 
            // MyComputerQuickButton
            // 
            this.MyComputerQuickButton.AutoSize = false;
            this.MyComputerQuickButton.BackColor = System.Drawing.Color.Transparent;
            this.MyComputerQuickButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MyComputerQuickButton.ImageScaling = ToolStripItemImageScaling.None;
            this.MyComputerQuickButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MyComputerQuickButton.Margin = new Padding(0);
            this.MyComputerQuickButton.Name = "MyComputerQuickButton";
            this.MyComputerQuickButton.Size = new System.Drawing.Size(76, 76);
            this.MyComputerQuickButton.Text = "My Computer";
            this.MyComputerQuickButton.TextImageRelation = TextImageRelation.ImageAboveText;
            this.MyComputerQuickButton.Click += new System.EventHandler(this.MyComputerBtn_Click);
            // 
            // AddNewButton
            // 
            this.AddNewButton.BackColor = System.Drawing.Color.Transparent;
            this.AddNewButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AddNewButton.Image = ((System.Drawing.Bitmap)(resources.GetObject("AddNewButton.Image")));
            this.AddNewButton.ImageScaling = ToolStripItemImageScaling.None;
            this.AddNewButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AddNewButton.Margin = new Padding(0);
            this.AddNewButton.Name = "AddNewButton";
            this.AddNewButton.Size = new System.Drawing.Size(75, 33);
            this.AddNewButton.Tag = "";
            this.AddNewButton.Text = "Add folder (.)";
            this.AddNewButton.TextImageRelation = TextImageRelation.ImageAboveText;
            this.AddNewButton.ToolTipText = "Add a custom quick button for the currently open folder";
            this.AddNewButton.Click += new System.EventHandler(this.AddNewQuickFolderButton_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.AutoSize = false;
            this.statusStrip1.BackColor = System.Drawing.Color.FromArgb(240, 243, 248);
            this.statusStrip1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
            this.MsgField,
            this.OperationReportIndicator,
            this.AbortClickLabel,
            this.CopyingFilesIndicator,
            this.MovingFilesIndicator,
            this.CopyingFoldlerIndicator,
            this.ErrMsgIndicator,
            this.ProgressIndicator});
            this.statusStrip1.Location = new System.Drawing.Point(0, 729);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(979, 23);
            this.statusStrip1.TabIndex = 23;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // MsgField
            // 
            this.MsgField.BorderSides = ((ToolStripStatusLabelBorderSides)((((ToolStripStatusLabelBorderSides.Left | ToolStripStatusLabelBorderSides.Top)
                        | ToolStripStatusLabelBorderSides.Right)
                        | ToolStripStatusLabelBorderSides.Bottom)));
            this.MsgField.BorderStyle = Border3DStyle.SunkenOuter;
            this.MsgField.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MsgField.Margin = new Padding(35, 3, 0, 2);
            this.MsgField.Name = "MsgField";
            this.MsgField.Size = new System.Drawing.Size(23, 18);
            this.MsgField.Text = "...";
            // 
            // OperationReportIndicator
            // 
            this.OperationReportIndicator.BorderSides = ((ToolStripStatusLabelBorderSides)((((ToolStripStatusLabelBorderSides.Left | ToolStripStatusLabelBorderSides.Top)
                        | ToolStripStatusLabelBorderSides.Right)
                        | ToolStripStatusLabelBorderSides.Bottom)));
            this.OperationReportIndicator.BorderStyle = Border3DStyle.SunkenOuter;
            this.OperationReportIndicator.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OperationReportIndicator.Image = ((System.Drawing.Image)(resources.GetObject("OperationReportIndicator.Image")));
            this.OperationReportIndicator.Margin = new Padding(35, 3, 0, 2);
            this.OperationReportIndicator.Name = "OperationReportIndicator";
            this.OperationReportIndicator.Size = new System.Drawing.Size(20, 18);
            this.OperationReportIndicator.Visible = false;
            // 
            // AbortClickLabel
            // 
            this.AbortClickLabel.BackColor = System.Drawing.Color.FromArgb(240, 243, 248);
            this.AbortClickLabel.BorderSides = ((ToolStripStatusLabelBorderSides)((((ToolStripStatusLabelBorderSides.Left | ToolStripStatusLabelBorderSides.Top)
                        | ToolStripStatusLabelBorderSides.Right)
                        | ToolStripStatusLabelBorderSides.Bottom)));
            this.AbortClickLabel.BorderStyle = Border3DStyle.SunkenOuter;
            this.AbortClickLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AbortClickLabel.ForeColor = System.Drawing.SystemColors.Highlight;
            this.AbortClickLabel.Name = "AbortClickLabel";
            this.AbortClickLabel.Size = new System.Drawing.Size(86, 18);
            this.AbortClickLabel.Text = "click to Abort";
            this.AbortClickLabel.Visible = false;
            this.AbortClickLabel.Click += new System.EventHandler(this.fileOpAbortLabel_Click);
            // 
            // CopyingFilesIndicator
            // 
            this.CopyingFilesIndicator.BorderSides = ((ToolStripStatusLabelBorderSides)((((ToolStripStatusLabelBorderSides.Left | ToolStripStatusLabelBorderSides.Top)
                        | ToolStripStatusLabelBorderSides.Right)
                        | ToolStripStatusLabelBorderSides.Bottom)));
            this.CopyingFilesIndicator.BorderStyle = Border3DStyle.SunkenOuter;
            this.CopyingFilesIndicator.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CopyingFilesIndicator.Image = ((System.Drawing.Image)(resources.GetObject("CopyingFilesIndicator.Image")));
            this.CopyingFilesIndicator.Margin = new Padding(35, 3, 0, 2);
            this.CopyingFilesIndicator.Name = "CopyingFilesIndicator";
            this.CopyingFilesIndicator.Size = new System.Drawing.Size(MAXDIRNUMS, 18);
            this.CopyingFilesIndicator.Text = "Copying files...";
            this.CopyingFilesIndicator.Visible = false;
            // 
            // MovingFilesIndicator
            // 
            this.MovingFilesIndicator.BorderSides = ((ToolStripStatusLabelBorderSides)((((ToolStripStatusLabelBorderSides.Left | ToolStripStatusLabelBorderSides.Top)
                        | ToolStripStatusLabelBorderSides.Right)
                        | ToolStripStatusLabelBorderSides.Bottom)));
            this.MovingFilesIndicator.BorderStyle = Border3DStyle.SunkenOuter;
            this.MovingFilesIndicator.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MovingFilesIndicator.Image = ((System.Drawing.Image)(resources.GetObject("MovingFilesIndicator.Image")));
            this.MovingFilesIndicator.Margin = new Padding(35, 3, 0, 2);
            this.MovingFilesIndicator.Name = "MovingFilesIndicator";
            this.MovingFilesIndicator.Size = new System.Drawing.Size(95, 18);
            this.MovingFilesIndicator.Text = "Moving files...";
            this.MovingFilesIndicator.Visible = false;
            // 
            // CopyingFoldlerIndicator
            // 
            this.CopyingFoldlerIndicator.BorderStyle = Border3DStyle.SunkenOuter;
            this.CopyingFoldlerIndicator.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CopyingFoldlerIndicator.Image = ((System.Drawing.Image)(resources.GetObject("CopyingFoldlerIndicator.Image")));
            this.CopyingFoldlerIndicator.Name = "CopyingFoldlerIndicator";
            this.CopyingFoldlerIndicator.Size = new System.Drawing.Size(31, 18);
            this.CopyingFoldlerIndicator.Text = "--";
            this.CopyingFoldlerIndicator.Visible = false;
            // 
            // ErrMsgIndicator
            // 
            this.ErrMsgIndicator.BackColor = System.Drawing.Color.Transparent;
            this.ErrMsgIndicator.ForeColor = System.Drawing.Color.Maroon;
            this.ErrMsgIndicator.Name = "ErrMsgIndicator";
            this.ErrMsgIndicator.Size = new System.Drawing.Size(738, 18);
            this.ErrMsgIndicator.Spring = true;
            // 
            // ProgressIndicator
            // 
            this.ProgressIndicator.AutoSize = false;
            this.ProgressIndicator.Name = "ProgressIndicator";
            this.ProgressIndicator.Size = new System.Drawing.Size(166, 17);
            this.ProgressIndicator.Style = ProgressBarStyle.Continuous;
            // 
            // process1
            // 
            this.process1.StartInfo.Domain = "";
            this.process1.StartInfo.LoadUserProfile = false;
            this.process1.StartInfo.Password = null;
            this.process1.StartInfo.StandardErrorEncoding = null;
            this.process1.StartInfo.StandardOutputEncoding = null;
            this.process1.StartInfo.UserName = "";
            this.process1.SynchronizingObject = this;
            // 
            // label1
            // 
            this.label1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.label1.Font = new System.Drawing.Font("Trebuchet MS", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(665, 675);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(25, 21);
            this.label1.TabIndex = 25;
            this.label1.Text = ".";
            // 
            // extensionCombo
            // 
            this.extensionCombo.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.extensionCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.extensionCombo.FlatStyle = FlatStyle.Popup;
            this.extensionCombo.FormattingEnabled = true;
            this.extensionCombo.Items.AddRange(new object[] {
            "jpg",
            "png",
            "tif",
            "bmp"});
            this.extensionCombo.Location = new System.Drawing.Point(696, 672);
            this.extensionCombo.Name = "extensionCombo";
            this.extensionCombo.Size = new System.Drawing.Size(71, 24);
            this.extensionCombo.TabIndex = 26;
            this.extensionCombo.SelectedIndexChanged += new System.EventHandler(this.extensionCombo_SelectedIndexChanged);
            // 
            // jpgQualityUD
            // 
            this.jpgQualityUD.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.jpgQualityUD.Enabled = false;
            this.jpgQualityUD.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.jpgQualityUD.Location = new System.Drawing.Point(885, 675);
            this.jpgQualityUD.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.jpgQualityUD.Name = "jpgQualityUD";
            this.jpgQualityUD.Size = new System.Drawing.Size(74, 21);
            this.jpgQualityUD.TabIndex = 27;
            this.jpgQualityUD.TextAlign = HorizontalAlignment.Center;
            this.jpgQualityUD.Value = new decimal(new int[] {
            95,
            0,
            0,
            0});
            this.jpgQualityUD.ValueChanged += new System.EventHandler(this.jpgQualityUD_ValueChanged);
            // 
            // jpgQLabel
            // 
            this.jpgQLabel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.jpgQLabel.AutoSize = true;
            this.jpgQLabel.Enabled = false;
            this.jpgQLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.jpgQLabel.Location = new System.Drawing.Point(813, 677);
            this.jpgQLabel.Name = "jpgQLabel";
            this.jpgQLabel.Size = new System.Drawing.Size(65, 13);
            this.jpgQLabel.TabIndex = 28;
            this.jpgQLabel.Text = "Jpg Quality:";
            // 
            // FSNavMenu
            // 
            this.FSNavMenu.BackColor = System.Drawing.Color.FromArgb(251, 249, 251);
            this.FSNavMenu.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FSNavMenu.Items.AddRange(new ToolStripItem[] {
            this.optionsToolStripMenuItem});
            this.FSNavMenu.Location = new System.Drawing.Point(0, 0);
            this.FSNavMenu.Name = "FSNavMenu";
            this.FSNavMenu.Size = new System.Drawing.Size(979, 24);
            this.FSNavMenu.TabIndex = 29;
            this.FSNavMenu.Text = "menuStrip1";
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.BackColor = System.Drawing.Color.Transparent;
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.DisplayFullScreenMnuCmd,
            this.toolStripSeparator27,
            this.ShowImageCountsMnuCmd,
            this.toolStripSeparator26,
            this.ShowHiddenFiles_DirsLvMnuCmd,
            this.toolStripSeparator25,
            this.folderMapToolStripMenuItem,
            this.RunExplorerMnuItem,
            this.toolStripSeparator5,
            this.disableDoubleClickMnuItem,
            this.toolStripSeparator14,
            this.openMediaMyPlayerMenuItem,
            this.ExitFSNavCmd});
            this.optionsToolStripMenuItem.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(55, 20);
            this.optionsToolStripMenuItem.Text = "&Options";
            // 
            // DisplayFullScreenMnuCmd
            // 
            this.DisplayFullScreenMnuCmd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DisplayFullScreenMnuCmd.Name = "DisplayFullScreenMnuCmd";
            this.DisplayFullScreenMnuCmd.Size = new System.Drawing.Size(251, 22);
            this.DisplayFullScreenMnuCmd.Text = "&Full screen";
            this.DisplayFullScreenMnuCmd.Click += new System.EventHandler(this.DisplayFullScreenMnuCmd_Click);
            // 
            // toolStripSeparator27
            // 
            this.toolStripSeparator27.Name = "toolStripSeparator27";
            this.toolStripSeparator27.Size = new System.Drawing.Size(248, 6);
            // 
            // ShowImageCountsMnuCmd
            // 
            this.ShowImageCountsMnuCmd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ShowImageCountsMnuCmd.Name = "ShowImageCountsMnuCmd";
            this.ShowImageCountsMnuCmd.Size = new System.Drawing.Size(251, 22);
            this.ShowImageCountsMnuCmd.Text = "Show image file counts in sub-folders";
            this.ShowImageCountsMnuCmd.Click += new System.EventHandler(this.ShowImageCountsCmd_Click);
            // 
            // toolStripSeparator26
            // 
            this.toolStripSeparator26.Name = "toolStripSeparator26";
            this.toolStripSeparator26.Size = new System.Drawing.Size(248, 6);
            // 
            // ShowHiddenFiles_DirsLvMnuCmd
            // 
            this.ShowHiddenFiles_DirsLvMnuCmd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ShowHiddenFiles_DirsLvMnuCmd.Name = "ShowHiddenFiles_DirsLvMnuCmd";
            this.ShowHiddenFiles_DirsLvMnuCmd.Size = new System.Drawing.Size(251, 22);
            this.ShowHiddenFiles_DirsLvMnuCmd.Text = "Show hidden and system files";
            this.ShowHiddenFiles_DirsLvMnuCmd.Click += new System.EventHandler(this.ShowHiddenFiles_DirsLvMnuCmd_Click);
            // 
            // toolStripSeparator25
            // 
            this.toolStripSeparator25.Name = "toolStripSeparator25";
            this.toolStripSeparator25.Size = new System.Drawing.Size(248, 6);
            // 
            // folderMapToolStripMenuItem
            // 
            this.folderMapToolStripMenuItem.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.folderMapToolStripMenuItem.Name = "folderMapToolStripMenuItem";
            this.folderMapToolStripMenuItem.Size = new System.Drawing.Size(251, 22);
            this.folderMapToolStripMenuItem.Text = "Folder map (show subfolders)...";
            this.folderMapToolStripMenuItem.Click += new System.EventHandler(this.folderMapToolStripMenuItem_Click);
            // 
            // RunExplorerMnuItem
            // 
            this.RunExplorerMnuItem.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RunExplorerMnuItem.Name = "RunExplorerMnuItem";
            this.RunExplorerMnuItem.Size = new System.Drawing.Size(251, 22);
            this.RunExplorerMnuItem.Text = "Run MS Explorer";
            this.RunExplorerMnuItem.Click += new System.EventHandler(this.RunExplorerMnuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(248, 6);
            // 
            // disableDoubleClickMnuItem
            // 
            this.disableDoubleClickMnuItem.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.disableDoubleClickMnuItem.Name = "disableDoubleClickMnuItem";
            this.disableDoubleClickMnuItem.Size = new System.Drawing.Size(251, 22);
            this.disableDoubleClickMnuItem.Text = "Disable double-click to open files";
            this.disableDoubleClickMnuItem.Click += new System.EventHandler(this.disableDoubleClickMnuItem_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(248, 6);
            // 
            // openMediaMyPlayerMenuItem
            // 
            this.openMediaMyPlayerMenuItem.Name = "openMediaMyPlayerMenuItem";
            this.openMediaMyPlayerMenuItem.Size = new System.Drawing.Size(251, 22);
            this.openMediaMyPlayerMenuItem.Text = "Open clips and movies with IWplayer";
            this.openMediaMyPlayerMenuItem.Click += new System.EventHandler(this.openMediaMyPlayerMenu_Click);
            // 
            // ExitFSNavCmd
            // 
            this.ExitFSNavCmd.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ExitFSNavCmd.Name = "ExitFSNavCmd";
            this.ExitFSNavCmd.Size = new System.Drawing.Size(251, 22);
            this.ExitFSNavCmd.Text = "&Exit";
            this.ExitFSNavCmd.Click += new System.EventHandler(this.CloseFSNavCmd_Click);
            // 
            // LookInLabel
            // 
            this.LookInLabel.ContextMenuStrip = FolderNameCTextMenu;
            this.LookInLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LookInLabel.Location = new System.Drawing.Point(77, 24);
            this.LookInLabel.Name = "LookInLabel";
            this.LookInLabel.Size = new System.Drawing.Size(882, 16);
            this.LookInLabel.TabIndex = 30;
            this.LookInLabel.Text = "label2";
            this.LookInLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FolderNameCTextMenu
            // 
            this.FolderNameCTextMenu.Items.AddRange(new ToolStripItem[] {
            this.copyFolderNameToClipboardToolStripMenuItem});
            this.FolderNameCTextMenu.Name = "FolderNameCTextMenu";
            this.FolderNameCTextMenu.Size = new System.Drawing.Size(237, 26);
            // 
            // copyFolderNameToClipboardToolStripMenuItem
            // 
            this.copyFolderNameToClipboardToolStripMenuItem.Name = "copyFolderNameToClipboardToolStripMenuItem";
            this.copyFolderNameToClipboardToolStripMenuItem.Size = new System.Drawing.Size(236, 22);
            this.copyFolderNameToClipboardToolStripMenuItem.Text = "Copy folder name to clipboard";
            this.copyFolderNameToClipboardToolStripMenuItem.Click += new System.EventHandler(this.copyFolderNameToClipboardToolStripMenuItem_Click);
            // 
            // FileSystemNavigator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(979, 752);
            this.Controls.Add(this.jpgQualityUD);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.FSNavMenu);
            this.Controls.Add(this.QuickBtnPanel);
            this.Controls.Add(this.jpgQLabel);
            this.Controls.Add(this.extensionCombo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.FilterCombo);
            this.Controls.Add(this.FileNameTBx);
            this.Controls.Add(this.FileMaskLb);
            this.Controls.Add(this.LookInLabel);
            this.Controls.Add(this.AddToMultiSelectionsBtn);
            this.Controls.Add(this.FileNameLb);
            this.Controls.Add(this.BasePanelContainer);
            this.Controls.Add(this.OpenSaveBtn);
            this.Controls.Add(this.CancelBtn);
            this.Font = new System.Drawing.Font("Trebuchet MS", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "FileSystemNavigator";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "File System Navigator";
            this.ResizeBegin += new System.EventHandler(this.FileSystemNavigator_ResizeBegin);
            this.Resize += new System.EventHandler(this.Form1_Resize);
            this.Shown += new System.EventHandler(this.FileSystemNavigator_Shown);
            this.FormClosing += new FormClosingEventHandler(this.FileSystemNavigator_FormClosing);
            this.ResizeEnd += new System.EventHandler(this.FileSystemNavigator_ResizeEnd);
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.jpgQualityUD)).EndInit();
            this.BasePanelContainer.ResumeLayout(false);
            this.favsPanel.ResumeLayout(false);
            this.favsPanel.PerformLayout();
            multiFuncToolStrip.ResumeLayout(false);
            multiFuncToolStrip.PerformLayout();
            MFnCTextMenu1.ResumeLayout(false);
            this.dirsPanel.ResumeLayout(false);
            this.dirsPanel.PerformLayout();
            this.DirFilesSpliter.Panel1.ResumeLayout(false);
            this.DirFilesSpliter.Panel2.ResumeLayout(false);
            this.DirFilesSpliter.Panel2.PerformLayout();
            this.DirFilesSpliter.ResumeLayout(false);
            this.FoldersContextMenu.ResumeLayout(false);
            this.foldersToolStrip.ResumeLayout(false);
            this.foldersToolStrip.PerformLayout();
            this.FListAndPanelCTextMnu.ResumeLayout(false);
            this.filesToolStrip.ResumeLayout(false);
            this.filesToolStrip.PerformLayout();
            this.QuickBtnPanel.ResumeLayout(false);
            this.QuickBtnToolStrip.ResumeLayout(false);
            this.QuickBtnToolStrip.PerformLayout();
            this.QuickBtnBarCTMenu.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.FSNavMenu.ResumeLayout(false);
            this.FSNavMenu.PerformLayout();
            this.FolderNameCTextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
