/*
 * Creates CPU marker sources and owns the counter, capped at 80, that the sink factory reaches
 * through the current station. The factory's selectability follows that counter's maximum-reached
 * event.
 */
using MeldaRo.Global.Contracts;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
    public class CpuMarkerSourceFactory : ConfigurationItemLogicFactory
    {
        #region Constants
        
        /// <summary>
        /// Cap handed to the shared counter when the factory is constructed.
        /// </summary>
        private const int NumberOfCpuMarkers = 80;

        #endregion Constants

        #region Constructors

        public CpuMarkerSourceFactory()
        {
            IsTagNameEditable = false;
            Name = Resource.ConfigurationSourceCpuMarker;
            TreeIcon = "PortDelayedColored";

            // Created once per factory; sinks read this same instance through
            // CpuMarkerSourceFactory on the station.
            CpuMarkerUsed = new ConsecutiveNumberGenerator(NumberOfCpuMarkers);
            // Subscribed straight after creation, so every later change to the maximum-reached
            // state updates IsSelectable.
            CpuMarkerUsed.MaximumReached += CpuMarkerUsedOnMaximumReached;
        }

        #endregion Constructors

        #region Properties

        public ConsecutiveNumberGenerator CpuMarkerUsed { get; private set; }

        #endregion Properties

        #region Methods

        public override ICreatedRepositoryItem NewInstance(bool createChildElements = true)
        {
            // ElementType is the fixed "CpuMarker", and the factory's TagName is copied onto the
            // new source.
            var cpuMarkerSource = new CpuMarkerSource
            {
                ElementType = "CpuMarker",
                TagName = TagName,
                TreeIcon = TreeIcon,
                Factory = this
            };
            return cpuMarkerSource;
        }

        private void CpuMarkerUsedOnMaximumReached(bool maximumReached)
        {
            // Inverted: the factory cannot be selected while the maximum is reached, and becomes
            // selectable again when the event reports false.
            IsSelectable = !maximumReached;
        }
        #endregion Methods
    }
}
