/*
 * Describes a module slot that holds I/O hardware, with its type, position, visibility, highlight
 * and status ports; it reports property changes through INotifyPropertyChanged.
 */
namespace MeldaRo.ProjectConfiguration.Interfaces
{
    using System.Collections.Generic;
    using System.ComponentModel;

    using HardwareConfiguration;

    /// <summary>
    /// Is implemented from hardware configuration items that can control ios
    /// </summary>
    public interface IIoHardwareContainer : INotifyPropertyChanged
    {
        /// <summary>
        /// The hardware item held by this container; IIoHardware.AddedToModule takes a container of
        /// this type in return.
        /// </summary>
        IIoHardware ConfigurationItemIoHardware { get; set; }

        bool Highlight { get; set; }

        IoContainerTypes IoType { get; set; }

        bool IsConfigurable { get; }

        bool IsEmpty { get; }

        bool IsVisible { get; set; }

        int ModulePosition { get; }

        IList<StatusPortViewModel> StatusPorts { get; }

        string GetName(bool dualName);
    }
}
