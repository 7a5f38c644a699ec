/*
 * Holds the module status LED mode reported by the target and turns it into a colour and on/off
 * state each time Update is called. SetMode takes a raw short and keeps it only when it is a
 * defined ModuleStatusLedGreenRedStates value, logging anything else. IoLedManager calls Update on
 * every LedTimer tick with the 1 Hz phase. Update sets InternalColor and InternalState and then
 * raises Changed.
 */
using System;

using NLog;

using MeldaRo.ProjectConfiguration.Target.Sdo;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.LedViewModels
{
    /// <summary>
    /// The IoModuleLedState class contains the LED state of the ELRAVEL module.
    /// </summary>
    public sealed class IoModuleLedState : LedState
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private LedMonitorModule.ModuleStatusLedGreenRedStates myCurrentMode;

        /// <summary>
        /// returns the current led state of the module
        /// </summary>
        public LedMonitorModule.ModuleStatusLedGreenRedStates CurrentMode => myCurrentMode;

        /// <summary>
        /// Sets the current led state of the module
        /// </summary>
        /// <param name="value">the led state (see ModuleStatusLedGreenRedStates)</param>
        public void SetMode(short value)
        {
            // The int cast gives Enum.IsDefined a value of the enum's underlying type. An
            // undefined value leaves the previous mode unchanged and is only logged.
            if (Enum.IsDefined(typeof(LedMonitorModule.ModuleStatusLedGreenRedStates), (int)value))
            {
                myCurrentMode = (LedMonitorModule.ModuleStatusLedGreenRedStates)value;
            }
            else
            {
                Logger.Error("Wrong LED value from the target: {0}!", value);
            }
        }

        /// <summary>
        /// is1HzHigh comes from LedTimer and is true for two of every four 250 ms ticks.
        /// </summary>
        internal void Update(bool is1HzHigh)
        {
            switch (myCurrentMode)
            {
                // Off switches the LED dark but keeps the last colour.
                case LedMonitorModule.ModuleStatusLedGreenRedStates.Off:
                    InternalState = false;
                    break;
                case LedMonitorModule.ModuleStatusLedGreenRedStates.Green1Hz:
                    InternalColor = LedColors.Green;
                    InternalState = is1HzHigh;
                    break;
                case LedMonitorModule.ModuleStatusLedGreenRedStates.RedGreenAlternating1Hz:
                    // The LED stays lit, and only its colour follows the 1 Hz phase.
                    InternalState = true;
                    InternalColor = is1HzHigh ? LedColors.Green : LedColors.Red;
                    break;
                case LedMonitorModule.ModuleStatusLedGreenRedStates.Red1Hz:
                    InternalColor = LedColors.Red;
                    InternalState = is1HzHigh;
                    break;
                case LedMonitorModule.ModuleStatusLedGreenRedStates.Red2Hz:
                    InternalColor = LedColors.Red;
                    // This flips on every call. With 250 ms ticks, that gives a 500 ms period,
                    // which is 2 Hz.
                    InternalState = !InternalState;
                    break;
                case LedMonitorModule.ModuleStatusLedGreenRedStates.RedOn:
                    InternalColor = LedColors.Red;
                    InternalState = true;
                    break;
                case LedMonitorModule.ModuleStatusLedGreenRedStates.GreenOn:
                    InternalColor = LedColors.Green;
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
