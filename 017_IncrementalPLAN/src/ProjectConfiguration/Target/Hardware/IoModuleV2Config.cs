/*
 * Configuration tagged IoV2 for an I/O module with both data blocks and a module CRC. Data1 is
 * marked with major version 2.
 */
using MeldaRo.ProjectConfiguration.Target.Shared;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
	[SerializationClass(10000)]
	[ConfigurationTag("IoV2")]
	public sealed class IoModuleV2Config : HardwareModuleBase, IFastShutOffConfig
	{
		public IoModuleV2Config()
		{
			Data1 = new IoModuleData1 { VersionCode = { ModuleMajorVersion = 2 } };
			Data2 = new IoModuleData2();
			Crc = new IoModuleCrc();
		}

		[SerializationMember(2, 0)]
		public IoModuleCrc Crc { get; set; }

		[SerializationMember(0, 0)]
		public IoModuleData1 Data1 { get; set; }

		[SerializationMember(1, 0)]
		public IoModuleData2 Data2 { get; set; }

		/// <summary>
		/// Exposes Data1's IoFastShutOff array as FastShutOffBase[] for IFastShutOffConfig, reading
		/// it afresh on each access.
		/// </summary>
		public FastShutOffBase[] FastShutoff
		{
			get { return Data1.FastShutoff; }
		}
	}
}
