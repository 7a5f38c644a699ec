/*
 * Base view model for a gateway's data area, arranged as data blocks that contain data bytes,
 * which in turn contain data bits. A derived class calls Init to create the blocks; each block
 * creates its bytes and gives each one a block index, a local index and a running global index.
 * The view model subscribes to each byte's PropertyChanged and keeps UsedDataBytes and
 * UsedCustomDataBytes in step with the bytes' IsUsed flag. UsedDataBytes is mirrored into Children
 * and filtered by the logic filter. GUI configuration is saved through the nested blocks and
 * restored onto the bytes by their position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe.Serialization;
using MeldaRo.ObjectRepository;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways
{
    /// <summary>
    /// Base class for Gateway data bytes
    /// </summary>
    public abstract class GatewayDataBlocksViewModel : ConfigurationItemBase, IGatewayView
    {
        /// <summary>
        /// DataBlocks starts out empty; it is only filled when a derived class calls Init.
        /// </summary>
        protected GatewayDataBlocksViewModel(IConfigurationItemGateway gateway)
        {
            ElementType = "GatewayDataBlocks";

            Gateway = gateway;

            UsedDataBytes = new ObservableCollectionEx<IGatewayDataByte>();
            UsedCustomDataBytes = new ObservableCollectionEx<IGatewayDataByte>();

            // Changes to UsedDataBytes are mirrored into Children, so only used bytes show as
            // children. The visibility visitor applies the logic filter to the same collection.
            UsedDataBytes.SynchronizeCollectionTo(Children);
            new IsVisibleVisitor(Locator.GetService<FilterLocator>().LogicFilter).AddCollection(UsedDataBytes);

            DataBlocks = new List<DataBlock>();
        }

        /// <summary>
        /// Creates all DataBlocks, includes creation of all sub data bytes and data bits
        /// </summary>
        /// <param name="numberOfDataBlocks">Numer of Total Data Blocks</param>
        /// <param name="numberOfDataEntriesPerBlock">Number of DataBytes per Block</param>
        /// <param name="dataBlockNaming">Format string for the Names of the Blocks. For example: "Block {0}"</param>
        /// <param name="totalNumberOfDataEntries">Total Number of DataBytes on the GateWay (needed for some GateWays. e.g. EtherNetIP)</param>
        protected void Init(int numberOfDataBlocks, int numberOfDataEntriesPerBlock, string dataBlockNaming, bool isInput, int totalNumberOfDataEntries, Func<int, int, string> dataByteNaming)
        {
            // The default naming ignores the block index and uses the byte's local index as an
            // invariant-culture string.
            if (dataByteNaming == null)
            {
                dataByteNaming = (blockId, byteId) => byteId.ToString(CultureInfo.InvariantCulture);
            }

            for (int i = 0; i < numberOfDataBlocks; i++)
            {
                // The last block is shortened to whatever entries remain. For example, with total
                // 10, 4 per block and 3 blocks, the ranges are 4, 4 and 2. A block beyond the
                // total gets a zero or negative range, so it ends up with no bytes.
                int range = Math.Min(totalNumberOfDataEntries - i * numberOfDataEntriesPerBlock, numberOfDataEntriesPerBlock);

                // Block names are one-based: with "Block {0}", the first block is "Block 1".
                DataBlock dataBlockItem = new DataBlock(this, i, range, numberOfDataEntriesPerBlock, dataByteNaming, isInput)
                {
                    DisplayName = string.Format(dataBlockNaming, i + 1)
                };

                foreach (var databyte in dataBlockItem.DataBytes)
                {
                    // Only bytes created here are subscribed, so the used-byte collections only
                    // track bytes that were created through Init.
                    databyte.PropertyChanged += DatabyteOnPropertyChanged;
                }

                DataBlocks.Add(dataBlockItem);
            }
        }

        private void DatabyteOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Other property changes are ignored. Only IsUsed changes move a byte in or out of the
            // used collections.
            if (args.PropertyName == "IsUsed")
            {
                var databyte = (GatewayDataByte)sender;

                if (databyte.IsUsed)
                {
                    // The Contains checks keep a byte from being listed twice when IsUsed is
                    // reported as true more than once.
                    if (!UsedDataBytes.Contains(databyte))
                    {
                        UsedDataBytes.Add(databyte);
                    }

                    if (databyte.IsCustom)
                    {
                        if (!UsedCustomDataBytes.Contains(databyte))
                        {
                            UsedCustomDataBytes.Add(databyte);
                        }
                    }
                }
                else
                {
                    // An unused byte is removed from both collections; removing a byte that is not
                    // in a collection has no effect.
                    UsedDataBytes.Remove(databyte);
                    UsedCustomDataBytes.Remove(databyte);
                }
            }
        }

        #region props

        /// <summary>
        /// All available Data Bits
        /// </summary>
        public IEnumerable<IGatewayDataBit> DataBits
        {
            get
            {
                // The query is lazy, so it reflects the blocks at the time it is enumerated.
                return DataBlocks.SelectMany(dataBlock => dataBlock.DataBytes).SelectMany(dataByte => dataByte.DataBits);
            }
        }

        /// <summary>
        /// Restore the GuiInfo of a IConfiguration item
        /// </summary>
        public override XElement GuiConfiguration
        {
            //restore the gatewayDatabyte GuiInfos
            get
            {
                // Each block's element already holds its bytes' GUI configuration, so the saved
                // tree nests blocks, then bytes.
                XElement xe = base.GuiConfiguration;
                foreach (DataBlock block in DataBlocks)
                {
                    xe.Add(block.GuiConfiguration);
                }
                return xe;
            }
            set
            {
                base.GuiConfiguration = value;

                //match all the gatewayDatabyte elements
                List<XElement> guis = value.Descendants("GatewayDataByte").ToList();
                // Elements are matched to bytes by position, in the same block-then-byte order
                // used when saving. If there are fewer "GatewayDataByte" elements than bytes,
                // indexing guis throws.
                int i = 0;

                foreach (DataBlock block in DataBlocks)
                {
                    foreach (GatewayDataByte db in block.DataBytes)
                    {
                        db.GuiConfiguration = guis[i];
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Enables/Disables treeview
        /// </summary>
        public virtual bool IsTreeEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// All available Custom Data Bytes
        /// </summary>
        public ICollectionChanged<IGatewayDataByte> UsedCustomDataBytes { get; private set; }

        /// <summary>
        /// All available Data Bytes
        /// </summary>
        public ICollectionChanged<IGatewayDataByte> UsedDataBytes { get; private set; }

        /// <summary>
        /// All Data Bytes
        /// </summary>
        public IList<IGatewayDataByte> DataBytes { get { return DataBlocks.SelectMany(dataBlock => dataBlock.DataBytes).Cast<IGatewayDataByte>().ToList(); } }

        /// <summary>
        /// All available Data Blocks
        /// </summary>
        public IList<DataBlock> DataBlocks { get; private set; }

        /// <summary>
        /// Called when GatewayView reset to default or new item
        /// </summary>
        public virtual void SetToDefault()
        {
            // Resetting calls Remove on every byte in every block, used or not.
            foreach (DataBlock block in DataBlocks)
            {
                foreach (GatewayDataByte dataByte in block.DataBytes)
                {
                    dataByte.Remove();
                }
            }
        }

        /// <summary>
        /// Set once in the constructor. BusName on each block uses it to look up the bus name.
        /// </summary>
        internal IConfigurationItemGateway Gateway { get; private set; }

        #endregion

        [ConfigurationTag("GatewayDataBlock")]
        public sealed class DataBlock : ConfigurationItemBase
        {
            public DataBlock(GatewayDataBlocksViewModel dataBlocks, int index, int numberOfDataEntries, int numberOfDataEntriesPerBlock, Func<int, int, string> dataByteNaming, bool isInput)
            {
                ElementType = "GatewayDataBlock";
                DataBlocksViewModel = dataBlocks;
                DataBytes = new ObservableCollectionEx<GatewayDataByte>();

                for (int i = 0; i < numberOfDataEntries; i++)
                {
                    // The global index is block index × entries per block + local index, for
                    // example 2 × 4 + 1 = 9. Because a shortened last block uses the full
                    // per-block size, numbering stays consistent.
                    DataBytes.Add(new GatewayDataByte(this, index, i, (index * numberOfDataEntriesPerBlock) + i, dataByteNaming, isInput));
                }
            }

            public ObservableCollectionEx<GatewayDataByte> DataBytes { get; private set; }

            public string DisplayName { get; set; }

            /// <summary>
            /// Restore the GuiInfo of a configurationitem
            /// </summary>
            public override XElement GuiConfiguration
            {
                //backup the gatewayDatabyte GuiInfos
                get
                {
                    XElement xe = base.GuiConfiguration;
                    foreach (GatewayDataByte byteValue in DataBytes)
                    {
                        xe.Add(byteValue.GuiConfiguration);
                    }
                    return xe;
                }

                set
                {
                    // Only the block's own information is restored here; the parent view model
                    // assigns the byte configurations.
                    base.GuiConfiguration = value;
                }
            }

            internal GatewayDataBlocksViewModel DataBlocksViewModel { get; private set; }

            public string BusName
            {
                get
                {
                    // The bus name comes from the Settings mapping, looked up by the element name
                    // of the gateway's GUI configuration.
                    return Settings.GatewayBusNameMapping.GetBusName(((IConfigurationItem)DataBlocksViewModel.Gateway).GuiConfiguration.Name.ToString());
                }
            }
        }
    }
}
