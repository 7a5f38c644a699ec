/*
 * Converts between .NET strings and the fixed, zero-terminated UTF-8 byte buffers used in SDOs,
 * and provides a seconds counter for timestamps.
 */
using System;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    public static class SdoUtil
    {
        #region Static Fields
        static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1);

        #endregion
        #region Public Methods and Operators
        /// <summary>
        /// Decodes the whole buffer, then keeps only the text before the first NUL, so {65,66,0,67}
        /// gives "AB". A buffer with no NUL is returned in full.
        /// </summary>
        public static string ConvertFromSdoString(byte[] sdoString)
        {
            return System.Text.Encoding.UTF8.GetString(sdoString).Split(new[] { '\0' })[0];
        }
        public static void ConvertToSdoString(string netString, byte[] sdoString)
        {
            byte[] data = System.Text.Encoding.UTF8.GetBytes(netString);
            int length = data.Length;
            // A length equal to the buffer size is rejected so the terminator always fits: a
            // 12-byte buffer takes at most 11 UTF-8 bytes. The length is measured in bytes, not
            // characters.
            if (length >= sdoString.Length)
            {
                throw new MeldaRoException("String too long, length = {0}, max = {1}!", length, sdoString.Length);
            }
            Buffer.BlockCopy(data, 0, sdoString, 0, length);

            // terminate the string
            sdoString[length] = 0;
        }

        public static uint GetSecondsSinceUnixEpoch()
        {
            // DateTime.Now is local time, so this counts local wall-clock seconds since 1970. The
            // cast drops the fractional part.
            return (uint) (DateTime.Now - UnixEpoch).TotalSeconds;
        }
        #endregion
    }
}
