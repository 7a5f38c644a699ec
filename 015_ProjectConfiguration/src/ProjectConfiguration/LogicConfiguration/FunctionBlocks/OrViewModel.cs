using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Gui.Interfaces;
using MeldaRo.Tools;
namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    /// <summary>
    /// ViewModel for Or
    /// </summary>
    public sealed class OrViewModel : FunctionBlockViewModelBase<OrConfig>, IFunctionBlockVariableNumberOfInputs
    {
        /// <summary> Reduces the inputs after a change of the variable number of inputs. </summary>
        private readonly EquivalentPortReducer myPortReducer;

        /// <summary>
        /// Ctor.
        /// </summary>
        public OrViewModel()
        {
            myPortReducer = new EquivalentPortReducer(this, false, 0, int.MaxValue, 0, null);

            AddInput("PortInput1", isEnabled: true);
            AddInput("PortInput2", isEnabled: true);
            AddInput("PortInput3");
            AddInput("PortInput4");
            AddInput("PortInput5");
            AddInput("PortInput6");
            AddInput("PortInput7");
            AddInput("PortInput8");
            AddOutput("PortOutput", isEnabled: true);
            OnNumberOfIOsChanged();
        }

        /// <summary> Changes the FunctionBlock to only have a specific number of inputs. The number of visible inputs and outputs is bound to this. </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.TreeView)]
        [DisplayType(DisplayTypes.IntegerUpDown, 0, 2, 8, 1, "", "Inputs")]
        public int VariableNumberOfInputs
        {
            get { return NumberOfInputs; }
            set
            {
                AddToUndoManagerAndCompile("VariableNumberOfInputs", VariableNumberOfInputs, value, delegate
                {
                    myPortReducer.ChangeNumberOfInputs(value);
                    NumberOfInputs = value;
                    OnPropertyAndProjectCrcChanged("VariableNumberOfInputs");
                });
            }
        }
    }
}
