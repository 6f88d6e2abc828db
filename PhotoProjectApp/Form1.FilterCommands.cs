/*
 * Turns filter commands into MyLibrary.BatchStep objects and runs each one on the current image
 * through ApplyImageEnhancement. Each Do*_Click handler fills the step from FilterSizeTrackBar,
 * SigmaUD and UseYUVChk, or from fixed numbers. It then points ApplyCorrelationCtrl's click at
 * AbortFilter and sets its caption to Abort for the length of the run. Afterwards it clears
 * gAbortFilter, puts back the Apply caption and its own handler, and most handlers then force a
 * full garbage collection. The three ImageWindow_BlendWith*Cmd handlers drive one composite
 * handler at a fixed weight of 0.5. Around that call they save and restore the track bar range,
 * its value and the button's first click delegate.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PhotoProjectApp
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form
	{
        // ----- Section: Image enhancement filter ---------------------------------
        internal void DoSmartSharp_Click(System.EventArgs e)
        {
            // Runs the SmartSharp step on the current image. Every Do*_Click handler below follows
            // the same sequence: build a step, hand the button's click to AbortFilter while
            // ApplyImageEnhancement runs, then give the button back. The EventArgs argument is
            // never read in any of them.
            MyLibrary.BatchStep Step;
            // The step type chooses the filter; the assignments that follow fill its parameters
            // from the form controls at the moment of the click.
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.SmartSharp);
            // For this filter the track bar sets the kernel size field FilterSize, while the
            // floating strength comes from SigmaUD cast to float, so a SigmaUD reading of 1.5
            // becomes 1.5f.
            Step.FilterSize = FilterSizeTrackBar.Value;
            Step.fFilterPower = (float)SigmaUD.Value;
            // iFilterPower is a fixed 24 here rather than a control value, so moving the track bar
            // changes only FilterSize for SmartSharp.
            Step.iFilterPower = 24;
            // The bool is copied into the step, so toggling the checkbox while the filter runs
            // does not change this step.
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            // The handler detaches itself before attaching AbortFilter; if it stayed attached, a
            // click during the run would fire both handlers and start this filter again. Removing
            // with a fresh delegate instance works because delegates compare equal by target and
            // method.
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoSmartSharp_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            // The caption changes before the call so the button reads Abort for the whole run.
            ApplyCorrelationCtrl.Text = "Abort";
            // The call is synchronous; the restore steps below run only after
            // ApplyImageEnhancement returns.
            ApplyImageEnhancement(Step);

            // gAbortFilter is cleared after the run. A flag set by an Abort click therefore does
            // not stay set when the next filter is started from this button.
            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            // The restore mirrors the setup in reverse: caption first, then AbortFilter is removed
            // before this handler is re-added, so the button again starts SmartSharp.
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoSmartSharp_Click);
            // The first collection finds unreachable objects and queues those with finalizers,
            // WaitForPendingFinalizers lets the finalizers run, and the second collection reclaims
            // what the finalizers released.
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Runs the ChineeseBoxSharp step. Here the track bar value goes to iFilterPower, not
        /// FilterSize, and SigmaUD is not read.
        /// </summary>
        internal void DoChineeseBox_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.ChineeseBoxSharp);
            Step.iFilterPower = FilterSizeTrackBar.Value;
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            // Same swap as in DoSmartSharp_Click, keyed to this method, so the restore below
            // reattaches this filter and no other.
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoChineeseBox_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoChineeseBox_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }


        /// <summary>
        /// Runs the DumbSharp step with the track bar value as iFilterPower and the YUV choice
        /// taken from the checkbox.
        /// </summary>
        internal void DoVariableSharp1_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.DumbSharp);
            Step.iFilterPower = FilterSizeTrackBar.Value;
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoVariableSharp1_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoVariableSharp1_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Runs the SharpenStd step with the track bar value as iFilterPower.
        /// </summary>
        internal void DoVariableSharp2_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.SharpenStd);
            Step.iFilterPower = FilterSizeTrackBar.Value;
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoVariableSharp2_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoVariableSharp2_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }


        /// <summary>
        /// Builds the same SharpenStd step from the same controls as DoVariableSharp2_Click; only
        /// the handler it hands back to the button differs.
        /// </summary>
        internal void DoSharpLite_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.SharpenStd);
            Step.iFilterPower = FilterSizeTrackBar.Value;
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoSharpLite_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoSharpLite_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Runs GaussianBlur with the same two control-driven parameters as SmartSharp: FilterSize
        /// from the track bar and fFilterPower from SigmaUD. It sets no iFilterPower, which keeps
        /// whatever value the BatchStep constructor gives it.
        /// </summary>
        internal void DoGaussianBlur_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.GaussianBlur);
            Step.FilterSize = FilterSizeTrackBar.Value;
            Step.fFilterPower = (float)SigmaUD.Value;
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoGaussianBlur_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoGaussianBlur_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Runs the Blur step, which takes no parameter but the YUV checkbox, so the track bar and
        /// SigmaUD settings have no effect on it.
        /// </summary>
        internal void DoBlur_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.Blur);
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoBlur_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoBlur_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Runs the Repair step with a fractional strength taken from the track bar.
        /// </summary>
        internal void DoRepair_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.Repair);
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;
            // The cast to float happens before the division, so a track bar value of 37 gives 0.37
            // instead of the 0 that integer division would give.
            Step.fFilterPower = (float)FilterSizeTrackBar.Value / 100;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoRepair_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoRepair_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Runs the Smooth step with the track bar value as iFilterPower.
        /// </summary>
        internal void DoSmooth_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.Smooth);
            Step.iFilterPower = FilterSizeTrackBar.Value;
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoSmooth_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoSmooth_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Runs the Mean step with the track bar value as iFilterPower.
        /// </summary>
        internal void DoMean_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.Mean);
            Step.iFilterPower = FilterSizeTrackBar.Value;
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoMean_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoMean_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Runs the Median step with the track bar value as iFilterPower.
        /// </summary>
        internal void DoMedian_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.Median);
            Step.iFilterPower = FilterSizeTrackBar.Value;
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoMedian_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoMedian_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Runs the ConservativeSmooth step with the track bar value as iFilterPower.
        /// </summary>
        internal void DoConservativeSmooth_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.ConservativeSmooth);
            Step.iFilterPower = FilterSizeTrackBar.Value;
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoConservativeSmooth_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoConservativeSmooth_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }


        /// <summary>
        /// Runs the Paint step with the track bar value as iFilterPower. Use_YUV_ColorSpace is
        /// never assigned, so the checkbox has no effect and the constructor's value stands.
        /// </summary>
        internal void DoOilPaint_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.Paint);
            Step.iFilterPower = FilterSizeTrackBar.Value;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoOilPaint_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoOilPaint_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Runs the Jitter step. Like the paint handler it reads only the track bar and leaves
        /// Use_YUV_ColorSpace at the constructor's value.
        /// </summary>
        internal void DoJitter_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.Jitter);
            Step.iFilterPower = FilterSizeTrackBar.Value;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoJitter_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoJitter_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }


        /// <summary>
        /// Runs Deinterlace3x3 with iFilterPower fixed at 4, so the track bar position is ignored.
        /// </summary>
        internal void DoDeinterlaceStd_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.Deinterlace3x3);
            Step.iFilterPower = 4;
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoDeinterlaceStd_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoDeinterlaceStd_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Uses the same Deinterlace3x3 step type with iFilterPower fixed at 3, again ignoring the
        /// track bar.
        /// </summary>
        internal void DoDeinterlace3x3Fixed2_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.Deinterlace3x3);
            Step.iFilterPower = 3;
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoDeinterlace3x3Fixed2_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoDeinterlace3x3Fixed2_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Runs Deinterlace5x5Intense with iFilterPower fixed at 9.
        /// </summary>
        internal void DoDeinterlace5x5_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.Deinterlace5x5Intense);
            Step.iFilterPower = 9;
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoDeinterlace5x5_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoDeinterlace5x5_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Runs the Deinterlace5x5 step with iFilterPower taken from the track bar instead of a
        /// fixed number.
        /// </summary>
        internal void DoDeinterlace5x5Light_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.Deinterlace5x5);
            Step.iFilterPower = FilterSizeTrackBar.Value;
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoDeinterlace5x5Light_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoDeinterlace5x5Light_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Shares the step type of the two fixed-power 3x3 handlers above but takes iFilterPower
        /// from the track bar. A track bar value of 4 therefore builds the same step as
        /// DoDeinterlaceStd_Click.
        /// </summary>
        internal void DoDeinterlaceVariable3x3_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.Deinterlace3x3);
            Step.iFilterPower = FilterSizeTrackBar.Value;
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoDeinterlaceVariable3x3_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoDeinterlaceVariable3x3_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Runs the LightDeinterlace step with the track bar value as iFilterPower.
        /// </summary>
        internal void DoDeinterlaceVariableLight3x3_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.LightDeinterlace);
            Step.iFilterPower = FilterSizeTrackBar.Value;
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoDeinterlaceVariableLight3x3_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoDeinterlaceVariableLight3x3_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }


        /// <summary>
        /// Runs Dilate. As with GaussianBlur, the track bar feeds FilterSize rather than
        /// iFilterPower.
        /// </summary>
        internal void DoDilate_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.Dilate);
            Step.FilterSize = FilterSizeTrackBar.Value;
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoDilate_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoDilate_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Runs Erode, filled from the same controls as DoDilate_Click.
        /// </summary>
        internal void DoErode_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.Erode);
            Step.FilterSize = FilterSizeTrackBar.Value;
            Step.Use_YUV_ColorSpace = UseYUVChk.Checked;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoErode_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoErode_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Runs CompositeToOriginal with a weight of the track bar value divided by 100.
        /// ImageWindow_BlendWithOrigCmd calls it directly with the value set to 50, which gives a
        /// weight of 0.5.
        /// </summary>
        private void DoCompositeWithOriginal_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.CompositeToOriginal);
            Step.fFilterPower = (float)FilterSizeTrackBar.Value / 100;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoCompositeWithOriginal_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoCompositeWithOriginal_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Runs the Blend step against the picked image. It is the one Do*_Click handler here that
        /// returns without forcing a garbage collection.
        /// </summary>
        private void DoCompositeWithPickedImage_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.Blend);
            // The blend weight against the picked image is the track bar value divided by 100.
            Step.fFilterPower = (float)FilterSizeTrackBar.Value / 100;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoCompositeWithPickedImage_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoCompositeWithPickedImage_Click);
        }

        /// <summary>
        /// Runs CompositeToClipBoard with a weight of the track bar value divided by 100.
        /// ImageWindow_BlendWithClipboardCmd calls it directly with the value at 50, which gives
        /// 0.5.
        /// </summary>
        private void DoCompositeToClipboard_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.CompositeToClipBoard);
            Step.fFilterPower = (float)FilterSizeTrackBar.Value / 100;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoCompositeToClipboard_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);

            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoCompositeToClipboard_Click);
            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Runs the UndoSome step weighted by the track bar value divided by 100.
        /// ImageWindow_BlendWithLastEditCmd calls it with the value at 50, which gives 0.5.
        /// </summary>
        private void DoCompositeWithLastEdit_Click(System.EventArgs e)
        {
            MyLibrary.BatchStep Step;
            Step = new MyLibrary.BatchStep(MyLibrary.StepType.UndoSome);
            Step.fFilterPower = (float)FilterSizeTrackBar.Value / 100;

            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(DoCompositeWithLastEdit_Click);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.Text = "Abort";
            ApplyImageEnhancement(Step);
            if (gAbortFilter)
            {
                gAbortFilter = false;
            }
            ApplyCorrelationCtrl.Text = "Apply";
            ApplyCorrelationCtrl.ClickEvent -= new ClickDelegate(AbortFilter);
            ApplyCorrelationCtrl.ClickEvent += new ClickDelegate(DoCompositeWithLastEdit_Click);

            GC.Collect(); GC.WaitForPendingFinalizers(); GC.Collect();
        }

        /// <summary>
        /// Blends with the clipboard at a fixed weight without disturbing the window's controls. It
        /// saves the track bar range, value and click handler, runs DoCompositeToClipboard_Click at
        /// 50, then puts everything back. The sender and e arguments are not read.
        /// </summary>
        protected void ImageWindow_BlendWithClipboardCmd(object sender, System.EventArgs e)
        {
            // If window doesn't have track bar, bail out
            if (FilterSizeTrackBar == null)
            {
                return;
            }

            // Save current min/max for the control
            int SaveMin = FilterSizeTrackBar.Minimum;
            int SaveMax = FilterSizeTrackBar.Maximum;
            // And value.
            int SaveValue = FilterSizeTrackBar.Value;


            // Save current delegate
            Delegate[] TempDelegates = new Delegate[1];
            // The array starts as one null element so the restore step can test element 0 even
            // when no handler was attached.
            TempDelegates[0] = null;
            if (ApplyCorrelationCtrl != null)
            {
                // The array is replaced only when handlers exist. With several handlers attached,
                // only the first of them is reattached at the end.
                if (ApplyCorrelationCtrl.GetClickInvocationCount() != 0)
                {
                    TempDelegates = ApplyCorrelationCtrl.GetClickInvocationList();	//"GetInvocationList" returns an array of delegate objects
                }
                // The clear comes before the composite handler runs. Otherwise the previously
                // attached filter handler would stay subscribed next to AbortFilter and fire on an
                // Abort click, and afterwards the button would hold both it and the composite
                // handler.
                ApplyCorrelationCtrl.ClearClickDelegates();
            }

            // First, adjust trax to provide value between 1 to 100.
            SetMinMaxTrax(1, 100);
            
            // And blend in the middle.
            FilterSizeTrackBar.Value = 50;

            // And do the work.
            DoCompositeToClipboard_Click(new EventArgs());

            // Restore data
            SetMinMaxTrax(SaveMin, SaveMax);
            // The saved value is written back only after the old range is restored, because a
            // saved value such as 150 would lie outside the 1 to 100 range set for the blend.
            FilterSizeTrackBar.Value = SaveValue;

            // Restore old delegates
            ApplyCorrelationCtrl.ClearClickDelegates();
            // The clear above has just removed the composite handler that the called method
            // reattached. If nothing was saved, element 0 is still null and the button is left
            // with no click handler.
            if (TempDelegates[0] != null)
            {
                // The saved entry is cast back to ClickDelegate because the event accepts only
                // that delegate type, not the base Delegate.
                ApplyCorrelationCtrl.ClickEvent += (ClickDelegate)TempDelegates[0];
            }

        }

        /// <summary>
        /// Follows the same save, blend-at-50 and restore sequence as
        /// ImageWindow_BlendWithClipboardCmd, but calls DoCompositeWithLastEdit_Click, so the
        /// UndoSome step runs with an fFilterPower of 0.5.
        /// </summary>
        protected void ImageWindow_BlendWithLastEditCmd(object sender, System.EventArgs e)
        {
            // If window doesn't have track bar, bail out
            if (FilterSizeTrackBar == null)
            {
                return;
            }

            // Save current min/max for the control
            int SaveMin = FilterSizeTrackBar.Minimum;
            int SaveMax = FilterSizeTrackBar.Maximum;
            // And value.
            int SaveValue = FilterSizeTrackBar.Value;


            // Save current delegate
            Delegate[] TempDelegates = new Delegate[1];
            TempDelegates[0] = null;
            if (ApplyCorrelationCtrl != null)
            {
                if (ApplyCorrelationCtrl.GetClickInvocationCount() != 0)
                {
                    TempDelegates = ApplyCorrelationCtrl.GetClickInvocationList();	//"GetInvocationList" returns an array of delegate objects
                }
                ApplyCorrelationCtrl.ClearClickDelegates();
            }

            // First, adjust trax to provide value between 1 to 100.
            if (ApplyCorrelationCtrl != null)
            {
                ApplyCorrelationCtrl.ClearClickDelegates();
            }
            // With the range at 1 to 100, the value of 50 set next is divided by 100 in the called
            // handler, giving a blend weight of 0.5.
            SetMinMaxTrax(1, 100);
            
            // And blend in the middle.
            FilterSizeTrackBar.Value = 50;


            // And do the work.
            DoCompositeWithLastEdit_Click(new EventArgs());

            // Restore data
            SetMinMaxTrax(SaveMin, SaveMax);
            // Restored after the saved range so the saved value is valid for the track bar again.
            FilterSizeTrackBar.Value = SaveValue;

            // Restore old delegates
            ApplyCorrelationCtrl.ClearClickDelegates();
            // Only the first saved handler is put back; with none saved the button keeps no click
            // handler.
            if (TempDelegates[0] != null)
            {
                Delegate TempN = TempDelegates[0];
                // The cast recovers the typed delegate that the event's += needs.
                ClickDelegate TempN2 = (ClickDelegate)TempN;
                ApplyCorrelationCtrl.ClickEvent += TempN2;
            }
        }

        /// <summary>
        /// Blends with the original image at a weight of 0.5 by calling
        /// DoCompositeWithOriginal_Click. The track bar range, value and the button's first click
        /// handler are restored afterwards, as in the other two blend commands.
        /// </summary>
        protected void ImageWindow_BlendWithOrigCmd(object sender, System.EventArgs e)
        {
            // If window doesn't have track bar, bail out
            if (FilterSizeTrackBar == null)
            {
                return;
            }

            // Save current min/max for the control
            int SaveMin = FilterSizeTrackBar.Minimum;
            int SaveMax = FilterSizeTrackBar.Maximum;
            // And value.
            int SaveValue = FilterSizeTrackBar.Value;


            // Save current delegate
            Delegate[] TempDelegates = new Delegate[1];
            TempDelegates[0] = null;
            if (ApplyCorrelationCtrl != null)
            {
                if (ApplyCorrelationCtrl.GetClickInvocationCount() != 0)
                {
                    TempDelegates = ApplyCorrelationCtrl.GetClickInvocationList();	//"GetInvocationList" returns an array of delegate objects
                }
                ApplyCorrelationCtrl.ClearClickDelegates();
            }

            if (ApplyCorrelationCtrl != null)
            {
                ApplyCorrelationCtrl.ClearClickDelegates();
            }

            // First, adjust trax to provide value between 1 to 100.
            SetMinMaxTrax(1, 100);
            
            // And blend in the middle.
            FilterSizeTrackBar.Value = 50;

            // And do the work.
            DoCompositeWithOriginal_Click(new EventArgs());

            // Restore data
            SetMinMaxTrax(SaveMin, SaveMax);
            // The value is written back after the range is restored, since it was read under the
            // old range.
            FilterSizeTrackBar.Value = SaveValue;

            // Restore old delegates
            ApplyCorrelationCtrl.ClearClickDelegates();
            // The clear has removed the handler left by DoCompositeWithOriginal_Click; only a
            // saved first handler is reattached here.
            if (TempDelegates[0] != null)
            {
                Delegate TempN = TempDelegates[0];
                ClickDelegate TempN2 = (ClickDelegate)TempN;
                ApplyCorrelationCtrl.ClickEvent += TempN2;
            }
        }
    }
}
