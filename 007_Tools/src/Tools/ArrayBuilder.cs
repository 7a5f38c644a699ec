/*
 * Fills a fixed-size byte buffer by appending arrays one after another. It tracks the write
 * position so callers can tell when the buffer is full. An append that would run past the end is
 * logged and rejected, and nothing is written.
 */
namespace MeldaRo.Tools
{
    using NLog;
    using System;

    public sealed class ArrayBuilder
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Next write position in Data. It only grows and never passes Data.Length.
        /// </summary>
        private uint myOffset;

        public ArrayBuilder(uint length)
        {
            this.Data = new byte[length];
        }

        public byte[] Data { get; private set; }
        public bool IsComplete
        {
            get
            {
                return (myOffset >= Data.Length);
            }
        }
        public int Length
        {
            get
            {
                return (int) myOffset;
            }
        }

        public bool AddArray(byte[] array)
        {
            // A null array is passed on with range 0, and the overload then returns false.
            return AddArray(array, ((array == null) ? 0 : array.Length));
        }

        public bool AddArray(byte[] array, int range)
        {
            bool added = false;
            // Free space left. For example, length 10 with offset 6 gives 4, so a 5-byte append is
            // refused and the offset stays at 6.
            long count = this.Data.Length - myOffset;
            if (array != null)
            {
                if (range > count)
                {
                    Logger.Warn("Adding array of {0} bytes will produce an overflow, length = {1}, offset = {2}.", range, this.Data.Length, myOffset);
                }
                else
                {
                    Buffer.BlockCopy(array, 0, this.Data, (int) myOffset, range);
                    myOffset += (uint)range;
                    added = true;
                }
            }
            return added;
        }
    }
}
