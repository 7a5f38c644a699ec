using MeldaRo.ProjectConfiguration.Interfaces.Configuration;

namespace MeldaRo.ProjectConfiguration.Interfaces.Gateway
{
    /// <summary>
    /// <para>Interface for a hardware io data bit that is used for a the gateway io.</para>
    /// <para>The gateway hardware IO is thus the gateway logic connection interface to/from the hardware.</para>
    /// </summary>
    public interface IHardwareDataBit : IGatewayDataBit, IIoPinIsActiveViewModel
    {
        /// <summary>
        /// Gets or sets the hardware item.
        /// </summary>
        /// <value>
        /// The hardware item this bit represents.
        /// </value>
        IConfigurationItemIo HardwareItem { get; set; }
    }
}
