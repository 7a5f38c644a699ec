namespace MeldaRo.Serialization
{
    /// <summary>
    /// The CRC unit of the controller's STM32 reads 32 bit words: the bytes of each little-endian word reach it
    /// highest byte first. This prepares data so that a byte-wise CRC gives the controller's result.
    /// </summary>
    public static class Stm32Helper
    {
        private const int WordSize = 4;

        /// <summary>
        /// Copies <paramref name="count"/> bytes from <paramref name="offset"/>, filled up with zeros to whole words,
        /// with the byte order of each word reversed.
        /// </summary>
        public static byte[] CreateCompatibleData(byte[] data, int offset, int count)
        {
            var result = new byte[(count + WordSize - 1) / WordSize * WordSize];
            for (int i = 0; i < count; i++)
            {
                int word = i / WordSize * WordSize;
                result[word + WordSize - 1 - i % WordSize] = data[offset + i];
            }
            return result;
        }
    }
}
