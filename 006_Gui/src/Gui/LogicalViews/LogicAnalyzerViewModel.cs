using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using C1.WPF.C1Chart;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Simulation;

namespace MeldaRo.Gui.LogicalViews
{
    /// <summary>
    ///     The model of the logic analyzer view: the ports of the running simulation that can be recorded, the panes the
    ///     chart shows over the last <see cref="DefaultTimePeriod" /> ms, their CSV export, and the playback of an
    ///     imported recording.
    /// </summary>
    public sealed class LogicAnalyzerViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>The time in ms that the chart shows.</summary>
        public const int DefaultTimePeriod = 10000;

        private readonly C1Chart myChart;
        private readonly SimulationCommands mySimulator;
        private readonly StateDispatcher myStateDispatcher;
        private PlaybackMode myPlayback;

        public LogicAnalyzerViewModel(SimulationCommands simulator, C1Chart chart)
        {
            mySimulator = simulator;
            myChart = chart;
            myStateDispatcher = (StateDispatcher) simulator.StateDispatcher;
            LogicAnalyzer = myStateDispatcher.LogicAnalyzer;
            LogicAnalyzer.OnUpdated += UpdateChartPanes;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public LogicAnalyzer LogicAnalyzer { get; }

        /// <summary>The panes from top to bottom.</summary>
        public List<LogicAnalyzerPane> Panes { get; } = new List<LogicAnalyzerPane>();

        /// <summary>The ports that can be recorded, by their port provider.</summary>
        public IEnumerable<IGrouping<IConfigurationItemPortProvider, IConfigurationItemPort>> PortProviders
        {
            get { return myStateDispatcher.MappedPorts.OfType<IConfigurationItemPort>().GroupBy(port => port.PortProvider); }
        }

        /// <summary>The playback of an imported recording; null while the panes record the running simulation.</summary>
        public PlaybackMode Playback
        {
            get { return myPlayback; }
            private set
            {
                myPlayback = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Playback"));
            }
        }

        /// <summary>Shows the recording of the port in a new pane on top.</summary>
        public void AddPane(IConfigurationItemPort port)
        {
            Panes.Insert(0, new LogicAnalyzerPane(port, LogicAnalyzer.GetDataSeriesFor(port), this));
            UpdateChartPanes();
        }

        public void Export(string fileName)
        {
            new LogicAnalyzerSerializer().ExportAsCsv(fileName, LogicAnalyzer, Panes);
        }

        /// <summary>Shows the panes of a recording exported before and plays it back from its end.</summary>
        public void Import(string fileName)
        {
            var importData = new LogicAnalyzerSerializer().ImportFromCSv(fileName, this);
            if (importData == null)
            {
                return;
            }

            Panes.Clear();
            foreach (var pane in importData.Panes)
            {
                Panes.Insert(0, pane);
            }

            Playback = new PlaybackMode(importData.EndTime, mySimulator.StepSizes, new PlaybackStateDispatcher(this),
                mySimulator.CycleTime);
            UpdateChartPanes();
        }

        /// <summary>
        ///     Draws each pane as a line of its own (the top pane highest) over the time period up to the current time.
        /// </summary>
        public void UpdateChartPanes()
        {
            var endTime = Math.Max(Playback?.CurrentTime ?? LogicAnalyzer.CurrentTime, DefaultTimePeriod);

            myChart.BeginUpdate();
            myChart.View.AxisX.Min = endTime - DefaultTimePeriod;
            myChart.View.AxisX.Max = endTime;
            myChart.View.AxisY.Max = 2 * Math.Max(Panes.Count, 1) - 0.5;
            myChart.Data.Children.Clear();
            for (var i = 0; i < Panes.Count; i++)
            {
                var offset = 2 * (Panes.Count - 1 - i);
                var data = Panes[i].Data;
                myChart.Data.Children.Add(new XYDataSeries
                {
                    Label = Panes[i].PortProviderName + " " + Panes[i].PortName,
                    XValuesSource = data.ValuesX.Select(time => (double) time).ToList(),
                    ValuesSource = data.ValuesY.Select(value => (double) value + offset).ToList()
                });
            }

            myChart.EndUpdate();
        }

        public void Dispose()
        {
            LogicAnalyzer.OnUpdated -= UpdateChartPanes;
            Playback?.StateDispatcher.ResetStates();
        }

        /// <summary>
        ///     Sets the ports of the running simulation that have a pane of the imported recording to the recorded
        ///     states of the playback's current time; nothing else changes them meanwhile.
        /// </summary>
        private sealed class PlaybackStateDispatcher : IStateDispatcher
        {
            private readonly LogicAnalyzerViewModel myParent;
            private readonly List<KeyValuePair<LogicAnalyzerPane, IConfigurationItemPort>> myPorts;
            private long myTime;

            public PlaybackStateDispatcher(LogicAnalyzerViewModel parent)
            {
                myParent = parent;
                myPorts = (from pane in parent.Panes
                    from port in parent.myStateDispatcher.MappedPorts.OfType<IConfigurationItemPort>()
                    where port.Name == pane.PortName && port.PortProvider.Name == pane.PortProviderName
                    select new KeyValuePair<LogicAnalyzerPane, IConfigurationItemPort>(pane, port)).ToList();
            }

            public IPortStateChangedSink PortStateChangedSink { private get; set; }

            public bool CanChangePort(IConfigurationItemPort ports)
            {
                return false;
            }

            public bool CanChangePorts(IEnumerable<IConfigurationItemPort> ports)
            {
                return false;
            }

            public void SetCurrentTime(long time)
            {
                myTime = time;
                SetRecordedStates();
                myParent.UpdateChartPanes();
            }

            public void PortStateChanged(IConfigurationItemPort port)
            {
                SetRecordedStates();
            }

            public void PortStateChanged(StateChangedData data)
            {
                SetRecordedStates();
            }

            public void ResetStates()
            {
                foreach (var pair in myPorts)
                {
                    pair.Value.IsActive = false;
                }
            }

            private void SetRecordedStates()
            {
                foreach (var pair in myPorts)
                {
                    pair.Value.IsActive = pair.Key.Data.GetValueAtTime(myTime) != 0;
                }
            }
        }
    }
}
