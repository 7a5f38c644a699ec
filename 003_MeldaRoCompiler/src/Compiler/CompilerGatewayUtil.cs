/*
 * Packs a gateway's data bytes into a dense list of used bytes and derives the update interval
 * written to each data byte. Each packed entry keeps both its unpacked and packed position. Each
 * data byte is told its IO type and packed index, so the routing tables built later can translate
 * between the two positions.
 */
using System;
using System.Collections.Generic;
using NLog;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Target.Hardware;

namespace MeldaRo.Compiler
{
  /// <summary>
  /// The gateway util is some static helper class for the gateway manager.
  /// </summary>
  internal static class CompilerGatewayUtil
  {
    #region Fields

    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    #endregion Fields

    #region Methods

    /// <summary>
    /// Gateway needs 10-Byte packets.
    /// 
    /// @see elravelPro2 GatewayPackedHelper
    /// </summary>
    /// <param name="byteCount">
    ///  The byte count.
    /// </param>
    /// <returns>
    /// The Gateway needs 10-Byte packets.
    /// </returns>
    internal static double GetNumberOf10ByteBlocks(int byteCount)
    {
      // Rounds up: 0 bytes give 0 blocks, 10 give 1 and 11 give 2.
      return Math.Ceiling(byteCount / 10.0);
    }

    internal static void PackGatewayDataset(IList<PackedGatewayDataByte>packedDataBytes, IGatewayDataBlocks gatewayDataBlocks, IoTypes ioType, int updateCycle, bool isDynamicUpdateInterval, string logProlog)
    {
      packedDataBytes.Clear();
      ushort indexUnpacked = 0;

      IList<IGatewayDataByte> dataBytes = gatewayDataBlocks.DataBytes;

      foreach (IGatewayDataByte dataByte in dataBytes)
      {
        if (PackedGatewayDataByte.IsUsedDataByte(dataByte))
        {
          // The packed index is the count of used bytes before this one; used bytes at positions
          // 0, 3 and 7 get packed indexes 0, 1 and 2.
          var indexPacked = (ushort)packedDataBytes.Count;
          packedDataBytes.Add(
            new PackedGatewayDataByte
            {
              DataByte = dataByte,
              IoType = ioType,
              IndexUnpacked = indexUnpacked,
              IndexPacked = indexPacked
            });

          dataByte.UpdateIoData(ioType, indexPacked);
        }
        else
        {
          // Unused bytes are marked Invalid with index 0, but they still advance the unpacked
          // position below.
          dataByte.UpdateIoData(IoTypes.Invalid, 0);
        }

        indexUnpacked++;
      }

      // For example, 15 packed bytes with an 8 ms cycle give 2 blocks and 16 ms, while a
      // non-dynamic call uses the cycle as it is.
      int updateIntervalInMilliseconds = isDynamicUpdateInterval
        ? (int) GetNumberOf10ByteBlocks(packedDataBytes.Count)*updateCycle
        : updateCycle;

      // Every data byte, used or not, gets the same interval.
      foreach (IGatewayDataByte dataByte in dataBytes)
      {
        dataByte.UpdateInterval = updateIntervalInMilliseconds;
      }

      Logger.Info("{0}, packed {1} bytes, update-interval = {2} milliseconds.", logProlog,  packedDataBytes.Count, updateIntervalInMilliseconds);
    }

    #endregion Methods
  }
}
