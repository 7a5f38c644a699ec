/*
 * Declares two FastShutOffBase configurations that differ only in the flag passed to the base
 * constructor and in their input limit: seven for the bypass variant, eight otherwise.
 */
namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class FastShutOffBypassConfig : FastShutOffBase
    {
        #region Constants

        public const uint MaxInputs = 7;

        #endregion

        #region Constructors

        public FastShutOffBypassConfig() : base(true)
        {
        }

        #endregion
    }

    public class FastShutOffConfig : FastShutOffBase
    {
        #region Constants

        public const uint MaxInputs = 8;

        #endregion

        #region Constructors

        public FastShutOffConfig() : base(false)
        {
        }

        #endregion
    }
}
