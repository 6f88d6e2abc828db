using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace MyLibrary
{
    /// <summary>
    /// The values are byte offsets inside a 24-bit pixel, which is stored blue, green, red in
    /// memory. xyByte, GetColorLayer and GetPixel index with them.
    /// </summary>
    public enum ColorLayer
    {
        Red =2,
        Green =1,
        Blue =0
    };

    public struct RGBColor
    {
        public byte Red; 
        public byte Green;
        public byte Blue;
    }

  public enum RGBOrdering
	{
		R_G_B_Order,
		B_G_R_Order
	}

  /// <summary>
  /// Same blue, green, red byte offsets as ColorLayer, usable where an int is needed.
  /// </summary>
  public struct RGBLayout
  {
    public const int Red = 2;
    public const int Green = 1;
    public const int Blue = 0;
  }
  public struct RGBALayout
  {
    private const int Red = 3;
    private const int Green = 2;
    private const int Blue = 1;
    private const int Alpha = 0;
  }

    /// <summary>
    /// BitmapPlusRGB is intended to manipulate RGB 3 bytes per pixel BITMAP
    /// </summary>
  unsafe public class BitmapPlusRGB:BitmapPlus
  {
    private BitmapPlusRGB() 
    {
    }

    /// <summary>
    /// A reference to the given Bitmap is kept, so pixel writes through this wrapper change that
    /// Bitmap, and ReleaseBitmap disposes it.
    /// </summary>
    public BitmapPlusRGB(Bitmap bmInstance) : base (bmInstance)
    {
      thisBitmap = bmInstance;
      bmIsNull = false;
      GatherBitmapInfo();
    }

    /// <summary>
    /// All pointer arithmetic in this class steps 3 bytes per pixel.
    /// </summary>
    protected internal override short getBytesPerPixel()
    {
      return 3;
    }

    protected internal override PixelFormat GetPixelFormat()
    {
      return thisBitmap.PixelFormat;
    }

    /// <summary>
    /// Gets the pointer to the first pixel in the bitmap, an entry point
    /// to iterate with NextPixel();
    /// </summary>
    /// <returns></returns>
    public byte* FirstPixel()
    {
      // The lock is taken ReadWrite and stays held until NextPixel returns null.
      if (!isLocked)
        Lock( ImageLockMode.ReadWrite);
			currPixel = this.ptrScan0;
      currPxlNum = 0;
      return currPixel;
    }
    /// <summary>
    /// gets the Next pixel in the bitmap during iteration. Automaticly unlocks
    /// the bitmap if the last pixel is reached.
    /// </summary>
    /// <returns></returns>
    public byte* NextPixel()
    {
      currPxlNum  ++;
      // When the counter reaches a multiple of the width, the row's padding bytes are skipped
      // before the +3 below, so the pointer lands on the next row's first pixel. Example: with 5
      // pixels per row and 1 padding byte, pixel 4 sits at byte 12, and 12 + 1 + 3 = 16 is the
      // start of row 1.
      if (currPxlNum % imgWidthPxls == 0)
      {
        currPixel += this.LinePadding;
      }
      // After the last pixel the bitmap is unlocked and null is returned. Every caller loops until
      // null, so callers must not dereference after that.
      if (currPxlNum == imgSzPxls)
      {
        this.UnLock();
        return null;
      }
      currPixel +=3;
      return currPixel;
    }

    /// <summary>
    /// Adjusts the gamma Red Green and Blue levels of the color bitmap by the
    /// percentage of gamma, gamma 1.0 = no change, 0.5 lowers the amount of color
    /// Red Green and Blue of each pixel by a percentage.
    /// </summary>
    /// <param name="newGamma">Gamma percension, 0.5 = 50% lower color val</param>
    /// <returns>New Gamma adjusted BitmapPlusRGB</returns>
    public BitmapPlusRGB GammaAdjust(float  newGamma )
    {
      ImageAttributes ia = new ImageAttributes();
      ia.SetGamma(newGamma);
      
      Bitmap dest = new Bitmap(this.Width, this.Height, this.PixelFormat);
      Graphics g = Graphics.FromImage(dest);
      Rectangle xy = new Rectangle(new Point(0,0), new Size(this.Width, this.Height));
      g.DrawImage(this.Bitmap, xy, 0,0, Width, Height, GraphicsUnit.Pixel, ia);
      BitmapPlusRGB bmp = new BitmapPlusRGB(dest);
      return bmp;
    }

    #region Brightness Contrast adjustement
    /// <summary>
    /// expects 0-255 range for brigntness and 0-100 percentage for contrast
    /// </summary>
    /// <param name="brightness"></param>
    /// <param name="contrast"></param>
    /// <returns></returns>
    public BitmapPlusRGB BrightnessContrastAdjust(int brightness, int contrast)
    {
      // Contrast is a percentage added to 100. 0 gives a factor of 1.0, 100 gives 2.0 and -50
      // gives 0.5.
      float contrastLvl = (100 + contrast) / 100.0f;
      int adjustby = brightness + 128;
      byte[] lut = new byte[256];
      float f = 0.0f;
      int bOut = 0;
      for (int i = 0; i < 256; i++)
      {
        // Values are stretched around mid-grey 128 and then shifted by brightness. Example:
        // contrast 50, brightness 0, input 200 gives 72 × 1.5 + 128 = 236.
        f = (i - 128.0f) * contrastLvl;
        bOut = (int)(f + adjustby);
        // Clamping keeps the byte cast from wrapping. Without it 300 would become 44.
        if (bOut > 255)
        {
          bOut = 255;
        }
        if (bOut < 0)
        {
          bOut = 0;
        }
        lut[i] = (byte)bOut;
      }

      Bitmap bm = new Bitmap(Width, Height, pixel_format);
      BitmapPlusRGB bmp = new BitmapPlusRGB(bm);

      byte* LutBmp = this.FirstPixel();
      byte* nxtPxl = bmp.FirstPixel();

      while (LutBmp != null)
      {
        *nxtPxl++ = lut[*LutBmp++]; //blue
        *nxtPxl++ = lut[*LutBmp++]; //green
        *nxtPxl = lut[*LutBmp];  //red
        // The increments above move only local copies. NextPixel advances from its own stored
        // position, 3 bytes past the pixel start. Both bitmaps have the same pixel count, so both
        // iterators return null together.
        LutBmp = NextPixel();
        nxtPxl = bmp.NextPixel();
      }

      return bmp;
    }
    #endregion

    #region Get gray scale functions
    /// <summary>
    /// Returns 8 bit grayscale array from the parent bitmap
    /// </summary>
    public byte[] ToGrayScaleArr()
    {
      byte[] arrGray = new byte[1];
      if (this.Bitmap == null)
        return arrGray;
      PerformanceClock pc = new PerformanceClock();
      pc.Start();
      // The output has one byte per pixel, row after row, with no row padding.
      arrGray = new byte[this.Width * this.Height];
      this.Lock(ImageLockMode.ReadOnly);
      byte* pSrc = p_Y_Ptr(0);
      byte* pDest = pSrc;
      byte byVal = 0;
      int iWidth = Width;
      int iHeight = Height;
      int iSrcPadding = imgWidthBytesPadded;
      int iEndOfRowPadding = alignmentPadding;
      int iYDestIndx, iYDestSrc, iYDestSrcRow;
      iYDestIndx = 0;
      iYDestSrc = 1;
      iYDestSrcRow = 2;
      for (int iy = 0; iy < iHeight; iy++)
      {
        for (int ix = 0; ix < iWidth; ix++)
        {
          // The weights for blue, green and red sum to 1.0, so the result never exceeds 255.
          // Example: pure red 255 gives 76 after truncation.
          byVal = (byte)((double)(pSrc[iYDestIndx]) * 0.114 + (double)(pSrc[iYDestSrc]) * 0.587 + (double)(pSrc[iYDestSrcRow]) * 0.299);
          arrGray[iy * iWidth + ix] = byVal;
          pSrc += 3;
        }
        //ON END OF ROW   
        pSrc += iEndOfRowPadding;
      }//end for
      UnLock();
      StopWatch( pc);
      return arrGray;
    }//end ToGrayScaleArr()

    /// <summary>
    /// Returns the black and white copy of the bitmap, try converting to
    /// gray scale first!, then return new bitmap.
    /// </summary>
    public BitmapPlusRGB ChangeToGreyColors()
    {
      PerformanceClock pc = new PerformanceClock();
      pc.Start();
      Bitmap bW = new Bitmap(this.Width, this.Height, this.pixel_format);
      BitmapPlusRGB BW = new BitmapPlusRGB(bW);
      BW.Lock(ImageLockMode.ReadWrite);

      if (!isLocked)
        Lock( ImageLockMode.ReadOnly);
      int row = 0;
      int x = 0;
      byte* ptrSource = p_Y_Ptr(row);
      byte* ptrBW = BW.p_Y_Ptr(row);

      do //begin converting to monochrome
      {
        byte byVal = (byte)((double)(*ptrSource) * 0.114 + (double)(*(ptrSource + 1)) * 0.587 + (double)(*(ptrSource + 2)) * 0.299);
        *ptrBW = *(ptrBW + 1) = *(ptrBW + 2) = byVal;
        x++;
        ptrBW += 3;
        ptrSource += 3;
        if (x == this.imgWidthPxls)
        {
          x = 0;
          row++;
          // Each row restarts from its row pointer, which skips the padding. After the last row
          // the pointers are computed but never read.
          ptrBW = BW.p_Y_Ptr(row);
          ptrSource = p_Y_Ptr(row);
        }
      } while (row != this.imgHeightPxls);

      UnLock();
      BW.UnLock();
      StopWatch(pc);
      return BW;
    }

    /// <summary>
    /// Make a new bitmap with copy of one color layer. other layers will contain
    /// garbage.
    /// </summary>
    /// <param name="layer">which layer should the new bitmap contain</param>
    public BitmapPlusRGB GetColorLayer(ColorLayer layer)
    {
      PerformanceClock pc = new PerformanceClock();
      pc.Start();
      int iLayer = (int)layer;
      
      byte* ptrSrc = this.FirstPixel();
      Bitmap bmLayer = new Bitmap(this.Width, this.Height, this.pixel_format);
      BitmapPlusRGB bmpLayer = new BitmapPlusRGB(bmLayer);
      byte* ptrLayer = bmpLayer.FirstPixel();
      while (ptrSrc != null)
      {
        // Only the chosen channel is copied. The other two keep the new Bitmap's contents.
        ptrLayer[iLayer] = ptrSrc[iLayer];
        ptrSrc = this.NextPixel();
        ptrLayer= bmpLayer.NextPixel();
      }
      StopWatch(pc);
      return bmpLayer;
    }
    #endregion

    #region PtrData Access Functions
    /// <summary>
    /// gets the pointer to a certain pixel in the bitmap
    /// that starts in the top left coners y is up and x is to the right
    /// </summary>
    /// <param name="x">is in bytes not pixels</param>
    /// <param name="y"></param>
    /// <returns></returns>
    public byte* pxyPtr(int x, int y)
    {
      // x is multiplied by 3, so it counts pixels. Example: x = 2, y = 1 with a 12-byte stride
      // gives offset 18. No bounds or lock checks are made here or in the other accessors.
      return (ptrScan0 + y * imgWidthBytesPadded + x * 3);
    }
    public byte* p_Y_Ptr(int y)
    {
      return (ptrScan0 + y * imgWidthBytesPadded);
    }

    /// <summary>
    /// clrElement 0, 1 and 2 select blue, green and red.
    /// </summary>
    public byte xyByte(int x, int y, int clrElement)
    {
      return *(ptrScan0 + y * imgWidthBytesPadded + x * 3 + clrElement);
    }

    public RGBColor GetPixel(int x, int y)
    {
      RGBColor rgb;
      byte* ptr = ptrScan0 + y * imgWidthBytesPadded + x * 3;
      rgb.Blue = *(ptr);
      rgb.Green = *(ptr + 1);
      rgb.Red = *(ptr + 2);
      return rgb;
    }

    /// <summary>
    /// Sets pixel value based on struct RBGColor
    /// </summary>
    public void SetPixel(int x, int y, RGBColor rgb)
    {
      byte* ptr = ptrScan0 + y * imgWidthBytesPadded + x * 3;
      *(ptr) = rgb.Blue;
      *(ptr+1) = rgb.Green;
      *(ptr + 2) = rgb.Red;
    }

    /// <summary>
    /// The casts keep only the low byte, so 256 becomes 0 and -1 becomes 255.
    /// </summary>
    public void SetPixel(int x, int y, int r, int g, int b)
    {
      byte* ptr = ptrScan0 + y * imgWidthBytesPadded + x * 3;
      *(ptr +2) = (byte) r;
      *(ptr +1) = (byte) g;
      *(ptr) = (byte) b;
    }

    public void SetPixel(int x, int y, System.Drawing.Color c)
    {
      byte* ptr = ptrScan0 + y * imgWidthBytesPadded + x * 3;
      *(ptr + 2) = c.R;
      *(ptr + 1) = c.G;
      *(ptr) = c.B;
    }
    /// <summary>
    /// Gets the pointer to the first element in the array, item 0,
    /// for Blue byte color val.
    /// </summary>
    public byte* pxyPtrBlue(int x, int y)
    {
      return (ptrScan0 + y * imgWidthBytesPadded + x * 3);
    }
    /// <summary>
    /// Gets the pointer to the second element in the array, item 1,
    /// for Green byte color val.
    /// </summary>
    public byte* pxyPtrGreen(int x, int y)
    {
      return (ptrScan0 + y * imgWidthBytesPadded + x * 3 + 1);
    }
    /// <summary>
    /// Gets the pointer to the third element in the array, item 2,
    /// for Red byte color val.
    /// </summary>
    public byte* pxyPtrRed(int x, int y)
    {
      return (ptrScan0 + y * imgWidthBytesPadded + x * 3 + 2);
    }
    #endregion

    #region GetScanLine(s)
    /// <summary>
    /// The row is copied without its padding. When no bitmap is held, a one-byte array and a count
    /// of 0 are returned.
    /// </summary>
    public int GetScanLine(int lineNo, out byte [] RGBs)
    {
      if (bmIsNull)
      {
        RGBs = new byte[1];
        return 0;
      }
      RGBs = new byte[imgWidthBytes];
      byte* ptrSrc = pxyPtrBlue(0, lineNo);
      for (int i = 0; i < imgWidthBytes; i++)
      {
        RGBs[i] = *ptrSrc++;
      }
      return imgWidthBytes;
    }
    public override byte[] GetScanLine(int lineNo)
    {
      byte[] RGBs = new byte[imgWidthBytes];
      byte* ptrSrc = p_Y_Ptr(lineNo);
      for (int i = 0; i < imgWidthBytes; i++)
      {
        RGBs[i] =  *ptrSrc++;
      }
      return RGBs;
    }//end GetScanLine
    #endregion 

    /// <summary>
    /// creates a new bitmap by portion from the original image,
    /// set cropright and cropbottow back to zeroto use portion
    /// </summary>
    /// <param name="cropLeft"></param>
    /// <param name="cropTop"></param>
    /// <param name="cropRight"></param>
    /// <param name="cropBottom"></param>
    /// <returns></returns>
    public override BitmapPlus Portion(int cropLeft, int cropTop, int cropRight, int cropBottom)
    {
      PerformanceClock pc = new PerformanceClock();
      pc.Start();
      // The crop values are margins from each edge. Example: width 100, left 10, right 20 gives
      // 70.
      Rectangle r = new Rectangle(cropLeft, cropTop, this.Width - cropRight - cropLeft, this.Height - cropBottom - cropTop);
      int newWidth = this.Width - cropRight - cropLeft;
      int newHeight = this.Height - cropBottom - cropTop;
      int bytesPerPixel = this.getBytesPerPixel();
      Bitmap newbm = new Bitmap(newWidth, newHeight, this.pixel_format);
      BitmapPlusRGB newBMP = new BitmapPlusRGB(newbm);
      int row = 0;
      if (!isLocked)
        this.Lock(ImageLockMode.ReadOnly);
      newBMP.Lock(ImageLockMode.ReadWrite);
      byte* ptrOld = this.pxyPtr(cropLeft,cropTop);
      byte* ptrNew = newBMP.pxyPtr(0,0);
      int x = 0;
      while (row < newHeight)
      {
        *ptrNew++ = *ptrOld++;
        x++;
        // x counts bytes, so a row ends after newWidth × 3 copies.
        if (x == newWidth*bytesPerPixel)//end of new image row
        {
          x = 0;
          row++;
          ptrNew = newBMP.p_Y_Ptr(row);
          // The source restarts at cropLeft on the next row, which skips the right margin and the
          // padding.
          ptrOld = this.pxyPtr(cropLeft,cropTop +row); //we need to start copying one row lower and one portion to the right
        }
      }
      this.UnLock();
      newBMP.UnLock();
      StopWatch(pc);
      return newBMP;
    }
    public BitmapPlusRGB ArrayToBitmap(byte[,,] pxData, RGBOrdering order)
    {
      PerformanceClock pc = new PerformanceClock();
      pc.Start();
      // The array is indexed [row, column, channel]. The size comes from the array, the pixel
      // format from this bitmap.
      int height = pxData.GetLength(0);
      int width = pxData.GetLength(1);
      BitmapPlusRGB newbm = new BitmapPlusRGB( new Bitmap(width, height, this.pixel_format));
      newbm.Lock(ImageLockMode.ReadWrite);
      byte* ptrData;
			for (int iy = 0; iy < height; iy++)
			{
				ptrData = newbm.p_Y_Ptr(iy);
				for (int ix = 0; ix < width; ix++)
				{
					// In R_G_B_Order element 0 is red, so the channels are written in reverse to
					// match memory order. B_G_R_Order is copied as is.
					if (order == RGBOrdering.R_G_B_Order)
					{
						for (int i = 2; i >= 0; i--)
						{
							*ptrData++ = pxData[iy, ix, i];
						}
					}
					else
					{
						for (int i = 0; i < 3; i++)
						{
							*ptrData++ = pxData[iy, ix, i];
						}
					}
				}

			}
      StopWatch(pc);
      newbm.UnLock();
      return newbm;
    }
 
    /// <summary>
    /// scans the bitmap and makes a BGR copy in array [rows][pixels][3]
    /// </summary>
    public byte[,,] BitmapToArray(RGBOrdering byteOrder)
    {
      PerformanceClock pc = new PerformanceClock();
      pc.Start();
      if (!isLocked)
        this.Lock(ImageLockMode.ReadOnly);
      // With R_G_B_Order element 0 receives red and with B_G_R_Order it receives blue, so
      // ArrayToBitmap with the same ordering rebuilds the image.
      int xRed432 = 2, xGreen= 1, xBlue210= 0;
      if (byteOrder == RGBOrdering.B_G_R_Order) 
      {
        xRed432 = 0;
        xGreen = 1;
        xBlue210 = 2;
      }
      byte[,,] fromBmp = new byte[this.imgHeightPxls, this.imgWidthPxls, 3];
      byte* ptrData = pxyPtr(0,0);
      int row = 0, x=0;
      while (row < imgHeightPxls)
      {
        fromBmp[row, x, 0] = *(ptrData + xRed432);
        fromBmp[row, x, 1] = *(ptrData + xGreen);
        fromBmp[row, x, 2] = *(ptrData + xBlue210);
        ptrData += 3;
        x++;
        if (x == imgWidthPxls) 
        {
          x = 0;
          row++;
          ptrData = p_Y_Ptr(row);
        } 
      }
      this.UnLock();
      StopWatch(pc);
      return fromBmp;
    }
    
    /// <summary>
    /// Like GetPixel for the entire bitmap
    /// </summary>
    public RGBColor[,] BitmapToRGBs()
    {
      PerformanceClock pc = new PerformanceClock();
      pc.Start();
      if (!isLocked)
        this.Lock(ImageLockMode.ReadOnly);
      int row = 0, x,y;
			x = y = 0;
      // Indexed [row, column], matching GetPixel's channels.
      RGBColor [,]  fromBmp = new RGBColor[imgHeightPxls, imgWidthPxls];
      byte* ptrData = pxyPtr(0,0);
      while (row < imgHeightPxls)
      {
        fromBmp[row,y].Blue = *(ptrData );
        fromBmp[row,y].Green = *(ptrData + 1);
        fromBmp[row,y].Red = *(ptrData + 2);
        y++;
        ptrData += 3;
        if (y == imgWidthPxls) 
        {
          y = 0;
          row++;
          ptrData = p_Y_Ptr(row);
        } 
      }
      this.UnLock();
      StopWatch(pc);
      return fromBmp;
    }

    #region Resample functions
    /// <summary>
    /// Resamples the image by the bilinear interpolation algorithm
    /// </summary>
    /// <param name="newWidth">new image width in pixels</param>
    /// <param name="newHeight">new image height in pixels</param>
    /// <returns>new, resampled image</returns>
    public BitmapPlusRGB BilinearResample(int newWidth, int newHeight)
    {
      PerformanceClock pc = new PerformanceClock();
      pc.Start();
      float w_ratio, h_ratio;
      float atx_; float aty_;
      int width;
      float w_diff, h_diff; int xx, yy, yyNext, xxStep;
      byte B = 0; byte R = 0; byte G = 0;
      byte* p00 = null, p01 = null, p10 = null, p11 = null;
      byte blueLeft = 0, greenLeft = 0, redLeft = 0;
      byte blueRight = 0, greenRight = 0, redRight = 0;

      // This is the source-to-destination ratio. Example: 100 to 50 pixels gives 2.0, so
      // destination column j samples source column 2j.
      w_ratio = (float)imgWidthPxls / newWidth;
      h_ratio = (float)imgHeightPxls / newHeight;
      width = newWidth;
      if (!isLocked)
        this.Lock(ImageLockMode.ReadOnly);
      BitmapPlusRGB bmpNew = new BitmapPlusRGB(new Bitmap(newWidth, newHeight, pixel_format));
      bmpNew.Lock(ImageLockMode.ReadWrite);
      for (int i = 0; i < newHeight; i++)
      {
        aty_ = i * h_ratio;
        yy = (int)aty_;
        h_diff = aty_ - yy;
        // On the last source row, and in the last source column, the pixel itself stands in for
        // the neighbour that would lie outside the image.
        yyNext = (yy < imgHeightPxls - 1) ? yy + 1 : yy;
        for (int j = 0; j < width; j++)
        {
          atx_ = j * w_ratio;
          xx = (int)atx_;
          w_diff = atx_ - xx;
          xxStep = (xx < imgWidthPxls - 1) ? 3 : 0;

          p00 = pxyPtr(xx, yy);       // top left pixel
          p01 = p00 + xxStep;         // top right pixel
          p10 = pxyPtr(xx, yyNext);   // bottom left pixel
          p11 = p10 + xxStep;         // bottom right pixel

          // Each channel is blended vertically first, on the left and right columns, then
          // horizontally. Example: h_diff 0.25 with top 100 and bottom 200 gives 125. The byte
          // casts truncate.
          redLeft = (byte)(p00[2] * (1 - h_diff) + p10[2] * h_diff);
          greenLeft = (byte)(p00[1] * (1 - h_diff) + p10[1] * h_diff);
          blueLeft = (byte)(p00[0] * (1 - h_diff) + p10[0] * h_diff);

          redRight = (byte)(p01[2] * (1 - h_diff) + p11[2] * h_diff);
          greenRight = (byte)(p01[1] * (1 - h_diff) + p11[1] * h_diff);
          blueRight = (byte)(p01[0] * (1 - h_diff) + p11[0] * h_diff);

          R = (byte)(redLeft * (1 - w_diff) + redRight * w_diff);
          G = (byte)(greenLeft * (1 - w_diff) + greenRight * w_diff);
          B = (byte)(blueLeft * (1 - w_diff) + blueRight * w_diff);

          byte* bmNew = bmpNew.pxyPtr(j,i);
          *bmNew = B;
          *++bmNew = G;
          *++bmNew = R;
        }

      }
      UnLock();
      bmpNew.UnLock();
      StopWatch(pc);
      return bmpNew;
    }
    #endregion

    #region Transform functions 

    public BitmapPlusRGB Mirror()
    {
      Bitmap bmNewSize = new Bitmap(imgWidthPxls, imgHeightPxls, PixelFormat.Format24bppRgb);
      BitmapPlusRGB bmpSameSize = new BitmapPlusRGB(bmNewSize);
      bmpSameSize.Lock(ImageLockMode.ReadWrite);
      bmpSameSize.lockMode = ImageLockMode.ReadWrite;

      if (!isLocked) this.Lock(ImageLockMode.ReadOnly);
      if (!isLocked) this.Lock(ImageLockMode.ReadWrite);
      byte* p, np;
      int row=0, col=0;
      int cntMid = (int) imgWidthPxls >> 1;
      int newCol = 0;
      int wdth = bmpSameSize.Width, hght = bmpSameSize.Height;
      int oldW = this.imgWidthPxls, oldH = this.imgHeightPxls;
      int bppxl = this.getBytesPerPixel();
      do
      {
        p = pxyPtr(col,row);
        // This maps col to width - col - 1. Example: width 5 maps 0 to 4 and 4 to 0.
        newCol = oldW - (col + 1); //mirroring algorithm
        np = bmpSameSize.pxyPtr(newCol, row);
        if (newCol >= 0 && newCol <= wdth) // test that we are contained
        {
          for (int i = 0; i < bppxl; i++)
          {
            *np++ = *p++;
          }
        }
        col++;
        if (col == oldW)//wrap
        {
          col = 0;
          ++row;
        }
      } while (row < oldH);
      bmpSameSize.UnLock();
      this.UnLock();
      return bmpSameSize;
    }//end Mirror

    public BitmapPlusRGB Flip()
    {
      Bitmap bmNewSize = new Bitmap(imgWidthPxls, imgHeightPxls, PixelFormat.Format24bppRgb);
      BitmapPlusRGB bmpSameSize = new BitmapPlusRGB(bmNewSize);
      bmpSameSize.Lock(ImageLockMode.ReadWrite);
      bmpSameSize.lockMode = ImageLockMode.ReadWrite;

      if (!isLocked) this.Lock(ImageLockMode.ReadOnly);
      if (!isLocked) this.Lock(ImageLockMode.ReadWrite);
      byte* p, np;
      int row = 0, col = 0;
      int halfHeight = imgHeightPxls >> 1;
      int newRow = 0;
      int wdth = bmpSameSize.Width, hght = bmpSameSize.Height;
      int oldW = this.imgWidthPxls, oldH = this.imgHeightPxls;
      int bppxl = this.BytesPerPixel;
      do
      {
        p = pxyPtr(col, row);
        // Same mapping for rows. Example: height 5 maps 0 to 4 and 4 to 0.
        newRow = oldH - (row + 1); //mirroring algorithm
        np = bmpSameSize.pxyPtr(col, newRow);
        if (newRow >= 0 && newRow < hght) // test that we are contained
        {
          for (int i = 0; i < bppxl; i++)
          {
            *np++ = *p++;
          }
        }
        col++;
        if (col == oldW)//wrap
        {
          col = 0;
          ++row;
        }
      } while (row < oldH);
      bmpSameSize.UnLock();
      this.UnLock();
      return bmpSameSize;
    }//end Flip

    public BitmapPlusRGB Transpose()
    {
      Bitmap bmNewSize = new Bitmap(imgHeightPxls, imgWidthPxls, PixelFormat.Format24bppRgb);
      BitmapPlusRGB bmpSameSize = new BitmapPlusRGB(bmNewSize);

      if (!isLocked) this.Lock(ImageLockMode.ReadOnly);
      bmpSameSize.Lock(ImageLockMode.ReadWrite);
      byte* p, np;
      int row = 0, col = 0;
      int newRow = 0, newCol = 0;
      int wdth = bmpSameSize.Width, hght = bmpSameSize.Height;
			int oldW = this.imgWidthPxls, oldH = this.imgHeightPxls;
      int bppxl = this.BytesPerPixel;
      do
      {
        p  = pxyPtr(col, row);
        // Pixel (col, row) moves to (row, col). A 3×2 image becomes 2×3.
        newCol = row;
        newRow = col;
        np = bmpSameSize.pxyPtr(newCol, newRow);
        if (newCol < wdth && newRow < hght) // test that we are contained
        {
          for (int i = 0; i < bppxl; i++)
          {
            *np++ = *p++;
          }
        }
        col++;
        if (col == oldW)//wrap
        {
          col = 0;
          ++row;
        }
      } 
      while (row < oldH);
      bmpSameSize.UnLock();
      this.UnLock();
      return bmpSameSize;
    }//end Transpose

    public BitmapPlusRGB RotateRight90()
    {
      // Width and height are swapped for a quarter turn. The result is always Format24bppRgb,
      // whatever the source format.
      Bitmap BMright90 = new Bitmap(imgHeightPxls, imgWidthPxls, PixelFormat.Format24bppRgb);
      Point[] ptsRight90 = new Point[3];
      // DrawImage maps the source's top-left, top-right and bottom-left corners to these three
      // points in that order. Here they land on the destination's top-right, bottom-right and
      // top-left, which turns the picture clockwise.
      ptsRight90[0] = new Point(this.Bitmap.Height, 0); // to become top-left corner
      ptsRight90[1] = new Point(this.Bitmap.Height, this.Bitmap.Width); // to become bottom-left corner
      ptsRight90[2] = new Point(0, 0); // to become top-right corner
      Graphics g = Graphics.FromImage(BMright90);
      g.DrawImage(this.Bitmap, ptsRight90, new Rectangle(0, 0, this.Bitmap.Width, this.Bitmap.Height), GraphicsUnit.Pixel);
      g.Dispose();
      BitmapPlusRGB bRight90 = new BitmapPlusRGB(BMright90);
      return bRight90;
    }

    public BitmapPlusRGB RotateLeft90()
    {
      Bitmap BMLeft90 = new Bitmap(imgHeightPxls, imgWidthPxls, PixelFormat.Format24bppRgb);
      Point[] ptsLeft90 = new Point[3];
      // Source top-left goes to the destination's bottom-left, top-right to its top-left, and
      // bottom-left to its bottom-right, which turns the picture counter-clockwise.
      ptsLeft90[0] = new Point(0, this.Bitmap.Width); // to become top-left corner
      ptsLeft90[1] = new Point(0, 0); // to become bottom-left corner
      ptsLeft90[2] = new Point(this.Bitmap.Height, this.Bitmap.Width); // to become top-right corner
      Graphics g = Graphics.FromImage(BMLeft90);
      g.DrawImage(this.Bitmap, ptsLeft90, new Rectangle(0, 0, this.Bitmap.Width, this.Bitmap.Height), GraphicsUnit.Pixel);
      g.Dispose();
      BitmapPlusRGB bLeft90 = new BitmapPlusRGB(BMLeft90);
      return bLeft90;
    }

    public BitmapPlusRGB Rotate180()
    {
      Bitmap BM180= new Bitmap(imgWidthPxls, imgHeightPxls, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
      Point[] pts180 = new Point[3];
      // Source top-left goes to the destination's bottom-right, top-right to its bottom-left, and
      // bottom-left to its top-right.
      pts180[0] = new Point(this.Bitmap.Width, this.Bitmap.Height); // to become top-left corner
      pts180[1] = new Point(0, this.Bitmap.Height); // to become bottom-left corner
      pts180[2] = new Point(this.Bitmap.Width, 0); // to become top-right corner
      Graphics g = Graphics.FromImage(BM180);
      g.DrawImage(this.Bitmap, pts180, new Rectangle(0, 0, this.Bitmap.Width, this.Bitmap.Height), GraphicsUnit.Pixel);
      g.Dispose();
      BitmapPlusRGB b180 = new BitmapPlusRGB(BM180);
      return b180;
    }
    #endregion

    #region Copy and dispose methods
    public override BitmapPlus DeepCopy()
    {
      return ResampleGDI(Width, Height, InterpolationMode.NearestNeighbor);
    }

    ~BitmapPlusRGB()
    {
    }

    public void ReleaseBitmap()
    {
      if (!this.bmIsNull)
      {
        // The lock is released before the wrapped Bitmap is disposed, so the caller's Bitmap can
        // no longer be used afterwards.
        if (this.isLocked)
        {
          this.UnLock();
        }
        this.thisBitmap.Dispose();
      }
    }
    #endregion

		#region Additional Properties
		public override int BytesPerPixel
    {
      get
      {
        return 3;
      }
    }

    public PixelFormat PixelFormat
    {
      get
      {
        return pixel_format;
      }
    }

    public byte* ptrData
    {
      get
      {
        // The first access locks ReadWrite and leaves the lock held. The caller must call UnLock.
        if (!isLocked)
        {
          Lock( ImageLockMode.ReadWrite);
        }
        return ptrScan0;
      }
    }
    public virtual bool Locked
    {
      get
      {
        return this.isLocked;
      }
    }
    public virtual ImageLockMode LockMode
    {
      get
      {
        return this.lockMode;
      }
    }
    #endregion

    #region Skin color bands functions
    public struct Bands
    {
      public const int ColorBlack= 0x00;
      public const int ColorBand40= 0X21;
      public const int ColorBand80 = 0x4D;
      public const int ColorBand120 = 0X8C;
      public const int ColorBand160 = 0XB4;
      public const int ColorBand200 = 0XDC;
      public const int ColorBandWhite = 0XFA;
      public const int HiSat = 0xAA;
      public const int LoSat = 0x55;
      public const int RSkinLo = 0x85;
      public const int RSkinHi = 0xFF;
      public const int GSkinLo = 0x78;
      public const int GSkinHi = 0xEC;
      public const int BSkinHi = 0xC8;
      public const int BSkinLo = 0x46;
    }
    /// <summary>
    /// These are bit flags stored in element 4 of the info array, and several can be set at once.
    /// </summary>
    public enum BitKey
    {
      ColorDark = 0x01,
      ColorBand80 = 0x02,
      ColorBand120 = 0x04,
      ColorBand160 = 0x08,
      ColorBand200 = 0x10,
      ColorbandWhite = 0x20,
      SkinColor = 0x40,
      SaturationBand = 0x80
    }
    /// <summary>
    /// Converts a bitmap into an array of dimensions [x,y,5] with red, green, blue, and 5 element a bit flag information
    /// change the Bands parameters to calibrate sensitivity, bitmap should be preadjusted to gamma of -0.5 to remove highlights
    /// </summary>
    /// <param name="bitIndex">0 - 255 show bands on image, specify bit index to mask out 0 shows everything</param>
    /// <param name="asInverse">reverse the image bits hide and show</param>
    /// <returns>new image with Skin bands showing or not depending on asInverse</returns>
    public BitmapPlusRGB Convert5ByteToWrapedBM(byte[, ,] arr, byte bitIndex, bool asInverse)
    {
      byte bitTest = 0;
      byte bitTest2 = 0;
      PerformanceClock pc = new PerformanceClock();
      pc.Start();
      // Width comes from array dimension 1 and height from dimension 0.
      Bitmap BM = new Bitmap(arr.GetLength(1), arr.GetLength(0),  System.Drawing.Imaging.PixelFormat.Format24bppRgb);
      BitmapPlusRGB bmp = new BitmapPlusRGB(BM);
      bmp.Lock(ImageLockMode.ReadWrite);
      byte* p = bmp.p_Y_Ptr(0);
      int iPos = 0, iBack=0;
      bool Zero = false;
      while (iBack < bmp.imgHeightPxls)
      {
        // A bitIndex of 0 shows every pixel in its stored colour.
        if (bitIndex == 0) Zero = true;
        if (!Zero)
        {
          // Only the flags selected by bitIndex survive. The chain below leaves bitTest2 non-zero
          // exactly when any selected bit is set.
          bitTest = (byte)(bitIndex & arr[iBack, iPos, 4]);
          bitTest2 = 0;
          if (bitTest > 0)
          {
            bitTest2 = (byte)(bitTest & 0x01);
            if (bitTest2 == 0)
              bitTest2 = (byte)(bitTest & 0x02);
            if (bitTest2 == 0)
              bitTest2 = (byte)(bitTest & 0x04);
            if (bitTest2 == 0)
              bitTest2 = (byte)(bitTest & 0x08);
            if (bitTest2 == 0)
              bitTest2 = (byte)(bitTest & 0x10);
            if (bitTest2 == 0)
              bitTest2 = (byte)(bitTest & 0x20);
            if (bitTest2 == 0)
              bitTest2 = (byte)(bitTest & 0x40);
            if (bitTest2 == 0)
              bitTest2 = (byte)(bitTest & 0x80);
          }
        }
        if ( Zero || (bitTest2 != 0))
        {
          if (!asInverse)
          {
            // Elements 1 to 3 hold blue, green and red, which matches the bitmap's memory order.
            // Every pixel that is not shown this way is written white.
            for (int i = 1; i < 4; i++)
            {
              *p++ = arr[iBack, iPos, i];
            }

          }
          else
          {
            *p++ = 0xff;
            *p++ = 0xff;
            *p++ = 0xff;
          }
        }
        else
        {
          if (asInverse)
          {
            for (int i = 1; i < 4; i++)
            {
              *p++ = arr[iBack, iPos, i];
            }
          }
          else
          {
            *p++ = 0xff;
            *p++ = 0xff;
            *p++ = 0xff;
          }
        }
        iPos++;
        if (iPos == bmp.imgWidthPxls)
        {
          iPos = 0;
          iBack++;
          p = bmp.p_Y_Ptr(iBack);
        }
      }
      bmp.UnLock();
      StopWatch(pc);
      return bmp;
    }


    /// <summary>
    /// Generates a suitable 5 element bit mapped set color localization algorithm 
    /// </summary>
    /// <param name="wrap">parent wrapped bitmapplusRGB to be scanned</param>
    /// <returns>output array with bits set for appropriate bands</returns>
    public byte[,,] Get5ByteInfoArr(BitmapPlusRGB wrap)
    {
      PerformanceClock pc = new PerformanceClock();
      pc.Start();
      // Layout is [row, column, 5]. Element 0 is always 0, elements 1 to 3 are blue, green and
      // red, and element 4 holds the BitKey flags.
      byte[, ,] arrInfo = new byte[wrap.Bitmap.Height, wrap.Bitmap.Width, 5];
      byte sBit;
      // FirstPixel locks the wrapped bitmap and the final NextPixel unlocks it. iX and iY track
      // the array position separately from the pointer.
      byte* ptrPxl = wrap.FirstPixel();
      int iX = 0, iY = 0;
      while (ptrPxl != null)
      {
        int length;
        RGBColor rgb;
        rgb.Blue = *(ptrPxl);
        rgb.Green = *(ptrPxl + 1);
        rgb.Red = *(ptrPxl + 2);
        length = rgb.Blue + rgb.Green + rgb.Red;
       
        length = (int)(length / 3);
        sBit = 0;
        // The band is picked by the largest channel: all channels at or below 77 give 0x01, up to
        // 140 give 0x02, and so on up to 0x20. Example: R200 G150 B100 falls under 220, so it gets
        // 0x08.
        if (rgb.Red <= 77 && rgb.Green <= 77 && rgb.Blue <= 77)
        {
          sBit = 0x01;
        }
        else if (rgb.Red <= 140 && rgb.Green <= 140 && rgb.Blue <= 140)
        {
          sBit = 0x02;
        }
        else if (rgb.Red <= 180 && rgb.Green <= 180 && rgb.Blue <= 180)
        {
          sBit = 0x04;
        }
        else if (rgb.Red <= 220 && rgb.Green <= 220 && rgb.Blue <= 220)
        {
          sBit = 0x08;
        }
        else if (rgb.Red <= 250 && rgb.Green <= 250 && rgb.Blue <= 250)
        {
          sBit = 0x10;
        }
        else
        {
          sBit = 0x20;
        }
        // This is the skin test: red must be the largest channel and above 66, blue below 145, and
        // blue minus green below 30. Example: R200 G150 B100 passes, so with its band bit 0x08 the
        // flags become 0x48.
        if (rgb.Red > rgb.Green && rgb.Red > rgb.Blue && rgb.Red > 66 && rgb.Blue - rgb.Green < 30 && rgb.Blue < 145)
        {
          sBit |= 0x40;
        }
        // A strongly saturated red, green or blue pixel gets 0x80, the one flag bit that neither
        // the bands nor the skin test set.
        if (rgb.Red > 170 && rgb.Blue < 85 && rgb.Green < 85)
        {
          sBit |= 0x80; // R
        }
        else if (rgb.Blue > 170 && rgb.Green < 85 && rgb.Red < 85)
        {
          sBit |= 0x80; // B
        }
        else if (rgb.Green > 170 && rgb.Red < 85 && rgb.Blue < 85)
        {
          sBit |= 0x80; // G
        }

        arrInfo[iY, iX, 0] =0;
        arrInfo[iY, iX, 1] = rgb.Blue;
        arrInfo[iY, iX, 2] = rgb.Green;
        arrInfo[iY, iX, 3] = rgb.Red;
        arrInfo[iY, iX, 4] = sBit;

        iX++;
        if (iX == wrap.imgWidthPxls)
        {
          iX = 0;
          iY++;
        }
        ptrPxl = wrap.NextPixel();
      }
      StopWatch(pc);
      return arrInfo;
    }//end Get5ByteInfoArr
    #endregion
  }//end class BitmapPlusRGB

} //end namespace MyLibrary
