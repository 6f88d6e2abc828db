#define TRACTION

using System;
using System.Text;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using MyLibrary;  // shared code
using ImgWindow;


namespace PhotoProjectApp
{
    public partial class Form1 : Form
    {
        protected void SetupScriptItems(ImgWindow.imgWnd im)
        {
            gClock = new PerformanceClock();
            gClock.Start();
            gScriptSourceImage = Utility.MakeBitmapCopy(im.Bitmap);
            gIScripts = new InternalScripts();
            gBatchProcess = new BatchProcess(gScriptSourceImage, im.FileNameFull);
            gBatchProcess.MaximumPerformance = MaxPerfChk.Checked;
            gBatchProcess.TemporaryFileDirectory = GetBatchTempFolderPath();
            if (!MaxPerfChk.Checked)
            {
                gBatchProcess.TargetProcessorUtilization = (double)CPUTB.Value;
            }
            gBatchProcess.AnalyticAdjustmentsOn = LuminaChk2.Checked;
            gBatchProcess.OnBatchProgress = new BatchProgressDelg(this.OnBatchStepUpdate);
        }

        protected void PrepareUIForScriptRun()
        {
            // set buttons, controls
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(ScriptAbortBtn_Click);
            this.ApplyCorrelationCtrl.Text = "Abort";
            this.LuminaChk2.Enabled = false;
            this.SharpnessTB.Enabled = false;
            AppPriority.SetAppPriority(ProcessPriorityClass.BelowNormal);
            if (!statusStrip1.Visible)
            {
                ToggleStatusBarOnOffCmd();
            }
        }

        internal void SetSharpnessControls(int min, int max, int val)
        {
            if (val < SharpnessTB.Minimum)
            {
                SharpnessTB.Minimum = val;
            }
            if (val > SharpnessTB.Maximum)
            {
                SharpnessTB.Maximum = val;
            }
            SharpnessTB.Value = val;
            SharpnessTB.Minimum = min;
            SharpnessTB.Maximum = max;
        }

        void ScriptAbortBtn_Click(System.EventArgs e)
        {
            if (gBatchProcess != null)
            {
                if (gBatchProcess.Executing)
                    gBatchProcess.Abort();
            }
        }

        /// <summary>
        /// Doesn't actually save to disk, but stores results 
        /// in image undo/redo stacks.
        /// </summary>
        protected void ScriptPostProcess(bool bAborted,
            imgWnd im, String imgFileNameFull, Guid iKey)
        {
            AppPriority.SetAppPriority(gStandardPriority);

            if (bAborted)
                return;

            if (im == null)
            {
                return;
            }
            ImageUndoRedoStack.StackItem undoItem = new ImageUndoRedoStack.StackItem();
            undoItem.bSavedToDisk = false;
            undoItem.editNumber = 0;
            undoItem.id = iKey;
            undoItem.prevImage = gScriptSourceImage;
            undoItem.tempFileName = "";
            undoItem.fileName = imgFileNameFull;
            this.undoBtn.Visible = true;
            this.undoBtn.Enabled = true;
            gUndoRedoStacks.PushUndoStackItem(undoItem);
            im.UpdateImage(gBatchProcess.FinishedImage, iKey, false);
            UpdateStatusBarInfo(ActiveImageWindow());
            gLastDOCmd = LastDoCmd.Redo;
        }

        protected void UpdateStatusItems()
        {
            this.progressBarMainForm.Value = 0;
            this.LuminaChk2.Enabled = true;
            this.SharpnessTB.Enabled = true;
            this.CPUTB.Enabled = true;
            gClock.Stop();
            SS_PercentProg.Text = gClock.ToString();
            SS_LastFilter.Text = "-";
        }

        protected string GetBatchTempFolderPath()
        {
            string basePath =
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            StringBuilder pathBldr = new StringBuilder(basePath);
            pathBldr.Append("\\ElmeTra\\Imaging\\Temp\\Scratch");
            return pathBldr.ToString();
        }


        protected void OnBatchStepUpdate(ProgressData e)
        {
            // update status bars, etc.
            float idk = e.FilterProgress;

            int val = (int)(100.0f * e.TotalProgress);
            if (val > progressBarMainForm.Maximum)
                val = progressBarMainForm.Maximum - 1;
            progressBarMainForm.Value = val;
            SS_PercentProg.Text = val.ToString() + "%";
            this.SS_ImageMods.Text = e.JobFriendlyName + " - Step (" +
                e.CurrentStep.ToString() + " : " +
            e.TotalSteps.ToString() + ") Pass (" + e.Pass + " : " +
            e.TotalPasses.ToString() + ")";

            if (gOddEven)
            {
                this.SS_LastFilter.Text = "Scanline[ " + e.ScanLine.ToString() + "]";
            }
            gOddEven = !gOddEven;
        }

        // since we store every image on the stack, we can go ahead and
        // recycle all these buttons...

        /// <summary>
        /// Slight touch-up - should be the baseline
        /// all scripts next build upon.
        /// </summary>
        internal void Touchup_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "Gentle touch-up";
            SharpnessTBLabel.Text = "";
            SharpnessTB.Enabled = false;
            SharpLevelReadOut.Enabled = false;
            LuminaChk2.Checked = true;
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoGentleTouch);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }

        /// <summary>
        /// Super sharp
        /// </summary>
        internal void NukeSharp_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "Nuclear sharpen";
            SharpnessTBLabel.Text = "";
            SharpnessTB.Enabled = false;
            SharpLevelReadOut.Enabled = false;
            LuminaChk2.Checked = true;
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoNukeSharp);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }

        /// <summary>
        /// Remove Noise
        /// </summary>
        internal void IntensiveRepair_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "Intensive cleanse";
            SharpnessTBLabel.Text = "";
            SharpnessTB.Enabled = false;
            SharpLevelReadOut.Enabled = false;
            LuminaChk2.Checked = true;
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoIntensiveRepair);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }

        /// <summary>
        /// Get rid of BIG NOISE
        /// </summary>
        internal void VerySubtleNR_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "Noise redux";
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            SharpnessTB.Enabled = false;
            SharpLevelReadOut.Enabled = false;
            SharpnessTBLabel.Text = "";
            SharpLevelReadOut.Text = "";
            LuminaChk2.Checked = true;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoVerySubtleNR);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }

        /// <summary>
        /// Hmm, about the same as very subtle NR
        /// </summary>
        internal void UltraSubtleNR_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "Noise redux, light";
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            SharpnessTB.Enabled = false;
            SharpLevelReadOut.Enabled = false;
            SharpnessTBLabel.Text = "";
            SharpLevelReadOut.Text = "";
            LuminaChk2.Checked = true;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoUltraSubtleNR);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }

        /// <summary>
        /// Oil paint - nifty!
        /// </summary>
        internal void OilPaintScript_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "Oil Paint script";
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            SharpnessTB.Enabled = true;
            SharpLevelReadOut.Enabled = true;
            this.SharpnessTBLabel.Text = "Brush Thickness";
            SharpLevelReadOut.Enabled = true;
            SetSharpnessControls(1, 25, GetOilPaintBrushDefaultSize());
            SharpLevelReadOut.Text = SharpnessTB.Value.ToString();
            LuminaChk2.Checked = false;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoOilPaintScript);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
#endif
        }

        /// <summary>
        /// SOFT FOCUS EFFECT
        /// </summary>
        internal void SoftFocus_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "Soft focus";
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            SharpnessTB.Enabled = false;
            SharpLevelReadOut.Enabled = false;
            SharpnessTBLabel.Text = "";
            SharpLevelReadOut.Text = "";
            LuminaChk2.Checked = true;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoSoftFocus);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }

        /// <summary>
        /// Sharpen - single or double
        /// </summary>
        internal void SharpCycle_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "Sharpen";
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            SharpnessTB.Enabled = true;
            SharpLevelReadOut.Enabled = true;
            this.SharpnessTBLabel.Text = "Intensity";
            SharpLevelReadOut.Enabled = true;
            SetSharpnessControls(1, 2, 1);
            SharpLevelReadOut.Text = SharpnessTB.Value.ToString();
            LuminaChk2.Checked = true;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoSharpCycle);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }


        /// <summary>
        /// Invokes histogram normalization
        /// </summary>
        internal void WhiteBalance_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "White Balance";
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            SharpnessTB.Enabled = false;
            SharpLevelReadOut.Enabled = false;
            SharpnessTBLabel.Text = "";
            SharpLevelReadOut.Text = "";
            LuminaChk2.Checked = true;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoWhiteBalance);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }


        /// <summary>
        /// de-Brighten
        /// </summary>
        internal void DeBrighten_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "De-Brighten";
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            // alpha: 66->0.66
            this.SharpnessTBLabel.Text = "Alpha 1 - 100";
            int v = SharpnessTB.Value;
            SetSharpnessControls(1, 100, 18);
            SharpnessTB.Enabled = true;
            SharpLevelReadOut.Enabled = true;
            SharpLevelReadOut.Text = SharpnessTB.Value.ToString();
            LuminaChk2.Checked = false;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoDeBrighten);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }

        /// <summary>
        /// Enhance / correct colors
        /// </summary>
        internal void CorrectColor_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "Enhance / Correct Colors";
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            SharpnessTB.Enabled = false;
            SharpLevelReadOut.Enabled = false;
            SharpnessTBLabel.Text = "";
            SharpLevelReadOut.Text = "";
            LuminaChk2.Checked = false;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoCorrectColor);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }

        /// <summary>
        /// Smooth sharpness - noise reduction
        /// </summary>
        internal void SofterSurfaceOptimizer_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "Noise redux, enhance";
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            this.SharpnessTBLabel.Text = "";
            SharpnessTB.Enabled = false;
            SharpLevelReadOut.Enabled = false;
            SharpLevelReadOut.Text = "";
            LuminaChk2.Checked = true;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoSofterSurfaceOptimizer);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }

        /// <summary>
        /// Intensive sharpening - desperate
        /// </summary>
        internal void ResurfaceCleanSharpen_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "HQ image finisher";
            SharpnessTBLabel.Text = "Sharpeness";
            SharpnessTB.Enabled = true;
            SharpLevelReadOut.Enabled = true;
            SetSharpnessControls(1, 5, 5);
            SharpLevelReadOut.Text = SharpnessTB.Value.ToString();
            LuminaChk2.Checked = false;
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoIntensiveOptimization);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }

        /// <summary>
        /// Uses a few different filters
        /// </summary>
        internal void BlurSharp_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "Clarify / Soften";
            this.SharpnessTBLabel.Text = "";
            SharpnessTB.Enabled = false;
            SharpLevelReadOut.Enabled = false;
            SharpLevelReadOut.Text = "";
            LuminaChk2.Checked = true;
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoBlurSharply);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }


        internal void Normalize_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "Histogram: Normalize";
            SharpnessTB.Enabled = true;
            SetSharpnessControls(1, 10, 8);
            this.SharpnessTBLabel.Text = "Bias Correction";
            SharpLevelReadOut.Enabled = true;
            SharpLevelReadOut.Text = SharpnessTB.Value.ToString();
            LuminaChk2.Checked = false;
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoNormalize);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }

        internal void ContrastEQ_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "Histogram: ContrastEQ";
            SharpnessTB.Enabled = true;
            SetSharpnessControls(1, 50, 5);
            this.SharpnessTBLabel.Text = "Equalization Amt";
            SharpLevelReadOut.Enabled = true;
            SharpLevelReadOut.Text = SharpnessTB.Value.ToString();
            LuminaChk2.Checked = false;
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoContrastEQ);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }

        internal void CompressMids_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "Histogram: Cast shadows";
            SharpnessTB.Enabled = true;
            SetSharpnessControls(1, 12, 5);
            this.SharpnessTBLabel.Text = "How much:";
            SharpLevelReadOut.Enabled = true;
            SharpLevelReadOut.Text = SharpnessTB.Value.ToString();
            LuminaChk2.Checked = false;
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoCompressMids);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }

        private void RepairScript_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "Repair Script";
            SharpnessTB.Enabled = false;
            SharpnessTBLabel.Text = "";
            SharpLevelReadOut.Enabled = false;
            SharpLevelReadOut.Text = "";
            LuminaChk2.Checked = true;
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoRepairScript);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }

        private void Trellis_Click(object sender, EventArgs e)
        {
            this.ScriptConfigGBox.Text = "Trellis";
            SharpnessTB.Enabled = true;
            SetSharpnessControls(1, 4, 3);
            this.SharpnessTBLabel.Text = "Pic quality (in)";
            SharpLevelReadOut.Enabled = true;
            SharpLevelReadOut.Text = SharpnessTB.Value.ToString();
            LuminaChk2.Checked = true;
            this.gFilterConfigurator.Visible = true;
            this.ScriptConfigGBox.Visible = true;
            this.ApplyCorrelationCtrl.ClearClickDelegates();
            this.ApplyCorrelationCtrl.ClickEvent += new
                ClickDelegate(DoTrellis);
#if TRACTION
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
#endif
        }

        protected void DoGentleTouch(System.EventArgs e)
        {
            imgWnd im = ActiveImageWindow();
            if (im == null)
            {
                return;
            }
            Guid iKey = im.Identifier;
            String imgFileNameFull = im.FileNameFull;

            SetupScriptItems(im);

            gIScripts.ThreePartScript(gBatchProcess);

            PrepareUIForScriptRun();

            bool bAborted = ! gBatchProcess.ExecuteScript();

            ScriptPostProcess(bAborted, im, imgFileNameFull, iKey);

            this.ApplyCorrelationCtrl.Text = "Apply";
            this.ApplyCorrelationCtrl.ClickEvent -=
                new ClickDelegate(ScriptAbortBtn_Click);
            this.ApplyCorrelationCtrl.ClickEvent +=
                new ClickDelegate(DoGentleTouch);
            UpdateStatusItems();
        }

        protected void DoOilPaintScript(System.EventArgs e)
        {
            imgWnd im = ActiveImageWindow();
            if (im == null)
            {
                return;
            }
            Guid iKey = im.Identifier;
            String imgFileNameFull = im.FileNameFull;

            SetupScriptItems(im);

            gIScripts.OilPaint(gBatchProcess, SharpnessTB.Value);

            PrepareUIForScriptRun();

            bool bAborted = !gBatchProcess.ExecuteScript();

            ScriptPostProcess(bAborted, im, imgFileNameFull, iKey);

            this.ApplyCorrelationCtrl.Text = "Apply";
            this.ApplyCorrelationCtrl.ClickEvent -=
                new ClickDelegate(ScriptAbortBtn_Click);
            this.ApplyCorrelationCtrl.ClickEvent +=
                new ClickDelegate(DoOilPaintScript);
            UpdateStatusItems();
        }

        protected void DoNukeSharp(System.EventArgs e)
        {
            imgWnd im = ActiveImageWindow();
            if (im == null)
            {
                return;
            }
            Guid iKey = im.Identifier;
            String imgFileNameFull = im.FileNameFull;

            SetupScriptItems(im);

            gIScripts.PlanEMay25(gBatchProcess, true, Sharpness.RepairLight);

            PrepareUIForScriptRun();

            bool bAborted = !gBatchProcess.ExecuteScript();

            ScriptPostProcess(bAborted, im, imgFileNameFull, iKey);

            this.ApplyCorrelationCtrl.Text = "Apply";
            this.ApplyCorrelationCtrl.ClickEvent -=
                new ClickDelegate(ScriptAbortBtn_Click);
            this.ApplyCorrelationCtrl.ClickEvent +=
                new ClickDelegate(DoNukeSharp);
            UpdateStatusItems();
        }

        protected void DoRepairScript(System.EventArgs e)
        {
            imgWnd im = ActiveImageWindow();
            if (im == null)
            {
                return;
            }
            Guid iKey = im.Identifier;
            String imgFileNameFull = im.FileNameFull;

            SetupScriptItems(im);

            gIScripts.Cleaner(gBatchProcess);

            PrepareUIForScriptRun();

            bool bAborted = !gBatchProcess.ExecuteScript();

            ScriptPostProcess(bAborted, im, imgFileNameFull, iKey);

            this.ApplyCorrelationCtrl.Text = "Apply";
            this.ApplyCorrelationCtrl.ClickEvent -=
                new ClickDelegate(ScriptAbortBtn_Click);
            this.ApplyCorrelationCtrl.ClickEvent +=
                new ClickDelegate(DoRepairScript);
            UpdateStatusItems();
        }

        protected void DoTrellis(System.EventArgs e)
        {
            imgWnd im = ActiveImageWindow();
            if (im == null)
            {
                return;
            }
            Guid iKey = im.Identifier;
            String imgFileNameFull = im.FileNameFull;

            SetupScriptItems(im);

            gIScripts.BruteForceGradedScript(gBatchProcess, false,
                (float)SharpnessTB.Value);

            PrepareUIForScriptRun();

            bool bAborted = !gBatchProcess.ExecuteScript();

            ScriptPostProcess(bAborted, im, imgFileNameFull, iKey);

            this.ApplyCorrelationCtrl.Text = "Apply";
            this.ApplyCorrelationCtrl.ClickEvent -=
                new ClickDelegate(ScriptAbortBtn_Click);
            this.ApplyCorrelationCtrl.ClickEvent +=
                new ClickDelegate(DoTrellis);
            UpdateStatusItems();
        }

        protected void DoIntensiveRepair(System.EventArgs e)
        {
            imgWnd im = ActiveImageWindow();
            if (im == null)
            {
                return;
            }
            Guid iKey = im.Identifier;
            String imgFileNameFull = im.FileNameFull;

            SetupScriptItems(im);

            gIScripts.IntensiveRepairFilter(gBatchProcess);

            PrepareUIForScriptRun();

            bool bAborted = ! gBatchProcess.ExecuteScript();

            ScriptPostProcess(bAborted, im, imgFileNameFull, iKey);

            this.ApplyCorrelationCtrl.Text = "Apply";
            this.ApplyCorrelationCtrl.ClickEvent -=
                new ClickDelegate(ScriptAbortBtn_Click);
            this.ApplyCorrelationCtrl.ClickEvent +=
                new ClickDelegate(DoIntensiveRepair);
            UpdateStatusItems();
        }

        protected void DoVerySubtleNR(System.EventArgs e)
        {
            imgWnd im = ActiveImageWindow();
            if (im == null)
            {
                return;
            }
            Guid iKey = im.Identifier;
            String imgFileNameFull = im.FileNameFull;

            SetupScriptItems(im);

            gIScripts.VerySubtleNR(gBatchProcess);

            PrepareUIForScriptRun();

            bool bAborted = !gBatchProcess.ExecuteScript();

            ScriptPostProcess(bAborted, im, imgFileNameFull, iKey);

            this.ApplyCorrelationCtrl.Text = "Apply";
            this.ApplyCorrelationCtrl.ClickEvent -=
                new ClickDelegate(ScriptAbortBtn_Click);
            this.ApplyCorrelationCtrl.ClickEvent +=
                new ClickDelegate(DoVerySubtleNR);
            UpdateStatusItems();
        }

        protected void DoUltraSubtleNR(System.EventArgs e)
        {
            imgWnd im = ActiveImageWindow();
            if (im == null)
            {
                return;
            }
            Guid iKey = im.Identifier;
            String imgFileNameFull = im.FileNameFull;

            SetupScriptItems(im);

            gIScripts.UltraLightNR(gBatchProcess);

            PrepareUIForScriptRun();

            bool bAborted = !gBatchProcess.ExecuteScript();

            ScriptPostProcess(bAborted, im, imgFileNameFull, iKey);

            this.ApplyCorrelationCtrl.Text = "Apply";
            this.ApplyCorrelationCtrl.ClickEvent -=
                new ClickDelegate(ScriptAbortBtn_Click);
            this.ApplyCorrelationCtrl.ClickEvent +=
                new ClickDelegate(DoUltraSubtleNR);
            UpdateStatusItems();
        }

        protected void DoWhiteBalance(System.EventArgs e)
        {
            imgWnd im = ActiveImageWindow();
            if (im == null)
            {
                return;
            }
            Guid iKey = im.Identifier;
            String imgFileNameFull = im.FileNameFull;

            SetupScriptItems(im);

            BatchStep stp = new BatchStep(StepType.WhiteBalance);
            gBatchProcess.AddStep(stp);

            PrepareUIForScriptRun();

            bool bAborted = !gBatchProcess.ExecuteScript();

            ScriptPostProcess(bAborted, im, imgFileNameFull, iKey);

            this.ApplyCorrelationCtrl.Text = "Apply";
            this.ApplyCorrelationCtrl.ClickEvent -=
                new ClickDelegate(ScriptAbortBtn_Click);
            this.ApplyCorrelationCtrl.ClickEvent +=
                new ClickDelegate(DoWhiteBalance);
            UpdateStatusItems();
        }

        protected void DoDeBrighten(System.EventArgs e)
        {
            imgWnd im = ActiveImageWindow();
            if (im == null)
            {
                return;
            }
            Guid iKey = im.Identifier;
            String imgFileNameFull = im.FileNameFull;

            bool maxPerf = false;
            if (MaxPerfChk.Checked)
            {
                maxPerf = true;
                CPUTB.Value = 66;
                MaxPerfChk.Checked = false;
                CPUReadOut.Text = CPUTB.Value.ToString();
            }
            SetupScriptItems(im);

            BatchStep stp = new BatchStep(StepType.DeBrighten);
            stp.fFilterPower = (float)(Convert.ToDouble(SharpnessTB.Value) / 100.0);
            stp.FilterSize = 65;
            gBatchProcess.AddStep(stp);

            PrepareUIForScriptRun();

            bool bAborted = !gBatchProcess.ExecuteScript();

            ScriptPostProcess(bAborted, im, imgFileNameFull, iKey);

            this.ApplyCorrelationCtrl.Text = "Apply";
            this.ApplyCorrelationCtrl.ClickEvent -=
                new ClickDelegate(ScriptAbortBtn_Click);
            this.ApplyCorrelationCtrl.ClickEvent +=
                new ClickDelegate(DoDeBrighten);
            UpdateStatusItems();
            if (maxPerf)
            {
                MaxPerfChk.Checked = true;
            }
        }

        protected void DoSharpCycle(System.EventArgs e)
        {
            imgWnd im = ActiveImageWindow();
            if (im == null)
            {
                return;
            }
            Guid iKey = im.Identifier;
            String imgFileNameFull = im.FileNameFull;

            SetupScriptItems(im);
            CalculateAutoSettings(im.Bitmap.Size);
            int rad;
            if (SharpnessTB.Value == 1)
            {
                gIScripts.NiceSharpen(gBatchProcess, gChineeseBoxFSizeDefault, gSmartSharpFSizeDefault);
            }
            else // two passes
            {
                rad = (int)(gChineeseBoxFSizeDefault * 0.66f);
                if (rad < 8)
                    rad = 8;
                gIScripts.YetAnotherSharpScript(gBatchProcess, rad);
            }
            PrepareUIForScriptRun();

            bool bAborted = !gBatchProcess.ExecuteScript();

            ScriptPostProcess(bAborted, im, imgFileNameFull, iKey);

            this.ApplyCorrelationCtrl.Text = "Apply";
            this.ApplyCorrelationCtrl.ClickEvent -=
                new ClickDelegate(ScriptAbortBtn_Click);
            this.ApplyCorrelationCtrl.ClickEvent +=
                new ClickDelegate(DoSharpCycle);
            UpdateStatusItems();
        }

        protected void DoSoftFocus(System.EventArgs e)
        {
            imgWnd im = ActiveImageWindow();
            if (im == null)
            {
                return;
            }
            Guid iKey = im.Identifier;
            String imgFileNameFull = im.FileNameFull;

            SetupScriptItems(im);

            gIScripts.SoftFocusFilter(gBatchProcess, true);

            PrepareUIForScriptRun();

            bool bAborted = !gBatchProcess.ExecuteScript();

            ScriptPostProcess(bAborted, im, imgFileNameFull, iKey);

            this.ApplyCorrelationCtrl.Text = "Apply";
            this.ApplyCorrelationCtrl.ClickEvent -=
                new ClickDelegate(ScriptAbortBtn_Click);
            this.ApplyCorrelationCtrl.ClickEvent +=
                new ClickDelegate(DoSoftFocus);
            UpdateStatusItems();
        }

        protected void DoIntensiveOptimization(System.EventArgs e)
        {
            imgWnd im = ActiveImageWindow();
            if (im == null)
            {
                return;
            }
            Guid iKey = im.Identifier;
            String imgFileNameFull = im.FileNameFull;

            SetupScriptItems(im);

            Sharpness sPower = Sharpness.Repair;
            switch (SharpnessTB.Value)
            {
                case 1:
                    sPower = Sharpness.SubPixel;
                    break;
                case 2:
                    sPower = Sharpness.SubPixelLight;
                    break;
                case 3:
                    sPower = Sharpness.Once;
                    break;
                case 4:
                    sPower = Sharpness.Repair;
                    break;
                case 5:
                    sPower = Sharpness.RepairLight;
                    break;
                default:
                    sPower = Sharpness.Repair;
                    break;
            }
            gIScripts.PlanE(gBatchProcess, false, sPower, 0.85);

            PrepareUIForScriptRun();

            bool bAborted = !gBatchProcess.ExecuteScript();

            ScriptPostProcess(bAborted, im, imgFileNameFull, iKey);

            this.ApplyCorrelationCtrl.Text = "Apply";
            this.ApplyCorrelationCtrl.ClickEvent -=
                new ClickDelegate(ScriptAbortBtn_Click);
            this.ApplyCorrelationCtrl.ClickEvent +=
                new ClickDelegate(DoIntensiveOptimization);
            UpdateStatusItems();
        }

    }
}
