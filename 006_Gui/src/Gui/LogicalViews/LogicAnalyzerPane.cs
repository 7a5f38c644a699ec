using System.Collections.Generic;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Simulation;

namespace MeldaRo.Gui.LogicalViews
{
    /// <summary>
    ///     A pane of the logic analyzer: the recorded values of one port, named by its port provider and port.
    /// </summary>
    public class LogicAnalyzerPane
    {
        public LogicAnalyzerPane(IPaneConstructorData data)
        {
            Data = data.Data;
            LogicAnalyzerViewModel = data.LogicAnalyzerViewModel;
            PortName = data.PortName;
            PortProviderName = data.PortProviderName;
            PortProviderTreeIcon = data.PortProviderTreeIcon;
        }

        /// <summary>
        ///     A pane recording a port of the running simulation.
        /// </summary>
        public LogicAnalyzerPane(IConfigurationItemPort port, IoDataSeries data, LogicAnalyzerViewModel parent)
        {
            Data = data;
            LogicAnalyzerViewModel = parent;
            PortName = port.Name;
            PortProviderName = port.PortProvider.Name;
            PortProviderTreeIcon = port.PortProvider.TreeIcon;
        }

        public IoDataSeries Data { get; }

        public LogicAnalyzerViewModel LogicAnalyzerViewModel { get; }

        public string PortName { get; }

        public string PortProviderName { get; }

        public string PortProviderTreeIcon { get; }

        /// <summary>
        ///     The value of each cycle from <paramref name="startTime" /> to <paramref name="endTime" />.
        /// </summary>
        public IList<int> GetValuesFor(long startTime, long endTime, uint cycleTime)
        {
            var values = new List<int>();
            for (var time = startTime; time <= endTime; time += cycleTime)
            {
                values.Add(Data.GetValueAtTime(time));
            }

            return values;
        }

        /// <summary>
        ///     What a pane is made of.
        /// </summary>
        public interface IPaneConstructorData
        {
            IoDataSeries Data { get; }

            LogicAnalyzerViewModel LogicAnalyzerViewModel { get; }

            string PortName { get; }

            string PortProviderName { get; }

            string PortProviderTreeIcon { get; }
        }
    }
}
