/*
 * Applies the filter, blend or sharpen step named by a BatchStep to the active image window, or to
 * its selection, and keeps the per-image undo and redo stacks. ApplyImageEnhancement chooses the
 * source bitmap and builds a ModelProcessor for the step. A Reiterator then runs it in time slices
 * through DoImageProc or PerformSmartSharp; these pump UI events between slices and stop once
 * gAbortFilter is set. On success DoPostProcessing pushes the previous image for undo and writes
 * the result back. When LuminaChk is checked, one BatchProcess analyses the image before filtering
 * and is reused by DoRestoreLumina afterwards, so that shared field must live across the whole
 * call.
 */
using System;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Security;
using System.Runtime.InteropServices;
using MyLibrary;
using MediaControl;
using ImgWindow;

namespace PhotoProjectApp
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Runs one enhancement step on the active window; every branch that finishes without abort
		/// ends in DoPostProcessing, while guarded branches only set an error text in SS_LastFilter
		/// and leave the image untouched.
		/// </summary>
		private void ApplyImageEnhancement(BatchStep bs)
		{
			ModelProcessor mp;
			Reiterator rit; 
			Bitmap processBitmap;
			string fName = "";
			imgWnd currentImgControl = ActiveImageWindow();
			fName = GetCurrentImageFileName();
			//set the process priority less than normal so accessing the drive is not obstructed
			AppPriority.SetAppPriority(System.Diagnostics.ProcessPriorityClass.BelowNormal);

			// With a selection, only the selected pixels are filtered; gSelectionRectangle and
			// gFilterAppliedToSelection are read later by DoPostProcessing to paste the result
			// back into the same rectangle.
			if(currentImgControl.SelectionExists)
			{
				gSelectionRectangle = currentImgControl.GetSelectionRectangle();			
				if(gSelectionRectangle == Rectangle.Empty)
				{
					return;
				}
			
				processBitmap = currentImgControl.GetSelection();
				if(processBitmap == null)
				{
					return;
				}
				gFilterAppliedToSelection = true;
			}
			else
			{
				// A copy is filtered so the displayed bitmap stays intact during processing; this
				// copy also becomes the undo image in DoPostProcessing.
				processBitmap = MyLibrary.Utility.MakeBitmapCopy(currentImgControl.Bitmap);
				gFilterAppliedToSelection = false;
			}
			// Lets the window repaint and handle pending input before the long filter run starts.
			Application.DoEvents();
			ColorSpace cs = null;
			// The status strip holds the progress text written by UpdateFilterProgress, so it is
			// switched on first.
			if(!statusStrip1.Visible)
			{
				ToggleStatusBarOnOffCmd();
			}
			// Runs an ImageAnalytics batch on the source and filters its output instead; the batch
			// object is kept in gBatchProcessForLuminaCheck because DoRestoreLumina reuses it
			// after the filter, and it is cleared to null only after that restore.
			if(this.LuminaChk.Checked)
			{
				gBatchProcessForLuminaCheck = new BatchProcess(processBitmap,currentImgControl.FileNameFull);
				BatchStep bsl = new BatchStep(StepType.ImageAnalytics);
				bsl.SearchDiskPrimaryOriginal = true;
				this.gBatchProcessForLuminaCheck.AddStep(bsl);
				this.gBatchProcessForLuminaCheck.MaximumPerformance = true;
				this.gBatchProcessForLuminaCheck.TemporaryFileDirectory = GetBatchTempFolderPath();
				this.gBatchProcessForLuminaCheck.ExecuteScript();
				processBitmap = gBatchProcessForLuminaCheck.FinishedImage;
			}			
			// Every applicator built below reads from this shared wrapper of processBitmap.
			this.gBPlus = new BitmapPlusRGB(processBitmap);
			// The identifier keys both the undo stack and the window that receives the result.
			Guid imageKey = currentImgControl.Identifier;
			switch(bs.Function)
			{
				case StepType.SmartSharp:
					this.SS_LastFilter.Text = "Enhance Edges";
					// PerformSmartSharp returns null when aborted, so the result is used only
					// while gAbortFilter is still false.
					Bitmap sharpenedBitmap = PerformSmartSharp(bs, processBitmap);
					if(!gAbortFilter)
					{
						if(this.LuminaChk.Checked)
						{
							DoPostProcessing(DoRestoreLumina(sharpenedBitmap), imageKey, fName, currentImgControl, processBitmap);
							this.Cursor = Cursors.Default;
							gBatchProcessForLuminaCheck = null;
						}
						else
						{
							DoPostProcessing(sharpenedBitmap, imageKey, fName, currentImgControl, processBitmap);
						}
					}
					break;
				case StepType.UnSharp:
					this.SS_LastFilter.Text = "Sharp";
					// Kernel cases follow one pattern: build a KernelBase, wrap it in a
					// KernelApplicator over gBPlus, and hand both to DoStandardFiltlerProcs.
					KernelBase kb = new UnSharp(bs.FilterSize, bs.fFilterPower);
					ProcessState pState = new ProcessState();
					mp = new KernelApplicator(this.gBPlus,kb, pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.ChineeseBoxSharp:
					this.SS_LastFilter.Text = "Chineese Box";
					kb = new ChineeseBoxSharp(bs.iFilterPower);
					pState = new ProcessState();
					mp = new KernelApplicator(this.gBPlus,kb, pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.DumbSharp:
					this.SS_LastFilter.Text = "Sharpen CGauss";
					kb = new CGaussSharpen(bs.iFilterPower);
					pState = new ProcessState();
					mp = new KernelApplicator(this.gBPlus,kb,pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.SharpenStd:
					this.SS_LastFilter.Text = "Sharpen";
					kb = new CGaussSharpen(bs.iFilterPower);
					pState = new ProcessState();
					mp = new KernelApplicator(this.gBPlus,kb,pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.GaussianBlur:
					this.SS_LastFilter.Text = "Blur Gauassian";
					kb = new GaussianBlur(bs.FilterSize, bs.fFilterPower);
					pState = new ProcessState();
					mp = new KernelApplicator(this.gBPlus,kb,pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.Blur:
					this.SS_LastFilter.Text = "Blur";
					kb = new Blur5x5();
					pState = new ProcessState();
					mp = new KernelApplicator(this.gBPlus,kb,pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.Repair:
					this.SS_LastFilter.Text = "Disolve noise";
					pState = new ProcessState();
					// Non-kernel processors carry their own algorithm, so kb is passed as null.
					kb = null;
					mp = new RepairFilter(this.gBPlus,bs.fFilterPower,pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.Smooth:
					this.SS_LastFilter.Text = "Smooth";
					kb = new Smooth(bs.iFilterPower);
					pState = new ProcessState();
					mp = new KernelApplicator(this.gBPlus,kb,pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.Mean:
					this.SS_LastFilter.Text = "Average";
					kb = new MeanKernel(bs.iFilterPower,1);
					pState = new ProcessState();
					mp = new KernelApplicator(this.gBPlus,kb,pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.Median:
					this.SS_LastFilter.Text = "Median";
					pState = new ProcessState();
					kb = null;
					mp = new MedianApplicator(this.gBPlus,bs.iFilterPower,pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.ConservativeSmooth:
					this.SS_LastFilter.Text = "Consrv Smooth";
					pState = new ProcessState();
					kb = null;
					mp = new ConSmoothApplicator(this.gBPlus,bs.iFilterPower, pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.Paint:
					this.SS_LastFilter.Text = "Oil Painting";
					pState = new ProcessState();
					kb = null;
					mp = new OilPaintApplicator(this.gBPlus,bs.iFilterPower, pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.Jitter:
					this.SS_LastFilter.Text = "Jitter";
					pState = new ProcessState();
					kb = null;
					// JitterApplicator takes a short, so the step's integer power is narrowed
					// here.
					mp = new JitterApplicator(this.gBPlus,(short)bs.iFilterPower, pState);					
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.Deinterlace3x3:
					this.SS_LastFilter.Text = "Deinterlace";
					pState = new ProcessState();
					kb = new Deinterlace3x3(bs.iFilterPower);
					mp = new KernelApplicator(this.gBPlus,kb, pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.LightDeinterlace:
					this.SS_LastFilter.Text = "Deinterlace";
					pState = new ProcessState();
					kb = new LightDeinterlace(bs.iFilterPower);
					mp = new KernelApplicator(this.gBPlus,kb, pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.Deinterlace5x5:
					this.SS_LastFilter.Text = "Deinterlace";
					pState = new ProcessState();
					kb = new Deinterlace5x5(bs.iFilterPower);
					mp = new KernelApplicator(this.gBPlus,kb, pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.Deinterlace5x5Intense:
					this.SS_LastFilter.Text = "Deinterlace";
					// This variant uses a fixed value of 9 and does not read the step's power.
					kb = new Deinterlace5x5Classic(9);
					pState = new ProcessState();
					mp = new KernelApplicator(this.gBPlus, kb, pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.Dilate:
					this.SS_LastFilter.Text = "Dilate";
					pState = new ProcessState();
					kb = null;
					// Dilate and Erode share one processor type and differ only in direction; both
					// take FilterSize rather than a power.
					mp = new ShiftLumimescense(LuminaShiftDirection.Dilate, this.gBPlus, bs.FilterSize, pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.Erode:
					this.SS_LastFilter.Text = "Erode";
					pState = new ProcessState();
					kb = null;
					mp = new ShiftLumimescense(LuminaShiftDirection.Erode, this.gBPlus, bs.FilterSize, pState);
					DoStandardFiltlerProcs(processBitmap, kb, mp, pState, bs, imageKey, fName, currentImgControl, cs);
					break;
				case StepType.UndoSome:
					this.SS_LastFilter.Text = "Undo Some%";
					pState = new ProcessState();
					// Without an undo item there is nothing to blend with, so the step ends with
					// only the error text.
					if((this.gUndoRedoStacks.UndoStackEmpty(ActiveImageWindow().Identifier)))
					{
						SS_LastFilter.Text = "Error: No Undo Items";
						break;
					}
					SS_LastFilter.Text = "Undo Some %";
					// The popped undo item supplies the blend source. It is pushed back below, also
					// after an abort, and on success DoPostProcessing then pushes the current
					// image, so undo history keeps both states.
					Bitmap prevImg = this.gUndoRedoStacks.PopUndoStackItem(imageKey).prevImage;				
					// The previous image is the first operand and the current image the second,
					// mixed by fFilterPower.
					mp = new BlendApplicator(new BitmapPlusRGB(prevImg),this.gBPlus,bs.fFilterPower, pState);
					rit = new Reiterator(new OneIteration(mp.ProcessScanLine),bs.CyclesPerTimeSlice,pState,new AbortProc(mp.Abort));
					DoImageProc(rit, null, mp, pState);
					ImageUndoRedoStack.StackItem si = new ImageUndoRedoStack.StackItem();
					si.fileName = ActiveImageWindow().FileNameFull;
					si.id = ActiveImageWindow().Identifier;
					si.prevImage = prevImg;
					this.gUndoRedoStacks.PushUndoStackItemByRedoHandler(si);
					if(!gAbortFilter)
					{
						DoPostProcessing(mp.FinishedImage.Bitmap, imageKey, fName, currentImgControl, processBitmap);
					}
					break;
				case StepType.CompositeToOriginal:
					this.SS_LastFilter.Text = "Re-open Some%";
					pState = new ProcessState();
					string s = currentImgControl.FileNameFull;
					// A new file has nothing on disk to blend with, so the step stops.
					if(currentImgControl.IsTopImageNewFile)
					{
						SS_LastFilter.Text = "ERROR(No Original)";
						break;
					}
					// When asked, the path is replaced by the primary original's path, but only if
					// that original is reported to exist; otherwise the current file on disk is
					// used.
					if(bs.SearchDiskPrimaryOriginal)
					{
						OrigInfo oi = IOExtend.GetInfoOnOriginalFile(s);
						if(oi==OrigInfo.OriginalExists)
						{
							s=IOExtend.GetOriginalFileName(s);
						}
					}
					// The blend source is loaded from disk at its platform path, so it reflects
					// the saved file, not unsaved edits.
					mp = new BlendApplicator(new BitmapPlusRGB((Bitmap)Image.FromFile(MyLibrary.Utility.PlatformPath(s))),this.gBPlus,bs.fFilterPower, pState);
					rit = new Reiterator(new OneIteration(mp.ProcessScanLine),bs.CyclesPerTimeSlice,pState,new AbortProc(mp.Abort));
					DoImageProc(rit, null, mp, pState);
					if(!gAbortFilter)
					{
						DoPostProcessing(mp.FinishedImage.Bitmap, imageKey, fName, currentImgControl, processBitmap);
					}
					break;
				case StepType.CompositeToClipBoard:
					Bitmap cBoardBitmap = null;
					BitmapPlusRGB bClip;
					// The clipboard image is copied before use; any exception while reading it is
					// swallowed, leaving cBoardBitmap null so the step ends without a message.
					if(Clipboard.ContainsImage())
					{
						try
						{
							cBoardBitmap = MyLibrary.Utility.MakeBitmapCopy((Bitmap)Clipboard.GetImage());
						}

						catch{}
						if(cBoardBitmap == null)
						{
							break;
						}
						bClip = new BitmapPlusRGB(cBoardBitmap);
					}
					else
					{
						SS_LastFilter.Text = "ERROR(No Image)";
						break;
					}
					this.SS_LastFilter.Text = "Blend To Clipboard";
					pState = new ProcessState();
					mp = new BlendApplicator(bClip,this.gBPlus,bs.fFilterPower, pState);
					rit = new Reiterator(new OneIteration(mp.ProcessScanLine),bs.CyclesPerTimeSlice,pState,new AbortProc(mp.Abort));
					DoImageProc(rit, null, mp, pState);
					if(!gAbortFilter)
					{
						DoPostProcessing(mp.FinishedImage.Bitmap, imageKey, fName, currentImgControl, processBitmap);
					}
					cBoardBitmap.Dispose();
					break;
				case StepType.Blend:
					// with the image picked from another tab or a file, weighted as the clipboard
					// blend weighs its image; the open image keeps its size
					this.SS_LastFilter.Text = "Blend To Image";
					pState = new ProcessState();
					// Operands are swapped against the other blends and the weight is inverted,
					// e.g. fFilterPower 0.3 passes 0.7 with the open image first.
					mp = new BlendApplicator(this.gBPlus,new BitmapPlusRGB(MyLibrary.Utility.MakeBitmapCopy(gBlendWithBitmap)),1f - bs.fFilterPower, pState);
					rit = new Reiterator(new OneIteration(mp.ProcessScanLine),bs.CyclesPerTimeSlice,pState,new AbortProc(mp.Abort));
					DoImageProc(rit, null, mp, pState);
					if(!gAbortFilter)
					{
						DoPostProcessing(mp.FinishedImage.Bitmap, imageKey, fName, currentImgControl, processBitmap);
					}
					break;
				// These step types do no work here; they only reach the progress reset below.
				case StepType.SmartScriptSharp:
				case StepType.RunScript:
				case StepType.RunServerScript:
				case StepType.EnableGrid:
				case StepType.CopySelection:
				case StepType.PasteSelection:
				case StepType.PrintCenter:
					break;
			}
			// Clears the progress bar after any step, aborted or not.
			progressBarMainForm.Value = 0;	
			//restore the standard process priority
			AppPriority.SetAppPriority(this.gStandardPriority);
		}

		/// <summary>
		/// Runs a prepared processor to completion, then optionally restores lumina, then commits
		/// the result; on abort nothing is committed and undo history is unchanged.
		/// </summary>
		private void DoStandardFiltlerProcs(Bitmap processBitmap, KernelBase kb, ModelProcessor mp, ProcessState ps, BatchStep bs, Guid imageKey, string fName, imgWnd imgControl, ColorSpace cs)
		{
			Bitmap filteredBitmap;
			// Each time slice runs up to CyclesPerTimeSlice scan-line iterations of mp before
			// returning control.
			Reiterator rit = (new Reiterator(new OneIteration(mp.ProcessScanLine),bs.CyclesPerTimeSlice,ps,new AbortProc(mp.Abort)));
			DoImageProc(rit, kb, mp, ps);
			if(!gAbortFilter)
			{
				if(LuminaChk.Checked)
				{
					filteredBitmap = DoRestoreLumina(mp.FinishedImage.Bitmap);
					DoPostProcessing(filteredBitmap, imageKey, fName, imgControl, processBitmap);
					// DoRestoreLumina sets the wait cursor, so it is reset here and the batch
					// released once the restore is done.
					this.Cursor = Cursors.Default;
					gBatchProcessForLuminaCheck = null;
				}
				else
				{
					DoPostProcessing(mp.FinishedImage.Bitmap, imageKey, fName, imgControl, processBitmap);

				}
			}
		}

		/// <summary>
		/// Drives a Reiterator slice by slice on the UI thread; DoEvents between slices keeps the
		/// window responsive and lets an abort command set gAbortFilter, which is checked after
		/// each slice.
		/// </summary>
		public void DoImageProc(Reiterator rit, KernelBase kb, ModelProcessor mp, ProcessState ps)
		{
			while(rit.StillProcessing)
			{
				rit.DoSomeProcessing();
				Application.DoEvents();
				if(gAbortFilter)
				{
					// Stops the processor before returning so its partial result is not used;
					// callers check gAbortFilter themselves.
					rit.Abort();
					return;
				}
				// Progress comes from the processor; the scan-line count is read from the "Y"
				// counter of the shared ProcessState.
				UpdateFilterProgress(mp.Progress,(int)ps.DataCounts.Counters["Y"]);
			}
		}

		/// <summary>
		/// Commits a filter result: pushes an undo item for the state before the filter, then
		/// writes finishedImage into the selection or over the whole image.
		/// </summary>
		private void DoPostProcessing(Bitmap finishedImage, Guid imageKey, string fName, imgWnd imgControl, Bitmap processBitmap)
		{
			ImageUndoRedoStack.StackItem si = new ImageUndoRedoStack.StackItem();
			si.bSavedToDisk = false;
			si.editNumber = 0;
			si.id = imageKey;
			si.prevImage = null;
			if(gFilterAppliedToSelection)
			{
				// For a selection edit the whole current bitmap must be saved, because only the
				// selection rectangle is replaced below.
				Bitmap prevBitmap = imgControl.GetBitmap(imageKey);
				if(prevBitmap != null)
				{
					si.prevImage = MyLibrary.Utility.MakeBitmapCopy(prevBitmap); 
				}
			}
			else
			{
				// For a whole-image edit the bitmap that entered the filter serves as the undo
				// image.
				si.prevImage = processBitmap;
			}
			// An undo item is pushed only when a previous image exists; a null from GetBitmap
			// skips undo but still applies the result.
			if(si.prevImage != null)
			{
				si.tempFileName = "";
				si.fileName = fName;
				this.undoBtn.Visible = true;
				this.undoBtn.Enabled = true;
				gUndoRedoStacks.PushUndoStackItem(si);
				// Marks the last command as Redo, so DoLastDoCmd next performs an undo and toggles
				// back to the pre-filter image.
				gLastDOCmd = LastDoCmd.Redo;
			}

			if(gFilterAppliedToSelection)
			{
				// The selection state is cleared after pasting so a later whole-image filter is
				// not treated as a selection edit.
				imgControl.PasteIntoSelection(finishedImage, gSelectionRectangle, imageKey);
				gFilterAppliedToSelection = false;
				gSelectionRectangle = Rectangle.Empty;
			}
			else
			{

				imgControl.UpdateImage(finishedImage, imageKey, true);
			}
			this.UpdateStatusBarInfo(ActiveImageWindow());
			// Collect, wait for finalizers, collect again, so bitmaps freed by the edit are
			// reclaimed promptly.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
		}
		
		/// <summary>
		/// Reuses the batch that analysed the image before filtering: analytic adjustments are
		/// switched on, the job is reset to the filtered image, and a single NoOp step is run so
		/// the job holds no filter of its own.
		/// </summary>
		private Bitmap DoRestoreLumina(Bitmap finishedImage)
		{
			this.SS_FileName.Text = "Restoring Lumina....";
			this.Cursor = Cursors.WaitCursor;
			Application.DoEvents();
			this.gBatchProcessForLuminaCheck.AnalyticAdjustmentsOn = true;
			this.gBatchProcessForLuminaCheck.ResetJob(finishedImage, false, false);
			BatchStep bs1 = new BatchStep(StepType.NoOp);
			gBatchProcessForLuminaCheck.AddStep(bs1);
			gBatchProcessForLuminaCheck.ExecuteScript();
			return gBatchProcessForLuminaCheck.FinishedImage;
		}


		/// <summary>
		/// progress is a fraction; e.g. 0.4567 becomes 45.67, shown as "45.7%" with the bar set to
		/// 45 by truncation.
		/// </summary>
		private void UpdateFilterProgress(float progress, int currentScanLine)
		{
			double tempp = 100f*progress;
			string s = string.Format("{0:F1}",tempp);
			
			this.progressBarMainForm.Value = (int)tempp;
			this.SS_PercentProg.Text =  s + "%";
		}

		/// <summary>
		/// Three passes: an edge detector over the image, a Gaussian blur of the edge map as 8-bit
		/// gray, then an UnSharp that uses that blurred map as a mask on the colour image; returns
		/// null if aborted in any pass.
		/// </summary>
		protected Bitmap PerformSmartSharp(BatchStep s, Bitmap img)
		{
			// Slices shrink as the filter grows, since each iteration costs more; e.g. 60 cycles
			// with FilterSize 5 gives (int)(60*0.6) = 36, and FilterSize 3 leaves it at 60. This
			// changes the caller's BatchStep.
			s.CyclesPerTimeSlice = (int)(s.CyclesPerTimeSlice * (3f/s.FilterSize));
			Bitmap prevImage = img;
			ProcessState ps = new ProcessState();
			ColorSpace cs = new ColorSpace();
			KernelBase j = new EdgeDetector(0);
			BitmapPlusRGB bRGB = new BitmapPlusRGB(prevImage);
			ModelProcessor mp = new KernelApplicator(bRGB,j, ps);
			if(s.OptimizeForSpeed)
			{
				mp.ApplyOptimization = true;
			}

			if(s.ApplyThreshold)
			{
				mp.ApplyThreshold = true;
				mp.ThresholdValue = s.ThresholdValue;
				mp.ThresholdNegative = s.ThesholdIsLimit;
			}
			// The edge pass uses a fixed slice of 40 iterations rather than the step's setting.
			Reiterator rit = new Reiterator(new OneIteration(mp.ProcessScanLine),40,ps,new AbortProc(mp.Abort));
			while(rit.StillProcessing)
			{
				rit.DoSomeProcessing();
				Application.DoEvents();
				if(gAbortFilter)
				{
					rit.Abort();
					return null;
				}
				UpdateFilterProgress(mp.Progress,(int)ps.DataCounts.Counters["Y"]);
			}
			// The edge result is reduced to a gray byte array that the blur and the final pass
			// read.
			byte[] arr = mp.FinishedImage.ToGrayScaleArr();
			j = new GaussianBlur(s.FilterSize, s.fFilterPower);
			ps = new ProcessState();
			KernalApplicator8BitGray kaReg = new KernalApplicator8BitGray(arr,new Size(mp.FinishedImage.Width, mp.FinishedImage.Height),j,ps);
			rit = new Reiterator(new OneIteration(kaReg.ProcessScanLine),s.CyclesPerTimeSlice,ps,new AbortProc(kaReg.Abort));
			while(rit.StillProcessing)
			{
				rit.DoSomeProcessing();
				Application.DoEvents();
				if(gAbortFilter)
				{
					rit.Abort();
					return null;
				}
				UpdateFilterProgress(kaReg.Progress,(int)ps.DataCounts.Counters["Y"]);
			}
			arr = kaReg.FinishedArr;
			ps = new ProcessState();
			// A zero power falls back to a third of the filter size, e.g. FilterSize 3 gives 0.99.
			if(s.fFilterPower == 0)
			{
				j = new UnSharp(s.FilterSize,(.33f*s.FilterSize));
			}
			else
			{
				j = new UnSharp(s.FilterSize,s.fFilterPower);
			}
			// In YUV mode the source is converted before the last pass and converted back to RGB
			// on return, and UseAltCSpace tells the processor which space it is in.
			if(s.Use_YUV_ColorSpace)
			{
				bRGB = new BitmapPlusRGB(cs.bitmap_RgbToYuv(bRGB.Bitmap));
			}
			mp = new KernelApplicator3Way(bRGB,s.iFilterPower,arr,j, ps);
			if(s.OptimizeForSpeed)
			{
				mp.ApplyOptimization = true;
			}
			if(s.ApplyThreshold)
			{
				mp.ApplyThreshold = true;
				mp.ThresholdValue = s.ThresholdValue;
				mp.ThresholdNegative = s.ThesholdIsLimit;
			}
			mp.UseAltCSpace = s.Use_YUV_ColorSpace;
			rit = new Reiterator(new OneIteration(mp.ProcessScanLine),s.CyclesPerTimeSlice,ps,new AbortProc(mp.Abort));
			
			while(rit.StillProcessing)
			{
				rit.DoSomeProcessing();
				Application.DoEvents();
				if(gAbortFilter)
				{
					rit.Abort();
					return null;
				}
				UpdateFilterProgress(mp.Progress, (int)ps.DataCounts.Counters["Y"]);
			}
			if(s.Use_YUV_ColorSpace)
			{
				return cs.bitmap_YuvToRgb(mp.FinishedImage.Bitmap);
			}
			else
			{
				return mp.FinishedImage.Bitmap;
			}
		}
		
		/// <summary>
		/// Sets the flag that each processing loop checks after every time slice.
		/// </summary>
		private void AbortFilter(EventArgs e)
		{
			gAbortFilter = true;
		}

		private void undoBtn_Click(object sender, System.EventArgs e)
		{
			DoUndoCmd();
		}
		private void redoBtn_Click(object sender, System.EventArgs e)
		{
			DoRedoCmd();
		}
		private void DoUndoCmd()
		{
			// Nothing is done when no undo stacks exist or when no image window is reachable,
			// neither the tab control nor a detached window.
			if(this.gUndoRedoStacks == null || (!this.gTabControl.Visible && gImgWndUnAttached == null))
			{
				return;
			}
			if(this.gUndoRedoStacks.UndoStackEmpty(ActiveImageWindow().Identifier))
			{
				return;
			}
			gLastDOCmd = LastDoCmd.Undo;
			// The current image is moved onto the redo stack before the undo image replaces it, so
			// redo can return to it.
			ImageUndoRedoStack.StackItem si = gUndoRedoStacks.PopUndoStackItem(ActiveImageWindow().Identifier);
			ImageUndoRedoStack.StackItem siTwo = new ImageUndoRedoStack.StackItem();
			siTwo.prevImage = ActiveImageWindow().Bitmap;
			siTwo.bSavedToDisk = false;
			siTwo.id = ActiveImageWindow().Identifier;
			siTwo.fileName = ActiveImageWindow().FileNameFull;
			this.gUndoRedoStacks.PushRedoStackItem(siTwo);
			this.redoBtn.Enabled = true;
			ActiveImageWindow().UpdateImage(si.prevImage, ActiveImageWindow().Identifier, false);
			// Once the undo stack is empty the image matches its first state, so it is marked
			// unmodified and undo is disabled.
			if(this.gUndoRedoStacks.UndoStackEmpty(ActiveImageWindow().Identifier))
			{
				this.undoBtn.Enabled = false;
				ActiveImageWindow().IsModified = false;
			}
			this.UpdateStatusBarInfo(ActiveImageWindow());
		}

		/// <summary>
		/// Toggles between the last two states: after an undo it redoes, and after a redo or a
		/// filter it undoes.
		/// </summary>
		private void DoLastDoCmd(object sender, System.EventArgs e)
		{
			if(gLastDOCmd == LastDoCmd.Undo)
			{
				this.DoRedoCmd();
			}
			else if(this.gLastDOCmd == LastDoCmd.Redo)
			{
				this.DoUndoCmd();
			}
		}

		private void DoRedoCmd()
		{
			if(this.gUndoRedoStacks == null || (!this.gTabControl.Visible && gImgWndUnAttached == null))
			{
				return;
			}
			if(this.gUndoRedoStacks == null)
			{
				return;
			}
			if(this.gUndoRedoStacks.RedoStackEmpty(ActiveImageWindow().Identifier))
			{
				return;
			}
			gLastDOCmd = LastDoCmd.Redo;
			// Mirrors DoUndoCmd: the current image goes onto the undo stack and the redo image
			// replaces it.
			ImageUndoRedoStack.StackItem si = gUndoRedoStacks.PopRedoStackItem(ActiveImageWindow().Identifier);
			ImageUndoRedoStack.StackItem siTwo = new ImageUndoRedoStack.StackItem();
			siTwo.prevImage = ActiveImageWindow().Bitmap;
			siTwo.bSavedToDisk = false;
			siTwo.id = ActiveImageWindow().Identifier;
			siTwo.fileName = ActiveImageWindow().FileNameFull;
			// Uses the redo handler's push, as the UndoSome blend does, rather than
			// PushUndoStackItem used after a new edit.
			this.gUndoRedoStacks.PushUndoStackItemByRedoHandler(siTwo);
			this.undoBtn.Enabled = true;
			ActiveImageWindow().UpdateImage(si.prevImage, ActiveImageWindow().Identifier, false);
			ActiveImageWindow().IsModified = true;
			if(this.gUndoRedoStacks.RedoStackEmpty(ActiveImageWindow().Identifier))
			{
				this.redoBtn.Enabled = false;
			}
			this.UpdateStatusBarInfo(ActiveImageWindow());
		}

		/// <summary>
		/// Runs an HSLApplicator over the active bitmap to completion with no abort check or
		/// progress display, then commits it like DoPostProcessing: push the current image for
		/// undo, show the result, set the last command to Redo.
		/// </summary>
		private void DesaturateImage(object sender, System.EventArgs e)
		{
			if(ActiveImageWindow() == null)
			{
				return;
			}

			ProcessState ps = new ProcessState();
			// The three numeric arguments are passed as they stand to HSLApplicator.
			HSLApplicator cpa = new HSLApplicator(ActiveImageWindow().Bitmap, new ProcessState(),0, -100, 0);
			Reiterator rit = new Reiterator(new OneIteration(cpa.ProcessScanLine),TEMPORARY_PERIOD,ps,new AbortProc(cpa.Abort));
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			while(rit.StillProcessing)
			{
				rit.DoSomeProcessing();
				Application.DoEvents();
			}

			ImageUndoRedoStack.StackItem si = new ImageUndoRedoStack.StackItem();
			si.bSavedToDisk = false;
			si.editNumber = 0;
			si.id = ActiveImageWindow().Identifier;
			si.prevImage = ActiveImageWindow().Bitmap;
			si.tempFileName = "";
			si.fileName = ActiveImageWindow().FileNameFull;
			this.undoBtn.Visible = true;
			this.undoBtn.Enabled = true;
			gUndoRedoStacks.PushUndoStackItem(si);
			ActiveImageWindow().UpdateImage(cpa.FinishedImage, ActiveImageWindow().Identifier, false);
			UpdateStatusBarInfo(ActiveImageWindow());
			gLastDOCmd = LastDoCmd.Redo;
			System.Windows.Forms.Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Maps a group-box caption to a help topic key; matching is exact, including leading and
		/// trailing spaces, several captions share one group topic, and unknown text is passed
		/// through unchanged as the topic.
		/// </summary>
		private void ShowHelpTopic(string helpItemText)
		{
			string topicString = "";
			string s = helpItemText;
			switch(s)
			{
				case " Blur (Gaussian) ":
					topicString = "GaussianBlur";
					break;
					
				case " Enhance Edges ":
					topicString = "EnhanceEdges";
					break;
				
				case " Sharpen (Gaussian) ":
					topicString = "SharpenGaussian";
					break;
				
				case " Chineese Box Filter ":
					topicString = "ChineeseBoxFilter";
					break;
				
				case " Sharpen a touch ":
					topicString = "SharpenATouch";
					break;
				
				case " Dissolve noise ":
					topicString = "DissolveNoise";
					break;
				
				// This caption has two trailing spaces, and both must match.
				case " Smooth  ":
					topicString = "Smooth";
					break;
				
				case " Average ":
					topicString = "Average";
					break;
			
				case " Conservative Smooth ":
					topicString = "ConservativeSmooth";
					break;
				
				case " Median ":
					topicString = "Median";
					break;
				
				case " Blend with Original ":
					topicString = "BlendWithOriginal";
					break;

				case " Blend with Last Edit ":
					topicString = "BlendWithLastEdit";
					break;
				
				case " Blend with Clipboard ":
					topicString = "BlendWithClipboard";
					break;

				case " Deinterlace 3x3 ":
					topicString = "DeinterlaceGroup";
					break;
				
				case " Deinterlace 3x3 (B) ":
					topicString = "DeinterlaceGroup";
					break;
				
				case " Deinterlace 5x5 ":
					topicString = "DeinterlaceGroup";
					break;
				
				case " Lighter 5x5 ":
					topicString = "DeinterlaceGroup";
					break;
				
				case " Variable 3x3 ":
					topicString = "DeinterlaceGroup";
					break;

				case " Dilate ":
					topicString = "DilateErodeGroup";
					break;
				
				case " Erode ":
					topicString = "DilateErodeGroup";
					break;
				
				case "Clarify / Soften":
					topicString = "ClarifySoften";
					break;

				case "Enhance / Correct Colors":
					topicString = "EnhanceColors";
					break;

				case "Noise redux / enhance":
					topicString = "EnhanceColors";
					break;
				
				case "Noise redux":
					topicString = "NoiseReduxI";
					break;
				
				case "Noise redux, light":
					topicString = "NoiseReduxII";
					break;

				case "Sharpen":
					topicString = "SharpenScript";
					break;

				case "Noise redux, enhance":
					topicString = "NREnhance";
					break;

				case "Nuclear sharpen":
					topicString = "ScriptsII";
					break;

				case "Soft focus":
					topicString = "ScriptsII";
					break;
				
				case "Oil Paint script":
					topicString = "ScriptsII";
					break;
				
				case "Intensive cleanse":
					topicString = "ScriptsII";
					break;

				case "Repair Script":
					topicString = "LongCycleGroup";
					break;

				case "Trellis":
					topicString = "LongCycleGroup";
					break;
				
				case "Gentle touch-up":
					topicString = "LongCycleGroup";
					break;

				case "Histogram: Normalize":
					topicString = "HistogramFunctions";
					break;

				case "White Balance":
					topicString = "HistogramFunctions";
					break;
				
				case "Histogram: ContrastEQ":
					topicString = "HistogramFunctions";
					break;
				
				case "Histogram: Cast shadows":
					topicString = "HistogramFunctions";
					break;
				
				case "De-Brighten":
					topicString = "HistogramFunctions";
					break;


				default :
					topicString = helpItemText;
					break;
			}
			StartupWebBrowser(BrowsingTarget.HelpSystem, topicString);
		}
		/// <summary>
		/// The filter configuration box caption selects the help topic.
		/// </summary>
		private void OnFilterHlpBtn_Click(object sender, System.EventArgs e)
		{
			ShowHelpTopic(CorrelationCfgGB.Text);
		}

		private void ScriptHelpBtn_Click(object sender, System.EventArgs e)
		{		
			// The script configuration box caption selects the help topic.
			ShowHelpTopic(ScriptConfigGBox.Text);
		}
	}
}
