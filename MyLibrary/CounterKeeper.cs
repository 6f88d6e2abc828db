using System.Collections.Generic;

namespace MyLibrary
{
    /// <summary>
    /// Named integer counters of a ProcessState (scan position, batch and total counts).
    /// </summary>
    public class CounterKeeper
    {
        public Dictionary<string, int> Counters = new Dictionary<string, int>();

        // registers a counter at 0, or sets an existing one back to 0
        public void New(string name)
        {
            Counters[name] = 0;
        }
    }
}
