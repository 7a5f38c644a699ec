using System.Xml.Linq;

namespace MeldaRo.Tools
{
    /// <summary>
    /// Provides methods to identify if the current instance can finishing software meldaRo or is tools is used by a third-party
    /// software
    /// </summary>
    public static class ToolVersionTools
    {
        /// <summary>
        /// The comparison ignores case and surrounding whitespace. A null or empty id falls back to
        /// IsOriginalTool.
        /// </summary>
        public static bool CheckIsSupportedByTool(string toolID)
        {
            if (string.IsNullOrEmpty(toolID))
            {
                return IsOriginalTool();
            }
            return toolID.ToLower().Trim().Equals("f4a541b6-437e-11e6-beb8-9e71128cae77");
        }

        public static bool CheckIsSupportedByTool(XAttribute toolID)
        {
            if (toolID == null)
            {
                return IsOriginalTool();
            }
            return CheckIsSupportedByTool(toolID.Value);
        }

        /// <summary>
        /// This compares two identical literals, so it always returns true.
        /// </summary>
        public static bool IsOriginalTool()
        {
            return "f4a541b6-437e-11e6-beb8-9e71128cae77".Equals("f4a541b6-437e-11e6-beb8-9e71128cae77");
        }
    }
}
