using System;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.Tools.Safe.Serialization;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways
{
    /// <summary>
    ///   represents the input DataBlock in a gateway configuration, stores each additional input gateway has
    /// </summary>
    [UserControlView("MeldaRo.Gui.GatewayViews.GatewayInputView, Gui")]
    [ConfigurationTag("GatewayInputDataBlocks")]
    public sealed class GatewayInputDataBlocksViewModel : GatewayDataBlocksViewModel, IGatewayDataBlocks
    {
        /// <summary>
        ///   creates an instance of a InputDataBlocks, must only be called by a Gateway instance
        /// </summary>
        /// <param name="gateway">the gateway that has this instance</param>
        public GatewayInputDataBlocksViewModel(IConfigurationItemGateway gateway)
            : base(gateway)
        {
            TreeIcon = "BlackArrowUp";

            gateway.AddPropertyChangedHandler("Name",
                () => TagName = string.Format("{0} → {1}", ((ITreeViewItem) gateway).Name, Resource.ConfigurationProductName));
        }

        /// <summary>
        ///   imports this input gateway from a given Xml File
        /// </summary>
        /// <param name="document">the Xml Document that nhas to be imported</param>
        public void Import(XDocument document)
        {
            var importer = new GatewayMapping();
            importer.CreateInputMapping(Gateway, document);
        }

        /// <summary>
        ///   Initializes this Input DataBlock
        /// </summary>
        /// <param name="numberOfDataBlocks">the total number of datablocks</param>
        /// <param name="numberOfDataEntriesPerBlock">the total number of dataentries per datablock</param>
        /// <param name="dataBlockNaming">a function that returns the name of a datablock for a given block</param>
        /// <param name="dataByteNaming">a function that returns the name of a databyte for a given block and byte within that block</param>
        /// <param name="totalNumberOfDataEntries">the total number of data entries</param>
        public void Init(int numberOfDataBlocks, int numberOfDataEntriesPerBlock, string dataBlockNaming, Func<int, int, string> dataByteNaming = null, int totalNumberOfDataEntries = int.MaxValue)
        {
            Init(numberOfDataBlocks, numberOfDataEntriesPerBlock, dataBlockNaming, true, totalNumberOfDataEntries, dataByteNaming);
            CreateDirectInputs(this, null);
        }

        /// <summary>
        ///   sets this input gateway to default. Default names are set, the gateways are set as direct ins
        /// </summary>
        public override void SetToDefault()
        {
            using (UndoManager.Current.CreateDisposableCollection())
            {
                base.SetToDefault();
                UndoManager.Current.AddItem(new UndoItem(null, redoAction: CreateDirectInputs), true);
            }
        }

        private void CreateDirectInputs(object o, EventArgs eventArgs)
        {
            for (var i = 0; i < 4; i++) //the first gateway has four inputs.
            {
                var dataByte = DataBlocks[0].DataBytes[i];
                dataByte.TagName = string.Format("{0} {1}", Resource.ConfigurationDirectIn, dataByte.TotalIndex);
            }
        }
    }
}
