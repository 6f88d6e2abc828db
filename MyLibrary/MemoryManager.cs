using System;
using System.Diagnostics;

namespace MyLibrary
{
    /// <summary>Memory use of the program, by the thresholds it has passed.</summary>
    public enum MemoryConditions { Normal, Condition1_Exceeded, Condition2_Exceeded, Condition3_Exceeded }

    public delegate void MemConditionsCallback(MemoryConditions mc, int kBytes);

    /// <summary>Watches the program's memory on a time server client, as ProcessorMon watches the
    /// processor, and reports each sample through MemConditionsEvent. A ballast block is held in
    /// reserve and let go once the highest threshold is passed, to leave room to recover.</summary>
    public class MemoryManager
    {
        // thresholds of the program's private memory, in kilobytes
        public const int CONDITION1_KBYTES = 512 * 1024;
        public const int CONDITION2_KBYTES = 1024 * 1024;
        public const int CONDITION3_KBYTES = 1536 * 1024;

        public event MemConditionsCallback MemConditionsEvent;

        private int _samplingRate;
        private TimeServer _timeServ;
        private byte[] _ballast;

        public MemoryManager(int milliSecondSamplingRate, TimeServer TimeService)
        {
            _samplingRate = milliSecondSamplingRate;
            _timeServ = TimeService;
        }

        public void CreateBallast(int kBytes)
        {
            _ballast = new byte[kBytes * 1024];
        }

        public void Start()
        {
            _timeServ.AddClient(new EventHandler(MemorySampler), _samplingRate);
        }

        public void MemorySampler(object timerOb, EventArgs eArgs)
        {
            int kBytes;
            using (Process self = Process.GetCurrentProcess())
                kBytes = (int)(self.PrivateMemorySize64 / 1024);
            MemoryConditions mc = Classify(kBytes);
            if (mc == MemoryConditions.Condition3_Exceeded)
                _ballast = null;
            MemConditionsCallback handler = MemConditionsEvent;
            if (handler != null)
                handler(mc, kBytes);
        }

        private static MemoryConditions Classify(int kBytes)
        {
            if (kBytes > CONDITION3_KBYTES) return MemoryConditions.Condition3_Exceeded;
            if (kBytes > CONDITION2_KBYTES) return MemoryConditions.Condition2_Exceeded;
            if (kBytes > CONDITION1_KBYTES) return MemoryConditions.Condition1_Exceeded;
            return MemoryConditions.Normal;
        }
    }
}
