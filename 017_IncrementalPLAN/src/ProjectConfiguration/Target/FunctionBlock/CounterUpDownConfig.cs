/*
 * Up/down counter configuration with two outputs. It combines the up-counter's overflow defaults
 * with the down-counter's start defaults: both values are 1 and both resets are manual.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class CounterUpDownConfig : CounterConfigBase
    {
        public CounterUpDownConfig() : base(CounterModes.CounterUpDown, NumOutputs)
        {
            OverflowResetMode = SetModes.Manual;
            UnderflowResetMode = SetModes.Manual;
            Overflow = 1;
            Start = 1;
        }

        private const uint NumOutputs = 2;
    }
}
