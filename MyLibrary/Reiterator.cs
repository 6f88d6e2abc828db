/*
 * Runs a caller-supplied iteration delegate in batches of up to quota calls per DoSomeProcessing
 * call, recording counts and completion in a shared ProcessState. A clock starts on the first
 * iteration ever run and stops when the delegate reports completion. Abort marks the object so
 * later calls only run the abort callback.
 */
namespace MyLibrary
{
    public class Reiterator {
      // ---------------------------- ATTRIBUTES ---------------------------

      public ProcessState stateData;
      protected internal OneIteration taskDelegate;
      protected internal AbortProc abortProcess;
      protected long quota;
      protected bool abortCalled;
        protected internal PerformanceClock watch;
        protected internal OpTime lastOpData;
        protected internal bool firstRun = true;
        protected internal string opTimingStr = "";

      // ---------------------------- CONSTRUCTORS ---------------------------

      public Reiterator(OneIteration taskDelegate, int quota, ProcessState stateData, AbortProc abortProcedure) {
        this.quota = quota;
        this.taskDelegate = taskDelegate;
        this.abortProcess = abortProcedure;
        this.stateData = stateData;
      }

      // ---------------------------- PUBLIC FUNCTIONS --------------------------
      public virtual void DoSomeProcessing() {
        // After Abort, every later call runs the abort callback again and returns without
        // iterating.
        if (this.abortCalled) {
          this.abortProcess();
        }
        if (this.abortCalled) {
          return;
        }
        bool allDone = false;
        // batchCount is reset on each call, so quota limits only this call's iterations, while
        // totalCount keeps growing.
        this.stateData.DataCounts.Counters["batchCount"] = 0;

        while (!allDone) {
            // Created once, on the very first iteration, so the timing spans all batches.
            if (this.firstRun) {
                this.firstRun = false;
                this.watch = new PerformanceClock();
                this.watch.Start();
            }
          // The delegate's return value becomes the completion flag, so true ends the task.
          this.stateData.processCompleted = taskDelegate();
          this.stateData.DataCounts.Counters["batchCount"] = this.stateData.DataCounts.Counters["batchCount"] + 1;
          this.stateData.DataCounts.Counters["totalCount"] = this.stateData.DataCounts.Counters["totalCount"] + 1;
          // batchCount is incremented before this check, so with quota 10 and completion on the
          // 4th iteration the loop ends after 4 calls. A quota of 0 is never reached, so only
          // completion ends the loop.
          if (this.stateData.DataCounts.Counters["batchCount"] == quota || this.stateData.processCompleted) {
            allDone = true;
          }
          if (this.stateData.processCompleted) {
              this.StopWatch(this.watch);
          }
        }
      }

      public ProcessState State
      {
          get
          {
              return this.stateData;
          }
      }

      /// <summary>
      /// Runs the callback now and marks later DoSomeProcessing calls to run it again.
      /// </summary>
      public virtual void Abort() {
        this.abortCalled = true;
        this.abortProcess();
      }

      public virtual bool StillProcessing
      {
          get
          {
              return !this.stateData.processCompleted;
          }
      }

        public virtual bool ProcessComplete {
            get
            {
                return this.stateData.processCompleted;
            }
        }

        /// <summary>
        /// OpTime and OpTimeStr keep their defaults until this runs on completion.
        /// </summary>
        protected internal void StopWatch(PerformanceClock watch) {
            watch.Stop();
            this.lastOpData = watch.OpTimeData;
            this.opTimingStr = watch.ToString();
        }

        public OpTime OpTime
        {
            get
            {
                return this.lastOpData;
            }
        }

        public string OpTimeStr
        {
            get {
                return this.opTimingStr;
            }
        }
    }
}
