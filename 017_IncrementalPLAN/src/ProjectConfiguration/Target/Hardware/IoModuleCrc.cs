/*
 * Serializable module checksum tagged S5. Its start value 0xffff is the seed the data blocks pass
 * to their CRC-16 attributes.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
	[SerializationClass(2)]
	[ConfigurationTag("S5")]
	public sealed class IoModuleCrc
	{
		public const ushort ChecksumStartValue = 0xffff;

		[SerializationMember(0, 16)]
		public ushort ChecksumModule { get; set; }
	}
}
