using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using MeldaRo.NativeMethods;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Logic;
using MeldaRo.Serialization;
using MeldaRo.Simulation;
using MeldaRo.Tools;
using Xunit;

namespace MeldaRo.Tests.Simulation
{
    // These tests drive the logic engine (the stand-in of stubs/LogicEngine) as SimulatorBase does, and hand its port
    // states to 020's StateDispatcher, its LogicAnalyzer and PlaybackMode.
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
        public void AnAndOfTwoSetInputsSwitchesItsMappedOutputOnAndOneInputOffSwitchesItOff()
        {
            var first = new IoPin(IoTypes.InputSdio, 1, 2);
            var second = new IoPin(IoTypes.InputSdio, 2, 0);
            var output = new PortViewModel { IoPin = new IoPin(IoTypes.OutputSdio, 1, 0) };
            var otherOutput = new PortViewModel { IoPin = new IoPin(IoTypes.OutputSdio, 1, 1) };
            var dispatcher = new StateDispatcher(new[] { output, otherOutput });

            // An AND of the two inputs, mapped to SDIO output 1.0, added as SimulatorBase.Reset adds them.
            var and = new AndConfig { Number = 0 };
            and.Inputs[0].SetInputFeed(first);
            and.Inputs[1].SetInputFeed(second);
            var mapping = new OutMap { Source = new IoPin(IoTypes.Temporary, 0, 0), Destination = output.IoPin };
            var errors = new List<uint>();
            LogicEngine.ErrorReportDelegate onError = (error, detail) => errors.Add(error);
            LogicEngine.PortStateChangedDelegate onPortState = (type, number, index, isActive) =>
                dispatcher.PortStateChanged(new StateChangedData(type, number, index, isActive));
            using (var engine = new LogicEngine("V1"))
            {
                engine.Init(onError, onPortState, false);
                engine.AddIoMapping(SerializationHelper.BinarySerialize(mapping));
                engine.AddFunctionBlock(SerializationHelper.BinarySerialize(and));

                engine.SetInput(IoTypes.InputSdio, 1, 2, true);
                engine.Process(4);
                Assert.False(output.IsActive);

                engine.SetInput(IoTypes.InputSdio, 2, 0, true);
                engine.Process(8);
                Assert.True(output.IsActive);
                Assert.False(otherOutput.IsActive);

                engine.SetInput(IoTypes.InputSdio, 1, 2, false);
                engine.Process(12);
                Assert.False(output.IsActive);
                engine.DeInit();
            }
            Assert.Empty(errors);
            GC.KeepAlive(onError);
            GC.KeepAlive(onPortState);

            // Reset clears every port.
            otherOutput.IsActive = true;
            dispatcher.ResetStates();
            Assert.False(otherOutput.IsActive);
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
            dispatcher.Dispose();
        }
    }
}
