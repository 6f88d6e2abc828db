using System;
using System.Runtime.InteropServices;


namespace MyLibrary
{
    public class PerformanceClock
    {
        //
        //	Private Class methods:
        //

        // Get the high performance counter information from the OS/platform:
        [DllImport("KERNEL32")]
        private static extern bool QueryPerformanceCounter(ref long lpPerformanceCount);

        [DllImport("KERNEL32")]
        private static extern bool QueryPerformanceFrequency(ref long lpFrequency);


        //
        //	Private member fields:
        //

        private long elapsedCount;
        private long startCount;
        private OpTime operation_time;

        //
        //	Public member methods:
        //

        // Start the stopwatch running:
        public void Start()
        {
            startCount = 0;
            QueryPerformanceCounter(ref startCount);
        }

        // Stop the stopwatch and store the elapsed count:
        public void Stop()
        {
            long endCount = 0;
            QueryPerformanceCounter(ref endCount);
            // Adds to the running total rather than replacing it, so Start/Stop cycles accumulate
            // until Clear; Stop without a prior Start subtracts a startCount of zero.
            elapsedCount += endCount - startCount;
            // The breakdown is refreshed only on Stop, so ToString reflects the last Stop, not a
            // running clock or a Clear.
            operation_time = SecsToOpTime(Seconds);
        }

        // Clear the elapsed time:
        public void Clear()
        {
            // Leaves operation_time untouched until the next Stop.
            elapsedCount = 0;
        }

        // Return the elapsed time in seconds:
        public float Seconds => (float)elapsedCount / (float)Frequency;


        // Return the elapsed time in a string format
        public override string ToString()
        {
            return String.Format(
                "{0}: {1}:{2}.{3:F2} ms:{4:F2}",
                operation_time.hours,
                operation_time.mins,
                operation_time.secs,
                operation_time.hsecs,
                (float)operation_time.tot_millisecs / 1000
                );
        }

        // Convert from seconds to operation time
        public OpTime SecsToOpTime(float secs)
        {
            // Copy for coding convenience
            float t = secs;

            // Factored conversion algorithm
            OpTime elapsed_time = new OpTime();
            elapsed_time.secs = (int)t;
            // hsecs keeps the fractional part scaled to hundredths, so 2.345 seconds gives secs 2
            // and hsecs about 34.5; it is a float and is not rounded.
            elapsed_time.hsecs = 100.0f * (float)(secs - elapsed_time.secs);
            if (elapsed_time.secs >= 60)
            {
                elapsed_time.mins = (int)(elapsed_time.secs / 60.0);
                // Recomputed from the full seconds so that, for 125.5 seconds, mins is 2 and secs
                // is 5.
                elapsed_time.secs = (int)(secs - elapsed_time.mins * 60.0);
            }
            if (elapsed_time.mins >= 60)
            {
                elapsed_time.hours = (int)(elapsed_time.mins / 60.0);
                elapsed_time.mins = (int)(elapsed_time.mins - elapsed_time.hours * 60.0);
            }
            // Compute the total value in milliseconds
            elapsed_time.tot_millisecs = (long)((float)(elapsed_time.hsecs * 10.0) +
                elapsed_time.secs * 1000 + elapsed_time.mins * 60000 + elapsed_time.hours * 3600000);

            // Return the operationtime structure:
            return elapsed_time;
        }

        // Accessor method for the operation time
        public OpTime OpTimeData
        {
            get => operation_time;
            set => operation_time = value;
        }

        /// <summary>
        /// Queried on every read; the counter frequency is fixed at boot, so the result does not
        /// change.
        /// </summary>
        private static long Frequency
        {
            get
            {
                long temp = 0;
                QueryPerformanceFrequency(ref temp);
                return temp;
            }
        }

        private static long Value
        {
            get
            {
                long temp = 0;
                QueryPerformanceCounter(ref temp);
                return temp;
            }
        }
    }

    // OpTime struct
    public struct OpTime
    {
        public int hours;
        public int mins;
        public int secs;
        public float hsecs;
        public long tot_millisecs;
    }
}
