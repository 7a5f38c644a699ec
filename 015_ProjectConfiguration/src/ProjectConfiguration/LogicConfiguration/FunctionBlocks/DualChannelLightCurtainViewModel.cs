/*
 * Follows the same dual-channel pattern with a discrepancy time capped at 500, and retypes the two
 * base inputs as PortOSSD1 and PortOSSD2. Output 1 follows whether the time is above 0. MinDelay
 * rounds the CPU cycle time up to a multiple of 10 and is refreshed on cycle-time changes.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
	public sealed class DualChannelLightCurtainViewModel : DualChannelBaseViewModel<DualChannelLightCurtainConfig>, IConfigurationItemFunctionBlockTimeable
	{
		public DualChannelLightCurtainViewModel()
		{
			SetOutputEnabled(1, DiscrepancyTime > 0);
			OnNumberOfIOsChanged();
			// The base constructor has already added these inputs as PortInput1 and PortInput2, so
			// only their ElementType is replaced here.
			Inputs[0].ElementType = "PortOSSD1";
			Inputs[1].ElementType = "PortOSSD2";
			LogicPage.Station.Compiler.AddPropertyChangedHandler("CpuCycleTime", () => OnPropertyChangedNotDirty("MinDelay"));
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.Configuration)]
		[DisplayType(DisplayTypes.NumericAxis, SortIndex = 0, Unit = "ms", MinValueBinding = "MinDelay", MaxValue = 500, Ticks = 10, CanBeDeactivated = true)]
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
		

		[UsedImplicitly]
		public uint MinDelay
		{
			get
			{
				int value = LogicPage.Station.Compiler.CpuCycleTime - 1;
				return (uint)(10 * (value / 10 + 1));
			}
		}

		public FunctionBlockErrorTypes GetTimingErrors(int cpuCycleTime)
		{
			// Starts true; if the time is 0, the check is skipped and GetError receives true.
			bool timingsValid = true;
			if (DiscrepancyTime > 0)
			{
				TimingUtil.CheckTiming(DiscrepancyTime, cpuCycleTime, ref timingsValid);
			}
			return TimingUtil.GetError(timingsValid);
		}
		
	}
}
