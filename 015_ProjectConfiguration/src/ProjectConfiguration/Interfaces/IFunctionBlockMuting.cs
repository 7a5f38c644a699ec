/*
 * Muting block settings: discrepancy monitoring and dropout times as ints, a 16-bit overall muting
 * time, and enum choices for start condition, stop condition, direction detection, additional
 * muting time and minimum override pulse. It also has switches for the conveyor signal, input C1
 * and the override input.
 */
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IFunctionBlockMuting
    {
        #region Properties

        MutingBase.AdditionalMutingTimes AdditionalMutingTime { get; set; }

        MutingBase.DirectionalDetectionTypes DirectionalDetection { get; set; }

        int DiscrepancyMonitoringTime { get; set; }

        int DropoutTime { get; set; }

        ushort MutingOverallTime { get; set; }

        MutingBase.MutingStartConditionTypes MutingStartCondition { get; set; }

        MutingBase.MutingStopConditionTypes MutingStopCondition { get; set; }

        MutingBase.MinimumOverridePulseTimes OverridePulseMinimumTimes { get; set; }

        bool UseConveyerSignal { get; set; }

        bool UseInputC1 { get; set; }

        bool UseOverrideInput { get; set; }
        
        #endregion
    }
}
