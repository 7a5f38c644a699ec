/*
 * View model for a CANopen gateway module that exposes baud rate, device address and the process
 * data mapping choice as undoable properties, and trims the XML target configuration to match the
 * chosen mapping. Each setter routes its change through AddToUndoManager, whose action writes the
 * value and calls OnPropertyAndProjectCrcChanged. The mapping choice is visible only while
 * CanMappingBeChanged holds, and a notification for it is raised whenever IsSelected changes.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.Global.Contracts;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.Tools;
using System.ComponentModel;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    [ConfigurationTag("GatewayCan"), UserControlView("MeldaRo.Gui.UserControls.Hardware.GatewayUserControl, Gui")]
    public sealed class GatewayCanOpenViewModel : GatewayViewModel<GatewayCanConfig>
    {
        #region Private Fields
        /// <summary>
        /// Not stored in TargetConfig; whenever TargetConfiguration is set, it is derived again
        /// from whether the G104 element is present.
        /// </summary>
        private GatewayMapping34.PossibleMappings myUsedMapping;
        #endregion

        #region Constructors
        public GatewayCanOpenViewModel()
            : base(ModuleTypes.GatewayCanOpen, ModuleTypeCode.ModuleGroups.CanOpen, 1)
        {
            TreeIcon = "HardwareCANopen";
            ElementType = "GatewayCanOpen";

            InputDataBlocks.Init(4, 8, "RxPDO{0}");
            OutputDataBlocks.Init(4, 8, "TxPDO{0}");

            // Goes through the property setter, so the 1..127 check and the undo manager apply to
            // this initial value too.
            DeviceAddress = 1;

            PropertyChanged += GatewayCanOpenViewModelPropertyChanged;
        }

        private void GatewayCanOpenViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // CanMappingBeChanged has no setter to raise its own notification, so it is re-raised
            // here and the UsedMapping visibility binding is evaluated again.
            if (e.PropertyName.Equals("IsSelected"))
                OnPropertyChangedNotDirty("CanMappingBeChanged");
        }

        #endregion

        #region Properties
        [DisplayCategory(DisplayCategoryAttribute.Categories.CANopen), DisplayType(DisplayTypes.Enum, 2), UsedImplicitly]
        public GatewayDeviceConfig.BaudrateTypes BaudRate
        {
            get { return TargetConfig.Data2.Baudrate; }
            set
            {
                AddToUndoManager("BaudRate", BaudRate, value, () =>
                {
                    TargetConfig.Data2.Baudrate = value;
                    OnPropertyAndProjectCrcChanged("BaudRate");
                });
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.CANopen), DisplayType(DisplayTypes.Integer, 1, 127, 1), UsedImplicitly]
        public UInt16 DeviceAddress
        {
            get
            {
                return TargetConfig.Data2.DeviceAddress;
            }
            set
            {
                // Values outside 1..127 are dropped silently, with no undo entry and no
                // notification, and the old address stays.
                if (value >= 1 && value <= 127)
                {
                    AddToUndoManager("DeviceAddress", DeviceAddress, value, () =>
                    {
                        TargetConfig.Data2.DeviceAddress = value;
                        OnPropertyAndProjectCrcChanged("DeviceAddress");
                    });
                }
            }
        }

        [DisplayType(DisplayTypes.Enum, VisibleBinding = "CanMappingBeChanged"), DisplayCategory(DisplayCategoryAttribute.Categories.CANopenExpert), UsedImplicitly]
        public GatewayMapping34.PossibleMappings UsedMapping
        {
            get { return myUsedMapping; }
            set
            {
                AddToUndoManager("UsedMapping", UsedMapping, value, () =>
                {
                    myUsedMapping = value;
                    OnPropertyAndProjectCrcChanged("UsedMapping");
                });
            }
        }

        [UsedImplicitly]
        public bool CanMappingBeChanged { get { return ToolVersionTools.IsOriginalTool() && IsStandardMappingSupported && UserConfiguration.Instance.IsCompatibilityModeEnabled;} }

        public bool IsStandardMappingSupported
        {
            // Reads the first module of the first station of the current project rather than
            // anything on this gateway.
            get { return Project.CurrentProject.Stations[0].Modules[0].Version > ModuleVersionCodeExtensions.ModuleVersion.B; }
        }
        #endregion

        #region Methods
        protected override List<string> GetMeldaRoTypeCodes()
        {
            return new List<string> { "SP-CANopen", "FX0-GCAN00000"};
        }

        protected override bool IsCpuGateway { get { return false; }}

        public override XElement TargetConfiguration
        {
            get
            {
                // With DefaultMapping and a first module newer than B, the base XML is returned
                // unchanged. With LegacyMapping, or with a first module at version B or older, the
                // G104 element is removed first.
                if (UsedMapping == GatewayMapping34.PossibleMappings.DefaultMapping && IsStandardMappingSupported)
                    return base.TargetConfiguration;
                var config = base.TargetConfiguration;
                var mapping = config.Element("G104");
                if (mapping == null)
                    return config;
                mapping.Remove();
                return config;
            }
            set
            {
                // The mapping is derived before the base setter runs: a G104 element gives
                // DefaultMapping and its absence gives LegacyMapping, and this change also goes
                // through the undo manager.
                if (value.Element("G104") != null)
                    UsedMapping = GatewayMapping34.PossibleMappings.DefaultMapping;
                else
                    UsedMapping = GatewayMapping34.PossibleMappings.LegacyMapping;

                base.TargetConfiguration = value;
            }
        }
        #endregion
    }
}
