#region

using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools.Safe;

#endregion

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
  /// <summary>
  ///   The View Model Representation for the XOR e.g. when using a XOR element in the logic diagram.
  /// </summary>
  public sealed class XorViewModel :
    FunctionBlockViewModelBase<XorConfig>
  {
    /// <summary>
    ///   Default Constructor.
    /// </summary>
    public XorViewModel()
    {
      AddInput ("PortInput1", true);
      AddInput ("PortInput2", true);
      AddOutput ("PortOutput", true);
      // Called after both inputs and the output are added; unlike And, the input count here stays
      // fixed at two.
      OnNumberOfIOsChanged();
    }
  }
}
