/*
 * Configures a reset block entirely through RestartBase; the constructor adds nothing.
 */
namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class ResetConfig : RestartBase
    {
        #region Constructors

        public ResetConfig()
        {
        }

        #endregion
    }
}
