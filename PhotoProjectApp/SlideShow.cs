namespace PhotoProjectApp
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using System.IO;
	using System.Collections.Generic;

	//------- User made libraries are next ...
	using ImgWindow;
	using MyLibrary;
	//----------------------------------------
	
	
	/// <summary>
	/// This class handles the slide show for an imgWnd
	/// control.
	/// </summary>
	public class SlideShow{
	//--------------------------------------------------
		private imgWnd gImgWnd = null;
		
		/// <summary>
		/// Seconds per picture; the timer interval is this times 1000, so 7.5 gives 7500 ms.
		/// </summary>
		double gSecsEachImage = 7.5; //default
		
		private Timer gSlideShowTimer;
		
		private bool gAbortSlideShow;
		
		private bool gIncludeSubFolders;
	    
	    private bool gRandomizeFiles;
	    
		private string [] gFileList = null;
		
		private bool gSlideShowRunning;
		
		private bool gUseRecallFeatures;
		
		private int gFileCursor;
		
		private string gPathToImages = "";
		
		private bool gTransitEffects = false;
		
		public SortingOrder gSortingDirection;
	
		      
        private SortOnColumnType gColumnForSorting;
        
        private bool gFileListReady = false;
        
        /// <summary>
        /// Time of the last user-driven advance or back step; MinValue means no pending throttle
        /// check.
        /// </summary>
        private DateTime gTimeNow = DateTime.MinValue;

    //---------------------------------
    
		/// <summary>
		/// Constructor which takes only one parameter ...
		/// the imgWnd control.
		/// </summary>
		public SlideShow(imgWnd activeControl){
			gImgWnd = activeControl;
			
		}

    //----------------------------------------------------

        /// <summary>
        /// Starts the slide show.  
        /// </summary>
		public void StartSlideShow(){
			// Without a built file list there is nothing to show, so no timer is created.
			if (!gFileListReady)
                return;
			gAbortSlideShow = false;
			//stop any earlier timer, then create a new timer, and start it
			if (gSlideShowTimer != null){
				gSlideShowTimer.Stop();
				gSlideShowTimer.Dispose();
			}
			gSlideShowTimer = new Timer();
			// Truncates to whole milliseconds, e.g. 0.06 s gives 60 ms; the SecsEachImage floor
			// keeps this above zero.
			gSlideShowTimer.Interval = (int) (gSecsEachImage * 1000.0);
			// Each call creates a fresh timer and handler; any earlier timer is stopped and
			// disposed first.
			gSlideShowTimer.Tick += new EventHandler(ShowNextImage);
			//
			//must start before exiting WinForm
			gSlideShowTimer.Start();
			gSlideShowRunning = true;
		}
		
		/// <summary>
		/// Returns true if the SlideShow timer is currently running
		/// </summary>
		public bool SlideShowRunning{
			get{
				return gSlideShowRunning;
			}
			set{
				gSlideShowRunning = value;
			}
		}
		
		/// <summary>
		/// Gets or sets whether the image recall features are enabled.
		/// This property returns the state of the gUseRecallFeatures
		/// private variable.
		/// </summary>
		public bool ImageRecallFeaturesEnabled{
			get{
				return gUseRecallFeatures;
			}
			set{
				gUseRecallFeatures = value;
			}
		}
        
        public bool TransitEffectsOn{
            get {
                return gTransitEffects;
            }
            set {
                gTransitEffects = value;
            }
        }
	
	    /// <summary>
		/// Stops the slideshow.
		/// </summary>
		public void StopSlideShow(){
			// The wait cursor stays until the next tick sees the abort flag and restores the
			// default cursor.
			Cursor.Current = Cursors.WaitCursor;
			// The timer is not stopped here; the next tick does that, so one more interval passes
			// first.
			gAbortSlideShow = true;
			gSlideShowRunning = false;
		}
		
		/// <summary>
		/// This is the function which is the slide
		/// show.  It MUST only be called by the
		/// Timer control or done internally!
		/// </summary>
		internal void ShowNextImage(object sender, EventArgs e){
			if (gAbortSlideShow){
				
				// Stopping happens on the tick so the abort takes effect from inside the timer's
				// own thread.
				gSlideShowTimer.Stop();
				Application.DoEvents();
				Cursor.Current = Cursors.Default;
				
				return;
			}
				
			AdvanceToNextImage(false);
			
			// Pumps queued window messages so the new picture and any fade frames get painted
			// before the handler returns.
			for (int i = 0; i < 100; i++){
				Application.DoEvents();
			}

		}
		
		/// <summary>
		/// Advances to the next image.
		/// </summary>
		/// <param name="resetTimer">true when advanced by the user rather than the timer</param>
		public void AdvanceToNextImage(bool resetTimer){
		    if (!gFileListReady)
		        return;
		    System.Drawing.Bitmap bmp = null;
		    //----------------------
		    //First, check the time, so we don't advance too fast ...
		    if (gTimeNow != DateTime.MinValue) {
		        // The throttle is checked only once per user step: the stamp is cleared right
		        // away, so only the first timer tick after a manual step can be skipped.
		        TimeSpan t = (DateTime.Now - gTimeNow);
		        gTimeNow = DateTime.MinValue;
                // A timer tick arriving sooner than one interval after a manual step is dropped,
                // so the user's choice stays on screen a full interval; manual steps are never
                // throttled.
                if (!(resetTimer) && t.TotalMilliseconds < gSlideShowTimer.Interval) {
                    return;
                }//if
            }//if
		    //-------------------
            System.Drawing.Image tNewImage = null;
            // A file that vanished since the list was built is skipped silently, but the cursor
            // still advances.
            if (File.Exists(gFileList[gFileCursor])){
			    tNewImage = System.Drawing.Image.FromFile(MyLibrary.Utility.PlatformPath(gFileList[gFileCursor]));
			    // Works from a copy so the source image can be disposed and the file is not held
			    // open by Image.FromFile.
			    bmp = MyLibrary.Utility.MakeBitmapCopy((Bitmap) tNewImage);
			    tNewImage.Dispose();
			    // Forces collection so the large decoded bitmap's memory is returned before the
			    // next image loads.
			    GC.Collect();
			    GC.WaitForPendingFinalizers();
			    GC.Collect();
			    //-------------------------------
                if (gTransitEffects){
                    // Frame count for the fade is fixed at 9 for every slideshow transition.
                    gImgWnd.FadeEffectTransitionFrames = 9f;
                    gImgWnd.AddMode(imgWnd.SubViewMode.TransitionEffects);
                    gImgWnd.ReplaceActiveImageWithTransitionEffect(bmp,true, gFileList[gFileCursor]);
                    gImgWnd.FileNameFull = gFileList[gFileCursor];
                }else {
			        gImgWnd.ReplaceActiveImage(bmp,true, gFileList[gFileCursor]);
			    }//else
			}//if
			// The cursor always points at the next picture to show, wrapping to 0 after the last
			// one.
			gFileCursor++;
			if (gFileCursor == gFileList.Length){
				gFileCursor = 0;
			}
			if (resetTimer) {
			    // Records the manual step so the next timer tick can be held back.
			    gTimeNow = DateTime.Now;
            }
		}
		
		/// <summary>
		/// Internal integer which keeps track of what the
		/// next image to be displayed is.
		/// This can be get/set, but the value set
		/// cannot exceed the bounds of the number
		/// of files in the current folder list!!
		/// </summary>
		public int FileCursor{
			get{
		    	return gFileCursor;
		    }
		    set{
		     // Values at or past the list length are ignored; negatives are not checked.
		     if (value < gFileList.Length)
		       gFileCursor = value;
		    }
		}
		
		/// <summary>
		/// Goes back to the last image.
		/// </summary>
		public void BackToLastImage(){
			if (!gFileListReady)
                return;
		    // The cursor sits one past the picture on screen, so stepping back two reaches the
		    // previous one; from 0, -2 wraps to Length-2 (or 0 with a single picture), and from 1,
		    // -1 wraps to Length-1.
		    gFileCursor = gFileCursor - 2;
			if (gFileCursor < 0){
				if (gFileCursor == -1){
					gFileCursor = gFileList.Length-1;
				}else if (gFileCursor == -2){
					gFileCursor = (gFileList.Length > 1) ? gFileList.Length-2 : 0;
			    }
			}
			// Unlike the forward step, there is no existence check here, so a missing file throws.
			System.Drawing.Image tNewImage = System.Drawing.Image.FromFile(MyLibrary.Utility.PlatformPath(gFileList[gFileCursor]));
			Bitmap bmp = MyLibrary.Utility.MakeBitmapCopy((Bitmap) tNewImage);
		    tNewImage.Dispose();
		    GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			gImgWnd.ReplaceActiveImage(bmp, true, gFileList[gFileCursor]);
			// Restores the rule that the cursor points one past the picture shown.
			gFileCursor++;
			if (gFileCursor == gFileList.Length){
				gFileCursor = 0;
			}
			//
			//this is important
			gTimeNow = DateTime.Now;

		}
		
		/// <summary>
		/// Whether the slide show will also cycle
		/// through subdirectories of the one model.
		/// </summary>
		public bool IncludeSubFolders{
			get{
				return gIncludeSubFolders;
			}
			set{
				gIncludeSubFolders = value;
			}
		}
		
		/// <summary>
		/// duration of the slideshow...
		/// the amount of seconds between update of images.
		/// Set to 7.5 seconds by default.  There are some minimum
		/// bounds, which is imposed by the underlying system.
		/// In particular you should only set this value to
		/// numbers like 0.5 secs, 1.0 secs, 2.5 secs, 5 secs, 10 secs,
		/// 20 secs, 30 secs, 1 minute, etc.
		/// </summary>
		public double SecsEachImage{
			get{
				return gSecsEachImage;
			}
			set{
				// Values under 0.06 s are raised to 0.06 s, so the timer interval is at least 60
				// ms.
				if (value < 0.06){
					gSecsEachImage = 0.06;
				}else{
				    gSecsEachImage = value;
				}
			}
		}
		
		/// <summary>
		/// Whether of not the files in the designated folder are randomized
		/// before the slide show begins.
		/// </summary>
		public bool RandomizeFiles{
			get{
				return gRandomizeFiles;
			}
			set{
				gRandomizeFiles = value;
			}
		}
		
		/// <summary>
		/// Describes the sorting order: either ascending or descending direction.
		/// </summary>
		public SortingOrder SortDirection{
			get {
				return gSortingDirection;
			}
			set{
				gSortingDirection = value;
			}
		}
		
		/// <summary>
		/// Describes the column, e.g., date created, alphabetical, file folder
		/// which the file list is sorted on.
		/// </summary>
		public SortOnColumnType ColumnForSorting{
			get {
				return gColumnForSorting;
			}
			set{
				gColumnForSorting = value;
			}
		}
		
		/// <summary>
		/// The images path of the image viewing window (PhotoProjectApp) which
		/// contains this instance of the SlideShow class.
		/// </summary>
		public string PathToImages{
			get{
				return gPathToImages;
			}
			set{
				gPathToImages = value;
			}
		}
		
		/// <summary>
	    /// Create the list of files to list in the slideshow.
	    /// Note: this method must be called AFTER appropriate properties
	    /// of SlideShow have been set.
	    /// </summary>
	    public void CreateFileList(){
	        // The list is marked not ready while it is rebuilt, so start, next and back do nothing
	        // until it is finished.
	        gFileListReady = false;
		    if (!(gRandomizeFiles)){
		    	FileSystemListSorter localSorter = new FileSystemListSorter(gPathToImages,
				gIncludeSubFolders, FilterIndices.ALL_SUPPORTED_IMAGES);
		        // Case-insensitive sort, so upper- and lower-case file names sort together.
		        localSorter.UseCaseSensitiveCompare = false; //case not sensitive!!
		        localSorter.SortList(gColumnForSorting,gSortingDirection);
		        //
		        //files are now sorted ...
		        //assign the private member of this class over
		        gFileList = localSorter.FileListing;      
			}else{
			    //--- these are our directory operations to get a file list
			    SearchOption gSearchOption = (gIncludeSubFolders) ? 
			         SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
			    List<string> lstFiles = new List<string>();  
			    FileFiltering fileFilter = new FileFiltering();
                // Lists every file, then keeps only image extensions; with subfolders on, this
                // includes the whole tree.
                string[] tempFilesList = Directory.GetFiles(gPathToImages, "*.*",gSearchOption);
                //
                //apply image filter, by adding each file which should
                //not be filtered out to a generic List<string> object
                //---------------------------
                foreach (string path in tempFilesList){
                    if(!(fileFilter.FileShouldBeFiltered(Path.GetExtension(path), FilterIndices.ALL_SUPPORTED_IMAGES))) {
						lstFiles.Add(path);
					}//if
                }//foreach
                //-------------
                //now copy the new array over the reference to FilesList ...
                gFileList = new string[lstFiles.Count];
                int cnt=0;
                foreach(string fileName in lstFiles){
                	gFileList[cnt++] = fileName;
                }//foreach
                //
                //lastly -- randomize the file list
                Utility myUtility = new Utility();
                // Shuffle happens only in this branch; the sort column and direction are ignored
                // when randomizing.
                gFileList = myUtility.RandomizeArrayOfStrings(gFileList);
            }//else
            //----------
            //Done!
            gFileListReady = (gFileList != null && gFileList.Length > 0);
	    }//CreateFileList
        
        /// <summary>
        /// Get and set property for this instance of SlideShow.
        /// </summary>
        public string [] FileList{
            get{
                return gFileList;
            }
            set{
                gFileList = value;
            }
        }
    }
}
