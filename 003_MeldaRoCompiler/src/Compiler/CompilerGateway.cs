/*
 * Turns one configured gateway's output and input data bytes into packed routing lists, then
 * writes the routing tables and packet sizes back into the gateway's Data1 block.
 * BuildGatewayRouting must run first: it fills both lists through CompilerGatewayUtil and derives
 * the tables from them. BuildByteMappings then reads only the output list. The hardware module id
 * selects the IO type used while packing and decides whether the gateway counts as a gateway
 * module.
 */
using System.Collections.Generic;
using System.Linq;
using NLog;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Compiler
{
  /// <summary>
  /// A compiler gateway instance describes a gateway by a module index and packed gateway IO-data.
  /// </summary>
  internal sealed class CompilerGateway
  {
    /// <summary>
    /// Used output bytes in packed order, cleared and refilled by each BuildGatewayRouting call.
    /// </summary>
    private readonly IList<PackedGatewayDataByte> myInputRouting = new List<PackedGatewayDataByte>();

    private readonly IList<PackedGatewayDataByte> myOutputRouting = new List<PackedGatewayDataByte>();

    #region Ctor

    public CompilerGateway(IConfigurationItemGateway gateway)
    {
      Gateway = gateway;
    }

    #endregion Ctor

    #region Properties

    internal IConfigurationItemGateway Gateway { get; private set; }

    internal IList<PackedGatewayDataByte> InputRouting
    {
      get
      {
        return myInputRouting;
      }
    }

    internal bool IsGatewayModule
    {
      get
      {
        return PeerId.IsGatewayModule(Gateway.HardwareModuleId);
      }
    }

    internal IList<PackedGatewayDataByte> OutputRouting
    {
      get
      {
        return myOutputRouting;
      }
    }

    #endregion Properties

    #region Methods

    public override string ToString()
    {
      return this.Dump();
    }

    internal void BuildByteMappings(IList<ICompilerByteMapping> byteMappings)
    {
      // Only the output routing is walked, and each packed byte receives the shared list and may
      // add a mapping to it, so nothing is added unless BuildGatewayRouting filled myOutputRouting
      // beforehand.
      foreach (PackedGatewayDataByte packedDataByte in myOutputRouting)
      {
        packedDataByte.CreateByteMappingIfCopyable(byteMappings);
      }
    }

    internal void BuildGatewayRouting(int updateCycle, bool isDynamicUpdateInterval)
    {
      var logProlog = string.Format("{0}: elravelPro2 --> Network", Gateway.Name);
      CompilerGatewayUtil.PackGatewayDataset(myOutputRouting, Gateway.Outputs, GetIoType(false), updateCycle, isDynamicUpdateInterval, logProlog);
      // Packet size is counted in 10-byte blocks; for example, 13 packed output bytes give 2.
      Gateway.Data1.PacketSizeInputData = (byte) CompilerGatewayUtil.GetNumberOf10ByteBlocks(myOutputRouting.Count);

      ushort[] routingToNetwork = Gateway.Data1.MappingToNetwork;
      // Clearing first leaves 0 in every slot not written below, so 0 marks an unused entry and
      // the stored indexes are shifted by one.
      System.Array.Clear(routingToNetwork, 0, routingToNetwork.Length);
      for (int byteIndex = 0; byteIndex < myOutputRouting.Count; byteIndex++)
      {
        // Indexed by packed position, each entry holds the unpacked position plus one; used output
        // bytes at unpacked 0, 3 and 7 give entries 1, 4 and 8.
        routingToNetwork[byteIndex] = (ushort)(myOutputRouting[byteIndex].IndexUnpacked + 1);
      }

      logProlog = string.Format("{0}: Network --> elravelPro2", Gateway.Name);
      CompilerGatewayUtil.PackGatewayDataset(myInputRouting, Gateway.Inputs, GetIoType(true), updateCycle, isDynamicUpdateInterval, logProlog);
      Gateway.Data1.PacketSizeOutputData = (byte)CompilerGatewayUtil.GetNumberOf10ByteBlocks(myInputRouting.Count);

      ushort[] routingFromNetwork = Gateway.Data1.MappingFromNetwork;
      System.Array.Clear(routingFromNetwork, 0, routingFromNetwork.Length);
      for (int byteIndex = 0; byteIndex < myInputRouting.Count; byteIndex++)
      {
        // Unlike the outgoing table, this one is indexed by unpacked position and holds the packed
        // position plus one; used input bytes at unpacked 2 and 5 set entries 2 and 5 to 1 and 2.
        routingFromNetwork[myInputRouting[byteIndex].IndexUnpacked] = (ushort)(byteIndex + 1);
      }
    }

    /// <summary>
    /// Gateway 1 is checked before gateway 2 and the CPU module, and any other module id throws, so
    /// routing can only be built for these three kinds.
    /// </summary>
    private IoTypes GetIoType(bool isInput)
    {
      int moduleId = Gateway.HardwareModuleId;

      if (PeerId.IsGateway1(moduleId))
      {
        return isInput ? IoTypes.InputGateway1 : IoTypes.OutputGateway1;
      }

      if (PeerId.IsGateway2(moduleId))
      {
        return isInput ? IoTypes.InputGateway2 : IoTypes.OutputGateway2;
      }

      if (PeerId.IsCpuModule(moduleId))
      {
        return isInput ? IoTypes.InputNetNonsafe : IoTypes.OutputNetNonsafe;
      }

      throw new MeldaRoException("Module index {0} is neither a Gateway-Module nor the CPU-Module.", moduleId);
    }

    #endregion Methods
  }
}
