using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace MeldaRo.Simulation
{
    /// <summary>
    ///     A pair of <see cref="ValuesX" /> and <see cref="ValuesY" /> with equal size defining a series of recorded values.
    /// </summary>
    public class IoDataSeries
    {
        private readonly Stack<long> myCachedX = new Stack<long>();
        private readonly Stack<int> myCachedY = new Stack<int>();
        private readonly object myLockObject = new object();
        private long myLastChanged;
        private int? myLastValue;
        private bool myValueHasChanged;

        /// <summary>
        /// The list of timestamps.
        /// </summary>
        public ObservableQueue<long> ValuesX { get; private set; } = new ObservableQueue<long>();

        /// <summary>
        /// List of values for the time stamp.
        /// </summary>
        public ObservableQueue<int> ValuesY { get; private set; } = new ObservableQueue<int>();

        /// <summary>
        /// Empty initializes a <see cref="IoDataSeries"/>.
        /// </summary>
        public IoDataSeries()
        {
        }

        /// <summary>
        /// Initializes
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        /// <param name="cycleTime">The cycle time.</param>
        /// <param name="values">The values.</param>
        public IoDataSeries(uint startTime, uint endTime, uint cycleTime, IList<int> values)
          : this()
        {
            int lastValue = -1;
            int n = 0;
            // cycleTime must be non-zero, or ms never advances. values needs one entry per cycle,
            // read in order from index 0.
            for (uint ms = startTime; ms <= endTime; ms += cycleTime)
            {
                int value = values[n];
                if (lastValue != value)
                {
                    // A change adds two points at the same time, the old value and then the new
                    // one, so the series draws a vertical edge. Example: start 0, end 20, cycle
                    // 10, values [0,1,1] gives X 0,10,10,20 and Y 0,0,1,1.
                    if (-1 != lastValue)
                    {
                        ValuesX.Enqueue(ms);
                        ValuesY.Enqueue(lastValue);
                    }
                    lastValue = value;
                    ValuesX.Enqueue(ms);
                    ValuesY.Enqueue(lastValue);
                }
                n += 1;
            }
            // Closes the last level at endTime even if no change happened there.
            if (-1 != lastValue)
            {
                ValuesX.Enqueue(endTime);
                ValuesY.Enqueue(lastValue);
            }
            // Enqueue raises no event, so one Reset notification is sent after the whole batch.
            ValuesX.OnCollectionChanged();
            ValuesY.OnCollectionChanged();
        }

        /// <summary>
        /// Creates a deep copy of the data series.
        /// </summary>
        /// <returns>The data series.</returns>
        public IoDataSeries Clone()
        {
            return new IoDataSeries { ValuesX = new ObservableQueue<long>(ValuesX), ValuesY = new ObservableQueue<int>(ValuesY) };
        }

        /// <summary>
        /// Notification of changed current simulation time.
        /// </summary>
        /// <param name="time">The time.</param>
        public void CurrentTimeChanged(long time)
        {
            lock (myLockObject)
            {
                // A tick at the same time as the last port change adds nothing.
                if (time != myLastChanged)
                {
                    // With no port change since the last tick, the newest cached time is moved
                    // forward. This stretches the last point instead of adding one. Only X is
                    // replaced, so both stacks keep equal counts.
                    if (!myValueHasChanged && myCachedX.Count > 0)
                    {
                        myCachedX.Pop();
                        myCachedX.Push(time);
                    }
                    else if (myLastValue.HasValue)
                    {
                        myCachedX.Push(time);
                        myCachedY.Push(myLastValue.Value);
                    }
                    myValueHasChanged = false;
                }
            }
        }

        /// <summary>
        /// Gets the value a the specified time.
        /// </summary>
        /// <param name="time">The time.</param>
        public int GetValueAtTime(long time)
        {
            long[] x = ValuesX.ToArray();
            int i = x.Length - 1;
            // The loop stops at index 0, so a time before the first point still returns the first
            // value. An empty series returns 0.
            for (; i > 0 && x[i] > time; i--) { }
            int value = 0;
            if (i >= 0)
                value = ValuesY.ToArray()[i];
            return value;
        }

        /// <summary>
        /// Notification of changed port state.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <param name="active">If true; port is set. If false, port is reset.</param>
        public void PortStateChanged(long time, bool active)
        {
            lock (myLockObject)
            {
                // The old value is repeated at the change time before the new one, giving the same
                // vertical edge as the constructor.
                if (myLastValue.HasValue)
                {
                    myCachedX.Push(time);
                    myCachedY.Push(myLastValue.Value);
                }
                myLastValue = active ? 1 : 0;
                myLastChanged = time;
                myCachedX.Push(time);
                myCachedY.Push(myLastValue.Value);
                myValueHasChanged = true;
            }
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            myCachedX.Clear();
            myCachedY.Clear();
            ValuesX.Clear();
            ValuesY.Clear();
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        public void Update()
        {
            lock (myLockObject)
            {
                // Stacks enumerate newest first, so Reverse restores push order and keeps the
                // queues chronological.
                foreach (var i in myCachedX.Reverse())
                    ValuesX.Enqueue(i);
                myCachedX.Clear();
                foreach (var i in myCachedY.Reverse())
                    ValuesY.Enqueue(i);
                myCachedY.Clear();
                ValuesX.OnCollectionChanged();
                ValuesY.OnCollectionChanged();
            }
        }

        /// <summary>
        ///     Removes time steps starting at 0.
        /// </summary>
        /// <param name="stepsToRemove">The steps to remove.</param>
        public void RemoveTimeSteps(long stepsToRemove)
        {
            lock (myLockObject)
            {
                // X and Y are dequeued together to keep each time paired with its value. Only
                // points strictly before stepsToRemove are dropped.
                while (ValuesX.Count > 0 && ValuesX.Peek() < stepsToRemove)
                {
                    ValuesX.Dequeue();
                    ValuesY.Dequeue();
                }
                ValuesX.OnCollectionChanged();
                ValuesY.OnCollectionChanged();
            }
        }

        /// <summary>
        /// A observable Queue for data.
        /// </summary>
        /// <typeparam name="T">The data type.</typeparam>
        public sealed class ObservableQueue<T> : Queue<T>, INotifyCollectionChanged
        {
            /// <summary>
            ///     Occurs when the collection changes, either by adding or removing an item.
            /// </summary>
            public event NotifyCollectionChangedEventHandler CollectionChanged;

            /// <summary>
            /// Observable queue.
            /// </summary>
            public ObservableQueue()
            {
            }

            /// <summary>
            ///     Initializes a new instance of the Queue class that contains
            ///     elements copied from the specified collection and has sufficient capacity
            ///     to accommodate the number of elements copied.
            /// </summary>
            /// <param name="list">
            ///     The collection whose elements are copied to the new Queue.
            /// </param>
            public ObservableQueue(IEnumerable<T> list)
              : base(list)
            {
            }

            /// <summary>
            /// Fires the collection changed event.
            /// </summary>
            public void OnCollectionChanged()
            {
                // Reset is sent because Queue operations report no item-level changes.
                CollectionChanged?.Invoke(this,
                  new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
    }
}
