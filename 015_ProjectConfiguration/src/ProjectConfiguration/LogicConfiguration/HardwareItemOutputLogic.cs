/*
 * Keeps an output item's port pin in step with its output hardware. Setting Factory copies the
 * hardware's IoPin to the port, then watches the hardware for the next IoPin change so it can copy
 * the pin again.
 */
using System.ComponentModel;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    internal class HardwareItemOutputLogic : OutputLogic
    {
        [SerializationType]
        public override IRepositoryItem Factory
        {
            get { return base.Factory; }
            set
            {
                ((IIoPinIsActiveViewModel)Port).IoPin = ((IIoOutputHardware)(object)value).IoPin;
                base.Factory = value;
                Factory.PropertyChanged+=FactoryOnPropertyChanged;
            }
        }

        private void FactoryOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Other property names are ignored. After one IoPin copy the subscription is removed,
            // so a second pin change is mirrored only after a new Factory assignment.
            if (propertyChangedEventArgs.PropertyName.Equals(nameof(IIoOutputHardware.IoPin)))
            {
                ((IIoPinIsActiveViewModel)Port).IoPin = ((IIoOutputHardware)(object)Factory).IoPin;
                Factory.PropertyChanged -= FactoryOnPropertyChanged;
            }
        }

        public HardwareItemOutputLogic() : base(false)
        {
        }
    }
}
