/*
 * Drives the CPU LED view models from the project's shared LED timer. The manager creates 28 IO
 * LEDs and the supply, status, verify and network LEDs and subscribes to the timer in its
 * constructor. On each tick it steps the CPU LEDs through on/off patterns indexed by the timer
 * counter, while the IO LEDs follow the 1 Hz phase.
 */
using System.Collections.ObjectModel;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.LedViewModels
{
    public sealed class CpuLedManager
    {
        public CpuLedManager()
        {
            IoLeds = new ObservableCollection<IoLedState>();
            for (var i = 0; i < 28; i++)
            {
                IoLeds.Add(new IoLedState());
            }

            Supply = new CpuLedGreenRedState();
            Status = new CpuLedGreenRedState();
            Verify = new CpuLedState { InternalColor = LedState.LedColors.Yellow };
            Network = new CpuLedGreenRedState();
            // Project.CurrentProject must be set when a manager is constructed.
            Project.CurrentProject.LedTimer.Elapsed += OnTimerElapsed;
        }

        public ObservableCollection<IoLedState> IoLeds { get; }

        public CpuLedGreenRedState Network { get; }

        public CpuLedGreenRedState Status { get; }

        public CpuLedGreenRedState Supply { get; }

        public CpuLedState Verify { get; }

        private void OnTimerElapsed(LedTimer.Values values)
        {
            Supply.Update(values.Counter);
            Status.Update(values.Counter);
            Verify.Update(values.Counter);
            Network.Update(values.Counter);

            foreach (var ioLed in IoLeds)
            {
                ioLed.Update(values.High1Hz);
            }
        }
    }
    public sealed class CpuLedState : LedState
    {
        public bool[] CurrentMode { private get; set; }

        /// <summary>
        /// The counter indexes the pattern array and must be below its length. With no pattern the
        /// state is kept, but OnChanged still fires.
        /// </summary>
        internal void Update(int counter)
        {
            if (CurrentMode != null)
            {
                InternalState = CurrentMode[counter];
            }
            OnChanged();
        }
    }

    public sealed class IoLedState : LedState
    {
        public IoLedState()
        {
            InternalColor = LedColors.Green;
        }

        public Target.Sdo.LedMonitorModule.InputOutputLedState CurrentMode { get; set; }

        public void Update(bool isHigh)
        {
            // Synchronously1Hz follows the phase, Alternating1Hz is lit in the opposite phase, On
            // is steady, and any other mode is off.
            switch (CurrentMode)
            {
                case Target.Sdo.LedMonitorModule.InputOutputLedState.Synchronously1Hz:
                    InternalState = isHigh;
                    break;
                case Target.Sdo.LedMonitorModule.InputOutputLedState.Alternating1Hz:
                    InternalState = !isHigh;
                    break;
                case Target.Sdo.LedMonitorModule.InputOutputLedState.On:
                    InternalState = true;
                    break;
                default:
                    InternalState = false;
                    break;
            }
            OnChanged();
        }
    }
}
