/*
 * Sets up an output hardware item with no inputs, one output and the single-channel output mode,
 * all fixed in the constructor.
 */
using MeldaRo.ProjectConfiguration.Interfaces;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
    public class ConfigurationItemOutputSingleHardware : ConfigurationItemOutputHardware, IIoSingleHardware
    {
        public ConfigurationItemOutputSingleHardware()
        {
            NumberOfInputs = 0;
            NumberOfOutputs = 1;
            OutputMode = Target.Shared.Output.OutputModes.SingleChannel;
        }
    }
}
