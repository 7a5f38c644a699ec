/*
 * Keeps an input item's port pin in step with its input hardware. Assigning Factory copies the
 * hardware's IoPin onto the port, then listens on the hardware for the next IoPin change so it can
 * copy the pin again.
 */
using System.ComponentModel;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    internal class HardwareItemInputLogic : InputLogic
    {
        [SerializationType]
        public override IRepositoryItem Factory
        {
            get { return base.Factory; }
            set
            {
                ((IIoPinIsActiveViewModel)Port).IoPin = ((IIoInputHardware)(object)value).IoPin;
                base.Factory = value;
                Factory.PropertyChanged += FactoryOnPropertyChanged;
            }
        }

        private void FactoryOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only an IoPin change is copied. The handler then detaches itself, so later pin
            // changes are not mirrored until Factory is assigned again.
            if (propertyChangedEventArgs.PropertyName.Equals(nameof(IIoInputHardware.IoPin)))
            {
                ((IIoPinIsActiveViewModel)Port).IoPin = ((IIoInputHardware)(object)Factory).IoPin;
                Factory.PropertyChanged -= FactoryOnPropertyChanged;
            }
        }

        public HardwareItemInputLogic() : base(false)
        {
        }
    }
}
