using System.Linq;
using System.ComponentModel;
using System.Reflection;
using MeldaRo.ProjectConfiguration;
using MeldaRo.Tests.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Simulation;
using MeldaRo.Tools;
using Xunit;

namespace MeldaRo.Tests.Simulation
{
    // The simulation of a station made from the module library (LibraryProject) on its own logic engine (the stand-in
    // of stubs/LogicEngine), and 020's StateDispatcher, its LogicAnalyzer and PlaybackMode.
    [Collection("ProjectConfiguration")]
    public class SimulationTests
    {
        // A page's port view model on an IO pin, as IConfigurationItemPort and StatusPortViewModel are.
        private sealed class PortViewModel : IIoPinIsActiveViewModel
        {
            public event PropertyChangedEventHandler PropertyChanged;
            public IoPin IoPin { get; set; }
            public bool IsActive { get; set; }
        }

        [Fact]
        public void TheLatchHoldsInTheSimulationOnTheStationsOwnLogicEngine()
        {
            LibraryProject.Latch("2003");
            // The project as it is opened, simulated as the simulation toggle of the main view starts it.
            Station station = LibraryProject.SavedAndOpened().CurrentStation;
            IConfigurationItemPortProvider[] latch = station.CurrentLogicPage.PortProviders.ToArray();
            // A click on a sensor on the page toggles it; two cycles carry a change through both blocks.
            Assert.Equal(new[] { false, true, true, false, false, true, true },
                LibraryProject.Simulated(station, latch[4], latch[3], latch[2], latch[2], latch[3], latch[3], latch[2], latch[2]));
        }

        [Fact]
        public void TheAnalyzerRecordsEachCycleAndPlaybackStepsBackThroughTheRecordedStates()
        {
            var pin = new IoPin(IoTypes.InputSdio, 1, 2);
            var port = new PortViewModel { IoPin = pin };
            var dispatcher = new StateDispatcher(new[] { port });
            LogicAnalyzer analyzer = dispatcher.LogicAnalyzer;
            Assert.True(analyzer.IsPortAvaialble(port));

            // As Simulator steps: the cycle's port changes, then the new time. The input is on from 8 ms to 20 ms.
            for (long time = 4; time <= 40; time += 4)
            {
                if (time == 12 || time == 24)
                {
                    dispatcher.PortStateChanged(new StateChangedData(pin, time == 12));
                }
                dispatcher.SetCurrentTime(time);
            }

            // The recorded values reach the data series with the analyzer's update timer (every second). Mono's
            // dispatcher runs no timer, so the test makes the tick's call itself.
            var updated = false;
            analyzer.OnUpdated += () => updated = true;
            typeof(LogicAnalyzer).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(analyzer, null);
            Assert.True(updated);
            IoDataSeries series = analyzer.GetDataSeriesFor(port);
            Assert.Equal(0, series.GetValueAtTime(4));
            Assert.Equal(1, series.GetValueAtTime(8));
            Assert.Equal(1, series.GetValueAtTime(16));
            Assert.Equal(0, series.GetValueAtTime(20));
            Assert.Equal(0, series.GetValueAtTime(40));

            // Playback starts at the last recorded time; stepping back replays the states into the port view models.
            var playback = new PlaybackMode(analyzer.LastTime, new ObservableCollectionEx<int> { 4, 25, 100, 1000 }, dispatcher, 4);
            Assert.Equal(40, playback.CurrentTime);
            Assert.False(port.IsActive);
            playback.SelectedStepSize = 25;
            playback.StepBackCommand.Execute(null);
            Assert.Equal(15, playback.CurrentTime);
            Assert.True(port.IsActive);
            playback.StepBackCommand.Execute(null);
            Assert.Equal(0, playback.CurrentTime);
            Assert.False(port.IsActive);
            Assert.False(playback.StepBackCommand.CanExecute(null));

            // Stepping forward goes through the recorded cycles only, up to the last one.
            playback.SelectedStepSize = 12;
            playback.StepCommand.Execute(null);
            Assert.Equal(12, playback.CurrentTime);
            Assert.True(port.IsActive);
            playback.StartCommand.Execute(null);
            Assert.Equal(40, playback.CurrentTime);
            Assert.False(playback.StepCommand.CanExecute(null));

            // A long recording drops its oldest steps; a port that changed before all of them keeps no point.
            series.RemoveTimeSteps(analyzer.LastTime + 1);
            Assert.Empty(series.ValuesX);
            dispatcher.Dispose();
        }
    }
}
