/*
 * Blends a screen layer into a source bitmap, writing into rgbOut one row per call to
 * ProcessScanLine and resuming from the "X" and "Y" counters in the shared process state. For each
 * channel the chosen LogicalOp combines the source byte with the screen byte, and resultAlpha
 * mixes that result with the source. The screen is either a bitmap, resampled to the source size
 * when the two differ, or a byte array holding one value per pixel that is applied to all three
 * channels.
 */
using System.Drawing.Imaging;

namespace MyLibrary
{
    public class LogMixer : ModelProcessor
    {
        public enum LogicApplication
        {
            LightenOnly,
            DarkenOnly,
            FilterOnly,
            SourceOnly,
            undefined,
            Invert,
            SUBTRACTOR,
            ADD
        };

        private LogicApplication _logicApp = LogicApplication.undefined;

        private float resultAlpha;
        private BitmapPlusRGB screen;
        bool bScreenMatrix;
        byte[] screenMatrix;

        /// <summary>
        /// howMuchBlending must lie in 0..1; otherwise the constructor returns before storing it or
        /// the screen layer.
        /// </summary>
        public LogMixer(BitmapPlusRGB screenLayer, BitmapPlusRGB sourceLayer,
            float howMuchBlending, ProcessState state) : base(sourceLayer, state)
        {
            this.state = state;
            this.rgbIn = sourceLayer;

            if (howMuchBlending < 0 || howMuchBlending > 1) return;
            resultAlpha = howMuchBlending;

            screen = screenLayer;
            // A screen whose byte size or width differs from the source is resampled to the source
            // dimensions, so rows and pixel offsets line up.
            if (rgbIn.SizeBytes != screen.SizeBytes ||
                rgbIn.Width != screen.Width)
            {
                screen = (BitmapPlusRGB)screen.ResampleGDI(rgbIn.Width, rgbIn.Height,
                    System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic);
            }
        }

        /// <summary>
        /// screenBytes is read as one byte per pixel at index y * width + x, so it needs at least
        /// width times height entries.
        /// </summary>
        public LogMixer(byte[] screenBytes, BitmapPlusRGB sourceLayer,
            float howMuchBlending, ProcessState state) : base(sourceLayer, state)
        {
            this.state = state;
            if (howMuchBlending < 0 || howMuchBlending > 1) return;
            resultAlpha = howMuchBlending;
            screen = null;
            rgbIn = sourceLayer;

            screenMatrix = screenBytes;
            bScreenMatrix = true;
        }

        /// <summary>
        /// rgbOut must be writable, so if it is already locked in another mode it is unlocked and
        /// locked again for ReadWrite. The screen bitmap is locked only when no byte matrix is
        /// used.
        /// </summary>
        public override void LockBitmaps()
        {
            if (!rgbIn.Locked)
                rgbIn.Lock(ImageLockMode.ReadOnly);
            if (!bScreenMatrix && !screen.Locked)
                screen.Lock(ImageLockMode.ReadOnly);
            if (!rgbOut.Locked || rgbOut.LockMode != ImageLockMode.ReadWrite)
            {
                if (!rgbOut.Locked)
                    rgbOut.Lock(ImageLockMode.ReadWrite);
                else
                {
                    rgbOut.UnLock();
                    rgbOut.Lock(ImageLockMode.ReadWrite);
                }
            }
        }

        public LogicApplication LogicalOp
        {
            get
            {
                return _logicApp;
            }
            set
            {
                _logicApp = value;
            }
        }

        /// <summary>
        /// byte1 is the source value and byte2 the screen value. For example, with source 200 and
        /// screen 50, DarkenOnly gives 50, LightenOnly 200 and Invert 55; undefined and SourceOnly
        /// return the source unchanged.
        /// </summary>
        internal byte ApplyLogicalOp(byte byte1, byte byte2)
        {
            byte b = 0;

            switch (_logicApp)
            {
                case LogicApplication.DarkenOnly:
                    if (byte2 < byte1) b = byte2;
                    else b = byte1;
                    break;
                case LogicApplication.LightenOnly:
                    if (byte2 > byte1) b = byte2;
                    else b = byte1;
                    break;
                case LogicApplication.FilterOnly:
                    b = byte2;
                    break;
                case LogicApplication.Invert:
                    b = (byte)(255 - byte1);
                    break;
                // SUBTRACTOR takes the screen from the source and ADD puts it on, clipped to 0..255.
                case LogicApplication.SUBTRACTOR:
                    b = (byte)System.Math.Max(0, byte1 - byte2);
                    break;
                case LogicApplication.ADD:
                    b = (byte)System.Math.Min(255, byte1 + byte2);
                    break;
                case LogicApplication.SourceOnly:
                default:
                    b = byte1;
                    break;
            }

            return b;
        }
        public unsafe override bool ProcessScanLine()
        {
            int x = state.DataCounts.Counters["X"];
            int y = state.DataCounts.Counters["Y"];

            int sHeight = rgbIn.Height;
            int sWidth = rgbIn.Width;

            LockBitmaps();

            byte* pBMPin = null;
            byte* pBMPblend = null;
            byte* pBMPout = null;

            pBMPin = rgbIn.p_Y_Ptr(y);
            if (!bScreenMatrix)
                pBMPblend = screen.p_Y_Ptr(y);
            pBMPout = rgbOut.p_Y_Ptr(y);

            // Each of the three buffers advances three bytes per pixel; the byte matrix is indexed
            // directly instead.
            pBMPin += (x * 3);
            if (!bScreenMatrix) pBMPblend += (x * 3);
            pBMPout += (x * 3);

            int bB = 0;
            int bG = 0;
            int bR = 0;

            int pB = 0;
            int pG = 0;
            int pR = 0;

            byte b = 0;

            while (x < sWidth)
            {
                bB = *pBMPin++;
                if (!bScreenMatrix)
                    pB = *pBMPblend++;
                else
                    pB = screenMatrix[(y * sWidth + x)];

                // Output is the operation result times resultAlpha plus the source times one minus
                // resultAlpha, each truncated. Example with alpha 0.25, source 200, screen 40 and
                // DarkenOnly: 40 * 0.25 = 10, 200 * 0.75 = 150, giving 160. Each part is at most
                // 255 times its weight, so the sum fits in a byte.
                b = ApplyLogicalOp((byte)bB, (byte)pB);
                //assume same alpha for all three channels
                b = (byte)(b * resultAlpha);
                bB = (int)(bB * (1 - resultAlpha));

                *pBMPout++ = (byte)(b + bB);

                bG = *pBMPin++;
                // In matrix mode the green and red channels reuse the single screen value already
                // read for blue.
                if (!bScreenMatrix)
                    pG = *pBMPblend++;
                else
                    pG = pB;

                b = ApplyLogicalOp((byte)bG, (byte)pG);
                //assume same alpha for all three channels
                b = (byte)(b * resultAlpha);
                bG = (int)(bG * (1 - resultAlpha));

                *pBMPout++ = (byte)(b + bG);

                bR = *pBMPin++;
                if (!bScreenMatrix)
                    pR = *pBMPblend++;
                else
                    pR = pB;

                b = ApplyLogicalOp((byte)bR, (byte)pR);
                //assume same alpha for all three channels
                b = (byte)(b * resultAlpha);
                bR = (int)(bR * (1 - resultAlpha));

                *pBMPout++ = (byte)(b + bR);

                x++;

                // Shared counters are reset so the next call starts on the next row; the local x
                // ends the loop.
                if (x == sWidth)
                {
                    state.DataCounts.Counters["X"] = 0;
                    state.DataCounts.Counters["Y"] += 1;
                }
            }

            // After the last row the source and output are unlocked, and the screen bitmap too
            // when one is in use.
            if (state.DataCounts.Counters["Y"] >= sHeight)
            {
                state.ProcessComplete = true;
                rgbIn.UnLock();
                rgbOut.UnLock();
                if (!bScreenMatrix)
                    screen.UnLock();
            }

            return state.ProcessComplete;
        }
    }
}
