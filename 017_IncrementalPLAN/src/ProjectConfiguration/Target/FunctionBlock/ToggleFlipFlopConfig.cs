/*
 * Describes a toggle flip-flop block, typed TFlipFlop, with two input pins and two outputs, so
 * OutputMask starts at 3; it has no settings of its own.
 */
namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class ToggleFlipFlopConfig : FunctionBlockBase
    {
        #region Constants

        private const uint FlipFlopInputs = 2;

        private const uint FlipFlopOutputs = 2;

        #endregion

        #region Constructors

        public ToggleFlipFlopConfig()
            : base(FunctionBlockTypes.TFlipFlop, FlipFlopInputs, FlipFlopOutputs)
        {
        }

        #endregion
    }
}
