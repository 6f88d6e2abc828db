/*
 * Applies separate red, green and blue amounts to a bitmap through an RGBAdjustApplicator, with a
 * Reiterator stepping its ProcessScanLine on the calling thread. The constructor just keeps its
 * arguments, and DoCorrectRGB carries out the adjustment. DoCorrectRGB fires OnAborted when
 * stopped early, then OnDone, and both pass the constructor's Guid. NewImage then exposes the
 * corrected bitmap, and DisposeSourceBitmap disposes the original.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MyLibrary
{
    public class CorrectRGB
    {
        private int gR, gG, gB;

        private AbortedSuccessFully abortedHandler;
        /// <summary>
        /// Because the accessors are marked Synchronized, each change to the handler list holds a
        /// lock on this instance.
        /// </summary>
        public event AbortedSuccessFully OnAborted
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { abortedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { abortedHandler -= value; }
        }
        private DoneProcessing doneHandler;
        public event DoneProcessing OnDone
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { doneHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { doneHandler -= value; }

        }
        private Bitmap gFinishedBitmap;
        private bool gAbortRequested;
        private Bitmap gSource;

        /// <summary>
        /// Every event raised by this object passes this identifier, so handlers can tell jobs
        /// apart.
        /// </summary>
        private System.Guid myID = Guid.Empty;

        public CorrectRGB(Bitmap src, int redAdj, int greenAdj, int blueAdj, System.Guid ProcID)
        {
            gR = redAdj;
            gG = greenAdj;
            gB = blueAdj;
            gSource = src;
            myID = ProcID;
        }

        internal void DoCorrectRGB()
        {
            ProcessState myState = new ProcessState();
            RGBAdjustApplicator CAdjuster = new RGBAdjustApplicator(gSource, new ProcessState(), gR,gG,gB);
            //create the parts of the reiterator class BEFORE the delegates are created.

            // really doesn't matter but we have to start with something we bogus it so a better ProcessState could be added
            Reiterator myReiterator = new Reiterator(new OneIteration(CAdjuster.ProcessScanLine), 10, myState, new AbortProc(CAdjuster.Abort));

            // Each iteration runs one DoSomeProcessing step, then calls DoEvents so window
            // messages are handled during the long synchronous loop.
            while (myReiterator.StillProcessing)
            {
                myReiterator.DoSomeProcessing();
                System.Windows.Forms.Application.DoEvents();
                if (gAbortRequested)
                {
                    // Skipping the call when there are no handlers prevents a
                    // NullReferenceException.
                    if (abortedHandler != null)
                        abortedHandler(myID);
                    break;
                }
            }

            // The break path falls through to this line as well, so OnDone is raised after any
            // OnAborted.
            gFinishedBitmap = CAdjuster.FinishedImage;
            if (doneHandler != null)
                doneHandler(myID);
        }

        public void DisposeSourceBitmap()
        {
            // Dispose only after DoCorrectRGB is complete; gSource keeps the reference to the
            // disposed bitmap.
            gSource.Dispose();
        }

        public Bitmap NewImage
        {
            // Returns the result object itself, which is null until DoCorrectRGB has assigned it.
            get
            {
                if (gFinishedBitmap != null)
                {
                    return gFinishedBitmap;
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
