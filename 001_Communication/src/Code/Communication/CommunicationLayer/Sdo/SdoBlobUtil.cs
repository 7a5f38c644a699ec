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
		public static SdoTypes GetMetaDataSdoType(SdoTypes sdoType)
		{
			switch (sdoType)
			{
				case SdoTypes.SdoMappingTable:
					return SdoTypes.SdoMappingTableMetaData;

				case SdoTypes.SdoMultiJobList:
					return SdoTypes.SdoMultiJobListMetaData;

				default:
					return SdoTypes.Undefined;
			}
		}

		#endregion
	}
}
