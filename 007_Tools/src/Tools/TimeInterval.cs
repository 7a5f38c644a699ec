/*
 * Measures elapsed milliseconds from Environment.TickCount against a configurable length, and
 * leaves enabling to IntervalBase.
 */
using System;

namespace MeldaRo.Tools
{
    public class TimeInterval : IntervalBase
    {
        private int myIntervalTicks;

        private int myStartTicks;

        /// <summary>
        /// Neither constructor records a start, so until Reset runs, elapsed time is counted from a
        /// tick count of zero.
        /// </summary>
        public TimeInterval(int intervalTicks)
        {
            myIntervalTicks = intervalTicks;
        }

        public TimeInterval()
        {
        }

        public int IntervalTicks
        {
            get => myIntervalTicks;

            set
            {
                myIntervalTicks = value;
                // Changing the length restarts the interval from the current tick count.
                Reset();
            }
        }

        /// <summary>
        /// Reports false while disabled, however much time has passed.
        /// </summary>
        public bool IsElapsed => IsEnabled && Environment.TickCount - myStartTicks >= myIntervalTicks;

        public int GetElapsedMilliseconds()
        {
            return Environment.TickCount - myStartTicks;
        }

        public override void Reset()
        {
            myStartTicks = Environment.TickCount;
        }

        public override string ToString()
        {
            var length = TimeSpan.FromMilliseconds(myIntervalTicks);
            return string.Format("length = {0} seconds, enabled = {1}", length.TotalSeconds, IsEnabled ? 1 : 0);
        }
    }
}
