/*
 * Provides extension methods that merge two filter statuses into one and test whether a status
 * counts as checked.
 */
namespace MeldaRo.Tools
{
    public static class FilterStatusExtensionMethods
    {
        /// <summary>
        /// Failed wins over everything, then CheckedAll. A mix of Checked and NotChecked in either
        /// order yields NotChecked, and otherwise left is returned, so Checked with Checked gives
        /// Checked.
        /// </summary>
        public static FilterStatus Combine(this FilterStatus left, FilterStatus right)
        {
            if ((left == FilterStatus.Failed) || (right == FilterStatus.Failed))
            {
                return FilterStatus.Failed;
            }
            if ((left == FilterStatus.CheckedAll) || (right == FilterStatus.CheckedAll))
            {
                return FilterStatus.CheckedAll;
            }
            if (((left == FilterStatus.NotChecked) && (right == FilterStatus.Checked)) || ((left == FilterStatus.Checked) && (right == FilterStatus.NotChecked)))
            {
                return FilterStatus.NotChecked;
            }
            return left;
        }

        public static bool IsChecked(this FilterStatus left)
        {
            return ((left == FilterStatus.Checked) || (left == FilterStatus.CheckedAll));
        }
    }
}
