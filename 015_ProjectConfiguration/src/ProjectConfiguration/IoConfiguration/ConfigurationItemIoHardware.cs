/*
 * Builds the configuration item for one status IO of a hardware module from a module state value.
 * The state value sets the pin's bit position and position, while handlers on the module keep the
 * item name and pin index in step with the module's name and id.
 */
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ObjectRepository.Interfaces;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
	/// <summary>
	/// Represents the configuration item of a fixed IO of a hardware module.
	/// </summary>
	/// <version>1.0</version>
	/// <created>06.05.2013</created>
	public sealed class ConfigurationItemIoHardware : ConfigurationItemFixedInputHardware
	{
		public ConfigurationItemIoHardware(Target.Hardware.IoHardware.IoModuleState moduleState, IHardwareModuleWithIos hardwareModule)
		{
			IoType = moduleState;
			ElementType = moduleState.ToString();
			// The Invalid start value is always replaced: CPU modules get a StatusCpu pin, every
			// other module a StatusSdio pin.
			var ioType = IoTypes.Invalid;

			if (hardwareModule is ICpuModule)
			{
				ioType = IoTypes.StatusCpu;
			}
			else
			{
				ioType = IoTypes.StatusSdio;
			}
			
			if (hardwareModule is IIoModuleDio)
			{
				IsShownAsUnsafe = true;
			}

			// The bit position is the state value modulo 8, e.g. state 11 gives bit 3.
			IoPin = new IoPin
			        	{
			        		IoType = ioType,
							BitPosition = (uint)moduleState % 8,
			        	};

			ModulePosition = -(int)moduleState;
			ConfigurationItemHardwareModule = hardwareModule;

			hardwareModule.AddPropertyChangedHandler(nameof(hardwareModule.Name), UpdateName);
			hardwareModule.AddPropertyChangedHandler(nameof(hardwareModule.HardwareModuleId), ()=>
			    {
			        // A CPU module counts as module 0, others as their id minus one; with id 3 and
			        // state 11 the index is 2*4 + 11/8 = 9.
			        var moduleNumber = hardwareModule is ICpuModule ? 0 : hardwareModule.HardwareModuleId - 1;
			        IoPin.Index = (uint) (moduleNumber*4) + (uint) moduleState/8;
			    });
		}

		public IoHardware.IoModuleState IoType { get; private set; }
	}
}
