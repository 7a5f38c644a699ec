/*
 * A single settable input count for function blocks whose number of inputs can vary.
 */
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IFunctionBlockVariableNumberOfInputs
    {
        #region Properties

        int VariableNumberOfInputs { get; set; }

        #endregion
    }
}
