/*
 * Handles mouse input on the image view: bringing a clicked image to the top when several are
 * shown, picking colours under the cursor, drawing a rubber-band selection, zooming to it when its
 * centre is clicked, and keeping the numeric selection panel in step with it. A selection runs
 * over three handlers in order: DoSelectionStuff/StartSelection record a tentative start point,
 * viewWindow_MouseMove promotes it to a real drag once the cursor has moved far enough and
 * rebuilds gSelectionDisplayRect in screen coordinates, and viewWindow_MouseUp converts that
 * rectangle to bitmap coordinates through MouseAtBitmapPoint and stores it on the top image. The
 * flags gSelectionStartingMaybe, gSelectionStarted and gSelectionExists, plus
 * gSelectionDisplayRect, are the state these handlers share. Point.Empty serves throughout as the
 * "no point" value.
 */
using System;
using System.Drawing;
using MyLibrary;
using System.Text;
using Bitmap = System.Drawing.Bitmap;

using System.Windows.Forms;
using System.Drawing.Printing;

namespace ImgWindow {
public partial class imgWnd : UserControl
{
    /// <summary>
    /// Right-click routing when canvas-mode images may be present: a hit on a non-canvas top image
    /// starts or kills a selection, a hit on a canvas top image does nothing, and otherwise the
    /// first image under the cursor in list order is brought to the top.
    /// </summary>
    private void RightMouseDownInMultiCanvasMode(object sender, MouseEventArgs e)
    {
    	bool bHitTest = imageLst[topImage].view.HitTest(new Point(e.X, e.Y) );
		if (bHitTest && imageLst[topImage].vModeFlags.bSubViewModeCanvas == false)
		{
			DoSelectionStuff(e);
			return ;
		}
		if (bHitTest)
			return ;
		// Images are scanned in list order and only the first one hit is acted on, whether it is a
		// canvas or not.
		for (int i = 0; i < imageCount; i++)
		{
			bHitTest = imageLst[i].view.HitTest(new Point(e.X, e.Y) );
			if (bHitTest && imageLst[i].vModeFlags.bSubViewModeCanvas == false)
			{
				// The view's MouseDown listener is moved from the old top image to the newly hit
				// one before reordering, so later clicks reach the new top view.
				viewWindow.MouseDown -= imageLst[topImage].view.OnMouseDown;
				viewWindow.MouseDown += imageLst[i].view.OnMouseDown;
				reorderImageList(i);
				// After reorderImageList, imageLst[topImage] is read as the promoted image, and
				// the control-wide selection flag is copied from it so the displayed selection
				// matches that image.
				if (imageLst[topImage].selectionExists)
				{
					gSelectionExists = true;
				    if (selectionCtrlPanel.Visible)
    					SetSelectionConfigPanelControls();
				}
				else
				{
					gSelectionExists = false;
					gSelectionDisplayRect = Rectangle.Empty;
					SetSelectionConfigPanelControls();
				}
				AdjustScrollBars();
				this.sPanel.PerformLayout();
				viewWindow.Invalidate();
				// Pumps pending messages so the invalidated view repaints before
				// TopImageChangedEventHandler listeners run.
				Application.DoEvents();
    			if (TopImageChangedEventHandler != null)
    				TopImageChangedEventHandler();
				break;
			}
			// A canvas-mode image is promoted but only loses the old listener; no new listener is
			// attached, and selection state is left untouched.
			if (bHitTest && imageLst[i].vModeFlags.bSubViewModeCanvas)
			{
				viewWindow.MouseDown -= imageLst[topImage].view.OnMouseDown;
				reorderImageList(i);
				AdjustScrollBars();
				this.sPanel.PerformLayout();
				viewWindow.Invalidate();
				return ;
			}
		}
    }

    /// <summary>
    /// Turns colour picking on or off; while it is on, mouse moves raise ColorPickEvent and left
    /// clicks may change the background colour.
    /// </summary>
    public bool SendColorMessages
    {
    	get{return gColorPicking;}
    	set{gColorPicking = value;}
    }
    
    // storage of ColorPickEvent
    private ColorInfoAtMouseEvent j;
    /// <summary>
    /// Handlers are stored in j, which viewWindow_MouseMove invokes with the pixel colour under the
    /// cursor.
    /// </summary>
    public event ColorInfoAtMouseEvent ColorPickEvent
    {
    	add {j += value; }
    	remove {j -= value;}
    }
    /// <summary>
    /// Gates ColorClicked: when false, a colour-picking click does not change the background.
    /// </summary>
    public bool PermitClickColorGB
    {
    	get{return gPermitColorClickBackgroundColorChange;}
    	set{gPermitColorClickBackgroundColorChange = value;}
    }
    /// <summary>
    /// Sets BackgroundColor to the top bitmap's pixel under the click and refreshes at once.
    /// </summary>
    private void ColorClicked(MouseEventArgs e)
    {
    	if (gPermitColorClickBackgroundColorChange)
    	{
    		Point bitmapPos = MouseAtBitmapPoint(e.Location, false, false);
    		// Point.Empty means the click did not map to a bitmap pixel, so nothing is read.
    		if (bitmapPos == Point.Empty)
    			return ;
    		// Only the upper bounds are checked here, because MouseAtBitmapPoint is called without
    		// edge overshoot.
    		if ( (bitmapPos.X < imageLst[topImage].wrap.Bitmap.Width ) &&
    	        (bitmapPos.Y < imageLst[topImage].wrap.Bitmap.Height ) )
    		{
    			currColor = imageLst[topImage].wrap.Bitmap.GetPixel(bitmapPos.X, bitmapPos.Y);
    			this.BackgroundColor = currColor;
    			viewWindow.Refresh();
    		}
    	}
    }

    /// <summary>
    /// Colour picking runs first, and the click is then still routed by image count; with zero
    /// images only the colour step can happen.
    /// </summary>
    private void LeftButtonDown(object sender, MouseEventArgs e)
    {
    	if (gColorPicking)
    	{
    			ColorClicked(e);
    	}
		if (imageCount == 1)
		{
			LeftMouseDownSingleImageOnly(sender, e);
		}
		else
		if (imageCount > 1)
		{
			LeftMouseDownMultipleImages(sender, e);
		}
    }
    
    private void LeftMouseDownSingleImageOnly(object sender, MouseEventArgs e)
    {
    	if (imageLst[0].vModeFlags.bSubViewModeCanvas)
    		LeftMouseDownOnlyCanvasImageExists(sender, e);
    	else
			LeftMouseDownSingleImageNoCanvasPresent(sender, e);
    }
    
    /// <summary>
    /// A single canvas-mode image anywhere in the list switches the click to canvas-mode handling.
    /// </summary>
    private void LeftMouseDownMultipleImages(object sender, MouseEventArgs e)
    {
    	bool bFoundCanvasModeImageSomewhere = false;
    	for (int i = 0; i < imageCount; i++)
    	{
    		if (imageLst[i].vModeFlags.bSubViewModeCanvas)
    		{
    			bFoundCanvasModeImageSomewhere = true;
    			break;
    		}
    	}
    	if ( bFoundCanvasModeImageSomewhere )
    		LeftMouseDownInMultiCanvasMode(sender, e);
    	else
    		LeftMouseDownInMultiNoCanvasMode(sender, e);
    }
    
    /// <summary>
    /// Left clicks when the only image is in canvas mode are ignored.
    /// </summary>
    private void LeftMouseDownOnlyCanvasImageExists(object sender, MouseEventArgs e)
    {
    	return ;
    }
    
    /// <summary>
    /// With one image, a left click only matters when it hits the image, lies inside the displayed
    /// selection and falls in its bullseye; then the view zooms to the selection and the stored
    /// bitmap selection is cleared.
    /// </summary>
    private void LeftMouseDownSingleImageNoCanvasPresent(object sender, MouseEventArgs e)
    {
    	bool bHitTest = imageLst[0].view.HitTest(new Point(e.X, e.Y) );
		if (bHitTest)
		{
    	// The three tests must all pass; BullsEyeClicked narrows the hit further to the central
    	// area of at most 64 by 64 pixels.
    	if (gSelectionExists && gSelectionDisplayRect.Contains(e.X,e.Y) && imageLst[0].view.HitTest(new Point(e.X,e.Y)) )
		{
			if (imageLst[0].selectionExists && BullsEyeClicked(e) )
			{
    		ZoomToSelection();
			imageLst[0].selectionExists = false;
			imageLst[0].bitmapSelectionRectangle = Rectangle.Empty;
			SetSelectionConfigPanelControls();
			}
		}
		}
    }
    
    /// <summary>
    /// When several non-canvas images are shown, a click on the top image only handles the bullseye
    /// zoom, while a click elsewhere promotes the first image hit and starts dragging it.
    /// </summary>
    private void LeftMouseDownInMultiNoCanvasMode(object sender, MouseEventArgs e)
    {
    	bool bHitTest = imageLst[topImage].view.HitTest(new Point(e.X, e.Y) );
		if ( bHitTest )
			{
	    	// The bullseye test and the cleared selection use the image at index 0, not the one at
	    	// topImage.
	    	if (gSelectionExists && gSelectionDisplayRect.Contains(e.X,e.Y) && imageLst[0].view.HitTest(new Point(e.X,e.Y)) )
			{
				if (imageLst[0].selectionExists && BullsEyeClicked(e) )
				{
    			ZoomToSelection();
				imageLst[0].selectionExists = false;
				imageLst[0].bitmapSelectionRectangle = Rectangle.Empty;
				SetSelectionConfigPanelControls();
				}
			}
			return;
			}
		// Reached only when the top image was missed; the first image hit in list order wins.
		for (int i = 0; i < imageCount; i++)
		{
			bHitTest = imageLst[i].view.HitTest(new Point(e.X, e.Y) );
			if (bHitTest)
			{
				viewWindow.MouseDown -= imageLst[topImage].view.OnMouseDown;
				viewWindow.MouseDown += imageLst[i].view.OnMouseDown;
				reorderImageList(i);
				if (imageLst[topImage].selectionExists)
				{
					gSelectionExists = true;
				    if (selectionCtrlPanel.Visible)
    					SetSelectionConfigPanelControls();
				}
				else
				{
					gSelectionExists = false;
					gSelectionDisplayRect = Rectangle.Empty;
					SetSelectionConfigPanelControls();
				}
				AdjustScrollBars();
				this.sPanel.PerformLayout();
    			// Dragging starts at the click position, so the promoted image can be moved in the
    			// same gesture.
    			imageLst[topImage].view.StartDragging(e.Location);
				viewWindow.Invalidate();
				Application.DoEvents();
    			if (TopImageChangedEventHandler != null)
    				TopImageChangedEventHandler();
				break;
			}
		}
    }

    /// <summary>
    /// Canvas-mode left-click: a click on the top image may trigger the bullseye zoom; non-canvas
    /// images under the cursor are preferred for promotion, and a canvas image is promoted only
    /// when no non-canvas image is hit.
    /// </summary>
    private void LeftMouseDownInMultiCanvasMode(object sender, MouseEventArgs e)
    {
    	bool bHitTest = imageLst[topImage].view.HitTest(new Point(e.X, e.Y) );
		if ( bHitTest )
			{
	    	if (gSelectionExists && gSelectionDisplayRect.Contains(e.X,e.Y) && imageLst[0].view.HitTest(new Point(e.X,e.Y)) )
			{
				if (imageLst[0].selectionExists && BullsEyeClicked(e) )
				{
    			ZoomToSelection();
				imageLst[0].selectionExists = false;
				imageLst[0].bitmapSelectionRectangle = Rectangle.Empty;
				SetSelectionConfigPanelControls();
				}
			}
			}
			// Stops after the bullseye handling only for a non-canvas top image; a hit on a canvas
			// top image falls through so a non-canvas image beneath it can be chosen.
			if (bHitTest && imageLst[topImage].vModeFlags.bSubViewModeCanvas == false)
				return ;
		bool bFoundMatchingHit = false;
		for (int i = 0; i < imageCount; i++)
		{
			bHitTest = imageLst[i].view.HitTest(new Point(e.X, e.Y) );
			if (bHitTest && imageLst[i].vModeFlags.bSubViewModeCanvas == false)
			{
				bFoundMatchingHit = true;
				viewWindow.MouseDown -= imageLst[topImage].view.OnMouseDown;
				viewWindow.MouseDown += imageLst[i].view.OnMouseDown;
				reorderImageList(i);
				if (imageLst[topImage].selectionExists)
				{
					gSelectionExists = true;
				    if (selectionCtrlPanel.Visible)
    					SetSelectionConfigPanelControls();
				}
				else
				{
					gSelectionExists = false;
					gSelectionDisplayRect = Rectangle.Empty;
					SetSelectionConfigPanelControls();
				}
				AdjustScrollBars();
				this.sPanel.PerformLayout();
    			imageLst[topImage].view.StartDragging(e.Location);
				viewWindow.Invalidate();
				Application.DoEvents();
    			if (TopImageChangedEventHandler != null)
    				TopImageChangedEventHandler();
				break;
			}
		}
		// Fallback when no non-canvas image was hit: any image under the cursor, canvas or not, is
		// promoted and dragged.
		if (bFoundMatchingHit == false)
		{
			for (int i = 0; i < imageCount; i++)
			{
				if (imageLst[i].view.HitTest(e.Location))
				{
    				// Here the listener removed belongs to the image at index 0, and none is added
    				// for the promoted image.
    				viewWindow.MouseDown -= imageLst[0].view.OnMouseDown;
					reorderImageList(i);
					AdjustScrollBars();
					this.sPanel.PerformLayout();
    				imageLst[topImage].view.StartDragging(e.Location);
					viewWindow.Invalidate();
    			    return ;
    			}
			}
		}
    }

    /// <summary>
    /// On every move: reports the colour under the cursor while picking, paints a corner marker
    /// when hovering near a selection corner, and advances the selection drag state machine.
    /// </summary>
    private void viewWindow_MouseMove( object sender, MouseEventArgs e )
    {
    	int diffX = 0;
    	int diffY = 0;
		if (gColorPicking)
		{
    		Point bitmapPos = MouseAtBitmapPoint(e.Location, false, false);
     		// Point.Empty is excluded, so the pixel at bitmap origin (0,0) is never reported.
     		if ( (bitmapPos.X < imageLst[topImage].wrap.Bitmap.Width ) &&
    	        (bitmapPos.Y < imageLst[topImage].wrap.Bitmap.Height ) &&
    	        (bitmapPos != Point.Empty))
			{
    			currColor = imageLst[topImage].wrap.Bitmap.GetPixel(bitmapPos.X, bitmapPos.Y);
	    		if (j != null)
    				j(this, currColor);
				
			}
		}
		// Each selection corner has a 15 by 15 pixel hot zone just inside it; hovering there
		// paints a 10 by 10 marker inset by 2 pixels and ends the handler, so no selection drag
		// step runs that move.
		if (imageLst[0].selectionExists)
		{
			// The strict comparisons leave the rectangle's own edge lines out, so for a display
			// rectangle at (100,100) the top-left zone covers x and y from 101 to 114.
			if ( e.X < (gSelectionDisplayRect.X+15) &&
				 e.X > gSelectionDisplayRect.X &&
				 e.Y < ( gSelectionDisplayRect.Y + 15 ) &&
				 e.Y > gSelectionDisplayRect.Y
			   )
			{
			   // Right and bottom markers use an inset of 11 so their 10-pixel box ends one pixel
			   // inside the edge.
			   this.PaintSelectionCorner( new Rectangle( new Point(gSelectionDisplayRect.Location.X + 2, gSelectionDisplayRect.Y + 2), new Size(10,10)));
			   return ;
			}
			if ( e.X > (gSelectionDisplayRect.X+gSelectionDisplayRect.Width -15) &&
				 e.X < gSelectionDisplayRect.X + gSelectionDisplayRect.Width &&
				 e.Y > ( gSelectionDisplayRect.Y + gSelectionDisplayRect.Height - 15 ) &&
				 e.Y < gSelectionDisplayRect.Y + gSelectionDisplayRect.Height
			   )
			{
			   this.PaintSelectionCorner( new Rectangle( new Point(gSelectionDisplayRect.X + gSelectionDisplayRect.Width - 11, gSelectionDisplayRect.Y + gSelectionDisplayRect.Height - 11), new Size(10,10)));
			   return ;
			}
			if ( e.X > (gSelectionDisplayRect.X+gSelectionDisplayRect.Width -15) &&
				 e.X < gSelectionDisplayRect.X + gSelectionDisplayRect.Width &&
				 e.Y < ( gSelectionDisplayRect.Y + 15 ) &&
				 e.Y > gSelectionDisplayRect.Y
			   )
			{
			   this.PaintSelectionCorner( new Rectangle( new Point(gSelectionDisplayRect.X + gSelectionDisplayRect.Width - 11, gSelectionDisplayRect.Y + 2), new Size(10,10)));
			   return ;
			}
			if ( e.X < (gSelectionDisplayRect.X+15) &&
				 e.X > gSelectionDisplayRect.X &&
				 e.Y > ( gSelectionDisplayRect.Y + gSelectionDisplayRect.Height - 15 ) &&
				 e.Y < gSelectionDisplayRect.Y + gSelectionDisplayRect.Height
			   )
			{
			   this.PaintSelectionCorner( new Rectangle( new Point(gSelectionDisplayRect.X + 2, gSelectionDisplayRect.Y + gSelectionDisplayRect.Height - 11), new Size(10,10)));
			   return ;
			}
		}
		// Tentative stage: a drag is confirmed only once the cursor has moved more than 6 pixels
		// on both axes from the recorded start.
		if (gSelectionStartingMaybe)
		{
			if (gStartPointMaybe == Point.Empty)
				gStartPointMaybe = e.Location;
			diffX = Math.Abs( e.X - gStartPointMaybe.X );
			diffY = Math.Abs( e.Y - gStartPointMaybe.Y );
			// Confirming a drag discards the top image's stored selection and removes the context
			// menu, so the new rectangle replaces the old one.
			if (diffX > 6 && diffY > 6) //allow for users with shaky hands to draw in selections.
			{
				this.gSelectionStartingMaybe = false;
				this.gSelectionStarted = true;
				gSelectionStartPoint = gStartPointMaybe;
				if (imageLst[topImage].selectionExists)
				{
					imageLst[topImage].selectionExists = false;
					SetSelectionConfigPanelControls();
					imageLst[topImage].bitmapSelectionRectangle = Rectangle.Empty;
				}
				viewWindow.ContextMenuStrip = null;
				gSelectionExists = false;
			}
		}
		// Active stage: if movement drops back under 6 pixels on either axis, the drag reverts to
		// the tentative stage, with the start point cleared so the next move records a fresh one.
		if (gSelectionStarted)
		{
			if (gSelectionStartPoint != Point.Empty)
			{
				diffX = Math.Abs( e.X - gSelectionStartPoint.X );
				diffY = Math.Abs( e.Y - gSelectionStartPoint.Y );
			}
			// diffX and diffY carry over from the tentative block on the move that confirmed the
			// drag, so that move never reverts.
			if (diffX < 6 || diffY < 6)
			{
				gSelectionStartPoint = Point.Empty;
				this.gSelectionStarted = false;
				gSelectionStartingMaybe = true;
				return ;
			}
			// The rectangle is normalised so its size stays positive whichever way the cursor
			// moved; for example, start (200,150) and cursor (120,90) give the rectangle
			// (120,90,80,60). When X equals the start X, neither branch runs and the rectangle
			// keeps its last value.
			if (gSelectionStartPoint.X < e.Location.X )
    		{
    			if (gSelectionStartPoint.Y < e.Location.Y )
    			{
    				//starting point is UL corner
    				gSelectionDisplayRect = new Rectangle( gSelectionStartPoint, new Size(e.Location.X - gSelectionStartPoint.X ,
    																 e.Location.Y - gSelectionStartPoint.Y) );
    			}
    			else
    			{
    				//starting point is LL corner
    				gSelectionDisplayRect = new Rectangle( gSelectionStartPoint.X, e.Location.Y, (e.Location.X - gSelectionStartPoint.X), (gSelectionStartPoint.Y - e.Location.Y) );
    			}
    		}
    		else
    		if (gSelectionStartPoint.X > e.Location.X )
    		{
    			if (gSelectionStartPoint.Y < e.Location.Y )
    			{
    				//starting point is UR corner
    				gSelectionDisplayRect = new Rectangle( e.Location.X, gSelectionStartPoint.Y, gSelectionStartPoint.X - e.Location.X,
    			        													 e.Location.Y - gSelectionStartPoint.Y );
    			}
    			else
    			{
    				//starting point is LR corner
    				gSelectionDisplayRect = new Rectangle( e.Location.X, e.Location.Y ,
    														gSelectionStartPoint.X - e.Location.X, gSelectionStartPoint.Y - e.Location.Y );
    			}
    		}
			// Repaints at once so the rubber band follows the cursor while the drag continues.
			viewWindow.Invalidate();
			Application.DoEvents();
		}
    }

    /// <summary>
    /// Finishes a rubber-band selection: the tentative state is always reset, and a confirmed drag
    /// becomes a bitmap-space selection on the top image.
    /// </summary>
    private void viewWindow_MouseUp( object sender, MouseEventArgs e )
    {
    	// Left-button releases are ignored, so selections end only on releases of other buttons.
    	if (e.Button == MouseButtons.Left)
    		return;
    	this.gSelectionStartingMaybe = false;
    	this.gStartPointMaybe = Point.Empty;
    	this.gSelectionStartPoint = Point.Empty;
    	// Only a confirmed drag produces a selection; a release during the tentative stage only
    	// clears its start points.
    	if ( this.gSelectionStarted == true)
    	{
    	    this.gSelectionStarted = false;
    	    // Rectangles under 6 pixels on either side are discarded and erased from the view.
    	    if (gSelectionDisplayRect.Width < 6 || gSelectionDisplayRect.Height < 6)
    	    {
    	    	gSelectionDisplayRect = Rectangle.Empty;
				viewWindow.Invalidate();
    	    	return;
    	    }
            this.gSelectionExists = true;
    		Point oldPoint = new Point(gSelectionDisplayRect.X, gSelectionDisplayRect.Y);
    		// Both corners are mapped with edge overshoot allowed, so a drag past the image border
    		// still yields coordinates.
    		Point newPoint = MouseAtBitmapPoint(oldPoint, true, false);

			Point oldPoint2 = new Point(gSelectionDisplayRect.Right, gSelectionDisplayRect.Bottom);
    		Point newPoint2 = MouseAtBitmapPoint(oldPoint2, true, false);
    		// The bitmap rectangle is built from the two mapped corners, so zoom is accounted for;
    		// at zoom 2, screen corners (40,20) and (240,120) give (20,10,100,50), assuming no
    		// scroll offset.
    		gBitmapSelectionRectangle = new Rectangle(newPoint.X, newPoint.Y, newPoint2.X - newPoint.X, newPoint2.Y - newPoint.Y);
    		// Right and bottom are trimmed to the bitmap size; with a width of 500, X 480 and
    		// width 40, the width drops to 20.
    		if (gBitmapSelectionRectangle.Right > imageLst[topImage].wrap.Bitmap.Width)
    		{
    			while (gBitmapSelectionRectangle.Right > imageLst[topImage].wrap.Bitmap.Width)
    			{
    				gBitmapSelectionRectangle.Width--;
    			}
    		}
     		if (gBitmapSelectionRectangle.Bottom > imageLst[topImage].wrap.Bitmap.Height)
    		{
    			while (gBitmapSelectionRectangle.Bottom > imageLst[topImage].wrap.Bitmap.Height)
    			{
    				gBitmapSelectionRectangle.Height--;
    			}
    		}
    		// Negative origins are clamped to zero, and the width and height shrink by the same amount.
    		if (gBitmapSelectionRectangle.X < 0)
    		{
    			gBitmapSelectionRectangle.Width += gBitmapSelectionRectangle.X;
    			gBitmapSelectionRectangle.X = 0;
    		}
    		if (gBitmapSelectionRectangle.Y < 0)
    		{
    			gBitmapSelectionRectangle.Height += gBitmapSelectionRectangle.Y;
    			gBitmapSelectionRectangle.Y = 0;
    		}
    		// The clamped rectangle is stored on the top image, which is what the config panel and
    		// SelectionXChanged/SelectionYChanged read back.
    		imageLst[topImage].bitmapSelectionRectangle = gBitmapSelectionRectangle;
    		imageLst[topImage].selectionExists = true;
    		if (selectionCtrlPanel.Visible)
    			SetSelectionConfigPanelControls();

			viewWindow.Invalidate();
    	}
    }

    /// <summary>
    /// Draws the coordinate overlay only while gPerformDebugDisplay is set; the mapped point itself
    /// is discarded.
    /// </summary>
    private void ShowDebugPane(MouseEventArgs e )
    {
    	if (!gPerformDebugDisplay)
    		return ;
    	MouseAtBitmapPoint(e.Location, true, true);
    }

    /// <summary>
    /// Entry for starting a selection: when a selection exists and its bullseye is clicked on the
    /// top image, the selection is removed instead.
    /// </summary>
    private void DoSelectionStuff(MouseEventArgs ePoint)
    {
    	bool bHitTest = imageLst[topImage].view.HitTest(new Point(ePoint.X, ePoint.Y) );
		if ( bHitTest )
		{
    		// Killing the selection also removes the context menu and ends the handler, so no new
    		// selection starts from this click.
    		if (this.gSelectionExists && this.BullsEyeClicked(ePoint))
			{
				viewWindow.ContextMenuStrip = null;
				this.KillSelectionCmd();
				return;
			}
        	ShowDebugPane(ePoint);
        	StartSelection(ePoint);
    	}
    	else
    		StartSelection(ePoint);
    }

    /// <summary>
    /// Only records the tentative start point; viewWindow_MouseMove decides whether this becomes a
    /// drag.
    /// </summary>
    private void StartSelection(MouseEventArgs e)
    {
    	this.gSelectionStartingMaybe = true;
    	this.gStartPointMaybe = e.Location;
    }

    /// <summary>
    /// True when the click lies in a box centred on the displayed selection, as large as the
    /// selection but capped at 64 pixels per side.
    /// </summary>
    private bool BullsEyeClicked(MouseEventArgs e)
    {
    	if (gSelectionDisplayRect != Rectangle.Empty)
    	{
    		int centerX, centerY;
    		centerX = gSelectionDisplayRect.Width >> 1;
    		centerY = gSelectionDisplayRect.Height >> 1;
    		centerX += gSelectionDisplayRect.X;
    		centerY += gSelectionDisplayRect.Y;
    		int newWidth = 0, newHeight = 0;
    		// For a selection at (100,100) sized 200 by 40, the centre is (200,120) and the box is
    		// (168,100,64,40).
    		if (gSelectionDisplayRect.Width <= 64)
    			newWidth = gSelectionDisplayRect.Width;
    		else
    			newWidth = 64;
    		if (gSelectionDisplayRect.Height <= 64)
    			newHeight = gSelectionDisplayRect.Height;
    		else
    			newHeight = 64;
    		// Rectangle.Contains includes the left and top edges but excludes the right and bottom
    		// ones.
    		Rectangle bullRect = new Rectangle(centerX - (newWidth>>1), centerY - (newHeight>>1), newWidth, newHeight);
    		if (bullRect.Contains(e.Location) )
    			return true;
    		else
    			return false;
    	}
    	else
    		return false;
    }

    private void growToolStripMenuItem_Click(object sender, System.EventArgs e)
    {
   	 	ShowSelectionConfigPanel();
    }

    /// <summary>
    /// Stretches the selection panel across the view's width and raises it above the view, then
    /// loads its up-down controls from the current selection.
    /// </summary>
    public void ShowSelectionConfigPanel()
    {
       viewWindow.SuspendLayout();
       selectionCtrlPanel.Width = viewWindow.Width;
       selectionCtrlPanel.Visible = true;
       selectionCtrlPanel.BringToFront();
       viewWindow.ResumeLayout();
       viewWindow.Invalidate();
       SetSelectionConfigPanelControls();
    }

    /// <summary>
    /// Loads the four up-down controls from the selection of the image at index 0, or zeroes them
    /// when there is none.
    /// </summary>
    public void SetSelectionConfigPanelControls()
    {
    	// While this flag is set, the ValueChanged handlers below return at once, so loading the
    	// controls does not write back into the selection.
    	gSelectionPanelFuckingUpDownControlsDontRespondToEventsPlease = true;
    	try
    	{
    		// With no selection, every range collapses to 0; X has its Value zeroed before its
    		// range shrinks so the Value stays within bounds.
    		if (!imageLst[0].selectionExists)
    		{
        		rectangleXUD.Value = 0;
        		rectangleXUD.Minimum = 0;
        		rectangleXUD.Maximum = 0;
        		rectangleWidthUD.Minimum = 0;
        		rectangleWidthUD.Maximum = 0;
        		rectangleWidthUD.Value = 0;
        		rectangleYUD.Minimum = 0;
        		rectangleYUD.Maximum = 0;
        		rectangleYUD.Value = 0;
        		rectangleHeightUD.Minimum = 0;
        		rectangleHeightUD.Maximum = 0;
        		rectangleHeightUD.Value = 0;
    		}
    		else
    		{
        		// Each Maximum is set before its Value, because a Value outside the range throws.
        		// Width and height may not go below 2, and their maximums leave room from the
        		// current origin to the bitmap edge.
        		rectangleXUD.Minimum = 0;
        		rectangleXUD.Maximum = imageLst[0].wrap.Bitmap.Width - 2;
        		rectangleXUD.Value = imageLst[0].bitmapSelectionRectangle.X;
        		rectangleWidthUD.Minimum = 2;
        		rectangleWidthUD.Maximum = imageLst[0].wrap.Bitmap.Width - imageLst[0].bitmapSelectionRectangle.X;
        		rectangleWidthUD.Value = imageLst[0].bitmapSelectionRectangle.Width;
        		rectangleYUD.Minimum = 0;
        		rectangleYUD.Maximum = imageLst[0].wrap.Bitmap.Height - 2;
        		rectangleYUD.Value = imageLst[0].bitmapSelectionRectangle.Y;
        		rectangleHeightUD.Minimum = 2;
        		rectangleHeightUD.Maximum = imageLst[0].wrap.Bitmap.Height - imageLst[0].bitmapSelectionRectangle.Y;
        		rectangleHeightUD.Value = imageLst[0].bitmapSelectionRectangle.Height;
    		}
    	}
    	catch
    	{
    		// If loading failed, for example when a stored value fell outside its new range, all
    		// controls are reset to 0, and any further failure is ignored.
    		try
    		{
        		rectangleXUD.Value = 0;
        		rectangleXUD.Minimum = 0;
        		rectangleXUD.Maximum = 0;
        		rectangleWidthUD.Minimum = 0;
        		rectangleWidthUD.Maximum = 0;
        		rectangleWidthUD.Value = 0;
        		rectangleYUD.Minimum = 0;
        		rectangleYUD.Maximum = 0;
        		rectangleYUD.Value = 0;
        		rectangleHeightUD.Minimum = 0;
        		rectangleHeightUD.Maximum = 0;
        		rectangleHeightUD.Value = 0;
    		}
    		catch
    		{
    		}
    	}
    	// Events are handled again only after every control has been set.
    	gSelectionPanelFuckingUpDownControlsDontRespondToEventsPlease = false;
    }

	/// <summary>
	/// Writes the new height straight into the stored selection on image 0 and repaints.
	/// </summary>
	private void SelectionHeightChanged(object sender, EventArgs e)
	{
		if (gSelectionPanelFuckingUpDownControlsDontRespondToEventsPlease)
			return ;
		if (imageLst[0].selectionExists)
		{
			imageLst[0].bitmapSelectionRectangle.Height = (int) rectangleHeightUD.Value;
			viewWindow.Invalidate();
		}
	}

	private void selectionWidthChanged(object sender, EventArgs e)
	{
		if (gSelectionPanelFuckingUpDownControlsDontRespondToEventsPlease)
			return ;
		if (imageLst[0].selectionExists)
		{
			imageLst[0].bitmapSelectionRectangle.Width = (int)rectangleWidthUD.Value;
			viewWindow.Invalidate();
		}
	}

	/// <summary>
	/// Moving the top edge keeps the bottom edge fixed: Y going from 10 to 15 shrinks a height of
	/// 100 to 95, never below the height control's minimum.
	/// </summary>
	private void SelectionYChanged(object sender, EventArgs e)
	{
		if (gSelectionPanelFuckingUpDownControlsDontRespondToEventsPlease)
			return ;
		if (imageLst[0].selectionExists)
		{
			// The delta is taken before Y is overwritten; the variable holds the Y change despite
			// its name.
			int diffX = (int) rectangleYUD.Value - imageLst[0].bitmapSelectionRectangle.Y;
			imageLst[0].bitmapSelectionRectangle.Y = (int) rectangleYUD.Value;
			imageLst[0].bitmapSelectionRectangle.Height-=diffX;
			if (imageLst[0].bitmapSelectionRectangle.Height < (int) rectangleHeightUD.Minimum)
				imageLst[0].bitmapSelectionRectangle.Height = (int) rectangleHeightUD.Minimum;
			// The height range is updated before its Value; setting that Value raises
			// SelectionHeightChanged, which stores the same height again.
			rectangleHeightUD.Maximum = imageLst[0].wrap.Bitmap.Height - imageLst[0].bitmapSelectionRectangle.Y;
			rectangleHeightUD.Value = imageLst[0].bitmapSelectionRectangle.Height;
			viewWindow.Invalidate();
		}
	}

	/// <summary>
	/// Same as SelectionYChanged along X: the right edge stays fixed and the width absorbs the
	/// shift, with the width control's range refreshed afterwards.
	/// </summary>
	private void SelectionXChanged(object sender, EventArgs e)
	{
		if (gSelectionPanelFuckingUpDownControlsDontRespondToEventsPlease)
			return ;
		if (imageLst[0].selectionExists)
		{
    		// For example, X going from 30 to 20 grows a width of 50 to 60.
    		int diffX = (int) rectangleXUD.Value - imageLst[0].bitmapSelectionRectangle.X;
    		imageLst[0].bitmapSelectionRectangle.X = (int) rectangleXUD.Value;
    		imageLst[0].bitmapSelectionRectangle.Width-=diffX;
    		if (imageLst[0].bitmapSelectionRectangle.Width < (int) rectangleWidthUD.Minimum)
    			imageLst[0].bitmapSelectionRectangle.Width = (int) rectangleWidthUD.Minimum;
    		rectangleWidthUD.Maximum = imageLst[0].wrap.Bitmap.Width - imageLst[0].bitmapSelectionRectangle.X;
    		rectangleWidthUD.Value = imageLst[0].bitmapSelectionRectangle.Width;
			viewWindow.Invalidate();
		}
	}

	/// <summary>
	/// Hides the selection panel; the selection itself is unchanged.
	/// </summary>
	private void selectionConfigPanelDoneBtn_Click(object sender, System.EventArgs e)
	{
	   this.SuspendLayout();
	   viewWindow.SuspendLayout();
	   selectionCtrlPanel.Visible = false;
	   viewWindow.ResumeLayout();
	   this.ResumeLayout();
	   viewWindow.Invalidate();
	}


	/// <summary>
	/// Maps a control-space point to a pixel of the top bitmap by dividing the zoom out of
	/// MousePointApparent's result and truncating; Point.Empty means no mapping, and drawIndicator
	/// also draws a marker at the point.
	/// </summary>
	public Point MouseAtBitmapPoint(Point currMousePos, bool readOverShootAtEdge, bool drawIndicator)
	{
		if (this.imageCount == 0)
			return Point.Empty;
			
		Viewport2D vp = imageLst[topImage].view;

		//grab our bitmap related info, irrespective of zoom:
		Point viewPointMouseLoc = MousePointApparent(currMousePos, readOverShootAtEdge, false);
		Point bitmapPointMouseLoc = Point.Empty;
		// A Point.Empty from MousePointApparent is passed through as Point.Empty instead of being
		// divided.
		if ( viewPointMouseLoc != Point.Empty)
		{
		   // The cast truncates toward zero, so at zoom 2.0 a view point of (101,51) maps to
		   // (50,25).
		   double newX = ((double)viewPointMouseLoc.X / (double)vp.Zoom);
		   double newY = ((double)viewPointMouseLoc.Y / (double)vp.Zoom);
		   bitmapPointMouseLoc = new Point((int)newX,(int)newY);
		}
		if (drawIndicator && bitmapPointMouseLoc != Point.Empty)
		{
		   // The debug flag is forced on while the overlay is drawn and restored to its earlier
		   // value afterwards.
		   bool oldDebugState = gPerformDebugDisplay;
		   if (gPerformDebugDisplay == false)
		   	gPerformDebugDisplay = true;

		   // The overlay panel is created once and sized to the control at that time; later
		   // resizes do not change it.
		   if (gDebugViewPortPane == null)
		   {
			   gDebugViewPortPane = new ClearPanelClass();
			   this.Controls.Add(gDebugViewPortPane);
			   gDebugViewPortPane.Location = new Point(0,0);
			   gDebugViewPortPane.Size = this.Size;
		   }
		   gDebugViewPortPane.Visible = false;

		   //show where we are looking:
		   Graphics gfx = Graphics.FromHwnd(gDebugViewPortPane.Handle);
		   gfx.Clear(Color.Transparent);
		   gDebugViewPortPane.BringToFront();
		   gDebugViewPortPane.Focus();
		   gDebugViewPortPane.Show(); //will allow us to see the debug info

		   // A 30-pixel red circle is centred on the cursor, with the bitmap coordinates written
		   // 35 pixels below it.
		   gfx.DrawEllipse(Pens.Red, currMousePos.X - 15, currMousePos.Y - 15,30, 30);
		   StringBuilder sb = new StringBuilder("X: " + bitmapPointMouseLoc.X.ToString() + " Y: " + bitmapPointMouseLoc.Y.ToString());
		   gfx.DrawString(sb.ToString(), SystemFonts.DefaultFont,Brushes.YellowGreen, new PointF(currMousePos.X, currMousePos.Y + 35));
		   gPerformDebugDisplay = oldDebugState;
        }

		return bitmapPointMouseLoc;
	}
}
}
