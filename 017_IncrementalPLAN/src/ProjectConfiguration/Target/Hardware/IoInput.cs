/*
 * Holds the settings of one I/O module input channel. Unlike CpuInput, Testable is a plain flag
 * here, and InputMode carries a padding attribute of one unsigned integer unit.
 */
using static MeldaRo.ProjectConfiguration.Target.Shared.ModuleDefs;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
	[SerializationClass(8)]
	public sealed class IoInput
	{
		[SerializationMember(1, 3)]
		[SerializationMemberPadding(1, PaddingTypes.UnsignedInteger)]
		public InputModes InputMode { get; set; }

		[SerializationMember(0, 1)]
		public bool IsEnabled { get; set; }

		[SerializationMember(3, 1)]
		public bool OffOnFilter { get; set; }

		[SerializationMember(4, 1)]
		public bool OnOffFilter { get; set; }

		[SerializationMember(2, 1)]
		public bool Testable { get; set; }

		/// <summary>
		/// Returns the channel to disabled, single-channel, unfiltered and not testable.
		/// </summary>
		public void Reset()
		{
			InputMode = InputModes.SingleChannel;
			IsEnabled = false;
			OffOnFilter = false;
			OnOffFilter = false;
			Testable = false;
		}
	}
}
