/*
 * Holds fixed identifiers shared across the program. OriginalProductID and ProductID hold the same
 * string.
 */
namespace MeldaRo.Global.Contracts
{
    public static class GlobalConstants
    {
        public const string OriginalProductID = "f4a541b6-437e-11e6-beb8-9e71128cae77";
        public const string ProductID = "f4a541b6-437e-11e6-beb8-9e71128cae77";
        /// <summary>
        /// The trailing colon is part of the prefix, so the remaining octets can be appended
        /// directly.
        /// </summary>
        public const string MAC_PREFIX = "00:07:17:";
    }
}
