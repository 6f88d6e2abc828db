/*
 * Draws the loaded images into the view window and keeps the scroll bars, each image's viewport
 * and the selection box in step. Painting goes through a BufferedGraphics that viewWindow_Paint
 * allocates on every paint. PaintImage draws into it, so it may only run inside that paint. The
 * fit methods set the zoom with TuneWidth or TuneHeight, then call AdjustScrollBars and
 * sPanel.PerformLayout, and often Float and CenteringStd. Scroll bar and wheel moves shift every
 * viewport by the same amount. A canvas image's callback, CanvasViewChanged, makes the other
 * viewports follow the canvas when it moves. The shared state is imageLst, imageCount, topImage,
 * zoom, sBarComputer, myBuffer, the canvas size and the gSelection fields.
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Threading;

using MyLibrary;

namespace ImgWindow
{
	public partial class imgWnd : System.Windows.Forms.UserControl
	{
		#region Public ImageWindow Varaibles and Method Definitions

		/// <summary>
		/// Moves the item at newTop to index 0 and shifts items 0 to newTop-1 down one place,
		/// keeping their order; e.g. [A,B,C,D] with newTop 2 becomes [C,A,B,D]. topImage is then 0.
		/// With fewer than two images nothing moves and topImage is left as it was. newTop must be
		/// a valid index of imageLst.
		/// </summary>
		protected internal void reorderImageList(int newTop)
		{
			if (imageCount <= 1)
				return;

			ImageItem tmp				= imageLst[newTop];
			for (int counter = newTop; counter > 0; counter-- )
				imageLst[counter]		= imageLst[(counter - 1)];

			imageLst[0]					= tmp;
			topImage					= 0;

		}

        #endregion
		
		
        #region ImageWindow Methods

        private void Form1_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
        {
        }

		/// <summary>
		/// Viewport change callback: it recomputes the bars from the top viewport's current
		/// location, so the amounts moved are not needed here.
		/// </summary>
		protected void ViewChanged(int changeX, int changeY)
		{	
			AdjustScrollBars();
			sPanel.PerformLayout();
			viewWindow.Invalidate();

		}		

		/// <summary>
		/// Feeds the top image's viewport location, the control size and the displayed item size to
		/// sBarComputer, then copies the computed ranges and values onto the two bars.
		/// </summary>
		private void AdjustScrollBars()
		{
			if (imageCount == 0 || ScrollBarsVisible == false)
			{	
				// no image[](s) loaded or scroll bars not set available

				if (vScroll.Visible)
				{
					vScroll.Hide();
					sPanel.VScrollVisible = false;
				}
				if (hScroll.Visible)
				{
					hScroll.Hide();
					sPanel.HScrollVisible = false;
				}
				return;
			}

			#region Alligning the scrollbars

			if (imageCount > 0)
			{
				sBarComputer.ViewPortLocation		= imageLst[topImage].view.Location;
				sBarComputer.ContainerSize			= this.Size;
				sBarComputer.ItemSize				= imageLst[topImage].view.obsItem.Size;
		
				sBarComputer.Compute();
				// Both panel flags are cleared first, so only the bars that Compute reports as
				// needed are switched back on below.
				sPanel.ScrollsVisible = false;

				// first see if vertical scrollbar is needed
				if (sBarComputer.vShows)
				{
					sPanel.VScrollVisible = true;

                    // Minimum is lowered to vValue when needed, because a ScrollBar throws if
                    // Value is set outside Minimum..Maximum.
                    vScroll.Minimum			 = sBarComputer.VScrollRange.X;
                    if (vScroll.Minimum > sBarComputer.vValue)
                        vScroll.Minimum		 = sBarComputer.vValue;

                    // A ScrollBar only reaches Maximum - LargeChange + 1, so LargeChange - 1 is
                    // added to make the range's top reachable; e.g. top 500 with LargeChange 10
                    // gives Maximum 509, and the thumb can stop at 500.
                    vScroll.Maximum			 = sBarComputer.VScrollRange.Y + (vScroll.LargeChange - 1);
                    if (sBarComputer.vValue  > sBarComputer.VScrollRange.Y)
                        vScroll.Maximum		 = sBarComputer.vValue;


                    // Both bounds now enclose vValue, so this assignment is in range.
                    vScroll.Value			 = sBarComputer.vValue;
				}

				// second see if horizontal scrollbar is needed
				if (sBarComputer.hShows)
				{
					sPanel.HScrollVisible = true;

                    // Same bounds handling as the vertical bar, for the horizontal axis.
                    hScroll.Minimum			 = sBarComputer.HScrollRange.X;
                    if (hScroll.Minimum > sBarComputer.hValue)
                        hScroll.Minimum		 = sBarComputer.hValue;

                    hScroll.Maximum			 = sBarComputer.HScrollRange.Y + (hScroll.LargeChange - 1);
                    if (sBarComputer.hValue  > sBarComputer.HScrollRange.Y)
                        hScroll.Maximum		 = sBarComputer.hValue;

					hScroll.Value			 = sBarComputer.hValue;
				}				
			}

			#endregion
		}

		/// <summary>
		/// Turns a wheel step into a simulated vertical scroll. The step is 5% of the top image's
		/// displayed height: height 2000 gives 100. When image 0 is a canvas the smaller 3% step is
		/// used instead: 60 for the same height.
		/// </summary>
		protected void viewWindow_MouseWheel(object sender, MouseEventArgs e)
        {
			System.Drawing.Size viewWndSize;
			int increment, min_increment, tmpInc;
			bool hasCanvas, firstImageIsCanvas;
			int index = 0;

			if (imageCount < 1)
				return;

			viewWndSize = this.Size;
			if ((viewWndSize.IsEmpty) || (imageLst[topImage].view.obsItem.Size.IsEmpty))
				return;

			increment = tmpInc = 0;
			// Starts large so that the first computed step replaces it.
			min_increment = 100000000;
			hasCanvas = false;
			firstImageIsCanvas = false;

			Size s1 = imageLst[topImage].view.obsItem.Size;
			increment = (int)((float)s1.Height / (float)1000 * (float)50);
			
			for (int counter = 0; counter < imageCount; counter++)
			{
				if (imageLst[counter].vModeFlags.bSubViewModeCanvas)
				{
					hasCanvas = true;
					index = counter;

					if (counter == 0)
						firstImageIsCanvas = true;
				}

				s1 = imageLst[topImage].view.obsItem.Size;
				tmpInc = (int)((float)s1.Height / (float)1000 * (float)30);
				if (tmpInc < min_increment)
					min_increment = tmpInc;
			}

			// Only a canvas at index 0 switches to the smaller step; a canvas at another index
			// still uses the 5% step.
			if (firstImageIsCanvas)
				increment = min_increment;

            // NOTE: Large increment (~zoom) values are reduced by the scrollbar on scroll event...
            //       so that's why ScrollEventArgs are "simulated" (made out of MW args) here
            if (e.Delta > 0)
                increment = -increment;
            ScrollEventArgs tmpArgs = new ScrollEventArgs(ScrollEventType.ThumbPosition, increment);

            // With a canvas, the bar range is recomputed from the canvas viewport, the last canvas
            // found in the loop, not from the top image.
            if (hasCanvas)
			{
                sBarComputer.ViewPortLocation = imageLst[index].view.Location;
                sBarComputer.ContainerSize = this.Size;
                sBarComputer.ItemSize = imageLst[index].view.obsItem.Size;

                sBarComputer.Compute();

                System.Drawing.Point vRange;
                int vMin, vMax, vValue;

                // sBarComputer updates to latest values on compute()
                //   no need to access scrollbars directly
                vRange = sBarComputer.VScrollRange;
                vMin = vRange.X;
                vMax = sBarComputer.VScrollRange.Y;
                vValue = sBarComputer.vValue;

                // NOTE: due to a scrollbar component bug; if the max LargeChange value is 
                //       not subtracted from the maximum scroll value; you will get an exception
                //       using the scrollbar as it's accessed by the program
                if (((increment + vValue) < (vMax - vScroll.LargeChange)) && ((increment + vValue) > vMin))
                {
                    // Reached only when the target is strictly between vMin and vMax minus
                    // LargeChange. For example, with vMin 0, vMax 500, LargeChange 10 and vValue
                    // 480, a step of 100 gives 580, which is not below 490, so the wheel does
                    // nothing. Without a canvas the scroll always goes ahead, with no range check.
                    vScrollBar_Scroll(null, tmpArgs);
                    return;
                }
			}
			else
				vScrollBar_Scroll(null, tmpArgs);
        }

        /// <summary>
        /// Shifts the Y of every viewport by the bar's move, canvas included, so all images scroll
        /// together.
        /// </summary>
        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
			ImageItem ii;
			bool viewIndicator;
			int relative;

			// A bar's move counts from the position AdjustScrollBars last gave it: Mono's events
			// carry no OldValue, and set the bar before a thumb drag's event. The wheel's own
			// arguments come with no sender.
			if (sender != null)
				relative = e.NewValue - sBarComputer.vValue;
			else
				relative = e.NewValue - e.OldValue;

			viewIndicator = false;

			for(int counter = 0; counter < imageCount; counter++)
			{
				ii = imageLst[counter];

				// While the canvas moves, its callback is swapped to ViewChanged. Any change
				// notice raised by setting Location then does not reach CanvasViewChanged, which
				// would shift the other viewports a second time on top of this loop. The canvas
				// callback is put back right after.
				if (ii.vModeFlags.bSubViewModeCanvas)
				{
					ii.view.UpdateCallBack = new Viewport2D.OnViewChange(this.ViewChanged);
					viewIndicator = true;
				}

				// A positive move (bar pushed down) increases the viewport's Y.
				ii.view.Location = new Point(ii.view.Location.X, (ii.view.Location.Y + relative));

				if (viewIndicator)
				{
					ii.view.UpdateCallBack = new Viewport2D.OnViewChange(this.CanvasViewChanged);
					viewIndicator = false;
				}
			}

        }		

        /// <summary>
        /// Horizontal twin of vScrollBar_Scroll: it shifts every viewport's X, with the same canvas
        /// callback swap.
        /// </summary>
        private void hScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
			ImageItem ii;
			bool viewIndicator;
			int relative;

			if (sender != null)
				relative = e.NewValue - sBarComputer.hValue;
			else
				relative = e.NewValue - e.OldValue;

			viewIndicator = false;

			for(int counter = 0; counter < imageCount; counter++)
			{
				ii = imageLst[counter];

				if (ii.vModeFlags.bSubViewModeCanvas)
				{
					ii.view.UpdateCallBack = new Viewport2D.OnViewChange(this.ViewChanged);
					viewIndicator = true;
				}

				ii.view.Location = new Point((ii.view.Location.X + relative), ii.view.Location.Y);

				if (viewIndicator)
				{
					ii.view.UpdateCallBack = new Viewport2D.OnViewChange(this.CanvasViewChanged);
					viewIndicator = false;
				}
			}
        }

		/// <summary>
		/// Destination on the window: it starts where the viewport meets the window and has the
		/// size of their intersection, in screen pixels.
		/// </summary>
		private System.Drawing.Rectangle GetOutputRectangle(int imageIndex)
		{
			Point vInsPoint  = imageLst[imageIndex].view.viewIntersectsOrigin;
			Size  vInsect	 = imageLst[imageIndex].view.Intersect;
		
			Rectangle outRect   = new Rectangle(vInsPoint, vInsect);
			return outRect;
		}

		/// <summary>
		/// Source rectangle in bitmap pixels. The location is clamped to 0 or more and, like the
		/// intersect size, divided by the zoom; e.g. location (300,-20), intersect 400x300 and zoom
		/// 2 give (150,0) 200x150. The int casts truncate.
		/// </summary>
		private System.Drawing.Rectangle GetVisibleSurface(int imageIndex)
		{
			Point vLoc			 = imageLst[imageIndex].view.Location;
			Size  vInsect		 = imageLst[imageIndex].view.Intersect;

			if (vLoc.X < 0)
                vLoc.X = 0; // Update Ver:1.002 (modifies structure glitch on image viewing)
			if (vLoc.Y < 0)
                vLoc.Y = 0; // Update Ver:1.002 (corrects wrong image source points that caused glitches)

			float vZoom			 = imageLst[imageIndex].view.zoomRatio;

			// reverse zoom
			if (vZoom != 1f)
			{
				if (vLoc.X > 0)
					vLoc.X		 = (int)(vLoc.X / vZoom);

				if (vLoc.Y > 0)
					vLoc.Y		 = (int)(vLoc.Y / vZoom);

				vInsect			 = new Size((int)(vInsect.Width / vZoom), (int)(vInsect.Height / vZoom));
			}

			Rectangle srcRect	 = new Rectangle(vLoc, vInsect); 
			return srcRect;
		}

		/// <summary>
		/// Draws one image from its visible source rectangle onto its output rectangle in myBuffer,
		/// scaling by their size ratio.
		/// </summary>
		private void PaintImage(int imageIndex, System.Windows.Forms.PaintEventArgs e)
		{
			ImageItem curImg = imageLst[imageIndex];			// pointer

			Rectangle outputRect	= GetOutputRectangle(imageIndex);
			Rectangle visibleRect	= GetVisibleSurface(imageIndex);

			System.Drawing.Imaging.ColorMatrix cm  = null;
			System.Drawing.Imaging.ImageAttributes ia = null;

			if (curImg.assignedAlpha)
			{
				// A new ColorMatrix is the identity, so setting Matrix33 only scales the alpha
				// channel; e.g. Alpha 0.5 draws the image at half opacity.
				cm				= new System.Drawing.Imaging.ColorMatrix();
				cm.Matrix33		= curImg.Alpha;

				ia				= new System.Drawing.Imaging.ImageAttributes();
				ia.SetColorMatrix(cm);
			}

			try
			{
                // A locked bitmap is skipped for this frame instead of being read while locked.
                if (!curImg.wrap.Locked)
                {
                    myBuffer.Graphics.InterpolationMode = iMode;  // assigned by zoom mechanics

				    if (!curImg.assignedAlpha)
				    {
					    myBuffer.Graphics.DrawImage(((MyLibrary.BitmapPlus)curImg.wrap).Bitmap, outputRect, visibleRect, GraphicsUnit.Pixel);
				    }
				    else
				    {
					    myBuffer.Graphics.DrawImage(((MyLibrary.BitmapPlus)curImg.wrap).Bitmap, outputRect, 
										        visibleRect.X, visibleRect.Y, visibleRect.Width, visibleRect.Height
										      , GraphicsUnit.Pixel, ia);
				    }
                }
			}
			catch
			{}
		}

		/// <summary>
		/// Paint handler: it composes all images and the selection overlay off screen, then renders
		/// them in one step to the window.
		/// </summary>
		private void viewWindow_Paint(object sender, PaintEventArgs e)
        {
            if (imageCount == 0)
            {
                e.Graphics.Clear(this.BackColor);
            }

			if (imageCount != 0)
			{
				// A fresh buffer sized to the client rectangle is allocated on every paint;
				// myBuffer is the field PaintImage draws into.
				currentContext	 = BufferedGraphicsManager.Current;
				Graphics viewGraphics = viewWindow.CreateGraphics();
				myBuffer		 = currentContext.Allocate(viewGraphics,viewWindow.ClientRectangle);
				
				myBuffer.Graphics.Clear(gBackGroundClr);

				// Canvases are drawn first so that other images lie over them. Each pass runs from
				// the last index down to 0, so index 0, the top image after reorderImageList, is
				// drawn last and ends up on top.
				for (int counter = (imageCount - 1); counter >= 0; counter--)
				{
					if ((imageLst[counter].wrap != null) && imageLst[counter].vModeFlags.bSubViewModeCanvas)
						PaintImage(counter, e);
				}
	
				for (int counter = (imageCount - 1); counter >= 0; counter--)
				{
					if ((imageLst[counter].wrap != null) && !imageLst[counter].vModeFlags.bSubViewModeCanvas)
						PaintImage(counter, e);
				}

				#region Currently selecting, visual update
			    // While a selection is being dragged, gSelectionDisplayRect is shown as a
			    // translucent tint with a white outline. Otherwise a stored selection is rebuilt
			    // from bitmap coordinates.
			    if (gSelectionStarted)
			    {
				    Color selectionTint				 = Color.FromArgb(48, 252, 233, 126);
				    SolidBrush selectionBrush		 = new SolidBrush(selectionTint);

				    myBuffer.Graphics.FillRectangle(selectionBrush, gSelectionDisplayRect);
				    myBuffer.Graphics.DrawRectangle(Pens.White, gSelectionDisplayRect);

				    selectionBrush.Dispose();
			    }
			    else if (gSelectionExists && imageLst[0].selectionExists)
			    {
				    PaintExistingSelectionBox(myBuffer);
			    }
				#endregion

				// Copies the composed frame to the window, then releases the buffer and the window
				// Graphics; myBuffer is unusable until the next paint allocates a new one.
				myBuffer.Render(); 
				myBuffer.Dispose();
				viewGraphics.Dispose();
			}
		}

		
		/// <summary>
		/// Maps the top image's selection from bitmap pixels to window pixels: it scales by the
		/// zoom and subtracts the viewport location. For example, (10,20,100,50) at zoom 2 with
		/// location (30,0) becomes (-10,40,200,100). The result is also stored in
		/// gSelectionDisplayRect, which viewWindow_MouseDown uses for its corner hit tests.
		/// </summary>
		private void PaintExistingSelectionBox(BufferedGraphics gBuf)
		{
			Viewport2D vp		 = imageLst[topImage].view;//..........ptr
			
			System.Drawing.RectangleF i_SelectionBoxF = new RectangleF
				(
					  (float)imageLst[topImage].bitmapSelectionRectangle.X,
					  (float)imageLst[topImage].bitmapSelectionRectangle.Y,
					  (float)imageLst[topImage].bitmapSelectionRectangle.Width,
					  (float)imageLst[topImage].bitmapSelectionRectangle.Height
				);

			System.Drawing.RectangleF newSelectionBox = new RectangleF
				(
					i_SelectionBoxF.X * vp.zoomRatio, // x
					i_SelectionBoxF.Y * vp.zoomRatio, // y
					i_SelectionBoxF.Width * vp.zoomRatio,
					i_SelectionBoxF.Height * vp.zoomRatio
				);

			Rectangle sBoxRealR		 = new Rectangle((int)(newSelectionBox.X), (int)newSelectionBox.Y,
													 (int)newSelectionBox.Width, (int)newSelectionBox.Height);
							   
			int X		 = vp.Location.X;
			int Y		 = vp.Location.Y;

			sBoxRealR	 = new Rectangle(sBoxRealR.X - X, sBoxRealR.Y - Y, sBoxRealR.Width, sBoxRealR.Height);
			this.gSelectionDisplayRect = sBoxRealR;

			#region Draw Selection Rectangle
			
			
			// The silver outline is framed by two translucent dark outlines, one 1 px inside and
			// one 1 px outside, so it stays visible on both light and dark pixels.
			gBuf.Graphics.DrawRectangle(Pens.Silver, sBoxRealR);

			sBoxRealR	 = new Rectangle(sBoxRealR.X + 1, sBoxRealR.Y + 1, sBoxRealR.Width - 2, sBoxRealR.Height - 2);

			Pen gCanvasBlendBorderPen = new Pen(new SolidBrush(Color.FromArgb(48, 32, 32, 32)));
			gBuf.Graphics.DrawRectangle(gCanvasBlendBorderPen, sBoxRealR);

			sBoxRealR	 = new Rectangle(sBoxRealR.X - 2, sBoxRealR.Y - 2, sBoxRealR.Width + 4, sBoxRealR.Height + 4);
			gBuf.Graphics.DrawRectangle(gCanvasBlendBorderPen, sBoxRealR);

			#endregion

			#region Draw Indicator Circle

			int maxCircleX, maxCircleY, minCircleX, minCircleY, midPointX, midPointY;

			// The centre is half the size, by a right shift, plus the origin; e.g. X 40 and width
			// 200 give 140.
			midPointX = gSelectionDisplayRect.Width  >> 1;
			midPointY = gSelectionDisplayRect.Height >> 1;

			midPointX += gSelectionDisplayRect.X;
			midPointY += gSelectionDisplayRect.Y;

			maxCircleX = 0;
			maxCircleY = 0;

			// Each diameter is the rectangle's side capped at 64, so a 200x40 selection gets a
			// centred 64x40 ellipse.
			if (gSelectionDisplayRect.Width <= 64)
				maxCircleX = gSelectionDisplayRect.Width;
			else
				maxCircleX = 64;
			
			if (gSelectionDisplayRect.Height <= 64)
				maxCircleY = gSelectionDisplayRect.Height;
			else
				maxCircleY = 64;
			
			Rectangle indicatorCircle = new Rectangle (midPointX - (maxCircleX >> 1),
													   midPointY - (maxCircleY >> 1),
														 maxCircleX,
														 maxCircleY
													   );

			SolidBrush  iCircleBrush	= new SolidBrush(Color.FromArgb(128, 252, 233, 126));
			Pen			iCirclePen		= new Pen(iCircleBrush);
			
			gBuf.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			gBuf.Graphics.DrawEllipse(iCirclePen, indicatorCircle.X, indicatorCircle.Y, indicatorCircle.Width, indicatorCircle.Height);
			iCircleBrush.Dispose();
			iCirclePen.Dispose();

			#endregion
		}
		
		/// <summary>
		/// Sets how far an unlocked viewport may travel in each direction and marks it as not
		/// fixed.
		/// </summary>
		public void Float(int imgIndex)
		{
            if (!imageLst[imgIndex].vModeFlags.bViewModeLocked)
            {
                ImageItem tmpImg = imageLst[imgIndex];//................pointer

                // In floating-on-canvas mode an image may travel one canvas width or height each
                // way, so it can be moved anywhere over the canvas.
                if (DefaultViewMode == ViewMode.FloatingOnCanvas)
                {
                    imageLst[imgIndex].view.TravelUp = canvasHeight;
                    imageLst[imgIndex].view.TravelRight = canvasWidth;
                    imageLst[imgIndex].view.TravelLeft = canvasWidth;
                    imageLst[imgIndex].view.TravelDown = canvasHeight;
                    imageLst[imgIndex].vModeFlags.bViewModeFixed = false;
                    return;
                }

                int tmp;

                tmp = Math.Min(imageLst[imgIndex].view.Size.Width,
                    imageLst[imgIndex].view.obsItem.Size.Width);

		// Right and down travel is the smaller of view and item size minus minViewSurface; left
		// and up travel is the view size minus minViewSurface. For example, a view of 800x600, an
		// item of 1200x400 and minViewSurface 20 give right 780, down 380, left 780 and up 580.
		imageLst[imgIndex].view.TravelRight              = tmp - minViewSurface;

                tmp = Math.Min(imageLst[imgIndex].view.Size.Height,
                    imageLst[imgIndex].view.obsItem.Size.Height);

		imageLst[imgIndex].view.TravelDown               = tmp - minViewSurface;
		imageLst[imgIndex].view.TravelLeft               = imageLst[imgIndex].view.Size.Width  - minViewSurface;
		imageLst[imgIndex].view.TravelUp                 = imageLst[imgIndex].view.Size.Height - minViewSurface;
  
                // special case ... if the image is just floating wiht no
                //     scrollbars .. Then location.X/Y should nudge itself
                imageLst[imgIndex].vModeFlags.bViewModeFixed = false;

                if ((imageLst[imgIndex].view.Location.X == 0) && (imageLst[imgIndex].view.Location.Y == 0))
                    imageLst[imgIndex].view.Location = new Point(-8, -8);
            }
		}

		/// <summary>
		/// Pins a viewport: all travel is zero and it sits at (0,0). The bars and layout are then
		/// refreshed.
		/// </summary>
		public void Fix(int imgIndex)
		{
            if (!imageLst[imgIndex].vModeFlags.bViewModeLocked)
		{
                imageLst[imgIndex].view.TravelLeft   = 0;
                imageLst[imgIndex].view.TravelUp     = 0;
                imageLst[imgIndex].view.TravelRight  = 0;
                imageLst[imgIndex].view.TravelDown   = 0;
                imageLst[imgIndex].view.Location     = new Point(0, 0);

                imageLst[imgIndex].vModeFlags.bViewModeFixed = true;
            }

            // The location is reset even for a locked image, whose travel limits and fixed flag
            // are left unchanged.
            imageLst[imgIndex].view.Location         = new Point(0, 0);

			AdjustScrollBars();
			sPanel.PerformLayout();

		}


		/// <remarks>
        /// NOTE:
		/// This method must use up to 1 + imageCount number of synchronization buffers to effectively
		/// update the child images loaded in the image window.  But since it's being made to update 
		/// all images loaded at once (multi-image); the possible load can cause a slow-down on dual-core
		/// computers.  Where the buffer loading process (Image scrolling) is assigned to a single core.
		/// </remarks>
		private void CanvasViewChanged(int changeX, int changeY)
		{
			// The canvas, which has already moved, is skipped; the remaining viewports follow it
			// by the same change in X and Y.
			for (int counter = 0; counter < imageCount; counter++)
            {
				if (!imageLst[counter].vModeFlags.bSubViewModeCanvas)
				{
					ImageItem ii				= imageLst[counter];//.............pointer
					imageLst[counter].view.vpLocation = new System.Drawing.Point(ii.view.vpLocation.X + changeX, ii.view.vpLocation.Y + changeY);
				}
			}

			// Once the followers have moved, the bars, layout and paint are refreshed once for the
			// whole group.
			AdjustScrollBars();
			sPanel.PerformLayout();
			viewWindow.Invalidate();
		}

		#region ImageWindow Image Fit Methods

		/// <summary>
		/// Makes this image the canvas: it gets the CanvasViewChanged callback, and the canvas size
		/// becomes its displayed size. Every other image is unfixed, loses any canvas flag (getting
		/// ViewChanged back) and may travel one canvas size each way. This runs whatever the lock
		/// flags say.
		/// </summary>
		private void FitAsCanvas(int imgIndex)
		{
			imageLst[imgIndex].vModeFlags.bSubViewModeCanvas    = true;
			imageLst[imgIndex].vModeFlags.bSubViewModeBestFit   = false;
			imageLst[imgIndex].vModeFlags.bSubViewModeToWidth   = false;
			imageLst[imgIndex].vModeFlags.bSubViewModeToHeight  = false;

			imageLst[imgIndex].view.UpdateCallBack	     = new Viewport2D.OnViewChange(this.CanvasViewChanged);
	    	DefaultViewMode				     = ViewMode.FloatingOnCanvas;
			canvasWidth					     = imageLst[imgIndex].view.obsItem.Size.Width;
			canvasHeight				     = imageLst[imgIndex].view.obsItem.Size.Height;
            int tmp;
			for (tmp = 0; tmp < imageCount; tmp++)
			{
				if ((tmp != imgIndex)) // iv
                {
                    imageLst[tmp].vModeFlags.bViewModeFixed = false;

                    if ((imageLst[tmp].vModeFlags.bSubViewModeCanvas))
                    {
                        imageLst[tmp].vModeFlags.bSubViewModeCanvas = false;
                        imageLst[tmp].view.UpdateCallBack = new Viewport2D.OnViewChange(this.ViewChanged);
                    }

                    imageLst[tmp].view.TravelUp                 = canvasHeight;
                    imageLst[tmp].view.TravelRight              = canvasWidth;
                    imageLst[tmp].view.TravelLeft               = canvasWidth;
                    imageLst[tmp].view.TravelDown               = canvasHeight;
                }
			}
		}

		/// <summary>
		/// Shows an unlocked image at 1:1. The shared zoom is reset too, and the image is centred
		/// only when not fixed, after the bars have been recomputed for the new size.
		/// </summary>
		private void FitNoFit(int imgIndex)
		{
            if (!imageLst[imgIndex].vModeFlags.bViewModeLocked)
            {
                imageLst[imgIndex].view.Zoom                   = 1f;
                zoom                                           = 1f;
                imageLst[imgIndex].vModeFlags.bSubViewModeNoFit = true;

                imageLst[imgIndex].vModeFlags.bSubViewModeBestFit = false;
                imageLst[imgIndex].vModeFlags.bSubViewModeToWidth = false;
                imageLst[imgIndex].vModeFlags.bSubViewModeToHeight = false;

                AdjustScrollBars();
                sPanel.PerformLayout();

                // aligning viewport to center

                if (!imageLst[imgIndex].vModeFlags.bViewModeFixed)
                    CenteringStd();
            }
		}

		/// <summary>
		/// Scales an unlocked image to fit inside the control less sPanel's margins. The
		/// width-to-height ratio and the free space go to Rect.FindSidesARCorrect, and only the
		/// height it returns is applied through TuneHeight. After layout the viewport takes
		/// viewWindow's size. A locked image that is not fixed is still centred.
		/// </summary>
		private void FitBestFit(int imgIndex)
		{
            if (!imageLst[imgIndex].vModeFlags.bViewModeLocked)
            {
                imageLst[imgIndex].view.Location = new Point(0, 0);

                int margCol = sPanel.Margins[0] + sPanel.Margins[2];
                int margRow = sPanel.Margins[1] + sPanel.Margins[3];

                double ar = ((MyLibrary.BitmapPlus)imageLst[imgIndex].wrap).Width
                    / ((double)((MyLibrary.BitmapPlus)imageLst[imgIndex].wrap).Height);

                System.Drawing.Size validSize = Rect.FindSidesARCorrect(ar, new Size(this.Width - margCol,
                    (int)(this.Height) - margRow));

                TuneHeight(imgIndex, validSize.Height);

                AdjustScrollBars();
                sPanel.PerformLayout();

                imageLst[imgIndex].view.Size = ((Control)viewWindow).Size;

                if (!imageLst[imgIndex].vModeFlags.bViewModeFixed)
                    Float(imgIndex);
            }

            if (!imageLst[imgIndex].vModeFlags.bViewModeFixed)
                CenteringStd();
		}

		/// <summary>
		/// Scales an unlocked image so its height equals the control's. If the resulting width
		/// overflows and bars are enabled, it refits to the height minus the horizontal bar so the
		/// bar will not cover the bottom. For example, a control of 800x600 and a bitmap of
		/// 1000x500 give factor 1.2 and width 1200. That overflows, so the refit uses 600 minus the
		/// bar height.
		/// </summary>
		private void FitToHeight(int imgIndex)
		{
            if (!imageLst[imgIndex].vModeFlags.bViewModeLocked)
            {
                imageLst[imgIndex].view.Location = new Point(0, 0);

                TuneHeight(imgIndex, this.Height);

                int newImgWidth = imageLst[imgIndex].view.obsItem.Size.Width;

                if (newImgWidth > this.Width)
                    if (ScrollBarsVisible == true)
                        TuneHeight(imgIndex, (this.Height - hScroll.Height));

                // Unlike FitBestFit, Float runs here before the bars and layout are recomputed.
                if (!imageLst[imgIndex].vModeFlags.bViewModeFixed)
                    Float(imgIndex);

                AdjustScrollBars();
                sPanel.PerformLayout();

                imageLst[imgIndex].view.Size = ((Control)viewWindow).Size;
            }

            if (!imageLst[imgIndex].vModeFlags.bViewModeFixed)
                CenteringStd();
		}

		/// <summary>
		/// Width counterpart of FitToHeight: if the height overflows and bars are enabled, it
		/// refits to the width minus the vertical bar.
		/// </summary>
		private void FitToWidth(int imgIndex)
		{
            if (!imageLst[imgIndex].vModeFlags.bViewModeLocked)
            {
                imageLst[imgIndex].view.Location = new Point(0, 0);

                TuneWidth(imgIndex, this.Width);

                int newImgHeight = imageLst[imgIndex].view.obsItem.Size.Height;

                if (newImgHeight > this.Height)
                    if (ScrollBarsVisible == true)
                        TuneWidth(imgIndex, (this.Width - vScroll.Width));

                if (!imageLst[imgIndex].vModeFlags.bViewModeFixed)
                    Float(imgIndex);

                AdjustScrollBars();
                sPanel.PerformLayout();

                imageLst[imgIndex].view.Size = ((Control)viewWindow).Size;
            }

            if (!imageLst[imgIndex].vModeFlags.bViewModeFixed)
                CenteringStd();
		}

		#endregion


		/// <summary>
		/// Marks an image as locked. On the first lock of the top image its viewport's OnMouseMove
		/// is detached from viewWindow. The guard keeps repeated calls from removing it twice.
		/// </summary>
		private void Lock(int imgIndex)
		{
			if (!imageLst[imgIndex].vModeFlags.bViewModeLocked)
			{
				if (imgIndex == topImage)
					viewWindow.MouseMove -= new MouseEventHandler(imageLst[topImage].view.OnMouseMove);
			}
			
			imageLst[imgIndex].vModeFlags.bViewModeLocked = true;
		}

		/// <summary>
		/// Reverse of Lock: OnMouseMove is re-attached only when a locked top image is unlocked, so
		/// repeated calls do not subscribe it twice.
		/// </summary>
		private void UnLock(int imgIndex)
		{
			if (imageLst[imgIndex].vModeFlags.bViewModeLocked)
			{
				if (imgIndex == topImage)
					viewWindow.MouseMove += new MouseEventHandler(imageLst[topImage].view.OnMouseMove);
			}

			imageLst[imgIndex].vModeFlags.bViewModeLocked = false;
		}

		/// <summary>
		/// Sets the zoom so the bitmap's width becomes targetWidth, and scales the height by the
		/// same factor. For example, a target of 800 and a bitmap of 1000x750 give factor 0.8 and
		/// 800x600. Rounding that overshoots the target is trimmed by one pixel. The factor is
		/// written to both the viewport zoom and the shared zoom field.
		/// </summary>
		private void TuneWidth(int imgIndex, int targetWidth)
		{
			BitmapPlusRGB bitmap		 = imageLst[imgIndex].wrap;//.......pointer
			Viewport2D	  obs			 = imageLst[imgIndex].view;//........pointer

			double factor				 = ((double)(targetWidth) / (double)((MyLibrary.BitmapPlus)bitmap).Width);
			Size newSize				 = new Size((int)(((float)((MyLibrary.BitmapPlus)bitmap).Width) * factor), (int)(((float)((MyLibrary.BitmapPlus)bitmap).Height) * factor));

			if (newSize.Width > targetWidth) {
				newSize = new Size(newSize.Width - 1, newSize.Height);
			}

			obs.obsItem.Size			 = newSize;

            obs.Zoom = (float)factor;
			zoom						 = (float)factor;
		}

		/// <summary>
		/// Height counterpart of TuneWidth: the factor is targetHeight over the bitmap height, and
		/// a one-pixel overshoot in height is trimmed.
		/// </summary>
		private void TuneHeight(int imgIndex, int targetHeight)
		{
			BitmapPlusRGB bitmap		 = imageLst[imgIndex].wrap;//........pointer
			Viewport2D	  obs			 = imageLst[imgIndex].view;//........pointer

			double factor				 = ((double)(targetHeight) / (double)((MyLibrary.BitmapPlus)bitmap).Height);
			Size newSize				 = new Size((int)(((float)((MyLibrary.BitmapPlus)bitmap).Width) * factor), (int)(((float)((MyLibrary.BitmapPlus)bitmap).Height) * factor));

			if (newSize.Height > targetHeight) {
				newSize = new Size(newSize.Width, newSize.Height - 1);
			}

			obs.obsItem.Size			 = newSize;

            obs.Zoom = (float)factor;
			zoom						 = (float)factor;
		}

		#endregion

		#region ImageWindow Controlled Mouse Events

		/// <summary>
		/// Restores the context menu on each press, then routes right and left presses. A right
		/// press near a selection corner starts resizing that selection instead of opening the
		/// menu.
		/// </summary>
		private void viewWindow_MouseDown(object sender, MouseEventArgs e)
		{
			viewWindow.ContextMenuStrip = imgWndCTextMnu;

			if (imageCount == 0)
				return;

			#region Right button down
			if (e.Button == MouseButtons.Right)
			{
				gLastRightClickLocation			 = new Point(e.X, e.Y);

                #region Clicks for resize
                // Each corner zone is 15 px inside the box with strict bounds, so the edge pixels
                // themselves miss. For example, in (100,100,200,80) the top-left zone spans x and
                // y 101 to 114. A hit restarts the selection anchored at the opposite corner. The
                // corners are tried top-left, bottom-right, top-right, bottom-left; in a box under
                // 30 px the zones overlap and the first match wins.
                if (imageLst[0].selectionExists)		// center marker works for canvas & after the image test
				{
					#region Top Left Corner Alter Selection
					if ((e.X < (gSelectionDisplayRect.X + 15)) && (e.X > (gSelectionDisplayRect.X)))
					{
						if ((e.Y < (gSelectionDisplayRect.Y + 15)) && (e.Y > (gSelectionDisplayRect.Y)))
						{
							imageLst[0].selectionExists = false;
							gSelectionStarted			= true;

							gSelectionStartPoint		= new Point((gSelectionDisplayRect.X + gSelectionDisplayRect.Width), (gSelectionDisplayRect.Y + gSelectionDisplayRect.Height));

							// Clearing the menu keeps it from opening over the drag that follows.
							viewWindow.ContextMenuStrip = null;
							return;
						}
					}
					#endregion

					#region Bottom Right Corner Selection Alter Selection
					if ((e.X > (gSelectionDisplayRect.X + gSelectionDisplayRect.Width - 15)) && (e.X < (gSelectionDisplayRect.X + gSelectionDisplayRect.Width)))
					{
						if ((e.Y > (gSelectionDisplayRect.Y + gSelectionDisplayRect.Height - 15)) && (e.Y < (gSelectionDisplayRect.Y + gSelectionDisplayRect.Height)))
						{
							imageLst[0].selectionExists = false;
							gSelectionStarted			= true;

							gSelectionStartPoint		= new Point((gSelectionDisplayRect.X), (gSelectionDisplayRect.Y));

							viewWindow.ContextMenuStrip = null;
							return;
						}
					}
					#endregion

					#region Top Right Corner Selection Alter Selection
					if ((e.X > (gSelectionDisplayRect.X + gSelectionDisplayRect.Width - 15)) && (e.X < (gSelectionDisplayRect.X + gSelectionDisplayRect.Width)))
					{
						if ((e.Y < (gSelectionDisplayRect.Y + 15)) && (e.Y > (gSelectionDisplayRect.Y)))
						{
							imageLst[0].selectionExists = false;
							gSelectionStarted			= true;

							gSelectionStartPoint		= new Point((gSelectionDisplayRect.X), (gSelectionDisplayRect.Y + gSelectionDisplayRect.Height));

							viewWindow.ContextMenuStrip = null;
							return;
						}
					}
					#endregion

					#region Bottom Left Corner Selection Alter Selection
					if ((e.X < (gSelectionDisplayRect.X + 15)) && (e.X > (gSelectionDisplayRect.X)))
					{
						if ((e.Y > (gSelectionDisplayRect.Y + gSelectionDisplayRect.Height - 15)) && (e.Y < (gSelectionDisplayRect.Y + gSelectionDisplayRect.Height)))
						{
							imageLst[0].selectionExists = false;
							gSelectionStarted			= true;

							gSelectionStartPoint		= new Point((gSelectionDisplayRect.X + gSelectionDisplayRect.Width), (gSelectionDisplayRect.Y));

							viewWindow.ContextMenuStrip = null;
							return;
						}
					}
					#endregion
				}

				RightButtonDown(sender, e);
				#endregion

				return;
			}
			#endregion

			#region Left button down
			if (e.Button == MouseButtons.Left)
				LeftButtonDown(sender, e);
			#endregion
		}

		/// <summary>
		/// Draws straight onto the window handle, not onto the paint buffer, so the next paint
		/// overwrites it. It fills a translucent corner inside a faint frame 1 px larger.
		/// </summary>
		private void PaintSelectionCorner(Rectangle corner)
		{
			Graphics g					 = Graphics.FromHwnd(viewWindow.Handle);

			Rectangle cornerFrame		 = new Rectangle(corner.X - 1, corner.Y - 1, corner.Width + 1, corner.Height + 1);
			Pen cornerFrameClr			 = new Pen(new SolidBrush(Color.FromArgb(16, 64, 64, 64)));

			g.DrawRectangle (cornerFrameClr, cornerFrame);

			SolidBrush cornerClrBrush	 = new SolidBrush(Color.FromArgb(18, 242, 220, 119));
			g.FillRectangle(cornerClrBrush, corner);

			g.Dispose();
		}

		/// <summary>
		/// Routes by image count; with no images nothing happens.
		/// </summary>
		private void RightButtonDown(object sender, MouseEventArgs e)
		{
			if (imageCount == 1)
				RightMouseDownSingleImageOnly(sender, e);
			else if (imageCount > 1)
				RightMouseDownMultipleImages(sender, e);
		}

		private void RightMouseDownSingleImageOnly(object sender, MouseEventArgs e)
		{
			if (imageLst[0].vModeFlags.bSubViewModeCanvas)
				RightMouseDownOnlyCanvasImageExists(sender, e);
			else
				RightMouseDownSingleImageNoCanvasPresent(sender, e);
		}

		/// <summary>
		/// Any canvas among the images switches to the canvas handler, which is checked before the
		/// hit-testing path.
		/// </summary>
		private void RightMouseDownMultipleImages(object sender, MouseEventArgs e)
		{
			bool canvasDetException				 = false;

			for (int counter = 0; counter < imageCount; counter++)
			{
				if (imageLst[counter].vModeFlags.bSubViewModeCanvas)
				{
					canvasDetException			 = true;
					break;
				}
			}

			if (canvasDetException)
				RightMouseDownInMultiCanvasMode(sender, e);
			else
				RightMouseDownInMultiNoCanvasMode(sender, e);
		}

		private void RightMouseDownOnlyCanvasImageExists(object sender, MouseEventArgs e)
		{

		}

		private void RightMouseDownSingleImageNoCanvasPresent(object sender, MouseEventArgs e)
		{
			DoSelectionStuff(e);
		}

		/// <summary>
		/// A press on the top image starts a selection. Otherwise the first image hit, in list
		/// order, is brought to the top, and its selection state and the bars are refreshed. Index
		/// 0 is drawn last, so lower indexes lie over higher ones.
		/// </summary>
		private void RightMouseDownInMultiNoCanvasMode(object sender, MouseEventArgs e)
		{
			bool topView		     = imageLst[topImage].view.HitTest(new Point(e.X, e.Y));

			if (topView)
			{
				DoSelectionStuff(e);
				return;
			}
			else
			{
				bool thisView;

				for (int counter = 0; counter < imageCount; counter++)
				{
					#region Hit testing, this excludes images masked bye the canvas image
					thisView		 = imageLst[counter].view.HitTest(new Point(e.X, e.Y));
					if (thisView		)
					{
						// The old top viewport's MouseDown handler must be detached before
						// reorderImageList, while topImage still refers to it. After the reorder,
						// topImage 0 is the newly hit image.
						viewWindow.MouseDown -= new MouseEventHandler(imageLst[topImage].view.OnMouseDown);
						viewWindow.MouseDown += new MouseEventHandler(imageLst[counter].view.OnMouseDown);

						reorderImageList		     (counter);

						// The window-wide selection flag follows the new top image. With no
						// selection there, the display box is cleared so no stale box is
						// hit-tested or drawn.
						if (imageLst[topImage].selectionExists)
						{
							this.gSelectionExists = true;
							if (this.selectionCtrlPanel.Visible)
								SetSelectionConfigPanelControls();
						}
						else
						{
							this.gSelectionExists = false;
							this.gSelectionDisplayRect = Rectangle.Empty;
							SetSelectionConfigPanelControls();
						}

						AdjustScrollBars();
						sPanel.PerformLayout();
						viewWindow.Invalidate();

						// Processes pending messages, so the repaint happens before TopImageChanged
						// runs.
						Application.DoEvents();

						if (TopImageChangedEventHandler != null)
						   TopImageChangedEventHandler();

						return;
					}
					#endregion
				}
			}
		}
        #endregion
    }
}
