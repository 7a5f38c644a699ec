/*
 * Shared base for two-input channel blocks. It adds two inputs and three outputs, with the second
 * output starting false, and exposes the switch-on lock of any DualChannelBase configuration.
 * Derived constructors run after this one, so they can change the enabled state of output 1 or
 * retype the inputs added here.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
	public abstract class DualChannelBaseViewModel<TDualChannelBase> : FunctionBlockViewModelBase<TDualChannelBase> where TDualChannelBase : DualChannelBase, new()
	{
		protected DualChannelBaseViewModel()
		{
			AddInput("PortInput1", true, "", true);
			AddInput("PortInput2", true, "", true);
			AddOutput("PortEnable", true, "", true);
			AddOutput("PortDiscrepancyError", false, "PortErrorSignal", true);
			AddOutput("PortDualChannelErrorFlag", true, "PortErrorOutput", true);
			OnNumberOfIOsChanged();
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.Configuration)]
		[DisplayType(DisplayTypes.Bool, SortIndex = 1)]
		public bool SwitchOnLocked
		{
			// The view-model name SwitchOnLocked maps to the config field SwitchOnLock.
			get { return TargetConfig.SwitchOnLock; }
			set
			{
				this.AddToUndoManagerAndCompile("SwitchOnLocked", SwitchOnLocked, value, () =>
				{
					TargetConfig.SwitchOnLock = value;
					OnPropertyAndProjectCrcChanged("SwitchOnLocked");
				});
			}
		}
	}
}
