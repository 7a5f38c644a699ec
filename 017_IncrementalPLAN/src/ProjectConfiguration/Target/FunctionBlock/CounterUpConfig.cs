/*
 * Up-counter configuration with one output. Its overflow value defaults to 1, and overflow resets
 * are manual.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class CounterUpConfig : CounterConfigBase
    {
        public CounterUpConfig() : base(CounterModes.CounterUp, NumOutputs)
        {
            OverflowResetMode = SetModes.Manual;
            Overflow = 1;
        }

        private const uint NumOutputs = 1;
    }
}
