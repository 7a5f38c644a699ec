namespace MeldaRo.ProjectConfiguration
{
    using Tools;

    // The enum NamePatternTags itself is the fuller one in _Cop3_PLAN_GUI/Configuration/Basic/Common/Enums.cs.

    /// <summary>
    /// Extension class for tag options.
    /// </summary>
    public static class NamePatternTagsExtension
    {
        public static string Value(this NamePatternTags tag)
        {
            return string.Format($"{StartTag}{tag}{EndTag}");
        }

        public static string IoDefaultTag => $"{NamePatternTags.Tag.Value()}.{NamePatternTags.ModuleName.Value()}.{NamePatternTags.IO.Value()}";

        public static string GatewayDefaultTag => $"{NamePatternTags.Tag.Value()}.{NamePatternTags.ModuleName.Value()}.{NamePatternTags.ByteNr.Value()}.{NamePatternTags.BitNr.Value()}";

        public const char Delimiter = '.';
        public const char StartTag = '[';
        public const char EndTag = ']';

        /// <summary>
        /// Creates a project global configuration initialization if needed.
        /// </summary>
        static NamePatternTagsExtension()
        {
            if (UserConfiguration.Instance.TagNameSchema == null)
            {
                UserConfiguration.Instance.TagNameSchema = IoDefaultTag;
            }

            if (UserConfiguration.Instance.GatewaySchema == null)
            {
                UserConfiguration.Instance.GatewaySchema = GatewayDefaultTag;
            }
        }
    }
}
