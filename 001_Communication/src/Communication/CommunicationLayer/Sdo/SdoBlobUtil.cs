namespace MeldaRo.Communication.CommunicationLayer.Sdo
{
	using System;
	using MeldaRo.ProjectConfiguration.Target.Sdo;

	/// <summary>
	/// Utility class for handling SDO blobs.
	/// </summary>
	internal static class SdoBlobUtil
	{
		#region Methods

		/// <summary>
		/// Gets the SDO type for blob meta data.
		/// </summary>
		/// <param name="sdoType">Type of the SDO.</param>
		/// <returns>Returns the SDO type.</returns>
		public static SdoTypes GetMetaDataSdoType(this SdoTypes sdoType)
		{
			switch (sdoType)
			{
				case SdoTypes.ProjectConfig:
					return SdoTypes.ProjectConfigMetaData;

				case SdoTypes.CommunicationConfig:
					return SdoTypes.CommunicationConfigMetaData;

				default:
					return SdoTypes.Unkown;
			}
		}

		#endregion
	}
}
