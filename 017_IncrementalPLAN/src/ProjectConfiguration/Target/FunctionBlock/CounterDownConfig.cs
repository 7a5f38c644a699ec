/*
 * Down-counter configuration with one output. It starts counting at 1 and requires a manual reset
 * on underflow.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class CounterDownConfig : CounterConfigBase
    {
        public CounterDownConfig() : base(CounterModes.CounterDown, NumOutputs)
        {
            UnderflowResetMode = SetModes.Manual;
            Start = 1;
        }

        private const uint NumOutputs = 1;
    }
}
