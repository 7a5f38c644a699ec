/*
 * Holds the mode of one motion input channel, followed by a padding attribute. Reset returns it to
 * MotionInputModes.Normal.
 */
using static MeldaRo.ProjectConfiguration.Target.Shared.ModuleDefs;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
	[SerializationClass(1)]
	public sealed class MotionInput
	{
		[SerializationMember(0, 4)]
		[SerializationMemberPadding(4, PaddingTypes.UnsignedInteger)]
		public MotionInputModes MotionInputMode { get; set; }

		public void Reset()
		{
			MotionInputMode = MotionInputModes.Normal;
		}
	}
}
