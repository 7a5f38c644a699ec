/*
 * Holds the settings of one CPU input channel as serialized members. Testable selects either no
 * test output or one of two test output pairs.
 */
using static MeldaRo.ProjectConfiguration.Target.Shared.ModuleDefs;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
	[SerializationClass(1)]
	public sealed class CpuInput
	{
		public enum TestableModes
		{
			NoTestOutput = 0,
			TestOutputX1X2 = 1,
			TestOutputX3X4 = 2
		}

		[SerializationMember(1, 3)]
		public InputModes InputMode { get; set; }

		[SerializationMember(0, 1)]
		public bool IsEnabled { get; set; }

		[SerializationMember(3, 1)]
		public bool OffOnFilter { get; set; }

		[SerializationMember(4, 1)]
		public bool OnOffFilter { get; set; }

		[SerializationMember(2, 2)]
		public TestableModes Testable { get; set; }

		/// <summary>
		/// Returns the channel to disabled, single-channel, unfiltered and without test output.
		/// This is the same state that IoInput.Reset sets for an I/O module input.
		/// </summary>
		public void Reset()
		{
			InputMode = InputModes.SingleChannel;
			IsEnabled = false;
			OffOnFilter = false;
			OnOffFilter = false;
			Testable = TestableModes.NoTestOutput;
		}
	}
}
