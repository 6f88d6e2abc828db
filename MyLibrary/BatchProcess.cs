/*
 * Runs a list of image-processing steps over either one in-memory bitmap (ExecuteScript) or a list
 * of image files (ExecuteJob). Steps are queued with AddStep, which may first insert an
 * image-analytics step. Each run walks the job and repeats every step nPasses times through
 * PerformBatchStep, which dispatches to a Do* method that replaces the shared currentImage. Most
 * Do* methods drive a scan-line applicator through a Reiterator in time slices; between slices
 * they pump window messages, check the abort flag and push progress through updateStatusData to
 * the registered callback. Steps that keep their output store copies in tempImagesDictionary for
 * later Blend steps, and those copies are disposed after each image. When MaximumPerformance is
 * off, a processor monitor calls OnCPU_Update, which lowers priority or sleeps to hold CPU load
 * near a target.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Threading;

namespace MyLibrary {
	/// <summary>
	/// Summary description for BatchProcess.
	/// </summary>
	public class BatchProcess {
        public const int maxUpSample = 4500;

        /// <summary>
        /// Load threshold compared against each reading that ProcessorMon passes to OnCPU_Update.
        /// Readings above it make the run back off; readings at or below it let the run recover
        /// speed.
        /// </summary>
        double gTargetProcessorUtilization = 50;
        /// <summary>
        /// Milliseconds slept per CPU callback once the process is already at Idle priority. It
        /// starts at zero, is first lifted to 20, then grows by 0.05 per overloaded reading while
        /// below 80, and shrinks by 0.05 per quiet reading while above 20.
        /// </summary>
        double sleepTime;
        /// <summary>
        /// When true, no processor monitor runs and the slice size computed for each pass is
        /// multiplied by five. Writing this public field directly skips the start and stop logic in
        /// the MaximumPerformance setter.
        /// </summary>
        public bool gMaxPerformance = true;
        /// <summary>
        /// When true, ExecuteScript writes the source bitmap to a temporary PNG even if the source
        /// path exists. gSourceImgFullPathName is then pointed at that copy, so DoComposite blends
        /// against it.
        /// </summary>
        public bool gNoSourceCompositingFlag;
        /// <summary>
        /// Ordered BatchStep list run by both execute methods. Steps enter only through AddStep,
        /// and ResetJob empties the list by replacing it.
        /// </summary>
        ArrayList job;
        /// <summary>
        /// Files processed by ExecuteJob. Once a file finishes, its entry is overwritten with the
        /// name of the PNG written for it.
        /// </summary>
        string[] imageFiles;
        /// <summary>
        /// Script lines assigned through Script. While this is non-null, the getter returns these
        /// lines instead of building them from job.
        /// </summary>
        string[] scriptText;
        /// <summary>
        /// Result of the last pet-name lookup in AddStep. It is true when the new step names no
        /// prior step, when job is empty, or when an earlier step with that name keeps its output.
        /// </summary>
        bool bImageTempsVerified;
        /// <summary>
        /// Counts every added step, including a prepended analytics step. BuildScript sizes its
        /// array from this count, and AddStep numbers unnumbered steps with it.
        /// </summary>
        int jobStepCounter;
        /// <summary>
        /// Copy of the last finished image, passed to ImageReadyCallBack and returned by
        /// FinishedImage. It is a separate bitmap from currentImage, so disposing the working image
        /// leaves it intact.
        /// </summary>
        Bitmap imageOut;

       /// <summary>
       /// Copies of outputs from steps with bKeepOutput and a pet name other than NONE, keyed by
       /// that name so DoBlend can mix them back in. The dictionary is emptied and its bitmaps are
       /// disposed at the end of every image and on abort. Dictionary.Add throws if two kept steps
       /// in one job share a name.
       /// </summary>
       public Dictionary<string,System.Drawing.Bitmap> tempImagesDictionary = new Dictionary<string, Bitmap>();


        //Used only for executing script, at end of process, result is in imageOut
        Bitmap currentImage;
        /// <summary>
        /// Set by Abort and checked after every pass and every time slice. Only ResetJob clears it,
        /// so a later run stops at its first check unless the job is reset first.
        /// </summary>
        bool bAbortFlag;
        /// <summary>
        /// Set at the start of ExecuteScript and ExecuteJob and cleared only by ResetJob. The
        /// MaximumPerformance setter reads it to decide whether to start the monitor immediately.
        /// </summary>
        bool bExecuting;

				
        /// <summary>
        /// Progress callback. When it is null, PerformBatchStep skips its status refresh and
        /// DoBatchNotifyMessage sends nothing.
        /// </summary>
        internal BatchProgressDelg UpdateInfoCallback;
        /// <summary>
        /// One progress object shared by every step and reused for every notification. The callback
        /// therefore receives the same instance each time, carrying updated values.
        /// </summary>
        internal ProgressData updateStatusData;

        /// <summary>
        /// Invoked once per finished image with imageOut, before the working bitmap is disposed.
        /// </summary>
        internal ImageUpdateDelg ImageReadyCallBack;

        /// <summary>
        /// When true, PerformBatchStep saves the image after the last pass of every step, exactly
        /// as if each step had bSaveTempFile set.
        /// </summary>
        bool intermediateFilesOutMode = false;

        /// <summary>
        /// The statistics below are written by DoImageAnalytics from ImageStats. aveLum also serves
        /// as the reference that the execute methods compare against after the last step to correct
        /// a lightness shift.
        /// </summary>
        double aveLum;
         double aveLightness;
        double blackLevel;
        int[] gsHistory;
        int[] rsHistory;
        int[] gHistory;
        int[] bHistory;
        int[] Shadows;
        int[] MidTones;
        int[] Hilights;
        double lumLow;
        double lumMid;
        double lumHi;

        /// <summary>
        /// Backing field for AnalyticAdjustmentsOn. When true, AddStep may insert an analytics step
        /// and both execute methods run a lightness correction after the job.
        /// </summary>
        bool _analyticAdjustments;



        //Single image Mode

        bool gDontPrependAnalyticStep;
        /// <summary>
        /// Source bitmap for ExecuteScript and the first value of currentImage there. The run never
        /// disposes it; only ResetJob(Bitmap, true, ...) does.
        /// </summary>
        Bitmap gSourceBitmap;
        string gFileNameOnly;
        /// <summary>
        /// Disk path of the source image. ExecuteScript may repoint it at a temporary PNG, and
        /// DoComposite, DoImageAnalytics and SaveScriptStep read it.
        /// </summary>
        string gSourceImgFullPathName;
        /// <summary>
        /// Scratch directory that ExecuteScript creates if needed and writes its temporary PNG
        /// into.
        /// </summary>
        string gScratchFilePath;
        /// <summary>
        /// True while no disk copy of the source is known to exist. In that state DoImageAnalytics
        /// returns at once, leaving the analytics fields and aveLum unchanged.
        /// </summary>
        bool gNoDiskBasedFileExists;


        /// <summary>
        /// Timer and CPU sampler used only while MaximumPerformance is off. They are created lazily
        /// and shared between the property setter and both execute methods.
        /// </summary>
        TimeServer gTimeServer;
        ProcessorMon gPMon;

				/// <summary>
				/// Every constructor chains here, so job and updateStatusData are never null after
				/// construction.
				/// </summary>
				public BatchProcess() {
					job = new ArrayList();
					imageOut = null;
					bAbortFlag = false;
					bExecuting = false;
					updateStatusData = new ProgressData();

				}
				/// <summary>
				/// Clears the queued steps, the abort and executing flags, progress and the step
				/// counter. scriptText is left as it was, so a script assigned through Script is
				/// still returned by the getter.
				/// </summary>
				public void ResetJob(){
					if (job != null)
						job = new ArrayList();
					bAbortFlag = false;
					bExecuting = false;
					updateStatusData = new ProgressData();
					jobStepCounter = 0;
				}
        /// <summary>
        /// Swaps in a new source bitmap for another ExecuteScript run with a fresh job. The old
        /// bitmap is disposed only when disposeOldBitmap is true, so the caller must not still hold
        /// it when that flag is set.
        /// </summary>
        public void ResetJob(Bitmap newBitmap, bool disposeOldBitmap, bool reRunImageAnalytics) {
            if (gSourceBitmap != null)
                if (disposeOldBitmap) {
                    gSourceBitmap.Dispose();
                }
            // Skipping the analytics step keeps the aveLum measured on the previous run as the
            // reference. For example, with analytics on and reRunImageAnalytics false, the next
            // AddStep adds no step 0, and the final lightness correction compares against the old
            // value.
            if (!reRunImageAnalytics && AnalyticAdjustmentsOn)
                gDontPrependAnalyticStep = true;
            else gDontPrependAnalyticStep = false;
            gSourceBitmap = newBitmap;
           // The parameterless reset runs last, so the step counter and progress start from zero
           // for the new steps.
           ResetJob();
        }
        /// <summary>
        /// File-list mode: ExecuteJob loads each entry in turn, so gSourceBitmap and
        /// gSourceImgFullPathName stay null.
        /// </summary>
        public BatchProcess(string[] imageFiles)
            : this() {
            this.imageFiles = imageFiles;

        }
        /// <summary>
        /// Single-image mode for ExecuteScript. The bitmap is used directly as the first working
        /// image, and the path locates it on disk for compositing, analytics and debug saves.
        /// </summary>
        public BatchProcess(Bitmap processBitmap, string fullPathName) : this() {
            gSourceBitmap = processBitmap;
            gSourceImgFullPathName = fullPathName;
            // Progress reports and each step receive only this file name; the full path stays in
            // gSourceImgFullPathName.
            gFileNameOnly = Path.GetFileName(fullPathName);
        }
        /// <summary>
        /// Write-only. ExecuteScript uses this directory for its temporary PNG and, when that copy
        /// was made, deletes every file directly inside it at the end of the run.
        /// </summary>
        public string TemporaryFileDirectory {
            set {
                gScratchFilePath = value;
            }
        }
        /// <summary>
        /// Must be set before the first AddStep, because that call decides whether the analytics
        /// step is inserted.
        /// </summary>
        public bool AnalyticAdjustmentsOn {
					get {
						return _analyticAdjustments;
					}
					set {
						_analyticAdjustments = value;
					}
				}

        public bool NoCompositingToOriginalsInScripts {
            get {
                return gNoSourceCompositingFlag;
            }
            set {
                gNoSourceCompositingFlag = value;
            }
        }
        /// <summary>
        /// Switching performance mode during a run starts or stops CPU throttling at once. Before a
        /// run, the execute methods read the field and start the monitor themselves.
        /// </summary>
        public bool MaximumPerformance {
            get {
                return gMaxPerformance;
            }
            set {
                gMaxPerformance = value;
                // The monitor is started only while a run is in progress; otherwise the next
                // ExecuteScript or ExecuteJob starts it.
                if (!gMaxPerformance && bExecuting) {
                    if (gTimeServer==null) {
                        gTimeServer = new TimeServer();
                        gTimeServer.StartServer();
                    }
                    else if (!gTimeServer.ServiceRunning) gTimeServer.StartServer();
                    if (gPMon == null) {
                        gPMon = new ProcessorMon(80,gTimeServer);
                        gPMon.CPULoadInfoEvent += new CPULoadCallback(OnCPU_Update);
                        gPMon.StartCPUSampler();
                    }
                    else if (!gPMon.SamplerRunning) gPMon.StartCPUSampler();

                }
                else if (gMaxPerformance && (gPMon!=null)) {
                    // Stopping restores Normal priority and drops both objects, so the next
                    // throttled run creates fresh ones.
                    gPMon.StopCPUSampler();
                    gTimeServer.StopServer();
                    gTimeServer = null;
                    gPMon = null;
                    AppPriority.SetAppPriority(ProcessPriorityClass.Normal);
                }   

            }
        }
        /// <summary>
        /// Compared directly against each load reading in OnCPU_Update, with 50 as the default.
        /// </summary>
        public double TargetProcessorUtilization {
            get {
                return gTargetProcessorUtilization;
            }
            set {
                gTargetProcessorUtilization = value;
            }
        }
        /// <summary>
        /// Called by the processor monitor with each load reading. It throttles in two stages:
        /// first it shifts priority down one gear per reading until Idle, and only then sleeps on
        /// each reading. When load drops it undoes these in reverse order, shrinking the sleep
        /// before raising priority.
        /// </summary>
        public void OnCPU_Update(double load) {
            // A reading equal to the target counts as quiet and falls through to the recovery
            // branch.
            if (load > gTargetProcessorUtilization) {

                ProcessPriorityClass priorityClass = AppPriority.GetApplicationPriority();
                // Priority is stepped down one gear per overloaded reading, so several readings
                // are needed to reach Idle.
                if (priorityClass != ProcessPriorityClass.Idle)
                   AppPriority.AppGearShift(AppPriority.ShiftDirection.down);
                else {
                    // Example: sleepTime 0 jumps to 20, then 20.05, 20.10 and so on. Growth stops
                    // after the first value at or above 80, and Sleep truncates, so 20.05 sleeps
                    // 20 ms.
                    if (sleepTime<80) {
                        if (sleepTime<20) sleepTime = 20;
                        else sleepTime += .05;
                    }
                    // Pumping messages on both sides of the sleep keeps the window responsive
                    // while the run is held back.
                    Application.DoEvents();
                    System.Threading.Thread.Sleep((int)sleepTime);
                    Application.DoEvents();
                }

            }
            else {
                // At Normal or BelowNormal priority a quiet reading changes nothing. Recovery
                // therefore stops at BelowNormal unless something else raises priority.
                if ((AppPriority.GetApplicationPriority() != ProcessPriorityClass.Normal)
                    && (AppPriority.GetApplicationPriority() != ProcessPriorityClass.BelowNormal)) {
                    // The sleep is unwound in 0.05 steps before any priority gear is raised. For
                    // example, at 21.0 ms it takes 20 quiet readings to reach 20 and begin
                    // shifting up.
                    if (sleepTime > 20) {
                        sleepTime -= .05;
                        Application.DoEvents();
                        System.Threading.Thread.Sleep((int)sleepTime);
                    }
                    else AppPriority.AppGearShift(AppPriority.ShiftDirection.up);
                }

            }
        }
        /// <summary>
        /// Null until an execute method finishes an image. In ExecuteJob it holds only the last
        /// file's result.
        /// </summary>
        public Bitmap FinishedImage {
			get{
				if (imageOut != null)
					return imageOut;
				else
					return null;
				 
				
			}
			 
		}

  

        /// <summary>
        /// Turns on saving of the image after each step, into a folder named after the source file.
        /// </summary>
        public bool DebugMode {
            get{
                return intermediateFilesOutMode;
            }
            set{
                intermediateFilesOutMode = value;
            }

        }
         /// <summary>
         /// Write-only. The callback receives imageOut after each image, while currentImage is
         /// still alive.
         /// </summary>
         public ImageUpdateDelg OnImageUpdate{
            set{
                ImageReadyCallBack = value;
            }
        }
         /// <summary>
         /// Write-only. The callback receives the shared updateStatusData object on every progress
         /// notification.
         /// </summary>
         public BatchProgressDelg OnBatchProgress{
			set{
					UpdateInfoCallback = value;
					}
			 }
		 /// <summary>
		 /// Stays true after a run finishes, because only ResetJob clears it.
		 /// </summary>
		 public bool Executing{
			get{ return bExecuting;}
		 }
		 /// <summary>
		 /// Only raises a flag. The run stops at its next check, which follows a time slice inside
		 /// a step or the end of a pass, and leaves the image from before the interrupted step.
		 /// </summary>
		 public void Abort(){
			 bAbortFlag = true;
			}

		 //Write Script from Job Array list
		 public string[] Script{
			// Returns an explicitly assigned script first, otherwise lines built from job, and
			// otherwise a one-element array holding an empty string when no step has been added.
			get{
                    string[] rval = { "" };
                if (scriptText != null)
                    rval = scriptText;
                else
				if ((job != null) && (jobStepCounter != 0))
					rval = BuildScript();
				return rval;
				}
			// Assigning a script takes priority in the getter over anything later added through
			// AddStep.
			set{
					scriptText = value;
					InterpretScript();
					}
			 }

        protected void  InterpretScript(){
				}
		//Builds string from jobList
		public string[] BuildScript(){
			// Converts the queued steps to text lines, one per step of a handled type. The array
			// has jobStepCounter entries, but only Resample, Blend, Blur, ChineeseBoxSharp and the
			// two Deinterlace types write one, so the remaining entries stay null and the written
			// ones are packed at the front.
			int counter = 0;
			string[] rval = new string[this.jobStepCounter];
			StringBuilder strBuild;

				
			// The checks below are separate if statements rather than an else chain, but each step
			// has one Function, so at most one line is written per step.
			foreach( BatchStep item in job ){
				 if (item.Function == StepType.Resample) {
					strBuild = new StringBuilder();
					strBuild.Append("Resample ");
					strBuild.Append("-w ");
                    // Example: NewSize 800x600 with HighQualityBicubic yields "Resample -w 800 -h
                    // 600 -interpolation HighQualityBicubic", because an enum's ToString gives its
                    // member name.
                    strBuild.Append(item.NewSize.Width.ToString());
					strBuild.Append(" -h ");
                    strBuild.Append(item.NewSize.Height.ToString());
					strBuild.Append(" -interpolation ");
                    strBuild.Append(item.Interpolation.ToString());
					rval[counter++] = strBuild.ToString();
				}

               
            //Unlike everythingh else at this point saved blend step are written as is instead of
           // beiung parsed. 
             if (item.Function == StepType.Blend) {
					strBuild = new StringBuilder();
					strBuild.Append("Blend ");
					strBuild.Append("-% ");
					// Example: fFilterPower 0.5 and prior step "soft" give "Blend -% 0.5
					// -withStep: soft".
					strBuild.Append(item.fFilterPower.ToString());
					strBuild.Append(" -withStep: ");
                    strBuild.Append(item.priorStepPetName);
					rval[counter++] = strBuild.ToString();
				}

				// Blur has no parameters, so its line is only the keyword.
				if (item.Function == StepType.Blur) {
					strBuild = new StringBuilder();
					strBuild.Append("Blur");
					rval[counter++] = strBuild.ToString();
				}

				if (item.Function == StepType.ChineeseBoxSharp) {
					strBuild = new StringBuilder();
					strBuild.Append("ChineeseBoxSharp ");
					strBuild.Append("-intensity ");
                    // The intensity written is the translated value, not the raw power. For
                    // example, iFilterPower 8 becomes 101 - 16 = 85.
                    strBuild.Append(this.ParameterTranslate(StepType.ChineeseBoxSharp, item.iFilterPower).ToString());
					rval[counter++] = strBuild.ToString();
				}

				if (item.Function == StepType.Deinterlace3x3) {
					strBuild = new StringBuilder();
					strBuild.Append("Deinterlace3x3 ");
					strBuild.Append("-intensity ");
                    strBuild.Append(ParameterTranslate(StepType.Deinterlace3x3, item.iFilterPower).ToString());
					rval[counter++] = strBuild.ToString();
				}

				if (item.Function == StepType.Deinterlace5x5) {
					strBuild = new StringBuilder();
					strBuild.Append("Deinterlace5x5 ");
					strBuild.Append("-intensity ");
                    strBuild.Append(ParameterTranslate(StepType.Deinterlace5x5, item.iFilterPower).ToString());
					rval[counter++] = strBuild.ToString();
				}

			}
            
			return rval;
		}
        /// <summary>
        /// Maps a step's stored power to the intensity number written into scripts. Integer
        /// arithmetic and a truncating cast apply, and unhandled step types yield 1.
        /// </summary>
        private int ParameterTranslate(StepType jobType, int Param1) {
            // Examples: 2 gives 10 and 3 gives 9 by special case; 4 gives 12 - 2 = 10; 5 gives 12
            // - 2.5 = 9.5, truncated to 9.
            if (jobType == StepType.Deinterlace3x3) {
                if (Param1 == 2)
                    return 10;
                else if (Param1 == 3)
                    return 9;
                else return (int)(12 - Param1 / 2f);
            }
            else if (jobType == StepType.Deinterlace5x5) {
                // Example: power 8 gives 12 - 4 = 8, and power 9 gives 7.5, truncated to 7.
                return (int)(12 - Param1 / 2f);
            }
            else if (jobType == StepType.ChineeseBoxSharp) {
                // Example: power 8 gives 85, and power 50 gives 1.
                return 101 - Param1 * 2;
            }
            return 1;
        }
		/// <summary>
		/// Appends a step, inserting an ImageAnalytics step first when this is the first step,
		/// analytics are on and ResetJob has not asked to keep the old reference. That inserted
		/// step becomes step 0 and looks for a primary original on disk.
		/// </summary>
		public void AddStep(BatchStep item){
            // Only the first AddStep after a reset can insert step 0, because jobStepCounter is
            // nonzero from then on.
            if ((jobStepCounter==0) && ((this._analyticAdjustments)&&(!gDontPrependAnalyticStep))) {
                BatchStep step0 = new BatchStep(StepType.ImageAnalytics);
                step0.StepNumber = 0;
                step0.attemptLocatePrimaryOrig = true;
                job.Add(step0);
                // The pass total used for overall progress grows here and again below for the new
                // step.
                updateStatusData.stepNPassCnt += item.nPasses;
                jobStepCounter++;
            }
         bImageTempsVerified = true;
            // A step that names a prior step is checked against the queued steps. The flag ends
            // true only if an earlier step with that pet name keeps its output. Each non-matching
            // step resets it to false, and the loop breaks on the first match that keeps output.
            if (item.priorStepPetName.CompareTo("NONE")!=0){
                foreach (BatchStep check in job)
                {
                   bImageTempsVerified = false;
                       if (check.stepPetName.CompareTo(item.priorStepPetName)==0){
                            if (check.bKeepOutput){
                                bImageTempsVerified = true;
                                     break;
                            } //endif output
                        }//end if steppetname
                }//end foreach
            }
            // Steps added with stepNumber -1 are numbered by position. For example, with step 0
            // inserted, the first user step becomes 1 and the next becomes 2.
            if (item.stepNumber == -1)
                item.stepNumber = jobStepCounter;
			// The step is queued even when bImageTempsVerified ends false; the flag is only
			// recorded.
			job.Add(item);
			updateStatusData.stepNPassCnt += item.nPasses; 
			jobStepCounter++;
		}
		public void SaveScript(string path){

		}
       
        private Bitmap Result {
            get {
                if (imageOut != null)
                    return imageOut;
                else
                    return null;
            
            }
        }
        /// <summary>
        /// Runs the job over gSourceBitmap. It returns false only when aborted. The result reaches
        /// the caller as a copy in imageOut, through ImageReadyCallBack and FinishedImage.
        /// </summary>
        public bool ExecuteScript() {
			this.bExecuting = true;
			bool rval = true;
            updateStatusData.FileName = gFileNameOnly;
			// The first step reads the caller's bitmap directly, so the source must stay alive for
			// the whole run.
			currentImage = gSourceBitmap;
            string tempFileName = "";
            bool tempFileUsed = false;
            bool d4Trouble = false;
           if (!System.IO.File.Exists(gSourceImgFullPathName) || this.gNoSourceCompositingFlag)  //If Script does not stand alone, dump a copy of the image to a temp file
                try { //as png
                    // Set pessimistically first and cleared only after the temporary PNG is
                    // confirmed on disk. Any failure along the way leaves analytics disabled for
                    // this run.
                    this.gNoDiskBasedFileExists = true;
                    try {
                        // A missing scratch directory is created. d4Trouble stays true if creation
                        // throws or the directory still does not exist, which skips the temporary
                        // copy.
                        if (!Directory.Exists(gScratchFilePath)) {
                            d4Trouble = true;
                            try {
                                System.IO.Directory.CreateDirectory(this.gScratchFilePath);
                                if (!Directory.Exists(gScratchFilePath))
                                    d4Trouble = true;
                                else d4Trouble = false;
                            }
                            catch { }
                        }
                        if ((this.gScratchFilePath != null) & !d4Trouble) {
                            IOExtend ioext = new IOExtend();
                            string suffix = ".png";
                            // IOExtend writes currentImage, which is still the source bitmap here,
                            // as a PNG in the scratch directory and returns its name. An empty
                            // name means nothing was written.
                            tempFileName = ioext.CreateImageTempFile(currentImage, suffix, gScratchFilePath);
                            // Only an existing file repoints gSourceImgFullPathName, so
                            // DoComposite and DoImageAnalytics then read this copy in place of the
                            // original path.
                            if (tempFileName.CompareTo(string.Empty) != 0) {
                                try {
                                    if (System.IO.File.Exists(tempFileName)) {
                                        tempFileUsed = true;
                                        this.gNoDiskBasedFileExists = false;
                                        gSourceImgFullPathName = tempFileName;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    catch {  this.gSourceImgFullPathName=null; this.gNoDiskBasedFileExists = true;}
          }
            catch { gSourceImgFullPathName = null; this.gNoDiskBasedFileExists = true; }
            // A single image, so DoBatchNotifyMessage reports overall progress from step and pass
            // counts rather than from files.
            updateStatusData.TotalFiles = 1;
            
			int nFileIdx=0;

			// The monitor is started only in throttled mode. An existing ProcessorMon keeps its
			// earlier subscription, so OnCPU_Update is not attached twice.
			if (!this.gMaxPerformance) {
                if (this.gTimeServer == null) {
                    gTimeServer = new TimeServer();
                }
                gTimeServer.StartServer();
                if (gPMon  == null) {
                    gPMon = new ProcessorMon(80,gTimeServer);
                    gPMon.CPULoadInfoEvent += new CPULoadCallback(OnCPU_Update);
                    gPMon.StartCPUSampler();
                }
            }


           
            {
				// File index 0 is reported as file 1 of 1.
				updateStatusData.CurrentFile = nFileIdx+1;
				
               
                //Now do job

				Size origSize = new Size(currentImage.Width, currentImage.Height);

                // Steps run in queue order, and each receives the image left by the previous one
                // through currentImage.
                int j;
                foreach (BatchStep step in this.job) {
                    // Size is recorded per step, not per pass, so it reflects any resample done by
                    // earlier steps.
                    step.imageWidth = currentImage.Width;
                    step.imageHeight = currentImage.Height;
                    //do number of passes 
                    for (j = 0; j < step.nPasses; j++) {
                        step.CurrentFileNo = nFileIdx;
                        step.fileName = gFileNameOnly;

                        // Slice size shrinks for larger kernels and wider images and is clamped to
                        // 2..33. Example: FilterSize 7 at width 1920 gives 33 * 0.4286 * 0.6667 =
                        // 9.43, so 9; FilterSize 3 at width 640 gives 66, clamped to 33. A step
                        // with FilterSize 0 keeps its existing CyclesPerTimeSlice.
                        if (step.FilterSize != 0) { //don't want to mess with negative numbers so this comes first
                            float tempSize = 33 * (3.0f / ((float)step.FilterSize)) * (1280f / currentImage.Width);
                            if (tempSize < 2) tempSize = 2;
                            if (tempSize > 33) tempSize = 33;
                            // The fivefold increase comes after clamping, so in
                            // maximum-performance mode the range is 10..165; 9.43 becomes 47.
                            if (this.gMaxPerformance) tempSize = tempSize * 5;
                            step.CyclesPerTimeSlice = (int)tempSize;
                        }

                        // The pass index is passed so PerformBatchStep can report pass j+1 and
                        // decide whether this is the step's last pass.
                        this.PerformBatchStep(step, j);

                        // Counted after the call, so during PerformBatchStep this value is the
                        // number of passes finished before the current one.
                        updateStatusData.StepsAndPassesDone++;

                        // An abort discards kept outputs and restores Normal priority, but returns
                        // without producing imageOut or calling ImageReadyCallBack. The timer
                        // service keeps its state.
                        if (bAbortFlag) {
                            if (this.tempImagesDictionary.Count != 0)
                                DisposeTempImages();
                            rval = false;
                            if (this.gPMon != null && !this.gMaxPerformance) gPMon.StopCPUSampler();
                            if (AppPriority.GetApplicationPriority() != ProcessPriorityClass.Normal)
                                    AppPriority.SetAppPriority(ProcessPriorityClass.Normal);
                            return rval;
                        }
                    }//Next pass
                    // The kept copy is taken after the step's last pass, so a later Blend mixes in
                    // the step's final result.
                    if (step.bKeepOutput && step.stepPetName != "NONE") {
                        this.tempImagesDictionary.Add(step.stepPetName, Utility.MakeBitmapCopy(this.currentImage));
                    }
                } //Loop again for next job

                // Kept outputs are released as soon as every step has run, before the lightness
                // correction and final resample.
                if (tempImagesDictionary != null && tempImagesDictionary.Count != 0) DisposeTempImages();
                // The reference is the aveLum measured by the inserted analytics step, or left
                // over from an earlier run. Running analytics again overwrites aveLum with the
                // processed image's value.
                if (this._analyticAdjustments) {
                    double refLum = this.aveLum;
                    BatchStep tempStep = new BatchStep(StepType.ImageAnalytics);
                    this.DoImageAnalytics(tempStep);
                    // Example: reference 120.5 and new 118.0 give 2.5, which rounds away from zero
                    // to 3, so lightness is raised by 3. A difference of 0.4 rounds to 0 and no
                    // adjustment runs. When no disk copy exists, DoImageAnalytics leaves aveLum
                    // untouched and the difference is 0.
                    double lumLow = refLum - this.aveLum;
                    tempStep = new BatchStep(StepType.AdjustLightness);
                    tempStep.Param1 = (Int32)Math.Round(lumLow, MidpointRounding.AwayFromZero);
                    if (tempStep.Param1 != 0) this.DoLightnessAdjust(tempStep);
                }
                // A job that changed the size is brought back to the source dimensions. The target
                // size is used as is, without the aspect-ratio fitting that DoResample applies.
                if (this.currentImage.Size != origSize) {
                    BatchStep finalResample = new BatchStep(StepType.Resample);
                    finalResample.NewSize = origSize;
                    finalResample.Interpolation = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    this.DoResampleNoARTranslate(finalResample);
                    Application.DoEvents();
                }
                // The caller receives a copy. currentImage itself is disposed right after the
                // callback, unless it is still the source bitmap.
                Bitmap resultImage = Utility.MakeBitmapCopy(currentImage);

				// The copy made above becomes imageOut, so the caller never holds the working
				// bitmap.
				imageOut = resultImage;
                // The callback runs synchronously before the working bitmap is disposed.
                if (ImageReadyCallBack != null) ImageReadyCallBack.Invoke(imageOut);
                // When no step replaced the image, currentImage is still the caller's source
                // bitmap and must not be disposed here.
                if (!object.ReferenceEquals(currentImage, gSourceBitmap)) currentImage.Dispose();

					// The second collection reclaims objects whose finalizers ran during the wait,
					// freeing the large intermediate bitmaps.
					System.GC.Collect();
					System.GC.WaitForPendingFinalizers();
					System.GC.Collect();

                // Defensive repeat of the earlier release; the dictionary is normally empty by
                // now.
                if (tempImagesDictionary.Count != 0) DisposeTempImages();

                // Sends a final notification with the progress values as they stand.
                DoBatchNotifyMessage();
            };

            // Unlike the MaximumPerformance setter, this stops only the sampler and keeps
            // gTimeServer and gPMon, so the next run reuses them.
            if (!this.gMaxPerformance && (gPMon  !=null)) gPMon.StopCPUSampler();
            if (AppPriority.GetApplicationPriority() != ProcessPriorityClass.Normal)
                AppPriority.SetAppPriority(ProcessPriorityClass.Normal);
            // Cleanup runs only when a temporary PNG was made. It deletes every file directly
            // inside the scratch directory, not just that copy, and any error is swallowed.
            // Folders created there by debug saves are left, because Directory.GetFiles lists
            // files only.
            if (tempFileUsed) {
                try {
                    string[] files = Directory.GetFiles(gScratchFilePath);
                    foreach (string file in files) {
                        System.IO.File.Delete(file);
                    }

                }
                catch { }
            }
            return rval;
        }
        /// <summary>
        /// Runs the job over every file in imageFiles, saving each result as a new PNG beside its
        /// source. It returns false if the first file cannot be loaded or the run is aborted.
        /// </summary>
        public bool ExecuteJob() {
			this.bExecuting = true;
			bool rval = true;
			int nFileIdx=0;
			int fileCount = 0;

            // imageFiles must be non-null and non-empty; the first entry is read without a length
            // check.
            fileCount = imageFiles.Length;
			try{
				// a 24-bit copy, as the applicators read three bytes a pixel
				currentImage = Utility.MakeBitmapCopy((Bitmap)Bitmap.FromFile(Utility.PlatformPath(imageFiles[0]), false));
				
				} catch {
				// Only a failure on the first file is caught. Later files are loaded without a try
				// block, so a bad file there throws to the caller.
				return false;
				}
            // Full paths are reported here, unlike ExecuteScript, which reports only the file
            // name.
            updateStatusData.FileName = imageFiles[0];
            updateStatusData.TotalFiles = fileCount;
			nFileIdx=0;
			if (!this.gMaxPerformance) {
                if (this.gTimeServer == null) {
                    gTimeServer = new TimeServer();
                }
                gTimeServer.StartServer();
                if (gPMon == null) {
                    gPMon = new ProcessorMon(80,gTimeServer);
                    gPMon.CPULoadInfoEvent += new CPULoadCallback(OnCPU_Update);
                    gPMon.StartCPUSampler();
                }
            }
			// Also stops if a later load leaves currentImage null.
			while(nFileIdx< fileCount && currentImage != null){
				updateStatusData.CurrentFile = nFileIdx+1;
				
				

                //Now do job
				
				foreach (BatchStep step in this.job) {
						//do number of passes 
						for (int j = 0; j < step.nPasses;j++) {
                               	step.CurrentFileNo = nFileIdx;
                               	// Steps receive the full path of the current file. SaveScriptStep
                               	// and DoImageAnalytics read imageFiles by CurrentFileNo when no
                               	// single source path is set.
                               	step.fileName = imageFiles[nFileIdx];

                                if (step.FilterSize != 0) { //don't want to mess with negative numbers so this comes first
                                    float tempSize = 33 * (3.0f / ((float)step.FilterSize)) * (1280f / currentImage.Width);
                                    if (tempSize < 2) tempSize = 2;
                                    if (tempSize > 33) tempSize = 33;
                                    if (this.gMaxPerformance) tempSize = tempSize * 5;
                                    step.CyclesPerTimeSlice = (int)tempSize;
                                }
                               PerformBatchStep(step, j);

								updateStatusData.StepsAndPassesDone++;

								if (bAbortFlag) {
									if (this.tempImagesDictionary.Count != 0) 
										DisposeTempImages();
									rval = false;
									if (!this.gMaxPerformance && (gPMon!=null)) gPMon.StopCPUSampler();
                                    if (AppPriority.GetApplicationPriority() != ProcessPriorityClass.Normal) 
                                        AppPriority.SetAppPriority(ProcessPriorityClass.Normal);
					
									return rval;
								}
							} //Next pass
						// Kept outputs are per file, because the dictionary is emptied after each
						// file below.
						if (step.bKeepOutput && step.stepPetName != "NONE") {
                            this.tempImagesDictionary.Add(step.stepPetName, Utility.MakeBitmapCopy(currentImage));
						}
				} //Loop again for next job
				
				// Released before the next file so Blend steps never see another file's images.
				if (tempImagesDictionary.Count != 0) 
					DisposeTempImages();
                // Here the correction needs a non-empty job, and the difference is truncated
                // rather than rounded. For example, 2.7 becomes 2 and -2.7 becomes -2, and the
                // adjustment runs even when the result is 0.
                if (job.Count != 0 && _analyticAdjustments) {
                    double refLum = this.aveLum;
                    BatchStep tempStep = new BatchStep(StepType.ImageAnalytics);
                    this.DoImageAnalytics(tempStep);
                    double lumLow = refLum - this.aveLum;
                    tempStep = new BatchStep(StepType.AdjustLightness);
                    tempStep.Param1 = (int)lumLow;
                    this.DoLightnessAdjust(tempStep);
                }
                // The result is written next to the source with a PNG extension and a name that
                // does not overwrite an existing file. The entry is replaced with the written
                // name, and the source file itself is left on disk.
                imageFiles[nFileIdx] = SaveImageNoOverWrite(imageFiles[nFileIdx], currentImage, ImageFormat.Png);
                Bitmap resultImage = Utility.MakeBitmapCopy(currentImage);

				imageOut = resultImage;
                if (ImageReadyCallBack != null) ImageReadyCallBack.Invoke(imageOut);
                // Safe to dispose here because imageOut is a separate copy. In this mode
                // currentImage never refers to a caller's bitmap.
                currentImage.Dispose();

					System.GC.Collect();
					System.GC.WaitForPendingFinalizers();
					System.GC.Collect();
				// The next file is loaded only if one remains, so the loop ends with currentImage
				// already disposed.
				nFileIdx++;
				
				if ( nFileIdx < fileCount)  {
					// Each file is loaded as a fresh 24-bit copy, as for the first file.
					currentImage = Utility.MakeBitmapCopy((Bitmap)Bitmap.FromFile(Utility.PlatformPath(imageFiles[nFileIdx]), false));
                    updateStatusData.FileName = imageFiles[nFileIdx];
				
                }
            };//NextFile

				// Normally empty already, since each file releases its kept outputs.
				if (tempImagesDictionary.Count != 0) 
					DisposeTempImages();
				
			// With several files, this final message reports CurrentFile / TotalFiles, which is 1
			// after the last file.
			DoBatchNotifyMessage();

            if (!this.gMaxPerformance && (gPMon != null)) gPMon.StopCPUSampler();
            if (AppPriority.GetApplicationPriority() != ProcessPriorityClass.Normal)
                AppPriority.SetAppPriority(ProcessPriorityClass.Normal);
			return rval;
		}

        /// <summary>
        /// Returns name of written file.
        /// </summary>
        public string SaveImageNoOverWrite(string path, Bitmap img, ImageFormat ifmt) {

            // Builds the target name by removing the extension, appending one that matches the
            // format, and asking IOExtend for a name that does not collide. Example:
            // "C:\pics\cat.jpg" saved as Png becomes "C:\pics\cat.png", or a variant from
            // MakeNonOverwritingFName if that file exists.
            string dir2snd2spl = (string)path.Clone();          
            string ext = Path.GetExtension(path);
            // A path without an extension is kept whole and only gains the new suffix.
            if (ext != null && ext != "") dir2snd2spl = dir2snd2spl.Replace(Path.GetExtension(path), "");
            StringBuilder strBuild = new StringBuilder();
            strBuild.Append(dir2snd2spl);
            string typeTemp = "";
            // A format not listed here leaves the suffix empty, so the file gets no extension.
            if (ifmt == ImageFormat.Jpeg) typeTemp = ".jpg";
            else if (ifmt == ImageFormat.Png) typeTemp = ".png";
            else if (ifmt == ImageFormat.Gif) typeTemp = ".gif";
            else if (ifmt == ImageFormat.Bmp) typeTemp = ".bmp";
            else if (ifmt == ImageFormat.Icon) typeTemp = ".ico";
            else if (ifmt == ImageFormat.Tiff) typeTemp = ".tiff";
            strBuild.Append(typeTemp);
            dir2snd2spl = strBuild.ToString();
            IOExtend ioExtend = new IOExtend();
            // The name actually written can differ from the one built above, which is why callers
            // use the return value.
            dir2snd2spl = ioExtend.MakeNonOverwritingFName(dir2snd2spl);
            Utility.ImageFileType imageFormat;
            // Only Jpeg, Tiff and Bmp map to their own file type. Png, Gif, Icon and any other
            // format are written with the Png type, whatever suffix the name received.
            if (ifmt == ImageFormat.Jpeg)
                imageFormat = Utility.ImageFileType.Jpg;
            else if (ifmt == ImageFormat.Tiff)
                imageFormat = Utility.ImageFileType.Tif;
            else if (ifmt == ImageFormat.Bmp)
                imageFormat = Utility.ImageFileType.Bmp;
            else imageFormat = Utility.ImageFileType.Png;

            ioExtend.SaveImage(img, dir2snd2spl, imageFormat, 91);
            return dir2snd2spl;
        }
		/// <summary>
		/// Disposes every kept bitmap and empties the dictionary, then forces two collections
		/// around the finalizer wait so the memory is released before the next image.
		/// </summary>
		public void DisposeTempImages() {
            foreach (KeyValuePair<string, Bitmap> pair in tempImagesDictionary) {
                if (pair.Value != null)
                    pair.Value.Dispose();
            }
            tempImagesDictionary.Clear();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
		}

		
		/// <summary>
		/// Runs one pass of one step. It first refreshes progress, then dispatches on
		/// stepSpecification to the matching Do* method, which replaces currentImage. Afterwards it
		/// may save a debug copy when this is the step's last pass.
		/// </summary>
		internal void PerformBatchStep(BatchStep s, int pass){
			if (UpdateInfoCallback!=null)
				{
					// Progress fields are filled only when a callback exists. Without one,
					// CurrentStep and Pass keep stale values, and the save test below and
					// SaveScriptStep's file name both read them.
					updateStatusData.Pass = pass + 1;
					updateStatusData.CurrentStep = s.StepNumber + 1;
					updateStatusData.TotalPasses = s.nPasses;
                    // SmartSharp reports two extra passes because DoSmartSharpen raises Pass once
                    // after each of its first two stages. Example: nPasses 1 gives TotalPasses 3,
                    // and Pass reaches 3 by the end of the step.
                    if (s.Function == StepType.SmartSharp)
                        updateStatusData.TotalPasses += 2;
					// job.Count includes the inserted analytics step, so a two-step user job with
					// analytics shows three steps.
					updateStatusData.TotalSteps = job.Count;
					updateStatusData.JobFriendlyName = s.StepFunctionToString;
					updateStatusData.ScanLine = 0;
					updateStatusData.FilterProgress = 0;
					DoBatchNotifyMessage();
				}
			// Lets queued window messages, including the progress update just sent, be handled
			// before the filter starts.
			Application.DoEvents();
				
			switch (s.stepSpecification){
                case StepType.CompositeToOriginal:
                    DoComposite(s);
                    break;
                case StepType.Resample:
					DoResample(s);
					break;
				case StepType.NoiseReduction:
					DoNoiseReduct(s);
					break;
				case StepType.Smooth:
					DoSmooth(s);
					break;
				case StepType.Repair:
			        DoRepairFilter(s);
			        break;	
			    case StepType.Mean:
			        DoMeanFilter(s);
			        break;
				case StepType.Median:
			        DoMedianFilter(s);
			        break;
				case StepType.Blend:
			        DoBlend(s);
			        break;	
				case StepType.DeBrighten:
			        DoDarkenFilter(s);
			        break;	
			    // Erode and Dilate share DoLuminaShift, which reads the step's Function to choose
			    // the direction.
			    case StepType.Erode: 
			        DoLuminaShift(s);
			        break;	
				case StepType.Dilate: 
			        DoLuminaShift(s);
			        break;	
			    case StepType.Orthogonal:
			        DoOrthogonalFilter(s);
			        break;	
                case StepType.MixedDeinterlace:
                    DoMixedDeinterlace(s);
                    break;
				case StepType.Jitter:
			        DoJitterFilter(s);
			        break;	
                case StepType.UnSharp:
			        DoUnsharpFilter(s);
			        break;	
			    case StepType.GaussianBlur:
			        DoGaussianBlur(s);
			        break;	
				case StepType.Deinterlace3x3:
			        DoDeinterlace(s);
			        break;
				case StepType.Deinterlace5x5:
			        DoDeinterlace5x5(s);
			        break;
                case StepType.Deinterlace5x5Intense:
                    DoDeinterlace5x5Intense(s);
                    break;
                
                case StepType.DumbSharp:
			        DoDumbSharp(s);
			        break;	
				
				case StepType.LightDeinterlace:
			        DoLightDeinterlace(s);
			        break;	
				case StepType.Blur: 
			        DoBlur(s);
			        break;	
                case StepType.ChineeseBoxSharp:
			        DoChineeseBoxSharp(s);
                    break;
                case StepType.ConservativeSmooth:
			        DoConSmooth(s);
			        break;  
                case StepType.SharpenStd:
			        DoSharp(s);
			        break;	 
				case StepType.TouchOnly:
			        DoTouchOnly(s);
			        break;	  
				case StepType.OrthNoiseRedux:
					DoOrthNoiseRedux(s);
			        break;	
			    case StepType.GammaAdjust:
			        this.DoGammaAdjust(s);
			        break;
			    case StepType.ContrastAdjust:
					DoContrastAdjust(s);
			        break;
			    case StepType.BrightnessAdjust:
					DoBrightnessAdjust(s);
			        break;
			    case StepType.WhiteBalance:
                	DoWhiteBalance(s);
			        break;
                case StepType.Normalize:
                    DoNormalize(s);
                    break;
                case StepType.AutoContrast:
                    DoStrechContrast(s);
                    break;
                case StepType.StretchColors:
                    DoStretchColors(s);
                    break;
                case StepType.SaturationAdjust:
                    DoSaturationAdj(s);
                    break;
                case StepType.RGBAdjust:
                    DoRGBAdj(s);
                    break;
                case StepType.ToGrayScale:
                    DoConvertTo32BitGray(s);
                    break;
                case StepType.ImageAnalytics:
                    DoImageAnalytics(s);
                    break;
                case StepType.AdjustLightness:
                    DoLightnessAdjust(s);
                    break;
                case StepType.SmartSharp:
                    DoSmartSharpen(s);
                    break;
                case StepType.HighLowAdjust:
                    DoHighLowAdjustment(s);
                    break;
                case StepType.Paint:
                    DoOilPaintFilter(s);
                    break;
                // These step types are accepted but leave the image unchanged here.
                case StepType.CopytoClipboard:
                    break;
                case StepType.FrameImage:
                    break;
                case StepType.NoOp:
                    break;
                }
			
            // Pumps messages once more before the optional debug save.
            Application.DoEvents();
            // In file-list mode a save happens on a step's last pass. Because StepsAndPassesDone
            // is incremented only after this method returns, the comparison counts passes finished
            // before this one.
            if (imageFiles != null) {
                if (imageFiles.Length > 0 && (s.bSaveTempFile || intermediateFilesOutMode))
                    if (updateStatusData.Pass == updateStatusData.TotalPasses && updateStatusData.StepsAndPassesDone < updateStatusData.stepNPassCnt * imageFiles.Length)
                        SaveScriptStep(s);
              }
            else if (s.bSaveTempFile || intermediateFilesOutMode) {
                // In single-image mode, the last pass of a step that requests saving, or any step
                // in debug mode, writes the image.
                if (updateStatusData.Pass == updateStatusData.TotalPasses) {
                        SaveScriptStep(s);
                }
            }
			}//End PerformBatchStep

        /// <summary>
        /// Writes currentImage into a folder named after the source file, as
        /// "&lt;dir&gt;\&lt;name&gt;\NN-&lt;StepName&gt;.png". The step number is zero-padded to
        /// two digits, so step 3 becomes "03". This relies on gSourceImgFullPathName, or in batch
        /// mode the current entry of imageFiles, pointing to a real path.
        /// </summary>
        internal void SaveScriptStep(BatchStep s) {
            // A single-image path takes precedence. In ExecuteScript this can be the temporary
            // PNG, so debug folders then appear in the scratch directory.
            string fileName = gSourceImgFullPathName;
            // Once ExecuteJob has finished a file, its entry names the written PNG, so the folder
            // name follows that new name.
            if (fileName == null && imageFiles != null)
                fileName = imageFiles[s.CurrentFileNo];
            StringBuilder strBuild = new StringBuilder();
            strBuild.Append(Path.GetDirectoryName(fileName));
            string justName = Path.GetFileNameWithoutExtension(fileName);
            strBuild.Append("\\");
            strBuild.Append(justName);
            if (!Directory.Exists(strBuild.ToString()))
                Directory.CreateDirectory(strBuild.ToString());
            strBuild.Append("\\");
            if (updateStatusData.CurrentStep < 10)
                strBuild.Append("0");
            strBuild.Append(updateStatusData.CurrentStep.ToString());
            strBuild.Append("-");
            strBuild.Append(s.StepFunctionToString);
            // SaveImageNoOverWrite adds the .png suffix and avoids overwriting an existing file of
            // the same name, so repeated runs add new files rather than replacing them.
            string newName = this.SaveImageNoOverWrite(strBuild.ToString(), currentImage, ImageFormat.Png);
        }
				 /// <summary>
				 /// Contrast-only change: brightness is passed as 0 and adjust1 as the contrast
				 /// amount. The result replaces currentImage in one call, with no time slicing or
				 /// abort check.
				 /// </summary>
				 protected void DoContrastAdjust(BatchStep s){
					BitmapPlusRGB tempRGB = new BitmapPlusRGB(currentImage);
                    currentImage = ((BitmapPlus)tempRGB.BrightnessContrastAdjust(0, s.adjust1)).Bitmap;
                	tempRGB = null;
				 }
				 /// <summary>
				 /// Brightness-only change: adjust1 is the brightness amount and contrast is 0.
				 /// </summary>
				 protected void DoBrightnessAdjust(BatchStep s){
					BitmapPlusRGB tempRGB = new BitmapPlusRGB(currentImage);
					currentImage = ((BitmapPlus)tempRGB.BrightnessContrastAdjust(s.adjust1, 0)).Bitmap;
					tempRGB = null;
					}
				 /// <summary>
				 /// Gamma is drawn in place: the image is redrawn onto itself through
				 /// ImageAttributes, so currentImage keeps the same bitmap object.
				 /// </summary>
				 protected void DoGammaAdjust(BatchStep s){
					// Example: adjust1 20 gives gamma 0.8, and adjust1 -50 gives 1.5.
					float gammaVal = 1.0f + -(s.adjust1 / 100f);
					ImageAttributes atts1 = new ImageAttributes();
					atts1.SetGamma(gammaVal);
					Graphics g = Graphics.FromImage(currentImage);
					Rectangle rct = new Rectangle(new Point(0, 0), new Size(currentImage.Width, currentImage.Height));
					g.DrawImage(currentImage, rct, 0, 0, currentImage.Width, currentImage.Height, GraphicsUnit.Pixel, atts1); 
				 }
                 /// <summary>
                 /// Resamples to exactly s.NewSize. ExecuteScript uses it to restore the source
                 /// dimensions after the job.
                 /// </summary>
                 protected void DoResampleNoARTranslate(BatchStep s) {
                     Size size = s.NewSize;
                     BitmapPlusRGB imgBmp = null;
                     BitmapPlusRGB resampleBmp = null;
                     try {
                         imgBmp = new BitmapPlusRGB(currentImage);
                         // On any failure the partial result is discarded and currentImage is left
                         // unchanged, so the step silently does nothing.
                         resampleBmp = (BitmapPlusRGB)imgBmp.ResampleGDI(size.Width, size.Height, s.Interpolation);
                     }
                     catch {
                         imgBmp = null;
                         if (resampleBmp != null && resampleBmp.Bitmap != null)
                             resampleBmp.Bitmap.Dispose();
                         resampleBmp = null;
                         System.GC.Collect();
                         System.GC.WaitForPendingFinalizers();
                         System.GC.Collect();
                         return;
                     }
                     // The resampled bitmap replaces currentImage; the previous bitmap is not
                     // disposed here.
                     currentImage = resampleBmp.Bitmap;
                 }
                 
                 
                 /// <summary>
                 /// Like DoResampleNoARTranslate, except that the requested size first goes through
                 /// Rect.FindSidesARCorrect together with the image's aspect ratio.
                 /// </summary>
                 protected void DoResample(BatchStep s) {
					Size size = s.NewSize;
					BitmapPlusRGB imgBmp = null;
					BitmapPlusRGB resampleBmp = null;
					try {
						 imgBmp = new BitmapPlusRGB(currentImage);
						 // The size actually used comes from Rect.FindSidesARCorrect, not directly
						 // from NewSize.
						 size = Rect.FindSidesARCorrect(imgBmp.AspectRatio, size);
						 resampleBmp = (BitmapPlusRGB)imgBmp.ResampleGDI(size.Width, size.Height, s.Interpolation);
						 }	
					 catch {
						 imgBmp = null;
						 if (resampleBmp != null && resampleBmp.Bitmap != null)
							 resampleBmp.Bitmap.Dispose(); 
						 resampleBmp = null;
                         System.GC.Collect();
                         System.GC.WaitForPendingFinalizers();
						 System.GC.Collect();
						 return;
						 }


					 currentImage = resampleBmp.Bitmap;
				 }
				 /// <summary>
				 /// Softens the image by shrinking it by iFilterPower percent with bicubic
				 /// interpolation, then enlarging it back with bilinear interpolation. Detail lost
				 /// in the small copy does not return.
				 /// </summary>
				 protected void DoNoiseReduct(BatchStep s){
					Size origSize = new Size(currentImage.Width, currentImage.Height);
					Size smallSize;
						float tempf = (float)s.iFilterPower;
						// Example: power 25 gives factor 0.75, so 1000x800 shrinks to 750x600 and
						// returns to 1000x800. The power must stay below 100 for the small size to
						// be nonzero.
						tempf = tempf / 100;
						tempf = 1 - tempf;
					smallSize = new Size((int)(currentImage.Width * tempf), (int)(currentImage.Height * tempf));
					
					BitmapPlusRGB tempBmp;
					
					tempBmp = new BitmapPlusRGB(currentImage);
					// Each resample creates a new bitmap that replaces currentImage.
					currentImage = tempBmp.ResampleGDI(smallSize.Width, smallSize.Height, System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic).Bitmap;

					tempBmp = new BitmapPlusRGB(currentImage);
                    currentImage = tempBmp.ResampleGDI(origSize.Width, origSize.Height, System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear).Bitmap;
                }
                 /// <summary>
                 /// Blends the working image with the source file read from disk, weighted by
                 /// fFilterPower. The source path must point to a readable image.
                 /// </summary>
                 protected void DoComposite(BatchStep s) {
                     ProcessState pState = new ProcessState();
                     string fileName = gSourceImgFullPathName;
                     // When asked, the code looks for a primary original through IOExtend and, if
                     // one exists, reads that file in place of the current source path.
                     if (s.SearchDiskPrimaryOriginal) {
                         OrigInfo info = IOExtend.GetInfoOnOriginalFile(fileName);
                         if (info == OrigInfo.OriginalExists) {
                             fileName = IOExtend.GetOriginalFileName(fileName);
                         }
                     }
                     // Bitmap.FromFile keeps the file open while the loaded bitmap is alive.
                     BlendApplicator blender = 
                         new BlendApplicator(new BitmapPlusRGB(currentImage), new BitmapPlusRGB((Bitmap)Bitmap.FromFile(Utility.PlatformPath(fileName))),
                                 s.fFilterPower, pState);
                     // This is the loop shared by the filter methods below. The Reiterator calls
                     // ProcessScanLine in batches of CyclesPerTimeSlice, and after each batch the
                     // method pumps messages, checks bAbortFlag and reports progress.
                     Reiterator i = new Reiterator(
                          new OneIteration(blender.ProcessScanLine), s.CyclesPerTimeSlice,
                             pState, new AbortProc(blender.Abort));
                     // StillProcessing turns false once the applicator has processed every scan
                     // line.
                     while (i.StillProcessing) {
                         i.DoSomeProcessing();
                         Application.DoEvents();
                         if (bAbortFlag) {
                             i.Abort();
                             return;
                         }
                         // The "Y" counter is reported as the current scan line.
                         UpdateFilterProgress(blender.Progress, pState.DataCounts.Counters["Y"]);
                     }
                     // Reached only when the run was not aborted, so an aborted step leaves the
                     // previous currentImage.
                     this.currentImage = blender.FinishedImage.Bitmap;
                 }

				 /// <summary>
				 /// Mean filter of FilterSize with a power taken from iFilterPower, where 0 is
				 /// replaced by 1.
				 /// </summary>
				 protected void DoMeanFilter(BatchStep s){
					ProcessState pstate = new ProcessState();
					int param;
					if (s.iFilterPower == 0)
						param = 1;
					else
						param = s.iFilterPower;
					 MeanKernel kernel = new MeanKernel(s.FilterSize, param);
						
					 KernelApplicator kernelApp = new KernelApplicator(new BitmapPlusRGB(currentImage), (KernelBase)kernel, pstate);
					 // Optimization is only switched on here, never forced off; otherwise the
					 // applicator keeps its own default.
					 if (s.OptimizeForSpeed)
						 kernelApp.ApplyOptimization = true;
					 Reiterator i = new Reiterator(
						new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice, 
						pstate, new AbortProc(kernelApp.Abort));
					 while (i.StillProcessing) {
						 i.DoSomeProcessing();
						 Application.DoEvents();
						if (bAbortFlag) {
							i.Abort();
							return;
						}
						UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
					 }
					 // The filtered bitmap replaces currentImage; the previous bitmap is not
					 // disposed here.
					 this.currentImage = kernelApp.FinishedImage.Bitmap;
				}

                 /// <summary>
                 /// Applies the Deinterlace3x3 kernel built from the raw iFilterPower. The
                 /// translated value appears only in BuildScript output.
                 /// </summary>
                 protected void DoDeinterlace(BatchStep s) {
                     ProcessState pstate = new ProcessState();
                     Deinterlace3x3 filterKernel = new Deinterlace3x3(s.iFilterPower);
                     KernelApplicator kernelApp = new KernelApplicator(new BitmapPlusRGB(currentImage), (KernelBase)filterKernel, pstate);
                     Reiterator i = new Reiterator(
                      new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice,
                         pstate, new AbortProc(kernelApp.Abort));
                     while (i.StillProcessing) {
                         i.DoSomeProcessing();
                         Application.DoEvents();
                         if (bAbortFlag) {
                             i.Abort();
                             return;
                         }
                         UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
                     }
                     this.currentImage = kernelApp.FinishedImage.Bitmap;

                 }

                 /// <summary>
                 /// Sharpening kernel with iFilterPower passed straight through, run with the same
                 /// sliced loop.
                 /// </summary>
                 protected void DoSharp(BatchStep s) {
                     ProcessState pstate = new ProcessState();
                     Sharpen filterKernel = new Sharpen(s.iFilterPower);

                     KernelApplicator kernelApp = new KernelApplicator(new BitmapPlusRGB(currentImage), (KernelBase)filterKernel, pstate);
                     Reiterator i = new Reiterator(
                      new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice,
                         pstate, new AbortProc(kernelApp.Abort));
                     while (i.StillProcessing) {
                         i.DoSomeProcessing();
                         Application.DoEvents();
                         if (bAbortFlag) {
                             i.Abort();
                             return;
                         }
                         UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
                     }
                     this.currentImage = kernelApp.FinishedImage.Bitmap;

                 }
                /// <summary>
                /// OrthNoiseRedux kernel with iFilterPower passed straight through.
                /// </summary>
                protected void DoOrthNoiseRedux(BatchStep s) {
                    ProcessState pstate = new ProcessState();
                    OrthNoiseRedux filterKernel = new OrthNoiseRedux(s.iFilterPower);
                    KernelApplicator kernelApp = new KernelApplicator(new BitmapPlusRGB(currentImage), (KernelBase)filterKernel, pstate);
                    Reiterator i = new Reiterator(
                     new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice,
                        pstate, new AbortProc(kernelApp.Abort));
                    while (i.StillProcessing) {
                        i.DoSomeProcessing();
                        Application.DoEvents();
                        if (bAbortFlag) {
                            i.Abort();
                            return;
                        }
                        UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
                    }
                    this.currentImage = kernelApp.FinishedImage.Bitmap;
                }

				 /// <summary>
				 /// MixedDeinterlace takes no parameters, so only the step's slice size affects the
				 /// run.
				 /// </summary>
				 protected void DoMixedDeinterlace(BatchStep s){
					ProcessState pstate = new ProcessState();
					MixedDeinterlace filterKernel = new MixedDeinterlace();
                    
					KernelApplicator kernelApp = new KernelApplicator(new BitmapPlusRGB(currentImage), (KernelBase)filterKernel, pstate);
					 Reiterator i = new Reiterator(
						new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice, 
						pstate, new AbortProc(kernelApp.Abort));
					 while (i.StillProcessing) {
						 i.DoSomeProcessing();
						 Application.DoEvents();
						if (bAbortFlag) {
							i.Abort();
							return;
						}
						UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
					 }
					 this.currentImage = kernelApp.FinishedImage.Bitmap;
					
				}
                /// <summary>
                /// SoftTouch kernel with iFilterPower passed straight through.
                /// </summary>
                protected void DoTouchOnly(BatchStep s) {
					ProcessState pstate = new ProcessState();
                    SoftTouch filterKernel = new SoftTouch(s.iFilterPower);

					KernelApplicator kernelApp = new KernelApplicator(new BitmapPlusRGB(currentImage), (KernelBase)filterKernel, pstate);
					 Reiterator i = new Reiterator(
						new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice, 
						pstate, new AbortProc(kernelApp.Abort));
					 while (i.StillProcessing) {
						 i.DoSomeProcessing();
						 Application.DoEvents();
						if (bAbortFlag) {
							i.Abort();
							return;
						}
						UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
					 }
					 this.currentImage = kernelApp.FinishedImage.Bitmap;
					
				}

				/// <summary>
				/// Deinterlace5x5 kernel with the raw iFilterPower.
				/// </summary>
				protected void DoDeinterlace5x5(BatchStep s){
					ProcessState pstate = new ProcessState();
					Deinterlace5x5 filterKernel = new Deinterlace5x5(s.iFilterPower);
					KernelApplicator kernelApp = new KernelApplicator(new BitmapPlusRGB(currentImage), (KernelBase)filterKernel, pstate);
					 Reiterator i = new Reiterator(
						new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice, 
						pstate, new AbortProc(kernelApp.Abort));
					 while (i.StillProcessing) {
						 i.DoSomeProcessing();
						 Application.DoEvents();
						if (bAbortFlag) {
							i.Abort();
							return;
						}
						UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
					 }
					 this.currentImage = kernelApp.FinishedImage.Bitmap;
					
				 }
                 /// <summary>
                 /// Deinterlace5x5Classic kernel, with a power of 0 replaced by 9.
                 /// </summary>
                 protected void DoDeinterlace5x5Intense(BatchStep s) {
                     ProcessState pstate = new ProcessState();
                     int param;
                     if (s.iFilterPower == 0)
                         param = 9;
                     else
                         param = s.iFilterPower;

                     Deinterlace5x5Classic filterKernel = new Deinterlace5x5Classic(param);

                     KernelApplicator kernelApp = new KernelApplicator(new BitmapPlusRGB(currentImage), (KernelBase)filterKernel, pstate);
                     if (s.OptimizeForSpeed)
                         kernelApp.ApplyOptimization = true;
                     Reiterator i = new Reiterator(
                        new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice,
                        pstate, new AbortProc(kernelApp.Abort));
                     while (i.StillProcessing) {
                         i.DoSomeProcessing();
                         Application.DoEvents();
                         if (bAbortFlag) {
                             i.Abort();
                             return;
                         }
                         UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
                     }
                     this.currentImage = kernelApp.FinishedImage.Bitmap;

                 }
				/// <summary>
				/// CGaussSharpen kernel with iFilterPower passed straight through.
				/// </summary>
				protected void DoDumbSharp(BatchStep s){
					ProcessState pstate = new ProcessState();
					CGaussSharpen filterKernel = new CGaussSharpen(s.iFilterPower);
					KernelApplicator kernelApp = new KernelApplicator(new BitmapPlusRGB(currentImage), (KernelBase)filterKernel, pstate);
					 Reiterator i = new Reiterator(
						new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice, 
						pstate, new AbortProc(kernelApp.Abort));
					 while (i.StillProcessing) {
						 i.DoSomeProcessing();
						 Application.DoEvents();
						if (bAbortFlag) {
							i.Abort();
							return;
						}
						UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
					 }
					 this.currentImage = kernelApp.FinishedImage.Bitmap;
					
				}
				
				 /// <summary>
				 /// LightDeinterlace kernel with iFilterPower passed straight through.
				 /// </summary>
				 protected void DoLightDeinterlace(BatchStep s){
					ProcessState pstate = new ProcessState();
					LightDeinterlace filterKernel = new LightDeinterlace(s.iFilterPower);

					 KernelApplicator kernelApp = new KernelApplicator(new BitmapPlusRGB(currentImage), (KernelBase)filterKernel, pstate);
					 Reiterator i = new Reiterator(
						new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice, 
						pstate, new AbortProc(kernelApp.Abort));
					 while (i.StillProcessing) {
						 i.DoSomeProcessing();
						 Application.DoEvents();
						if (bAbortFlag) {
							i.Abort();
							return;
						}
						UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
					 }
					 this.currentImage = kernelApp.FinishedImage.Bitmap; 
					
				}
                 /// <summary>
                 /// Same kernel choice as DoUnsharpFilter, but run through QuickKernelApplicator,
                 /// with no colour-space, threshold or optimization settings.
                 /// </summary>
                 protected void DoUnsharpFilterFast (BatchStep s){
					ProcessState pstate = new ProcessState();
                    UnSharp filterKernel;
                    ColorSpace conv = new ColorSpace();
                    // A zero fFilterPower is replaced by a third of the kernel size. For example,
                    // FilterSize 5 gives 1.65.
                    if (s.fFilterPower == 0)
                        filterKernel = new UnSharp(s.FilterSize, .33f * s.FilterSize);
                    else
                        filterKernel = new UnSharp(s.FilterSize, s.fFilterPower);
                    QuickKernelApplicator kernelApp = new QuickKernelApplicator(new BitmapPlusRGB(currentImage), (KernelBase)filterKernel, pstate);
					 Reiterator i = new Reiterator(
						new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice, 
						pstate, new AbortProc(kernelApp.Abort));
					 while (i.StillProcessing) {
						 i.DoSomeProcessing();
						 Application.DoEvents();
						if (bAbortFlag) {
							i.Abort();
							return;
						}
						UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
					 }
					 this.currentImage = kernelApp.FinishedImage.Bitmap; 
				}
                /// <summary>
                /// DoUnsharpFilter
                /// This is a subtractive unsharp filter. It works with the current default 
                /// Kernel size of 5x5. Some confusion still exists over how unsharping should be done with 
                /// larger kernel sizes. The algorithm known as unsharp has been aroun for a considerable amount 
                /// of time typically in the form of proprietary libraries. This fiunction employs a 5x5 Kernel but 
                /// if one check Wikipedia, or checks Photoshop operations one will find radius control often.
                /// From investigation of BASIC source code, and some speculation, PS presents a user "radius" value
                /// that in practice corresponds to size of the Gaussian kernel to be used to generate the blurred 
                /// or unsharped copy. However it is also likely that when this image is blended iteratively the "radius"
                /// prior to the blending is not the actual kernel size used in the mixing. For example if the image is
                /// blended 6 times and the radius of the blur is set to 6 perhaps the actual blur Gaussian kernel used
                /// is sixth root of 6 smaller.
                /// </summary>
               protected void DoUnsharpFilter(BatchStep s) {
                    // Builds the UnSharp kernel, optionally converts to YUV, configures threshold
                    // and optimization on the applicator, runs the sliced loop, then converts back
                    // to RGB.
                    ProcessState pstate = new ProcessState();
                    UnSharp filterKernel;
                    ColorSpace conv = new ColorSpace();
                    if (s.fFilterPower == 0)
                        filterKernel = new UnSharp(s.FilterSize, .33f * s.FilterSize);
                    else
                        filterKernel = new UnSharp(s.FilterSize, s.fFilterPower);

                    // UseAltCSpace, set below, must match this conversion so the applicator knows
                    // the pixels hold YUV data.
                    if (s.Use_YUV_ColorSpace) currentImage = conv.bitmap_RgbToYuv(currentImage);
					KernelApplicator kernelApp = new KernelApplicator(new BitmapPlusRGB(currentImage), (KernelBase)filterKernel, pstate);
					 if (s.OptimizeForSpeed)
						 kernelApp.ApplyOptimization = true;
					// Threshold settings are copied from the step only when ApplyThreshold is set;
					// otherwise the applicator keeps its own defaults.
					if (s.ApplyThreshold) {
						kernelApp.ApplyThreshold = true;
                         kernelApp.ThresholdValue = s.ThresholdValue;
                         kernelApp.ThresholdNegative = s.ThesholdIsLimit;
                        }
					kernelApp.UseAltCSpace = s.Use_YUV_ColorSpace;
					 Reiterator i = new Reiterator(
						new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice, 
						pstate, new AbortProc(kernelApp.Abort));
					 while (i.StillProcessing) {
						 i.DoSomeProcessing();
						 Application.DoEvents();
						if (bAbortFlag) {
							i.Abort();
							return;
						}
						UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
					 } //NextPass
					 this.currentImage = kernelApp.FinishedImage.Bitmap;

                    // Converted back only after the filter completes.
                    if (s.Use_YUV_ColorSpace) currentImage = conv.bitmap_YuvToRgb(currentImage);
				}
                 /// <summary>
                 /// DoSmartSharpen
                 /// The basis for the SmartSharp filter is a simple edge dectector using
                 /// a 3x3 Kernel. This filter, whose weights are shown below then is used as
                 /// as mask over the image. An additive simple gaussian blur is then applied
                 /// Then the usual unsharp filter is applied over the image to sharpen the image.
                 /// </summary>
                /* Edge detector mask  Sums to zero in all cases
                 -1 -1 -1
                 -1  8 -1
                  -1 -1 -1
              */

                 /// <param name="s"></param>
                 protected void DoSmartSharpen(BatchStep s) {
                     // Runs three stages on one step: an edge detector on the image, a Gaussian
                     // blur of that edge result as an 8-bit gray mask, and a three-way applicator
                     // that combines the image, the mask and an UnSharp kernel with iFilterPower.
                     BitmapPlusRGB original = new BitmapPlusRGB(currentImage);
                     ProcessState pState = new ProcessState();
                     // The edge stage reads from the same BitmapPlusRGB wrapper, named original,
                     // whose size is used later for the mask.
                     EdgeDetector filterKernel = new EdgeDetector(0);
                     KernelApplicator kernelApp = new KernelApplicator(original, (KernelBase)filterKernel, pState);
                     Reiterator i = new Reiterator(new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice,
                              pState, new AbortProc(kernelApp.Abort));
                     while (i.StillProcessing) {
                            i.DoSomeProcessing();
                            Application.DoEvents();
                            if (bAbortFlag) {
                                i.Abort();
                                return;
                            }
                            UpdateFilterProgress(kernelApp.Progress, pState.DataCounts.Counters["Y"]);
                     }

                     BitmapPlusRGB edgeOnly = kernelApp.FinishedImage; //found at this point anyway its just an edge detector
                     // Advancing Pass here is what lets PerformBatchStep's last-pass test match
                     // the two extra passes it added to TotalPasses.
                     updateStatusData.Pass++;

                     // now continue with a convolution this time 8-bit
                     byte[] mask8Bit = edgeOnly.ToGrayScaleArr();
                     // The edge bitmap is no longer needed once its gray values are in the array.
                     edgeOnly.Bitmap.Dispose();
                     pState = new ProcessState();

                     // The mask blur uses fFilterPower exactly as given, even 0. Only the UnSharp
                     // kernel below replaces 0 with a third of FilterSize.
                     GaussianBlur maskBlur = new GaussianBlur(s.FilterSize,s.fFilterPower);
                     KernalApplicator8BitGray kernelApp8Bit = new KernalApplicator8BitGray(mask8Bit,
                                new System.Drawing.Size(original.Width,original.Height),maskBlur, pState);
                     i = new Reiterator(new OneIteration(kernelApp8Bit.ProcessScanLine), s.CyclesPerTimeSlice,
                              pState, new AbortProc(kernelApp8Bit.Abort));
                     while (i.StillProcessing) {
                            i.DoSomeProcessing();
                            Application.DoEvents();
                            if (bAbortFlag) {
                                i.Abort();
                                return;
                            }
                            UpdateFilterProgress(kernelApp8Bit.Progress, pState.DataCounts.Counters["Y"]);
                     }
                     // The blurred mask replaces the unblurred array, and only the blurred version
                     // reaches the final stage.
                     mask8Bit = kernelApp8Bit.FinishedArr;
                     // This second increment brings Pass to nPasses + 2 on the step's last pass.
                     updateStatusData.Pass ++; //One more pass.

                       

                     pState = new ProcessState();
                    UnSharp usFilterKernel;
                    ColorSpace conv = new ColorSpace();
                    if (s.fFilterPower == 0)
                        usFilterKernel = new UnSharp(s.FilterSize, .33f * s.FilterSize);
                    else
                        usFilterKernel = new UnSharp(s.FilterSize, s.fFilterPower);

                    if (s.Use_YUV_ColorSpace) currentImage = conv.bitmap_RgbToYuv(currentImage);
					// The mask has one byte per pixel of the original size, so the image must not
					// change size between stages. Any YUV conversion above keeps the size.
					KernelApplicator3Way kernel3WayApp = new KernelApplicator3Way(new BitmapPlusRGB(currentImage),
                              s.iFilterPower, mask8Bit, usFilterKernel, pState);
					 if (s.OptimizeForSpeed)
						 kernel3WayApp.ApplyOptimization = true;
					if (s.ApplyThreshold) {
						kernel3WayApp.ApplyThreshold = true;
                         kernel3WayApp.ThresholdValue = s.ThresholdValue;
                         kernel3WayApp.ThresholdNegative = s.ThesholdIsLimit;
                        }
					kernel3WayApp.UseAltCSpace = s.Use_YUV_ColorSpace;
					 i = new Reiterator(
						new OneIteration(kernel3WayApp.ProcessScanLine), s.CyclesPerTimeSlice, 
						pState, new AbortProc(kernel3WayApp.Abort));
					 while (i.StillProcessing) {
						 i.DoSomeProcessing();
						 Application.DoEvents();
						if (bAbortFlag) {
							i.Abort();
							return;
						}
						UpdateFilterProgress(kernel3WayApp.Progress, pState.DataCounts.Counters["Y"]);
					 }
					 this.currentImage = kernel3WayApp.FinishedImage.Bitmap;

                    if (s.Use_YUV_ColorSpace) currentImage = conv.bitmap_YuvToRgb(currentImage);
				}
                /// <summary>
                ///  Ver. 1.4.2, added DoGaussianBlur, have implemented four different functions for the Same operation 
                ///  Higher level half working function are all extensions of Imagepocessor so Progress needs to come
                ///  somehow from Kernelapplicator.
                /// </summary>
                /// <param name="s"></param>
                 protected void DoGaussianBlur(BatchStep s) {
                     // Gaussian blur whose second argument defaults to a third of FilterSize when
                     // fFilterPower is 0. The full applicator honours colour space, threshold and
                     // optimization, while the quick applicator ignores them all.
                     ProcessState pstate = new ProcessState();

                     GaussianBlur filterKernel;
                     ColorSpace conv = new ColorSpace();
                     if (s.fFilterPower == 0)
                         filterKernel = new GaussianBlur(s.FilterSize, .33f * s.FilterSize);
                     else
                         filterKernel = new GaussianBlur(s.FilterSize, s.fFilterPower);
                     KernelApplicator kernelApp;
                     // The YUV conversion happens only on the full-applicator path, which is why
                     // the back-conversion below checks the same flag.
                     if (!s.UseQuickApplicator) {
                         if (s.Use_YUV_ColorSpace) currentImage = conv.bitmap_RgbToYuv(currentImage);
                         kernelApp = new KernelApplicator(new BitmapPlusRGB(currentImage), (KernelBase)filterKernel, pstate);
                         if (s.OptimizeForSpeed)
                             kernelApp.ApplyOptimization = true;
                         if (s.ApplyThreshold) {
                             kernelApp.ApplyThreshold = true;
                             kernelApp.ThresholdValue = s.ThresholdValue;
                             kernelApp.ThresholdNegative = s.ThesholdIsLimit;
                         }
                         kernelApp.UseAltCSpace = s.Use_YUV_ColorSpace;
                     }
                     else {  
                         // QuickKernelApplicator is assigned to a KernelApplicator variable, so
                         // the shared loop below drives either kind.
                         kernelApp = new QuickKernelApplicator(new BitmapPlusRGB(currentImage), (KernelBase)filterKernel, pstate);
                         kernelApp.UseAltCSpace = false;
                     }
                     Reiterator i = new Reiterator(
                        new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice,
                        pstate, new AbortProc(kernelApp.Abort));
                     while (i.StillProcessing) {
                         i.DoSomeProcessing();
                         Application.DoEvents();
                         if (bAbortFlag) {
                             i.Abort();
                             return;
                         }
                         UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
                     } //NextPass
                     this.currentImage = kernelApp.FinishedImage.Bitmap;

                     // Converts back only if the conversion above took place.
                     if (!s.UseQuickApplicator && s.Use_YUV_ColorSpace) currentImage = conv.bitmap_YuvToRgb(currentImage);
                 }

                /// <summary>
                /// DoHighLowAdjustment
                /// Shadow and highlight adjustment driven by the step's three adjustment values.
                /// </summary>
                /// <param name="s"></param>
                protected void DoHighLowAdjustment(BatchStep s) {
                    // Adjusts shadows and highlights using the step's three adjust values. This
                    // applicator takes the raw Bitmap rather than a BitmapPlusRGB wrapper.
                    ProcessState pstate = new ProcessState();
                    ColorSpace conv = new ColorSpace();
                    ShadowAdjustApplicator adjuster =
                            new ShadowAdjustApplicator(currentImage, pstate, s.adjust1, s.adjust2, s.adjust3);
                    Reiterator i = new Reiterator(
                          new OneIteration(adjuster.ProcessScanLine), s.CyclesPerTimeSlice,
                          pstate, new AbortProc(adjuster.Abort));
                    while (i.StillProcessing) {
                        i.DoSomeProcessing();
                        Application.DoEvents();
                        if (bAbortFlag) {
                            i.Abort();
                            return;
                        }
                        UpdateFilterProgress(adjuster.Progress, pstate.DataCounts.Counters["Y"]);
                    }
                    // FinishedImage here is already a Bitmap, so no .Bitmap access is needed.
                    this.currentImage = adjuster.FinishedImage;
                }
                /// <summary>
                /// Erodes or dilates luminance over a square of FilterSize, which defaults to 3
                /// when 0, with the same colour-space and threshold options as the kernel filters.
                /// </summary>
                protected void DoLuminaShift(BatchStep s) {
                    ProcessState pstate = new ProcessState();
                    LuminaShiftDirection op = LuminaShiftDirection.Dilate;
                    // Dilate is the default, so every step type other than Erode that reaches here
                    // dilates.
                    if (s.Function == StepType.Erode)
                        op = LuminaShiftDirection.Erode;
                    int size;
                    if (s.FilterSize == 0)
                        size = 3;
                    else size = s.FilterSize;
                      ColorSpace conv = new ColorSpace();
                    if (s.Use_YUV_ColorSpace) currentImage = conv.bitmap_RgbToYuv(currentImage);
                        ShiftLumimescense shifter = new ShiftLumimescense(op, new BitmapPlusRGB(currentImage), size, pstate);
                    if (s.OptimizeForSpeed)
                        shifter.ApplyOptimization = true;
                    if (s.ApplyThreshold) {
                        shifter.ApplyThreshold = true;
                        shifter.ThresholdValue = s.ThresholdValue;
                        shifter.ThresholdNegative = s.ThesholdIsLimit;
                    }
                    shifter.UseAltCSpace = s.Use_YUV_ColorSpace;
                    Reiterator i = new Reiterator(
                          new OneIteration(shifter.ProcessScanLine), s.CyclesPerTimeSlice, 
                          pstate, new AbortProc(shifter.Abort));
                    while (i.StillProcessing) {
                        i.DoSomeProcessing();
                        Application.DoEvents();
                        if (bAbortFlag) {
                            i.Abort();
                            return;
                        }
                        UpdateFilterProgress(shifter.Progress, pstate.DataCounts.Counters["Y"]);
                    }
                    // In fast mode without YUV, the finished bitmap is handed to
                    // ApplyGaussianPostFilter before it becomes currentImage.
                    if (s.OptimizeForSpeed && !s.Use_YUV_ColorSpace) {  
                        ApplyGaussianPostFilter(shifter.FinishedImage.Bitmap);
                    }
                    this.currentImage = shifter.FinishedImage.Bitmap;
                    if (s.Use_YUV_ColorSpace) currentImage = conv.bitmap_YuvToRgb(currentImage);
                }
                /// <summary>
                /// Blurs a grayscale copy of the image heavily, then combines it with the original
                /// through LogMixer in SUBTRACTOR mode at strength fFilterPower.
                /// </summary>
                protected void DoDarkenFilter(BatchStep s) {
                    BitmapPlusRGB original = new BitmapPlusRGB(currentImage);
                    // The gray array has one byte per pixel of the original size, as
                    // KernalApplicator8BitGray expects.
                    byte[] greyedArr = original.ToGrayScaleArr();
                    // Five message pumps let the window repaint after the gray conversion, which
                    // runs without slicing.
                    for (int count = 0; count < 5; count++) Application.DoEvents();
                    // do a high blur on the discard
                    ProcessState pstate = new ProcessState();
                    // The second blur argument is 0.3 × FilterSize; for example, FilterSize 7
                    // gives 2.1.
                    KernelBase kernel = new GaussianBlur(s.FilterSize,(float)s.FilterSize*.3);
                    KernalApplicator8BitGray kernelApp = 
                          new KernalApplicator8BitGray(greyedArr,
                            new System.Drawing.Size(original.Width,original.Height) ,kernel,pstate);
                    // Fast mode is always used for this blur, whatever the step's OptimizeForSpeed
                    // says.
                    kernelApp.ApplyOptimization = true;
                    Reiterator i = new Reiterator(
                          new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice,
                          pstate, new AbortProc(kernelApp.Abort));
                    while (i.StillProcessing) {
                        i.DoSomeProcessing();
                        Application.DoEvents();
                        if (bAbortFlag) {
                            i.Abort();
                            return;
                        }
                        UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
                    }                  
                    greyedArr = kernelApp.FinishedArr;
                    pstate = new ProcessState();
                    // The blurred gray array and the unaltered original wrapper are the two inputs
                    // of the mix.
                    LogMixer oAdder = new LogMixer(greyedArr, original, s.fFilterPower, pstate);
                    oAdder.LogicalOp = LogMixer.LogicApplication.SUBTRACTOR;
                    i = new Reiterator(
                        new OneIteration(oAdder.ProcessScanLine), s.CyclesPerTimeSlice,
                        pstate, new AbortProc(oAdder.Abort));
                    while (i.StillProcessing) {
                        i.DoSomeProcessing();
                        Application.DoEvents();
                        if (bAbortFlag) {
                            i.Abort();
                            return ;
                        }
                        UpdateFilterProgress(oAdder.Progress, pstate.DataCounts.Counters["Y"]);
                    }
                    this.currentImage = oAdder.FinishedImage.Bitmap;
                }
                /// <summary>
                /// Runs a 3-wide Gaussian kernel with second argument 0.6 over the given bitmap in
                /// one uninterrupted loop. There is no message pumping and no abort check, so the
                /// window stays unresponsive until it completes.
                /// </summary>
                protected void ApplyGaussianPostFilter(Bitmap bm) {
                    Bitmap overworkedImg = bm;
                    ProcessState pstate = new ProcessState();
                    // Built with fixed values, independent of any step setting.
                    GaussianBlur filterKernel = new GaussianBlur(3, .6f);
                    KernelApplicator kernelApp = new KernelApplicator(new BitmapPlusRGB(overworkedImg), (KernelBase)filterKernel, pstate);
                    kernelApp.ApplyOptimization = false; //We like the full gaussian here no need to play games
                    // The slice size of 300 only affects how often StillProcessing is checked,
                    // because the loop below does nothing between slices.
                    Reiterator i = new Reiterator(
                       new OneIteration(kernelApp.ProcessScanLine), 300,
                       pstate, new AbortProc(kernelApp.Abort));

                    //Do one pass very quickly.
                    Cursor.Current = Cursors.WaitCursor;
                    // The wait cursor set above stays until something else changes it.
                    while (i.StillProcessing) {
                        i.DoSomeProcessing();
                    }
                }


                /// <summary>
                /// Median filter over FilterSize, with the same colour-space, optimization and
                /// threshold options as the kernel filters.
                /// </summary>
                protected void DoMedianFilter(BatchStep s) {
                                      
                    ProcessState pstate = new ProcessState();
                    ColorSpace conv = new ColorSpace();
                    // The input is converted before wrapping, and UseAltCSpace below tells the
                    // applicator.
                    if (s.Use_YUV_ColorSpace) currentImage = conv.bitmap_RgbToYuv(currentImage);
                    MedianApplicator kernelApp = 
                            new MedianApplicator(new BitmapPlusRGB(currentImage), s.FilterSize, pstate);
					if (s.OptimizeForSpeed)
						 kernelApp.ApplyOptimization = true;
					if (s.ApplyThreshold) {
						 kernelApp.ApplyThreshold = true;
                         kernelApp.ThresholdValue = s.ThresholdValue;
                         kernelApp.ThresholdNegative = s.ThesholdIsLimit;
                        }
					kernelApp.UseAltCSpace = s.Use_YUV_ColorSpace;
					 Reiterator i = new Reiterator(
						new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice, 
						pstate, new AbortProc(kernelApp.Abort));
					 while (i.StillProcessing) {
						 i.DoSomeProcessing();
						 Application.DoEvents();
						if (bAbortFlag) {
							i.Abort();
							return;
						}
						UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
					 }
					 this.currentImage = kernelApp.FinishedImage.Bitmap;
					 // Converted back only after the filter completes.
					 if (s.Use_YUV_ColorSpace) currentImage = conv.bitmap_YuvToRgb(currentImage);
				}
                /// <summary>
                /// Mixes a grayscale byte array of the image back into the original through
                /// LogMixer in ADD mode at strength fFilterPower.
                /// </summary>
                protected void DoConvertTo32BitGray(BatchStep s) {
                    BitmapPlusRGB oR = new BitmapPlusRGB(currentImage);
                    byte[] grrGrBrBtArr = oR.ToGrayScaleArr();
                    ProcessState pstate = new ProcessState();
                    // Both inputs come from the same wrapper, so their sizes always match.
                    LogMixer sbtractr = new LogMixer(grrGrBrBtArr, oR, s.fFilterPower, pstate);
                    sbtractr.LogicalOp = LogMixer.LogicApplication.ADD;
                    Reiterator i = new Reiterator(
                          new OneIteration(sbtractr.ProcessScanLine), s.CyclesPerTimeSlice,
                          pstate, new AbortProc(sbtractr.Abort));
                    while (i.StillProcessing) {
                        i.DoSomeProcessing();
                        Application.DoEvents();
                        if (bAbortFlag) {
                            i.Abort();
                            return;
                        }
                        UpdateFilterProgress(sbtractr.Progress, pstate.DataCounts.Counters["Y"]);
                    }
                    this.currentImage = sbtractr.FinishedImage.Bitmap;
                }

                /// <summary>
                /// Blurs only the luminance as an 8-bit array, then YChannelToColorImage rebuilds a
                /// colour image from that array and the original wrapper.
                /// </summary>
                protected void DoGaussianWith8BitArr(BatchStep s){
                    BitmapPlusRGB oR = new BitmapPlusRGB(currentImage);
                    byte[] grrGrBrBtArr = oR.ToGrayScaleArr();
                    ProcessState pstate = new ProcessState();
                    KernelBase kernel = new GaussianBlur(s.FilterSize,s.fFilterPower);
                    KernalApplicator8BitGray kernelApp = new KernalApplicator8BitGray(grrGrBrBtArr,
                        new System.Drawing.Size(oR.Width,oR.Height) ,kernel,pstate);
                    kernelApp.ApplyOptimization = s.OptimizeForSpeed;
                    Reiterator i = new Reiterator(
                          new OneIteration(kernelApp.ProcessScanLine),s.CyclesPerTimeSlice,
                          pstate, new AbortProc(kernelApp.Abort));
                    while (i.StillProcessing) {
                        i.DoSomeProcessing();
                        Application.DoEvents();
                        if (bAbortFlag) {
                            i.Abort();
                            return;
                        }
                        UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
                    }                    grrGrBrBtArr = kernelApp.FinishedArr;
                    pstate = new ProcessState();
                    // The blurred array and the original wrapper must describe the same width and
                    // height.
                    YChannelToColorImage backOut = new YChannelToColorImage(grrGrBrBtArr,oR,pstate);
                    i = new Reiterator(
                          new OneIteration(backOut.ProcessScanLine), s.CyclesPerTimeSlice,
                          pstate, new AbortProc(backOut.Abort));
                    while (i.StillProcessing) {
                        i.DoSomeProcessing();
                        Application.DoEvents();
                        if (bAbortFlag) {
                            i.Abort();
                            return;
                        }
                        UpdateFilterProgress(backOut.Progress, pstate.DataCounts.Counters["Y"]);
                    }
                    this.currentImage = backOut.FinishedImage.Bitmap;
                }
				/// <summary>
				/// Conservative smoothing over FilterSize, run with the shared sliced loop.
				/// </summary>
				protected void DoConSmooth(BatchStep s){
					ProcessState pstate = new ProcessState();
					ConSmoothApplicator filterKernel = 
                         new ConSmoothApplicator(new BitmapPlusRGB(currentImage), s.FilterSize, pstate);
					 Reiterator i = new Reiterator(
						new OneIteration(filterKernel.ProcessScanLine), s.CyclesPerTimeSlice,
						pstate, new AbortProc(filterKernel.Abort));
					 while (i.StillProcessing) {
						 i.DoSomeProcessing();
						 Application.DoEvents();
						if (bAbortFlag) {
							i.Abort();
							return;
						}
						UpdateFilterProgress(filterKernel.Progress, pstate.DataCounts.Counters["Y"]);
					 }
					 this.currentImage = filterKernel.FinishedImage.Bitmap;
				}
                 /// <summary>
                 /// Shifts lightness by Param1. The execute methods call it directly with the
                 /// difference in average luminance after analytics.
                 /// </summary>
                 protected void DoLightnessAdjust(BatchStep s) {
					 ProcessState pstate = new ProcessState();
                    AdjustLightness filterKernel = new AdjustLightness(new BitmapPlusRGB(currentImage), s.Param1, pstate);
                    Reiterator i = new Reiterator(
                            new OneIteration(filterKernel.ProcessScanLine), s.CyclesPerTimeSlice,
                            pstate, new AbortProc(filterKernel.Abort));
                    while (i.StillProcessing) {
                        i.DoSomeProcessing();
                        Application.DoEvents();
                        if (bAbortFlag) {
                            i.Abort();
                            return;
                        }
                        UpdateFilterProgress(filterKernel.Progress, pstate.DataCounts.Counters["Y"]);
                    }
                    this.currentImage = filterKernel.FinishedImage.Bitmap;
                 }
                /// <summary>
                /// Jitter over FilterSize, cast to short. The wait cursor covers only the
                /// applicator's construction and is restored before the sliced loop starts.
                /// </summary>
                protected void DoJitterFilter(BatchStep s) {
					 ProcessState pstate = new ProcessState();
                     Cursor temp = Cursor.Current;
                         Cursor.Current = Cursors.WaitCursor;
                     JitterApplicator filterKernel = 
                            new JitterApplicator(new BitmapPlusRGB(currentImage), (short)s.FilterSize, pstate);
                         Cursor.Current = temp;
                     Reiterator i = new Reiterator(
						new OneIteration(filterKernel.ProcessScanLine), s.CyclesPerTimeSlice,
						pstate, new AbortProc(filterKernel.Abort));
					 while (i.StillProcessing) {
						 i.DoSomeProcessing();
						 Application.DoEvents();
						if (bAbortFlag) {
							i.Abort();
							return;
						}
						UpdateFilterProgress(filterKernel.Progress, pstate.DataCounts.Counters["Y"]);
					 }
					 this.currentImage = filterKernel.FinishedImage.Bitmap;
                    filterKernel = null;
                    // Forced collection after the step, as in the other large-bitmap cleanups.
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                    System.GC.Collect();
				}
                /// <summary>
                /// Oil-paint effect using iFilterPower.
                /// </summary>
                protected void DoOilPaintFilter(BatchStep s) {
                    ProcessState pstate = new ProcessState();
                    OilPaintApplicator kernelApp = 
                            new OilPaintApplicator(new BitmapPlusRGB(currentImage), s.iFilterPower, pstate);
                    Reiterator i = new Reiterator(
                        new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice,
                        pstate, new AbortProc(kernelApp.Abort));
                    while (i.StillProcessing) {
                        i.DoSomeProcessing();
                        Application.DoEvents();
                        if (bAbortFlag) {
                            i.Abort();
                            return;
                        }
                        // The reported scan line is offset by 2.
                        UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"] + 2);
                    }
                    this.currentImage = kernelApp.FinishedImage.Bitmap;

                }
                /// <summary>
                /// Repair filter at strength fFilterPower.
                /// </summary>
                protected void DoRepairFilter(BatchStep s) {
                    ProcessState pstate = new ProcessState();
                    RepairFilter kernelApp = new RepairFilter(new BitmapPlusRGB(currentImage), s.fFilterPower, pstate);
                    Reiterator i = new Reiterator(
                       new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice,
                       pstate, new AbortProc(kernelApp.Abort));
                    while (i.StillProcessing) {
                        i.DoSomeProcessing();
                        Application.DoEvents();
                        if (bAbortFlag) {
                            i.Abort();
                            return;
                        }
                        UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"] + 2);  //It takes two to do this job,plus some prep work
                    }
                    this.currentImage = kernelApp.FinishedImage.Bitmap;
                }


				/// <summary>
				/// Blends the working image with the copy kept under PriorStepPetName, weighted by
				/// fFilterPower. The key must have been stored by an earlier step for this image,
				/// otherwise the dictionary lookup throws KeyNotFoundException.
				/// </summary>
				protected void DoBlend(BatchStep s){
                    ProcessState pstate = new ProcessState();
                    
                    // The kept copy is wrapped, not copied again, so it must still be undisposed
                    // when the blend runs.
                    BlendApplicator blender = new BlendApplicator(new BitmapPlusRGB(currentImage),
                            new BitmapPlusRGB(tempImagesDictionary[s.PriorStepPetName]), s.fFilterPower, pstate);
                    
					 Reiterator i = new Reiterator(
						new OneIteration(blender.ProcessScanLine), s.CyclesPerTimeSlice,
						pstate, new AbortProc(blender.Abort));
					 while (i.StillProcessing) {
						 i.DoSomeProcessing();
						 Application.DoEvents();
						if (bAbortFlag) {
							i.Abort();
							return;
						}
						UpdateFilterProgress(blender.Progress, pstate.DataCounts.Counters["Y"]);
					 }
					 this.currentImage = blender.FinishedImage.Bitmap;

                     // ReleaseImage disposes the kept bitmap now, but its dictionary entry stays
                     // until DisposeTempImages. Any later blend with the same name must therefore
                     // come before this step.
                     if (s.ReleaseImage) {
                         tempImagesDictionary[s.PriorStepPetName].Dispose();
                         System.GC.Collect();
                         System.GC.WaitForPendingFinalizers();
                         System.GC.Collect();
                         
                     }
					
				}
      
				/// <summary>
				/// Orthogonal kernel with iFilterPower, where 0 is replaced by 70.
				/// </summary>
				protected void DoOrthogonalFilter(BatchStep s){
					 ProcessState pstate = new ProcessState();
					 int param; 
					 // The substitute value applies only at execution; BuildScript does not write
					 // this step type.
					 if (s.iFilterPower == 0)
						 param = 70;
					 else
						 param = s.iFilterPower;
					OrthogonalKernel kernel = new OrthogonalKernel(param);
					KernelApplicator kernelApp = new KernelApplicator(new BitmapPlusRGB(currentImage), 
                                (KernelBase)kernel, pstate);
					 if (s.OptimizeForSpeed)
						 kernelApp.ApplyOptimization = true;
					 Reiterator i = new Reiterator(
						new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice,
						pstate, new AbortProc(kernelApp.Abort));
					 while (i.StillProcessing) {
						 i.DoSomeProcessing();
						 Application.DoEvents();
						if (bAbortFlag) {
							i.Abort();
							return;
						}
						UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
					 }
					 this.currentImage = kernelApp.FinishedImage.Bitmap;
				}
				 /// <summary>
				 /// ChineeseBoxSharp kernel with iFilterPower, where 0 is replaced by 8, plus the
				 /// colour-space, optimization and threshold options.
				 /// </summary>
				 protected void DoChineeseBoxSharp(BatchStep s){
					ProcessState pstate = new ProcessState();
					 int param; 
					 // The substitute applies only to the kernel. BuildScript translates the
					 // stored power, so a stored 0 is written as 101.
					 if (s.iFilterPower == 0)
						 param = 8;
					 else
						 param = s.iFilterPower;
					ChineeseBoxSharp filterKernel = new ChineeseBoxSharp(param);

                     ColorSpace conv = new ColorSpace();
                     if (s.Use_YUV_ColorSpace) currentImage = conv.bitmap_RgbToYuv(currentImage);
					KernelApplicator kernelApp = new KernelApplicator(new BitmapPlusRGB(currentImage), (KernelBase)filterKernel, pstate);
					 if (s.OptimizeForSpeed)
						 kernelApp.ApplyOptimization = true;
					if (s.ApplyThreshold) {
						kernelApp.ApplyThreshold = true;
						kernelApp.ThresholdValue = s.ThresholdValue;
                         kernelApp.ThresholdNegative = s.ThesholdIsLimit;
                        }
					kernelApp.UseAltCSpace = s.Use_YUV_ColorSpace;
					 Reiterator i = new Reiterator(
						new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice, 
						pstate, new AbortProc(kernelApp.Abort));
					 while (i.StillProcessing) {
						 i.DoSomeProcessing();
						 Application.DoEvents();
						if (bAbortFlag) {
							i.Abort();
							return;
						}
						UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
					 }
					 this.currentImage = kernelApp.FinishedImage.Bitmap;
                     if (s.Use_YUV_ColorSpace) currentImage = conv.bitmap_YuvToRgb(currentImage);
				 }

                 /// <summary>
                 /// Fixed 5x5 blur with no parameters; only the slice size comes from the step.
                 /// </summary>
                 protected void DoBlur(BatchStep s){
					ProcessState pstate = new ProcessState();
					Blur5x5 blur = new Blur5x5();

					KernelApplicator kernelApp = new KernelApplicator(new BitmapPlusRGB(currentImage),(KernelBase)blur, pstate);
					 Reiterator i = new Reiterator(
						new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice,
						pstate, new AbortProc(kernelApp.Abort));
					 while (i.StillProcessing) {
						 i.DoSomeProcessing();
						 Application.DoEvents();
						if (bAbortFlag) {
							i.Abort();
							return;
						}
						UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
					 }
					 this.currentImage = kernelApp.FinishedImage.Bitmap;
				}
				 /// <summary>
				 /// Smooth kernel with iFilterPower passed straight through.
				 /// </summary>
				 protected void DoSmooth(BatchStep s){
					ProcessState pstate = new ProcessState();
					Smooth filterKernel = new Smooth(s.iFilterPower);
					
					KernelApplicator kernelApp = new KernelApplicator(new BitmapPlusRGB(currentImage), 
                                (KernelBase)filterKernel, pstate);
					 Reiterator i = new Reiterator(
						new OneIteration(kernelApp.ProcessScanLine), s.CyclesPerTimeSlice,
						pstate, new AbortProc(kernelApp.Abort));
					 while (i.StillProcessing) {
						 i.DoSomeProcessing();
						 Application.DoEvents();
						if (bAbortFlag) {
							i.Abort();
							return;
						}
						UpdateFilterProgress(kernelApp.Progress, pstate.DataCounts.Counters["Y"]);
					 }
					 this.currentImage = kernelApp.FinishedImage.Bitmap;
				}

            /// <summary>
            /// White balance over the whole image. It takes no step parameters besides the slice
            /// size.
            /// </summary>
            protected void DoWhiteBalance(BatchStep s){
				ProcessState pstate = new ProcessState();
				WhiteBalance whitebalance = new WhiteBalance(new BitmapPlusRGB(currentImage), pstate);

				 Reiterator i = new Reiterator(
					new OneIteration(whitebalance.ProcessScanLine), s.CyclesPerTimeSlice, 
					pstate, new AbortProc(whitebalance.Abort));
				
				 // This loop sends no filter progress, so the progress bar holds its last value
				 // during this step.
				 while (i.StillProcessing){
					 i.DoSomeProcessing();
					 Application.DoEvents();
					if (bAbortFlag) {
						i.Abort();
						return;
					}
				}
				this.currentImage = whitebalance.FinishedImage.Bitmap;
			}

            /// <summary>
            /// Measures a reference image with ImageStats and stores the averages and histograms in
            /// this object's fields. The reference is a primary original found on disk when the
            /// step asks for one and it exists; otherwise it is the current working image.
            /// </summary>
            protected void DoImageAnalytics(BatchStep s) {
                             // Without a disk copy of the source, the fields keep their previous
                             // values. The execute methods then see a lightness difference of 0.
                             if (this.gNoDiskBasedFileExists) return;
                             BitmapPlusRGB referenceImage;
                    string fName;
                    OrigInfo info;
                    Bitmap temp;
                    string locator = "";
                    // Only the inserted step 0 sets attemptLocatePrimaryOrig in the shown code;
                    // other analytics steps measure currentImage.
                    if (s.attemptLocatePrimaryOrig) {
                        // File-list mode locates by the current file's entry. Single-image mode
                        // uses the source path only if the file exists; otherwise the locator
                        // stays empty.
                        if ((this.gSourceImgFullPathName == null) && (this.imageFiles != null)
                            && (this.imageFiles.Length > 0))
                            locator = this.imageFiles[s.CurrentFileNo];
                        else if ((this.gSourceImgFullPathName !=null) && File.Exists(this.gSourceImgFullPathName))
                            locator = this.gSourceImgFullPathName;
                        // IOExtend decides whether an original exists for the locator. Only
                        // OriginalExists leads to loading that file.
                        info = IOExtend.GetInfoOnOriginalFile(locator);
                        if (info == OrigInfo.OriginalExists) {
                            fName = IOExtend.GetOriginalFileName(locator);
                            temp = (Bitmap)System.Drawing.Bitmap.FromFile(Utility.PlatformPath(fName));
                            referenceImage = new BitmapPlusRGB(temp);
                        }
                        else
                            referenceImage = new BitmapPlusRGB(currentImage);
                    }
                    else
                        referenceImage = new BitmapPlusRGB(currentImage);
							ProcessState pstate = new ProcessState();
							ImageStats Histo = new ImageStats(referenceImage, pstate);
							Reiterator i = new Reiterator(
							               new OneIteration(Histo.ProcessScanLine), s.CyclesPerTimeSlice,
			                                pstate, new AbortProc(Histo.Abort));
	            while (i.StillProcessing) {
		                i.DoSomeProcessing();
		                Application.DoEvents();
		                 if (bAbortFlag) {
			               i.Abort();
			               return;
			             }
		                UpdateFilterProgress(Histo.Progress, pstate.DataCounts.Counters["Y"]);
		           }

                    // These fields are overwritten on each successful run and kept unchanged when
                    // the run is aborted.
                    this.aveLum = Histo.AverageLumina;
                    this.aveLightness = Histo.AverageLightNess;
                    this.blackLevel = Histo.BlackLevel;
					this.gsHistory = Histo.GrayScaleHistogram;
					rsHistory = Histo.rChanHisto;
					this.gHistory = Histo.gChanHisto;
					bHistory = Histo.bChanHisto;
					// Sub-range histograms are taken by fixed index: 0 for shadows, 1 for midtones
					// and 2 for highlights, with matching averages below.
					Shadows = Histo.HistogramSubRanges.histograms[0].histo;
					MidTones = Histo.HistogramSubRanges.histograms[1].histo;
					Hilights = Histo.HistogramSubRanges.histograms[2].histo;
					lumLow = Histo.HistogramSubRanges.shadowsAve;
					lumMid = Histo.HistogramSubRanges.midTonesAve;
					lumHi = Histo.HistogramSubRanges.hiLitesAve;

                }
              /// <summary>
              /// Normalizes the image through ColorSpace in a single call, with no slicing or abort
              /// check.
              /// </summary>
              protected void DoNormalize(BatchStep s) {
					ColorSpace conv = new ColorSpace();
                    // A ThresholdValue of 0 leaves ColorSpace's own WhiteOutCorrection in place.
                    if (s.ThresholdValue != 0)
                        conv.WhiteOutCorrection = (float)s.ThresholdValue;  //Optional threshold value
                    currentImage = conv.Normalize(currentImage);

				}
              


              /// <summary>
              /// Stretches contrast with a magnitude taken from Param1 when it lies strictly
              /// between 1 and 50, and uses 0.5 otherwise.
              /// </summary>
              protected void DoStrechContrast(BatchStep s) {

                    ColorSpace conv = new ColorSpace();
                    // Example: Param1 30 gives 0.30. Values 1 and 50 fall outside the open range
                    // and use 0.5, which 50 would also have given.
                    if ((s.Param1> 1)&(s.Param1<50)){
                            double magnitude = s.Param1/ 100d;
                            currentImage = conv.StretchContrast(currentImage, magnitude);
                        }
                    else
                        currentImage = conv.StretchContrast(currentImage, .5);
                 
                }
                /// <summary>
                /// Stretches colours with a fixed 0.5; the step's parameters are not read.
                /// </summary>
                protected void DoStretchColors(BatchStep s) {

					ColorSpace conv = new ColorSpace();
					currentImage = conv.StretchColors(currentImage,.5);
				}
				/// <summary>
				/// Saturation change by Param1, applied in one ColorSpace call.
				/// </summary>
				protected void DoSaturationAdj(BatchStep s){
					ColorSpace conv = new ColorSpace();
					currentImage = conv.AdjSaturation(currentImage, s.Param1);

				}
				/// <summary>
				/// Per-channel change using the step's Red, Green and Blue values, applied in one
				/// call.
				/// </summary>
				protected void DoRGBAdj(BatchStep s){
					ColorSpace conv = new ColorSpace();
					currentImage = conv.AdjRGB(currentImage, s.Red, s.Green, s.Blue);

				}
                private void UpdatePassCounts(BatchStep s, int PassCount) {
                    updateStatusData.StepsAndPassesDone ++;                   
                }
                /// <summary>
                /// Stores the current filter's progress and scan line in the shared status object,
                /// then notifies. It is called after every time slice, so notifications arrive many
                /// times per pass.
                /// </summary>
                protected void UpdateFilterProgress(double progressAmt, int scanLine) {
                    float temp = (float)progressAmt;
                    updateStatusData.FilterProgress = temp;
                    updateStatusData.ScanLine  = scanLine;
                   DoBatchNotifyMessage();
                }
				/// <summary>
				/// Computes overall progress and sends the shared status object to the callback.
				/// With several files, progress follows the file index; with one file, it follows
				/// finished passes, or the current filter when the job counts a single pass.
				/// </summary>
				protected void DoBatchNotifyMessage(){
					float TotalProgress = 0f;
					if (UpdateInfoCallback != null){
						// Example: file 2 of 4 gives 0.5. This value is set when the file starts,
						// so it runs one file ahead of the work actually finished.
						if (updateStatusData.TotalFiles != 1)
						    TotalProgress = (updateStatusData.CurrentFile / (float)updateStatusData.TotalFiles);
						else{
                          // Example: 3 of 6 counted passes gives 0.5. A job counting one pass or
                          // none falls back to the current filter's progress instead.
                          if (updateStatusData.stepNPassCnt > 1)
		                           TotalProgress = (((float)updateStatusData.StepsAndPassesDone / (float)(updateStatusData.stepNPassCnt )));
						  else
							       TotalProgress = updateStatusData.FilterProgress; //this is scan line
						   }


						updateStatusData.TotalProgress = TotalProgress;
						UpdateInfoCallback.Invoke(updateStatusData);
					}

				}
       

       
	}//End Class
    
}
