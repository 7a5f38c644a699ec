/*
 * Holds one diagnostic entry: its time, severity, source and category with their display texts,
 * and a description. The setters are protected, so only this class or a derived class can fill
 * them.
 */
namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
	public class DiagnosticMessage
	{
		public string CategoryId { get; protected set; }

		public string CategoryText { get; protected set; }

		public string Description { get; protected set; }

		public string LocalTime { get; protected set; }

		public Severities Severity { get; protected set; }

		public string SeverityText { get; protected set; }

		public Sources Source { get; protected set; }

		public string SourceText { get; protected set; }

		public uint TimeStamp { get; protected set; }

		/// <summary>
		/// Values run from 1 to 5, so a default-initialized Severity of 0 matches none of the named
		/// members.
		/// </summary>
		public enum Severities
		{
			SystemInfo = 0x01,

			SystemWarning = 0x02,

			SystemError = 0x03,

			SystemStoppingError = 0x04,

			SystemCritical = 0x05
		}

		public enum Sources
		{
			Cpu = 0,

			IoModule = 1,

			Logic = 2,

			User = 0x03
		}
	}
}
