/*
 * Describes an RS flip-flop block with two input pins and two outputs, giving an initial
 * OutputMask of 3, and has no settings of its own.
 */
namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class RsFlipFlopConfig : FunctionBlockBase
    {
        #region Constants

        private const uint NumInputs = 2;

        private const uint NumOutputs = 2;

        #endregion

        #region Constructors

        public RsFlipFlopConfig()
            : base(FunctionBlockTypes.RsFlipFlop, NumInputs, NumOutputs)
        {
        }

        #endregion
    }
}
