using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using NLog;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;

namespace MeldaRo.Simulation
{
    /// <summary>
    /// A logic analyzer to record input and output values.
    /// </summary>
    public class LogicAnalyzer : IDisposable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private const uint MaxChangedPins = 10000000;
        private const uint UpdateInterval = 1000;
        private readonly List<IIoPinIsActiveViewModel> myAvailalbePorts = new List<IIoPinIsActiveViewModel>();
        private readonly Queue<ChangedPinsPerTime> myChangedPins = new Queue<ChangedPinsPerTime>();
        private readonly Dictionary<IoPin, IoDataSeries> myDataSeries = new Dictionary<IoPin, IoDataSeries>();
        private readonly DispatcherTimer myDispatcherTimer;
        private readonly StateDispatcher myStateDispatcher;
        private long myLastUpdated = long.MaxValue;
        private long? myStartTime;
        private uint myTotalChangedPins;

        internal LogicAnalyzer(StateDispatcher stateDispatcher)
        {
            myStateDispatcher = stateDispatcher;

            // Remove overlapping addresses
            foreach (var port in stateDispatcher.MappedPorts)
            {
                if (!myDataSeries.ContainsKey(port.IoPin))
                {
                    myDataSeries.Add(port.IoPin, new IoDataSeries());
                }

                myAvailalbePorts.Add(port);
            }
            myDispatcherTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(UpdateInterval)
            };
            myDispatcherTimer.Tick += (s, e) => Update();
            myDispatcherTimer.Start();
        }

        /// <summary>
        /// Occurs if the logic analyzer got updated.
        /// </summary>
        public event Action OnUpdated;

        /// <summary>
        /// Gets the current time.
        /// </summary>
        /// <value>
        /// The current time.
        /// </value>
        public long CurrentTime { get; private set; }

        /// <summary>
        /// Gets the last time.
        /// </summary>
        /// <value>
        /// The last time.
        /// </value>
        public long LastTime { get; private set; } = long.MinValue;

        /// <summary>
        /// Gets the start time.
        /// </summary>
        /// <value>
        /// The start time.
        /// </value>
        public long StartTime
        {
            get { return myStartTime.GetValueOrDefault(); }
            private set { myStartTime = value; }
        }

        /// <summary>
        /// Notification of a changed current simulation time.
        /// </summary>
        /// <param name="time">The current simulation time.</param>
        public void CurrentTimeChanged(long time)
        {
            CurrentTime = time;
            if (!myStartTime.HasValue)
                Reset(time);
            if (CurrentTime > LastTime)
            {
                LastTime = CurrentTime;
                foreach (var series in myDataSeries)
                {
                    series.Value.CurrentTimeChanged(time);
                }
            }
            else
            {
                foreach (var series in myDataSeries)
                {
                    int value = series.Value.GetValueAtTime(time);
                    StateChangedData newState = new StateChangedData(series.Key, value != 0);
                    myStateDispatcher.PortStateChanged(newState);
                }
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            myDispatcherTimer.Stop();
        }

        /// <summary>
        /// Gets the data series for IoPin.
        /// </summary>
        /// <param name="port">The IoPin.</param>
        /// <returns>A pair of values recorded from time => 0.</returns>
        public IoDataSeries GetDataSeriesFor(IIoPinIsActiveViewModel port)
        {
            return myDataSeries[port.IoPin];
        }

        /// <summary>
        /// Gets a value indicating whether this port is avaialble for recording.
        /// </summary>
        /// <param name="port">The IoPin.</param>
        /// <returns><c>true</c> if the specified port is availalbe; otherwise, <c>false</c>.</returns>
        public bool IsPortAvaialble(IIoPinIsActiveViewModel port)
        {
            return myAvailalbePorts.Contains(port);
        }

        /// <summary>
        /// Notification of a changed port state.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <param name="active">If true; port is set. If false, port is reset.</param>
        public void PortStateChanged(IIoPinIsActiveViewModel port, bool active)
        {
            if (CurrentTime >= LastTime)
            {
                if (myDataSeries.ContainsKey(port.IoPin))
                {
                    myDataSeries[port.IoPin].PortStateChanged(CurrentTime, active);
                }
            }
        }

        private void CheckDataSteps(uint totalChangedPins)
        {
            var delta = totalChangedPins - myTotalChangedPins;
            // store data
            ChangedPinsPerTime changedPinsPerTime = new ChangedPinsPerTime(CurrentTime, delta);
            myTotalChangedPins = totalChangedPins;
            myChangedPins.Enqueue(changedPinsPerTime);
            //check datastack
            long timeToRemove = 0;
            while (myTotalChangedPins > MaxChangedPins)
            {
                var depricated = myChangedPins.Dequeue();
                myTotalChangedPins -= depricated.ChangedPins;
                timeToRemove = depricated.Time;
            }
            if (timeToRemove > 0)
            {
                Logger.Log(LogLevel.Trace, "Remove Timesteps from LogicAnalyzer: {0}", timeToRemove);
                StartTime = timeToRemove;
                foreach (var series in myDataSeries.Values)
                {
                    series.RemoveTimeSteps(timeToRemove);
                }
            }
        }

        /// <summary>
        /// Resets this recording data.
        /// </summary>
        /// <param name="time">The time.</param>
        public void Reset(long time)
        {
            myChangedPins.Clear();
            myTotalChangedPins = 0;
            StartTime = time;
            CurrentTime = time;
            LastTime = long.MinValue;
            foreach (var series in myDataSeries)
            {
                series.Value.Reset();
                series.Value.PortStateChanged(CurrentTime, false);
            }
        }

        private void Update()
        {
            if (myLastUpdated != CurrentTime)
            {
                foreach (var series in myDataSeries.Values)
                {
                    series.Update();
                }
                uint totalChangedPins = (uint)myDataSeries.Values.Sum((IoDataSeries series) => series.ValuesY.Count);
                CheckDataSteps(totalChangedPins);
                myLastUpdated = CurrentTime;
                OnUpdated?.Invoke();
            }
        }

        private struct ChangedPinsPerTime
        {
            public ChangedPinsPerTime(long timeInMs, uint changedPins)
            {
                Time = timeInMs;
                ChangedPins = changedPins;
            }

            public uint ChangedPins { get; }

            public long Time { get; }
        }
    }
}
