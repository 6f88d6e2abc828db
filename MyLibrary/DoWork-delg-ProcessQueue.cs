/*
 * Declares the two Guid-carrying event delegates used by the adjustment classes and a first-in,
 * first-out queue of jobs. Add wraps each job in a processItem and picks which typed field to fill
 * by matching the name string. NextProcess removes items in the order they were added, so callers
 * check JobsQueued before calling it.
 */
using System;
using System.Collections.Generic;

namespace MyLibrary
{
    public delegate void AbortedSuccessFully(Guid g); // has to be registered for error handlings
    public delegate void DoneProcessing(Guid g);  // has to be registered for error handlings

    public class ProcessQueue
    {
        internal struct processItem
        {  // operation properties
            public	Guid g;   // is assigned Guid.Empty if no other properties exist
            public bool isRunning;
            public bool abortPending;
            public bool abortedSuccessfully;
            public bool isDone;
            public string ProcName;
            public CorrectRGB pRGB;
            public CorrectGCB pGCB;
            public ChgHSL pHSL;
            public CRangeChg pRngChg;

            /// <summary>
            /// The bool argument is ignored; the constructor only sets every field to empty, false
            /// or null.
            /// </summary>
            public processItem(bool b)
            {
                g = Guid.Empty;
                isRunning = false;
                abortPending = false;
                abortedSuccessfully = false;
                isDone = false;
                ProcName = "";
                pRGB = null;pGCB = null; pHSL = null; pRngChg = null;
            }
        }

        private Queue<processItem> ProcQue;
        public ProcessQueue() {ProcQue = new Queue<processItem>();}
        /// <summary>
        /// If the name matches none of the four strings, the item is still queued with all four job
        /// fields null. If the name matches but Process is a different type, the cast throws
        /// InvalidCastException.
        /// </summary>
        public void Add(string pName, Guid ProcID, object Process)
        {
            processItem thisItem = new processItem();
            thisItem.ProcName = pName;
            thisItem.g = ProcID;

            if (pName.Equals("CorrectRGB"))
            {
                thisItem.pRGB = (CorrectRGB)Process;
            }
            else if (pName.Equals("CorrectGCB"))
            {
                thisItem.pGCB = (CorrectGCB)Process;
            }
            else if (pName.Equals("ChangeHSL"))
            {
                thisItem.pHSL = (ChgHSL)Process;
            }
            else if (pName.Equals("CRangeChg"))
            {
                thisItem.pRngChg = (CRangeChg)Process;
            }

            ProcQue.Enqueue(thisItem);
        }

        public bool JobsQueued {get{if (ProcQue.Count > 0) {return true;} else {return false;}}}
        public int JobCount { get { return ProcQue.Count;}}
        /// <summary>
        /// Queue.Dequeue throws InvalidOperationException when the queue is empty. Because
        /// processItem is a struct, the caller receives a copy.
        /// </summary>
        internal processItem NextProcess(){return ProcQue.Dequeue();}
        /// <summary>
        /// Drops all pending items without raising any event for them.
        /// </summary>
        public void ClearItems() { ProcQue.Clear(); }
    }
}
