/*
 * Applies hue, saturation and lightness amounts to a bitmap through an HSLApplicator, stepping its
 * ProcessScanLine with a Reiterator on the calling thread. The constructor only stores its
 * arguments, and DoChgHSL runs the job to the end. DoChgHSL raises OnAborted on an early stop,
 * then OnDone, and both carry the constructor's Guid. NewImage then yields the adjusted bitmap,
 * and DisposeSourceBitmap frees the input.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace MyLibrary
{
    public class ChgHSL
    {
        private int gH, gS, gL;
        private AbortedSuccessFully abortedHandler;
        /// <summary>
        /// Both accessors are Synchronized and lock on this instance, so concurrent subscribing and
        /// unsubscribing stay consistent.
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
        /// This value identifies the job in both events; it stays Guid.Empty only if Guid.Empty is
        /// passed in.
        /// </summary>
        private System.Guid myID = Guid.Empty;
        public ChgHSL(Bitmap src, int h, int s, int l, System.Guid ProcID)
        {
            gH = h;
            gS = s;
            gL = l;
            gSource = src;
            myID = ProcID;
        }

        internal void DoChgHSL()
        {
            ProcessState myState = new ProcessState();
            HSLApplicator CAdjuster = new HSLApplicator(gSource, new ProcessState(), gH, gS, gL);
            //create the parts of the reiterator class BEFORE the delegates are created.

            // really doesn't matter but we have to start with something we bogus it so a better ProcessState could be added
            Reiterator myReiterator = new Reiterator(new OneIteration(CAdjuster.ProcessScanLine), 10, myState, new AbortProc(CAdjuster.Abort));

            // Between processing steps, DoEvents lets pending window messages run, because the
            // whole loop executes on the caller's thread.
            while (myReiterator.StillProcessing)
            {
                myReiterator.DoSomeProcessing();
                System.Windows.Forms.Application.DoEvents();
                if (gAbortRequested)
                {
                    // Firing the event without this check would throw when no one has subscribed.
                    if (abortedHandler != null)
                        abortedHandler(myID);
                    break;
                }
            }

            // The abort break also lands here, so a stopped job still stores a result and raises
            // OnDone.
            gFinishedBitmap = CAdjuster.FinishedImage;
            if (doneHandler != null)
                doneHandler(myID);
        }

        public void DisposeSourceBitmap()
        {
            // Call this only after DoChgHSL has finished, because the field keeps pointing at the
            // disposed bitmap.
            gSource.Dispose();
        }

        public Bitmap NewImage
        {
            // Returns the same bitmap object held in gFinishedBitmap; the result is null until
            // DoChgHSL has run.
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
