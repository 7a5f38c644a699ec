/*
 * Input-side hardware logic items expose a single hardware output port as their Port, and
 * HardwareItemFixed takes that port's I/O pin straight from its IConfigurationItemIo factory.
 */
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using System.Windows;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    internal class HardwareItemFixed : InputLogic
    {
        [SerializationType]
        public override IRepositoryItem Factory
        {
            get
            {
                return base.Factory;
            }
            set
            {
                // The pin is copied from the factory before the base setter stores it; a factory
                // that is not an IConfigurationItemIo fails the cast.
                Port.IoPin = ((IConfigurationItemIo)value).IoPin;
                base.Factory = value;
            }
        }

        public HardwareItemFixed()
            : base(false)
        {
        }
    }
    
    public class InputLogic : HardwareItemLogic
    {
        protected InputLogic(bool getsActiveIfConnectedPortIsActive = false)
        {
            IsInput = true;

            // The flag is handed to the hardware output port; the sealed Port below relies on this
            // port being Outputs[0].
            Outputs.Add(new OutputPortHardware(this, getsActiveIfConnectedPortIsActive));

            // Places the port provider 30 units left of the item's right edge, at the top.
            Port.PortProviderOffsetPosition = new Point(Size.Width - 30, 0);
        }

        public sealed override Interfaces.IPort Port { get { return Outputs[0]; } }

        public override bool CanBeCloned()
        {
            return true;
        }
    }
}
