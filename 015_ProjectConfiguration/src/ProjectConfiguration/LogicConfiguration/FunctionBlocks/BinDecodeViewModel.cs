/*
 * Edits the configuration of a binary decoder block that turns 1 to 5 active inputs into 2, 4 or 8
 * enabled outputs and offers a choice of decode range. Which ranges are offered depends on the
 * input count. AvailableRangeModes is therefore rebuilt in the constructor, after every
 * input-count change and in OnTargetConfigurationUpdated. Range stores a position in that list,
 * cast to DecodeRanges, so the list order must match the enum values.
 */
using System.Collections.ObjectModel;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
	public sealed class BinDecodeViewModel : FunctionBlockViewModelBase<BinDecodeConfig>
	{
		public BinDecodeViewModel()
		{
			// The list must exist before UpdateRangeModes runs at the end of the constructor,
			// because that method clears and refills it.
			AvailableRangeModes = new ObservableCollection<string>();
			AddInput("PortInputA", true, "", true);
			AddInput("PortInputB", false, "", true);
			AddInput("PortInputC", false, "", true);
			AddInput("PortInputD", false, "", true);
			AddInput("PortInputE", false, "", true);
			AddOutput("PortOutput1", true, "", true);
			AddOutput("PortOutput2", true, "", true);
			AddOutput("PortOutput3", false, "", true);
			AddOutput("PortOutput4", false, "", true);
			AddOutput("PortOutput5", false, "", true);
			AddOutput("PortOutput6", false, "", true);
			AddOutput("PortOutput7", false, "", true);
			AddOutput("PortOutput8", false, "", true);
			OnNumberOfIOsChanged();

			UpdateRangeModes();
		}

		[UsedImplicitly]
		public ObservableCollection<string> AvailableRangeModes { get; private set; }

		[DisplayCategory(DisplayCategoryAttribute.Categories.Configuration)]
		[DisplayType(DisplayTypes.Enum, SortIndex = 0)]
		public BinDecodeConfig.BinDecodeModes Mode
		{
			get { return TargetConfig.Mode; }
			set { 
				this.AddToUndoManagerAndCompile("Mode", Mode, value, () =>
				{
					TargetConfig.Mode = value;
					OnPropertyAndProjectCrcChanged("Mode");
				});
			}
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.Configuration)]
		[DisplayType(DisplayTypes.Enum, SortIndex = 1, StringListBinding = "AvailableRangeModes")]
		public int Range
		{
			get { return (int)TargetConfig.Range; }
			set
			{
				this.AddToUndoManagerAndCompile("Range", Range, value, () =>
					{
						TargetConfig.Range = (BinDecodeConfig.DecodeRanges)value;
						OnPropertyChanged("Range");
					});
			}
		}
		
		[DisplayCategory(DisplayCategoryAttribute.Categories.Evaluation)]
		[DisplayType(DisplayTypes.Int, SortIndex = 0, MinValue = 1, MaxValue = 5, Ticks = 1, IsComboAxis = false, Group = "Inputs")]
		public int VariableNumberOfInputs
		{
			get { return NumberOfInputs; }
			set
			{
				this.AddToUndoManagerAndCompile("VariableNumberOfInputs", NumberOfInputs, value, () =>
					{
						foreach (InputPort input in Inputs)
						{
							SetInputEnabled(input.Index, input.Index < value);
						}
						ushort outputs;
						// One input needs 2 outputs and two inputs need 4. Three or more inputs
						// all get 8, which is every output the block has.
						switch (value)
						{
							case 1:
								outputs = 2;
								break;
							case 2:
								outputs = 4;
								break;
							default:
								outputs = 8;
								break;
						}
						for (uint index = 0; index < 8; index++)
						{
							SetOutputEnabled(index, index < outputs);
						}
						// Must be set before UpdateRangeModes, which reads NumberOfInputs to
						// decide which ranges to offer.
						NumberOfInputs = value;
						UpdateRangeModes();
						OnNumberOfIOsChanged();
						OnPropertyAndProjectCrcChanged("VariableNumberOfInputs");
					});
			}
		}
		
		public override void OnTargetConfigurationUpdated()
		{
			UpdateRangeModes();
		}

		private void UpdateRangeModes()
		{
			// Read before the list is cleared, so the selected position survives the rebuild.
			int selectedRange = Range;
			AvailableRangeModes.Clear();
			AvailableRangeModes.Add(Resource.ConfigurationRange07);
			// ConfigurationRange07 is always offered. Four or more inputs add
			// ConfigurationRange815, and five inputs also add ConfigurationRange1623 and
			// ConfigurationRange2431.
			if (NumberOfInputs >= 4)
			{
				AvailableRangeModes.Add(Resource.ConfigurationRange815);
				if (NumberOfInputs == 5)
				{
					AvailableRangeModes.Add(Resource.ConfigurationRange1623);
					AvailableRangeModes.Add(Resource.ConfigurationRange2431);
				}
			}
			OnPropertyChangedNotDirty("AvailableRangeModes");
			// A selection that no longer exists falls back to 0. For example, with position 3
			// chosen at five inputs, dropping to four inputs leaves two entries, so Range becomes
			// 0.
			if (selectedRange >= AvailableRangeModes.Count)
			{
				Range = 0;
			}
			else
			{
				// The unchanged value is still assigned through the Range setter and its undo
				// call.
				Range = selectedRange;
			}
		}
	}
}
