/*
 * Timer contract with an interval, a Tick event and a repeat flag; Dispose is declared directly
 * rather than inherited through IDisposable.
 */
using System;

namespace Quaratia.Platform.WindowlessControls
{
    internal interface ITimer
    {
        int Interval { get; set; }
        event EventHandler Tick;
        bool Enabled { get; set; }
        void Start();
        void Stop();
        void Dispose();
        bool Repeats { get; set; }
    }
}
