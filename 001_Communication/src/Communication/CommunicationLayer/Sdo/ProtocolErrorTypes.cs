namespace MeldaRo.Communication.CommunicationLayer.Sdo
{
	using MeldaRo.Tools;

	/// <summary>
	/// Errors found in the content of an SDO that the target answered.
	/// </summary>
	internal static class ProtocolErrorTypes
	{
		/// <summary>
		/// The SDO has another structure (size) than this protocol version defines.
		/// </summary>
		public const ErrorTypes OldProtocolStructure = ErrorTypes.InvalidSdo;

		/// <summary>
		/// The SDO holds values that the target must not send.
		/// </summary>
		public const ErrorTypes InvalidSdoContent = ErrorTypes.CorruptSdo;

		/// <summary>
		/// The password does not fit the user or its protection level.
		/// </summary>
		public const ErrorTypes WrongPasswordProtectionLevel = ErrorTypes.InvalidPassword;
	}
}
