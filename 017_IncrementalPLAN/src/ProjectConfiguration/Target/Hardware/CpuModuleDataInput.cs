/*
 * Holds the CPU module's input configuration: type and version codes, twenty input channels, ten
 * discrepancy times, four motion input channels and a CRC-16 checksum seeded from
 * IoModuleCrc.ChecksumStartValue.
 */
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
	[SerializationClass(58)]
	[ConfigurationTag("S50")]
	public sealed class CpuModuleDataInput
	{
		public CpuModuleDataInput()
		{
			TypeCode = new ModuleTypeCode();
			VersionCode = new ModuleVersionCode();
			Inputs = ArrayUtil.CreateArray<CpuInput>(20);
			InputDiscrepancyTime = new ushort[10];
			MotionInputChannels = ArrayUtil.CreateArray<MotionInput>(4);
		}

		[SerializationMember(5, 16)]
		[SerializationCrc16(IoModuleCrc.ChecksumStartValue)]
		public ushort ChecksumInputData { get; set; }

		/// <summary>
		/// Declaration order differs from the member numbers, which run type code 0, version code
		/// 1, inputs 2, discrepancy times 3, motion inputs 4 and checksum 5.
		/// </summary>
		[SerializationMember(4, 8)]
		public MotionInput[] MotionInputChannels { get; set; }

		[SerializationMember(3, 16)]
		public ushort[] InputDiscrepancyTime { get; set; }

		[SerializationMember(2, 0)]
		public CpuInput[] Inputs { get; set; }

		[SerializationMember(0, 0)]
		public ModuleTypeCode TypeCode { get; set; }

		[SerializationMember(1, 0)]
		public ModuleVersionCode VersionCode { get; set; }
	}
}
