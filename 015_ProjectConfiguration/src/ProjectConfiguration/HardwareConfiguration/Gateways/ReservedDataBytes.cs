/*
 * Keeps a fixed table of reserved data-byte slots, per hardware module id and per gateway, and
 * links each slot to the configuration object that currently supplies its value (its factory). The
 * constructor builds every slot up front and subscribes to the station's gateway and module
 * collections. Adding, removing or renumbering modules and gateways then reassigns factories, and
 * for gateways swaps byte types between records. Callers fetch slots through the lookup methods.
 * Slot instances are only created in the constructor, so blocks that hold them stay linked while
 * their type and factory change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways
{
    public sealed class ReservedDataBytes
    {
        /// <summary>
        /// Count of input bytes and of output bytes per gateway record. Indexes passed to
        /// GetReservedByte and each custom byte's TotalIndex in RegisterGateway must lie in 0..49,
        /// or the array indexer throws.
        /// </summary>
        private const int MaxNumberOfGatewayBytes = 50;

        /// <summary>
        /// One record per gateway type pair (CPU, 1, 2). Position i starts with the i-th type pair,
        /// but records are later found by their InputType/OutputType and not by position, because
        /// GatewayOnPropertyChanged swaps types between records.
        /// </summary>
        private readonly IList<GatewayData> myGateways = new GatewayData[3];

        /// <summary>
        /// Outer key is the hardware module id (always 0..12); inner key is the byte type.
        /// ModuleStatus exists only for ids below the station's ModuleStates count, and
        /// ModuleInput2/3 only for CPU ids.
        /// </summary>
        private readonly Dictionary<int, Dictionary<DataByteTypes, ReservedDataByte>> myReservedBytes =
            new Dictionary<int, Dictionary<DataByteTypes, ReservedDataByte>>();

        public ReservedDataBytes(Station station)
        {
            // Register Hardware Modules (Create Data Bytes for outputs and inputs).
            for (int i = 0; i < 13; i++)
            {
                myReservedBytes.Add(i, new Dictionary<DataByteTypes, ReservedDataByte>());
                // Each module id gets one input and one output slot whether or not a module is
                // configured; UpdateHardwareModules later sets or clears their factories.
                myReservedBytes[i][DataByteTypes.ModuleInput] = new ReservedDataByte(DataByteTypes.ModuleInput, i);
                myReservedBytes[i][DataByteTypes.ModuleOutput] = new ReservedDataByte(DataByteTypes.ModuleOutput, i);

                if (HardwareViewModel.IsCpuModuleId(i))
                {
                    // The extra CPU input slots are filled by UpdateHardwareModules from the
                    // module's second and third input entries and placed at positions 1 and 2 by
                    // GetHardwareModuleBytes.
                    myReservedBytes[i][DataByteTypes.ModuleInput2] = new ReservedDataByte(DataByteTypes.ModuleInput2, i);
                    myReservedBytes[i][DataByteTypes.ModuleInput3] = new ReservedDataByte(DataByteTypes.ModuleInput3, i);
                }
            }

            // Register Additional Module Status
            for (int i = 0; i < station.ModuleStates.Count; i++)
            {
                // The status slot's factory is set once here and is not touched by
                // UpdateHardwareModules. This indexes myReservedBytes[i], so a station with more
                // than 13 module states would hit an id without a dictionary and throw
                // KeyNotFoundException.
                myReservedBytes[i][DataByteTypes.ModuleStatus] = new ReservedDataByte(DataByteTypes.ModuleStatus, i)
                {
                    Factory = station.ModuleStates[i]
                };
            }

            // Register Gateways
            var inputDataBytesTypes = new[]
                                      {
                                          DataByteTypes.GatewayInputCpu, DataByteTypes.GatewayInput1, DataByteTypes.GatewayInput2
                                      };
            var outputDataBytesTypes = new[]
                                       {
                                           DataByteTypes.GatewayOutputCpu, DataByteTypes.GatewayOutput1,
                                           DataByteTypes.GatewayOutput2
                                       };
            for (int i = 0; i < myGateways.Count; i++)
            {
                // The type pair given here is only the starting assignment; it moves between
                // records when a gateway's HardwareModuleId changes.
                myGateways[i] = new GatewayData
                                {
                                    InputType = inputDataBytesTypes[i],
                                    OutputType = outputDataBytesTypes[i]
                                };
                for (int j = 0; j < MaxNumberOfGatewayBytes; j++)
                {
                    // Gateway bytes use their position j as Index, so a byte's Index matches its
                    // place in GatewayInputBytes/GatewayOutputBytes.
                    myGateways[i].GatewayInputBytes[j] = new ReservedDataByte(inputDataBytesTypes[i], j);
                    myGateways[i].GatewayOutputBytes[j] = new ReservedDataByte(outputDataBytesTypes[i], j);
                }
            }

            // Handlers for items added to and removed from the station's gateways and modules;
            // they keep gateway records and module factories in step with the configuration.
            station.Gateways.OnUpdateCollection(RegisterGateway, DeRegisterGateway);
            station.Modules.OnUpdateCollection(HardwareModuleAdded, HardwareModuleRemove);
        }

        public IList<ReservedDataByte> GetGatewayInputBytesFor(IConfigurationItemGateway gateway)
        {
            // First throws InvalidOperationException when no record holds this gateway. A null
            // argument matches the first record that has no gateway assigned.
            return myGateways.First(data => data.Gateway == gateway).GatewayInputBytes;
        }

        public IList<ReservedDataByte> GetGatewayOutputBytesFor(IConfigurationItemGateway gateway)
        {
            return myGateways.First(data => data.Gateway == gateway).GatewayOutputBytes;
        }

        /// <summary>
        /// Builds a flat layout: module input bytes from position 0, CPU extra inputs at 1 and 2,
        /// and module outputs from position 3. A gap of 4 or 8 empty slots sits before the
        /// remaining inputs. Example with 36 or fewer entries: size 32 and offset 7, so inputs go
        /// to 0 and 8..19 and outputs to 3 and 20..31, with 4..7 null. With more than 36 entries:
        /// size 36 and offset 11, so inputs go to 0 and 12..23 and outputs to 3 and 24..35, with
        /// 4..11 null.
        /// </summary>
        public IList<ReservedDataByte> GetHardwareModuleBytes(int numberOfDataEntries)
        {
            // numberOfDataEntries only selects between the two layouts; it does not change which
            // bytes are placed.
            bool needFreeByte = numberOfDataEntries > 36;
            int totalNumberOfBytes = numberOfDataEntries > 36 ? 36 : 32;
            int numberOfExtraBytes = needFreeByte ? 8 : 4;
            ReservedDataByte[] reservedBytes = new ReservedDataByte[totalNumberOfBytes];

            // Flattens every slot of every module id. Gateway bytes live in myGateways and are not
            // included.
            List<ReservedDataByte> allReservedBytes =
                myReservedBytes.Values.SelectMany<Dictionary<DataByteTypes, ReservedDataByte>, ReservedDataByte>(
                    dict => dict.Values).ToList();
            List<ReservedDataByte> inputBytes =
                allReservedBytes.Where(reservedByte => reservedByte.DataByteType == DataByteTypes.ModuleInput).ToList();

            for (int i = 0; i < inputBytes.Count; i++)
            {
                int localOffset = 3 + numberOfExtraBytes;
                // The first input goes to 0; later ones skip positions 1..3 and the empty gap, so
                // input i lands at localOffset + i.
                int localIndex = i == 0 ? 0 : localOffset + i;

                reservedBytes[localIndex] = inputBytes[i];
            }
            // Input 2 and Input 3 Bytes are only valid for CPU
            reservedBytes[1] =
                allReservedBytes.FirstOrDefault(reservedByte => reservedByte.DataByteType == DataByteTypes.ModuleInput2);
            reservedBytes[2] =
                allReservedBytes.FirstOrDefault(reservedByte => reservedByte.DataByteType == DataByteTypes.ModuleInput3);

            List<ReservedDataByte> outputBytes =
                allReservedBytes.Where(reservedByte => reservedByte.DataByteType == DataByteTypes.ModuleOutput).ToList();

            for (int i = 0; i < outputBytes.Count; i++)
            {
                int localOffset = 15 + numberOfExtraBytes;
                // The first output goes to 3; later ones follow the input block, at localOffset +
                // i.
                int locatIndex = i == 0 ? 3 : localOffset + i;

                reservedBytes[locatIndex] = outputBytes[i];
            }

            return reservedBytes;
        }

        /// <summary>
        /// For gateway types, resolves the byte in the gateway record that owns the requested type.
        /// If the requesting module is itself that gateway, it is redirected to the other numbered
        /// gateway. Example: the gateway at id 13 holds GatewayInput1, so asking for GatewayInput1
        /// with own id 13 returns GatewayInput2's byte at the same index. For module types, index
        /// is the module id and type picks the slot.
        /// </summary>
        public ReservedDataByte GetReservedByte(int ownHardwareModuleId, DataByteTypes type, int index)
        {
            ReservedDataByte dataByte;

            if (IsGatewayType(type))
            {
                if (HardwareViewModel.IsCpuModuleId(ownHardwareModuleId))
                {
                    // A CPU module may not reference the CPU gateway's own bytes; this is rejected
                    // before any redirection.
                    if (type == DataByteTypes.GatewayInputCpu || type == DataByteTypes.GatewayOutputCpu)
                    {
                        throw new MeldaRoException(
                            "A Byte from a CPU Gateway could not be referenced by another Byte from the CPU Gateway");
                    }
                }

                // Null when the requesting module is not a registered gateway, in which case no
                // redirection happens.
                GatewayData ownGatewayData =
                    myGateways.FirstOrDefault(
                        gatewayData =>
                        gatewayData.Gateway != null && gatewayData.Gateway.HardwareModuleId == ownHardwareModuleId);
                if (IsGatewayInputType(type))
                {
                    if (ownGatewayData != null && ownGatewayData.InputType == type)
                    {
                        // Any matching type other than GatewayInput1, including GatewayInputCpu,
                        // is redirected to GatewayInput1.
                        type = type == DataByteTypes.GatewayInput1
                                   ? DataByteTypes.GatewayInput2
                                   : DataByteTypes.GatewayInput1;
                    }
                    // Single relies on each input type being held by exactly one record, which the
                    // type swap in GatewayOnPropertyChanged preserves.
                    dataByte = myGateways.Single(gatewayData => gatewayData.InputType == type).GatewayInputBytes[index];
                }
                else
                {
                    if (ownGatewayData != null && ownGatewayData.OutputType == type)
                    {
                        type = type == DataByteTypes.GatewayOutput1
                                   ? DataByteTypes.GatewayOutput2
                                   : DataByteTypes.GatewayOutput1;
                    }
                    dataByte = myGateways.Single(gatewayData => gatewayData.OutputType == type).GatewayOutputBytes[index];
                }
            }
            else
            {
                // Throws KeyNotFoundException for an id outside 0..12 or for a type that id lacks,
                // such as ModuleInput2 on a non-CPU id.
                dataByte = myReservedBytes[index][type];
            }

            return dataByte;
        }

        public List<ReservedDataByte> GetReservedBytes(DataByteTypes type)
        {
            return GetReservedBytes(new[] { type });
        }

        public List<ReservedDataByte> GetReservedBytes(IList<DataByteTypes> types)
        {
            // Searches only module slots, so gateway types return an empty list. Order follows
            // dictionary enumeration.
            return
                myReservedBytes.SelectMany(reservedByte => reservedByte.Value, (reservedByte, b) => new {reservedByte, b}).Where
                    (a => types.Contains(a.b.Key)).Select(a => a.b.Value).ToList();
        }

        private static bool IsGatewayInputType(DataByteTypes type)
        {
            return type == DataByteTypes.GatewayInput1 || type == DataByteTypes.GatewayInput2 ||
                   type == DataByteTypes.GatewayInputCpu;
        }

        private static bool IsGatewayOutputType(DataByteTypes type)
        {
            return type == DataByteTypes.GatewayOutput1 || type == DataByteTypes.GatewayOutput2 ||
                   type == DataByteTypes.GatewayOutputCpu;
        }

        private static bool IsGatewayType(DataByteTypes type)
        {
            return IsGatewayInputType(type) || IsGatewayOutputType(type);
        }

        /// <summary>
        /// Frees the record so RegisterGateway can assign another gateway to it. The synchronizers
        /// exist whenever Gateway is set, because RegisterGateway creates them when it assigns the
        /// gateway.
        /// </summary>
        private void DeRegisterGateway(IConfigurationItemGateway gateway)
        {
            GatewayData item = myGateways.SingleOrDefault(data => data.Gateway == gateway);
            if (item != null)
            {
                item.InputSynchronizer.DeInit();
                item.OutputSynchronizer.DeInit();
                item.InputSynchronizer.Stop();
                item.OutputSynchronizer.Stop();

                item.Gateway = null;
            }
        }

        /// <summary>
        /// On renumbering, the gateway keeps its record, and with it its byte instances and
        /// synchronizers, but exchanges type pairs with the record that currently holds the target
        /// types. Example: a gateway whose record has Input1/Output1 moves to id 14, while another
        /// record has Input2/Output2. Afterwards its record carries Input2/Output2 and the other
        /// carries Input1/Output1. Every byte's DataByteType changes, which renames the linked
        /// blocks.
        /// </summary>
        private void GatewayOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "HardwareModuleId")
            {
                var gateway = (IConfigurationItemGateway)sender;

                // Set the gateways data bytes types to the new one.
                DataByteTypes inputType = GetGatewayInputType(gateway.HardwareModuleId);
                DataByteTypes outputType = GetGatewayOutputType(gateway.HardwareModuleId);
                // Both lookups use Single, so the gateway must be registered and the target pair
                // must exist on exactly one record.
                GatewayData oldGatewayData = myGateways.Single(data => data.Gateway == gateway);
                GatewayData newGatewayData = myGateways.Single(data => data.InputType == inputType &&
                                                                       data.OutputType == outputType);
                // Only do something when the data bytes have changed.
                if (oldGatewayData != newGatewayData)
                {
                    // The other record must take the old type before oldGatewayData.InputType is
                    // overwritten, or the old value would be lost and two records would share a
                    // type.
                    newGatewayData.InputType = oldGatewayData.InputType;
                    foreach (ReservedDataByte dataByte in newGatewayData.GatewayInputBytes)
                    {
                        dataByte.DataByteType = oldGatewayData.InputType;
                    }

                    oldGatewayData.InputType = inputType;
                    foreach (ReservedDataByte dataByte in oldGatewayData.GatewayInputBytes)
                    {
                        dataByte.DataByteType = inputType;
                    }

                    newGatewayData.OutputType = oldGatewayData.OutputType;
                    foreach (ReservedDataByte dataByte in newGatewayData.GatewayOutputBytes)
                    {
                        dataByte.DataByteType = oldGatewayData.OutputType;
                    }

                    oldGatewayData.OutputType = outputType;
                    foreach (ReservedDataByte dataByte in oldGatewayData.GatewayOutputBytes)
                    {
                        dataByte.DataByteType = outputType;
                    }
                }
            }
        }

        /// <summary>
        /// Only ids 0, 13 and 14 host gateways; any other id throws, both at registration and on
        /// renumbering.
        /// </summary>
        private DataByteTypes GetGatewayInputType(int hardwareModuleId)
        {
            switch (hardwareModuleId)
            {
                case 0:
                    return DataByteTypes.GatewayInputCpu;
                case 13:
                    return DataByteTypes.GatewayInput1;
                case 14:
                    return DataByteTypes.GatewayInput2;
                default:
                    throw new MeldaRoException(String.Format("Module Id {0} is not recognized as Gateway",
                                                               hardwareModuleId));
            }
        }

        private DataByteTypes GetGatewayOutputType(int hardwareModuleId)
        {
            switch (hardwareModuleId)
            {
                case 0:
                    return DataByteTypes.GatewayOutputCpu;
                case 13:
                    return DataByteTypes.GatewayOutput1;
                case 14:
                    return DataByteTypes.GatewayOutput2;
                default:
                    throw new MeldaRoException(String.Format("Module Id {0} is not recognized as Gateway",
                                                               hardwareModuleId));
            }
        }

        private void HardwareModuleAdded(IConfigurationItemHardware module)
        {
            // Subscribing here lets a later id change on this module refresh the factories.
            module.PropertyChanged += HardwareModuleIdOnPropertyChanged;

            // Rebuilds factories for all module ids, not only the added one, so an id freed or
            // taken by this module is updated too.
            UpdateHardwareModules();
        }

        private void HardwareModuleIdOnPropertyChanged(object sender,
                                                       System.ComponentModel.PropertyChangedEventArgs
                                                           propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "HardwareModuleId")
            {
                UpdateHardwareModules();
            }
        }

        private void HardwareModuleRemove(IConfigurationItemHardware module)
        {
            // Unsubscribes before the rescan so the removed module no longer triggers updates.
            module.PropertyChanged -= HardwareModuleIdOnPropertyChanged;

            UpdateHardwareModules();
        }

        private void RegisterGateway(IConfigurationItemGateway gateway)
        {
            // Registration claims the record whose type pair matches the gateway's id; a gateway
            // already on that record is deregistered first.
            gateway.PropertyChanged += GatewayOnPropertyChanged;

            // Init Gateway Entry to represent the current state of the gateway. 
            DataByteTypes inputType = GetGatewayInputType(gateway.HardwareModuleId);
            DataByteTypes outputType = GetGatewayOutputType(gateway.HardwareModuleId);

            GatewayData gatewayData = myGateways.Single(data => data.InputType == inputType &&
                                                                data.OutputType == outputType);
            if (gatewayData.Gateway != null)
            {
                DeRegisterGateway(gatewayData.Gateway);
            }
            gatewayData.Gateway = gateway;

            // Each used custom byte becomes the factory of the slot at its TotalIndex, and
            // removing it clears that slot. The casts require Inputs/Outputs to be
            // GatewayDataBlocksViewModel and the items to be GatewayDataByte.
            gatewayData.InputSynchronizer =
                ((GatewayDataBlocksViewModel)gateway.Inputs).UsedCustomDataBytes.OnUpdateCollection(
                    dataByte => gatewayData.GatewayInputBytes[((GatewayDataByte)dataByte).TotalIndex].Factory = (IGatewayDataByteFactory)dataByte,
                    dataByte => gatewayData.GatewayInputBytes[((GatewayDataByte)dataByte).TotalIndex].Factory = null);

            gatewayData.OutputSynchronizer =
                ((GatewayDataBlocksViewModel)gateway.Outputs).UsedCustomDataBytes.OnUpdateCollection(
                    dataByte => gatewayData.GatewayOutputBytes[((GatewayDataByte)dataByte).TotalIndex].Factory = (IGatewayDataByteFactory)dataByte,
                    dataByte => gatewayData.GatewayOutputBytes[((GatewayDataByte)dataByte).TotalIndex].Factory = null);
            // Init is called only after both synchronizers are assigned to the record, so
            // DeRegisterGateway can reach them.
            gatewayData.InputSynchronizer.Init();
            gatewayData.OutputSynchronizer.Init();
        }

        /// <summary>
        /// Rescans the current project's station instead of the station passed to the constructor.
        /// For each id 0..12 it takes the first module with I/O that has that id.
        /// </summary>
        private void UpdateHardwareModules()
        {
            for (int id = 0; id < 13; id++)
            {
                IHardwareModuleWithIos module =
                    Project.CurrentProject.CurrentStation.Modules.OfType<IHardwareModuleWithIos>().
                        FirstOrDefault(item => item.HardwareModuleId == id);
                if (module != null)
                {
                    myReservedBytes[id][DataByteTypes.ModuleInput].Factory =
                        module.GatewayDataBytesInput.FirstOrDefault();
                    myReservedBytes[id][DataByteTypes.ModuleOutput].Factory =
                        module.GatewayDataBytesOutput.FirstOrDefault();

                    // For CPU ids the module must expose at least three input entries, since
                    // indexes 1 and 2 are read directly.
                    if (HardwareViewModel.IsCpuModuleId(id))
                    {
                        myReservedBytes[id][DataByteTypes.ModuleInput2].Factory = module.GatewayDataBytesInput[1];
                        myReservedBytes[id][DataByteTypes.ModuleInput3].Factory = module.GatewayDataBytesInput[2];
                    }
                }
                else
                {
                    // Without a module, only the input and output factories are cleared;
                    // ModuleInput2/3 keep whatever was set before.
                    myReservedBytes[id][DataByteTypes.ModuleInput].Factory = null;
                    myReservedBytes[id][DataByteTypes.ModuleOutput].Factory = null;
                }
            }
        }

        /// <summary>
        /// Mutable record for one gateway slot: its byte arrays are fixed, while the type pair, the
        /// assigned gateway and its synchronizers change over time.
        /// </summary>
        private class GatewayData
        {
            public readonly IList<ReservedDataByte> GatewayInputBytes = new ReservedDataByte[MaxNumberOfGatewayBytes];
            public readonly IList<ReservedDataByte> GatewayOutputBytes = new ReservedDataByte[MaxNumberOfGatewayBytes];

            public IConfigurationItemGateway Gateway;
            public CollectionChangedExtensionMethods.CollectionSynchronizer<IGatewayDataByte> InputSynchronizer;
            public DataByteTypes InputType;
            public CollectionChangedExtensionMethods.CollectionSynchronizer<IGatewayDataByte> OutputSynchronizer;
            public DataByteTypes OutputType;
        }

        /// <summary>
        /// Shared anchor for a byte position. Each block registers its own IGatewayDataByte through
        /// AddDataByte, and changes to type or factory are pushed to every registered byte.
        /// </summary>
        public sealed class ReservedDataByte
        {
            // Every Block refers to it's own data byte instance but to the same instance of a reserved data byte.
            private readonly HashSet<IGatewayDataByte> myDataByte = new HashSet<IGatewayDataByte>();
            private DataByteTypes myDataByteType;
            private IGatewayDataByteFactory myFactory;

            public ReservedDataByte(DataByteTypes type, int index)
            {
                DataByteType = type;
                Index = index;
            }

            public DataByteTypes DataByteType
            {
                get { return myDataByteType; }
                set
                {
                    // Skipping an unchanged type avoids renaming every registered byte.
                    if (myDataByteType == value)
                        return;

                    myDataByteType = value;

                    // Update the name of all data bytes which refer to this reserved instance.
                    foreach (IGatewayDataByte dataByte in myDataByte)
                    {
                        dataByte.UpdateName();
                    }
                }
            }

            public IGatewayDataByteFactory Factory
            {
                get { return myFactory; }
                set
                {
                    // No equality check, so setting the same factory still pushes it to every
                    // registered byte and sets its ReservedFactory back-reference to this slot.
                    myFactory = value;
                    if (myFactory != null)
                    {
                        myFactory.ReservedFactory = this;
                    }
                    // Update the data bytes which refer to this reserved instance.
                    foreach (IGatewayDataByte dataByte in myDataByte)
                    {
                        dataByte.Factory = myFactory;
                    }
                }
            }

            public int Index { get; private set; }

            public bool IsInput
            {
                // Depends on the DataByteTypes declaration order: every value below ModuleOutput
                // counts as input, so reordering the enum changes this result.
                get { return DataByteType < DataByteTypes.ModuleOutput; }
            }

            public string Name
            {
                get
                {
                    switch (DataByteType)
                    {
                        case DataByteTypes.GatewayInputCpu:
                        case DataByteTypes.GatewayOutputCpu:
                            return string.Format("{0} CPU", Resource.ConfigurationGateway);
                        case DataByteTypes.GatewayInput1:
                        case DataByteTypes.GatewayOutput1:
                            return string.Format("{0} 1", Resource.ConfigurationGateway);
                        case DataByteTypes.GatewayInput2:
                        case DataByteTypes.GatewayOutput2:
                            return string.Format("{0} 2", Resource.ConfigurationGateway);
                        case DataByteTypes.ModuleStatus:
                            return Resource.ConfigurationModuleStatus;
                        default:
                            // Module input and output slots are named by Index, which for them is
                            // the module id.
                            return string.Format(Resource.ConfigurationGatewayDefaultDataEntryName, Index);
                    }
                }
            }

            public void AddDataByte(IGatewayDataByte dataByte)
            {
                // The HashSet ignores a repeat add, but the byte still receives the current
                // factory, so a late-joining block matches the slot immediately.
                myDataByte.Add(dataByte);
                dataByte.Factory = myFactory;
            }

            public void RemoveDataByte(IGatewayDataByte dataByte)
            {
                myDataByte.Remove(dataByte);
                // The factory is cleared even if the byte was never registered here.
                dataByte.Factory = null;
            }
        }
    }
}
