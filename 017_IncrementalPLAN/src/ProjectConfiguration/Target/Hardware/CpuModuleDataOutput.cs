/*
 * Holds the CPU module's output configuration: four test gaps, four test periods, eight outputs,
 * eight reserved bytes and a checksum seeded from IoModuleCrc.ChecksumStartValue.
 */
using MeldaRo.ProjectConfiguration.Target.Shared;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
	[SerializationClass(30)]
	[ConfigurationTag("S51")]
	public sealed class CpuModuleDataOutput
	{
		public CpuModuleDataOutput()
		{
			TestGap = new byte[4];
			TestPeriod = new ushort[4];
			Outputs = ArrayUtil.CreateArray<Output>(8);
			// Reserved is sized here, so a new instance already holds eight zero bytes.
			Reserved = new byte[8];
		}

		/// <summary>
		/// The checksum carries the highest member number, 4, even though it is declared first.
		/// </summary>
		[SerializationMember(4, 16)]
		[SerializationCrc16(IoModuleCrc.ChecksumStartValue)]
		public ushort ChecksumOutputData { get; set; }

		[SerializationMember(2, 0)]
		public Output[] Outputs { get; set; }

		[SerializationMember(3, 8)]
		public byte[] Reserved { get; set; }

		[SerializationMember(0, 8)]
		public byte[] TestGap { get; set; }

		[SerializationMember(1, 16)]
		public ushort[] TestPeriod { get; set; }
	}
}
