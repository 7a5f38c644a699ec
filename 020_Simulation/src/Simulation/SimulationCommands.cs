using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.Tools;

namespace MeldaRo.Simulation
{
    /// <summary>
    /// Base of the simulation controls (start/stop, step, step back, reset): keeps the simulation time
    /// (last simulated time) and the current time (shown time, may lie in the recorded past) and moves
    /// between them in steps of the cycle time.
    /// </summary>
    public class SimulationCommands : INotifyPropertyChanged
    {
        private long myCurrentTime;
        private long mySimulationTime;
        private int mySlowDownFactor;
        private int mySelectedStepSize;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimulationCommands"/> class.
        /// </summary>
        /// <param name="stepSizes">The selectable step sizes in ms.</param>
        /// <param name="stateDispatcher">The state dispatcher.</param>
        /// <param name="cycleTime">The cycle time in ms.</param>
        public SimulationCommands(ICollectionChanged<int> stepSizes, IStateDispatcher stateDispatcher, int cycleTime)
        {
            StepSizes = stepSizes;
            StateDispatcher = stateDispatcher;
            CycleTime = cycleTime;
            mySelectedStepSize = stepSizes.FirstOrDefault();

            StartCommand = new RelayCommand(StartExecuted, CanStartExecute);
            StepCommand = new RelayCommand(StepExecuted, CanStepExecute);
            StepBackCommand = new RelayCommand(StepBackExecuted, CanStepBackExecute);
            ResetCommand = new RelayCommand(ResetExecuted, CanResetExecute);
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand StartCommand { get; }

        public ICommand StepCommand { get; }

        public ICommand StepBackCommand { get; }

        public ICommand ResetCommand { get; }

        /// <summary>
        /// Gets the cycle time in ms.
        /// </summary>
        public int CycleTime { get; }

        /// <summary>
        /// Gets the selectable step sizes in ms.
        /// </summary>
        public ICollectionChanged<int> StepSizes { get; }

        /// <summary>
        /// Gets the state dispatcher that receives the port states and the current time.
        /// </summary>
        public IStateDispatcher StateDispatcher { get; }

        /// <summary>
        /// Gets a value indicating whether the simulation speed can be slowed down.
        /// </summary>
        public bool CanBeSlowedDown { get; protected set; }

        /// <summary>
        /// Gets or sets the step size in ms used by step and step back.
        /// </summary>
        public int SelectedStepSize
        {
            get { return mySelectedStepSize; }
            set
            {
                mySelectedStepSize = value;
                OnPropertyChanged("SelectedStepSize");
            }
        }

        /// <summary>
        /// Gets or sets the index of the slow down factor (0 = normal speed).
        /// </summary>
        public int SlowDownFactor
        {
            get { return mySlowDownFactor; }
            set
            {
                mySlowDownFactor = value;
                OnPropertyChanged("SlowDownFactor");
            }
        }

        /// <summary>
        /// Gets the last simulated time in ms.
        /// </summary>
        public long SimulationTime
        {
            get { return mySimulationTime; }
            protected set
            {
                mySimulationTime = value;
                OnPropertyChanged("SimulationTime");
            }
        }

        /// <summary>
        /// Gets the shown time in ms; the state dispatcher replays the recorded states of this time.
        /// </summary>
        public virtual long CurrentTime
        {
            get { return myCurrentTime; }
            protected set
            {
                myCurrentTime = value;
                StateDispatcher.SetCurrentTime(value);
                OnPropertyChanged("CurrentTime");
            }
        }

        protected virtual bool CanResetExecute(object o)
        {
            return CurrentTime > 0;
        }

        protected virtual bool CanStartExecute(object o)
        {
            return CurrentTime < SimulationTime;
        }

        protected virtual bool CanStepBackExecute(object o)
        {
            return CurrentTime > 0;
        }

        protected virtual bool CanStepExecute(object o)
        {
            return CurrentTime < SimulationTime;
        }

        /// <summary>
        /// Simulates the cycle at the given time beyond the simulation time.
        /// </summary>
        /// <param name="time">The new time.</param>
        /// <returns><c>true</c> if the cycle was simulated; without a logic engine nothing is simulated.</returns>
        protected virtual bool ExecuteStep(long time)
        {
            return false;
        }

        /// <summary>
        /// Goes back to the start.
        /// </summary>
        protected virtual void ResetExecuted(object o)
        {
            CurrentTime = 0;
        }

        /// <summary>
        /// Goes forward to the last simulated time.
        /// </summary>
        protected virtual void StartExecuted(object o)
        {
            Step((int) ((SimulationTime - CurrentTime) / CycleTime));
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Moves the current time the given number of cycles forward: through the recorded time steps
        /// first, beyond the simulation time by simulating each cycle.
        /// </summary>
        /// <param name="steps">The number of cycles.</param>
        protected void Step(int steps)
        {
            for (var i = 0; i < steps; i++)
            {
                var time = CurrentTime + CycleTime;
                if (time > SimulationTime)
                {
                    if (!ExecuteStep(time))
                    {
                        return;
                    }

                    SimulationTime = time;
                }

                CurrentTime = time;
            }
        }

        private void StepBackExecuted(object o)
        {
            CurrentTime = Math.Max(0, CurrentTime - Math.Max(SelectedStepSize, CycleTime));
        }

        private void StepExecuted(object o)
        {
            Step(Math.Max(1, SelectedStepSize / CycleTime));
        }
    }
}
