using System.Collections.Generic;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    /// <summary>
    /// The force value class contains the max element count defined as constant.
    /// This class prevents flooding the fixed buffers in communication stack.
    /// </summary>
    [SerializationClass (156)]
    [UsedImplicitly]
    public sealed class ForceValue
    {
        /// <summary> MUST not exceed 128 bytes </summary> 
        public const int MaxByteArraySize = 64;

        private const int MaxForceCommandSize = 10;

        /// <summary>
        /// Creation and initialisation
        /// </summary>
        public ForceValue()
        {
            // Each controller block is 78 bytes: the count (8 bits plus 8 padding bits), this
            // 12-byte serial, ten force commands and a 4-byte CRC. Two blocks make the 156 bytes
            // in SerializationClass, and 78 is the offset given to the second CRC attribute.
            SerialSafetyController1 = new byte[12];
            ForceCommandsSafetyController1 = ArrayUtil.CreateArray<ForceCommand>(MaxForceCommandSize);

            // The second controller gets its own arrays of the same lengths. InsertForceCommands
            // writes each index into both, so the two arrays must stay equal in size.
            SerialSafetyController2 = new byte[12];
            ForceCommandsSafetyController2 = ArrayUtil.CreateArray<ForceCommand>(MaxForceCommandSize);
        }

        /// <summary>
        /// CRC of all remaining bytes in the structure.
        /// </summary>
        [SerializationMember (3, 32)]
        [SerializationCrc32 (0, 0)]
        public uint ChecksumSafetyController1 { get; set; }

        /// <summary>
        /// CRC of all remaining bytes in the structure.
        /// </summary>
        [SerializationMember (7, 32)]
        [SerializationCrc32 (0, 78)]
        public uint ChecksumSafetyController2 { get; set; }

        /// <summary>
        /// Number of combined force commands.
        /// </summary>
        [SerializationMember (0, 8)]
        [SerializationMemberPadding (8)]
        public int CountSafetyController1 { get; set; }

        /// <summary>
        /// Number of combined force commands.
        /// </summary>
        [SerializationMember (4, 8)]
        [SerializationMemberPadding (8)]
        public int CountSafetyController2 { get; set; }

 
        /// <summary>
        /// All input states are combined in a single array.
        /// </summary>
        [SerializationMember (2, 0)]
        public ForceCommand[] ForceCommandsSafetyController1 { get; set; }

        /// <summary>
        /// All input states are combined in a single array.
        /// </summary>
        [SerializationMember (6, 0)]
        public ForceCommand[] ForceCommandsSafetyController2 { get; set; }

        /// <summary>
        /// True if the element count == 0.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Both redundant counts are read. The result is true only when both are zero, so
                // counts that disagree never report empty.
                int countSafetyController1 = CountSafetyController1;
                int countSafetyController2 = CountSafetyController2;

                return ((countSafetyController1 == countSafetyController2) && (countSafetyController1 == 0));
            }
        }

        /// <summary>
        /// Serial number.
        /// </summary>
        [SerializationMember (1, 8)]
        public byte[] SerialSafetyController1 { get; set; }


        /// <summary>
        /// Serial number.
        /// </summary>
        [SerializationMember (5, 8)]
        public byte[] SerialSafetyController2 { get; set; }

        /// <summary>
        /// Inserts the entries from the collection.
        /// </summary> 
        public void InsertForceCommands( ICollection<ForceCommand> forceCommands)
        {
            // The limit is checked before any write. A collection of 11 entries throws and leaves
            // both arrays and counts as they were, while 10 is accepted.
            int count = forceCommands.Count;
            if (count > MaxForceCommandSize)
            {
                throw new MeldaRoException(
                    "The number of force commands exceeds limit, count = {0}.",
                    count);
            }

            // Only the first count slots are overwritten. Slots beyond that keep earlier entries,
            // and the counts alone say how many are valid.
            int index = 0;
            foreach (var forceCommand in forceCommands)
            {
                //Security relevant part of the cpu is redundant. Thus we need to write in two buffer arrays
                ForceCommandsSafetyController1[index] = forceCommand;
                ForceCommandsSafetyController2[index] = forceCommand;
                ++index;
            }

            //Security relevant part of the cpu is redundant. Thus we need to write in two buffer arrays
            CountSafetyController1 = count;
            // The counts are set only after both arrays are filled. An empty collection sets both
            // to 0, which makes IsEmpty true.
            CountSafetyController2 = count;
        }
    }
}
