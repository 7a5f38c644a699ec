/*
 * Edits the settings of a timing block with one input and two outputs. Its settings are high and
 * low times, periods, pause, sequences and a stop mode. High and Low take both their minimum and
 * their step from MinPulseLength, which is the compiler's CPU cycle time. A handler raises
 * MinPulseLength without marking the project dirty whenever the cycle time changes.
 * GetTimingErrors reports an error unless both High and Low pass the timing check.
 */
using System;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
	public sealed class CycleViewModel : FunctionBlockViewModelBase<CycleConfig>, IConfigurationItemFunctionBlockTimeable
	{
		public CycleViewModel()
		{
			AddInput("PortEnable", true, "", true);
			AddOutput("PortClock", true, "", true);
			AddOutput("CycleReady", true, "", true);
			OnNumberOfIOsChanged();
			LogicPage.Station.Compiler.AddPropertyChangedHandler("CpuCycleTime", () => OnPropertyChangedNotDirty("MinPulseLength"));
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.Configuration)]
		[DisplayType(DisplayTypes.NumericAxis, SortIndex = 1, Unit = "ms", Converter = typeof(CycleTimeConverter), MinValueBinding = "MinPulseLength", MaxValue = 65535, TicksBinding = "MinPulseLength")]
		public ushort High
		{
			get { return TargetConfig.High; }
			set
			{
				this.AddToUndoManagerAndCompile("High", High, value, () =>
				{
					TargetConfig.High = value;
					OnPropertyAndProjectCrcChanged("High");
				});
			}
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.Configuration)]
		[DisplayType(DisplayTypes.NumericAxis, SortIndex = 2, Unit = "ms", Converter = typeof(CycleTimeConverter), MinValueBinding = "MinPulseLength", MaxValue = 65535, TicksBinding = "MinPulseLength")]
		public ushort Low
		{
			get { return TargetConfig.Low; }
			set
			{
				this.AddToUndoManagerAndCompile("Low", Low, value, () =>
				{
					TargetConfig.Low = value;
					OnPropertyAndProjectCrcChanged("Low");
				});
			}
		}

		[UsedImplicitly]
		public int MinPulseLength
		{
			get
			{
				// Returned unrounded, unlike the MinDelay of the other blocks, so a cycle time of
				// 7 gives a minimum of 7.
				return LogicPage.Station.Compiler.CpuCycleTime;
			}
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.Configuration)]
		[DisplayType(DisplayTypes.NumericAxis, SortIndex = 4, MinValue = 0, MaxValue = 65535, Ticks = 1, IsComboAxis = false)]
		public ushort Pause
		{
			get { return TargetConfig.Pause; }
			set
			{
				this.AddToUndoManagerAndCompile("Pause", Pause, value, () =>
				{
					TargetConfig.Pause = value;
					OnPropertyAndProjectCrcChanged("Pause");
				});
			}
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.Configuration)]
		[DisplayType(DisplayTypes.NumericAxis, SortIndex = 3, MinValue = 0, MaxValue = 65535, Ticks = 1, IsComboAxis = false)]
		public ushort Periods
		{
			get { return TargetConfig.Periods; }
			set
			{
				this.AddToUndoManagerAndCompile("Periods", Periods, value, () =>
				{
					TargetConfig.Periods = value;
					OnPropertyAndProjectCrcChanged("Periods");
				});
			}
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.Configuration)]
		[DisplayType(DisplayTypes.NumericAxis, SortIndex = 5, MinValue = 0, MaxValue = 65535, Ticks = 1, IsComboAxis = false)]
		public ushort Sequences
		{
			get { return TargetConfig.Sequences; }
			set
			{
				this.AddToUndoManagerAndCompile("Sequences", Sequences, value, () =>
				{
					TargetConfig.Sequences = value;
					OnPropertyAndProjectCrcChanged("Sequences");
				});
			}
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.Configuration)]
		[DisplayType(DisplayTypes.Enum, SortIndex = 0)]
		public CycleConfig.StoppModes StoppMode
		{
			get { return TargetConfig.StoppMode; }
			set
			{
				this.AddToUndoManagerAndCompile("StoppMode", StoppMode, value, () =>
				{
					TargetConfig.StoppMode = value;
					OnPropertyAndProjectCrcChanged("StoppMode");
				});
			}
		}

		public FunctionBlockErrorTypes GetTimingErrors(int cpuCycleTime)
		{
			// The && stops after a failing High, so Low is checked only when High passes; either
			// failure yields the error result.
			return TimingUtil.GetError(TimingUtil.CheckTiming(High, cpuCycleTime) && TimingUtil.CheckTiming(Low, cpuCycleTime));
		}
	}
}
