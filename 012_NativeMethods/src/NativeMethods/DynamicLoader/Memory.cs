/*
 * Byte-by-byte copy and fill over raw pointers, plus Realloc, which moves a block into a fresh
 * unmanaged allocation using the copy helper.
 */
using System;
using System.Runtime.InteropServices;

namespace MeldaRo.NativeMethods.DynamicLoader {
    static class Memory
    {
        public unsafe static void Memcpy(byte* dest, byte* src, uint count)
        {
            for (uint i = 0; i < count; i++)
            {
                *(dest + i) = *(src + i);
            }
        }

        public unsafe static void Memset(byte* dest, byte c, uint count)
        {
            for (uint i = 0; i < count; i++)
            {
                *(dest + i) = c;
            }
        }

        /// <summary>
        /// memblock must come from AllocHGlobal, since it is freed with FreeHGlobal. Shrinking from
        /// 16 to 8 bytes copies 8. Growing leaves the extra bytes uninitialized.
        /// </summary>
        public unsafe static byte* Realloc(byte* memblock, uint size, uint newsize)
        {
            byte* newmemory = (byte*)Marshal.AllocHGlobal((int)newsize).ToPointer();
            Memcpy(newmemory, memblock, Math.Min(size, newsize));
            Marshal.FreeHGlobal(new IntPtr(memblock));
            return newmemory;
        }
    }
}
