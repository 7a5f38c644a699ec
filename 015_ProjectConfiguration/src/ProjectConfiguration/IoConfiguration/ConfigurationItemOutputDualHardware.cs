/*
 * Sets up an output hardware item with no inputs, two outputs and the dual-channel-equivalent
 * output mode, all fixed in the constructor.
 */
using MeldaRo.ProjectConfiguration.Interfaces;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
    internal class ConfigurationItemOutputDualHardware : ConfigurationItemOutputHardware, IIoDualOutputHardware
    {
        public ConfigurationItemOutputDualHardware()
        {
            NumberOfInputs = 0;
            NumberOfOutputs = 2;
            OutputMode = Target.Shared.Output.OutputModes.DualChannelEquivalent;
        }
    }
}
