namespace MeldaRo.Serialization.Tools
{
    /// <summary>
    /// CRC-16 with the CCITT polynomial 0x1021, most significant bit first, as the controller checks its frames and data sets.
    /// </summary>
    public static class Crc16
    {
        private const ushort Polynomial = 0x1021;

        /// <summary>The checksum of the first <paramref name="length"/> bytes of <paramref name="data"/>.</summary>
        public static ushort ComputeChecksum(byte[] data, int length, ushort startValue)
        {
            ushort crc = startValue;
            for (int i = 0; i < length; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ Polynomial) : (ushort)(crc << 1);
                }
            }
            return crc;
        }
    }
}
