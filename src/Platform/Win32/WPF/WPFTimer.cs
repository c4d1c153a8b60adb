/*
 * Adapts a WPF DispatcherTimer to the platform ITimer interface, so ticks run on the dispatcher
 * thread that created it. A Repeats flag, true by default, makes it one-shot: a Tick handler added
 * in the constructor stops the timer after a tick when Repeats is false. The interval is exposed
 * in whole milliseconds.
 */
using System.Windows;
using System.Windows.Threading;
using Quaratia.Platform.WindowlessControls;

namespace Quaratia.Platform.Win32.WPF
{
    internal class WPFTimer : DispatcherTimer, ITimer
    {
        private bool repeats = true;

        public WPFTimer()
        {
            // Subscribed first, so it runs before handlers added through ITimer.Tick. Those
            // handlers still see this tick, and one that calls Start restarts the timer.
            Tick += (sender, e) => { if (!repeats) Stop(); };
        }

        #region ITimer Members

        /// <summary>
        /// The getter truncates fractional milliseconds: 1500.7 ms reads back as 1500.
        /// </summary>
        int ITimer.Interval { get { return (int)Interval.TotalMilliseconds; } set { Interval = System.TimeSpan.FromMilliseconds(value); } }

        [System.Runtime.InteropServices.ComVisible(true)]        public bool Enabled { [System.Runtime.InteropServices.ComVisible(true)]            get { return IsEnabled; } [System.Runtime.InteropServices.ComVisible(true)]            set { IsEnabled = value; } }

        /// <summary>
        /// Only stops the timer; handlers stay attached, and Start can run it again.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]        public new void Dispose()
        {
            Stop();
        }

        [System.Runtime.InteropServices.ComVisible(true)]        public bool Repeats { [System.Runtime.InteropServices.ComVisible(true)]            get { return repeats; } [System.Runtime.InteropServices.ComVisible(true)]            set { repeats = value; } }

        void ITimer.Start()
        {
            Start();
        }

        void ITimer.Stop()
        {
            Stop();
        }

        event System.EventHandler ITimer.Tick
        {
            add
            {
                // Forwards to DispatcherTimer.Tick, so subscribers receive the timer itself as
                // sender.
                Tick += value;
            }
            remove
            {
                Tick -= value;
            }
        }

        #endregion
    }
}
