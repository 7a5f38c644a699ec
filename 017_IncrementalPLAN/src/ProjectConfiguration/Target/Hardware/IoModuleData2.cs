/*
 * Holds the second data block of an I/O module as boolean arrays: four sets of eight switch
 * simulation flags, four fast shut-off bypass flags and two test output control flags, closed by a
 * checksum.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
	[SerializationClass(24)]
	[ConfigurationTag("S98")]
	public sealed class IoModuleData2
	{
		/// <summary>
		/// Each simulation array gets eight entries, the same count as the inputs in IoModuleData1.
		/// </summary>
		private const uint MaxInputs = 8;

		public IoModuleData2()
		{
			SwitchSimulationInputsOutput1 = new bool[MaxInputs];
			SwitchSimulationInputsOutput2 = new bool[MaxInputs];
			SwitchSimulationInputsOutput3 = new bool[MaxInputs];
			SwitchSimulationInputsOutput4 = new bool[MaxInputs];
			FastShutOffBypassEnable = new bool[4];
			TestOutputControlEnable = new bool[2];
		}

		[SerializationMember(6, 16)]
		[SerializationCrc16(IoModuleCrc.ChecksumStartValue)]
		public ushort ChecksumData2 { get; set; }

		/// <summary>
		/// There are four bypass flags, as many as IoModuleData1 has fast shut-off blocks, and they
		/// are followed by a padding attribute of four units.
		/// </summary>
		[SerializationMember(4, 1)]
		[SerializationMemberPadding(4, PaddingTypes.UnsignedInteger)]
		public bool[] FastShutOffBypassEnable { get; set; }

		[SerializationMember(0, 1)]
		public bool[] SwitchSimulationInputsOutput1 { get; set; }

		[SerializationMember(1, 1)]
		public bool[] SwitchSimulationInputsOutput2 { get; set; }

		[SerializationMember(2, 1)]
		public bool[] SwitchSimulationInputsOutput3 { get; set; }

		[SerializationMember(3, 1)]
		public bool[] SwitchSimulationInputsOutput4 { get; set; }

		/// <summary>
		/// Numbered 5, right after the bypass flags, and followed by a padding attribute of 134
		/// units, the largest in these blocks.
		/// </summary>
		[SerializationMember(5, 1)]
		[SerializationMemberPadding(134, PaddingTypes.UnsignedInteger)]
		public bool[] TestOutputControlEnable { get; set; }
	}
}
