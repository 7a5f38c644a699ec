/*
 * Builds one eight-bit gateway status byte whose bits show the input or output status bits of
 * hardware modules. The constructor fixes which status byte index this instance accepts, sets the
 * tag name, and hooks the station's module and gateway collections to the add and remove handlers.
 * When a module is added or its HardwareModuleId changes, its status bit is placed into the slot
 * matching its pin's bit position, but only if the pin's byte index matches. Removal unhooks the
 * module and clears its slot.
 */
using System.Linq;
using MeldaRo.ObjectRepository.Interfaces;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Gui.Interfaces;
    using Interfaces;
    using Interfaces.Gateway;
    using Resources;
    using Tools;

    public class StatusDataByteFactory : ConfigurationItemBase, IGatewayDataByteFactory
    {
        private readonly ModuleState myModuleState;
        /// <summary>
        /// Byte index a status pin must have to land here: 12 or 13 for input bytes 1 and 2, 14 or
        /// 15 for output bytes 1 and 2.
        /// </summary>
        private readonly uint myTargetCpuStatusByteIndex;

        public StatusDataByteFactory(Station station, ByteNumber byteNumber, ModuleState moduleState)
        {
            IsTagNameEditable = false;
            ElementType = "HardwareDataByte";
            TreeIcon = "FBlockEdgeColored";

            // Eight fixed slots indexed by bit position, so a pin's BitPosition is used directly
            // as the slot index and must be 0 to 7.
            DataBits = new IGatewayDataBit[8];
            for (int i = 0; i < 8; i++)
            {
                DataBits[i] = new HardwareDataBit(i);
            }
            
            myModuleState = moduleState;

            // Any byte number other than Byte1 counts as Byte2. For example, Output with Byte2
            // gives ConfigurationStatusOutput2 and index 15.
            if (myModuleState == ModuleState.Input)
            {
                if (byteNumber == ByteNumber.Byte1)
                {
                    TagName = Resource.ConfigurationStatusInput1;
                    myTargetCpuStatusByteIndex = 12;
                }
                else
                {
                    TagName = Resource.ConfigurationStatusInput2;
                    myTargetCpuStatusByteIndex = 13;
                }
            }
            else
            {
                if (byteNumber == ByteNumber.Byte1)
                {
                    TagName = Resource.ConfigurationStatusOutput1;
                    myTargetCpuStatusByteIndex = 14;
                }
                else
                {
                    TagName = Resource.ConfigurationStatusOutput2;
                    myTargetCpuStatusByteIndex = 15;
                }
            }

            // Modules and gateways share the same add and remove handlers, so a gateway's status
            // bit is mapped exactly like a module's.
            station.Modules.OnUpdateCollection(AddModule, RemoveModule).Init();
            station.Gateways.OnUpdateCollection(AddModule, RemoveModule).Init();
        }

        public enum ModuleState
        {
            Input,
            Output
        }

        public enum ByteNumber
        {
            Byte1,
            Byte2
        }
        
        [DisplayTypeAttribute(DisplayTypes.LargeReadOnlyDynamicList)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.HardwareIoMapping)]
        public IList<IGatewayDataBit> DataBits { get; private set; }

        public IRepositoryItem Factory { get; set; }

        public IConfigurationItemGateway Gateway { get; private set; }

        public bool IsCustom
        {
            get { return false; }
        }

        public bool? IsInput
        {
            get { return true; }
        }

        public ReservedDataBytes.ReservedDataByte ReservedFactory { get; set; }

        public void SetRepositoryProperties(ICreatedRepositoryItem item)
        {
        }

        private void AddModule(IHardwareModule module)
        {
            module.PropertyChanged += ModuleOnPropertyChanged;
            ModuleIdChanged(module);
        }

        /// <summary>
        /// First clears every slot holding this module's status bit, then reassigns it unless the
        /// module was deleted. Clearing first stops a stale entry when the pin moves. For example,
        /// with index 12 and BitPosition 3, an input Byte1 factory sets DataBits[3]; if the pin
        /// later moves to index 13, slot 3 is cleared and stays empty in this byte.
        /// </summary>
        private void ModuleIdChanged(IHardwareModule module, bool deleted = false)
        {
            // A module with no status bit for this direction is ignored.
            var moduleStatusBit = (myModuleState == ModuleState.Input) ? module.ModuleInputState : module.ModuleOutputState;
            if (moduleStatusBit != null)
            {
                moduleStatusBit.UpdateIoPin();
                
                foreach (var dataBit in DataBits.Cast<HardwareDataBit>().Where(dataBit => dataBit.HardwareItem == moduleStatusBit))
                {
                    dataBit.HardwareItem = null;
                }

                if (!deleted && moduleStatusBit.IoPin != null && moduleStatusBit.IoPin.Index == myTargetCpuStatusByteIndex)
                {
                    var databit = (HardwareDataBit)DataBits[(int)moduleStatusBit.IoPin.BitPosition];
                    databit.HardwareItem = moduleStatusBit;
                }
            }
        }

        private void ModuleOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only HardwareModuleId changes cause remapping; other property changes are ignored.
            if (args.PropertyName == "HardwareModuleId")
            {
                ModuleIdChanged((IHardwareModule) sender);
            }
        }

        private void RemoveModule(IHardwareModule module)
        {
            // Unhooks first so a removed module can no longer remap this byte; deleted=true clears
            // its slot without reassigning it.
            module.PropertyChanged -= ModuleOnPropertyChanged;
            ModuleIdChanged(module, true);
        }
    }
}
