/*
 * Extends the dual-channel base with a discrepancy time of up to 30000 and an evaluation mode. The
 * discrepancy output is enabled only while the time is above 0, both at construction and in the
 * setter. Only a nonzero time is passed to the timing check. MinDelay rounds the CPU cycle time up
 * to a multiple of 10 and is refreshed without dirtying the project when the cycle time changes.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
	public sealed class DualChannelEmergencyStopViewModel : DualChannelBaseViewModel<DualChannelEmergencyStopConfig>, IConfigurationItemFunctionBlockTimeable, IFunctionBlockDualChannel
	{
		public DualChannelEmergencyStopViewModel()
		{
			// Runs after the base constructor has added the outputs, so a configured time of 0
			// turns output 1 off here.
			SetOutputEnabled(1, DiscrepancyTime > 0);
			OnNumberOfIOsChanged();
			LogicPage.Station.Compiler.AddPropertyChangedHandler("CpuCycleTime", () => OnPropertyChangedNotDirty("MinDelay"));
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.Configuration)]
		[DisplayType(DisplayTypes.NumericAxis, SortIndex = 0, Unit = "ms", MinValueBinding = "MinDelay", MaxValue = 30000, Ticks = 10, CanBeDeactivated = true)]
		public ushort DiscrepancyTime
		{
			get { return TargetConfig.DiscrepancyTime; }
			set
			{
				this.AddToUndoManagerAndCompile("DiscrepancyTime", DiscrepancyTime, value, () =>
				{
					TargetConfig.DiscrepancyTime = value;
					SetOutputEnabled(1, value > 0);
					OnNumberOfIOsChanged();
					OnPropertyAndProjectCrcChanged("DiscrepancyTime");
				});
			}
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.Configuration)]
		[DisplayType(DisplayTypes.Enum, SortIndex = 1)]
		public DualChannelBase.DualChannelSubModes EvaluationMode
		{
			get { return TargetConfig.EvaluationMode; }
			set
			{
				this.AddToUndoManagerAndCompile("EvaluationMode", EvaluationMode, value, () => 
				{
					TargetConfig.EvaluationMode = value;
					OnPropertyAndProjectCrcChanged("EvaluationMode");
				});
			}
		}

		[UsedImplicitly]
		public uint MinDelay
		{
			get
			{
				int value = LogicPage.Station.Compiler.CpuCycleTime - 1;
				// Subtracting 1 keeps exact multiples unchanged: a cycle of 20 gives 19 / 10 + 1 =
				// 2, so 20, while 21 gives 30.
				return (uint)(10 * (value / 10 + 1));
			}
		}

		public FunctionBlockErrorTypes GetTimingErrors(int cpuCycleTime)
		{
			// With DiscrepancyTime at 0, no check runs and the result is GetError(true).
			bool timingsValid = true;
			if (DiscrepancyTime > 0)
			{
				TimingUtil.CheckTiming(DiscrepancyTime, cpuCycleTime, ref timingsValid);
			}
			return TimingUtil.GetError(timingsValid);
		}
	}
}
