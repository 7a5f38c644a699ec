using System;
using System.Collections.ObjectModel;

using MeldaRo.Tools.Safe;

// ReSharper disable PossibleInvalidOperationException

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.LedViewModels
{
    /// <summary>
    /// The central ViewModel for all led.
    /// </summary>
    public sealed class IoLedManager
    {
        /// <summary>
        /// Intialize the LedManager: creates the IoLeds collection
        /// </summary>
        internal IoLedManager()
        {
            IoLeds = new ObservableCollection<IoLedState>();
            ModuleLed = new IoModuleLedState();
            for (var i = 0; i < 12; i++)
            {
                IoLeds.Add(new IoLedState());
            }

            Project.CurrentProject.LedTimer.Elapsed += OnTimerElapsed;
        }

        /// <summary>
        /// Gets the collection of all ioLed states that are shown in the GUI.
        /// </summary>
        public ObservableCollection<IoLedState> IoLeds { get; }

        /// <summary>
        /// Gets the desired module LED state.
        /// </summary>
        public IoModuleLedState ModuleLed { get; }

        private void OnTimerElapsed(LedTimer.Values timerValues)
        {
            ModuleLed.Update(timerValues.High1Hz);
            foreach (var led in IoLeds)
            {
                led.Update(ModuleLed.CurrentMode == MeldaRo.ProjectConfiguration.Target.Sdo.LedMonitorModule.ModuleStatusLedGreenRedStates.Red2Hz ? timerValues.High2Hz : timerValues.High1Hz);
            }
        }
    }

    /// <summary>
    /// The base class for all the leds in MeldaRo.
    /// </summary>
    public class LedState
    {
        /// <summary>
        /// All LED colors in MeldaRo
        /// </summary>
        public enum LedColors
        {
            Green = 0,
            Red = 1,
            Yellow = 2
        }

        /// <summary>
        /// An event that is raised when the internal values of the led are changed
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Gets the current color of the led.
        /// </summary>
        public LedColors InternalColor { get; set; }

        /// <summary>
        /// Gets if the led is turned on or off
        /// </summary>
        public bool InternalState { get; protected set; }

        /// <summary>
        /// raises the Changed event if there is an event subscriber.
        /// </summary>
        protected void OnChanged()
        {
            Changed?.Invoke(this, new EventArgs());
        }
    }

    /// <summary>
    /// The LedTimer class publishes events every 250ms (4Hz) for the LedManager class.
    /// </summary>
    public sealed class LedTimer
    {
        public sealed class Values
        {
            internal Values(int counter)
            {
                Counter = counter;
                High1Hz = counter < 2;
                High2Hz = (counter % 2) == 0;
            }
            internal int Counter { get; }
            internal bool High1Hz { get; }
            internal bool High2Hz { get; }
        }
        private int myCounter;

        /// <summary>
        /// Constructor to create an instance of LedTimer.
        /// </summary>
        public LedTimer()
        {
            var timer = new System.Timers.Timer(250)
            {
                AutoReset = true
            };
            myCounter = 0;
            timer.Elapsed += OnTimerElapsed;
            timer.Start();
        }

        /// <summary>
        /// the event that is fired every 250ms
        /// </summary>
        public event Action<Values> Elapsed;

        private void OnElapsed(Values values)
        {
            Elapsed?.Invoke(values);
        }

        /// <summary>
        /// the internal elapsed counter raisning the OnElapsed() event. It guarantees 4 Hz event frequence.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="elapsedEventArgs"></param>
        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs elapsedEventArgs)
        {
            myCounter = (++myCounter % 4);
            OnElapsed(new Values(myCounter));
        }
    }
}
