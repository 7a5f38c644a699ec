namespace MeldaRo.Communication.CommunicationLayer.Sdo
{
	using System;
	using MeldaRo.Communication.Interfaces;
	using MeldaRo.ProjectConfiguration.Target.Protocol;
	using MeldaRo.ProjectConfiguration.Target.Sdo;

	/// <summary>
	/// Factory for <see cref="ISdoContainer"/> objects.
	/// </summary>
	internal static class SdoContainerFactory
	{
		/// <summary>
		/// Creates a container for reading a binary blob.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <param name="sdoType">Type of the SDO.</param>
		/// <param name="blobSize">Size of the blob content in bytes.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateReadBlob(PeerId.ClassTypes destinationClass, SdoTypes sdoType, Int32 blobSize = 0)
		{
			var commandType = ProtocolCommandTypes.Read;

			Blob sdoObject = new Blob() { Content = new Byte[blobSize] };

			return new SdoContainerBlob(destinationClass, sdoType, commandType, sdoObject);
		}

		/// <summary>
		/// Creates a container for reading blob meta data.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <param name="sdoType">Type of the SDO.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateReadBlobMetaData(PeerId.ClassTypes destinationClass, SdoTypes sdoType)
		{
			var commandType = ProtocolCommandTypes.Read;

			BlobMetaData sdoObject = new BlobMetaData();

			return new SdoContainerSerializableObject(destinationClass, 0, sdoType, commandType, sdoObject);
		}

		/// <summary>
		/// Creates a container for reading CANopen device info data.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <param name="moduleIndex">Index of the module.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateReadCanOpenDeviceInfo(PeerId.ClassTypes destinationClass, Int32 moduleIndex)
		{
			var commandType = ProtocolCommandTypes.Read;

			GatewayDeviceConfig sdoObject = new GatewayDeviceConfig();

			return new SdoContainerSerializableObject(destinationClass, moduleIndex, SdoTypes.GatewayDeviceConfig, commandType, sdoObject);
		}

		/// <summary>
		/// Creates a container for reading gateway device info data.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <param name="moduleIndex">Index of the module.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateReadGatewayDeviceInfo(PeerId.ClassTypes destinationClass, Int32 moduleIndex)
		{
			var commandType = ProtocolCommandTypes.Read;

			GatewayDeviceInfo sdoObject = new GatewayDeviceInfo();

			return new SdoContainerSerializableObject(destinationClass, moduleIndex, SdoTypes.GatewayDeviceInfo, commandType, sdoObject);
		}

		/// <summary>
		/// Creates a container for reading hardware version and software CRC.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <param name="moduleIndex">Index of the module.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateReadHardwareVersionAndSoftwareCrc(PeerId.ClassTypes destinationClass, Int32 moduleIndex)
		{
			var commandType = ProtocolCommandTypes.Read;

			HardwareVersionAndSoftwareCrc sdoObject = new HardwareVersionAndSoftwareCrc();

			return new SdoContainerSerializableObject(destinationClass, moduleIndex, SdoTypes.HardwareVersionAndSoftwareCrc, commandType, sdoObject);
		}

		/// <summary>
		/// Creates a container for reading station LED monitor data.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateReadLedMonitor(PeerId.ClassTypes destinationClass)
		{
			var commandType = ProtocolCommandTypes.Read;

			LedMonitorStation sdoObject = new LedMonitorStation();

			return new SdoContainerSerializableObject(destinationClass, 0, SdoTypes.LedMonitorStation, commandType, sdoObject);
		}

		/// <summary>
		/// Creates a container for reading module type code.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <param name="moduleIndex">Index of the module.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateReadModuleTypeCode(PeerId.ClassTypes destinationClass, Int32 moduleIndex)
		{
			var commandType = ProtocolCommandTypes.Read;

			ModuleTypeCode sdoObject = new ModuleTypeCode();

			return new SdoContainerSerializableObject(destinationClass, moduleIndex, SdoTypes.ModuleTypeCode, commandType, sdoObject);
		}

		/// <summary>
		/// Creates a container for reading module version code.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <param name="moduleIndex">Index of the module.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateReadModuleVersionCode(PeerId.ClassTypes destinationClass, Int32 moduleIndex)
		{
			var commandType = ProtocolCommandTypes.Read;

			ModuleVersionCode sdoObject = new ModuleVersionCode();

			return new SdoContainerSerializableObject(destinationClass, moduleIndex, SdoTypes.ModuleVersionCode, commandType, sdoObject);
		}

		/// <summary>
		/// Creates a container for reading extended module version code.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateReadModuleVersionCodeExtended(PeerId.ClassTypes destinationClass)
		{
			var commandType = ProtocolCommandTypes.Read;

			ModuleVersionCodeExtended sdoObject = new ModuleVersionCodeExtended();

			return new SdoContainerSerializableObject(destinationClass, 0, SdoTypes.ModuleVersionCodeExtended, commandType, sdoObject);
		}

		/// <summary>
		/// Creates a container for reading SD card info.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateReadSdCardInfo(PeerId.ClassTypes destinationClass)
		{
			var commandType = ProtocolCommandTypes.Read;

			var sdoObject = new SdCardInfo();

			return new SdoContainerSerializableObject(destinationClass, 0, SdoTypes.SdCardInfo, commandType, sdoObject);
		}

		/// <summary>
		/// Creates a container for reading serial number.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <param name="moduleIndex">Index of the module.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateReadSerialNumber(PeerId.ClassTypes destinationClass, Int32 moduleIndex)
		{
			var commandType = ProtocolCommandTypes.Read;

			SerialNumber sdoObject = new SerialNumber();

			return new SdoContainerSerializableObject(destinationClass, moduleIndex, SdoTypes.SerialNumber, commandType, sdoObject);
		}

		/// <summary>
		/// Creates a container for reading system operating state.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateReadSystemOperatingState(PeerId.ClassTypes destinationClass)
		{
			var commandType = ProtocolCommandTypes.Read;

			SystemOperatingState sdoObject = new SystemOperatingState();

			return new SdoContainerSerializableObject(destinationClass, 0, SdoTypes.SystemOperatingState, commandType, sdoObject);
		}

		/// <summary>
		/// Creates a container for reading verify configuration.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateReadVerifyConfiguration(PeerId.ClassTypes destinationClass)
		{
			var commandType = ProtocolCommandTypes.Read;

			VerifyConfiguration sdoObject = new VerifyConfiguration();

			return new SdoContainerSerializableObject(destinationClass, 0, SdoTypes.VerifyConfiguration, commandType, sdoObject);
		}

		/// <summary>
		/// Creates a container for writing target time.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <param name="targetTime">Time of the target.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateTargetTime(PeerId.ClassTypes destinationClass, TargetTime targetTime)
		{
			var commandType = ProtocolCommandTypes.Write;

			return new SdoContainerSerializableObject(destinationClass, 0, SdoTypes.TargetTime, commandType, targetTime);
		}

		/// <summary>
		/// Creates a container for writing a binary blob.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <param name="sdoType">Type of the SDO.</param>
		/// <param name="sdoObject">Binary blob containing the user data.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateWriteBlob(PeerId.ClassTypes destinationClass, SdoTypes sdoType, Blob sdoObject)
		{
			var commandType = ProtocolCommandTypes.Write;

			return new SdoContainerBlob(destinationClass, sdoType, commandType, sdoObject);
		}

		/// <summary>
		/// Creates a container for writing blob meta data.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <param name="sdoType">Type of the SDO.</param>
		/// <param name="sdoObject">Blob meta data.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateWriteBlobMetaData(PeerId.ClassTypes destinationClass, SdoTypes sdoType, BlobMetaData sdoObject)
		{
			var commandType = ProtocolCommandTypes.Write;

			return new SdoContainerSerializableObject(destinationClass, 0, sdoType, commandType, sdoObject);
		}

		/// <summary>
		/// Creates a container for writing station control.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <param name="sdoData">Control station data.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateWriteControl(PeerId.ClassTypes destinationClass, Control sdoData)
		{
			var commandType = ProtocolCommandTypes.Write;

			return new SdoContainerSerializableObject(destinationClass, 0, SdoTypes.Control, commandType, sdoData);
		}

		/// <summary>
		/// Creates a container for writing SIS isolated sensors force enable.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <param name="sdoData">Force enable data.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateWriteForceEnable(PeerId.ClassTypes destinationClass, ForceEnable sdoData)
		{
			var commandType = ProtocolCommandTypes.Write;

			return new SdoContainerSerializableObject(destinationClass, 0, SdoTypes.ForceEnable, commandType, sdoData);
		}

		/// <summary>
		/// Creates a container for writing forced analog sensor value.
		/// </summary>
		/// <param name="destinationClass">Class of the SDO destination.</param>
		/// <param name="sdoData">Force value data.</param>
		/// <returns>Returns the SDO container.</returns>
		public static ISdoContainer CreateWriteForceValue(PeerId.ClassTypes destinationClass, ForceValue sdoData)
		{
			var commandType = ProtocolCommandTypes.Write;

			return new SdoContainerSerializableObject(destinationClass, 0, SdoTypes.ForceValue, commandType, sdoData);
		}
	}
}
