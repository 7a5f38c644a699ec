/*
 * Holds the first data block of an I/O module: type and version codes, eight inputs, four
 * discrepancy times, two test gaps, two test periods, four outputs, four fast shut-off blocks and
 * a checksum. The constructor sizes every array, so lengths are fixed from the start. The module
 * configs that use this block set only the major version.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
	[SerializationClass(48)]
	[ConfigurationTag("S4")]
	public sealed class IoModuleData1
	{
		public IoModuleData1()
		{
			TypeCode = new Sdo.ModuleTypeCode();
			VersionCode = new Sdo.ModuleVersionCode();
			Inputs = ArrayUtil.CreateArray<IoInput>(8);
			InputDiscrepancyTime = new ushort[4];
			TestGap = new byte[2];
			TestPeriod = new ushort[2];
			Outputs = ArrayUtil.CreateArray<Shared.Output>(4);
			FastShutoff = ArrayUtil.CreateArray<IoFastShutOff>(4);
		}

		/// <summary>
		/// The checksum is numbered 8, after every other member, and is seeded with
		/// IoModuleCrc.ChecksumStartValue.
		/// </summary>
		[SerializationMember(8, 16)]
		[SerializationCrc16(IoModuleCrc.ChecksumStartValue)]
		public ushort ChecksumData1 { get; set; }

		[SerializationMember(7, 0)]
		public IoFastShutOff[] FastShutoff { get; set; }

		[SerializationMember(3, 16)]
		public ushort[] InputDiscrepancyTime { get; set; }

		[SerializationMember(2, 0)]
		public IoInput[] Inputs { get; set; }

		[SerializationMember(6, 0)]
		public Shared.Output[] Outputs { get; set; }

		[SerializationMember(4, 8)]
		public byte[] TestGap { get; set; }

		[SerializationMember(5, 16)]
		public ushort[] TestPeriod { get; set; }

		[SerializationMember(0, 0)]
		public Sdo.ModuleTypeCode TypeCode { get; set; }

		[SerializationMember(1, 0)]
		public Sdo.ModuleVersionCode VersionCode { get; set; }
	}
}
