/*
 * Four separately settable unsigned delays, Delay1 to Delay4, for a function block with an
 * adjustable on/off delay.
 */
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IFunctionBlockAdjustableOnOffDelay
    {
        #region Properties

        uint Delay1 { get; set; }

        uint Delay2 { get; set; }

        uint Delay3 { get; set; }

        uint Delay4 { get; set; }
        
        #endregion
    }
}
