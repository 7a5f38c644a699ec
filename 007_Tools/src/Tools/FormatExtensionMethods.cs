using System;
using System.Text;
using System.Windows;

namespace MeldaRo.Tools
{
    /// <summary>Small helpers for text and for comparing coordinates on a page within a tolerance.</summary>
    public static class FormatExtensionMethods
    {
        /// <summary>Appends the formatted text and a line break.</summary>
        public static StringBuilder AppendLineFormat(this StringBuilder builder, string format, params object[] args)
        {
            return builder.AppendFormat(format, args).AppendLine();
        }

        /// <summary>The bytes as one hexadecimal text without separators.</summary>
        public static string AsHexString(this byte[] data)
        {
            return BitConverter.ToString(data).Replace("-", string.Empty);
        }

        /// <summary>True when the two values differ by no more than <paramref name="tolerance"/>.</summary>
        public static bool AboutEquals(this double value, double other, double tolerance = 0.001)
        {
            return Math.Abs(value - other) <= tolerance;
        }

        /// <summary>True when both coordinates lie within <paramref name="tolerance"/>.</summary>
        public static bool AboutEquals(this Point point, Point other, double tolerance = 0.001)
        {
            return point.X.AboutEquals(other.X, tolerance) && point.Y.AboutEquals(other.Y, tolerance);
        }

        /// <summary>True when both components lie within <paramref name="tolerance"/>.</summary>
        public static bool AboutEquals(this Vector vector, Vector other, double tolerance = 0.001)
        {
            return vector.X.AboutEquals(other.X, tolerance) && vector.Y.AboutEquals(other.Y, tolerance);
        }
    }
}
