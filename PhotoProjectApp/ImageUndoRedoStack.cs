namespace PhotoProjectApp
{
	using System;
	using System.IO;
	using System.Collections.Generic;
	using MyLibrary;
	using System.Drawing;
	using System.Text;
	
	
	/// <summary>
	/// This class performs a stack operations on images and
	/// GUID key strings.
	/// 
	/// The resulting behavior of undo/redo in the app is more or less 
	/// unlimited.  Due to the fact almost all operations of the app are
	/// lossless, any number of undo/redo's can occur.
	/// </summary>
	public class ImageUndoRedoStack
	{
		/// <summary>
		/// Appended directly to the local application data path with no separator, so it should
		/// begin with one.
		/// </summary>
		private string gTempDir;
		/// <summary>
		/// One-shot flag: when set, the next undo push leaves the redo stack intact and then clears
		/// the flag.
		/// </summary>
		private bool gNoClearRedoStack;
		
		
		/// <summary>
		/// This struct holds all essential information about a stack item.
		/// </summary>
		public struct StackItem{
			public Guid id;
			public Bitmap prevImage;
			/// <summary>
			/// When true, prevImage was disposed and the picture lives in tempFileName; a pop
			/// reloads it.
			/// </summary>
			public bool bSavedToDisk;
			public string fileName;
			public string tempFileName;
			public int editNumber;
		}//struct StackItem
		
		/// <summary>
		/// A dictionary containing Stacks keyed to a Guid.
		/// </summary>
		internal Dictionary<Guid,Stack<ImageUndoRedoStack.StackItem>> UndoStacks ;
		/// <summary>
		/// Created on first redo push for an id and removed entirely when a normal undo push
		/// occurs.
		/// </summary>
		internal Dictionary<Guid, Stack<ImageUndoRedoStack.StackItem>> RedoStacks ;
		private IOExtend extenedIOLibrary = new IOExtend();
		
		
		
	  /// <summary>
	  /// Constructor.  Accepts a path to hold temporary images.
	  /// </summary>
	  public ImageUndoRedoStack(string tempDirPath){
	      gTempDir = tempDirPath;
	      UndoStacks = new Dictionary<Guid, Stack<ImageUndoRedoStack.StackItem>>();
	      RedoStacks = new Dictionary<Guid, Stack<ImageUndoRedoStack.StackItem>>();
	  }//constructor
		 

	  
	  /// <summary>
	  /// This function adds item to the undo stack.  
	  /// </summary>
	  public void PushUndoStackItem(StackItem undoItem){
	      //-----------------
	      //If a dictionary alrady exists for this id ...
	      if (UndoStacks.ContainsKey(undoItem.id) == true){
	          //but the stack isn't empty ...
	          if (UndoStackEmpty(undoItem.id) == false) {
	              //pop it off ... save it in memory
	              ImageUndoRedoStack.StackItem tempItem = PopUndoStackItem(undoItem.id);
                  //then save it to disk, and push it on again ...
                  //this occurs whenever an item comes off the stack
                  //who's bitmap is resident in memory.  The undo stack MUST save
                  //all its bitmaps to disk, while the redo stack only needs
                  //to hold one from memory at a time.
                  tempItem.bSavedToDisk = true;
                  //---------------------
                  //***** this makes a permanent folder in app data ...
                  string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                  // Temp pictures go under local application data, not the system temp folder, and
                  // are never deleted here.
                  StringBuilder pathStr = new StringBuilder(folder);
                  pathStr.Append(gTempDir);
                  //
                  // Check to see if this path exists? if it does not, we need
                  // to make this directory ...
                  if (Directory.Exists(pathStr.ToString()) == false){
                      Directory.CreateDirectory(pathStr.ToString());
                  }//if
                  //----------
                  string tempName = IOExtend.MakeTempName(pathStr.ToString(),".png");
                  // The old top is saved losslessly as PNG before its bitmap is disposed, so only
                  // the newest item on each stack holds a bitmap in memory.
                  extenedIOLibrary.SaveImage(tempItem.prevImage, tempName,Utility.ImageFileType.Png,100);
                  tempItem.tempFileName = tempName;
                  // Dispose only after saving; the reload later depends on the file written above.
                  tempItem.prevImage.Dispose();
                  GC.Collect();
			      GC.WaitForPendingFinalizers();
			      GC.Collect();
			      //------------
                  UndoStacks[tempItem.id].Push(tempItem);
              }//inner if
	          //the new item now has its key ready ...
	          UndoStacks[undoItem.id].Push(undoItem);
	          } else {
	              //if the dictionary doesn't exist, initialize it
	              UndoStacks.Add(undoItem.id, new Stack<ImageUndoRedoStack.StackItem>());
	              UndoStacks[undoItem.id].Push(undoItem);
	          }//outter if-else pair 
	          //---------------
	          //If not true, then the redo stack gets empty'ed at some point ...
	          if (!(gNoClearRedoStack)){
                  //clear the redo stack, since the user just invoked some _new_ filter ...
	              RedoStacks.Remove(undoItem.id);
	          } else {
                  //this causes this if.... statement to be skipped for one time
	              gNoClearRedoStack = false; 
	          }//else
	  }//PushUndoItem
	  
	  
	  /// <summary>
      /// This Push just exists to handle the case
      /// when the Parent form wants to perform a PUSH
      /// onto the undo stack while leaving the redo stack
      /// untouched.
      /// </summary>
      public void PushUndoStackItemByRedoHandler(StackItem undoItem){
      	// Set before pushing so this one push skips clearing the redo history.
      	gNoClearRedoStack = true;
      	PushUndoStackItem(undoItem);
      }
      
      /// <summary>
      /// Just like the PushUndoStackItem function, this
      /// saves from memory an item in the redo stack if the
      /// item isn't the only one in the stack, and then
      /// it performs a push item on the stack.
      /// </summary>
      public void PushRedoStackItem(StackItem redoItem){
      	      //-----------------
	      //If a dictionary alrady exists for this id ...
	      if (RedoStacks.ContainsKey(redoItem.id) == true){
	          //but the stack isn't empty ...
	          if (RedoStackEmpty(redoItem.id) == false) {
	              //pop it off ... save it in memory
	              ImageUndoRedoStack.StackItem tempItem = PopRedoStackItem(redoItem.id);
                  //then save it to disk, and push it on again ...
                  //this occurs whenever an item comes off the stack
                  //who's bitmap is resident in memory.  The undo stack MUST save
                  //all its bitmaps to disk, while the redo stack only needs
                  //to hold one from memory at a time.
                  tempItem.bSavedToDisk = true;
                  //---------------------
                  //***** this makes a permanent folder in app data ...
                  string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                  StringBuilder pathStr = new StringBuilder(folder);
                  pathStr.Append(gTempDir);
                  //
                  // Check to see if this path exists? if it does not, we need
                  // to make this directory ...
                  if (Directory.Exists(pathStr.ToString()) == false){
                      Directory.CreateDirectory(pathStr.ToString());
                  }//if
                  //----------
                  string tempName = IOExtend.MakeTempName(pathStr.ToString(),".png");
                  extenedIOLibrary.SaveImage(tempItem.prevImage, tempName,Utility.ImageFileType.Png,100);
                  tempItem.tempFileName = tempName;
                  tempItem.prevImage.Dispose();
                  GC.Collect();
			      GC.WaitForPendingFinalizers();
			      GC.Collect();
			      //------------
                  RedoStacks[tempItem.id].Push(tempItem);
              }//inner if
	          //the new item now has its key ready ...
	          RedoStacks[redoItem.id].Push(redoItem);
	          } else {
	              //if the dictionary doesn't exist, initialize it
	              RedoStacks.Add(redoItem.id, new Stack<ImageUndoRedoStack.StackItem>());
	              RedoStacks[redoItem.id].Push(redoItem);
	          }//outter if-else pair
      }
      
      /// <summary>
	  /// Returns true if the Undo stack is empty.
	  /// </summary>
	  public bool UndoStackEmpty(Guid key){
	  	// An id with no stack counts as empty, so callers need not check the key first.
	  	if (UndoStacks.ContainsKey(key) == true){
	  		if (UndoStacks[key].Count > 0){
	  			return false;
	  		} else {
	  			return true;
	  		}
	  	} else {
	  		//the stack is empty, if it doesn't even exist!
	  		return true;
	  	}
	  }//UndoStackEmpty
	  
	  
	  /// <summary>
	  /// Returns true if the Redo stack is empty.
	  /// </summary>
	  public bool RedoStackEmpty(Guid key){
	  	if (RedoStacks.ContainsKey(key) == true){
	  		if (RedoStacks[key].Count > 0){
	  			return false;
	  		} else{
	  			return true;
	  		}
	  	} else {
	  		//otherwise the stack is empty ...
	  		return true;
	  	}
	  }//RedoStackEmpty

	  
	  /// <summary>
	  /// Pop a _single_ StackItem off the undo stack.  It can
	  /// then be passed off to an editing function, and pushed onto the
	  /// redo stack.
	  /// </summary>
	  public StackItem PopUndoStackItem(Guid key){
	  		// Returned when nothing is left; callers tell it apart by its Guid.Empty id and null
	  		// bitmap.
	  		StackItem EMPTY_ITEM = new StackItem();
	  		EMPTY_ITEM.editNumber = 0;
	  		EMPTY_ITEM.bSavedToDisk = false;
	  		EMPTY_ITEM.id = Guid.Empty;
	  		if (!(UndoStackEmpty(key))){
	  			StackItem item = UndoStacks[key].Pop();
	  			if (item.bSavedToDisk){
	  				//open the bitmap up ....
	  				ReloadTempFile(ref item);
	  			}
	  			return item;
	  		}
	  		return EMPTY_ITEM;
	  }//PopUndoStackItem
	  
	  
	  /// <summary>
	  /// Pop a _single_ StackItem off the redo stack.  It can
	  /// then be passed off to an editing function, and pushed onto the
	  /// undo stack.
	  /// </summary>
	  public StackItem PopRedoStackItem(Guid key){
	  	StackItem EMPTY_ITEM = new StackItem();
	  		EMPTY_ITEM.editNumber = 0;
	  		EMPTY_ITEM.bSavedToDisk = false;
	  		EMPTY_ITEM.id = Guid.Empty;
	  		if (!(RedoStackEmpty(key))){
	  			StackItem item = RedoStacks[key].Pop();
	  			if (item.bSavedToDisk){
	  				//open the bitmap up ....
	  				ReloadTempFile(ref item);
	  			}
	  			return item;
	  		}
	  		return EMPTY_ITEM;
	  }//PopRedoStackItem
	  
	  
	  
	  /// <summary>
	  /// Image.FromFile keeps the temp file locked while the returned bitmap lives.
	  /// </summary>
	  internal void ReloadTempFile(ref StackItem item){
      	if (item.bSavedToDisk){
      	    //reload from disk...
      		item.prevImage = (Bitmap) Image.FromFile(MyLibrary.Utility.PlatformPath(item.tempFileName));
      	}//if
      }//ReloadTempFile
	  
	   /// <summary>
	   /// removes a dictionary from the Undo and Redo stack,
	   /// for a particular GUID: id
	   /// </summary>
	   public void ClearStacks(Guid key){
	   	// Removing an id drops both histories; bitmaps in the stacks are not disposed and temp
	   	// files stay on disk.
	   	if (UndoStacks.ContainsKey(key)){
	   		UndoStacks.Remove(key);
	   		GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
	   	}
	   	if (RedoStacks.ContainsKey(key)){
	   		RedoStacks.Remove(key);
	   		GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
	   	}
	   }//ClearStacks
	  

	}//end class
}//end namespace
