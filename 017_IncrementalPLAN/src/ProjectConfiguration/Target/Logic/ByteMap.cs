/*
 * Maps one source byte to one destination byte by I/O type and index. Both ends are set through
 * write-only IoByte properties that copy the two fields, and only those fields are serialized.
 * Ordering uses only the destination, first by type and then by index.
 */
using System;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Logic
{
	[SerializationClass(4)]
	[ConfigurationTag("ByteMapping")]
	public sealed class ByteMap : IComparable
	{
		/// <summary>
		/// Write-only. A null value throws NullReferenceException, because its fields are read
		/// directly.
		/// </summary>
		public IoByte Destination
		{
			set
			{
				DestinationIoType = value.IoType;
				DestinationIndex = value.Index;
			}
		}

		[SerializationMember(3, 8)]
		public uint DestinationIndex { get; set; }

		[SerializationMember(2, 8)]
		public IoTypes DestinationIoType { get; set; }

		public IoByte Source
		{
			set
			{
				SourceIoType = value.IoType;
				SourceIndex = value.Index;
			}
		}

		[SerializationMember(1, 8)]
		public uint SourceIndex { get; set; }

		[SerializationMember(0, 8)]
		public IoTypes SourceIoType { get; set; }

		/// <summary>
		/// Example: destinations of the same type with indexes 3 and 5 compare by index and give a
		/// negative result. Maps with equal destinations compare as equal whatever their source.
		/// Null sorts before any map because this returns 1, and a non-ByteMap throws
		/// MeldaRoException.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj == null)
			{
				return 1;
			}

			var byteMap = obj as ByteMap;
			if (byteMap != null)
			{
				var compareByType = DestinationIoType.CompareTo(byteMap.DestinationIoType);
				if (compareByType == 0)
				{
					return DestinationIndex.CompareTo(byteMap.DestinationIndex);
				}

				return compareByType;
			}
			throw new MeldaRoException("Object being compared is not of type ByteMap, {0} (Value = {1})!", obj.GetType(), obj);
		}

		public override string ToString()
		{
			return string.Format("Source = Type: {0} Index: {1}, Destination = Type: {2} Index: {3}", SourceIoType, SourceIndex, DestinationIoType, DestinationIndex);
		}
	}
}
