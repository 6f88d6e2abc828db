/*
 * Manages the life cycle of the images this control shows: closing them, replacing or updating
 * their bitmaps (optionally with a fade), and setting the view and sub-view modes, zoom,
 * interpolation, scroll bars and simple tone adjustments. Most paths that swap a bitmap call
 * CloseImageNoEvent, which shifts the later entries of imageLst down, and then AddImage; the code
 * then reads the new image back from slot 0. The shared state is imageLst, imageCount, topImage
 * and the viewWindow mouse handlers. An item's MouseDown handler is detached before it leaves the
 * active slot and attached again after the new one arrives. gUseTransitionEffect and
 * gCurrentTransitionEffect decide whether a single-image replace fades.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using MyLibrary;


namespace ImgWindow
{
  /// <summary>
  /// Summary description for imgWnd.
  /// This class must hold one or many images and tile them for proper display.  
  /// In particular, it must also handle changes in the size of the user defined drawing surface;
  /// ie, any changes in size of the host control that the user makes will make this class
  /// react appropriately and redraw the images as they need be. 
  /// </summary>
  public partial class imgWnd : System.Windows.Forms.UserControl
  {
    #region ui helper routines - do not require rich debugging
    /// <summary>
    /// Applies defaultVMode and then defaultSubVMode to the top image, in that order, because the
    /// sub-mode fitting reads the bViewModeFixed flag that the view-mode step sets. It finishes by
    /// recomputing scroll bars and layout and then repainting.
    /// </summary>
    private void FinalizeViewPortSetup()
    {
      AddMode(defaultVMode);
      if (defaultVMode == ViewMode.Fixed)
        imageLst[topImage].vModeFlags.bViewModeFixed = true;
      else if (defaultVMode == ViewMode.Floating)
        imageLst[topImage].vModeFlags.bViewModeFixed = false;
      else if (defaultVMode == ViewMode.FloatingOnCanvas)
      {
        imageLst[topImage].vModeFlags.bViewModeFixed = false;
        // On a canvas, the view may travel a full canvas width or height in every direction, not
        // just the image's extent.
        imageLst[topImage].view.TravelUp = canvasHeight;
        imageLst[topImage].view.TravelRight = canvasWidth;
        imageLst[topImage].view.TravelLeft = canvasWidth;
        imageLst[topImage].view.TravelDown = canvasHeight;
      }

      imageLst[topImage].view.Size = viewWindow.Size;
      imageLst[topImage].vModeFlags.bViewModeLocked = false;

      AddMode(defaultSubVMode);
      if (!imageLst[topImage].vModeFlags.bViewModeFixed && imageCount > 1)
      {
        // For example, with three images the view starts at (-24, -24). No sub-mode fitting runs
        // in this branch.
        imageLst[topImage].view.Location		= new Point(-8 * imageCount, -8 * imageCount);  //hack: it all comes down to alignment issues (see next if/elseif block)
      }
      else if (!imageLst[topImage].vModeFlags.bViewModeFixed)
      {
        if (defaultSubVMode == SubViewMode.BestFit)
          FitBestFit(topImage);
        else if (defaultSubVMode == SubViewMode.OverSizeMe)
          CenterImage(topImage, CenterStyle.OptimalView);																// this place to align is important to get 
        else if (defaultSubVMode == SubViewMode.ToWidth)															// proper image seaming between first 2 images
          FitToWidth(topImage);
        else if (defaultSubVMode == SubViewMode.ToHeight)
          FitToHeight(topImage);
        else if (defaultSubVMode == SubViewMode.NoFit)
          FitNoFit(topImage);
      }
      else
        imageLst[topImage].view.vpLocation = new Point(0,0);														// needed when using Fixed View mode 

      // Scroll bars and panel layout depend on the view location and size just set, so they must
      // be recomputed before the repaint.
      AdjustScrollBars();
      sPanel.PerformLayout();
      viewWindow.Invalidate();
    }

    /// <summary>
    /// Chooses a centering style by comparing the image's displayed size (obsItem) with the view
    /// size. For example, a 300x200 image in a 400x300 view is smaller on both sides and is centred
    /// on both axes. A 500x200 image in the same view is smaller only in height and gets
    /// HorizontalAxis. An image at least as big as the view on both sides falls to VerticalAxis.
    /// </summary>
    public void CenteringStd()
    {
      if (imageCount == 0)
        return;
     
      if (imageLst[topImage].view.obsItem.Size.Height < imageLst[topImage].view.Size.Height && 
        imageLst[topImage].view.obsItem.Size.Width < imageLst[topImage].view.Size.Width)
        CenterImage(topImage, CenterStyle.HorizontalAndVerticalAxes);
      else if (imageLst[topImage].view.obsItem.Size.Width < imageLst[topImage].view.Size.Width)
        CenterImage(topImage, CenterStyle.VerticalAxis);
      else if (imageLst[topImage].view.obsItem.Size.Height < imageLst[topImage].view.Size.Height)
      {
        CenterImage(topImage, CenterStyle.HorizontalAxis);
      }
      else
        CenterImage(topImage, CenterStyle.VerticalAxis);
    }
    #endregion

    #region event notifications

    public  int  ImageCount
    {
      get
      {
        return imageCount;
      }
    }
    public  void CloseActiveImage()
    {
      CloseImage(topImage, true);
    }
    /// <summary>
    /// The old path, id and file existence are read before closing, because after the close
    /// FileNameFull and Identifier describe whichever image is now on top, or none. The handler
    /// receives both the new and old values.
    /// </summary>
    public  void CloseImage(int index, bool disposeOldImage)
    {
      string oldPath = this.FileNameFull;
      Guid idOld = this.Identifier;
      bool fileExists = File.Exists(this.FileNameFull);

      CloseImageNoEvent(index, disposeOldImage);
      ImageCloseState state;
      // The state reflects what remains. For example, closing one of two images leaves imageCount
      // at 1, so the state is ControlHasOneImage.
      if (imageCount == 0)
        state = ImageCloseState.ControlIsEmpty;
      else if (imageCount == 1)
        state = ImageCloseState.ControlHasOneImage;
      else
        state = ImageCloseState.ControlHasMultipleImages;


      if (ImageClosedEventHandler != null)
      {
        ImageClosedEventHandler(this, state, this.FileNameFull, oldPath,
          this.Identifier, idOld,
          imageCount, fileExists);
      }
    }


    public float FadeEffectTransitionFrames
    {
      get
      {
        return gFadeEffectTransitionFrames;
      }
      set
      {
        // Clamps to the range 1 to 60. A value of 0.5 becomes 1 and a value of 100 becomes 60.
        // DoFadingTransition truncates this to a whole number of frames.
        if (value > 60) gFadeEffectTransitionFrames = 60;
        else if (value < 1) gFadeEffectTransitionFrames = 1;
        else gFadeEffectTransitionFrames = value;
      }
    }
    private void TransitBetweenImages(int imageIndex, bool disposeOldBitmap, Bitmap newBitmap, 
      TransitionEffects transitionEffect, string newimagePath)
    {
      // Only the FadeOut effect leads to any work here.
      if (transitionEffect == TransitionEffects.FadeOut)
      {
        DoFadingTransition(imageIndex, disposeOldBitmap, newBitmap, newimagePath);
      }
      return;
    }

    /// <summary>
    /// Takes a snapshot of the outgoing image at its displayed size, swaps in the new image, and
    /// takes a snapshot of that too. It then draws a series of frames into an off-screen buffer in
    /// which the old image's alpha falls as the new one's rises. Nothing repaints between frames.
    /// The Invalidate raised by CloseImageNoEvent is still pending, so the normal paint draws the
    /// new image at full opacity once the message loop runs again.
    /// </summary>
    private void DoFadingTransition(int imageIndex, bool disposeOldBitmap, Bitmap newBitmap, string newImagePathName)
    {
      //uses 2 double buffering and color blending to effect fading image transitions
      float startT = 0.99f;  //1% transparent

      // Fading needs a drawable surface, so a view smaller than 32 pixels swaps the old image for
      // newBitmap directly, without a fade.
      if (viewWindow.Size == Size.Empty || viewWindow.Size.Width < 32 || viewWindow.Size.Height < 32)
      {
        CloseImageNoEvent(imageIndex, disposeOldBitmap);
        if (File.Exists(newImagePathName))
          AddImage(newBitmap, newImagePathName);
        else
          AddImage(newBitmap);
        return; //can't transition, minimized.
      }

      ColorMatrix fadingOutCM = new ColorMatrix();
      ColorMatrix fadingInCM = new ColorMatrix();

      // In a ColorMatrix, Matrix33 scales the alpha channel, so these two values are the opacities
      // of the two layers. The two always add up to 1.
      fadingOutCM.Matrix33 = startT;
      fadingInCM.Matrix33 = 1f - startT;

      ImageAttributes imgAtrib = new ImageAttributes();

      //<preliminary save fading out image>
      ImageItem imgHole = imageLst[imageIndex];

      float gRatio = imgHole.view.zoomRatio;  
      // The resampled size is the displayed size plus one pixel each way. The draw calls use equal
      // source and destination sizes, so pixels are copied 1:1 with no scaling during the fade.
      Bitmap fadeOutBitmap =
        (imgHole.wrap as MyLibrary.BitmapPlus).ResampleGDI(imgHole.view.obsItem.Size.Width + 1,
          imgHole.view.obsItem.Size.Height + 1, InterpolationMode.Default).Bitmap;

      // Both rectangles must be read before the close, because after it imageIndex no longer
      // refers to this image.
      Rectangle fadeOutOutputRectangle = this.GetOutputRectangle(imageIndex);	//a new way to use output rectangle found in sPanel
      Rectangle fadeOutVisibleRectangle = this.GetVisibleSurface(imageIndex);
      //</preliminary save fading out image>

      //<open new image>
      CloseImageNoEvent(imageIndex, disposeOldBitmap);
      if (File.Exists(newImagePathName))
        AddImage(newBitmap, newImagePathName);
      else
        AddImage(newBitmap);
      //</open new image>

      //<final save fading in image>
      Rectangle fadeInOutputRectangle = this.GetOutputRectangle(0);	//a new way to use output rectangle found in sPanel
      // The incoming image is read from slot 0, where the code expects AddImage to have put it.
      Rectangle fadeInVisibleRectangle = this.GetVisibleSurface(0);

      ImageItem imgPerson = imageLst[0];
      Bitmap fadeInBitmap;
      fadeInBitmap = (imgPerson.wrap as MyLibrary.BitmapPlus).ResampleGDI(imgPerson.view.obsItem.Size.Width + 1,
          imgPerson.view.obsItem.Size.Height + 1, InterpolationMode.Default).Bitmap;
      //</final save fading in image>

      currentContext = BufferedGraphicsManager.Current;
      // The frames are drawn straight onto the window's surface, outside the Paint event. The
      // buffer covers the whole client area, so each Render replaces what is on screen in one
      // step.
      Graphics viewGraphics = viewWindow.CreateGraphics();
      myBuffer = currentContext.Allocate(viewGraphics, viewWindow.ClientRectangle);
      myBuffer.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor; //speed

      // The loop runs the truncated frame count, so 12.7 frames gives 12 iterations.
      for (int i = 0; i < (int)gFadeEffectTransitionFrames; i++)
      {
        // If a frame fails, only that frame's Render is skipped. The alpha values still advance
        // after the catch, so the fade keeps its pace.
        try
        {
          // Clearing is needed because both layers are partly transparent. Without it, earlier
          // frames would show through.
          myBuffer.Graphics.Clear(this.BackgroundColor);
          imgAtrib.SetColorMatrix(fadingOutCM);
          myBuffer.Graphics.DrawImage(fadeOutBitmap,
            new Rectangle(fadeOutOutputRectangle.X, fadeOutOutputRectangle.Y, fadeOutOutputRectangle.Width, fadeOutOutputRectangle.Height),
            fadeOutVisibleRectangle.X, fadeOutVisibleRectangle.Y, fadeOutOutputRectangle.Width, fadeOutOutputRectangle.Height,
            GraphicsUnit.Pixel, imgAtrib);
          imgAtrib.SetColorMatrix(fadingInCM);
          myBuffer.Graphics.DrawImage(fadeInBitmap,
            new Rectangle(fadeInOutputRectangle.X, fadeInOutputRectangle.Y, fadeInOutputRectangle.Width, fadeInOutputRectangle.Height),
            fadeInVisibleRectangle.X, fadeInVisibleRectangle.Y,
            fadeInOutputRectangle.Width, fadeInOutputRectangle.Height,
            GraphicsUnit.Pixel, imgAtrib);
          myBuffer.Render();
        }
        catch
        {
          ;
        }
        // With 20 frames, the step is 0.05. The old image's alpha goes 0.99, 0.94 and so on down
        // to 0.04 in the last frame, while the new image goes from 0.01 up to 0.96.
        startT -= 1f / (gFadeEffectTransitionFrames);
        fadingOutCM.Matrix33 = startT;
        fadingInCM.Matrix33 = 1f - startT;
      }
      // Only the temporary resampled bitmaps and drawing objects are released here. The images in
      // imageLst are not.
      myBuffer.Dispose();
      viewGraphics.Dispose();
      imgAtrib.Dispose();
      fadeInBitmap.Dispose();
      fadeOutBitmap.Dispose();
      return;
    }

    /// <summary>
    /// Removal works by delegate equality: a new MouseEventHandler with the same target and method
    /// removes the one added earlier. With one image, slot 0 is reset to an empty item. With
    /// several, the later entries shift down one place and the vacated last slot is reset. For
    /// example, closing index 1 of three copies slot 2 into slot 1, resets slot 2, and leaves
    /// imageCount at 2.
    /// </summary>
    internal void CloseImageNoEvent(int imageIndex, bool disposeBitmap)
    {
      //closes an image 
      //pre-cond: imageIndex should be valid.
      //post-cond: the indexed image should close.
      if (imageCount == 0) return;

      #region one image
      if (imageCount == 1)
      {
        //detatch delegates
        this.viewWindow.MouseDown -= new MouseEventHandler(imageLst[0].view.OnMouseDown);
        if (disposeBitmap) (imageLst[0].wrap as MyLibrary.BitmapPlus).Bitmap.Dispose(); 	//this will dispose managed objects; i.e. calls .Dispose on image
        imageLst[0] = new ImageItem(false);   //reset to do nothing mode
        imageCount--;

        //final adjustments
        if (this.vScroll.Visible || this.hScroll.Visible)
        {
          // Layout is recomputed only when a scroll bar is showing, since only then does the empty
          // control's layout change.
          AdjustScrollBars();
          this.sPanel.PerformLayout();
        }
      }
      #endregion
      #region multiple images
      else
      {
        // Slot 0 is the only entry whose MouseDown handler is detached and attached in this
        // method.
        if (imageIndex == 0)
        {
          //detatch delegates
          this.viewWindow.MouseDown -= new MouseEventHandler(imageLst[0].view.OnMouseDown);
        }
        if (disposeBitmap) (imageLst[imageIndex].wrap as MyLibrary.BitmapPlus).Bitmap.Dispose();	//this will dispose managed objects; i.e. calls .Dispose on image
        //collapse
        for (int ind = imageIndex; ind < imageCount - 1; ind++)
        {
          imageLst[ind] = imageLst[ind + 1];
        }
        imageLst[imageCount - 1] = new ImageItem(false);  //reset the vacated last slot
        imageCount--;

        //hookup the main delegates
        if (imageIndex == 0)
        {
          // Attach delegate
          if (!imageLst[0].vModeFlags.bViewModeLocked)
          {
            // A locked view gets no MouseDown handler, so it does not respond to mouse dragging.
            this.viewWindow.MouseDown += new MouseEventHandler(imageLst[0].view.OnMouseDown);
          }
          AdjustScrollBars();
          this.sPanel.PerformLayout();
        }
      }
      #endregion
      // This Invalidate runs on every path that closed something and leaves a repaint pending for
      // callers such as the fade.
      this.viewWindow.Invalidate();
    }

    internal void CloseActiveImageNoEvent(bool disposeBitmap)
    {
      //closes topImage
      CloseImageNoEvent(topImage, disposeBitmap);
    }

    /// <summary>
    /// This is the history store that ReplaceImage writes position data into.
    /// </summary>
    public MyLibrary.ImageRecall ImageRecallObject
    {
      get
      {
        return gImgDataHistory;
      }
      set
      {
        gImgDataHistory = value;
      }
    }
    /// <summary>
    /// When this is on and the new path names an existing file, a single-image replace always uses
    /// a plain swap with no fade.
    /// </summary>
    public bool EnableImageRecallFeatures
    {
      get
      {
        return gImageRecallFeaturesEnabled;
      }
      set
      {
        gImageRecallFeaturesEnabled = value;
      }
    }
    /// <summary>
    /// Recording in ReplaceImage needs this flag, EnableImageRecallFeatures and a non-null
    /// ImageRecallObject all together.
    /// </summary>
    public bool RecallAndRecord
    {
      get
      {
        return this.gImageRecall_UpdateChanges;
      }
      set
      {
        gImageRecall_UpdateChanges = value;
      }
    }
    public void ReplaceImage(System.Drawing.Bitmap newBitmap, int imageIndex, bool disposeOldBitmap,
      bool generateEvent, string pathMayBeNull)
    {
      bool pathIsNull = true;
      // pathIsNull stays true unless the path names an existing file, so a non-null path to a
      // missing file is treated like a null one.
      try
      {
        if (File.Exists(pathMayBeNull))
          pathIsNull = false;
      }
      catch
      {
        ;
      }

      // An empty control has nothing to replace, so the bitmap is just added and no replace event
      // is raised.
      if (imageCount == 0)
      {
        if (!pathIsNull) AddImage(newBitmap, pathMayBeNull);
        else AddImage(newBitmap);
        return;
      }

      // The id and path of the image being replaced are kept for the event, since the slot will
      // hold a new item afterwards.
      Guid id = this.imageLst[imageIndex].id;
      string path = this.imageLst[imageIndex].path_fName_ext;

      //<recall>
      if (this.gImageRecallFeaturesEnabled && this.gImageRecall_UpdateChanges && gImgDataHistory != null)
      {
        // Stores the outgoing image's zoom, location, interpolation mode and open time under its
        // old path.
        MyLibrary.ImageRecall.PositionData imgDat = new MyLibrary.ImageRecall.PositionData();

        imgDat.Zoom = imageLst[imageIndex].view.zoomRatio;
        imgDat.Location = imageLst[imageIndex].view.Location;
        imgDat.lastOpened = DateTime.Now;
        imgDat.iMode = this.InterpolationMode;
        imgDat.NoDataAvailable = false;
        gImgDataHistory.AddImgRecallItem(path, imgDat);
      }
      //</recall>

      if (imageCount == 1)
      {
        // The fade is used only when transitions are on and recall is not combined with an
        // existing file path. In every other case the old image is closed and the new one added
        // directly.
        if (!this.gUseTransitionEffect || (this.gImageRecallFeaturesEnabled && !pathIsNull))
        {  //use simple swap
          CloseImageNoEvent(0, disposeOldBitmap);
          if (!pathIsNull)
          {
            AddImage(newBitmap, pathMayBeNull);
          }
          else
          {
            AddImage(newBitmap);
          }
        }
        else
        {
          TransitBetweenImages(0, disposeOldBitmap, newBitmap, this.gCurrentTransitionEffect, pathMayBeNull);
        }

        SetSelectionConfigPanelControls();
        if (this.ImageReplacedEventHandler != null)
          if (generateEvent) ImageReplacedEventHandler(this, id, path);
        return;
      }

      //wrap image
      ImageItem newImgItem = new ImageItem(false);
      // With several images, a new item is built and placed in the same slot instead of using
      // close and add, so the other images keep their positions. The new item gets a fresh Guid,
      // and the replace event reports the old id.
      newImgItem.wrap = new MyLibrary.BitmapPlusRGB(newBitmap);
      newImgItem.imgFormat = ImageType.JPEG;
      newImgItem.id = Guid.NewGuid();
      newImgItem.path_fName_ext = pathIsNull ? "" : pathMayBeNull;
      newImgItem.fName_only = pathIsNull ? "" : Path.GetFileName(pathMayBeNull);
      newImgItem.ext_only = pathIsNull ? "" : Path.GetExtension(pathMayBeNull);
      newImgItem.isDirty = false;

      Size imgSiz = new Size(newImgItem.wrap.Width, newImgItem.wrap.Height);

      // The viewport starts at the origin with the window's size and the bitmap's size, and it
      // reports changes through ViewChanged.
      newImgItem.view = new Viewport2D(new Point(0, 0), viewWindow.Size, imgSiz);
      newImgItem.view.UpdateCallBack = new Viewport2D.OnViewChange(this.ViewChanged);

      // Detach existing if any
      if (imageIndex == topImage)
      {
        // The outgoing top item's MouseDown handler must be detached before the slot is
        // overwritten, because afterwards its view can no longer be reached.
        this.viewWindow.MouseDown -= new MouseEventHandler(imageLst[topImage].view.OnMouseDown);
      }

      //Set the view mode
      newImgItem.vModeFlags = imageLst[imageIndex].vModeFlags;

      // With a zero-size window, the item is made fixed with no travel at the origin.
      // gImageAddedWhenMinimized records this for the next resize.
      if (viewWindow.Size.IsEmpty)
      {
        gImageAddedWhenMinimized = true; //need to know this when form resized - hack
        newImgItem.vModeFlags.bViewModeFixed = true;
        newImgItem.view.TravelLeft = 0;
        newImgItem.view.TravelUp = 0; 
        newImgItem.view.TravelRight = 0; 
        newImgItem.view.TravelDown = 0;
        newImgItem.view.Location = new Point(0, 0);
      }
      else if (newImgItem.vModeFlags.bViewModeFixed)
      {
        // A locked fixed view keeps the travel values set by its constructor, while an unlocked
        // one is reset to zero travel at the origin.
        if (!(imageLst[imageIndex].vModeFlags.bViewModeLocked))
        {
          newImgItem.view.TravelLeft = 0;
          newImgItem.view.TravelUp = 0;
          newImgItem.view.TravelRight = 0;
          newImgItem.view.TravelDown = 0;
          newImgItem.view.Location = new Point(0, 0);
        }
      }
      else if (this.DefaultViewMode != ViewMode.FloatingOnCanvas)
      {
        // For example, with a 400x300 view and a 1000x200 image, TravelRight is 400 minus
        // minViewSurface and TravelDown is 200 minus minViewSurface. TravelLeft and TravelUp use
        // the full view width and height, less the same margin.
        newImgItem.view.TravelRight = Math.Min(newImgItem.view.Size.Width, newImgItem.view.obsItem.Size.Width) - minViewSurface;
        newImgItem.view.TravelDown = Math.Min(newImgItem.view.Size.Height, newImgItem.view.obsItem.Size.Height) - minViewSurface;
        newImgItem.view.TravelLeft = newImgItem.view.Size.Width - minViewSurface;
        newImgItem.view.TravelUp = newImgItem.view.Size.Height - minViewSurface;
      }
      else if (DefaultViewMode == ViewMode.FloatingOnCanvas)
      {
        newImgItem.view.TravelUp = canvasHeight;
        newImgItem.view.TravelRight = canvasWidth;
        newImgItem.view.TravelLeft = canvasWidth;
        newImgItem.view.TravelDown = canvasHeight;
      }

      // The old bitmap is disposed only after its view-mode flags have been copied, just before
      // the slot is overwritten.
      if (disposeOldBitmap) (imageLst[imageIndex].wrap as MyLibrary.BitmapPlus).Bitmap.Dispose();
      this.imageLst[imageIndex] = newImgItem;

      // Attach delegates
      if (imageIndex == topImage)
      {
        this.viewWindow.MouseDown += new MouseEventHandler(newImgItem.view.OnMouseDown);
        SetSelectionConfigPanelControls();
      }

      if (imageIndex == topImage)
      {
        if (!viewWindow.Size.IsEmpty)
        {
          AdjustScrollBars();
          this.sPanel.PerformLayout();
        }
      }

      // MouseMove and MouseUp handlers are attached for the new item whatever its index, whereas
      // MouseDown goes only to the top image.
      viewWindow.MouseMove += new MouseEventHandler(newImgItem.view.OnMouseMove);
      viewWindow.MouseUp += new MouseEventHandler(newImgItem.view.OnMouseUp);

      if (this.ImageReplacedEventHandler != null)
        if (generateEvent) ImageReplacedEventHandler(this, id, path);

      // This flag is set after the replace event has been raised, so handlers see it still false.
      imageLst[imageIndex].isNewWithTempFileName = true;
      viewWindow.Invalidate();
    }

    public bool UserCanCloseImages
    {
      get
      {
        return gUserCloseImagesOK;
      }
      set
      {
        this.gUserCloseImagesOK = value;
      }

    }

    /// <summary>
    /// Finds the image by its id with a linear search and does nothing if no match is found. It
    /// replaces the bitmap through close and add, then restores the id, zoom, location and alpha
    /// into slot 0 and marks the image dirty. Keeping the id means the same key stays valid for
    /// later calls.
    /// </summary>
    public  void  UpdateImage(System.Drawing.Bitmap newBitmap, Guid key, bool disposeOldBitmap)
    {
      if (imageCount == 0)
        return;

      int imageIndex = 0;
      bool fnd = false;
      ImageItem imageItem = new ImageItem(false);

      int aic = 0;
      imageIndex = 0;
      while (imageIndex < imageCount)
      {
        if (imageLst[imageIndex].id == key)
        {
          aic = imageIndex;
          fnd = true;
          imageItem = imageLst[imageIndex];
          break;
        }
        imageIndex++;
      }

      if (fnd)
      {
        Guid id = this.imageLst[aic].id;
        string path = this.imageLst[aic].path_fName_ext;
        Size sze = (imageLst[aic].wrap as MyLibrary.BitmapPlus).Bitmap.Size;
        float zoomHold = this.imageLst[aic].view.Zoom;
        Point locHold = this.imageLst[aic].view.Location;

        bool selExists = this.imageLst[aic].selectionExists;
        Rectangle selRect = this.imageLst[aic].bitmapSelectionRectangle;

        bool hasAlpha = imageLst[aic].assignedAlpha;
        float alph = imageLst[aic].Alpha;

        CloseImageNoEvent(aic, disposeOldBitmap);
        AddImage(newBitmap, path);

        imageLst[0].id = id;
        imageLst[0].view.Zoom = zoomHold;
        imageLst[0].view.Location = locHold;
        imageLst[0].assignedAlpha = hasAlpha;
        imageLst[0].Alpha = alph;
        imageLst[0].isDirty = true;

        // The selection comes back only if the bitmap size is unchanged. An 800x600 bitmap
        // replaced by another 800x600 one keeps it, but a 400x300 replacement drops it.
        if (selExists && (imageLst[0].wrap as MyLibrary.BitmapPlus).Bitmap.Size == sze)
        {
          imageLst[0].selectionExists = true;
          imageLst[0].bitmapSelectionRectangle = selRect;
        }

        SetSelectionConfigPanelControls();
      }
    }
    public void ReplaceActiveImage(System.Drawing.Bitmap newBitmap, bool disposeOldBitmap, string pathNameMayBeNull)
    {
      this.ReplaceImage(newBitmap, 0, disposeOldBitmap, true, pathNameMayBeNull);
    }
    /// <summary>
    /// The transition flag is turned on only for this one call and turned off afterwards, so later
    /// plain replaces do not fade.
    /// </summary>
    public void ReplaceActiveImageWithTransitionEffect(System.Drawing.Bitmap newBitmap, bool disposeOldBitmap, string pathNameMayBeNull)
    {
      this.gUseTransitionEffect = true;
      this.ReplaceImage(newBitmap, 0, disposeOldBitmap, true, pathNameMayBeNull);
      this.gUseTransitionEffect = false;
    }

    public ViewMode DefaultViewMode
    {
      get
      {
        return defaultVMode;
      }
      set
      {
        // Only Fixed, Floating and FloatingOnCanvas are accepted. Any other value leaves the
        // default unchanged.
        if (value == ViewMode.Fixed)
          defaultVMode = value;
        else
        if (value == ViewMode.Floating)
          defaultVMode = value;
        else
        if (value == ViewMode.FloatingOnCanvas)
          defaultVMode = value;
      }
    }
    public SubViewMode DefaultSubViewMode
    {
      get
      {
        return defaultSubVMode;
      }
      set
      {
        // Values not tested here, such as Canvas, AllowZoom, SingleDisplay and TransitionEffects,
        // leave the default unchanged.
        if (value == SubViewMode.NoFit)
          defaultSubVMode = value;
        else
        if (value == SubViewMode.ToHeight)
          defaultSubVMode = value;
        else
        if (value == SubViewMode.ToWidth)
          defaultSubVMode = value;
        else
        if (value == SubViewMode.Centered)
          defaultSubVMode = value;
        else
        if (value == SubViewMode.OverSizeMe)
          defaultSubVMode = value;
        else
        if (value == SubViewMode.BestFit)
          defaultSubVMode = value;
        else
        if (value == SubViewMode.hand || value == SubViewMode.SingleDispFadeEffect)
          defaultSubVMode = value;
      }
    }
    /// <summary>
    /// With no images, the mode only becomes the default. Otherwise it is applied to the top image
    /// at once, and FloatingOnCanvas does nothing here.
    /// </summary>
    public void AddMode(ViewMode mode)
    {
      if (imageCount == 0)
      {
        defaultVMode = mode;
        return;
      }

      int iHeight = imageLst[topImage].wrap.Height;
      int iWidth = imageLst[topImage].wrap.Width;

      switch (mode)
      {
        case ViewMode.Fixed:
          Fix(topImage);
          break;

        case ViewMode.Floating:
          Float(topImage);
          break;

        case ViewMode.Locked:
          Lock(topImage);
          break;

        case ViewMode.UnLocked:
          UnLock(topImage);
          break;

        case ViewMode.FloatingOnCanvas:
          break;
      }
    }
    public void AddMode(SubViewMode mode)
    {
      // Unlike the DefaultSubViewMode setter, this stores any mode as the default when the control
      // is empty.
      if (imageCount == 0)
      {
        defaultSubVMode = mode;
        return;
      }

      int iHeight = imageLst[topImage].wrap.Height;
      int iWidth = imageLst[topImage].wrap.Width;

      switch (mode)
      {
        case SubViewMode.ToHeight:
          FitToHeight(topImage);
          break;

        case SubViewMode.ToWidth:
          FitToWidth(topImage);
          break;

        case SubViewMode.BestFit:
          FitBestFit(topImage);
          break;

        case SubViewMode.NoFit:
          FitNoFit(topImage);
          break;

        case SubViewMode.Canvas:
          Fix(topImage);
          FitAsCanvas(topImage);
          break;

        case SubViewMode.Centered:
          CenteringStd();
          break;

        // the hand drags the picture about at its own size
        case SubViewMode.hand:
          FitNoFit(topImage);
          break;

        // a locked view refuses zooming
        case SubViewMode.AllowZoom:
          UnLock(topImage);
          break;

        // the next replace swaps the picture without a transition
        case SubViewMode.SingleDisplay:
          gUseTransitionEffect = false;
          break;

        case SubViewMode.SingleDispFadeEffect:
        case SubViewMode.TransitionEffects:
          // Both values choose the fade but do not switch transitions on. Only
          // ReplaceActiveImageWithTransitionEffect does that, and only for a single call.
          gCurrentTransitionEffect = TransitionEffects.FadeOut;
          break;
      }
    }
    public  void  ForceRepaint()
    {
      viewWindow.Invalidate();
    }
    public  float  Zoom
    {
      get
      {
        // An empty control reports a zoom of 1.
        if (imageCount == 0)
          return 1.0f;
        return imageLst[topImage].view.Zoom;
      }
      set
      {
        ZoomSet(value);
      }
    }
    public double ZoomInIncrement
    {
      get
      {
        return this.zoomInInc;
      }
      set
      {
        this.zoomInInc = value;
      }
    }
    public double ZoomOutIncrement
    {
      get
      {
        return this.zoomOutInc;
      }
      set
      {
        this.zoomOutInc = value;
      }
    }
    public InterpolationMode InterpolationMode
    {
      get
      {
        return this.iMode;
      }
      set
      {
        // All six menu checks are cleared and then the matching one is checked. High, Bilinear and
        // Bicubic share the High item, and any mode not listed leaves none checked.
        this.iMode = value;
        this.InterpolationNNMnuItem.Checked = false;
        this.InterpolationBiCubeMnuItem.Checked = false;
        this.InterpolationBiLinMnuItem.Checked = false;
        this.InterpolationLowMnuItem.Checked = false;
        this.InterpolationDefaultMnuItem.Checked = false;
        this.InterpolationHighMnuItem.Checked = false;
        switch (value)
        {
          case InterpolationMode.HighQualityBicubic:
            this.InterpolationBiCubeMnuItem.Checked = true;
            break;
          case InterpolationMode.HighQualityBilinear:
            this.InterpolationBiLinMnuItem.Checked = true;
            break;
          case InterpolationMode.NearestNeighbor:
            this.InterpolationNNMnuItem.Checked = true;
            break;
          case InterpolationMode.Default:
            this.InterpolationDefaultMnuItem.Checked = true;
            break;
          case InterpolationMode.Low:
            this.InterpolationLowMnuItem.Checked = true;
            break;
          case InterpolationMode.High:
          case InterpolationMode.Bilinear:
          case InterpolationMode.Bicubic:
            this.InterpolationHighMnuItem.Checked = true;
            break;
        }
      }
    }


    #endregion

    #region image data
    public  Bitmap  GetBitmap(int index)
    {
      // Returns null when the control is empty or the index is past the last image.
      if (imageLst == null || imageCount == 0 || index > imageCount - 1)
        return null;
      return (imageLst[index].wrap as MyLibrary.BitmapPlus).Bitmap;
    }
    public MyLibrary.BitmapPlusRGB GetBitmapRGBPlus(int index)
    {
      if (imageLst == null || imageCount == 0 || index > imageCount - 1)
        return null;
      return imageLst[index].wrap;
    }
    public  Bitmap  Bitmap
    {
      get
      {
        if (imageLst == null || imageCount == 0)
          return null;
        return (imageLst[topImage].wrap as MyLibrary.BitmapPlus).Bitmap;
      }
    }
    public MyLibrary.BitmapPlusRGB BitmapRGBPlus
    {
      get
      {
        if (imageLst == null || imageCount == 0)
          return null;
        return imageLst[topImage].wrap;
      }
    }
    #endregion

    #region image tile ops
    public bool ScrollBarsVisible
    {
      get
      {
        return useScrollBars;
      }
      set
      {
        // Growing the width by one pixel, processing pending messages and shrinking it back makes
        // the control go through its resize handling, so the layout is rebuilt with the new
        // setting.
        useScrollBars = value;
        this.Width++;
        System.Windows.Forms.Application.DoEvents();
        this.Width--;
      }
    }
    public  bool  IsModified
    {
      get
      {
        return (imageLst[topImage].isDirty);
      }
      set
      {
        imageLst[topImage].isDirty = value;
      }
    }
    public  bool  IsModifiedIndex(int index)
    {
      return (imageLst[index].isDirty);
    }
    public void SetGamma(float gammaVal)
    {
      if (imageCount > 0)
        if (imageLst != null)
        {
					// GammaAdjust returns a new wrapper. The old bitmap is released before the new
					// wrapper takes its slot, and then the view is repainted.
					MyLibrary.BitmapPlusRGB bp = imageLst[topImage].wrap.GammaAdjust(gammaVal);
          imageLst[topImage].wrap.ReleaseBitmap();
					imageLst[topImage].wrap = null;
					imageLst[topImage].wrap = bp;

          viewWindow.Invalidate();
        }
    }
    public void ContrastAdjust(int amtAdjustment)
    {
			// The brightness change is zero, so only the contrast changes by amtAdjustment. The
			// old wrapper is released and replaced in the same way as in SetGamma.
			MyLibrary.BitmapPlusRGB bp = imageLst[topImage].wrap.BrightnessContrastAdjust(0, amtAdjustment);   
			imageLst[topImage].wrap.ReleaseBitmap();
			imageLst[topImage].wrap = null;
			imageLst[topImage].wrap = bp;
			viewWindow.Invalidate();
    }
    #endregion

    #region cleanup
    protected override void Dispose( bool disposing )
    {
      // Components are disposed only on an explicit Dispose, not on a finalizer call.
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
    #endregion
  }
}
