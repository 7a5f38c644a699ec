/*
 * Configures the ProfinetIo gateway. It uses 10 input bytes per block with no limit, and 12 output
 * bytes per block with the final argument set to 50. It also creates a SettingsProfinet view over
 * TargetConfig and reports itself as a CPU gateway.
 */
namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
  using System.Collections.Generic;

  using Global.Contracts;

  using Gui.Interfaces;
  using Resources;
  using Target;
  using Target.Gateway;
  using Target.Sdo;

  using Tools.Safe.Serialization;

  [ConfigurationTag("GatewayProfinetIO")]
  public sealed class GatewayProfinetViewModel : GatewayViewModel<GatewayProfiNetConfig>
  {
    #region Constructors and Destructors

    public GatewayProfinetViewModel() : 
        base( ModuleTypes.GatewayProfinetIo, ModuleTypeCode.ModuleGroups.ProfinetIo, 1)
    {
      TreeIcon = "HardwareModbusIP";
      ElementType = "GatewayProfinetIO";
      HelpResourceName = "GatewayProfinet";

      // Unlike the EtherCat naming, these callbacks use only the byte index. Byte numbers
      // therefore restart in each block: block 1, byte 3 and block 2, byte 3 are both named 3.
      InputDataBlocks.Init(5,
                           10,
                           Resource.ConfigurationInputDataBlock,
                           (block, index) => string.Format(Resource.ConfigurationProfinetOutputDataByteNaming, index),
                           int.MaxValue);

      OutputDataBlocks.Init(5,
                            12,
                            Resource.ConfigurationOutputDataBlock,
                            (block, index) => string.Format(Resource.ConfigurationProfinetInputDataByteNaming, index),
                            50);

      Settings = new HardwareConfiguration.Gateways.Settings.SettingsProfinet(TargetConfig);
      GatewayViews.Add(Settings);
    }

    #endregion

    #region Methods

    protected override List<string> GetMeldaRoTypeCodes()
    {
      // Two type codes are returned, so either one matches this view model.
      return new List<string> {"SP-EN-PN", "FX0-GPNT00000"};
    }

    protected override bool IsCpuGateway => true;

    #endregion
  }
}
