/*
 * Configuration tagged DioV1 for an I/O module that has only the first data block. That block's
 * version code is set to major version 1 at construction.
 */
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
	[SerializationClass(10000)]
	[ConfigurationTag("DioV1")]
	public sealed class IoModuleUnsafeConfig : HardwareModuleBase
	{
		public IoModuleUnsafeConfig()
		{
			Data1 = new IoModuleData1 { VersionCode = { ModuleMajorVersion = 1 } };
		}

		[SerializationMember(0, 0)]
		public IoModuleData1 Data1 { get; set; }
	}
}
