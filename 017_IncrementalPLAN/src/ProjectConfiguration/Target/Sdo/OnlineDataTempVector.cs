/*
 * Holds one block of 300 16-bit temporary values, 600 bytes in all, which equals SdoSize.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
	[SerializationClass(600)]
	[UsedImplicitly]
	public sealed class OnlineDataTempVector
	{
        public const int SdoSize = 600;

		public OnlineDataTempVector()
		{
			Temporary = new ushort[300];
		}

		[SerializationMember(0, 16)]
		public ushort[] Temporary { get; set; }
	}
}
