/*
 * Represents one byte of a hardware module's inputs or outputs as eight gateway data bits and
 * keeps those bits in step with the module. The constructor builds the bits and disables those
 * beyond the requested bit count. It then subscribes to the module's Name, TreeIcon and TreeIndex
 * changes and to every I/O container in this byte's window of up to eight slots. When a
 * container's assigned hardware changes, the handler rewrites the matching bit, and GetName
 * derives the display label from the module type and that window.
 */
using System;
using System.Collections.Generic;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways
{
    [ConfigurationTag("GatewayDataByte")]
    public sealed class HardwareDataByteFactory : ConfigurationItemBase, IGatewayDataByteFactory, ICreatedRepositoryItem
    {
        /// <summary>
        /// Index of the last container in this byte's window, inclusive; it is set once by
        /// GetEndIndex from the input or output container list, whichever the constructor chose.
        /// </summary>
        private readonly int myEndIndex;
        /// <summary>
        /// Usable bit count; bit positions at or above it stay disabled, both here and whenever the
        /// container handler reassigns hardware.
        /// </summary>
        private readonly int myNumberOfBits;
        private readonly IHardwareModuleWithIos myHardwareModule;
        private readonly int myStartIndex;

        public HardwareDataByteFactory(IHardwareModuleWithIos module, bool isInput, int startIndex, int numberOfBits)
        {
            IsTagNameEditable = false;
            myHardwareModule = module;
            ElementType = "HardwareDataByte";
            IsInput = isInput;
            myStartIndex = startIndex;
            myNumberOfBits = numberOfBits;
            // The byte holds eight bits whatever numberOfBits is, so with numberOfBits 5 bits 5, 6
            // and 7 exist but start disabled.
            DataBits = new IGatewayDataBit[8];
            for (var index = 0; index < 8; index++)
            {
                DataBits[index] = new HardwareDataBit(index);
                if (index >= numberOfBits)
                {
                    DataBits[index].IsDisabled = true;
                }
            }
            // Module name changes call UpdateName, and tree icon changes are copied onto this
            // item.
            myHardwareModule.AddPropertyChangedHandler("Name", UpdateName);
            myHardwareModule.AddPropertyChangedHandler("TreeIcon", () => TreeIcon = myHardwareModule.TreeIcon);

            if (isInput)
            {
                // Only containers from myStartIndex to myEndIndex inclusive are subscribed, so
                // only hardware changes inside this window can reach this byte's bits.
                myEndIndex = GetEndIndex(myHardwareModule.InputContainers);
                for (var i = myStartIndex; i <= myEndIndex; i++)
                {
                    myHardwareModule.InputContainers[i].PropertyChanged += ConfigurationItemOnPropertyChanged;
                }
            }
            else
            {
                myEndIndex = GetEndIndex(myHardwareModule.OutputContainers);
                for (var i = myStartIndex; i <= myEndIndex; i++)
                {
                    myHardwareModule.OutputContainers[i].PropertyChanged += ConfigurationItemOnPropertyChanged;
                }
            }

            module.AddPropertyChangedHandler("TreeIndex", () => TreeIndex = module.TreeIndex);
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.GatewayDataBitsManager, 0)]
        [DisplayType(DisplayTypes.GatewayDataBitsViewer, 1)]
        public IList<IGatewayDataBit> DataBits { get; private set; }

        public IRepositoryItem Factory { get; set; }
        public IConfigurationItemGateway Gateway { get; private set; }
        public bool IsCustom { get { return false; } }
        public bool? IsInput { get; private set; }

        public ReservedDataBytes.ReservedDataByte ReservedFactory { get; set; }

        /// <summary>
        /// NewInstance returns this factory itself rather than a new object, and
        /// SetRepositoryProperties points the item's Factory at this.
        /// </summary>
        public ICreatedRepositoryItem NewInstance()
        {
            return this;
        }

        public void SetRepositoryProperties(ICreatedRepositoryItem item)
        {
            item.Factory = this;
        }

        internal override string GetName()
        {
            // With no module the label is an empty string.
            var result = string.Empty;
            if (myHardwareModule != null)
            {
                result = myHardwareModule.Name;
                if (IsInput == true)
                {
                    // Inputs starting above index 14 get a fixed label, IQ1 - IQ4 for a CPU module
                    // with a network and I17 - I20 otherwise; a DIO module gets its own fixed
                    // label.
                    if (myStartIndex > 14)
                    {
                        if (myHardwareModule as ICpuModule != null && ((ICpuModule)myHardwareModule).HasNetwork)
                        {
                            result += " (IQ1 - IQ4) ";
                        }
                        else
                        {
                            result += " (I17 - I20) ";
                        }
                    }
                    else if (myHardwareModule is IIoModuleDio)
                    {
                        result += " (I1 - I4, IY5 - IY8) ";
                    }
                    else
                    {
                        // Other inputs are numbered one-based from the window, e.g. start 8 and
                        // end 13 give " (I9 - I14) ".
                        result += string.Format(" (I{0} - I{1}) ", myStartIndex + 1, myEndIndex + 1);
                    }
                }
                else if (myEndIndex > 0)
                {
                    if (myHardwareModule as ICpuModule != null)
                    {
                        if (((ICpuModule)myHardwareModule).HasNetwork)
                        {
                            result += " (Q1 - Q4, IQ1 - IQ4) ";
                        }
                        else
                        {
                            result += " (Q1 - Q4) ";
                        }
                    }
                    else if (myHardwareModule is IIoModuleDio)
                    {
                        result += " (Y1 - Y4, IY5 - IY8) ";
                    }
                    else
                    {
                        result += string.Format(" (Q{0} - Q{1}) ", myStartIndex + 1, myEndIndex + 1);
                    }
                }

            }
            return result;
        }

        private void ConfigurationItemOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "ConfigurationItemIoHardware")
            {
                // Only ConfigurationItemIoHardware changes on containers of this byte's direction
                // are handled; the bit is ModulePosition modulo 8, so position 11 updates bit 3.
                var ioContainer = (IIoHardwareContainer)sender;
                if ((ioContainer.IoType == IoContainerTypes.Input && IsInput == true) || (ioContainer.IoType == IoContainerTypes.Output && IsInput == false))
                {
                    var ioHardware = ioContainer.ConfigurationItemIoHardware;
                    var hardwareDataBit = ((HardwareDataBit)DataBits[ioContainer.ModulePosition % 8]);
                    hardwareDataBit.HardwareItem = ioHardware;
                    // The error flag and disabled state are recomputed before the dual-channel
                    // check, so marks from earlier hardware do not carry over when hardware is
                    // replaced or removed.
                    hardwareDataBit.IsErrorFlag = false;
                    hardwareDataBit.IsDisabled = ioContainer.ModulePosition % 8 >= myNumberOfBits;

                    // For dual-channel hardware the bit at an odd ModulePosition, e.g. position 3,
                    // becomes an error flag on inputs, and on outputs it is disabled and its
                    // hardware cleared.
                    if (ioHardware != null && ioHardware.IsDualChannel)
                    {
                        if (ioContainer.ModulePosition % 2 == 1)
                        {
                            if (IsInput == true)
                            {
                                hardwareDataBit.IsErrorFlag = true;
                            }
                            else
                            {
                                hardwareDataBit.IsDisabled = true;
                                hardwareDataBit.HardwareItem = null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clips the window to the list: start 8 with 14 containers gives min(16, 14) - 1 = 13, and
        /// start 0 with 20 gives 7; if start is at or past the count the result is below start and
        /// the constructor loops subscribe nothing.
        /// </summary>
        private int GetEndIndex(IList<IIoHardwareContainer> hardwareContainers)
        {
            return Math.Min(myStartIndex + 8, hardwareContainers.Count) - 1;
        }
    }
}
