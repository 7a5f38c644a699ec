namespace MeldaRo.Serialization.Tools
{
    /// <summary>
    /// CRC-32 with the polynomial 0x04C11DB7, computed over several blocks of data and then finalized.
    /// </summary>
    public sealed class Crc32
    {
        public enum ChecksumTypes
        {
            /// <summary>Reflected, as in ZIP files: bits least significant first.</summary>
            ZipChecksum,
            /// <summary>As POSIX cksum: bits most significant first.</summary>
            Posix
        }

        private const uint Polynomial = 0x04C11DB7;
        private const uint ReflectedPolynomial = 0xEDB88320;

        public ChecksumTypes ChecksumType { get; set; }

        /// <summary>The running checksum; the result after <see cref="FinalizeChecksum"/>.</summary>
        public uint Checksum { get; set; }

        /// <summary>Starts from <paramref name="startValue"/> and adds <paramref name="count"/> bytes from <paramref name="offset"/>.</summary>
        public void ComputeChecksum(byte[] data, int offset, int count, uint startValue)
        {
            uint crc = startValue;
            for (int i = offset; i < offset + count; i++)
            {
                if (ChecksumType == ChecksumTypes.ZipChecksum)
                {
                    crc ^= data[i];
                    for (int bit = 0; bit < 8; bit++)
                    {
                        crc = (crc & 1) != 0 ? (crc >> 1) ^ ReflectedPolynomial : crc >> 1;
                    }
                }
                else
                {
                    crc ^= (uint)data[i] << 24;
                    for (int bit = 0; bit < 8; bit++)
                    {
                        crc = (crc & 0x80000000) != 0 ? (crc << 1) ^ Polynomial : crc << 1;
                    }
                }
            }
            Checksum = crc;
        }

        /// <summary>Both kinds end with all bits inverted.</summary>
        public void FinalizeChecksum()
        {
            Checksum = ~Checksum;
        }
    }
}
