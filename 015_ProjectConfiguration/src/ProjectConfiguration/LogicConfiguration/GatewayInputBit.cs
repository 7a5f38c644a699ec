/*
 * Models a logic input for a gateway data bit. Its port is fixed to IoTypes.InputGateway1 with
 * both pin numbers 0, and its Factory is exposed as ICustomDataBit.
 */
using MeldaRo.Global.Contracts;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    internal sealed class GatewayInputBit : InputLogic, IConfigurationItemGatewayInputBit
    {
        #region ConstructorDestructor

        public GatewayInputBit()
            : base(false)
        {
            Port.IoPin = new IoPin(IoTypes.InputGateway1, 0, 0);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The cast throws InvalidCastException when the factory does not implement ICustomDataBit.
        /// </summary>
        public ICustomDataBit DataBit => (ICustomDataBit)Factory;

        #endregion
    }
}
