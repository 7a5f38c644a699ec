/*
 * Holds LED view models for analog IO modules and gateways, plus the green/red CPU LED, all driven
 * by the project's shared LED timer. Each manager subscribes in its constructor and on every tick
 * passes the 1 Hz phase to its LEDs. Those LEDs derive on/off and color from their green and red
 * modes. The CPU green/red LED instead steps through two bool patterns by the timer counter.
 */
using System.Collections.ObjectModel;
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using static MeldaRo.ProjectConfiguration.Target.Sdo.LedMonitorModule;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.LedViewModels
{
    public sealed class AnalogLedManager
    {
        public AnalogLedManager()
        {
            ModuleState = new IoModuleLedState();
            SensorPower = new GatewayLedState();
            // There are four channel LEDs, each updated with the same phase as the sensor power
            // LED.
            Channels = new ObservableCollection<GatewayLedState>
            {
                new GatewayLedState(),
                new GatewayLedState(),
                new GatewayLedState(),
                new GatewayLedState()
            };
            Project.CurrentProject.LedTimer.Elapsed += OnTimerElapsed;
        }

        public ObservableCollection<GatewayLedState> Channels { get; }

        public IoModuleLedState ModuleState { get; }

        public GatewayLedState SensorPower { get; }

        private void OnTimerElapsed(LedTimer.Values values)
        {
            SensorPower.Update(values.High1Hz);
            ModuleState.Update(values.High1Hz);
            Channels.ForEach(a => a.Update(values.High1Hz));
        }
    }

    public sealed class CpuLedGreenRedState : LedState
    {
        internal bool[] GreenMode { private get; set; }

        internal bool[] RedMode { private get; set; }

        internal void Update(int counter)
        {
            // Both patterns must be set, or nothing changes and, unlike CpuLedState, no change is
            // raised. The counter must be a valid index into both arrays.
            if (GreenMode != null && RedMode != null)
            {
                var isGreen = GreenMode[counter];
                var isRed = RedMode[counter];

                if (isGreen && isRed)
                {
                    // A step lit in both patterns throws. For example, green {true,false} and red
                    // {false,true} give green at counter 0 and red at counter 1. A step false in
                    // both gets red color but stays off.
                    throw new MeldaRoException("CPU led must be green or red, both is not possible!");
                }
                InternalColor = isGreen ? LedColors.Green : LedColors.Red;
                InternalState = isGreen || isRed;

                OnChanged();
            }
        }
    }

    public sealed class GatewayLedManager
    {
        public GatewayLedManager()
        {
            PowerLed = new GatewayLedState();
            StatusLed = new IoModuleLedState();
            BusStatusLed = new GatewayLedState();
            ErrorLed = new GatewayLedState();
            LinkInLed = new GatewayLedState();
            LinkOutLed = new GatewayLedState();
            // Update overwrites InternalColor on every tick. These two show yellow wherever other
            // LEDs show green, because they pass Yellow as the main color.
            TxRxInLed = new GatewayLedState { InternalColor = LedState.LedColors.Yellow };
            TxRxOutLed = new GatewayLedState { InternalColor = LedState.LedColors.Yellow };
            Project.CurrentProject.LedTimer.Elapsed += OnTimerElapsed;
        }

        public GatewayLedState BusStatusLed { get; }

        public GatewayLedState ErrorLed { get; }

        public GatewayLedState LinkInLed { get; }

        public GatewayLedState LinkOutLed { get; }

        public GatewayLedState PowerLed { get; }

        public IoModuleLedState StatusLed { get; }

        public GatewayLedState TxRxInLed { get; }

        public GatewayLedState TxRxOutLed { get; }

        private void OnTimerElapsed(LedTimer.Values values)
        {
            PowerLed.Update(values.High1Hz);
            BusStatusLed.Update(values.High1Hz);
            StatusLed.Update(values.High1Hz);
            ErrorLed.Update(values.High1Hz);
            LinkInLed.Update(values.High1Hz);
            LinkOutLed.Update(values.High1Hz);
            TxRxInLed.Update(values.High1Hz, LedState.LedColors.Yellow);
            TxRxOutLed.Update(values.High1Hz, LedState.LedColors.Yellow);
        }
    }
    public sealed class GatewayLedState : LedState
    {
        public InputOutputLedState GreenState { private get; set; }
        public InputOutputLedState RedState { private get; set; }

        /// <summary>
        /// The stored modes take effect at the next timer tick.
        /// </summary>
        public void SetMode(InputOutputLedState green, InputOutputLedState red)
        {
            GreenState = green;
            RedState = red;
        }

        internal void Update(bool is1HzHigh, LedColors mainColor = LedColors.Green)
        {
            // Take Green Synchronously1Hz with Red Alternating1Hz. In the high phase the LED is
            // lit by blink and green matches, so it takes the main color. In the low phase it is
            // lit by off and green no longer matches, so it turns red.
            var blink = GreenState == InputOutputLedState.Synchronously1Hz || RedState == InputOutputLedState.Synchronously1Hz;
            var on = GreenState == InputOutputLedState.On || RedState == InputOutputLedState.On;
            var off = GreenState == InputOutputLedState.Alternating1Hz || RedState == InputOutputLedState.Alternating1Hz;

            // The LED is lit when either mode is On, when either blinks in the high phase, or when
            // either alternates in the low phase.
            InternalState = on || is1HzHigh && blink || !is1HzHigh && off;

            // The main color is used only when the green mode accounts for the lit state.
            // Everything else, an unlit LED included, gets red.
            var isMainColor = GreenState == InputOutputLedState.On
                    || !is1HzHigh && GreenState == InputOutputLedState.Alternating1Hz
                    || is1HzHigh && GreenState == InputOutputLedState.Synchronously1Hz;

            InternalColor = isMainColor ? mainColor : LedColors.Red;

            OnChanged();
        }
    }
}
