/*
 * Shared base for I/O module view models. It records whether the module has outputs, keeps its
 * status ports in step with the module's position in the station, and copies LED states from an
 * LED monitor snapshot into its LED manager. Changing HardwareModuleId rebuilds the status ports,
 * and UpdateLedStatus uses the same id to pick this module's entry in the monitor data.
 */
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.LedViewModels;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools.Safe;
using System.Collections.Generic;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    public abstract class IoModuleViewModel<T> : CpuIoModuleTargetViewModel<T>, IIoModule where T : HardwareModuleBase, new()
    {
        private readonly bool myHasOutputs;

        protected IoModuleViewModel(int numInputs, int numOutputs, uint numTestOutputs) : this(numInputs, numOutputs, 0, numTestOutputs)
        {
        }

        protected IoModuleViewModel(int numInputs, int numOutputs, int numConfigurable, uint numTestOutputs) : base(numInputs, numOutputs, numConfigurable, numTestOutputs)
        {
            Version = ModuleVersionCodeExtensions.ModuleVersion.B;

            myHasOutputs = numOutputs > 0;
            LedManager = new IoLedManager();
        }

        protected virtual IEnumerable<StatusPortViewModel> GetStatusPorts(int moduleId)
        {
            // moduleId-1 is the index in the IO station
            return StatusPortViewModel.GetStatusPortsIoModule((uint)(moduleId - 1), myHasOutputs);
        }

        #region Properties

        [SerializationType]
        public override int HardwareModuleId
        {
            get { return base.HardwareModuleId; }
            set
            {
                // Avoid unnecesary status port updates, which could lead to problems during conversions
                if (HardwareModuleId == value)
                {
                    return;
                }

                // Update Statusports only if not in the constructor
                if (value != -1 && StatusPorts != null)
                {
                    StatusPorts.Clear();
                    // GetStatusPorts gets the new id as an argument because base.HardwareModuleId
                    // is stored only after this block and still holds the old value here.
                    StatusPorts.AddRange(GetStatusPorts(value));
                    SetStatusPortsForIos();
                }

                base.HardwareModuleId = value;
            }
        }

        [UsedImplicitly]
        public IoLedManager LedManager { get; private set; }
        #endregion

        #region Methods
        public override void UpdateLedStatus(LedMonitorStation ledMonitor)
        {
            // Ids start at 1 while IoModule is indexed from 0, so module 3 reads
            // ledMonitor.IoModule[2].
            LedMonitorModule module = ledMonitor.IoModule[HardwareModuleId - 1];

            LedManager.ModuleLed.SetMode(module.ModuleStatusGreenRedState);

            for (int i = 0; i < InputContainers.Count; i++)
            {
                LedManager.IoLeds[i].CurrentMode = module.InputStates[i];
            }

            for (int i = 0; i < OutputContainers.Count; i++)
            {
                // Output LEDs follow eight input slots in IoLeds, so output 0 drives IoLeds[8]
                // however many inputs the module has.
                LedManager.IoLeds[i+8].CurrentMode =module.OutputStates[i];
            }
        }
        #endregion
    }
}
