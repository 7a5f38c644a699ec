using System;
using System.Text;

namespace MeldaRo.Tools
{
    /// <summary>Turns text into its Base64 form (of the UTF-8 bytes) and back, e.g. to store free text in a project file.</summary>
    public static class Base64ExtensionMethods
    {
        public static string ToBase64(this string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string FromBase64(this string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }
}
