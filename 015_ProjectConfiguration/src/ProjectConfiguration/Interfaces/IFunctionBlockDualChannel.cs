/*
 * Dual-channel function block settings: a 16-bit discrepancy time and an evaluation mode from
 * DualChannelBase.DualChannelSubModes.
 */
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IFunctionBlockDualChannel
    {
        #region Properties

        ushort DiscrepancyTime { get; set; }

        DualChannelBase.DualChannelSubModes EvaluationMode { get; set; }
        
        #endregion
    }
}
