/*
 * Maps mouse positions on the view window to coordinates on the top image, runs the context-menu
 * commands (copy, close, zoom, send back, align), keeps viewports centred after the window
 * resizes, and flattens images into new composite bitmaps. All of this works on the shared
 * imageLst, imageCount and topImage state, where each item's Viewport2D holds its zoom, location
 * and scaled size (obsItem.Size). Each zoom method assigns view.Zoom first, because it reads
 * obsItem.Size or sets the location afterwards. It then mirrors the value into the zoom field and
 * finishes with FitAsCanvas when needed, AdjustScrollBars, sPanel.PerformLayout and Invalidate.
 * Resizing is debounced through a timer that detaches the Paint handler until the delayed layout
 * runs. The composite methods render into new 24bpp bitmaps and pass them to AddImage.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;

using MyLibrary;

namespace ImgWindow {
	public partial class imgWnd :System.Windows.Forms.UserControl {

		/// <summary>
		/// Converts a client point into a coordinate on the top image's scaled surface. r is where
		/// the viewport's visible part of the image lies on screen. Inside r, the result is the
		/// offset from r's top-left plus one, plus vpLocation when it is positive. Example: r at
		/// (10,20), mouse at (15,30), vpLocation (100,-5) gives X = 15+1-10+100 = 106 and Y =
		/// 30+1-20 = 11.
		/// </summary>
		public Point MousePointApparent(Point currMousePos,bool snapBackOverBite,bool drawIndicator) {
			if(imageCount==0) {
				return Point.Empty;
			}
			Viewport2D vw=imageLst[topImage].view;
			//dimension apparent view size
			int bmpHt,bmpWd;
			bmpHt=imageLst[topImage].view.obsItem.Size.Height;
			bmpWd=imageLst[topImage].view.obsItem.Size.Width;

			Rectangle r=new Rectangle(vw.viewIntersectsOrigin,vw.Intersect);
			int apparentX,apparentY;
			apparentX=apparentY=-1;
			// With snapBackOverBite, a point outside r is clamped instead of rejected. Far edges
			// map to one past the image size, near edges map to 0, and the other coordinate keeps
			// its offset from r without the +1 used inside r.
			if(r.Contains(currMousePos) || snapBackOverBite) {
				if(r.Contains(currMousePos)) {
					apparentX=currMousePos.X+1-r.Left;
					if(vw.vpLocation.X>0) {
						apparentX+=vw.vpLocation.X;
					}
					apparentY=currMousePos.Y+1-r.Top;
					if(vw.vpLocation.Y>0) {
						apparentY+=vw.vpLocation.Y;
					}
				} else {
					if(snapBackOverBite) {
						//overbite mouse location
						if(currMousePos.X>r.Right || currMousePos.Y>r.Bottom) {
							if(currMousePos.X>r.Right) {	//horizontal
								apparentX=bmpWd+1;
								// When the point is past both the right and bottom edges, Y is
								// left at -1 here and set to bmpHt+1 by the vertical block below.
								if(currMousePos.Y>r.Bottom) {
								} else {
									apparentY=currMousePos.Y-r.Top;
									if(vw.vpLocation.Y>0) {
										apparentY+=vw.vpLocation.Y;
									}
								}
							}
							if(currMousePos.Y>r.Bottom) {	//vertical
								apparentY=bmpHt+1;
								if(currMousePos.X>r.Right) {
								} else {
									apparentX=currMousePos.X-r.Left;
									if(vw.vpLocation.X>0) {
										apparentX+=vw.vpLocation.X;
									}
								}
							}
						} else if(currMousePos.X<r.Left || currMousePos.Y<r.Top) {
							//underbite mouse location
							if(currMousePos.X<r.Left) {	//horizontal
								// Past the left edge, X snaps to 0. When the point is also above
								// the top, Y is set to 0 by the vertical block below.
								apparentX=0;
								if(currMousePos.Y<r.Top) {
								} else {
									apparentY=currMousePos.Y-r.Top;
									if(vw.vpLocation.Y>0) {
										apparentY+=vw.vpLocation.Y;
									}
								}
							}
							if(currMousePos.Y<r.Top) {	//vertical
								apparentY=0;
								if(currMousePos.X<r.Left) {
								} else {
									apparentX=currMousePos.X-r.Left;
									if(vw.vpLocation.X>0) {
										apparentX+=vw.vpLocation.X;
									}
								}
							}
						}
					}
				}
			}
			
			Point apparentPt=Point.Empty;
			// A coordinate still at -1 means no mapping was found, so the method returns
			// Point.Empty. Point.Empty is the same as (0,0).
			if(apparentX>=0 && apparentY>=0) {
				apparentPt=new Point(apparentX,apparentY);
			}

			// The indicator is drawn on a transparent overlay panel created on first use and sized
			// to the control at that moment. gPerformDebugDisplay is forced on while drawing and
			// restored afterwards.
			if(drawIndicator && apparentPt!=Point.Empty) {
				bool saveDebugFlag=gPerformDebugDisplay;
				if(!gPerformDebugDisplay) {
					gPerformDebugDisplay=true;
				}
				if(gDebugViewPortPane==null) {
					gDebugViewPortPane=new ClearPanelClass();
					this.Controls.Add(gDebugViewPortPane);
					gDebugViewPortPane.Location=new Point(0,0);
					gDebugViewPortPane.Size=this.Size;
				}
				// The panel is hidden, cleared and then shown in front, so the red circle and
				// label are drawn on top of the image.
				gDebugViewPortPane.Visible=false;
				Graphics g=Graphics.FromHwnd(gDebugViewPortPane.Handle);
				g.Clear(Color.Transparent);
				gDebugViewPortPane.BringToFront();
				gDebugViewPortPane.Focus();
				gDebugViewPortPane.Show();
				// The 30-pixel circle is centred on the mouse, and the coordinate label sits 35
				// pixels below it.
				g.DrawEllipse(Pens.Red,currMousePos.X-15,currMousePos.Y-15,30,30);
                StringBuilder sb=new StringBuilder("apparentX: " + apparentPt.X.ToString() +
                    " apparentY: " + apparentPt.Y.ToString());
				g.DrawString(sb.ToString(),SystemFonts.DefaultFont,
					Brushes.YellowGreen,new PointF(currMousePos.X,currMousePos.Y+35));
				gPerformDebugDisplay=saveDebugFlag;
			}
        
            return apparentPt;
		}


		#region local methods
		
		/// <summary>
		/// Copies the whole top image unless the first list item has a selection, in which case
		/// only the selection is copied.
		/// </summary>
		private void CTextMenuCopyToClipboard(object sender,System.EventArgs e) {
			if(imageCount==0) {
				return;
			}
			if(!imageLst[0].selectionExists) {
				CopyImageToClipboard();
				return;
			}
			CopySelectionToClipboard();
		}

		public void CopyImageToClipboard() {
			if(imageCount==0 || imageLst==null) {
				return;
			}
			// Processes pending window messages before the copy starts.
			System.Windows.Forms.Application.DoEvents();
			AddAdd(this.Bitmap);		//<--v3.0
			try {
				Bitmap tempBmp;
				//should not copy the bitmap direct, must return a copy
				//<--v3.0
				tempBmp=Utility.MakeBitmapCopy(((BitmapPlus)imageLst[topImage].wrap).Bitmap);
				// Any exception from the copy or the clipboard is swallowed, so the caller gets no
				// sign of a failure.
				Clipboard.SetImage(tempBmp);
			} catch {}
		}

		private void CTextMenuCloseImage_Click(object sender,System.EventArgs e) {
			CloseActiveImage();
		}

		private void viewWindow_DoubleClick(object sender, System.EventArgs e) {
			if(DoubleClickEventHandler!=null) {
				DoubleClickEventHandler();
			}
		}

		private void ToggleScrollBars_Click(object sender,System.EventArgs e) {
			this.ScrollBarsVisible=(!this.ScrollBarsVisible);
		}

		/// <summary>
		/// Gives the view focus as soon as the pointer enters it, so keyboard input reaches it
		/// without a click.
		/// </summary>
		private void viewWindow_MouseEnter(object sender, System.EventArgs e) {
			viewWindow.Focus();
		}

		private void imgWndCTextMnu_MouseDown(object sender,System.Windows.Forms.MouseEventArgs e) {
		}

		/// <summary>
		/// Each Resize restarts a 150 ms one-shot-style timer, so layout runs only after resizing
		/// pauses. Paint is detached until OnDelayed_Layout reattaches it. The timer is created
		/// once and reused. With no images, nothing is detached or scheduled.
		/// </summary>
		private void viewWindow_Resize(object sender, System.EventArgs e) {
			if(imageCount==0) {
				return;
			}
			viewWindow.Paint-=new PaintEventHandler(viewWindow_Paint);		//v2.0
			if(layoutTimer==null) {
				layoutTimer=new System.Windows.Forms.Timer();
				layoutTimer.Tick+=new EventHandler(OnDelayed_Layout);
			}
			layoutTimer.Stop();
			layoutTimer.Interval=150;
			layoutTimer.Start();
		}

		private void OnDelayed_Layout(object sender,System.EventArgs e) {
			Size currWindowSize=this.viewWindow.Size;
			// An empty size, as when minimised, returns before the timer is stopped. The timer
			// therefore fires again every 150 ms, and Paint stays detached, until the window has a
			// real size.
			if(currWindowSize.IsEmpty) {
				return;
			}
			layoutTimer.Stop();
			// Viewport setup for an image added while minimised is deferred to this point, when
			// real dimensions exist.
			if(gImageAddedWhenMinimized==true) {
				gImageAddedWhenMinimized=false;
				this.FinalizeViewPortSetup();
			}
			if(selectionCtrlPanel.Visible) {
				selectionCtrlPanel.Width=this.viewWindow.Width;
			}
			for(int i=0; i<imageCount; i++) {
				// In floating mode the viewport is simply resized to the window. Otherwise the
				// image point at the centre of the visible area is kept at the same fraction of
				// the viewport.
				if(this.DefaultViewMode==ViewMode.FloatingOnCanvas) {
					imageLst[i].view.Size=new Size(this.viewWindow.Size.Width,this.viewWindow.Height);		//keep viewport resizing lazy!!
				} else {
					Viewport2D v=imageLst[i].view;
					Rectangle obsBounds=new Rectangle(0,0,v.obsItem.Size.Width,v.obsItem.Size.Height);
					Rectangle viewBounds=new Rectangle(v.Location,v.Size);
					Rectangle visibleBounds=Rectangle.Intersect(obsBounds,viewBounds);
					// Example: a 1000x800 image with the view at (200,100), size 400x300. The
					// visible centre is image point (400,250), which is viewCenter (200,150)
					// within the viewport.
					Point imageCenterPt=new Point((int)(visibleBounds.Width/2F)+visibleBounds.X,(int)(visibleBounds.Height/2F)+visibleBounds.Y);
					Point viewCenter=new Point(imageCenterPt.X-v.Location.X,imageCenterPt.Y-v.Location.Y);

					Size prevViewSize=v.Size;
					// A zero previous size is replaced by the window size, so the percentages
					// below never divide by zero.
					if(prevViewSize.Width==0) {
						prevViewSize.Width=viewWindow.Size.Width;
					}
					if(prevViewSize.Height==0) {
						prevViewSize.Height=viewWindow.Size.Height;
					}

					imageLst[i].view.Size=new Size(this.viewWindow.Size.Width,this.viewWindow.Height);		//keep viewport resizing lazy!!
					v=imageLst[i].view;
					float percentHoriz=viewCenter.X/(float)prevViewSize.Width;
					float percentVert=viewCenter.Y/(float)prevViewSize.Height;
					float newXSpan=percentHoriz*v.Size.Width;
					float newYSpan=percentVert*v.Size.Height;
					// Continuing the example, with a new 800x600 window: the fractions are 0.5 and
					// 0.5, the spans are 400 and 300, and the location becomes (200-200, 100-150)
					// = (0,-50). Image point (400,250) is again at the viewport centre.
					imageLst[i].view.Location=new Point(imageLst[i].view.Location.X-((int)newXSpan-viewCenter.X),imageLst[i].view.Location.Y-((int)newYSpan-viewCenter.Y));
				}
			}
			viewWindow.Paint+=new PaintEventHandler(viewWindow_Paint);		//v2.0
			AdjustScrollBars();
			sPanel.PerformLayout();
			viewWindow.Invalidate();
		}

		private void CompositeImages(int indexA,int indexB,float amtAToB) {
			// Stops when PrintingClass.CheckPrintRegistration returns true for this feature name.
			if(PrintingClass.CheckPrintRegistration("Composite Images")) {
				return;
			}
			if(imageCount<2) {
				return;
			}
			if(indexA>=imageLst.Length) {
				return;
			}
			if(indexB>=imageLst.Length) {
				return;
			}
			ImageItem imgA=imageLst[indexA];
			ImageItem imgB=imageLst[indexB];
			Viewport2D vwA=imgA.view;
			Viewport2D vwB=imgB.view;
			BitmapPlusRGB bitA=(BitmapPlusRGB)imgA.wrap;
			Size szA=vwA.obsItem.Size;
			Size szB=vwB.obsItem.Size;
			// B's canvas is widened and heightened by any negative offset of B. B is drawn at the
			// canvas's bottom-right, so the extra space lies above and to the left of it.
			int minWdth=imageLst[indexB].view.obsItem.Size.Width;
			if(vwB.Location.X<0) {
				minWdth+=-vwB.Location.X;
			}
			int minHt=imageLst[indexB].view.obsItem.Size.Height;
			if(vwB.Location.Y<0) {
				minHt+=-vwB.Location.Y;
			}
			int xExtra;
			int yExtra;
			// Positive offsets of B push A to the right and down on the final canvas.
			xExtra=System.Math.Max(0,vwB.Location.X);
			yExtra=System.Math.Max(0,vwB.Location.Y);

				Bitmap bitBCopy=new Bitmap(minWdth,minHt,System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				Graphics gBitB=Graphics.FromImage(bitBCopy);
				gBitB.InterpolationMode=InterpolationMode.HighQualityBicubic;
				gBitB.DrawImage(((BitmapPlus)imgB.wrap).Bitmap,new Rectangle(minWdth-vwB.obsItem.Size.Width,minHt-vwB.obsItem.Size.Height,vwB.obsItem.Size.Width,vwB.obsItem.Size.Height));
				Bitmap bitACopy=new Bitmap(szA.Width,vwA.obsItem.Size.Height,System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				Graphics gBitA=Graphics.FromImage(bitACopy);
				gBitA.InterpolationMode=InterpolationMode.HighQualityBicubic;
				gBitA.DrawImage(((BitmapPlus)bitA).Bitmap,new Rectangle(0,0,vwA.obsItem.Size.Width,vwA.obsItem.Size.Height));

				int tempWdth=bitBCopy.Width;
				int calcWdth=bitACopy.Width+System.Math.Abs(vwA.Location.X);
				// The final width covers both A plus |A.X| and B's canvas plus xExtra. Example: B
				// is 300x200 at (-50,20), so its canvas is 350x200 and yExtra is 20. A is 100x100
				// at (-10,-10). The canvas is 350x220, with B at (50,0) and A at (10,30).
				tempWdth=System.Math.Max(calcWdth,tempWdth+xExtra);

				int tempHt=bitBCopy.Height;
				int calcHt=bitACopy.Height+System.Math.Abs(vwA.Location.Y);
				tempHt=System.Math.Max(calcHt,tempHt+yExtra);

				Bitmap bitComp=new Bitmap(tempWdth,tempHt,System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				Graphics gBitComp=Graphics.FromImage(bitComp);
				gBitComp.InterpolationMode=InterpolationMode.HighQualityBicubic;
				gBitComp.DrawImage(bitBCopy,new Rectangle(0,0,bitBCopy.Width,bitBCopy.Height));
				System.Drawing.Imaging.ColorMatrix matrix=new System.Drawing.Imaging.ColorMatrix();
				// Matrix33 scales alpha. amtAToB of 0 leaves A invisible, and 1 draws it opaque
				// over B. Both images are drawn at their scaled obsItem sizes, not their source
				// sizes.
				matrix.Matrix33=amtAToB;
				System.Drawing.Imaging.ImageAttributes imgAttribute=new System.Drawing.Imaging.ImageAttributes();
				imgAttribute.SetColorMatrix(matrix);
				gBitComp.DrawImage(bitACopy,new Rectangle(-vwA.Location.X+xExtra,-vwA.Location.Y+yExtra,vwA.obsItem.Size.Width,vwA.obsItem.Size.Height),0,0,bitACopy.Width,bitACopy.Height,System.Drawing.GraphicsUnit.Pixel,imgAttribute);
				// The blend is added as a new image, and the originals are left in place.
				AddImage(bitComp);
				IsModified=true;
		}

		public void CompositeCollage() {
			// X offset: only when every vpLocation.X is negative does hiMinusX become the negative
			// X closest to zero. The -50000 start and -25000 test act as a "none found" marker,
			// which turns into 0.
			bool xOverLapDetected=true;
			for(int i=0; i<imageCount; i++) {
				ImageItem img=imageLst[i];
				if(img.view.vpLocation.X>=0) {
					xOverLapDetected=false;break;
				}
			}
			int hiMinusX=-50000;
			if(xOverLapDetected) {
				for(int i=0; i<imageCount; i++) {
					ImageItem img=imageLst[i];
					if(img.view.vpLocation.X<0 && img.view.vpLocation.X>hiMinusX) {
						hiMinusX=img.view.vpLocation.X;
					}
				}
			}
			if(hiMinusX>-25000) {
				hiMinusX=System.Math.Abs(hiMinusX);
			} else {
				hiMinusX=0;
			}

			bool yOverLapDetected=true;
			for(int i=0; i<imageCount; i++) {
				ImageItem img=imageLst[i];
				if(img.view.vpLocation.Y>=0) {
					yOverLapDetected=false;break;
				}
			}
			int hiMinusY=-50000;
			if(yOverLapDetected) {
				for(int i=0; i<imageCount; i++) {
					ImageItem img=imageLst[i];
					if(img.view.vpLocation.Y<0 && img.view.vpLocation.Y>hiMinusY) {
						hiMinusY=img.view.vpLocation.Y;
					}
				}
			}
			if(hiMinusY>-25000) {
				hiMinusY=System.Math.Abs(hiMinusY);
			} else {
				hiMinusY=0;
			}


			int wdthDetHiPlusX=0;
			// When some image has X >= 0, the largest positive X becomes the shift instead.
			if(hiMinusX==0) {
				for(int i=0; i<imageCount; i++) {
					ImageItem img=imageLst[i];
					if(img.view.vpLocation.X>0 && img.view.vpLocation.X>wdthDetHiPlusX) {
						wdthDetHiPlusX=img.view.vpLocation.X;
					}
				}
			}
			int hghtDetHiPlusY=0;
			if(hiMinusY==0) {
				for(int i=0; i<imageCount; i++) {
					ImageItem img=imageLst[i];
					if(img.view.vpLocation.Y>0 && img.view.vpLocation.Y>hghtDetHiPlusY) {
						hghtDetHiPlusY=img.view.vpLocation.Y;
					}
				}
			}
			// Each image is drawn at -vpLocation.X plus this shift. Example: X values 0 and 40
			// give a shift of 40, so they are drawn at 40 and 0. X values -30 and -80 give a shift
			// of -30, so they are drawn at 0 and 50.
			int totWdthBool=wdthDetHiPlusX-hiMinusX;
			int totHghtBool=hghtDetHiPlusY-hiMinusY;

			int biggestRight=-50000;
			int biggestBottom=-50000;
			for(int i=0; i<imageCount; i++) {
				ImageItem img=imageLst[i];
				// The canvas extends to the farthest right and bottom edge of any image after
				// shifting. Two 100-wide images at X values 0 and 40 need 140 pixels.
				if(img.view.obsItem.Size.Width-img.view.vpLocation.X+totWdthBool>biggestRight) {
					biggestRight=img.view.obsItem.Size.Width-img.view.vpLocation.X+totWdthBool;
				}
				if(img.view.obsItem.Size.Height-img.view.vpLocation.Y+totHghtBool>biggestBottom) {
					biggestBottom=img.view.obsItem.Size.Height-img.view.vpLocation.Y+totHghtBool;
				}
			}
			Bitmap bigBG=new Bitmap(biggestRight,biggestBottom,System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			Rectangle r=new Rectangle(0,0,biggestRight,biggestBottom);
			Graphics gbigBG=Graphics.FromImage(bigBG);
			SolidBrush bgSolidBrush=new SolidBrush(gBackGroundClr);
			gbigBG.FillRectangle(bgSolidBrush,r);
			gbigBG.InterpolationMode=InterpolationMode.HighQualityBicubic;
			// Images are drawn from last to first, so imageLst[0] ends up on top. Each one is
			// scaled from its full bitmap to its obsItem size.
			for(int i=imageCount-1; i>=0; i--) {
				ImageItem img=imageLst[i];
				System.Drawing.Imaging.ImageAttributes imgAttribute=null;		//needed so Alpha C# is not "unsafe"
				// The alpha matrix is applied only when an alpha was assigned and it differs from
				// 1.
				if(imageLst[i].assignedAlpha==true && imageLst[i].Alpha!=1d) {
					System.Drawing.Imaging.ColorMatrix matrix=new System.Drawing.Imaging.ColorMatrix();
					matrix.Matrix33=imageLst[i].Alpha;
					imgAttribute=new System.Drawing.Imaging.ImageAttributes();
					imgAttribute.SetColorMatrix(matrix);
				}
				Rectangle localRect=new Rectangle(-img.view.vpLocation.X+totWdthBool,-img.view.vpLocation.Y+totHghtBool,img.view.obsItem.Size.Width,img.view.obsItem.Size.Height);
				Rectangle imgRect=new Rectangle(0,0,((BitmapPlus)img.wrap).Bitmap.Width,((BitmapPlus)img.wrap).Bitmap.Height);
				if(imageLst[i].assignedAlpha==true && imageLst[i].Alpha!=1d) {
					gbigBG.DrawImage(((BitmapPlus)img.wrap).Bitmap,localRect,imgRect.X,imgRect.Y,imgRect.Width,imgRect.Height,System.Drawing.GraphicsUnit.Pixel,imgAttribute);
				} else {
					gbigBG.DrawImage(((BitmapPlus)img.wrap).Bitmap,localRect,imgRect,System.Drawing.GraphicsUnit.Pixel);
				}
			}
			AddImage(bigBG);
		}

		private void vwCtextMenu_Opening(object sender,System.ComponentModel.CancelEventArgs e) {
			// When menus are not allowed, the whole menu is disabled and no item is updated.
			if(!this.gContextMenuAllowed) {
				imgWndCTextMnu.Enabled=false;
				return;
			}
			if(imageCount==0) {
				ZoomInMnuItem.Enabled=false;
				zoomOutMnuItem.Enabled=false;
				CloseImageMnuItem.Enabled=false;
				copyToClipboardMnuItem.Enabled=false;
				return;
			}
			double incr2x1,incr2x2;
			double zin=this.Zoom,zi=ZoomInIncrement,zo=ZoomOutIncrement;
			// The labels preview the zoom after one click, which applies the increment squared.
			// Example: zoom 1.0 with increments 1.25 and 0.8 gives 156.25% and 64%, each formatted
			// to one decimal place.
			incr2x1=zin*(zi*zi);
			incr2x2=zin*(zo*zo);
			ZoomInMnuItem.Text="Zoom In    ("+Utility.FormatPlaces(100d*incr2x1,1)+"%)";
			ZoomInMnuItem.Enabled=true;
			zoomOutMnuItem.Text="Zoom Out ("+Utility.FormatPlaces(100d*incr2x2,1)+"%)";
			zoomOutMnuItem.Enabled=true;
			CloseImageMnuItem.Enabled=(this.gUserCloseImagesOK) ? true : false;
			copyToClipboardMnuItem.Enabled=true;
		}

		private void vwCTextMenu_ZoomOut_Click(object sender,System.EventArgs e) {
			if(imageCount==0) {
				return;
			}
			// Zoom out goes through the Zoom property. Unlike zoom in, it does not centre on the
			// click.
			double newZoom=Zoom*(this.ZoomOutIncrement*this.ZoomOutIncrement);
			Zoom=(float)newZoom;
		}

		private void vwCTextMenu_ZoomIn_Click(object sender,System.EventArgs e) {	//might be a hair off really centering around the right click
			if(imageCount==0) {
				return;
			}
			// Zoom in centres the new view on the last right-click location.
			double newZoom=Zoom*(this.ZoomInIncrement*this.ZoomInIncrement);
			this.ZoomToClickedPoint(newZoom);
		}

		/// <summary>
		/// Sets the top image's zoom while keeping the image point at the centre of the visible
		/// area at the same place in the viewport. Locked view modes are left unchanged.
		/// </summary>
		internal void ZoomSet(float zFactor) {
			if(imageCount==0) {
				return;
			}
			if(imageLst[topImage].vModeFlags.bViewModeLocked) {
				return;
			}
			bool bCanvasMode=false;				//custom
			if(imageLst[topImage].vModeFlags.bSubViewModeCanvas) {
				bCanvasMode=true;				//custom
			}
			//get image item rect
			Point ptImg=this.GetObservableFocusPoint(imageLst[topImage].view.Location,imageLst[topImage].view.Size,imageLst[topImage].view.obsItem.Size);

			//get corresponding viewport center pt. prior to zoom change
			Point ptCenter=this.GetViewPortFocalPoint(imageLst[topImage].view.Location,imageLst[topImage].view.Size,imageLst[topImage].view.obsItem.Size);

			//get apparent image size
			Size imagSz=imageLst[topImage].view.obsItem.Size;

			//set new zoom
			imageLst[topImage].view.Zoom=zFactor;
			zoom=imageLst[topImage].view.Zoom;
			
			//normalize image center to proportion
			Viewport2D vw=imageLst[topImage].view;
			// Example: the image is 1000 wide and the view is at X 200, 400 wide. Then ptImg.X is
			// 400 and ptCenter.X is 200. After doubling the zoom, obsItem is 2000 wide, 0.4 of it
			// is 800, and the location becomes 800-200 = 600. imagSz must be captured before the
			// zoom changes.
			float xNorm=(float)ptImg.X/(float)imagSz.Width;
			float yNorm=(float)ptImg.Y/(float)imagSz.Height;

			//map normalized center point to new zoom
			float fxComp=xNorm*vw.obsItem.Size.Width;
			float fyComp=yNorm*vw.obsItem.Size.Height;

			//reconcile lost center point
			imageLst[topImage].view.Location=new Point((int)fxComp-ptCenter.X,(int)fyComp-ptCenter.Y);

			if(bCanvasMode) {
				this.FitAsCanvas(topImage);
			} else if(imageLst[topImage].vModeFlags.bViewModeFixed){
				//custom to prevent image scooting toward upper left corner of client window
				ImageItem img=imageLst[topImage];
				// In fixed mode, a view whose visible area starts at the client origin but does
				// not fill the viewport is reset to location (0,0).
				if(img.view.viewIntersectsOrigin==new Point(0,0)) {
					if(img.view.Intersect.Width<img.view.Size.Width || img.view.Intersect.Height<img.view.Size.Height) {
						img.view.Location=new Point(0,0);
					}
				}
			}

			AdjustScrollBars();
			sPanel.PerformLayout();
			viewWindow.Invalidate();
		}

		/// <summary>
		/// Same normalise-and-remap steps as ZoomSet. The difference is the focal point, which is
		/// taken from a viewport location shifted so the last right-click point sits at the window
		/// centre.
		/// </summary>
		private void ZoomToClickedPointOld(double zFactor) {
			bool bCanvasMode=false;				//custom
			if((DefaultViewMode==ViewMode.FloatingOnCanvas)&&imageLst[topImage].vModeFlags.bSubViewModeCanvas) {
				bCanvasMode=true;				//custom
			}
			//w&h
			double hW=this.viewWindow.Size.Width/2F;
			double hH=this.viewWindow.Size.Height/2F;

			//modified to zoom in at last right click point        change v2.5
			Point lastClickedPt=new Point(imageLst[topImage].view.Location.X+gLastRightClickLocation.X-(int)hW,imageLst[topImage].view.Location.Y+gLastRightClickLocation.Y-(int)hH);
			
			//get image item rect
			Point ptImg=this.GetObservableFocusPoint(lastClickedPt,imageLst[topImage].view.Size,imageLst[topImage].view.obsItem.Size);

			//get corresponding viewport center pt. prior to zoom change
			Point ptCenter=this.GetViewPortFocalPoint(lastClickedPt,imageLst[topImage].view.Size,imageLst[topImage].view.obsItem.Size);

			//get apparent image size
			Size imagSz=imageLst[topImage].view.obsItem.Size;

			//set new zoom
			imageLst[topImage].view.Zoom=(float)zFactor;
			zoom=imageLst[topImage].view.Zoom;

			//normalize image center to proportion
			Viewport2D vw=imageLst[topImage].view;
			double xNorm=(double)ptImg.X/(double)imagSz.Width;
			double yNorm=(double)ptImg.Y/(double)imagSz.Height;

			//map normalized center point to new zoom
			double fxComp=xNorm*vw.obsItem.Size.Width;
			double fyComp=yNorm*vw.obsItem.Size.Height;

			//reconcile lost center point
			imageLst[topImage].view.Location=new Point((int)fxComp-ptCenter.X,(int)fyComp-ptCenter.Y);

			if(bCanvasMode) {
				this.FitAsCanvas(topImage);
			}

			AdjustScrollBars();
			sPanel.PerformLayout();
			viewWindow.Invalidate();
		}

		/// <summary>
		/// Like the inside-r branch of MousePointApparent, but without the +1. The result is then
		/// divided by the zoom to give a source-bitmap pixel, so apparent (300,150) at zoom 2
		/// becomes (150,75). A point outside r returns Point.Empty.
		/// </summary>
		private Point ScreenToPixel(Point scrPoint) {
			Viewport2D v=imageLst[topImage].view;
            Rectangle r=new Rectangle(v.viewIntersectsOrigin,v.Intersect);
			int apparentX,apparentY;
			apparentX=apparentY=-1;
			if(r.Contains(scrPoint)) {
				apparentX=scrPoint.X-r.Left;
				if(v.vpLocation.X>0) {
					apparentX+=v.vpLocation.X;
				}
				apparentY=scrPoint.Y-r.Top;
				if(v.vpLocation.Y>0) {
					apparentY+=v.vpLocation.Y;
				}
			}
        
            Point pt=Point.Empty;
            if(apparentX>=0 && apparentY>=0) {
                pt=new Point(apparentX,apparentY);
            }

			//factor in zoom value
			Point hiResPixelPt=Point.Empty;
			if(pt!=Point.Empty) {
				hiResPixelPt=new Point((int)((double)pt.X/(double)v.Zoom),(int)((double)pt.Y/(double)v.Zoom));
			}
			return hiResPixelPt;
		}

		private void ZoomToClickedPoint(double newZoom) {		//v2.12
			bool bCanvasMode=false;				//custom
			if((DefaultViewMode==ViewMode.FloatingOnCanvas)&&imageLst[topImage].vModeFlags.bSubViewModeCanvas) {
				bCanvasMode=true;				//custom
			}
			//capture click location
			Point clkPt=this.ScreenToPixel(this.gLastRightClickLocation);
			//recenter
			Viewport2D v=imageLst[topImage].view;
			//viewStyle6
			double hWidth=v.Size.Width/2.0;
			double hHeight=v.Size.Height/2.0;
			double xNew=(clkPt.X*newZoom);
			double yNew=(clkPt.Y*newZoom);
			double halfXDesired=xNew-hWidth;
			double halfYDesired=yNew-hHeight;
			// The viewport is placed so the clicked pixel lands at its centre. Example: pixel
			// (150,75), zoom 3 and a 400x300 viewport give (450,225) minus (200,150), so the
			// location is (250,75). A click outside the image gives (0,0), which puts the image
			// origin at the centre.
			Point newLocation=new Point((int)halfXDesired,(int)halfYDesired);

			//set new zoom
			imageLst[topImage].view.Zoom=(float)newZoom;
			zoom=imageLst[topImage].view.Zoom;
			v.vpLocation=newLocation;
			if(bCanvasMode) {
				this.FitAsCanvas(topImage);
			}
			AdjustScrollBars();
			sPanel.PerformLayout();
			viewWindow.Invalidate();
		}

		private void ZoomToSelection() {		//v2.12
			// Stops when PrintingClass.CheckPrintRegistration returns true for this feature name.
			if(PrintingClass.CheckPrintRegistration("Click to Zoom")) {
				return;
			}
			bool bCanvasMode=false;				//custom
			if((DefaultViewMode==ViewMode.FloatingOnCanvas)&&imageLst[topImage].vModeFlags.bSubViewModeCanvas) {
				bCanvasMode=true;				//custom
			}
			Viewport2D v=imageLst[topImage].view;
			double selWd=this.gBitmapSelectionRectangle.Width;
			double selHt=this.gBitmapSelectionRectangle.Height;
			double arWidthToHeight=selWd/selHt;
			Size arActualSz=MyLibrary.Rect.FindSidesARCorrect(arWidthToHeight,this.viewWindow.Size);
			//how to determine zoom factor
			double arWidthReduce=(double)arActualSz.Width/(double)viewWindow.Width;
			double arHeightReduce=(double)arActualSz.Height/(double)viewWindow.Height;
			// The side returned by FindSidesARCorrect that fills the larger share of the window
			// decides whether the zoom fits the selection's width or its height.
			int apSide=arWidthReduce>arHeightReduce ? arActualSz.Width : arActualSz.Height;
			double zoomFactor=0d;
			double wReduceFactor=0d,hReduceFactor=0d;
			if(apSide==arActualSz.Width) {
				wReduceFactor=this.gBitmapSelectionRectangle.Width;
				double vWidth=(double)viewWindow.Width;
				// The zoom is the window size divided by the matching selection side. A 200-wide
				// selection in an 800-wide window gives zoom 4.
				zoomFactor=vWidth/wReduceFactor;
			} else {
				hReduceFactor=this.gBitmapSelectionRectangle.Height;
				double vHeight=(double)viewWindow.Height;
				zoomFactor=vHeight/hReduceFactor;
			}
			//recenter
			//grab selection
			gBitmapSelectionRectangle.Width=gBitmapSelectionRectangle.Width>>1;
			int hCornerX=gBitmapSelectionRectangle.Left+gBitmapSelectionRectangle.Width;
			gBitmapSelectionRectangle.Height=gBitmapSelectionRectangle.Height>>1;
			int hCornerY=gBitmapSelectionRectangle.Top+gBitmapSelectionRectangle.Height;
			//viewStyle7
			Size srcSize;
			srcSize=v.Size;
			double hWidth=srcSize.Width/2.0;
			double hHeight=srcSize.Height/2.0;
			double xNew=(hCornerX*zoomFactor);
			double yNew=(hCornerY*zoomFactor);
			double halfXDesired=xNew-hWidth;
			double halfYDesired=yNew-hHeight;
			// Example: a selection at (100,50) sized 200x100 has centre (200,100). At zoom 4 that
			// is (800,400), and minus half an 800x600 viewport the location is (400,100).
			Point newLocation=new Point((int)halfXDesired,(int)halfYDesired);

			//set new zoom
			imageLst[topImage].view.Zoom=(float)zoomFactor;
			zoom=imageLst[topImage].view.Zoom;
			v.vpLocation=newLocation;
			if(bCanvasMode) {
				this.FitAsCanvas(topImage);
			}
			AdjustScrollBars();
			sPanel.PerformLayout();
			viewWindow.Invalidate();
		}

		// finds where the viewport's focal point resides relative to the image' coordinate system
		private Point GetViewPortFocalPoint(Point viewPortLocation,Size viewPortSize,Size obsSize) {
			// Returns the centre of the viewport's overlap with the image, measured from the
			// viewport's top-left. Example: location (200,100), size 400x300, image 1000x800 gives
			// (200,150). With no overlap, Intersect is empty and the result is minus the location.
			if(imageCount==0) {
				return new Point(0,0);
			}
			Viewport2D v=imageLst[topImage].view;
			Rectangle itemRect=new Rectangle(0,0,obsSize.Width,obsSize.Height);
			Rectangle vwFocusPoint=new Rectangle(viewPortLocation.X,viewPortLocation.Y, viewPortSize.Width, viewPortSize.Height);
			Rectangle vImgRect=Rectangle.Intersect(itemRect,vwFocusPoint);
			Point focalCenter=new Point((int)(vImgRect.Width/2F)+vImgRect.X,(int)(vImgRect.Height/2F)+vImgRect.Y);
			Point availableImagePointAtCenter=new Point(focalCenter.X-viewPortLocation.X,focalCenter.Y-viewPortLocation.Y);
			return availableImagePointAtCenter;

		}

		//finds the rectangle where the viewport intersects the image's coordinate system
		private Point GetObservableFocusPoint(Point viewPortLocation,Size viewPortSize,Size obsSize) {
			// Returns the same overlap centre as GetViewPortFocalPoint, but in the image's scaled
			// coordinates. Example: location (200,100), size 400x300, image 1000x800 gives
			// (400,250).
			if(imageCount==0) {
				return new Point(0,0);
			}
			Viewport2D v=imageLst[topImage].view;
			Rectangle itemRect=new Rectangle(0,0,obsSize.Width,obsSize.Height);
			Rectangle vwFocusPoint=new Rectangle(viewPortLocation.X,viewPortLocation.Y, viewPortSize.Width, viewPortSize.Height);
			Rectangle vImgRect=Rectangle.Intersect(itemRect,vwFocusPoint);
			Point observableFocusPoint=new Point((int)(vImgRect.Width/2F)+vImgRect.X,(int)(vImgRect.Height/2F)+vImgRect.Y);
			return observableFocusPoint;

		}

		#endregion local methods

		private void imgWnd_SizeChanged(object sender, System.EventArgs e) {
		}

		private void CornerImageMnu_Click(object sender,System.EventArgs e) {
			// Moves only the first list item's viewport to the origin and repaints. The scroll
			// bars are not recalculated.
			imageLst[0].view.Location=new Point(0,0);
			this.viewWindow.Invalidate();
		}

		private void SendToBackMnu_Click(object sender,System.EventArgs e) {
			SendTopImageBack();
		}

		/// <summary>
		/// Rotates imageLst: the first item moves to the end and the others move up one place.
		/// MouseDown is moved from the old first viewport to the new one, so only the front item
		/// receives drag input. Listeners are then told the top image changed.
		/// </summary>
		public void SendTopImageBack() {
			if(imageCount<=1) {
				return;
			}
			this.viewWindow.MouseDown-=new MouseEventHandler(imageLst[0].view.OnMouseDown);
			ImageItem itm=imageLst[0];
			for(int i=0; i<imageCount-1; i++) {
				imageLst[i]=imageLst[i+1];
			}
			imageLst[imageCount-1]=itm;
			this.viewWindow.MouseDown+=new MouseEventHandler(imageLst[0].view.OnMouseDown);
			this.viewWindow.Invalidate();
			if(TopImageChangedEventHandler!=null) {
				TopImageChangedEventHandler();
      }
		}

		private void AlignAllMnu_Click(object sender,System.EventArgs e) {
			AlignAllImages();
		}
	}
}
