/*
 * Base for module configurations, giving each one a ModuleAddress that callers set.
 */
namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
	public abstract class HardwareModuleBase
	{
		public int ModuleAddress { get; set; }
	}
}
