/*
 * Represents an AND block in the logic diagram. The constructor creates eight input ports and one
 * output port, then reports the new port set once. VariableNumberOfInputs changes how many of
 * those inputs are in use through an undoable, recompiling property change, and hands the port
 * handling to an EquivalentPortReducer.
 */
#region

using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools.Safe;

#endregion

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
  /// <summary>
  ///   The View Model Representation for the And e.g. when using a And element in the logic diagram.
  /// </summary>
  public sealed class AndViewModel :
    FunctionBlockViewModelBase<AndConfig>,
    IFunctionBlockVariableNumberOfInputs
  {
    #region Private Data

    /// <summary>
    /// Built with this view model, so it works on the same port collection; the
    /// VariableNumberOfInputs setter calls it before NumberOfInputs is updated.
    /// </summary>
    private readonly EquivalentPortReducer myPortReducer;

    #endregion

    #region Construction

    /// <summary>
    ///   Default Constructor.
    /// </summary>
    public AndViewModel()
    {
      myPortReducer = new EquivalentPortReducer (this);
      // All eight inputs are created up front. Only the first two inputs and the output are passed
      // true, and OnNumberOfIOsChanged is raised once after every port exists.
      AddInput ("PortInput1", true);
      AddInput ("PortInput2", true);
      AddInput ("PortInput3");
      AddInput ("PortInput4");
      AddInput ("PortInput5");
      AddInput ("PortInput6");
      AddInput ("PortInput7");
      AddInput ("PortInput8");
      AddOutput ("PortOutput", true);
      OnNumberOfIOsChanged();
    }

    #endregion
    #region Properties

    /// <summary>
    ///   The Number of Variable Inputs.
    /// </summary>
    [DisplayCategory (DisplayCategoryAttribute.Categories.Parameter_And)]
    [DisplayType (DisplayTypes.Spinner,
      0, 2d, 8d, 1d, "", "Inputs", true)]
    public int VariableNumberOfInputs
    {
      get { return NumberOfInputs; }
      set
      {
        AddToUndoManagerAndCompile (
          "VariableNumberOfInputs",
          NumberOfInputs,
          value,
          () =>
            {
              // Runs while NumberOfInputs still returns the old count; the assignment and the
              // change notification follow only after it.
              myPortReducer.ChangeNumberOfInputs (value);
              NumberOfInputs = value;
              OnPropertyAndProjectCrcChanged ("VariableNumberOfInputs");
            });
      }
    }

    #endregion
  }
}
