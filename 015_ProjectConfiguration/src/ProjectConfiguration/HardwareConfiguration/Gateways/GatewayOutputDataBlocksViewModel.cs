using System;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.Tools.Safe.Serialization;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways
{
    /// <summary>
    ///   represents the output DataBlock in a gateway configuration, stores each additional output gateway has
    /// </summary>
    [UserControlView("MeldaRo.Gui.GatewayViews.GatewayOutputView, Gui")]
    [ConfigurationTag("GatewayOutputDataBlocks")]
    public sealed class GatewayOutputDataBlocksViewModel : GatewayDataBlocksViewModel, IGatewayDataBlocks
    {
        private int myNumberOfDataBytes;

        /// <summary>
        ///   creates an instance of a OutputDataBlocks, must only be called by a Gateway instance
        /// </summary>
        /// <param name="gateway">the gateway that has this instance</param>
        public GatewayOutputDataBlocksViewModel(IConfigurationItemGateway gateway)
            : base(gateway)
        {
            TreeIcon = "BlackArrowDown";
            gateway.AddPropertyChangedHandler("Name",
                () => TagName = string.Format("{0} → {1}", Resource.ConfigurationProductName, ((ITreeViewItem) gateway).Name));
        }

        /// <summary>
        ///   Indicates whether the item is enabled for the tree
        /// </summary>
        public override bool IsTreeEnabled
        {
            get { return true; }
        }

        /// <summary>
        ///   imports this output gateway from a given Xml File
        /// </summary>
        /// <param name="document">the Xml Document that nhas to be imported</param>
        public void Import(XDocument document)
        {
            var importer = new GatewayMapping();

            var gateways = ((IHardwareModule) Gateway).Station.Gateways.Where(gateway => gateway != Gateway).ToList();
            IGateway otherGateway;
            if (gateways.Count > 1)
            {
                // check if other IO Gateway is using Direct InputModule
                otherGateway = gateways.First(gateway => ((IConfigurationItemHardware) gateway).HardwareModuleId != 0);
            }
            else
            {
                otherGateway = gateways.FirstOrDefault();
            }

            importer.CreateOutputMapping((IGateway) Gateway, document, otherGateway);
        }

        /// <summary>
        ///   Initializes this Output DataBlock
        /// </summary>
        /// <param name="numberOfDataBlocks">the total number of datablocks</param>
        /// <param name="numberOfDataEntriesPerBlock">the total number of dataentries per datablock</param>
        /// <param name="dataBlockNaming">a function that returns the name of a datablock for a given block</param>
        /// <param name="dataByteNaming">a function that returns the name of a databyte for a given block and byte within that block</param>
        /// <param name="totalNumberOfDataEntries">the total number of data entries</param>
        public void Init(int numberOfDataBlocks, int numberOfDataEntriesPerBlock, string dataBlockNaming, Func<int, int, string> dataByteNaming = null, int totalNumberOfDataEntries = int.MaxValue)
        {
            Init(numberOfDataBlocks, numberOfDataEntriesPerBlock, dataBlockNaming, false, totalNumberOfDataEntries, dataByteNaming);
            myNumberOfDataBytes = Math.Min(numberOfDataBlocks * numberOfDataEntriesPerBlock, totalNumberOfDataEntries);
            CreateDefaultOutputs(this, null);
        }

        /// <summary>
        ///   sets this output gateway to default. Default names are set, if the databytes are reserved they are linked
        /// </summary>
        public override void SetToDefault()
        {
            using (UndoManager.Current.CreateDisposableCollection())
            {
                base.SetToDefault();
                UndoManager.Current.AddItem(new UndoItem(null, redoAction: CreateDefaultOutputs), true);
            }
        }

        private void CreateDefaultOutputs(object o, EventArgs eventArgs)
        {
            var reservedBytes = ((IHardwareModule) Gateway).Station.ReservedDataBytes.GetHardwareModuleBytes(myNumberOfDataBytes);
            var i = 0;
            foreach (var item in reservedBytes.Zip(DataBlocks.SelectMany(block => block.DataBytes), (r, b) => new {Reserved = r, DataByte = b}))
            {
                if (item.Reserved == null)
                {
                    item.DataByte.TagName = string.Format("{0} {1}", Resource.ConfigurationDirectOut, i);
                    i++; //otherwise all direct outs will have the same name and may not show them correctly in the communication
                }
                else
                {
                    item.DataByte.ReservedByte = item.Reserved;
                }
            }
        }
    }
}
