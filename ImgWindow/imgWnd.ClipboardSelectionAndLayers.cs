/*
 * Handles the control's clipboard, selection, layer and orientation commands, acting mostly on
 * image list entry 0 and, for selection reads, on entry topImage. Menu click handlers forward to
 * public methods such as CropImage, MirrorImage or PasteClipboardIntoSelection. Those methods edit
 * a layer's bitmap, set IsModified, raise ImageModifiedInternally and then invalidate or repaint
 * the view. A selection is held per layer as a selectionExists flag plus a
 * bitmapSelectionRectangle in bitmap pixels; arrow keys resize or move it, and the orientation
 * commands clear it first. An undo snapshot of layer 0 is stored in UndoBitmap only while
 * ImageModifiedInternally has subscribers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using MyLibrary;

namespace ImgWindow
{
    public partial class imgWnd : UserControl
    {
        #region Members

        /// <summary>
        /// Control-wide selection flag, set by SelectAll_Click and cleared by KillSelectionCmd; the
        /// commands in this file test the per-layer selectionExists flags instead.
        /// </summary>
        private bool gSelectionExists = false;

        #endregion Members


        #region Interfaces

        /// <summary>
        /// Switches all images other than view(0) to the same location as view(0)
        /// </summary>
        public void AlignAllImages()
        {
            // Layer 0 is the reference position, so with one image or none there is nothing to
            // align.
            if (imageCount <= 1) return;
            Point destPos;
            destPos = imageLst[0].view.Location;
            // Each other layer's vpLocation is taken from layer 0's Location, not its vpLocation,
            // and a single Invalidate then redraws all of them.
            for (int i = 1; i < imageCount; i++) imageLst[i].view.vpLocation = destPos;
            viewWindow.Invalidate();
        }

        private void AlignABMnu_Click(System.Object sender, System.EventArgs e)
        {
            if (imageCount <= 1) return;
            // Only layer 1 moves, and its Location is set rather than its vpLocation, unlike
            // AlignAllImages.
            imageLst[1].view.Location = imageLst[0].view.Location;
            viewWindow.Invalidate();
        }

        /// <summary>
        /// Composites layers 0 and 1 after a rough memory estimate, asking the user to confirm when
        /// the estimate is large compared with free RAM.
        /// </summary>
        private void MergeABMnu_Click(System.Object sender, System.EventArgs e)
        {
            Size szA;
            Size szB;
            PerformanceCounter ramCounter;
            float ram;
            double needed;

            if (imageCount <= 1) return;

            szA = imageLst[0].view.obsItem.Size;
            szB = imageLst[1].view.obsItem.Size;
            // The Available MBytes counter reports free physical memory in megabytes, so ram and
            // needed are compared in the same unit.
            ramCounter = new PerformanceCounter("Memory", "Available MBytes");
            ram = ramCounter.NextValue();

            // Worked example: two 2000x1000 images give 6,000,000 + 6,000,000 = 12,000,000,
            // doubled to 24,000,000, divided by 1E6 = 24 MB.
            needed = 3 * (szA.Width * szA.Height);
            needed += 3 * (szB.Width * szB.Height);
            needed *= 2; needed /= 1E6; // need bitmap and something to draw it in bitmap
            // rough needs projection (in Megabytes)

            if (needed > ram / 1.33f) {
                DialogResult dr;
                
                var tempVar = new System.Text.StringBuilder("You have requested an operation that may exceed the amount\n");
                tempVar.Append("of MEMORY available.  If memory runs out, this application\n");
                tempVar.Append("and others currently running on your system may crash...\n");
                tempVar.Append("Please press OK to go ahead and perform the operation, or\n");
                tempVar.Append("press CANCEL to cancel it...");
                dr = MessageBox.Show(tempVar.ToString(), "Warning: Memory Requirements may exceed available RAM", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                if (dr == DialogResult.Cancel) return;
            }

            // Image 0 is composited with image 1 using image 0's alpha; any failure is swallowed,
            // and TopImageChanged still fires afterwards.
            try {
                CompositeImages(0, 1, imageLst[0].Alpha);
            } catch {}
            if (TopImageChangedEventHandler != null) TopImageChangedEventHandler();
        }

        /// <summary>
        /// Adds the clipboard image as a new layer and raises TopImageChanged; with no image on the
        /// clipboard nothing happens.
        /// </summary>
        private void PasteClipboardAsNewImage()
        {
            Bitmap bitMapCopy = null;

            if (Clipboard.ContainsImage())
            {
                try {
                    // The clipboard image is copied through MakeBitmapCopy before AddImage
                    // receives it; a failure in either the read or the copy shows a message and
                    // adds nothing.
                    bitMapCopy = MyLibrary.Utility.MakeBitmapCopy((Bitmap)Clipboard.GetImage());
                } catch {
                    MessageBox.Show("An unknown error occurred pasting from the clipboard.", "Clipboard error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // If the copy yields null, nothing is added and TopImageChanged is not raised.
                if (bitMapCopy == null) return;
                AddImage(bitMapCopy);
                if (TopImageChangedEventHandler != null) TopImageChangedEventHandler();
            }
        }

        private void CTMenuPaste_Click(System.Object sender, System.EventArgs e)
        {
            // Paste needs at least one loaded image; with none, even pasting as a new image is
            // skipped.
            if (imageCount == 0)
                return;

            // With a selection on layer 0, the clipboard is drawn into it; otherwise it becomes a
            // new layer.
            if (imageLst[0].selectionExists)
            {
                PasteClipboardIntoSelection();
                return;
            }
            PasteClipboardAsNewImage();
        }

        private void AddNewImageMnuItem_Click(object sender, System.EventArgs e)
        {
            // CheckPrintRegistration returning true stops the command; iWndMenu_AddFileClick is only raised when the
            // check passes.
            if (PrintingClass.CheckPrintRegistration("Add images")) return;
            if (iWndMenu_AddFileClick != null) iWndMenu_AddFileClick();
        }

        private void OpenCopyOfImgInCopyOfApp_Click(object sender, System.EventArgs e)
        {
            // Same registration gate as AddNewImageMnuItem_Click: a true result cancels the
            // command before the open-copy event is raised.
            if (PrintingClass.CheckPrintRegistration("Open in new instance")) return;
            if (iWndMenu_OpenImageInCopyOfAppMsg != null) iWndMenu_OpenImageInCopyOfAppMsg();
        }

        private void CTMenuMergeAll_Click(System.Object sender, System.EventArgs e)
        {
            // After the registration gate, CompositeCollage runs and TopImageChanged follows,
            // without the memory estimate or try/catch that MergeABMnu_Click uses.
            if (PrintingClass.CheckPrintRegistration("Composite / Merge")) return;
            CompositeCollage();
            if (TopImageChangedEventHandler != null) TopImageChangedEventHandler();
            return;
        }

        /// <summary>
        /// Copies the selected pixels of layer topImage to the clipboard as a new bitmap with the
        /// same pixel format. Does nothing when there are no images, when layer 0 has no selection
        /// flag, or when Rect.IsRectangleSane rejects the rectangle against the bitmap's bounds.
        /// </summary>
        public void CopySelectionToClipboard()
        {
            Bitmap copy;
            Graphics g;

            if (imageCount == 0) return;
            if (!imageLst[0].selectionExists) return;
            if (!Rect.IsRectangleSane(imageLst[topImage].bitmapSelectionRectangle, new Rectangle(0, 0, imageLst[topImage].wrap.Bitmap.Width, imageLst[topImage].wrap.Bitmap.Height)))
                return;
            copy = new Bitmap(imageLst[topImage].bitmapSelectionRectangle.Width, imageLst[topImage].bitmapSelectionRectangle.Height, imageLst[topImage].wrap.Bitmap.PixelFormat);
            g = Graphics.FromImage(copy);
            // Source and destination sizes match, so pixels copy 1:1; e.g. a selection (10, 20,
            // 100, 50) fills the 100x50 copy from columns 10-109 and rows 20-69.
            g.DrawImage(imageLst[topImage].wrap.Bitmap, new Rectangle(0, 0, copy.Width, copy.Height), imageLst[topImage].bitmapSelectionRectangle, GraphicsUnit.Pixel);
            g.Dispose();
            // Pending window messages are processed before the clipboard is written; an exception
            // from SetImage is swallowed, so the caller gets no sign of failure.
            Application.DoEvents();
            try {
                Clipboard.SetImage(copy);
            } catch {
            }
            return;
        }


        private void KillSelection_Click(System.Object sender, System.EventArgs e)
        {
            KillSelectionCmd();
        }

        /// <summary>
        /// Clears the selection of layer topImage only if it has one: the flag goes off, the
        /// rectangle is emptied, the selection panel controls are refreshed, the control-wide flag
        /// is reset and the view is redrawn. The orientation commands call this before replacing
        /// the bitmap, because an old rectangle may not fit the new image.
        /// </summary>
        public void KillSelectionCmd()
        {
            if (imageCount == 0) return;
            if (imageLst[topImage].selectionExists)
            {
                imageLst[topImage].selectionExists = false;
                imageLst[topImage].bitmapSelectionRectangle = Rectangle.Empty;
                SetSelectionConfigPanelControls();
                gSelectionExists = false;
                viewWindow.Invalidate();
            }
            return;
        }

        private void SelectAll_Click(System.Object sender, System.EventArgs e)
        {
            // Selects the whole bitmap of layer topImage; e.g. an 800x600 bitmap gives (0, 0, 800,
            // 600), stored in both gBitmapSelectionRectangle and the layer's own rectangle.
            if (imageCount == 0) return;
            gSelectionExists = true;
            gBitmapSelectionRectangle = new Rectangle(0, 0, imageLst[topImage].wrap.Bitmap.Width, imageLst[topImage].wrap.Bitmap.Height);
            imageLst[topImage].selectionExists = true;
            imageLst[topImage].bitmapSelectionRectangle = gBitmapSelectionRectangle;

            // Panel controls are refreshed only while the panel is shown, whereas KillSelectionCmd
            // refreshes them regardless.
            if (selectionCtrlPanel.Visible) SetSelectionConfigPanelControls();

            viewWindow.Invalidate();
            return;
        }

        /// <summary>
        /// Reports layer 0's selection flag, the same flag that the paste, copy and GetSelection
        /// paths test.
        /// </summary>
        public bool SelectionExists
        {
            get
            {
                return imageLst[0].selectionExists;
            }
        }

        /// <summary>
        /// Returns a newly created bitmap holding the selected pixels of layer topImage, or null
        /// when a check fails; the checks match CopySelectionToClipboard, and the caller owns the
        /// returned bitmap.
        /// </summary>
        public Bitmap GetSelection()
        {
            Bitmap copy = null;
            Graphics g;

            if (imageCount == 0) return null;
            if (!imageLst[0].selectionExists) return null;
            if (!Rect.IsRectangleSane(imageLst[topImage].bitmapSelectionRectangle, new Rectangle(0, 0, imageLst[topImage].wrap.Bitmap.Width, imageLst[topImage].wrap.Bitmap.Height)))
                return null;
            copy = new Bitmap(imageLst[topImage].bitmapSelectionRectangle.Width, imageLst[topImage].bitmapSelectionRectangle.Height, imageLst[topImage].wrap.Bitmap.PixelFormat);
            g = Graphics.FromImage(copy);
            g.DrawImage(imageLst[topImage].wrap.Bitmap, new Rectangle(0, 0, copy.Width, copy.Height), imageLst[topImage].bitmapSelectionRectangle, GraphicsUnit.Pixel);
            g.Dispose();
            return copy;
        }

        /// <summary>
        /// Gives the selection rectangle of layer topImage in bitmap pixels, or Rectangle.Empty
        /// when there are no images, no selection on layer 0, or the rectangle fails the bounds
        /// check.
        /// </summary>
        public Rectangle GetSelectionRectangle()
        {
            Rectangle targetRectangle = Rectangle.Empty;

            if (imageCount == 0) return targetRectangle;
            if (!imageLst[0].selectionExists) return targetRectangle;
            if (!Rect.IsRectangleSane(imageLst[topImage].bitmapSelectionRectangle, new Rectangle(0, 0, imageLst[topImage].wrap.Bitmap.Width, imageLst[topImage].wrap.Bitmap.Height)))
                return targetRectangle;
            targetRectangle = imageLst[topImage].bitmapSelectionRectangle;
            return targetRectangle;
        }

        /// <summary>
        /// Draws img into the bitmap of the layer whose id matches imageKey, stretched to
        /// targetRectangle; a key that matches no layer leaves every bitmap untouched.
        /// </summary>
        public void PasteIntoSelection(Bitmap img, Rectangle targetRectangle, Guid imageKey)
        {
            if (imageCount == 0) return;
            bool foundID = false;
            int foundIdIndex = 0;

            // Layer 0 is tested first so the common case needs no loop; the loop runs only with
            // two or more layers and stops at the first match.
            if (imageLst[0].id == imageKey)
                foundID = true;
            else if (ImageCount > 1)
                for (int i = 0; i < ImageCount; i++)
                    if (imageLst[i].id == imageKey)
                    {
                        foundID = true;
                        foundIdIndex = i;
                        break;
                    }
            if (!foundID) return;

            Graphics g = Graphics.FromImage(imageLst[foundIdIndex].wrap.Bitmap);
            // The source is the whole of img, so a 100x50 img drawn into a 200x100 target is
            // scaled by 2 on each axis.
            g.DrawImage(img, targetRectangle, new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
            g.Dispose();
            // Only a paste into layer 0 marks the control modified, but ForceRepaint runs for any
            // layer.
            if (foundIdIndex == 0) IsModified = true;
            ForceRepaint();
        }

        /// <summary>
        /// Looks up a layer by id, checking layer 0 first, and returns its wrap.Bitmap; returns
        /// null when there are no images or no layer matches.
        /// </summary>
        public Bitmap GetBitmap(Guid imageKey)
        {
            Bitmap targetBitMap = null;

            if (imageCount == 0) return targetBitMap;
            if (imageLst[0].id == imageKey) return imageLst[0].wrap.Bitmap;
            for (int i = 0; i < imageCount; i++) {
                if (imageLst[i].id == imageKey) return imageLst[i].wrap.Bitmap;
            }
            return targetBitMap;
        }

        // storage of ImageModifiedInternally
        private EventHandler k;
        /// <summary>
        /// Custom accessors keep the handler chain in k. Delegate.Combine with a null chain yields
        /// just the new handler, and removing the last handler leaves null, which is why the code
        /// that raises the event tests k for null.
        /// </summary>
        public event EventHandler ImageModifiedInternally
        {
            add
            {
                EventHandler ImageModifiedInternallyEventPrev = k;
                EventHandler ImageModifiedInternallyEventWeak = (EventHandler)System.Delegate.Combine(ImageModifiedInternallyEventPrev, value);
                k = ImageModifiedInternallyEventWeak;
            }
            remove
            {
                EventHandler ImageModifiedInternallyEventPrev = k;
                EventHandler ImageModifiedInternallyEventWeak = (EventHandler)System.Delegate.Remove(ImageModifiedInternallyEventPrev, value);
                k = ImageModifiedInternallyEventWeak;
            }
        }

        /// <summary>
        /// Draws the clipboard image into layer 0, stretched to fill its selection rectangle.
        /// Returns without change when there are no images, no selection on layer 0, or no image on
        /// the clipboard.
        /// </summary>
        public void PasteClipboardIntoSelection()
        {
            Bitmap bitMapCopy = null;

            if (imageCount == 0) return;
            if (!imageLst[0].selectionExists) return;
            if (!Clipboard.ContainsImage()) return;
            try {
                bitMapCopy = MyLibrary.Utility.MakeBitmapCopy((Bitmap)Clipboard.GetImage());
            } catch {
                MessageBox.Show("An unknown error occurred pasting from the clipboard.", "Clipboard error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The snapshot is taken before drawing, so UndoBitmap holds the pre-paste pixels; it
            // is made only when ImageModifiedInternally has subscribers.
            if (k != null) UndoBitmap = MyLibrary.Utility.MakeBitmapCopy(imageLst[0].wrap.Bitmap);
            Graphics g = Graphics.FromImage(imageLst[0].wrap.Bitmap);
            g.DrawImage(bitMapCopy, imageLst[0].bitmapSelectionRectangle, new Rectangle(0, 0, bitMapCopy.Width, bitMapCopy.Height), GraphicsUnit.Pixel);
            g.Dispose();
            // The clipboard copy is disposed once drawn, and IsModified is set before the event
            // fires, so handlers see the modified state.
            bitMapCopy.Dispose();
            IsModified = true;

            if (k != null) k(this, new EventArgs());
            viewWindow.Invalidate();
        }

        /// <summary>
        /// Holds the snapshot of layer 0 taken before the last paste, crop or orientation change;
        /// the setter stores the given reference.
        /// </summary>
        public Bitmap UndoBitmap
        {
            get
            {
                return gUndoBitmap;
            }
            set
            {
                gUndoBitmap = value;
            }
        }

        /// <summary>
        /// Disposes the snapshot, forces a collection and finalization, then clears the field, so a
        /// second call does nothing.
        /// </summary>
        public void DisposeUndoBitmap()
        {
            if (gUndoBitmap != null)
            {
                gUndoBitmap.Dispose();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                gUndoBitmap = null;
            }
        }

        private void OpacityMnuTBox_Leave(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Accepts opacity only from 0 to 1 inclusive; values outside leave the layer unchanged.
        /// Any value other than exactly 1 sets assignedAlpha, e.g. 0.5 sets it and 1 clears it, and
        /// the layer is then repainted.
        /// </summary>
        public void SetLayerOpacity(int imageIndex, float opacity)
        {
            if (opacity < 0 | opacity > 1)
            {
                return;
            }
            if (opacity != 1)
                imageLst[imageIndex].assignedAlpha = true;
            else
                imageLst[imageIndex].assignedAlpha = false;
            imageLst[imageIndex].Alpha = opacity;
            ForceRepaint();
        }

        public float GetLayerOpacity(int imageIndex)
        {
            // An index past the last layer returns 0 without reading the list; e.g. with 3 layers,
            // index 3 gives 0.
            if (imageIndex > (imageCount - 1))
            {
                return 0f;
            }
            return imageLst[imageIndex].Alpha;
        }

        private void OpacityMnuTBox_TextChanged(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Gives each layer after the first the zoom and viewport location of layer 0, copying zoom
        /// before vpLocation; nothing happens with fewer than two layers.
        /// </summary>
        public void StackImagesAtTopZoom()
        {
            if (imageCount < 2) return;
            for (int i = 1; i < imageCount; i++)
            {
                imageLst[i].view.Zoom = imageLst[0].view.Zoom;
                imageLst[i].view.vpLocation = imageLst[0].view.vpLocation;
            }
            ForceRepaint();
            return;
        }

        private void CTMenuStackImages_Click(object sender, System.EventArgs e)
        {
            StackImagesAtTopZoom();
        }

        private void CTextMenuMirrorImage_Click(object sender, System.EventArgs e)
        {
            MirrorImage();
        }

        /// <summary>
        /// Mirrors layer 0. The undo snapshot is taken first, then the selection is cleared and the
        /// bitmap from wrap.Mirror replaces the image through UpdateImage under the control's
        /// Identifier. IsModified is set before the event, and a full collection with finalization
        /// follows.
        /// </summary>
        public void MirrorImage()
        {
            Bitmap copy;
            if (ImageCount == 0) return;
            if (k != null) UndoBitmap = MyLibrary.Utility.MakeBitmapCopy(imageLst[0].wrap.Bitmap);
            // The selection is dropped before the bitmap changes, so no rectangle from the old
            // image is left on the new one.
            KillSelectionCmd();
            copy = imageLst[0].wrap.Mirror().Bitmap;
            UpdateImage(copy, Identifier, true);
            IsModified = true;

            if (k != null) k(this, new EventArgs());
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        private void CTextMenuFlip_Click(object sender, System.EventArgs e)
        {
            FlipVertically();
        }

        
        /// <summary>
        /// Same sequence as MirrorImage, with wrap.Flip producing the new bitmap.
        /// </summary>
        public void FlipVertically()
        {
            Bitmap copy;
            if (ImageCount == 0) return;
            if (k != null) UndoBitmap = MyLibrary.Utility.MakeBitmapCopy(imageLst[0].wrap.Bitmap);
            KillSelectionCmd();
            copy = imageLst[0].wrap.Flip().Bitmap;
            UpdateImage(copy, Identifier, true);
            IsModified = true;

            if (k != null) k(this, new EventArgs());
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        private void CTextMenuRotateRight90_Click(object sender, System.EventArgs e)
        {
            RotateImageRight90();
        }

        
        /// <summary>
        /// Same sequence as MirrorImage through wrap.RotateRight90; a quarter turn swaps width and
        /// height, e.g. 800x600 becomes 600x800.
        /// </summary>
        public void RotateImageRight90()
        {
            Bitmap copy;
            if (ImageCount == 0) return;
            if (k != null) UndoBitmap = MyLibrary.Utility.MakeBitmapCopy(imageLst[0].wrap.Bitmap);
            KillSelectionCmd();
            copy = imageLst[0].wrap.RotateRight90().Bitmap;
            UpdateImage(copy, Identifier, true);
            IsModified = true;

            if (k != null) k(this, new EventArgs());
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        private void CTextMenuRotateLeft90_Click(object sender, System.EventArgs e)
        {
            RotateImageLeft90();
        }
        
        /// <summary>
        /// Same undo, selection, event and collection steps as RotateImageRight90, turning the
        /// other way through wrap.RotateLeft90.
        /// </summary>
        public void RotateImageLeft90()
        {
            Bitmap copy;
            if (ImageCount == 0) return;
            if (k != null) UndoBitmap = MyLibrary.Utility.MakeBitmapCopy(imageLst[0].wrap.Bitmap);
            KillSelectionCmd();
            copy = imageLst[0].wrap.RotateLeft90().Bitmap;
            UpdateImage(copy, Identifier, true);
            IsModified = true;

            if (k != null) k(this, new EventArgs());
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        private void CTextMenuRotate180_Click(object sender, System.EventArgs e)
        {
            RotateImage180();
        }
        /// <summary>
        /// Same sequence through wrap.Rotate180; a half turn keeps the dimensions, but the
        /// selection is still cleared.
        /// </summary>
        public void RotateImage180()
        {
            Bitmap copy;
            if (ImageCount == 0) return;
            if (k != null) UndoBitmap = MyLibrary.Utility.MakeBitmapCopy(imageLst[0].wrap.Bitmap);
            KillSelectionCmd();
            copy = imageLst[0].wrap.Rotate180().Bitmap;
            UpdateImage(copy, Identifier,true);
            IsModified = true;

            if (k != null) k(this, new EventArgs());
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        private void CTextMenuTranspose_Click(object sender, System.EventArgs e)
        {
            TransposeImage();
        }

        /// <summary>
        /// Same sequence through wrap.Transpose, with the undo snapshot taken before the selection
        /// is cleared.
        /// </summary>
        public void TransposeImage()
        {
            Bitmap copy;
            if (ImageCount == 0) return;
            if (k != null) UndoBitmap = MyLibrary.Utility.MakeBitmapCopy(imageLst[0].wrap.Bitmap);
            KillSelectionCmd();
            copy = imageLst[0].wrap.Transpose().Bitmap;
            UpdateImage(copy, Identifier, true);
            IsModified = true;

            if (k != null) k(this, new EventArgs());
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        private void CTMenuCrop_Click(object sender, System.EventArgs e)
        {
            CropImage();
            return;
        }

        /// <summary>
        /// Replaces layer 0's image with the selected region once the selection flag and the
        /// Rect.IsRectangleSane bounds check on layer topImage pass.
        /// </summary>
        public void CropImage()
        {
            Bitmap copy;
            Graphics g;

            // copies selection and puts it in place of the original image
            if (imageCount == 0) return;
            if (!imageLst[topImage].selectionExists) return;
            if (!Rect.IsRectangleSane(imageLst[topImage].bitmapSelectionRectangle, new Rectangle(0, 0, imageLst[topImage].wrap.Bitmap.Width, imageLst[topImage].wrap.Bitmap.Height)))
                return;
            // The snapshot is taken before cropping, so it keeps the full image; it is made only
            // when ImageModifiedInternally has subscribers.
            if (k != null) UndoBitmap = MyLibrary.Utility.MakeBitmapCopy(imageLst[0].wrap.Bitmap);
            // The new bitmap is exactly the selection size; e.g. selection (10, 20, 100, 50) on a
            // 400x300 image yields a 100x50 image from columns 10-109 and rows 20-69.
            copy = new Bitmap(imageLst[0].bitmapSelectionRectangle.Width, imageLst[0].bitmapSelectionRectangle.Height, imageLst[0].wrap.Bitmap.PixelFormat);
            g = Graphics.FromImage(copy);
            g.DrawImage(imageLst[0].wrap.Bitmap, new Rectangle(0, 0, copy.Width, copy.Height), imageLst[0].bitmapSelectionRectangle, GraphicsUnit.Pixel);
            // KillSelectionCmd is not called here, so the layer's selection flag and rectangle
            // keep the values they had before the crop.
            UpdateImage(copy, Identifier, true);
            IsModified = true;

            if (k != null) k(this, new EventArgs());

            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
        #endregion Interfaces
      

        #region Interpolation handlers


        /// <summary>
        /// Each interpolation handler sets the control's InterpolationMode, redraws, and checks
        /// only its own menu item, leaving the other five unchecked. With no images, both the mode
        /// and the menu are left alone.
        /// </summary>
        private void InterpolationNNMnu_Click(System.Object sender, System.EventArgs e)
        {
            if (imageCount == 0) return;
            InterpolationMode = InterpolationMode.NearestNeighbor;
            viewWindow.Invalidate();
            InterpolationNNMnuItem.Checked = true;
            InterpolationBiCubeMnuItem.Checked = false;
            InterpolationBiLinMnuItem.Checked = false;
            InterpolationLowMnuItem.Checked = false;
            InterpolationDefaultMnuItem.Checked = false;
            InterpolationHighMnuItem.Checked = false;
        }

        private void InterpolationBiLinMnuItem_Click(System.Object sender, System.EventArgs e)
        {
            if (imageCount == 0) return;
            // HighQualityBilinear, following the same single-checked-item pattern.
            InterpolationMode = InterpolationMode.HighQualityBilinear;
            viewWindow.Invalidate();
            InterpolationNNMnuItem.Checked = false;
            InterpolationBiCubeMnuItem.Checked = false;
            InterpolationBiLinMnuItem.Checked = true;
            InterpolationLowMnuItem.Checked = false;
            InterpolationDefaultMnuItem.Checked = false;
            InterpolationHighMnuItem.Checked = false;
        }

        private void InterpolationBiCubeMnuItem_Click(System.Object sender, System.EventArgs e)
        {
            if (imageCount == 0) return;
            // HighQualityBicubic, following the same single-checked-item pattern.
            InterpolationMode = InterpolationMode.HighQualityBicubic;
            viewWindow.Invalidate();
            InterpolationNNMnuItem.Checked = false;
            InterpolationBiCubeMnuItem.Checked = true;
            InterpolationBiLinMnuItem.Checked = false;
            InterpolationLowMnuItem.Checked = false;
            InterpolationDefaultMnuItem.Checked = false;
            InterpolationHighMnuItem.Checked = false;
        }

        private void InterpolationDefaultMnuItem_Click(System.Object sender, System.EventArgs e)
        {
            if (imageCount == 0) return;
            // InterpolationMode.Default, following the same single-checked-item pattern.
            InterpolationMode = InterpolationMode.Default;
            viewWindow.Invalidate();
            InterpolationNNMnuItem.Checked = false;
            InterpolationBiCubeMnuItem.Checked = false;
            InterpolationBiLinMnuItem.Checked = false;
            InterpolationLowMnuItem.Checked = false;
            InterpolationDefaultMnuItem.Checked = true;
            InterpolationHighMnuItem.Checked = false;
        }

        private void InterpolationLowMnuItem_Click(System.Object sender, System.EventArgs e)
        {
            if (imageCount == 0) return;
            // InterpolationMode.Low, following the same single-checked-item pattern.
            InterpolationMode = InterpolationMode.Low;
            viewWindow.Invalidate();
            InterpolationNNMnuItem.Checked = false;
            InterpolationBiCubeMnuItem.Checked = false;
            InterpolationBiLinMnuItem.Checked = false;
            InterpolationLowMnuItem.Checked = true;
            InterpolationDefaultMnuItem.Checked = false;
            InterpolationHighMnuItem.Checked = false;
        }

        private void InterpolationHighMnuItem_Click(System.Object sender, System.EventArgs e)
        {
            if (imageCount == 0) return;
            // InterpolationMode.High, following the same single-checked-item pattern.
            InterpolationMode = InterpolationMode.High;
            viewWindow.Invalidate();
            InterpolationNNMnuItem.Checked = false;
            InterpolationBiCubeMnuItem.Checked = false;
            InterpolationBiLinMnuItem.Checked = false;
            InterpolationLowMnuItem.Checked = false;
            InterpolationDefaultMnuItem.Checked = false;
            InterpolationHighMnuItem.Checked = true;
        }

        // storage of the BlendWithOrig, BlendWithClipboard and BlendWithLastEdit command events
        private EventHandler l, m, n;
            /// <summary>
            /// Same combine/remove storage as ImageModifiedInternally, keeping the handler chain in
            /// l.
            /// </summary>
            public event EventHandler BlendWithOrigCommandHandler
        {
            add
            {
                EventHandler _BlendWithOrigMnuItemClickedEventPrev = l;
                EventHandler _BlendWithOrigMnuItemClickedEventWeak = (EventHandler)System.Delegate.Combine(_BlendWithOrigMnuItemClickedEventPrev, value);
                l = _BlendWithOrigMnuItemClickedEventWeak;
            }
            remove
            {
                EventHandler _BlendWithOrigMnuItemClickedEventPrev = l;
                EventHandler _BlendWithOrigMnuItemClickedEventWeak = (EventHandler)System.Delegate.Remove(_BlendWithOrigMnuItemClickedEventPrev, value);
                l = _BlendWithOrigMnuItemClickedEventWeak;
            }
        }

        /// <summary>
        /// The menu item does no blending itself; it only raises BlendWithOrigCommandHandler to any
        /// subscribers.
        /// </summary>
        private void BlendWithOrigMnuItem_Click(System.Object sender, System.EventArgs e)
        {
            if (l != null)
                l(this, new EventArgs());
        }

        /// <summary>
        /// Same accessor pattern, keeping the handler chain in m.
        /// </summary>
        public event EventHandler BlendWithClipboardCommandHandler
        {
            add
            {
                EventHandler _BlendWithClipboardMnuItemClickedEventPrev = m;
                EventHandler _BlendWithClipboardMnuItemClickedEventWeak = (EventHandler)System.Delegate.Combine(_BlendWithClipboardMnuItemClickedEventPrev, value);
                m = _BlendWithClipboardMnuItemClickedEventWeak;
            }
            remove
            {
                EventHandler _BlendWithClipboardMnuItemClickedEventPrev = m;
                EventHandler _BlendWithClipboardMnuItemClickedEventWeak = (EventHandler)System.Delegate.Remove(_BlendWithClipboardMnuItemClickedEventPrev, value);
                m = _BlendWithClipboardMnuItemClickedEventWeak;
            }
        }

        /// <summary>
        /// Only relays the click to BlendWithClipboardCommandHandler subscribers, if any.
        /// </summary>
        private void BlendWithClipboardMnuItem_Click(System.Object sender, System.EventArgs e)
        {
            if (m != null)
                m(this, new EventArgs());
        }

        /// <summary>
        /// Same accessor pattern, keeping the handler chain in n.
        /// </summary>
        public event EventHandler BlendWithLastEditCommandHandler
        {
            add
            {
                EventHandler _BlendWithLastEditMnuItemClickedEventPrev = n;
                EventHandler _BlendWithLastEditMnuItemClickedEventWeak = (EventHandler)System.Delegate.Combine(_BlendWithLastEditMnuItemClickedEventPrev, value);
                n = _BlendWithLastEditMnuItemClickedEventWeak;
            }
            remove
            {
                EventHandler _BlendWithLastEditMnuItemClickedEventPrev = n;
                EventHandler _BlendWithLastEditMnuItemClickedEventWeak = (EventHandler)System.Delegate.Remove(_BlendWithLastEditMnuItemClickedEventPrev, value);
                n = _BlendWithLastEditMnuItemClickedEventWeak;
            }
        }

        /// <summary>
        /// Only relays the click to BlendWithLastEditCommandHandler subscribers, if any.
        /// </summary>
        private void BlendWithLastEditMnuItem_Click(System.Object sender, System.EventArgs e)
        {
            if (n != null)
                n(this, new EventArgs());
        }

        private void imgWnd_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {

        }

        /// <summary>
        /// Records Control and Shift as held so viewWindow_PreviewKeyDown can choose how the arrow
        /// keys act; viewWindow_OnKeyUp clears the same flags.
        /// </summary>
        private void viewWindow_OnKeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.ControlKey:
                    gControlKeyDown = true;
                    break;
                case Keys.ShiftKey:
                    gShiftKeyDown = true;
                    break;
            }
        }

        private void viewWindow_OnKeyUp(System.Object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.ControlKey:
                    gControlKeyDown = false;
                    break;
                case Keys.ShiftKey:
                    gShiftKeyDown = false;
                    break;
            }
        }

        /// <summary>
        /// With a selection on layer 0, arrow keys edit it; otherwise they pan layer 0's viewport
        /// by one pixel. Control is tested before Shift, so with both held the Control behaviour
        /// applies.
        /// </summary>
        private void viewWindow_PreviewKeyDown(System.Object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            Keys keyCode;

            if (imageCount == 0) return;
            if (imageLst[0].selectionExists)
            {
                keyCode = e.KeyCode;
                switch (keyCode)
                {
                    // Plain Right widens the selection by 1 while X + Width is inside the bitmap;
                    // e.g. X 10, Width 50 in a 100-wide bitmap gives Width 51. Control moves the
                    // left edge right, never leaving a width below 2. Shift slides the whole
                    // rectangle right under the same edge test.
                    case Keys.Right:
                        if ((!gControlKeyDown) && (!gShiftKeyDown))
                        {
                            if (imageLst[0].bitmapSelectionRectangle.Width + imageLst[0].bitmapSelectionRectangle.X < imageLst[0].wrap.Bitmap.Width)
                                imageLst[0].bitmapSelectionRectangle.Width = imageLst[0].bitmapSelectionRectangle.Width + 1;
                        }
                        else if (gControlKeyDown)
                        {
                            if (imageLst[0].bitmapSelectionRectangle.Width > 2)
                            {
                                imageLst[0].bitmapSelectionRectangle.X = imageLst[0].bitmapSelectionRectangle.X + 1;
                                imageLst[0].bitmapSelectionRectangle.Width = imageLst[0].bitmapSelectionRectangle.Width - 1;
                            }
                        }
                        else if (gShiftKeyDown)
                        {
                            if (imageLst[0].bitmapSelectionRectangle.Width + imageLst[0].bitmapSelectionRectangle.X < imageLst[0].wrap.Bitmap.Width)
                                imageLst[0].bitmapSelectionRectangle.X = imageLst[0].bitmapSelectionRectangle.X + 1;
                        }
                        viewWindow.Invalidate();
                        return;
                    // Plain Left grows the selection leftwards (X down by 1, Width up by 1) while
                    // X > 0. Control trims the right side by 1 while Width > 2. Shift slides the
                    // rectangle left by 1 while X > 0.
                    case Keys.Left:
                        if ((!gControlKeyDown) && (!gShiftKeyDown))
                        {
                            if (imageLst[0].bitmapSelectionRectangle.X > 0)
                            {
                                imageLst[0].bitmapSelectionRectangle.X = imageLst[0].bitmapSelectionRectangle.X - 1;
                                imageLst[0].bitmapSelectionRectangle.Width = imageLst[0].bitmapSelectionRectangle.Width + 1;
                            }
                        }
                        else if (gControlKeyDown)
                        {
                            if (imageLst[0].bitmapSelectionRectangle.Width > 2)
                                imageLst[0].bitmapSelectionRectangle.Width = imageLst[0].bitmapSelectionRectangle.Width - 1;
                        }
                        else if (gShiftKeyDown)
                        {
                            if (imageLst[0].bitmapSelectionRectangle.X > 0)
                                imageLst[0].bitmapSelectionRectangle.X = imageLst[0].bitmapSelectionRectangle.X - 1;
                        }
                        viewWindow.Invalidate();
                        return;
                    // Up mirrors Left on the vertical axis: plain extends the top edge upwards,
                    // Control trims the bottom while Height > 2, and Shift moves the rectangle up
                    // while Y > 0.
                    case Keys.Up:
                        if ((!gControlKeyDown) && (!gShiftKeyDown))
                        {
                            if (imageLst[0].bitmapSelectionRectangle.Y > 0)
                            {
                                imageLst[0].bitmapSelectionRectangle.Y = imageLst[0].bitmapSelectionRectangle.Y - 1;
                                imageLst[0].bitmapSelectionRectangle.Height = imageLst[0].bitmapSelectionRectangle.Height + 1;
                            }
                        }
                        else if (gControlKeyDown)
                        {
                            if (imageLst[0].bitmapSelectionRectangle.Height > 2)
                                imageLst[0].bitmapSelectionRectangle.Height = imageLst[0].bitmapSelectionRectangle.Height - 1;
                        }
                        else if (gShiftKeyDown)
                        {
                            if (imageLst[0].bitmapSelectionRectangle.Y > 0)
                                imageLst[0].bitmapSelectionRectangle.Y = imageLst[0].bitmapSelectionRectangle.Y - 1;
                        }
                        viewWindow.Invalidate();
                        return;
                    // Down mirrors Right: plain adds a row at the bottom while Y + Height is below
                    // the bitmap height, Control drops the top row while Height > 2, and Shift
                    // moves the rectangle down one row.
                    case Keys.Down:
                        if ((!gControlKeyDown) && (!gShiftKeyDown))
                        {
                            if (imageLst[0].bitmapSelectionRectangle.Height + imageLst[0].bitmapSelectionRectangle.Y < imageLst[0].wrap.Bitmap.Height)
                                imageLst[0].bitmapSelectionRectangle.Height = imageLst[0].bitmapSelectionRectangle.Height + 1;
                        }
                        else if (gControlKeyDown)
                        {
                            if (imageLst[0].bitmapSelectionRectangle.Height > 2)
                            {
                                imageLst[0].bitmapSelectionRectangle.Y = imageLst[0].bitmapSelectionRectangle.Y + 1;
                                imageLst[0].bitmapSelectionRectangle.Height = imageLst[0].bitmapSelectionRectangle.Height - 1;
                            }
                        }
                        else if (gShiftKeyDown)
                        {
                            if (imageLst[0].bitmapSelectionRectangle.Height + imageLst[0].bitmapSelectionRectangle.Y < imageLst[0].wrap.Bitmap.Height)
                                imageLst[0].bitmapSelectionRectangle.Y = imageLst[0].bitmapSelectionRectangle.Y + 1;
                        }
                        viewWindow.Invalidate();
                        return;
                }
                // Other keys are ignored while a selection exists, so they never pan the view.
                return;
            }

            keyCode = e.KeyCode;
            switch (keyCode)
            {
                // Without a selection, the viewport offset moves opposite to the arrow: Right
                // lowers vpLocation.X by 1, Left raises it, Up raises Y and Down lowers it, each
                // followed by a redraw.
                case Keys.Right:
                    imageLst[0].view.vpLocation = new Point(imageLst[0].view.vpLocation.X - 1, imageLst[0].view.vpLocation.Y);
                    viewWindow.Invalidate();
                    return;
                case Keys.Left:
                    imageLst[0].view.vpLocation = new Point(imageLst[0].view.vpLocation.X + 1, imageLst[0].view.vpLocation.Y);
                    viewWindow.Invalidate();
                    return;
                case Keys.Up:
                    imageLst[0].view.vpLocation = new Point(imageLst[0].view.vpLocation.X, imageLst[0].view.vpLocation.Y + 1);
                    viewWindow.Invalidate();
                    return;
                case Keys.Down:
                    imageLst[0].view.vpLocation = new Point(imageLst[0].view.vpLocation.X, imageLst[0].view.vpLocation.Y - 1);
                    viewWindow.Invalidate();
                    return;
            }
        }
        #endregion Interpolation handlers
    }
}
