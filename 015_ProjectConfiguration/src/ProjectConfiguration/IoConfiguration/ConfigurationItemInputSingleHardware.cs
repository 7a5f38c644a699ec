/*
 * Models a single-input hardware item with one input and no outputs.
 */
using MeldaRo.ProjectConfiguration.Interfaces;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
	public class ConfigurationItemInputSingleHardware : ConfigurationItemInputHardware, IIoSingleHardware
	{
		public ConfigurationItemInputSingleHardware()
		{
			NumberOfInputs = 1;
			NumberOfOutputs = 0;
		}
	}
}
