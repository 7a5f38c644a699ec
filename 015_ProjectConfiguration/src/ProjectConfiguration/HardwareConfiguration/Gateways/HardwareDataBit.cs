using System.ComponentModel;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways
{
    /// <summary>
    ///     the hardware data bits often have an linked hardware item which is itself an io and therefore has to be initialized too
    /// </summary>
    public sealed class HardwareDataBit : GatewayDataBit, IHardwareDataBit
    {
        private IConfigurationItemIo myHardwareItem;

        /// <summary>
        ///     c'tor
        /// </summary>
        /// <param name="bit">the number of this hardware data bit</param>
        public HardwareDataBit(int bit)
            : base(bit)
        {
        }

        /// <summary>
        ///     the underlying configuration item that we are using for the hardware input/output
        /// </summary>
        [SerializationType]
        public IConfigurationItemIo HardwareItem
        {
            get { return myHardwareItem; }
            set
            {
                if (myHardwareItem != null)
                {
                    // detach from the previous item first, otherwise a replaced item would keep
                    // renaming this bit through its handler
                    myHardwareItem.PropertyChanged -= HardwareItemOnPropertyChanged;
                }
                myHardwareItem = value;
                if (myHardwareItem != null)
                {
                    myHardwareItem.PropertyChanged += HardwareItemOnPropertyChanged;
                    Name = myHardwareItem.Name;
                    TreeIcon = myHardwareItem.TreeIcon;
                }
                else
                {
                    Name = string.Empty;
                    TreeIcon = string.Empty;
                }
                // the bit counts as used exactly while a hardware item is linked, so clearing the
                // item also frees the bit
                IsUsed = myHardwareItem != null;
                OnPropertyAndProjectCrcChanged("HardwareItem");
            }
        }

        /// <summary>
        ///     the name follows the underlying hardware dataitem, so nothing is updated here
        /// </summary>
        public override void UpdateName()
        {
        }

        private void HardwareItemOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // only name changes are followed; the tree icon is copied once when the item is
            // assigned and not refreshed afterwards
            if (args.PropertyName == "Name")
            {
                Name = myHardwareItem.Name;
            }
        }
    }
}
