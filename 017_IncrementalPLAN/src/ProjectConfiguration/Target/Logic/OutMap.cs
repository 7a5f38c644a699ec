/*
 * Maps one output bit from a source to a destination, each given by I/O type, byte index and bit
 * position. Both ends are set through write-only IoPin properties that copy all three fields.
 */
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Logic
{
	[SerializationClass(6)]
	[ConfigurationTag("OutputMapping")]
	public sealed class OutMap
	{
		/// <summary>
		/// Write-only and not serialized itself; only the three copied fields carry the
		/// destination.
		/// </summary>
		public IoPin Destination
		{
			set
			{
				DestinationIoType = value.IoType;
				DestinationIndex = value.Index;
				DestinationBitPosition = value.BitPosition;
			}
		}

		/// <summary>
		/// Member numbers run source type 0, index 1, bit 2, then destination type 3, index 4, bit
		/// 5, the reverse of declaration order.
		/// </summary>
		[SerializationMember(5, 8)]
		public uint DestinationBitPosition { get; set; }

		[SerializationMember(4, 8)]
		public uint DestinationIndex { get; set; }

		[SerializationMember(3, 8)]
		public IoTypes DestinationIoType { get; set; }

		public IoPin Source
		{
			set
			{
				SourceIoType = value.IoType;
				SourceIndex = value.Index;
				SourceBitPosition = value.BitPosition;
			}
		}

		[SerializationMember(2, 8)]
		public uint SourceBitPosition { get; set; }

		[SerializationMember(1, 8)]
		public uint SourceIndex { get; set; }

		[SerializationMember(0, 8)]
		public IoTypes SourceIoType { get; set; }

		/// <summary>
		/// Prints both ends with their bit positions, unlike ByteMap, which has none.
		/// </summary>
		public override string ToString()
		{
			return string.Format("Source = Type: {0} Index: {1} BitPos: {2}, Destination = Type: {3} Index: {4} BitPos: {5}", SourceIoType, SourceIndex, SourceBitPosition, DestinationIoType, DestinationIndex, DestinationBitPosition);
		}
	}
}
