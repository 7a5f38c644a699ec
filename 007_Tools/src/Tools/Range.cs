/*
 * Closed interval over any comparable type; the two-value constructor orders its bounds, and the
 * membership test includes both ends.
 */
namespace MeldaRo.Tools
{
    using System;

    public class Range<T> where T : IComparable<T>
    {
        /// <summary>
        /// Both bounds start at default(T); the setters never reorder them.
        /// </summary>
        public Range()
        {
        }

        public Range(T value1, T value2)
        {
            // Arguments may come in either order: Range(5, 2) stores Minimum 2 and Maximum 5, and
            // equal values give a one-point range.
            if (value1.CompareTo(value2) <= 0)
            {
                Minimum = value1;
                Maximum = value2;
            }
            else
            {
                Minimum = value2;
                Maximum = value1;
            }
        }

        public T Maximum { get; set; }
        public T Minimum { get; set; }

        public bool ContainsValue(T value)
        {
            // Both ends are inclusive: [2 - 5] contains 2 and 5 but not 6.
            return ((Minimum.CompareTo(value) <= 0) && (value.CompareTo(Maximum) <= 0));
        }

        public override string ToString()
        {
            return string.Format("[{0} - {1}]", Minimum, Maximum);
        }
    }
}
