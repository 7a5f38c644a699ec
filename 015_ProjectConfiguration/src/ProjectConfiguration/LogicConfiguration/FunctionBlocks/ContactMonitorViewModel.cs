/*
 * Edits a contact-monitoring block with two inputs and two outputs and a single delay setting
 * whose lower bound follows the CPU cycle time. A handler on the compiler's CpuCycleTime raises
 * MinDelay without marking the project dirty, so the editor's minimum tracks the compiler.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools.Safe;
using System;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
	public sealed class ContactMonitorViewModel : FunctionBlockViewModelBase<ContactMonitorConfig>, IConfigurationItemFunctionBlockTimeable
	{
		public ContactMonitorViewModel()
		{
			AddInput("PortEDMFeedback", true, "PortReadBackSignal", true);
			AddInput("PortControlInput", true, "", true);
			AddOutput("PortEDMError", true, "PortErrorSignal", true);
			AddOutput("PortOutput", true, "", true);
			// Starts at 100, the smallest value MinDelay can return.
			MaxDelay = 100;
			OnNumberOfIOsChanged();
			LogicPage.Station.Compiler.AddPropertyChangedHandler("CpuCycleTime", () => OnPropertyChangedNotDirty("MinDelay"));
		}

		[UsedImplicitly]
		public uint MinDelay
		{
			get
			{
				int minValue = LogicPage.Station.Compiler.CpuCycleTime;
				// Cycle times up to 100 give 100. Above that, the cycle time is rounded up to a
				// multiple of 10: 123 gives 100 + 10 * (22 / 10 + 1) = 130, and 130 stays 130.
				if (100 >= minValue)
				{
					return 100;
				}
				return (uint)(100 + 10 * (((minValue - 100 - 1) / 10) + 1));
			}
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.Configuration)]
		[DisplayType(DisplayTypes.NumericAxis, SortIndex = 1, Unit = "ms", Converter = typeof(ContactMonitorTimeConverter), MinValueBinding = "MinDelay", MaxValue = 1000, Ticks = 10)]
		public ushort MaxDelay
		{
			get { return TargetConfig.MaxDelay; }
			set { 
				this.AddToUndoManagerAndCompile("MaxDelay", MaxDelay, value, () =>{
					TargetConfig.MaxDelay = value;
					OnPropertyAndProjectCrcChanged("MaxDelay");
				});
			}
		}

		public FunctionBlockErrorTypes GetTimingErrors(int cpuCycleTime)
		{
			// The delay is checked against the given cycle time, and the boolean result is turned
			// into an error type.
			return TimingUtil.GetError(TimingUtil.CheckTiming(MaxDelay, cpuCycleTime));
		}
	}
}
