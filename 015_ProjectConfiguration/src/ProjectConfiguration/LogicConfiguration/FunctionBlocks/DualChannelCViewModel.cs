/*
 * Edits a two-pair channel block with four inputs, an enable output and one discrepancy output per
 * pair. A discrepancy time of 0 turns off that pair's output and leaves the time out of the timing
 * check, while any nonzero time enables the output. MinDelay follows the CPU cycle time through a
 * compiler handler that raises it without marking the project dirty.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
	public sealed class DualChannelCViewModel : FunctionBlockViewModelBase<DualChannelCConfig>, IConfigurationItemFunctionBlockTimeable
	{
		public DualChannelCViewModel()
		{
			AddInput("PortInput1NO", true, "", true);
			AddInput("PortInput1NC", true, "", true);
			AddInput("PortInput2NO", true, "", true);
			AddInput("PortInput2NC", true, "", true);
			AddOutput("PortEnable", true, "", true);
			AddOutput("PortDiscrepancyTimePair1", false, "PortErrorSignal", true);
			AddOutput("PortDiscrepancyTimePair2", false, "PortErrorSignal", true);
			OnNumberOfIOsChanged();
			LogicPage.Station.Compiler.AddPropertyChangedHandler("CpuCycleTime", () => OnPropertyChangedNotDirty("MinDelay"));
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.Configuration)]
		[DisplayType(DisplayTypes.NumericAxis, SortIndex = 0, Unit = "ms", MinValueBinding = "MinDelay", MaxValue = 500, Ticks = 10, CanBeDeactivated = true)]
		public int DiscrepancyTime1
		{
			get { return TargetConfig.DiscrepancyTime1; }
			set
			{
				this.AddToUndoManagerAndCompile("DiscrepancyTime1", DiscrepancyTime1, value, () => 
				{
					TargetConfig.DiscrepancyTime1 = (ushort)value;
					// Output 1 serves pair 1 and is enabled only while its time is above 0; 0 is
					// the deactivated state that CanBeDeactivated offers on the axis.
					SetOutputEnabled(1, value > 0);
					OnNumberOfIOsChanged();
					OnPropertyAndProjectCrcChanged("DiscrepancyTime1");
				});
			}
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.Configuration)]
		[DisplayType(DisplayTypes.NumericAxis, SortIndex = 1, Unit = "ms", MinValueBinding = "MinDelay", MaxValue = 500, Ticks = 10, CanBeDeactivated = true)]
		public int DiscrepancyTime2
		{
			get { return TargetConfig.DiscrepancyTime2; }
			set
			{
				this.AddToUndoManagerAndCompile("DiscrepancyTime2", DiscrepancyTime2, value, () =>
				{
					TargetConfig.DiscrepancyTime2 = (ushort)value;
					SetOutputEnabled(2, value > 0);
					OnNumberOfIOsChanged();
					OnPropertyAndProjectCrcChanged("DiscrepancyTime2");
				});
			}
		}

		[UsedImplicitly]
		public uint MinDelay
		{
			get
			{
				// Rounds the cycle time up to a multiple of 10 by subtracting 1 first. A cycle of
				// 25 gives 24 / 10 + 1 = 3, so 30; a cycle of 30 gives 29 / 10 + 1 = 3, so still
				// 30.
				int value = LogicPage.Station.Compiler.CpuCycleTime - 1;
				return (uint)(10 * (value / 10 + 1));
			}
		}

		public FunctionBlockErrorTypes GetTimingErrors(int cpuCycleTime)
		{
			// Starts true and is passed by reference to the check of each active time. With both
			// times at 0, no check runs and GetError receives true.
			bool timingsValid = true;
			if (DiscrepancyTime1 > 0)
			{
				TimingUtil.CheckTiming((uint)DiscrepancyTime1, cpuCycleTime, ref timingsValid);
			}
			if (DiscrepancyTime2 > 0)
			{
				TimingUtil.CheckTiming((uint)DiscrepancyTime2, cpuCycleTime, ref timingsValid);
			}
			return TimingUtil.GetError(timingsValid);
		}
	}	
}
