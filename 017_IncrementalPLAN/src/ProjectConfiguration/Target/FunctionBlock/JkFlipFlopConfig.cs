/*
 * Describes a JK flip-flop block with three input pins and two outputs, so its initial OutputMask
 * is 3; it adds no settings of its own.
 */
namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class JkFlipFlopConfig : FunctionBlockBase
    {
        #region Constants

        private const uint NumInputs = 3;

        private const uint NumOutputs = 2;

        #endregion

        #region Constructors

        public JkFlipFlopConfig()
            : base(FunctionBlockTypes.JkFlipFlop, NumInputs, NumOutputs)
        {
        }

        #endregion
    }
}
