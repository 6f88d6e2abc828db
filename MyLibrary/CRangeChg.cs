/*
 * Applies a shadows, highlights and midtones adjustment to a bitmap by handing the three amounts
 * to a ShadowAdjustApplicator and driving its ProcessScanLine through a Reiterator on the calling
 * thread. The constructor only stores its inputs, and DoCRangeChg does all the work. DoCRangeChg
 * raises OnAborted if it stops early and then OnDone, each with the Guid given at construction.
 * Once OnDone has fired, NewImage returns the result and DisposeSourceBitmap can release the
 * input.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace MyLibrary
{
    public class CRangeChg
    {
        private int gLoAdjustmentAmt;
        private int gHiAdjustmentAmt;
        private int gMidtonesAdjustment;
        private AbortedSuccessFully abortedHandler;
        /// <summary>
        /// The Synchronized accessors lock on this instance, so handlers added or removed from
        /// several threads at once are not lost.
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
        /// Both events pass this value, so a listener watching several jobs can tell which one
        /// raised them.
        /// </summary>
        private System.Guid myID = Guid.Empty;
        public CRangeChg(Bitmap src, int shadowsAdjustment, int highlightsAdjustment, int midtonesAdjustment, System.Guid ProcID)
        {
            gLoAdjustmentAmt = shadowsAdjustment;
            gHiAdjustmentAmt = highlightsAdjustment;
            gMidtonesAdjustment = midtonesAdjustment;
            gSource = src;
            myID = ProcID;
        }

        internal void DoCRangeChg()
        {
            ProcessState myState = new ProcessState();
            ShadowAdjustApplicator CAdjuster = new ShadowAdjustApplicator(gSource, new ProcessState(), gLoAdjustmentAmt, gHiAdjustmentAmt, gMidtonesAdjustment);
            //create the parts of the reiterator class BEFORE the delegates are created.

            // really doesn't matter but we have to start with something we bogus it so a better ProcessState could be added
            Reiterator myReiterator = new Reiterator(new OneIteration(CAdjuster.ProcessScanLine), 10, myState, new AbortProc(CAdjuster.Abort));

            // Each pass calls DoSomeProcessing and then pumps the Windows Forms message queue with
            // DoEvents, so the window keeps responding while the work runs synchronously.
            while (myReiterator.StillProcessing)
            {
                myReiterator.DoSomeProcessing();
                System.Windows.Forms.Application.DoEvents();
                if (gAbortRequested)
                {
                    // The null check is needed because invoking a delegate that has no subscribers
                    // throws NullReferenceException.
                    if (abortedHandler != null)
                        abortedHandler(myID);
                    break;
                }
            }

            // Control reaches this line after normal completion and also after the abort break, so
            // OnDone fires even when OnAborted already has.
            gFinishedBitmap = CAdjuster.FinishedImage;
            if (doneHandler != null)
                doneHandler(myID);
        }

        public void DisposeSourceBitmap()
        {
            // After this call gSource still refers to the disposed bitmap, so call it only once
            // DoCRangeChg has finished.
            gSource.Dispose();
        }

        public Bitmap NewImage
        {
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
