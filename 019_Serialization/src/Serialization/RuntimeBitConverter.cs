/*
 * Maps the supported value types to bytes and back. GetBytes encodes a value, GetChunk returns a
 * zeroed buffer of a type's width to read into, and SetBytes decodes such a buffer into a boxed
 * value. The three methods must agree on widths: bool and byte use 1 byte, ushort and short 2,
 * uint, int and enums 4, because BitStream copies at most the chunk's bits. Byte order is that of
 * BitConverter on the running machine.
 */
using System;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Serialization
{
    internal static class RuntimeBitConverter
    {
        /// <summary>
        /// Types are tested in order, and enums share the int branch, so they are encoded in 4
        /// bytes. Negative short and int values throw. Any other type, such as long or an array,
        /// also throws.
        /// </summary>
        public static byte[] GetBytes(object o)
        {
            #region primitive type conversion

            byte[] data;

            if (o is bool)
            {
                data = BitConverter.GetBytes((bool)o);
            }
            else if (o is byte)
            {
                data = new byte[] {(byte)o};
            }
            else if (o is ushort)
            {
                data = BitConverter.GetBytes((ushort)o);
            }
            else if (o is short)
            {
                var target = (short)o;
                if (target < 0)
                {
                    throw new MeldaRoException("Negative numbers are not supported, value={0}, o={1} !", target, o);
                }
                data = BitConverter.GetBytes(target);
            }
            else if (o is uint)
            {
                data = BitConverter.GetBytes((uint)o);
            }
            else if (o is int || o is Enum)
            {
                int target = (int)o;
                if (target < 0)
                {
                    throw new MeldaRoException("Negative numbers are not supported, value={0}, o={1} !", target, o);
                }
                data = BitConverter.GetBytes(target);
            }
            else
            {
                throw new MeldaRoException("Type {0} is not supported!", o.GetType());
            }
            return data;

            #endregion primitive type conversion
        }

        /// <summary>
        /// Enums are checked after the exact primitive types and always get 4 bytes, matching the
        /// Int32 read in SetBytes.
        /// </summary>
        public static byte[] GetChunk(Type type)
        {
            #region type conversion magic

            byte[] chunk;

            if (type == typeof(bool))
            {
                chunk = new byte[1];
            }
            else if (type == typeof(byte))
            {
                chunk = new byte[1];
            }
            else if (type == typeof(ushort))
            {
                chunk = new byte[2];
            }
            else if (type == typeof(short))
            {
                chunk = new byte[2];
            }
            else if (type == typeof(uint))
            {
                chunk = new byte[4];
            }
            else if (type == typeof(int))
            {
                chunk = new byte[4];
            }
            else if (type.IsEnum)
            {
                chunk = new byte[4];
            }
            else
            {
                throw new MeldaRoException("Type {0} is not supported!", type);
            }
            return chunk;

            #endregion type conversion magic
        }

        /// <summary>
        /// value must hold at least the type's width starting at index 0, or BitConverter throws;
        /// byte alone requires exactly one element.
        /// </summary>
        public static object SetBytes(Type type, byte[] value)
        {
            #region type conversion magic

            object result;

            if (type == typeof(bool))
            {
                result = BitConverter.ToBoolean(value, 0);
            }
            else if (type == typeof(byte))
            {
                if (value.Length != 1)
                {
                    throw new MeldaRoException("Unexpected byte array length {0} for type {1}", value.Length, type);
                }
                result = value[0];
            }
            else if (type == typeof(ushort))
            {
                result = BitConverter.ToUInt16(value, 0);
            }
            else if (type == typeof(short))
            {
                result = BitConverter.ToInt16(value, 0);
            }
            else if (type == typeof(uint))
            {
                result = BitConverter.ToUInt32(value, 0);
            }
            else if (type == typeof(int))
            {
                result = BitConverter.ToInt32(value, 0);
            }
            else if (type.IsEnum)
            {
                // A FlagsAttribute enum accepts any value; otherwise only defined values pass, so
                // reading 5 into an enum that defines only 0 to 3 throws.
                int intValue = BitConverter.ToInt32(value, 0);

                if (type.GetCustomAttributes(typeof(FlagsAttribute), true).Length > 0 || type.IsEnumDefined(intValue))
                {
                    result = Enum.ToObject(type, intValue);
                }
                else
                {
                    throw new MeldaRoException("Converting {0} to enumeration {1} failed!", intValue, type);
                }
            }
            else
            {
                throw new MeldaRoException("Type {0} is not supported", type);
            }
            return result;

            #endregion type conversion magic
        }
    }
}
