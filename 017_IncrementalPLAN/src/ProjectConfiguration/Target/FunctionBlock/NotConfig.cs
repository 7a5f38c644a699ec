/*
 * Describes a NOT block with one input pin and one output, giving an OutputMask of 1; it adds no
 * settings of its own.
 */
namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class NotConfig : FunctionBlockBase
    {
        #region Constants

        private const uint NumInputs = 1;

        private const uint NumOutputs = 1;

        #endregion

        #region Constructors

        public NotConfig() : base(FunctionBlockTypes.Not, NumInputs, NumOutputs)
        {
        }

        #endregion
    }
}
