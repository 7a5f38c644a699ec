/*
 * Hardware module that owns I/O: input and output containers, input and output gateway data byte
 * factories, and tree-item lists for all I/Os, inputs only and outputs only. Its methods add,
 * check and remove configuration items on those containers. Several operations take a
 * canBeReverted flag that defaults to true.
 */
using System;
using System.Collections.Generic;
using NLog;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IHardwareModuleWithIos : IHardwareModule
    {
        IList<IIoHardwareContainer> InputContainers { get; }
        IList<IIoHardwareContainer> OutputContainers { get; } 

        IList<IGatewayDataByteFactory> GatewayDataBytesInput { get; }
        IList<IGatewayDataByteFactory> GatewayDataBytesOutput { get; } 

        IList<ITreeViewItem> IoList { get; }
        IList<ITreeViewItem> Inputs { get; }
        IList<ITreeViewItem> Outputs { get; }

        bool AddConfigurationItemIo(IIoHardwareContainer source, IConfigurationItemIoContainer target);
        /// <summary>
        /// Places items at explicit container indexes rather than from a source container.
        /// </summary>
        bool AddConfigurationItemIo(IConfigurationItemIoContainer target, List<int> indexes, bool canBeReverted = true);
        /// <summary>
        /// indexes may be omitted, in which case null is passed.
        /// </summary>
        bool CheckIfItemCanBePlacedOnModule(IConfigurationItemIoContainer target, List<int> indexes = null);
        void AddItem(object sender, EventArgs eventArgs);
        /// <summary>
        /// Drag-and-drop pair: this check answers whether a drop is allowed, and
        /// DropConfigurationItemIoHere carries it out with the drag data.
        /// </summary>
        bool CheckIfConfigurationItemIoCanBeDroppedHere(IIoHardwareContainer source, IConfigurationItemIoContainer target);
        bool DropConfigurationItemIoHere(IIoHardwareContainer source, EventArgs dragData);
        void OnTestParameterChanged();
        void RemoveConfigurationItemsFromHardwareModule(IConfigurationItemIoContainer target);
        /// <summary>
        /// Event-handler form, alongside the direct overload that takes a target container.
        /// </summary>
        void RemoveContainerAndPortProviders(object sender, EventArgs eventArgs);
        void RemoveContainerAndPortProviders(IConfigurationItemIoContainer target, bool canBeReverted = true);
        void RemoveContainer(IConfigurationItemIoContainer target, bool canBeReverted = true);
    }
}
