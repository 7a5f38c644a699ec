/*
 * Groups the eight CpuFastShutOff blocks of the CPU module, created through ArrayUtil.CreateArray.
 * The checksum is seeded from IoModuleCrc.ChecksumStartValue.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
	[SerializationClass(66)]
	[ConfigurationTag("S52")]
	public sealed class CpuModuleDataFastShutOff
	{
		public CpuModuleDataFastShutOff()
		{
			FastShutoff = ArrayUtil.CreateArray<CpuFastShutOff>(8);
		}

		[SerializationMember(1, 16)]
		[SerializationCrc16(IoModuleCrc.ChecksumStartValue)]
		public ushort ChecksumFastShutOffData { get; set; }

		[SerializationMember(0, 0)]
		public CpuFastShutOff[] FastShutoff { get; set; }
	}
}
