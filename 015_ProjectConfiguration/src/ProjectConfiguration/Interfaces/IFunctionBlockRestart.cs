/*
 * Restart block settings: a minimum pulse time from FunctionBlock.PulseTimes and the number of
 * monitored inputs, on a configuration item that provides ports.
 */
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IFunctionBlockRestart : IConfigurationItemFunctionBlock, IConfigurationItemPortProvider
    {
        #region Properties

        FunctionBlock.PulseTimes MinPulseTime
        {
            get; set;
        }

        int NumberOfMonitoredInputs
        {
            get; set;
        }
        #endregion

    }

    
}
