/*
 * Edits the configuration of a binary encoder block that has 2 to 8 active inputs, up to three
 * active outputs and an optional error flag. The constructor adds all eight inputs and four
 * outputs once. Later edits only enable or disable those ports, and each port change is followed
 * by OnNumberOfIOsChanged. Every setter passes its old value, its new value and an update lambda
 * to AddToUndoManagerAndCompile, so no setter writes TargetConfig outside that call.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
	public sealed class BinCodeViewModel : FunctionBlockViewModelBase<BinCodeConfig>
	{
		public BinCodeViewModel()
		{
			// The first two inputs and output A get true where the others get false, which matches
			// the smallest setting of two inputs and one output.
			AddInput("PortInput1", true, "", true);
			AddInput("PortInput2", true, "", true);
			AddInput("PortInput3", false, "", true);
			AddInput("PortInput4", false, "", true);
			AddInput("PortInput5", false, "", true);
			AddInput("PortInput6", false, "", true);
			AddInput("PortInput7", false, "", true);
			AddInput("PortInput8", false, "", true);
			AddOutput("PortOutputA", true, "", true);
			AddOutput("PortOutputB", false, "", true);
			AddOutput("PortOutputC", false, "", true);
			AddOutput("PortErrorFlag", false, "PortErrorOutput", true);
			OnNumberOfIOsChanged();
		}
		
		[DisplayCategory(DisplayCategoryAttribute.Categories.Evaluation)]
		[DisplayType(DisplayTypes.Bool, SortIndex = 3)]
		public bool HasErrorOutput
		{
			// The error flag is output index 3. The output loop in VariableNumberOfInputs only
			// covers indices 0 to 2, so this flag keeps its own state when the input count
			// changes.
			get { return GetIsOutputEnabled(3); }
			set { this.AddToUndoManagerAndCompile("HasErrorOutput", HasErrorOutput, value, () => 
			{ 
				SetOutputEnabled(3, value);
				OnNumberOfIOsChanged();				
				OnPropertyAndProjectCrcChanged("HasErrorOutput");
			});
		}
		}
		[DisplayCategory(DisplayCategoryAttribute.Categories.Configuration)]
		[DisplayType(DisplayTypes.Enum, SortIndex = 0)]
		public BinCodeConfig.BinCodeModes Mode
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
		[DisplayCategory(DisplayCategoryAttribute.Categories.Evaluation)]
		[DisplayType(DisplayTypes.Int, SortIndex = 0, MinValue = 2, MaxValue = 8, Ticks = 1, IsComboAxis = false, Group = "Inputs")]
		public int VariableNumberOfInputs
		{
			get { return NumberOfInputs; }
			set
			{
				this.AddToUndoManagerAndCompile("VariableNumberOfInputs", NumberOfInputs, value, () =>
					{
						foreach (InputPort input in Inputs)
						{
							// Inputs below the new count stay enabled, so a value of 5 enables
							// indices 0 to 4.
							SetInputEnabled(input.Index, input.Index < value);
						}
						ushort outputs;
						// Picks the fewest outputs whose binary range covers the input count: 2
						// needs 1 output, 3 or 4 need 2, and 5 to 8 need 3.
						switch (value)
						{
							case 2:
								outputs = 1;
								break;
							case 3:
							case 4:
								outputs = 2;
								break;
							default:
								outputs = 3;
								break;
						}
						for (uint index = 0; index < 3; index++)
						{
							SetOutputEnabled(index, index < outputs);
						}
						NumberOfInputs = value;
						OnNumberOfIOsChanged();
						OnPropertyAndProjectCrcChanged("VariableNumberOfInputs");
					});
			}
		}
	}
}
