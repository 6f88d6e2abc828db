/*
 * Holds a task's shared progress: a counter set and a completion flag. Reiterator writes the flag
 * directly through its internal field.
 */
namespace MyLibrary
{
    public class ProcessState
    {
        public CounterKeeper DataCounts = new CounterKeeper();
        protected internal bool processCompleted;
        protected internal double progress;

        public ProcessState()
        {
            // Reiterator increments "totalCount" after every iteration, across all batches.
            DataCounts.New("totalCount");
            this.progress = 0.0;
            this.processCompleted = false;
        }

            public virtual bool ProcessComplete
        {
            get
            {
                return this.processCompleted;
            }
            set
            {
                this.processCompleted = value;
            }
        }
    }
}
