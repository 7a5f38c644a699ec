namespace MeldaRo.Communication.CommunicationLayer.Sdo
{
	using System;
	using System.Collections.Generic;
	using MeldaRo.ProjectConfiguration.Target.Sdo;

	/// <summary>
	/// Dictionary mapping of .NET object type to <see cref="SdoTypes"/> enumeration values.
	/// </summary>
	internal static class SdoTypeToEnum
	{
		/// <summary>
		/// A mapping that maps .NET object types to the corresponding <see cref="SdoTypes"/> enumeration values.
		/// The mapping contains all serializable SDOs that can be transferred to a station.
		/// </summary>
		public static readonly IDictionary<Type, SdoTypes> Map;

		/// <summary>
		/// Initializes the static members of the <see cref="SdoTypeToEnum"/> class.
		/// </summary>
		static SdoTypeToEnum()
		{
			Map = new Dictionary<Type, SdoTypes>();
			Map.Add(typeof(CommandErrorDescription), SdoTypes.CommandErrorDescription);
			Map.Add(typeof(Control), SdoTypes.Control);
			Map.Add(typeof(ForceEnable), SdoTypes.ForceEnable);
			Map.Add(typeof(ForceValue), SdoTypes.ForceValue);
			Map.Add(typeof(GatewayDeviceConfig), SdoTypes.GatewayDeviceConfig);
			Map.Add(typeof(GatewayDeviceInfo), SdoTypes.GatewayDeviceInfo);
			Map.Add(typeof(HardwareVersionAndSoftwareCrc), SdoTypes.HardwareVersionAndSoftwareCrc);
			Map.Add(typeof(LedMonitorStation), SdoTypes.LedMonitorStation);
			Map.Add(typeof(LogDelete), SdoTypes.LogDelete);
			Map.Add(typeof(Login), SdoTypes.Login);
			Map.Add(typeof(MacAddress), SdoTypes.MacAddress);
			Map.Add(typeof(ModuleTypeCode), SdoTypes.ModuleTypeCode);
			Map.Add(typeof(ModuleVersionCode), SdoTypes.ModuleVersionCode);
			Map.Add(typeof(Multicast), SdoTypes.Multicast);
			Map.Add(typeof(OnlineData), SdoTypes.OnlineData);
			Map.Add(typeof(OnlineDataTempVector), SdoTypes.OnlineDataTempVector);
			Map.Add(typeof(SerialNumber), SdoTypes.SerialNumber);
			Map.Add(typeof(SystemOperatingState), SdoTypes.SystemOperatingState);
			Map.Add(typeof(TargetTime), SdoTypes.TargetTime);
			Map.Add(typeof(TargetUsersData), SdoTypes.TargetUsersData);
			Map.Add(typeof(VerifyConfiguration), SdoTypes.VerifyConfiguration);
		}
	}
}
