using System;

namespace MeldaRo.Tools.Safe
{
    /// <summary>
    /// Creates the fixed-size arrays of the device data sets, every element filled, so that the serializer finds no null.
    /// </summary>
    public static class ArrayUtil
    {
        public static T[] CreateArray<T>(uint size) where T : new()
        {
            return CreateArray(size, () => new T());
        }

        public static T[] CreateArray<T>(uint size, Func<T> createElement)
        {
            var array = new T[size];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = createElement();
            }
            return array;
        }
    }
}
