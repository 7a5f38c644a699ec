/*
 * Groups the five fields of a chip version code; their serialization indices run 0 to 4 in a
 * different order from their declaration, with Component first and ChipRevision last.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
	public sealed class ChipVersionCode
    {
        [SerializationMember(2, 10)]
		public ushort ChipPin { get; set; }

        [SerializationMember(4, 4)]
		public byte ChipRevision { get; set; }

        [SerializationMember(0, 1)]
		public byte Component { get; set; }

        [SerializationMember(3, 6)]
		public byte DesignCenter { get; set; }

        [SerializationMember(1, 11)]
		public ushort VendorId { get; set; }
	}
}
