/*
 * Two fast shut-off variants that differ only in the input count passed to FastShutOffBase: 32 for
 * the CPU module and 8 for an I/O module.
 */
using MeldaRo.ProjectConfiguration.Target.Shared;

namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
	public sealed class CpuFastShutOff : FastShutOffBase
	{
		private const uint MaxFastShutOffInputs = 32;

		public CpuFastShutOff()
			: base(MaxFastShutOffInputs)
		{
		}
	}

	public sealed class IoFastShutOff : FastShutOffBase
	{
		private const uint MaxFastShutOffInputs = 8;

		public IoFastShutOff()
			: base(MaxFastShutOffInputs)
		{
		}
	}
}
