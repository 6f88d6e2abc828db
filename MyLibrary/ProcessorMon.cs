using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace MyLibrary
{
    /// <summary>This class provides methods to monitor and sample the processor load
    /// for this machine.  The event handler can be used, then called when desired.</summary>
    public class ProcessorMon
    {
        
        /// <summary> number of samples that will be used to calulate an average load,
        /// actual delegate that will be sent back to the client</summary>
        public const int CPU_SAMPLE_SIZE = 24;
        public event CPULoadCallback CPULoadInfoEvent;

        /// <summary>Create the new processor monitor object.</summary>
        /// <param name="milliSecondSamplingRate">Amount of time between samples of the CPU.
        /// This is in milliseconds, for real time.</param>
        /// <param name="TimeService">will be a time server object, used to
        /// sample the processor at the desired rate.</param>
        public ProcessorMon(int milliSecondSamplingRate, TimeServer TimeService)
        {
            // global object
            _timeServ = TimeService;
            // to use later
            _samplingRate = milliSecondSamplingRate;
        } // end ProcessorMon()

        /// <summary>A performance counter that will be used to help set up a summary
        /// of the percent of time the processor is in use.</summary>
        PerformanceCounter _pc = new PerformanceCounter();

        /// <summary>One performance counter per processor number, kept so that each
        /// keeps its own previous reading.</summary>
        Dictionary<int, PerformanceCounter> _cpuCounters = new Dictionary<int, PerformanceCounter>();

        /// <summary>Return the current processor load for this machine.
        /// Does not require periodic calls.  The parameter is the processor
        /// to query.  Here, this function will return a value between 0.0 and 100.0</summary>
        /// <param name="cpu_no">Processor number</param>
        /// <returns>a float value between 0.0 and 100.0</returns>
        public float CPULoadRealTime(int cpu_no)
        {
            PerformanceCounter pc;
            if (!_cpuCounters.TryGetValue(cpu_no, out pc))
            {
                pc = new PerformanceCounter();
                pc.CategoryName = "Processor";
                pc.CounterName = "% Processor Time";
                // Instance names for this category are the processor numbers as text, so cpu_no 2
                // selects instance "2".
                pc.InstanceName = cpu_no.ToString();    // first is 0
                _cpuCounters[cpu_no] = pc;
            }
            // NextValue on a rate counter is computed from two readings, so the first call for
            // a processor gives 0 and later calls give the load since the previous call.
            return pc.NextValue();
        } //CPULoadRealTime()

        /// <summary>Return the current processor load for this machine.
        /// Does not require periodic calls.  This function will return a
        /// value between 0.0 and 100.0, the CPULoad summarized for all processors.</summary>
        /// <returns>a float value between 0.0 and 100.0</returns>
        public float CPULoadRealTime()
        {
            _pc.CategoryName = "Processor";
            _pc.CounterName = "% Processor Time";
            // "_Total" is the counter instance that combines all processors.
            _pc.InstanceName = "_Total";
            return _pc.NextValue();
        } // end CPULoadRealTime() no parameter

       
        /// <summary>Array double values to be filled with the CPU Load.
        /// Start filling at position 0, '_CPUSamples[0]'.  When at end,
        /// start back at zero.  Then you can get an average to return to
        /// the client that called this monitor.</summary>
        private double[] _CPUSamples = new double[CPU_SAMPLE_SIZE];

        /// <summary>Index to the array to fill with the sample.  When the 
        /// index is at a maximum, start back a zero.  This helps to fill and
        /// refill the array.</summary>
        private int _CPUSampleIndex;
       
        /// <summary>Sampling which will be added to the time server object, fired off
        /// at a certain rate (_samplingRate) determines the interval.  When called:
        /// get the current cpu load, put in the array; get an average;
        /// The client will be expecting either a '0' or a real CPU load.</summary>
        /// <param name="timerOb">This has to be the first parameter format for the
        /// callback of the time server, which triggers the 'fire' event
        /// on this function.</param>
        /// <param name="eArgs">Second part of the event-handling process.  This
        /// must be used as the second parameter for any method that is
        /// handed to the time server.</param>
        public void CPUSampler(object timerOb, EventArgs eArgs)
        {
            // exit if sampling should be shut down
            if (bSamplerRunning == false)
                return;
            
            // get the new reading
            double val = CPULoadRealTime();

            // add this reading
            _CPUSamples[_CPUSampleIndex] = val;
            // The index wraps at CPU_SAMPLE_SIZE, so with 24 samples readings go into slots 0 to
            // 23 before it returns to 0.
            _CPUSampleIndex ++;
            
            // this array has a maximum size, handles that to start over
            if (_CPUSampleIndex == _CPUSamples.Length)
            {
                _CPUSampleIndex = 0;    // reset starting index
                // The average is recomputed only when the buffer wraps, so for the first 24 ticks
                // the callback receives 0, and after that the value changes once every 24 ticks;
                // at a 1000 ms rate that is every 24 seconds.
                _aveCPULoad = ComputeListAve(_CPUSamples);
            } 
            
            // call back
            CPULoadCallback handler = CPULoadInfoEvent;
            // Copying the event to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            if (handler != null)
                handler(_aveCPULoad);
        }

        /// <summary>Start the sampling in a time server object.</summary>
        public void StartCPUSampler()
        {
            // A new delegate built from the same instance method compares equal to the one added
            // here, which lets StopCPUSampler remove it with a fresh delegate.
            EventHandler eh = new EventHandler(CPUSampler);
            _timeServ.AddClient(eh, _samplingRate);

            // The flag is set after the client is added, so a tick that fires before this line
            // returns at once without sampling.
            bSamplerRunning = true;
            
        } // end StartCPUSampler()

        /// <summary>Stop CPU sampling.  Remove the client from the time server.</summary>
        public void StopCPUSampler()
        {
            EventHandler eh = new EventHandler(CPUSampler);
            _timeServ.RemoveClient(eh);

            // Resetting the index means the next run overwrites from slot 0, but the old samples
            // and the last average stay until the buffer wraps again.
            _CPUSampleIndex = 0;
    
            // A tick already in progress can still finish after removal; later ones see this flag
            // and return.
            bSamplerRunning = false;

        } // end StopCPUSampler()

        /// <summary>Boolean flag to show whether or not the sampling is operating
        /// now.</summary>
        private bool bSamplerRunning = false;
        public bool SamplerRunning    // read-only
        {
            get { return bSamplerRunning; }
        }

        // simple list average for CPU load back to client
        public double _aveCPULoad;
        private TimeServer _timeServ;

        private double ComputeListAve(double[] arr)
        {
            // check validity
            if (arr.Length == 0)
                return 0.0;

            double ave = 0;
            for (int i = 0; i < arr.GetLength(0); i++)
            {
                ave += arr[i];
            }

            // The divisor is always the full array length, including slots not yet filled in this
            // run.
            ave /= arr.Length;
            return ave;
        }

        private int _samplingRate;

    } // end class ProcessorMon

    public delegate void CPULoadCallback(double load);

    
} // end namespace
