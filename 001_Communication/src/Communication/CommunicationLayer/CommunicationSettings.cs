using System.Threading;

namespace MeldaRo.Communication.CommunicationLayer
{
	/// <summary>
	/// Contains settings for the communication with the safety controller.
	/// </summary>
	internal static class CommunicationSettings {
		/// <summary>
		/// Interval in [ms] for general time intervals like cyclic retries.
		/// </summary>
		internal const int BaseTime = 25;
		/// <summary>
		/// Interval in [ms] for sending online data subscription requests.
		/// </summary>
		internal const int CyclicOnlineDataInterval = 250;
		/// <summary>
		/// Interval in [ms] for sending the cyclic commands specific to mode "Force".
		/// </summary>
		internal const int ForceModeInterval = 1000;
		/// <summary>
		/// Timeout in [ms] for waiting for a thread to complete.
		/// Usually used in <see cref="Thread.Join(int)"/> from a thread that e.g. is waiting for some conditions.
		/// The given number of [ms] is waited before the conditions are checked again.
		/// </summary>
		internal const int TimeoutJoin = 1000;
	}
}
