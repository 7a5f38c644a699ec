/*
 * Configures the EtherCat gateway module. The constructor passes the module type, group and 1 to
 * the base class, then sets up the input and output data blocks with naming callbacks. It then
 * creates a SettingsEthercat view over TargetConfig and adds it to GatewayViews.
 * EthercatStationAlias reads and writes TargetConfig.Data2.DeviceAddress through the undo manager.
 * UpdateLedStatus copies the states of this gateway's entry in the LED monitor onto the LED
 * manager.
 */
namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
  using System.Collections.Generic;

  using Gateways.Settings;

  using Global.Contracts;

  using Gui.Interfaces;

  using Target;
  using Target.Gateway;
  using Target.Sdo;
  using Tools.Safe.Serialization;
  using Resources;

  [UserControlView("MeldaRo.Gui.UserControls.Hardware.GatewayEtherCatUserControl, Gui")]
  [ConfigurationTag("GatewayEtherCat")]
  public class GatewayEtherCatViewModel : GatewayViewModel<GatewayEtherCatConfig>
  {
    public GatewayEtherCatViewModel()
      : base(ModuleTypes.GatewayEtherCat, ModuleTypeCode.ModuleGroups.EtherCat, 1)
    {
      TreeIcon = "HardwareEtherCAT";
      ElementType = "GatewayEtherCat";

      // The naming callback numbers bytes across blocks: blockId times 10 plus byteId, where 10
      // matches the second argument. For example, block 2, byte 3 gives 23. Input blocks use the
      // ProfinetOutputDataByteNaming text.
      InputDataBlocks.Init(
                  5,
                  10,
                  Resource.ConfigurationInputDataBlock,
                  (blockId, byteId) => string.Format(Resource.ConfigurationProfinetOutputDataByteNaming,
                                                     blockId * 10 + byteId),
                            int.MaxValue);

      OutputDataBlocks.Init(
                 5,
                 10,
                 Resource.ConfigurationOutputDataBlock,
                 (blockId, byteId) => string.Format(Resource.ConfigurationProfinetInputDataByteNaming,
                                                     blockId * 10 + byteId),
                            int.MaxValue);

      // The settings view wraps the same TargetConfig that the properties write to. It is built
      // after the data blocks are set up.
      Settings = new SettingsEthercat(TargetConfig);
      GatewayViews.Add(Settings);
    }

    #region Properties

    [DisplayType(
      DisplayTypes.Number,
      1,
      0d,
      65535d,
      1d,
      "",
      "",
      true,
      false,
      "GuiTooltipEthercatNeedsA3")]
    [DisplayCategory(DisplayCategoryAttribute.Categories.Firmware, 0)]
    public ushort EthercatStationAlias
    {
      get
      {
        return TargetConfig.Data2.DeviceAddress;
      }

      set
      {
        AddToUndoManager(
          nameof(EthercatStationAlias),
          EthercatStationAlias,
          value,
          () =>
          {
            TargetConfig.Data2.DeviceAddress = value;
            // Changing the alias also raises the project CRC change, so the stored device address
            // counts toward the project CRC.
            OnPropertyAndProjectCrcChanged(nameof(EthercatStationAlias));
          });
      }
    }

    protected override bool IsCpuGateway => false;

    #endregion

    #region Methods

    public override void UpdateLedStatus(LedMonitorStation ledMonitor)
    {
      // The monitor's gateway array is indexed from module id 13. For example, id 13 reads entry 0
      // and id 14 reads entry 1.
      var gateway = ledMonitor.Gateway[HardwareModuleId - 13];
      // The status LED gets a combined green/red mode through SetMode. Each other LED gets a
      // single color state.
      LedManager.StatusLed.SetMode(gateway.StatusGreenRedState);
      LedManager.BusStatusLed.GreenState = gateway.BusStatusGreenStates;
      LedManager.ErrorLed.RedState = gateway.BusStatusRedStates;
      LedManager.LinkOutLed.GreenState = gateway.LinkOutState;
      LedManager.TxRxOutLed.GreenState = gateway.TxRxOutState;
      LedManager.LinkInLed.GreenState = gateway.PowerGreenOrLinkOutStates;
      LedManager.TxRxInLed.GreenState = gateway.PowerRedOrTxRxOutStates;
    }
    
    protected override List<string> GetMeldaRoTypeCodes()
    {
      return new List<string> {"FX0-GETC00000"};
    }

    #endregion Methods
  }
}
