/*
 * Handlers for the main photo form's controls: each reads the active image window from
 * ActiveImageWindow(), or the window stored in a tab page's ImageTabPageInfo tag, and either
 * forwards to a shared command method or changes that window directly. Paired controls (zoom
 * trackbar and up-down, opacity trackbar and up-down, filter-size trackbar and up-down) are kept
 * in step by each handler writing the other control only when the values differ, so the two
 * handlers settle instead of looping. Tab-closing commands close the images inside a tab and count
 * on a page leaving gTabControl once its last image is closed. Choices the user makes are stored
 * in gUserPrefsStatic, and several handlers then save them at once through
 * gAppPrefManStatic.WritePreferenceData. Image-recall settings are held in form-wide flags and
 * pushed into every image window by ResetImageRecallInOpenTabs after each change.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Drawing;
using System.Timers;
using System.IO;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using Microsoft.Win32;
using ImgWindow;
using MyLibrary;

using VBExtensions;

namespace PhotoProjectApp
{
    public partial class Form1 : System.Windows.Forms.Form
    {

        #region heads up toolbar event handlers
        /// <summary>
        /// The heads-up toolbar handlers only forward to the same command methods the menus use, so
        /// any change to a command's behaviour reaches both.
        /// </summary>
        private void HeadsUpToolBar_PrevBtnClicked()
        {
            NavigateCmd(DirectoryNavigationDir.backward);
        }
        private void HeadsUpToolBar_ZoomInBtnClicked()
        {
            ZoomInCmd();
        }
        private void HeadsUpToolBar_ZoomOutBtnClicked()
        {
            ZoomOutCmd();
        }
        private void HeadsUpToolBar_DeleteBtnClicked()
        {
            // deleteBtn_Click reads neither sender nor e, so passing null and an empty EventArgs
            // runs exactly the checks a real button click would.
            deleteBtn_Click(null, new EventArgs());

        }
        private void HeadsUpToolBar_ToggleStatBarClicked()
        {
            ToggleStatusBarOnOffCmd();
        }
        private void HeadsUpToolBar_OpenFileClicked()
        {
            OnOpenFilesCmd();
        }
        private void HeadsUpToolBar_ToWidthClicked()
        {
            ToWidthCmd();
        }

        private void HeadsUpToolBar_ToHeightClicked()
        {
            ToHeightCmd();
        }

        private void HeadsUpToolBar_OneToOneClicked()
        {
            OneToOneCmd();
        }

        private void HeadsUpToolBar_BestFitClicked()
        {
            BestFitCmd();
        }

        private void HeadsUpToolBar_ToggleScrollBarsClicked()
        {
            ToggleScrollsCmd();
        }

        private void HeadsUpToolBar_HudLocationChanged(System.Drawing.Point location)
        {
        }

        #endregion

        /// <summary>
        /// Moving the main form moves the heads-up toolbar back to its start position, so the
        /// toolbar follows the window rather than staying at fixed screen coordinates.
        /// </summary>
        private void Form1_LocationChanged(System.Object sender, System.EventArgs e)
        {
            HUDToStartPos();
        }

        /// <summary>
        /// Keeps a floating tool window inside the screen rectangle of gWorkSpace with a PAD-pixel
        /// border. Horizontally the left bound is form X plus frame border plus workspace X; a
        /// window past the right bound is pulled left, and one past the left bound is pushed right.
        /// Example: form X 100, border 4, workspace X 0 and width 800 give hPos 104 and hEnd 900; a
        /// 200-wide window at X 750 exceeds 900 - 204 = 696, so it moves to 696. The vertical check
        /// works the same way from the caption and padding offsets.
        /// </summary>
        private void ContainFloatingToolWindow(System.Windows.Forms.Control wnd)
        {
            // Null, hidden, or nearly workspace-sized windows are left exactly where they are.
            if(null == wnd)
                return;
            if(false == wnd.Visible)
                return;
            if(wnd.Height > (gWorkSpace.Height - TEMPORARY_PERIOD))
                return;
            if(wnd.Width > (gWorkSpace.Width - TEMPORARY_PERIOD))
                return;
            int PAD = 4;
            int hPos, hEnd, temp1, vPos, vEnd;
            hPos = this.Location.X + SystemInformation.FrameBorderSize.Width + gWorkSpace.Location.X;
            hEnd = hPos + (gWorkSpace.Width - SystemInformation.FrameBorderSize.Width);
            // Clamping only happens when the window plus padding fits across the workspace,
            // because otherwise the left and right bounds could not both hold.
            if(gWorkSpace.Width > wnd.Width + PAD)
            {
                if(wnd.Location.X > (hEnd - (wnd.Width + PAD)))
                    wnd.Location = new Point((hEnd - (wnd.Width + PAD)), wnd.Location.Y);
                else if(wnd.Location.X < (hPos + PAD))
                    wnd.Location = new Point(hPos + PAD + gWorkSpace.Margin.Left, wnd.Location.Y);
            }

            // The vertical origin adds the caption height, the workspace's Y offset and its full
            // vertical padding to the form's top edge; this offset is reused as temp1 when a new Y
            // is set.
            temp1 = (this.Location.Y + SystemInformation.CaptionHeight) + gWorkSpace.Location.Y + gWorkSpace.Padding.Size.Height;
            vPos = temp1;
            vEnd = vPos + gWorkSpace.Height;
            if(gWorkSpace.Height > (wnd.Height + PAD))
            {
                // The bottom test includes PAD below the window and the top test subtracts PAD
                // above it, so a window that is moved always keeps a PAD gap from the edge it
                // touched.
                if((wnd.Location.Y + wnd.Height + PAD) > vEnd)
                    wnd.Location = new Point(wnd.Location.X, temp1 + (gWorkSpace.Height - (wnd.Height + PAD)));
                else if((wnd.Location.Y - PAD) < vPos)
                    wnd.Location = new Point(wnd.Location.X, temp1 + PAD);
            }
        }

        /// <summary>
        /// Places the toolbar in screen coordinates at 95% of the form's width and 8% of its height
        /// from the form's top-left corner. Example: a form at (100, 50) sized 1000 x 600 puts the
        /// toolbar at (1050, 98). Nothing happens if the toolbar does not exist or is hidden.
        /// </summary>
        private void HUDToStartPos()
        {
            if(this.HeadsUpToolBar != null && this.HeadsUpToolBar.Visible)
            {
                int llX, ulY;
                llX = this.Location.X;
                ulY = this.Location.Y;
                int deltaX = (int)((float)this.Width * .95f);
                int deltaY = (int)((float)this.Height * .08f);
                System.Drawing.Point hudStartPt = new Point(llX + deltaX, ulY + deltaY);
                this.HeadsUpToolBar.Location = hudStartPt;
            }
        }
        private void toggleFullScrCtrl_Clicked(System.Object sender, System.EventArgs e)
        {
            ToggleFullScrCmd();
        }
        private void toggleTabsCtrl_Clicked(System.Object sender, System.EventArgs e)
        {
            ToggleTabsVisibleCmd();
        }

        private void FloatImage_Click(System.Object sender, System.EventArgs e)
        {
            OnFloatImageCmd();
        }

        private void CornerImage_Click(System.Object sender, System.EventArgs e)
        {
            OnCornerImageCmd();
        }

        private void centerImage_Click(System.Object sender, System.EventArgs e)
        {
            OnCenterImageCmd();
        }

        private void setAsCanvas_Click(System.Object sender, System.EventArgs e)
        {
            OnSetAsCanvasCmd();
        }

        /// <summary>
        /// Switches the active window to the fixed (cornered) view, makes that its default, and
        /// clears floatNewImages. The preference file is rewritten at once, so the choice also
        /// applies to images opened later.
        /// </summary>
        public void OnCornerImageCmd()
        {
            imgWnd imgWindow = ActiveImageWindow();
            if(null == imgWindow) return;
            imgWindow.AddMode(imgWnd.ViewMode.Fixed);
            imgWindow.DefaultViewMode = imgWnd.ViewMode.Fixed;

            gUserPrefsStatic.floatNewImages = false;
            gAppPrefManStatic.WritePreferenceData();  //rewrite the preference data to include the float/corner
            //flag as the user specified it
        }

        /// <summary>
        /// The floating counterpart of OnCornerImageCmd: it adds the Floating mode, makes it the
        /// default, and saves floatNewImages as true.
        /// </summary>
        public void OnFloatImageCmd()
        {
            imgWnd imgWindow = ActiveImageWindow();
            if(null == imgWindow) return;
            imgWindow.AddMode(imgWnd.ViewMode.Floating);
            imgWindow.DefaultViewMode = imgWnd.ViewMode.Floating;
            gUserPrefsStatic.floatNewImages = true;
            gAppPrefManStatic.WritePreferenceData();  //rewrite the preference data to include the float/corner
            //flag as the user specified it
        }

        /// <summary>
        /// Centering only adds a sub-mode to the active window; unlike float and corner, nothing is
        /// written to preferences.
        /// </summary>
        public void OnCenterImageCmd()
        {
            imgWnd imgWindow = ActiveImageWindow();
            if(null == imgWindow) return;
            imgWindow.AddMode(imgWnd.SubViewMode.Centered);
        }

        /// <summary>
        /// Like centering, the canvas sub-mode is applied only to the active window and is not
        /// saved.
        /// </summary>
        public void OnSetAsCanvasCmd()
        {
            imgWnd imgWindow = ActiveImageWindow();
            if(null == imgWindow) return;
            imgWindow.AddMode(imgWnd.SubViewMode.Canvas);
        }

        private void UndoCtrl_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {

        }

        /// <summary>
        /// Picks the interpolation by substring match on the sender control's Text; the first match
        /// in this chain wins. Because sender is cast to Control, it must derive from Control or
        /// the cast throws. The "Help" entry only shows the resource text and leaves the mode
        /// unchanged.
        /// </summary>
        public void InterpolationFoldoutItem_Clicked(System.Object sender, System.EventArgs e)
        {
            imgWnd imgWindow = ActiveImageWindow();
            if(null == imgWindow) return;
            System.Windows.Forms.Control item = (System.Windows.Forms.Control)sender;
            if(item.Text.Contains("HQ Bicubic"))
            {
                imgWindow.InterpolationMode = InterpolationMode.HighQualityBicubic;
            }
            else if(item.Text.Contains("HQ Bilinear"))
            {
                imgWindow.InterpolationMode = InterpolationMode.HighQualityBilinear;
            }
            else if(item.Text.Contains("Nearest Neighbor"))
            {
                imgWindow.InterpolationMode = InterpolationMode.NearestNeighbor;
            }
            else if(item.Text.Contains("Simple Bilinear"))
            {
                imgWindow.InterpolationMode = InterpolationMode.Bilinear;
            }
            else if(item.Text.Contains("Simple BiCubic"))
            {
                imgWindow.InterpolationMode = InterpolationMode.Bicubic;
            }
            else if(item.Text.Contains("Help"))
            {
                StringBuilder mbox1 = new StringBuilder();
                mbox1.Append(PhotoView.Properties.Resources.interpolateHelpText);
                System.Windows.Forms.MessageBox.Show(mbox1.ToString());
            }
            // Repainting and recording the default happen on every path, so for Help or unmatched
            // text the current mode is stored again unchanged. The preference is only set in
            // memory here and is not written to disk in this handler.
            imgWindow.ForceRepaint();
            gUserPrefsStatic.defaultInterpolation = imgWindow.InterpolationMode;
        }

        private void label2_Click(System.Object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// gSuspendResize is raised for the whole drag-resize and cleared in Form1_ResizeEnd, so
        /// any work guarded by it runs once per drag rather than on every intermediate size.
        /// </summary>
        private void Form1_ResizeBegin(System.Object sender, EventArgs e)
        {
            gSuspendResize = true;
        }

        /// <summary>
        /// After a drag-resize ends, this lets subscribers re-arrange their layout once, then saves
        /// the final size and location to preferences.
        /// </summary>
        private void Form1_ResizeEnd(System.Object sender, EventArgs e)
        {
            gSuspendResize = false;
            // OnArrange is only invoked when something has subscribed; calling a null delegate
            // would throw.
            if(OnArrange != null)
                OnArrange();
            gUserPrefsStatic.mainFormSize = this.Size;
            gUserPrefsStatic.formLocation = this.Location;
            gAppPrefManStatic.WritePreferenceData();
        }

        /// <summary>
        /// The trackbar value is a percentage: a value of 150 sets a zoom of 1.5. The up-down is
        /// written only when it differs, and its own handler writes the trackbar back only when it
        /// differs, so one round settles both. Any exception, such as a value outside the up-down's
        /// range, is swallowed.
        /// </summary>
        private void ZoomTrackBar_Scroll(object sender, System.EventArgs e)
        {
            try
            {
                if(ActiveImageWindow() != null)
                {
                    ActiveImageWindow().Zoom = ((float)ZoomTrackBar.Value) / 100.0f;
                    if(zoomMagnifyUD.Value != ZoomTrackBar.Value)
                    {
                        zoomMagnifyUD.Value = ZoomTrackBar.Value;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Mirror of ZoomTrackBar_Scroll; the cast to int drops any fraction from the up-down
        /// before it reaches the trackbar.
        /// </summary>
        private void zoomMagnifyUD_ValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                if(ActiveImageWindow() != null)
                {
                    ActiveImageWindow().Zoom = ((float)(float)zoomMagnifyUD.Value) / 100.0f;
                    if(ZoomTrackBar.Value != zoomMagnifyUD.Value)
                    {
                        ZoomTrackBar.Value = (int)zoomMagnifyUD.Value;
                        ZoomTrackBar.Update();
                    }
                }
            }
            catch
            {
            }
        }

        private void toolPanel_MouseEnter(System.Object sender, System.EventArgs e)
        {
            GetZoomTrackBarReady();
        }

        /// <summary>
        /// Fits the zoom controls to the active window's current zoom before the user touches them.
        /// The trackbar maximum grows in steps of gZoomTrackBarMax until it is above the zoom
        /// percentage. For example, if the step were 400 and the zoom 9.5 (950%), the maximum would
        /// go 400, 800, 1200. The up-down maximum then copies the trackbar's.
        /// </summary>
        private void GetZoomTrackBarReady()
        {
            try
            {
                if(ActiveImageWindow() != null)
                {
                    int zoom = (int)((float)(ActiveImageWindow().Zoom) * 100.0f);
                    while(zoom >= ZoomTrackBar.Maximum)
                    {
                        ZoomTrackBar.Maximum += gZoomTrackBarMax;
                        Application.DoEvents();
                    }
                    zoomMagnifyUD.Maximum = (decimal)ZoomTrackBar.Maximum;
                    // The controls are resynchronised only when the zoom is positive and more than
                    // 2 percentage points away from the trackbar. The up-down's ValueChanged
                    // handler is detached while its value is set, so the rounded integer is not
                    // written back as the window's zoom; DoEvents lets pending messages drain
                    // while it is detached.
                    if(Math.Abs(zoom - ZoomTrackBar.Value) > 2 && zoom > 0)
                    {
                        ZoomTrackBar.Value = zoom;
                        ZoomTrackBar.Update();
                        zoomMagnifyUD.Enabled = false;
                        zoomMagnifyUD.ValueChanged -= new System.EventHandler(this.zoomMagnifyUD_ValueChanged);
                        Application.DoEvents();
                        zoomMagnifyUD.Value = zoom;
                        zoomMagnifyUD.Update();
                        Application.DoEvents();
                        zoomMagnifyUD.Enabled = true;
                        zoomMagnifyUD.ValueChanged += new System.EventHandler(this.zoomMagnifyUD_ValueChanged);
                    }
                    // Shrinks the range again when the zoom falls below a third of the maximum
                    // minus 1. Example: a maximum of 1200 and a zoom of 300 give y = 400; since
                    // 300 < 399, the maximum halves to 600, but it never drops below
                    // gZoomTrackBarMax. The up-down maximum is set back to gZoomTrackBarMax.
                    double y = (double)ZoomTrackBar.Maximum / 3.0;
                    if(((double)zoom) < (y - 1))
                    {
                        if(ZoomTrackBar.Maximum > gZoomTrackBarMax)
                        {
                            ZoomTrackBar.Maximum = ZoomTrackBar.Maximum / 2.0 > gZoomTrackBarMax ? (int)(((double)ZoomTrackBar.Maximum / 2.0)) : gZoomTrackBarMax;
                            zoomMagnifyUD.Maximum = gZoomTrackBarMax;
                            ZoomTrackBar.Update();
                            zoomMagnifyUD.Update();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs when the selected tab changes and only if the current image has a file name. It
        /// reads the selected page's tag and recognises it by the type name containing
        /// "ImageTabPageInfo". The status bar and tab label are refreshed, and undo and redo are
        /// enabled according to that window's stacks in gUndoRedoStacks, which are keyed by the
        /// window's Guid.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            string fileName = GetCurrentImageFileName();
            if(fileName.CompareTo(string.Empty) != 0)
            {
                object obj = gTabControl.TabPages[gTabControl.SelectedIndex].Tag;
                TabPage currtabpage = gTabControl.TabPages[gTabControl.SelectedIndex];
                Type type = obj.GetType();
                if(type.ToString().Contains("ImageTabPageInfo"))
                {
                    ImageTabPageInfo thistag = (ImageTabPageInfo)obj;
                    imgWnd image_window = thistag.imgwnd;
                    if(null != image_window)
                    {
                        UpdateStatusBarInfo(image_window);
                        UpdateTabPageLabel(fileName);
                        Guid imgWndid = image_window.Identifier;
                        if(!gUndoRedoStacks.UndoStackEmpty(imgWndid))
                        {
                            undoBtn.Enabled = true;
                        }
                        else
                        {
                            undoBtn.Enabled = false;
                        }
                        if(!gUndoRedoStacks.RedoStackEmpty(imgWndid))
                        {
                            redoBtn.Enabled = true;
                        }
                        else
                        {
                            redoBtn.Enabled = false;
                        }
                    }

                }
            }
        }


        /// <summary>
        /// Performs the same status, label and undo/redo refresh as a tab change, but for the
        /// active window; it calls ActiveImageWindow() several times and expects it to be non-null.
        /// When the opacity panel is open, the up-down also shows layer 0's opacity.
        /// </summary>
        private void imgWnd_TopImageChanged()
        {
            UpdateStatusBarInfo(ActiveImageWindow());
            UpdateTabPageLabel(GetCurrentImageFileName());
            Guid imgWndid = ActiveImageWindow().Identifier;
            if(!gUndoRedoStacks.UndoStackEmpty(imgWndid))
            {
                undoBtn.Enabled = true;
            }
            else
            {
                undoBtn.Enabled = false;
            }
            if(!gUndoRedoStacks.RedoStackEmpty(imgWndid))
            {
                redoBtn.Enabled = true;
            }
            else
            {
                redoBtn.Enabled = false;
            }
            if(gOpacityConfigOpen)
            {
                float trkPos = ActiveImageWindow().GetLayerOpacity(0);
                opacityUD.Value = (decimal)(float)trkPos;
            }
        }

        private void Form1_FormClosed(System.Object sender, System.Windows.Forms.FormClosedEventArgs e)
        {

        }

        /// <summary>
        /// The FileStream with FileMode.Create empties any existing Desktop.ini. The append-mode
        /// ASCII StreamWriter then writes two sections: one holding the fixed identifier lines, and
        /// a .ShellClassInfo section that names Trash.ico as the folder icon and gives the info
        /// tip.
        /// </summary>
        private void WriteDesktopIni(string iniPath)
        {
            FileStream iniFStream = new FileStream(iniPath + "\\Desktop.ini", FileMode.Create, FileAccess.Write, FileShare.Write);
            iniFStream.Close();
            StreamWriter iniStream = new StreamWriter(iniPath + "\\Desktop.ini", true, Encoding.ASCII);
            string str2Write;
            str2Write = "[ExtShellFolderViews]";
            iniStream.WriteLine(str2Write);
            str2Write = "Default={5984FFE0-28D4-11CF-AE66-08002B2E1262}";
            iniStream.WriteLine(str2Write);
            str2Write = "{5984FFE0-28D4-11CF-AE66-08002B2E1262}={5984FFE0-28D4-11CF-AE66-08002B2E1262}";
            iniStream.WriteLine(str2Write);
            str2Write = "";
            iniStream.WriteLine(str2Write);
            str2Write = "[.ShellClassInfo]";
            iniStream.WriteLine(str2Write);
            str2Write = "ConfirmFileOp=1";
            iniStream.WriteLine(str2Write);
            str2Write = "NoSharing=1";
            iniStream.WriteLine(str2Write);
            str2Write = "IconFile=Trash.ico";
            iniStream.WriteLine(str2Write);
            str2Write = "IconIndex=0";
            iniStream.WriteLine(str2Write);
            str2Write = "InfoTip=Recycler for images";
            iniStream.WriteLine(str2Write);
            iniStream.Close();
        }

        /// <summary>
        /// Makes sure a recycler exists on the drive of forFile. Directory.GetDirectoryRoot returns
        /// the root with its trailing separator, so "D:\Photos\a.jpg" gives "D:\Imaging Recycler"
        /// with the hidden "_DELETED_FILES_" folder inside it. It returns false whenever a folder
        /// or the icon cannot be confirmed after creation. On success the inner folder path is
        /// stored in gCurrentTrashReceptical.
        /// </summary>
        private bool EnsureTrashIsAvailable(string forFile)
        {
            string rootDrive = Directory.GetDirectoryRoot(forFile);
            string[] argz = System.Environment.GetCommandLineArgs();
            string trashDir = rootDrive + "Imaging Recycler";
            StringBuilder trashFilesDir = new StringBuilder(trashDir + "\\_DELETED_FILES_");
            // Only on first creation is the folder marked System, given its Desktop.ini, and given
            // a hidden Desktop.ini and a hidden inner folder; an existing recycler keeps whatever
            // attributes it already has.
            if(!Directory.Exists(trashDir))
            {
                Directory.CreateDirectory(trashDir);
                if(!Directory.Exists(trashDir))
                    return false;
                WriteDesktopIni(trashDir);
                DirectoryInfo dInfo1 = new DirectoryInfo(trashDir);
                dInfo1.Attributes = FileAttributes.System | FileAttributes.Directory;
                WriteDesktopIni(trashDir);
                if(File.Exists(trashDir + "\\Desktop.ini"))
                {
                    FileInfo fInfo = new FileInfo(trashDir + "\\Desktop.ini");
                    fInfo.Attributes = FileAttributes.Hidden;
                }
                if(!Directory.Exists(trashFilesDir.ToString()))
                {
                    Directory.CreateDirectory(trashFilesDir.ToString());
                }
                if(!Directory.Exists(trashFilesDir.ToString()))
                    return false;
                dInfo1 = new DirectoryInfo(trashFilesDir.ToString());
                dInfo1.Attributes = FileAttributes.Hidden | FileAttributes.System | FileAttributes.Directory;
            }
            // Even when the outer folder already existed, the inner folder is re-created if it has
            // gone missing.
            if(!Directory.Exists(trashFilesDir.ToString()))
            {
                Directory.CreateDirectory(trashFilesDir.ToString());
            }
            if(!Directory.Exists(trashFilesDir.ToString()))
                return false;
            // The icon is copied from the folder of the running executable, taken from the first
            // command-line argument. File.Copy is not wrapped in a try, so a missing source icon
            // raises an exception rather than returning false.
            if(!File.Exists(trashDir + "\\trash.ico"))
            {
                StringBuilder sb1 = new StringBuilder(argz[0]);
                string path = Path.GetDirectoryName(sb1.ToString());
                File.Copy(path + "\\trash.ico", trashDir + "\\trash.ico");
                if(!File.Exists(trashDir + "\\trash.ico"))
                    return false;
            }
            gCurrentTrashReceptical = trashFilesDir.ToString();
            return true;
        }

        /// <summary>
        /// Sends the active image's file to the recycle bin after several guards. It does nothing
        /// for a new unsaved image, for files on read-only media (after telling the user), for an
        /// empty path, for a file that no longer exists, or for a path under LocalApplicationData.
        /// Any exception from the delete is swallowed, so a failed delete gives no message.
        /// </summary>
        private void deleteBtn_Click(object sender, System.EventArgs e)
        {
            imgWnd image_window = ActiveImageWindow();
            if(null == image_window) return;
            if(image_window.IsTopImageNewFile) return;
            // This method makes sure that files on read-only media
            // Are never tampered with
            FileIOPlus fileIO = new FileIOPlus();
            string filepath = image_window.FileNameFull;

            if(fileIO.IsPathOnROM(filepath))
            {
                MessageBox.Show("The current image file is on an optical or read-only device that the application\nCannot access for deleting files...", "Cannot delete file on CD or DVD", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if(filepath.Length == 0)
                return;
            try
            {
                if(File.Exists(filepath) == false)
                    return;
                if(filepath.Contains(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)))
                    return;
                VBExtendedIO VBIO = new VBExtendedIO();
                VBIO.DeleteFileToRecycleBin(filepath);
            }
            catch
            {
            }
        }

        private void editToolStripMenuItem_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Menu state is set on mouse-down so it is current when the Edit menu opens. Paste follows
        /// whether the clipboard holds an image, and Copy follows whether an active window holds at
        /// least one image.
        /// </summary>
        private void editToolStripMenuItem_MouseDown(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(Clipboard.ContainsImage())
            {
                PasteMMnuItem.Enabled = true;
            }
            else
            {
                PasteMMnuItem.Enabled = false;
            }
            if(ActiveImageWindow() != null)
            {
                if(ActiveImageWindow().ImageCount > 0)
                {
                    CopyMMnuItem.Enabled = true;
                }
                else
                {
                    CopyMMnuItem.Enabled = false;
                }
            }
            else
            {
                CopyMMnuItem.Enabled = false;
            }
        }

        private void CopyMMnuItem_Click(object sender, System.EventArgs e)
        {
            if(ActiveImageWindow() != null)
            {
                ActiveImageWindow().CopyImageToClipboard();
            }
        }

        /// <summary>
        /// When maximum performance is checked, the CPU-utilisation controls are disabled and the
        /// batch job runs unthrottled. When it is unchecked, the controls come back and the batch
        /// job gets the slider's value as its target. With no batch job running (gBatchProcess
        /// null), only the controls change.
        /// </summary>
        private void MaxPerfChk_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            if(MaxPerfChk.Checked)
            {
                CPUTB.Enabled = false;
                CPUReadOut.Enabled = false;
                UtilizeTitle.Enabled = false;
                if(gBatchProcess != null)
                {
                    gBatchProcess.MaximumPerformance = true;
                }
            }
            else
            {
                CPUTB.Enabled = true;
                CPUReadOut.Enabled = true;
                UtilizeTitle.Enabled = true;
                if(gBatchProcess != null)
                {
                    gBatchProcess.MaximumPerformance = false;
                    gBatchProcess.TargetProcessorUtilization = (double)CPUTB.Value;
                }
            }
        }

        /// <summary>
        /// Only the read-out label is updated here; the sharpness value is read from SharpnessTB
        /// elsewhere.
        /// </summary>
        private void SharpnessTB_Scroll(System.Object sender, System.EventArgs e)
        {
            SharpLevelReadOut.Text = SharpnessTB.Value.ToString();
        }

        /// <summary>
        /// The target utilisation is always passed to a running batch job. MaximumPerformance is
        /// cleared only while the max-performance box is unchecked, so moving the slider never
        /// overrides that checkbox.
        /// </summary>
        private void CPUTB_Scroll(System.Object sender, System.EventArgs e)
        {
            CPUReadOut.Text = CPUTB.Value.ToString();
            if(gBatchProcess != null)
            {
                gBatchProcess.TargetProcessorUtilization = (double)CPUTB.Value;
                if(MaxPerfChk.Checked == false)
                {
                    gBatchProcess.MaximumPerformance = false;
                    gBatchProcess.TargetProcessorUtilization = (double)CPUTB.Value;
                }
            }
        }

        /// <summary>
        /// opacityUD holds a fraction and the trackbar holds a percentage: 0.35 in the up-down
        /// means 35 on the trackbar. The trackbar is synced before the null check, so the controls
        /// stay paired even with no window; the opacity applies only to layer 0.
        /// </summary>
        private void opacityUD_ValueChanged(System.Object sender, System.EventArgs e)
        {
            imgWnd image_window = ActiveImageWindow();
            if(opacityTB.Value != (int)(new decimal(100) * opacityUD.Value))
            {
                opacityTB.Value = (int)(new decimal(100) * opacityUD.Value);
            }

            // set the opacity
            if(null == image_window) return;
            image_window.SetLayerOpacity(0, (float)opacityUD.Value);
        }

        /// <summary>
        /// The up-down is written only when it differs by more than 0.005, half a trackbar step.
        /// This stops rounding from bouncing values between the two controls, whose handlers call
        /// each other.
        /// </summary>
        private void opacityTB_Scroll(System.Object sender, System.EventArgs e)
        {
            double delta = (double)opacityUD.Value - (opacityTB.Value / 100.0);
            if(Math.Abs(delta) > 0.005)
            {
                opacityUD.Value = (decimal)(double)(opacityTB.Value / 100.0);
            }
        }

        /// <summary>
        /// Stacking at the top zoom and sending back both need at least two images in the active
        /// window, so smaller counts are ignored.
        /// </summary>
        private void SizeBABtn_Click(System.Object sender, System.EventArgs e)
        {
            imgWnd image_window = ActiveImageWindow();
            if(null == image_window) return;
            if(image_window.ImageCount < 2) return;
            image_window.StackImagesAtTopZoom();
        }

        private void sendBackBtn_Click(System.Object sender, System.EventArgs e)
        {
            imgWnd image_window = ActiveImageWindow();
            if(null == image_window) return;
            if(image_window.ImageCount < 2) return;
            image_window.SendTopImageBack();
        }

        /// <summary>
        /// Compositing is passed to the window with no check of the image count.
        /// </summary>
        private void CompositeBtn_Click(System.Object sender, System.EventArgs e)
        {
            imgWnd image_window = ActiveImageWindow();
            if(null == image_window) return;
            image_window.CompositeCollage();
        }

        /// <summary>
        /// Closes only the active window's current image and ignores a window that holds no images.
        /// </summary>
        private void MMImageClose_Click(System.Object sender, System.EventArgs e)
        {
            imgWnd image_window = ActiveImageWindow();
            if(null == image_window) return;
            if(image_window.ImageCount == 0) return;
            image_window.CloseActiveImage();
        }

        /// <summary>
        /// Shows the tabs first if they are hidden, then closes the active image as many times as
        /// the window held images when the loop began. The count is captured in advance because
        /// each close lowers ImageCount; the loop relies on each close making another image of the
        /// same window active.
        /// </summary>
        private void CloseCurrentTab(System.Object sender, System.EventArgs e)
        {
            int count = gTabControl.TabPages.Count;
            if(count == 0)
                return;
            if(!gTabControl.Visible)
            {
                ToggleTabsVisibleCmd();
            }
            imgWnd image_window = ActiveImageWindow();
            if(null == image_window) return;
            // can't close a specific tab easily so close all images in a tab...
            int count_of_images_in_tab = image_window.ImageCount;
            for(int i = 0; i < count_of_images_in_tab; i++)
            {
                image_window.CloseActiveImage();
            }
        }

        /// <summary>
        /// Closes all OTHER open tabs in the Tab Control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks></remarks>
        private void CloseAllOtherTabsMnuCmd_Click(System.Object sender, System.EventArgs e)
        {
            // With fewer than two tabs there is nothing else to close. The selected index k is
            // kept so that the k tabs to its left can be removed first.
            int count = gTabControl.TabPages.Count;
            if(count == 0 || count == 1)
                return;
            int tab_visual_count = gTabControl.SelectedIndex;
            if(!gTabControl.Visible)
            {
                ToggleTabsVisibleCmd();
            }
            imgWnd

image_window = null;
            // Phase one closes every image of page 0, k times over, relying on an emptied page
            // leaving the control, so the selected tab ends at index 0. Images close from the
            // highest index down so the lower indices stay valid. A page with no tag ends the
            // whole command.
            if(tab_visual_count != 0)
            {
                int xRun;
                for(xRun = tab_visual_count, tab_visual_count = 0; tab_visual_count < xRun; tab_visual_count++)
                {
                    TabPage page = gTabControl.TabPages[0];
                    if(page.Tag == null)
                        return;
                    if(page.Tag.GetType().ToString().Contains("ImageTabPageInfo"))
                    {
                        ImageTabPageInfo tag = (ImageTabPageInfo)(page.Tag);
                        if(tag != null)
                        {
                            image_window = tag.imgwnd;
                            int num_of_images = image_window.ImageCount;
                            for(int i = num_of_images - 1; i >= 0; i--)
                            {
                                image_window.CloseImage(i, true);
                            }
                        }
                    }
                }
            }

            // Phase two removes the pages after the selected one, always at index 1. Example: 5
            // tabs with index 2 selected; phase one empties page 0 twice, leaving 3 tabs, then
            // phase two runs count1 = 2 times at index 1, leaving one tab.
            int count1 = gTabControl.TabPages.Count - 1;
            if(count1 == 0)
                return;
            for(int j = 0; j < count1; j++)
            {
                TabPage page = gTabControl.TabPages[1];
                if(page.Tag == null)
                    return;
                if(page.Tag.GetType().ToString().Contains("ImageTabPageInfo"))
                {
                    ImageTabPageInfo tag = (ImageTabPageInfo)(page.Tag);
                    if(tag != null)
                    {
                        image_window = tag.imgwnd;
                        int num_of_images = image_window.ImageCount;
                        for(int i = num_of_images - 1; i >= 0; i--)
                        {
                            image_window.CloseImage(i, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes all unmodified images, and their tabs as well, if SOME of the images
        /// are modified, and some are not.  If no images are modified, this routine will 
        /// close ALL the tabbed pages.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseAllUnModifiedImages(System.Object sender, System.EventArgs e)
        {
            // Walks every page and closes its unmodified images from the highest index down. A
            // page with no tag stops the walk.
            int count = gTabControl.TabPages.Count;
            if(count == 0)
                return;
            if(!gTabControl.Visible)
            {
                ToggleTabsVisibleCmd();
            }
            imgWnd image_window = null;
            for(int tab_visual_count = 0; tab_visual_count < (int)gTabControl.TabPages.Count;
                tab_visual_count++)
            {
                TabPage page = gTabControl.TabPages[tab_visual_count];
                if(page.Tag == null)
                    return;
                if(page.Tag.GetType().ToString().Contains("ImageTabPageInfo"))
                {
                    ImageTabPageInfo tag = (ImageTabPageInfo)(page.Tag);
                    if(null == tag) continue;
                    image_window = tag.imgwnd;

                    int num_of_images = image_window.ImageCount;
                    int ccount = 0;

                    for(int i = num_of_images - 1; i >= 0; i--)
                    {
                        if(image_window.IsModifiedIndex(i) == false)
                        {
                            image_window.CloseImage(i, true);
                            ccount++;
                        }
                        // ccount can equal num_of_images only after the last pass (i = 0) and only
                        // if every image was closed. The index then steps back once so the loop
                        // looks at the page that moved into this slot. An image-less page never
                        // enters the inner loop, so it is not counted as removed.
                        if(ccount == num_of_images)
                        {
                            tab_visual_count--;   // since we deleted this tab, move index down by 1
                        }
                    }
                }
            }

            // Now, Does a tab still exist?
            // Is there any remaining image in it?
            // if so, update the undo and redo buttons..
            count = gTabControl.TabPages.Count;
            // Undo and redo are first turned off; if a window remains, redo follows that window's
            // redo stack while undo is turned on without checking its stack.
            undoBtn.Enabled = false;
            redoBtn.Enabled = false;
            if(0 == count)
            {
                return;
            }
            else
            {
                image_window = ActiveImageWindow();
                if(null == image_window) return;
                Guid imgWndid = image_window.Identifier;
                if(!gUndoRedoStacks.RedoStackEmpty(imgWndid))
                {
                    redoBtn.Enabled = true;
                }
                else
                {
                    redoBtn.Enabled = false;
                }
                undoBtn.Enabled = true;
            }
        }

        /// <summary>
        /// Closes all tabs that are in the app
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks></remarks>
        private void CloseAllTabsMnuCmd_Click(System.Object sender, System.EventArgs e)
        {
            // The tab count is captured before the loop and page 0 is emptied each time, relying
            // on each emptied page leaving the control. A page with no tag stops the loop early.
            int count = gTabControl.TabPages.Count;
            if(count == 0)
                return;
            if(!gTabControl.Visible)
            {
                ToggleTabsVisibleCmd();
            }
            imgWnd

image_window = null;
            for(int tab_visual_count = 0; tab_visual_count < count; tab_visual_count++)
            {
                TabPage page = gTabControl.TabPages[0];
                if(page.Tag == null)
                    return;
                if(page.Tag.GetType().ToString().Contains("ImageTabPageInfo"))
                {
                    ImageTabPageInfo tag = (ImageTabPageInfo)(page.Tag);
                    if(tag != null)
                    {
                        image_window = tag.imgwnd;
                        int num_of_images = image_window.ImageCount;
                        for(int i = num_of_images - 1; i >= 0; i--)
                        {
                            image_window.CloseImage(i, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when CheckPrintRegistration returns true or when recall is already enabled.
        /// Otherwise it turns recall on in recall-only mode, sets the preference flag, and loads
        /// gImgRecall once if it is not loaded yet. The new state is then pushed into every open
        /// window.
        /// </summary>
        private void EnableImageRecallMnuCmd_Click(object sender, System.EventArgs e)
        {
            if(PrintingClass.CheckPrintRegistration("Image Recall"))
                return;
            if(EnableImageRecallMnuCmd.Checked) return;
            gUseRecallFeatures = true;
            ImageRecall_DisableFeaturesMnuCmd.Checked = false;
            EnableImageRecallMnuCmd.Checked = true;
            ImageRecall_RecallANDRecordMnuCmd.Enabled = true;
            ImageRecall_RecallOnlyMnuCmd.Enabled = true;
            ImageRecall_RecallOnlyMnuCmd.Checked = true;
            gImageRecall_RecallONLY_NORECORD = true;
            ImageRecall_RecallANDRecordMnuCmd.Checked = false;
            gUserPrefsStatic.gUseImageRecall = true;
            if(null == gImgRecall)
            {
                gImgRecall = LoadRecallData();  // Load persistant data, or if this is a first run, initialize the data
            }
            ResetImageRecallInOpenTabs();
        }

        /// <summary>
        /// Mirror of the enable command: it unchecks and disables both mode items, clears the
        /// flags, and pushes the change to the open windows.
        /// </summary>
        private void DisableIRecallMnuItem_Click(object sender, System.EventArgs e)
        {
            if(ImageRecall_DisableFeaturesMnuCmd.Checked) return;
            ImageRecall_DisableFeaturesMnuCmd.Checked = true;
            EnableImageRecallMnuCmd.Checked = false;
            ImageRecall_RecallOnlyMnuCmd.Enabled = false;
            ImageRecall_RecallOnlyMnuCmd.Checked = false;
            ImageRecall_RecallANDRecordMnuCmd.Enabled = false;
            ImageRecall_RecallANDRecordMnuCmd.Checked = false;
            gUseRecallFeatures = false;
            gUserPrefsStatic.gUseImageRecall = false;
            ResetImageRecallInOpenTabs();
        }

        /// <summary>
        /// The two mode items act as a radio pair: gImageRecall_RecallONLY_NORECORD true means
        /// recall without recording, and the windows receive its negation as RecallAndRecord.
        /// </summary>
        private void ImageRecall_RecallOnlyMnuCmd_Click(object sender, System.EventArgs e)
        {
            ImageRecall_RecallOnlyMnuCmd.Checked = true;
            ImageRecall_RecallANDRecordMnuCmd.Checked = false;
            gImageRecall_RecallONLY_NORECORD = true;
            ResetImageRecallInOpenTabs();
        }

        private void ImageRecall_RecallANDRecordMnuCmd_Click(object sender, System.EventArgs e)
        {
            ImageRecall_RecallANDRecordMnuCmd.Checked = true;
            ImageRecall_RecallOnlyMnuCmd.Checked = false;
            gImageRecall_RecallONLY_NORECORD = false;
            ResetImageRecallInOpenTabs();
        }


        /// <summary>
        /// Copies the recall settings into the unattached window first and then into each tab's
        /// window. The shared gImgRecall is handed only to windows that have no recall object yet,
        /// so existing objects are kept. Returns early when there is no tab control or it has no
        /// pages.
        /// </summary>
        private void ResetImageRecallInOpenTabs()
        {
            if(null == gTabControl) return;

            // Handle the unattatched image window...
            if(null != gImgWndUnAttached)
            {
                gImgWndUnAttached.EnableImageRecallFeatures = gUseRecallFeatures;
                gImgWndUnAttached.RecallAndRecord = !gImageRecall_RecallONLY_NORECORD;
                if(gUseRecallFeatures)
                {
                    ImageRecall irecall;
                    irecall = gImgWndUnAttached.ImageRecallObject;
                    if(irecall == null)
                    {
                        gImgWndUnAttached.ImageRecallObject = gImgRecall;
                    }
                }
            }
            // Handle the attatched image window(s)...
            int count = gTabControl.TabCount;
            if(count == 0)
            {
                return;
            }
            foreach(TabPage p in gTabControl.TabPages)
            {
                if(p.Tag.GetType().ToString().Contains("ImageTabPageInfo"))
                {
                    ImageTabPageInfo tp = (ImageTabPageInfo)(p.Tag);
                    if(tp != null)
                    {
                        tp.imgwnd.EnableImageRecallFeatures = gUseRecallFeatures;
                        tp.imgwnd.RecallAndRecord = !gImageRecall_RecallONLY_NORECORD;
                    }
                    if(gUseRecallFeatures)
                    {
                        ImageRecall irecall;
                        irecall = tp.imgwnd.ImageRecallObject;
                        if(irecall == null)
                        {
                            tp.imgwnd.ImageRecallObject = gImgRecall;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The list of marked paths is created on first use. StringCollection does not remove
        /// duplicates, so marking the same image twice stores its path twice.
        /// </summary>
        private void MarkBtn_Click(object sender, System.EventArgs e)
        {
            imgWnd image_window = ActiveImageWindow();
            if(null == image_window) return;
            if(null == gMarkedImages)
            {
                gMarkedImages = new StringCollection();
            }
            gMarkedImages.Add(ActiveImageWindow().FileNameFull);
        }

        /// <summary>
        /// The collection is emptied and dropped, so the next mark starts a fresh one.
        /// </summary>
        private void ClearMarkedItemsMMenu_Click(object sender, System.EventArgs e)
        {
            if(null != gMarkedImages)
            {
                gMarkedImages.Clear();
                gMarkedImages = null;
            }
        }

        /// <summary>
        /// The checkbox flips on each click and the result goes to gUserPrefsStatic; it is not
        /// written to disk here.
        /// </summary>
        private void DisableTabCloseOnDoubleClickMnuCmd_Click(object sender, System.EventArgs e)
        {
            DisableTabCloseOnDoubleClickMnuCmd.Checked = !DisableTabCloseOnDoubleClickMnuCmd.Checked;
            gUserPrefsStatic.gTabDoubleClickCloseDisabled = DisableTabCloseOnDoubleClickMnuCmd.Checked;
        }

        /// <summary>
        /// The filter size is mirrored into the up-down, and sigma is 0.275 times the size, so a
        /// size of 9 gives 2.475.
        /// </summary>
        private void FilterSizeTrackBar_Scroll(object sender, System.EventArgs e)
        {
            if(FilterSizeUD.Value != FilterSizeTrackBar.Value)
            {
                FilterSizeUD.Value = FilterSizeTrackBar.Value;
            }
            SigmaUD.Value = (decimal)0.275 * FilterSizeTrackBar.Value;
        }

        /// <summary>
        /// The trackbar is updated before sigma is computed, because sigma is always derived from
        /// the trackbar's value and not from the up-down's.
        /// </summary>
        private void FilterSizeUD_ValueChanged(object sender, System.EventArgs e)
        {
            if(FilterSizeTrackBar.Value != FilterSizeUD.Value)
            {
                FilterSizeTrackBar.Value = (int)FilterSizeUD.Value;
            }
            SigmaUD.Value = (decimal)0.275 * FilterSizeTrackBar.Value;
        }
    }
}
