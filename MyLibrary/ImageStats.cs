/*
 * Builds per-image statistics by scanning a 24-bit bitmap one row per call to ProcessScanLine,
 * using the shared "X" and "Y" counters in the process state to resume where the last call
 * stopped. Each pixel is read in blue, green, red order. It is counted into red, green and blue
 * histograms, a grayscale histogram indexed by the Y of its YUV conversion, and a lightness
 * histogram from its HSL conversion. After the last row the bitmap is unlocked, the scanned flag
 * is set and the grayscale histogram is split into shadow, midtone and highlight slices. Until
 * then the average and black-level properties return 0 or false.
 */
namespace MyLibrary
{
    public class ImageStats : ImageScanner
    {
        /// <summary>
        /// One tonal slice of the grayscale histogram; histo is allocated with 256 slots, but only
        /// the first numberOfEntries are filled and read.
        /// </summary>
        public struct PartialHistogram
        {
            public int numberOfEntries;
            public int[] histo;
        }

        public struct HistogramLuminaLayers
        {
            public bool uninitializedValues;
            public double shadowsAve;
            public double midTonesAve;
            public double hiLitesAve;
            public PartialHistogram[] histograms;
            /// <summary>
            /// Copies levels 0..63, 64..191 and 192..255 of a 256-entry grayscale histogram into
            /// the three slices and stores a count-weighted average level for each, leaving it at 0
            /// when a slice holds no pixels. The shadow average weights by index plus one, while
            /// the midtone and highlight averages weight by the actual level. Example: 3 pixels at
            /// level 100 and 1 at level 140 give midTonesAve (300 + 140) / 4 = 110. Requires
            /// histograms to hold three slices whose arrays are already allocated.
            /// </summary>
            public void calculateHistogramSubRanges(int[] fullGSHisto)
            {
                int sh = 0;
                int mid = 1;
                int hi = 2;
                for (int i = 0; i < 64; i++) histograms[sh].histo[i] = fullGSHisto[i];
                histograms[sh].numberOfEntries = 64;
                int aveDivisor = 0;
                double aveProd = 0;
                for (int i = 0; i < histograms[sh].numberOfEntries; i++)
                {
                    if (histograms[sh].histo[i] != 0)
                    {
                        aveProd += ((i + 1) * (histograms[sh].histo[i]));
                        aveDivisor += (histograms[sh].histo[i]);
                    }
                }
                shadowsAve = 0;
                if (aveDivisor != 0)
                    shadowsAve = (double)aveProd / aveDivisor;
                int ndx = 0;
                // ndx restarts at 0, so slot 0 of the midtone slice holds level 64; the weight
                // below adds 64 back to recover the level.
                for (int i = 64; i < 192; i++) histograms[mid].histo[ndx++] = fullGSHisto[i];
                histograms[mid].numberOfEntries = 128;
                aveDivisor = 0;
                aveProd = 0;
                for (int i = 0; i < histograms[mid].numberOfEntries; i++)
                {
                    if (histograms[mid].histo[i] != 0)
                    {
                        aveProd += (((i) + 64) * (histograms[mid].histo[i]));
                        aveDivisor += (histograms[mid].histo[i]);
                    }
                }
                midTonesAve = 0;
                if (aveDivisor != 0)
                    midTonesAve = (double)aveProd / aveDivisor;

                ndx = 0;
                for (int i = 192; i < 256; i++) histograms[hi].histo[ndx++] = fullGSHisto[i];
                histograms[hi].numberOfEntries = 64;

                aveDivisor = 0;
                aveProd = 0;
                for (int i = 0; i < histograms[hi].numberOfEntries; i++)
                {
                    if (histograms[hi].histo[i] != 0)
                    {
                        aveProd += ((i + 192) * (histograms[hi].histo[i]));
                        aveDivisor += (histograms[hi].histo[i]);
                    }
                }
                hiLitesAve = 0;
                if (aveDivisor != 0)
                    hiLitesAve = (double)aveProd / aveDivisor;
            }
        };

        protected BitmapPlusRGB rgbIn = null;

        protected ColorSpace _cs = new ColorSpace();
        protected int[] _rChanHisto;
        protected int[] _bChanHisto;
        protected int[] _gChanHisto;
        protected int[] _gsHisto;
        protected int[] _hslLHisto=null;
        protected double _aveLumina;
        protected double _aveLightness;

        protected bool _bitmapHasBeenScanned;
        //a design question about this histogram is: how much should it expand into significant R,G,B values?
        public HistogramLuminaLayers HistogramSubRanges;

        protected int r;
        protected int b;
        protected int g;
        protected ColorSpace.YUVStruct yuv;
        protected ColorSpace.RGBStruct rgb;
        protected ColorSpace.HSLStruct hsl;

        /// <summary>
        /// Sizes come from the wrapped bitmap, and every histogram gets 256 bins so any byte value,
        /// or a lightness scaled up to 255, indexes within range. The -1 averages mark them as not
        /// yet computed.
        /// </summary>
        public ImageStats(BitmapPlusRGB srcBitmapWraper,ProcessState ps) : base(ps)

        {
            if (srcBitmapWraper != null) this.rgbIn = srcBitmapWraper;
            this.srcHeight = rgbIn.Height;
            this.srcWidth = rgbIn.Width;
            this.nBytes = rgbIn.BytesPerPixel;

            _rChanHisto = new int[256];
            _bChanHisto = new int[256];
            _gChanHisto = new int[256];
            _gsHisto = new int[256];
            _hslLHisto = new int[256];
            _aveLumina = -1;
            _aveLightness = _aveLumina;

            this._bitmapHasBeenScanned = false;

            PartialHistogram shads = new PartialHistogram();
            shads.histo = new int[256];
            shads.numberOfEntries = 0;
            PartialHistogram mids = new PartialHistogram();
            mids.histo = new int[256];
            mids.numberOfEntries = 0;
            PartialHistogram hlites = new PartialHistogram();
            hlites.histo = new int[256];
            hlites.numberOfEntries = 0;

            HistogramSubRanges = new HistogramLuminaLayers();
            // The array elements are structs, so each slice's histo is assigned in place on the
            // array; the local slice copies only supply the allocated arrays.
            HistogramSubRanges.histograms = new PartialHistogram[3];
            HistogramSubRanges.histograms[0].histo = shads.histo;
            HistogramSubRanges.histograms[1].histo = mids.histo;
            HistogramSubRanges.histograms[2].histo = hlites.histo;
            HistogramSubRanges.midTonesAve = 0;
            HistogramSubRanges.shadowsAve =0;
            HistogramSubRanges.hiLitesAve =0;

            HistogramSubRanges.uninitializedValues = true;

        }

        /// <summary>
        /// Reports the share of rows finished; for example, Y = 50 in a 200-row bitmap gives 0.25.
        /// </summary>
        public override float calcProgress()
        {
            float per = 0;
            int y = state.DataCounts.Counters["Y"];

            per = (float)y / (float)(rgbIn.Height);
           
            return per;
        }

        public override void Abort()
        {
            
        }

        public virtual void LockBitmap()
        {
            if (!rgbIn.Locked)
                rgbIn.Lock(System.Drawing.Imaging.ImageLockMode.ReadOnly);
        }

        /// <summary>
        /// Count-weighted mean grayscale level using level plus one, so a scan of only black pixels
        /// yields 1. The first read after the scan caches the result in _aveLumina, where -1 means
        /// not yet computed.
        /// </summary>
        public double AverageLumina
        {
            get
            {
                if (!_bitmapHasBeenScanned) return 0;

                double sum = 0;
                if (_aveLumina != -1) return _aveLumina;

                int div = 0;
                for (int i = 0; i < 256; i++)
                {
                    if (_gsHisto[i] != 0)
                    {
                        div += (_gsHisto[i]);
                        sum += ((_gsHisto[i]) * (i + 1));
                    }
                }
                if (div == 0) _aveLumina = 0;
                else _aveLumina = sum / (double)div;

                return _aveLumina;
            }
        }


        public double AverageLightNess
        {
            get
            {
                if (!_bitmapHasBeenScanned) return 0; 

                double sum = 0;
                // Uses the same lazy caching as AverageLumina. Bin 255, which holds pixels with
                // full lightness, is left out of both the sum and the count.
                if (_aveLightness != -1) return _aveLightness;


                int div = 0;
                //why not do the average over 256? Because of the 256/256 case
                for (int i = 0; i < 255; i++)
                {
                    if (_hslLHisto[i] != 0)
                    {
                        div += (_hslLHisto[i]);
                        sum += ((_hslLHisto[i]) * (i + 1));
                    }
                }
                if (div == 0) _aveLightness = 0;
                else _aveLightness = sum / (double)div;

                return _aveLightness;
            }
        }

        /// <summary>
        /// True when more than 3.3% of the pixels sit in grayscale levels 0..15; in a 1000 x 1000
        /// image that means more than 33,000 such pixels.
        /// </summary>
        public bool ImageIsDimlyLit { get
        {
            if (!_bitmapHasBeenScanned) return false; 
            if (this.BlackLevel > 0.033) return true;
            return false;
        }}

        public double BlackLevel
        {
            get
            {
                if (!_bitmapHasBeenScanned) return 0;

                // Reads the shadow slice, so it depends on the sub-ranges built at the end of the
                // scan; the fraction is taken over width times height.
                int total = srcWidth * srcHeight;
                int sum = 0;
                for (int i = 0; i < 16; i++)
                    sum += HistogramSubRanges.histograms[0].histo[i];

                return ((double)sum) / total;
            }
        }

        public int[] GrayScaleHistogram
        {
            get
            {
                return this._gsHisto;
            }
        }

        public int[] rChanHisto { get { return _rChanHisto; } }
        public int[] bChanHisto { get { return _bChanHisto; } }
        public int[] gChanHisto { get { return _gChanHisto; } }

        /// <summary>
        /// Handles the rest of the current row from the saved X, then either moves the counters to
        /// the next row or, after the last row, finishes the scan.
        /// </summary>
        public unsafe override bool ProcessScanLine()
        {
            int x = state.DataCounts.Counters["X"];
            int y = state.DataCounts.Counters["Y"];
            byte* pRow = null;

            this.LockBitmap();

            pRow = rgbIn.p_Y_Ptr(y);
            // Pixels are stepped three bytes at a time, so the offset into the row is x * 3.
            pRow += (x * 3);

            while (x < srcWidth)
            {
                rgb.b = *pRow++; 
                rgb.g = *pRow++;
                rgb.r = *pRow++;

                _rChanHisto[rgb.r]++;
                _gChanHisto[rgb.g]++;
                _bChanHisto[rgb.b]++;

                yuv = _cs.pixel_RgbToYuv(rgb.r, rgb.g, rgb.b);
                _gsHisto[yuv.Y]++;

                hsl = _cs.pixel_RgbToHsl(rgb.r, rgb.g, rgb.b);

                // Lightness is scaled by 255 and truncated; for example, 0.5 becomes bin 127.
                int hslLy = (int)(hsl.l * 255);
                _hslLHisto[hslLy]++;

                x++;
                // The local x still reaches srcWidth and ends the loop. The shared counters are
                // reset so the next call starts at the beginning of the next row.
                if (x == srcWidth)
                {
                    this.state.DataCounts.Counters["X"] = 0;
                    this.state.DataCounts.Counters["Y"] += 1;
                }
            }

            // The sub-ranges are built only here, once the grayscale histogram is complete,
            // because BlackLevel and users of HistogramSubRanges read them.
            if (this.state.DataCounts.Counters["Y"] >= srcHeight)
            {
                this.state.ProcessComplete = true;
                _bitmapHasBeenScanned = true;
                this.HistogramSubRanges.calculateHistogramSubRanges(this._gsHisto);
                this.rgbIn.UnLock();
            }

            return this.state.ProcessComplete;
        }
    }
}
