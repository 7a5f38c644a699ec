/*
 * Fast shut-off block settings tied to an SDIO module: the selected output hardware, a settable
 * input count and an observable PortZone list pairing ports with zones.
 */
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using System.Collections.ObjectModel;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IFunctionBlockFastShutOff : IConfigurationItemFastShutOff
    {
        #region Properties

        IIoModuleSdio SdioModule { get; }
        IIoOutputHardware SelectedOutput { get; set; }

        int VariableNumberOfInputs { get; set; }

        ObservableCollection<PortZone> PortZones { get; }

        #endregion
    }
}
