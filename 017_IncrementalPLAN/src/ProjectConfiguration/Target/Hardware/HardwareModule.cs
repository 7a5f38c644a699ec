/*
 * Records what a hardware scan found for one module slot: type code, version code, serial number,
 * hardware version and an optional gateway default config.
 */
using MeldaRo.ProjectConfiguration.Target.Sdo;

namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
	public sealed class HardwareModule
	{
		public GatewayDeviceConfig GatewayDefaultConfig { get; set; }

		public HardwareVersionAndSoftwareCrc HardwareVersion { get; set; }

		public SerialNumber SerialNumber { get; set; }

		public ModuleTypeCode TypeCode { get; set; }

		public ModuleVersionCode VersionCode { get; set; }

		/// <summary>
		/// Any part may be null. The null-conditional reads then print empty fields, and the
		/// gateway shows as yes or no only by whether its config is present.
		/// </summary>
		public override string ToString()
		{
			return string.Format("device-name = {0}, module-type = {1}, module-version = {2}.{3}, gateway: {4}", TypeCode?.DeviceName, TypeCode?.ModuleType, VersionCode?.ModuleMajorVersion, VersionCode?.ModuleMinorVersion, GatewayDefaultConfig != null ? "yes" : "no");
		}
	}
}
