namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
	using MeldaRo.Tools;

	/// <summary>
	/// Errors of the basic communication as the SDO layer reports them for a command.
	/// </summary>
	internal static class BasicCommunicationErrors
	{
		/// <summary>
		/// The target refused the login with a negative acknowledge.
		/// </summary>
		public const ErrorTypes WrongPassword = ErrorTypes.NotAcknowledge;
	}
}
