/*
 * Describes an XOR block with two input pins and one output, giving an initial OutputMask of 1; it
 * adds no settings of its own.
 */
namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class XorConfig : FunctionBlockBase
    {
        #region Constants

        private const uint NumInputs = 2;

        private const uint NumOutputs = 1;

        #endregion

        #region Constructors

        public XorConfig()
            : base(FunctionBlockTypes.Xor, NumInputs, NumOutputs)
        {
        }

        #endregion
    }
}
