/*
 * A fixed-size bit buffer with one cursor, BitPos, shared by reads, writes and padding; every call
 * moves the cursor forward and nothing moves it back. Bits are addressed least significant first
 * within each byte. A chunk's lowest bit lands at the cursor and the later bits follow, crossing
 * byte boundaries freely. The serializer creates one instance per call and only writes to it; the
 * deserializer creates one per call and only reads from it.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using System.Collections.Generic;
using NLog;

namespace MeldaRo.Serialization
{
    public sealed class BitStream
    {
        private const byte BitsPerByte = 8;
        private const byte Mask = 7; // 0b111
        // BitsPerByte == 2^ShiftCount
        private const byte ShiftCount = 3; // 0b11

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Total capacity in bits, the bound that every read, write and padding step is checked
        /// against.
        /// </summary>
        private readonly uint myBits;
        private readonly byte[] myBytes;

        public BitStream(uint sizeInBytes)
        {
            myBytes = new byte[sizeInBytes];
            myBits = sizeInBytes * BitsPerByte;
            BitPos = 0;
        }

        /// <summary>
        /// The array is kept as the buffer itself, not copied, so reads come straight from the
        /// caller's data and Bytes returns that same array.
        /// </summary>
        public BitStream(byte[] data)
        {
            myBytes = data;
            myBits = (uint)(data.Length * BitsPerByte);
            BitPos = 0;
        }

        public uint BitPos { get; private set; }
        public byte[] Bytes { get { return myBytes; } }

        /// <summary>
        /// For absolute padding, sizeInBits is a target bit position: at BitPos 10, absolute 16
        /// advances 6 bits, while relative 16 moves to 26. An absolute target behind the cursor
        /// throws. Skipped bits are left as they are.
        /// </summary>
        public void InsertPadding(uint sizeInBits, PaddingTypes paddingTypes)
        {
            #region sizeInBits --> absolute/relative

            if (PaddingTypes.absolute == paddingTypes)
            {
                if (sizeInBits >= BitPos)
                {
                    uint delta = sizeInBits - BitPos;
                    InsertPaddingRelative(delta);
                }
                else
                {
                    throw new MeldaRoException("Negative padding is not allowed, sizeInBits={0}, paddingType={1}, BitPos={2}, myBits={3}", sizeInBits, paddingTypes, BitPos, myBits);
                }
            }
            else
            {
                InsertPaddingRelative(sizeInBits);
            }

            #endregion sizeInBits --> absolute/relative
        }

        /// <summary>
        /// Bits are only ever set in chunk, never cleared, so chunk must start zeroed, as GetChunk
        /// arrays do. Reading 12 bits into a 2-byte chunk leaves its top 4 bits zero. All three
        /// checks run before any bit moves, so a failed read leaves BitPos unchanged.
        /// </summary>
        public void ReadChunk(byte[] chunk, uint sizeInBits)
        {
            #region residual sanity checks

            bool isSane = (chunk.Length != 0) && (sizeInBits != 0); // Is chunk valid?

            uint chunkBitLength = (uint)(chunk.Length * BitsPerByte);

            bool isResidualSane = sizeInBits <= chunkBitLength; // Is there some space left in chunk?

            bool isSpaceLeftInDataStream = BitPos + sizeInBits <= myBits; // Is there some space left in stream?

            if (!isSane)
            {
                throw new MeldaRoException("Chunk is empty or bits to read are zero, chunk bit length={0}, sizeInBits={1}", chunkBitLength, sizeInBits);
            }

            if (!isResidualSane)
            {
                throw new MeldaRoException("Chunk size is not sufficient, chunk bit length={0}, sizeInBits={1}", chunkBitLength, sizeInBits);
            }

            if (!isSpaceLeftInDataStream)
            {
                throw new MeldaRoException("Stream does not provide sufficient bits, sizeInBits={0}, BitPos={1}, myBits={2}", sizeInBits, BitPos, myBits);
            }

            #endregion residual sanity checks

            for (uint i = 0; i < sizeInBits; i++)
            {
                if (TestBit(myBytes, BitPos))
                {
                    SetBit(chunk, i);
                }

                BitPos++;
            }
        }

        /// <summary>
        /// Only 1 bits are ORed into the stream, so the target area must still be zero, as it is in
        /// a buffer from the size constructor. Only the low sizeInBits of the chunk are copied. For
        /// example, ushort 0x0ABC (bytes BC 0A) written with 12 bits stores 0xABC, and any higher
        /// bits of a value are dropped.
        /// </summary>
        public void WriteChunk(byte[] chunk, uint sizeInBits)
        {
            #region residual sanity checks

            bool isSane = (chunk.Length != 0) && (sizeInBits != 0); // Is chunk valid?

            uint chunkBitLength = (uint)(chunk.Length * BitsPerByte);

            bool isResidualSane = sizeInBits <= chunkBitLength; // Is there some space left in chunk?

            bool isSpaceLeftInDataStream = BitPos + sizeInBits <= myBits; // Is there some space left in stream?

            if (!isSane)
            {
                throw new MeldaRoException("Chunk is empty or bits to write are zero, chunk bit length={0}, sizeInBits={1}", chunkBitLength, sizeInBits);
            }

            if (!isResidualSane)
            {
                throw new MeldaRoException("Chunk size is not sufficient, chunk bit length={0}, sizeInBits={1}", chunkBitLength, sizeInBits);
            }

            if (!isSpaceLeftInDataStream)
            {
                throw new MeldaRoException("Stream size is not sufficient, sizeInBits={0}, BitPos={1}, myBits={2}", sizeInBits, BitPos, myBits);
            }

            #endregion residual sanity checks

            for (uint i = 0; i < sizeInBits; i++)
            {
                #region write bit chunk content

                if (TestBit(chunk, i))
                {
                    SetBit(myBytes, BitPos);
                }

                #endregion write bit chunk content

                BitPos++;
            }
        }

        /// <summary>
        /// bitPos &gt;&gt; 3 selects the byte and bitPos &amp; 7 the bit within it; bitPos 13 gives
        /// byte 1 with mask 0x20.
        /// </summary>
        private static void SetBit(IList<byte> data, uint bitPos)
        {
            data[(int)(bitPos >> ShiftCount)] |= (byte)(1 << (int)(bitPos & Mask));
        }

        private static bool TestBit(IList<byte> data, uint bitPos)
        {
            return (data[(int)(bitPos >> ShiftCount)] & (byte)(1 << (int)(bitPos & Mask))) != 0;
        }

        private void InsertPaddingRelative(uint sizeInBits)
        {
            if (BitPos + sizeInBits <= myBits)
            {
                BitPos += sizeInBits;
            }
            else
            {
                throw new MeldaRoException("Stream size is not sufficient for padding, sizeInBits={0}, BitPos={1}, myBits={2}", sizeInBits, BitPos, myBits);
            }
        }
    }
}
