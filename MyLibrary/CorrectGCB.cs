/*
 * Applies gamma, contrast and brightness amounts to a bitmap through a
 * GammaContrastBrightApplicator, with a Reiterator calling its ProcessScanLine in repeated steps
 * on the current thread. Construction only records the inputs, and DoCorrectGCB performs the work.
 * DoCorrectGCB signals OnAborted if stopped and then OnDone, tagged with the job's Guid.
 * Afterwards NewImage hands back the output, and DisposeSourceBitmap releases the source.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace MyLibrary
{
    public class CorrectGCB
    {
        private int gG,gC,gB;

        private AbortedSuccessFully abortedHandler;
        /// <summary>
        /// The Synchronized add and remove accessors lock on this instance while the handler list
        /// changes.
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
        /// This Guid is passed to every handler, so callers running several corrections can match
        /// events to jobs.
        /// </summary>
        private System.Guid myID = Guid.Empty;

        public CorrectGCB(Bitmap src, int gamma, int contrast, int bright, System.Guid ProcID)
        {
            gG = gamma;
            gC = contrast;
            gB = bright;
            gSource = src;
            myID = ProcID;
        }

        internal void DoCorrectGCB()
        {
            ProcessState myState = new ProcessState();
            GammaContrastBrightApplicator CAdjuster = new GammaContrastBrightApplicator(gSource, new ProcessState(), gG,gC,gB);
            //create the parts of the reiterator class BEFORE the delegates are created.

            // really doesn't matter but we have to start with something we bogus it so a better ProcessState could be added
            Reiterator myReiterator = new Reiterator(new OneIteration(CAdjuster.ProcessScanLine), 10, myState, new AbortProc(CAdjuster.Abort));

            // After each DoSomeProcessing step, Application.DoEvents processes queued UI messages
            // so the form is not frozen during the synchronous run.
            while (myReiterator.StillProcessing)
            {
                myReiterator.DoSomeProcessing();
                System.Windows.Forms.Application.DoEvents();
                if (gAbortRequested)
                {
                    // The guard avoids a NullReferenceException when the event has no handlers.
                    if (abortedHandler != null)
                        abortedHandler(myID);
                    break;
                }
            }

            // This line runs whether the loop ended normally or by break, so OnDone follows
            // OnAborted on an abort.
            gFinishedBitmap = CAdjuster.FinishedImage;
            if (doneHandler != null)
                doneHandler(myID);
        }

        /// <summary>
        /// The property gives callers the shared bitmap reference and returns null before
        /// DoCorrectGCB completes.
        /// </summary>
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

        public void DisposeSourceBitmap()
        {
            // The field still references the bitmap after disposal, so a later DoCorrectGCB would
            // pass the applicator a disposed bitmap.
            gSource.Dispose();
        }
    }
}
