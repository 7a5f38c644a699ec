using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.Tools;

namespace MeldaRo.Simulation
{
    /// <summary>
    /// Simulation commands starting at the last recorded time step.
    /// </summary>
    public class PlaybackMode : SimulationCommands
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackMode"/> class.
        /// </summary>
        /// <param name="lastTimestep">The last timestep.</param>
        /// <param name="stepSizes">The step sizes.</param>
        /// <param name="stateDispatcher">The state dispatcher.</param>
        /// <param name="cycleTime">The cycle time.</param>
        public PlaybackMode(long lastTimestep, ICollectionChanged<int> stepSizes, IStateDispatcher stateDispatcher,
            int cycleTime) : base(stepSizes, stateDispatcher, cycleTime)
        {
            SimulationTime = lastTimestep;
            CurrentTime = lastTimestep;
        }
    }
}
