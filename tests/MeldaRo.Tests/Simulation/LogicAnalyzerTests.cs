using System;
using System.IO;
using System.Linq;
using System.Reflection;
using C1.WPF.C1Chart;
using MeldaRo.Gui;
using MeldaRo.Gui.LogicalViews;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Simulation;
using MeldaRo.Tests.ProjectConfiguration;
using Xunit;

namespace MeldaRo.Tests.Simulation
{
    // 006's logic analyzer view model on the simulation of a station made from the module library (C1Chart's stand-in
    // draws its chart).
    [Collection("ProjectConfiguration")]
    public class LogicAnalyzerTests
    {
        [Fact]
        public void TheRecordingIsExportedAsCsvAndPlayedBackFromTheFile()
        {
            // The latch simulated as in SimulationTests; the analyzer command opens the analyzer on the simulator
            // (LogicAnalyzerCreator), and the actuator's port dropped on its chart gets a pane.
            IConfigurationItemPortProvider[] latch = LibraryProject.Latch("2003");
            Station station = Project.CurrentProject.CurrentStation;
            ConnectionSettings connection = GuiData.Instance.Settings.Connection;
            connection.IsSimulating = true;
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            try
            {
                var analyzer = new LogicAnalyzerViewModel(connection.Simulator, new C1Chart());
                IConfigurationItemPort actuator = latch[4].InputPorts.Single();
                analyzer.AddPane(actuator);
                // Six cycles of 4 ms; sensor A is clicked on after the second. Mono's dispatcher runs no timer, so the
                // test makes the call of the analyzer's update tick itself.
                for (int cycle = 0; cycle < 6; cycle++)
                {
                    if (cycle == 2)
                    {
                        station.Logic.DispatchState((ILogicConfigurationItemHardware)latch[2]);
                    }
                    connection.Simulator.StepCommand.Execute(null);
                }
                typeof(LogicAnalyzer).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(analyzer.LogicAnalyzer, null);

                // The export button: four header rows (pane, port provider, port, icon), then a row of each cycle.
                analyzer.Export(file);
                string[] rows = File.ReadAllLines(file);
                Assert.Equal(";" + actuator.PortProvider.Name, rows[1]);
                Assert.Equal(new[] { "0;0", "4;0", "8;1", "12;1", "16;1", "20;1", "24;1" }, rows.Skip(4));

                // The playback button: the file's pane, played back from its end onto the actuator's port.
                analyzer.Import(file);
                Assert.Equal(actuator.PortProvider.Name, analyzer.Panes.Single().PortProviderName);
                PlaybackMode playback = analyzer.Playback;
                Assert.Equal(24, playback.CurrentTime);
                playback.ResetCommand.Execute(null);
                Assert.False(actuator.IsActive);
                playback.StepCommand.Execute(null);
                Assert.False(actuator.IsActive);
                playback.StepCommand.Execute(null);
                Assert.True(actuator.IsActive);
            }
            finally
            {
                connection.IsSimulating = false;
                File.Delete(file);
            }
        }
    }
}
