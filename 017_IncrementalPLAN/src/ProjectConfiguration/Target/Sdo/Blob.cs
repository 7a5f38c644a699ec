/*
 * Describes a stored blob: Blob carries its raw bytes, and BlobMetaData carries the attribute
 * flags, a packed date and time, and fixed-size directory and file name buffers. Now fills the
 * metadata from the local clock. The two string properties decode the name buffers whenever they
 * are read.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
	[UsedImplicitly]
	public sealed class Blob
	{
		public byte[] Content { get; set; }
	}

	[SerializationClass(54)]
	[UsedImplicitly]
	public sealed class BlobMetaData
	{
		/// <summary>
		/// Years are stored as an offset from this base, so Now turns a clock year of 2024 into 44.
		/// </summary>
		private const int BlobDateEpoch = 1980;
		private const int MaxDirectoryNameSize = 16;
		private const int MaxFileNameSize = 32;

		/// <summary>
		/// Allocates the name buffers at their fixed sizes of 16 and 32 bytes, so a new instance
		/// never has null name buffers.
		/// </summary>
		public BlobMetaData()
		{
			DirectoryName = new byte[MaxDirectoryNameSize];
			FileName = new byte[MaxFileNameSize];
		}

		[SerializationMember(8, 5)]
		public int DateDay { get; set; }

		[SerializationMember(9, 4)]
		public int DateMonth { get; set; }

		[SerializationMember(10, 7)]
		public int DateYear { get; set; }

		[SerializationMember(11, 8)]
		public byte[] DirectoryName { get; set; }

		/// <summary>
		/// Decoded through SdoUtil on every read and never cached, so a change to the byte array
		/// shows on the next read.
		/// </summary>
		public string DirectoryNameString 
        {
            get
            {
                return SdoUtil.ConvertFromSdoString(DirectoryName);
            }
        }

		[SerializationMember(12, 8)]
		public byte[] FileName { get; set; }

		public string FileNameString 
        {
            get
            {
                return SdoUtil.ConvertFromSdoString(FileName);
            }
        }

        [SerializationMemberPadding(2)]
		[SerializationMember(3, 1)]
		public bool IsArchive { get; set; }

        [SerializationMemberPadding(7)]
		[SerializationMember(4, 1)]
		public bool IsCommandChain { get; set; }

		[SerializationMember(1, 1)]
		public bool IsHidden { get; set; }

		[SerializationMember(0, 1)]
		public bool IsReadonly { get; set; }

        [SerializationMemberPadding(2)]
		[SerializationMember(2, 1)]
		public bool IsSystem { get; set; }

		[SerializationMember(7, 5)]
		public int TimeHour { get; set; }

		[SerializationMember(6, 6)]
		public int TimeMinute { get; set; }

		[SerializationMember(5, 5)]
		public int TimeSecond { get; set; }

		/// <summary>
		/// Seconds are halved, giving two-second resolution: a clock reading of 59 seconds is
		/// stored as 29. Hour, minute, day and month are copied as read.
		/// </summary>
		public static BlobMetaData Now(bool isReadonly, bool isHidden, bool isSystem, bool isArchive)
		{
			var dt = System.DateTime.Now;

			var metaData = new BlobMetaData
			{
				IsReadonly = isReadonly,
				IsHidden = isHidden,
				IsSystem = isSystem,
				IsArchive = isArchive,
				TimeSecond = dt.Second / 2,
				TimeMinute = dt.Minute,
				TimeHour = dt.Hour,
				DateDay = dt.Day,
				DateMonth = dt.Month,
				DateYear = dt.Year - BlobDateEpoch
			};

			// Only the first byte of each name buffer is written, and it is already zero from
			// allocation, so both names stay empty.
			metaData.DirectoryName[0] = 0;
			metaData.FileName[0] = 0;

			return metaData;
		}
	}
}
