/*
 * Builds plain-text diagnostic reports from the state of a compiler or a compiler gateway, and
 * short qualified names for port providers, ports and connections. Dump(Compiler) reads the
 * analysis and build data, lists the function blocks, mappings and jump labels, then the gateway
 * manager, then each ordered function block's own text. Dump(CompilerGateway) lists the output and
 * then the input routing bytes through the private byte dump, then pairs the to-network and
 * from-network routing arrays. Every method starts its own StringBuilder and only reads the
 * objects passed in; the separator line is the only shared state.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;

namespace MeldaRo.Compiler
{
  /// <summary>
  /// Compiler diagnosis.
  /// </summary>
  internal static class CompilerDiagnosticExtensions
  {
    #region Fields

    /// <summary>
    /// A banner of one hundred '=' characters placed between report sections; it is built once and
    /// reused by every dump.
    /// </summary>
    private static readonly string SeparatorLine = new string('=', 100);

    #endregion Fields

    #region Methods

    /// <summary>
    /// Dumps the specified compiler.
    /// </summary>
    /// <param name="compiler">
    /// The compiler.
    /// </param>
    /// <returns>
    /// Compiler dump overview for debugging and supporting.
    /// </returns>
    internal static string Dump(this Compiler compiler)
    {
      // Reads AnalyzeData, BuildData and their nested members without null checks, so the compiler
      // must have run both phases before this is called.
      var diag = new StringBuilder();

      diag.AppendLine(SeparatorLine);
      diag.AppendFormat("meldaRo compiler diagnosis{0}", System.Environment.NewLine);
      diag.AppendLine(SeparatorLine);
      diag.AppendLine();
      diag.AppendFormat("{0}{1}", "=== Version =======", System.Environment.NewLine);
      // Uses local wall-clock time, so the stamp records when the report was produced, not when
      // the compile ran.
      diag.AppendFormat("{0,-20}{1}{2}", "Generated:", DateTime.Now, System.Environment.NewLine);
      Assembly executingAssembly = Assembly.GetExecutingAssembly();
      diag.AppendFormat("{0,-20}{1}{2}", "Assembly:", executingAssembly.GetName(), System.Environment.NewLine);

      diag.AppendLine();
      diag.AppendFormat("{0}{1}", "=== Analysis ENV ==", System.Environment.NewLine);
      // The {0,-20} item left-aligns each label in a 20-character column so the values line up.
      diag.AppendFormat("{0,-20}{1} ms{2}", "Cycle time:", compiler.AnalyzeData.ValidationInfo.CpuCycleTime, System.Environment.NewLine);
      diag.AppendFormat("{0,-20}{1}{2}", "Check timing:", compiler.AnalyzeData.ValidationInfo.CheckTiming, System.Environment.NewLine);
      diag.AppendLine();
      diag.AppendFormat("{0}{1}", "=== Analysis ======", System.Environment.NewLine);
      // F3 keeps three decimals, e.g. 12.3456 ms elapsed is printed as "12.346 ms".
      diag.AppendFormat("{0,-20}{1:F3} ms{2}", "Time:", compiler.AnalyzeData.PerfTimer.Elapsed.TotalMilliseconds, System.Environment.NewLine);
      diag.AppendFormat("{0,-20}{1}{2}", "Cycles detected:", compiler.AnalyzeData.CycleDetected, System.Environment.NewLine);
      diag.AppendFormat("{0,-20}-- {1} -- {2}", "Result:", compiler.AnalyzeData.Result ? "OK" : "FAIL", System.Environment.NewLine);

      diag.AppendLine();
      diag.AppendFormat("{0}{1}", "=== Build ENV =====", System.Environment.NewLine);
      diag.AppendFormat("{0,-20}{1} ms{2}", "Cycle time:", compiler.BuildData.ValidationInfo.CpuCycleTime, System.Environment.NewLine);
      diag.AppendFormat("{0,-20}{1}{2}", "Check timing:", compiler.BuildData.ValidationInfo.CheckTiming, System.Environment.NewLine);
      diag.AppendLine();
      diag.AppendFormat("{0}{1}", "=== Build =========", System.Environment.NewLine);
      diag.AppendFormat("{0,-20}{1:F3} ms{2}", "Time:", compiler.BuildData.PerfTimer.Elapsed.TotalMilliseconds, System.Environment.NewLine);
      diag.AppendFormat("{0,-20}{1}{2}", "Create checksum:", compiler.BuildData.CreateCrc, System.Environment.NewLine);
      // Prints the same checksum twice, in hex and in decimal, e.g. 255 becomes "0xFF (255)".
      diag.AppendFormat("{0,-20}0x{1:X} ({1}){2}", "BuildCrc32:", compiler.BuildCrc, System.Environment.NewLine);
      diag.AppendFormat("{0,-20}{1} ms{2}", "Cycle time:", compiler.CpuCycleTime, System.Environment.NewLine);
      // Shows the usage ratio raw and as a percentage, e.g. 0.25 becomes "0.250 (25.0%)".
      diag.AppendFormat("{0,-20}{1:F3} ({1:0.0%}){2}", "Cycle usage:", compiler.CpuUsage, System.Environment.NewLine);
      diag.AppendFormat("{0,-20}-- {1} -- {2}", "Result:", compiler.BuildData.Result ? "OK" : "FAIL", System.Environment.NewLine);

      diag.AppendLine();
      diag.AppendFormat("{0}{1}", "=== Total =========", System.Environment.NewLine);
      diag.AppendFormat("{0,-20}-- {1} -- {2}", "Result:", compiler.Result ? "OK" : "FAIL", System.Environment.NewLine);

      diag.AppendLine();
      diag.AppendLine(SeparatorLine);
      diag.AppendFormat("Compiler function blocks ({0}), custom function blocks ({1}):{2}", compiler.CompilerFunctionBlocks.Count, compiler.BuildData.CustomFunctionBlocks.Count, System.Environment.NewLine);
      // Projects the dictionary values to their configuration function blocks, so rows follow the
      // dictionary's enumeration order rather than the build order.
      foreach (IConfigurationItemFunctionBlock functionBlock in compiler.CompilerFunctionBlocks.Values.Select((CompilerFunctionBlock compilerFunctionBlock) => compilerFunctionBlock.FunctionBlock))
      {
        // The 000 format zero-pads numbers to three digits, e.g. index 7 is printed as "007".
        diag.AppendFormat("\t{0:000} ({1:000}) [{2,-30}] ({3,-30}){4}", 1, functionBlock.FunctionBlockIndex, functionBlock.Name, functionBlock.Header, System.Environment.NewLine);
      }

      diag.AppendLine();
      diag.AppendLine(SeparatorLine);
      diag.AppendFormat("Target function blocks ({0}), custom function blocks ({1}):{2}", compiler.OrderedFunctionBlocks.Count, compiler.BuildData.CustomFunctionBlocks.Count, System.Environment.NewLine);
      foreach (IConfigurationItemFunctionBlock functionBlock in compiler.OrderedFunctionBlocks)
      {
        // TM shows "x" for timeable blocks, CERR is 0 when the custom errors are OK, and each mask
        // is cast to long, written in binary and left-padded to eight digits, e.g. 5 becomes
        // "00000101"; PadLeft never trims wider values.
        diag.AppendFormat("\t{0:000} ({1:000}) [{2,-30}] ({3,-30}), TM: {4}, CERR: {5}, OUTMASK: 0b{6}, NEGMASK: 0b{7}, ERR: {8}{9}", 1, functionBlock.FunctionBlockIndex, functionBlock.Name, functionBlock.Header, CompilerAnalyzeUtil.IsTimeableFunctionBlock(functionBlock) ? "x" : "-", functionBlock.CustomErrors.IsOk() ? 0 : 1, Convert.ToString((long)functionBlock.OutputMask, 2).PadLeft(8, '0'), Convert.ToString((long)functionBlock.NegateOuputMask, 2).PadLeft(8, '0'), functionBlock.Errors, System.Environment.NewLine);

        // Reset for every block, so each block's input ports are numbered from 00.
        uint inputPortIndex = 0;
        foreach (IConfigurationItemInputPort inputPort in functionBlock.InputPorts)
        {
          diag.AppendFormat("\t\t{0:00} ({1}) ({2:0}) {3}{4}", inputPortIndex++, inputPort.IsEnabled ? "x" : " ", inputPort.NumberOfConnections, inputPort.IoPin, System.Environment.NewLine);
        }
        // The ordered list can hold blocks that this compiler's dictionary lacks; checking first
        // avoids the KeyNotFoundException the indexer would throw.
        if (compiler.CompilerFunctionBlocks.ContainsKey(functionBlock))
        {
          CompilerFunctionBlock compilerFunctionBlock = compiler.CompilerFunctionBlocks[functionBlock];
          diag.AppendFormat("\t\tPP (-) (-) {0}{1}", compilerFunctionBlock.FunctionBlock.Id, System.Environment.NewLine);
        }
        else
        {
          diag.AppendFormat("\t\tPP (-) (-) N/A, not hosted by this compiler{0}", System.Environment.NewLine);
        }
      }

      diag.AppendLine();
      diag.AppendLine(SeparatorLine);
      diag.AppendFormat("Output mappings ({0}):{1}", compiler.OutputMappings.Count, System.Environment.NewLine);
      {
        // The surrounding braces only scope the counter to this section.
        uint outputMappingIndex = 0;
        foreach (ICompilerOutputMapping outputMapping in compiler.OutputMappings)
        {
          diag.AppendFormat("\t{0:000} {1}{2}", outputMappingIndex++, outputMapping, System.Environment.NewLine);
        }
      }

      diag.AppendLine();
      diag.AppendLine(SeparatorLine);
      diag.AppendFormat("Byte mappings ({0}):{1}", compiler.ByteMappings.Count, System.Environment.NewLine);
      {
        uint byteMappingIndex = 0;
        foreach (ICompilerByteMapping byteMapping in compiler.ByteMappings)
        {
          diag.AppendFormat("\t{0:000} {1}{2}", byteMappingIndex++, byteMapping, System.Environment.NewLine);
        }
      }

      diag.AppendLine();
      diag.AppendLine(SeparatorLine);
      diag.AppendFormat("Tracked jump labels (sink is function block) ({0}):{1}", compiler.JumpLabelTracker.Count, System.Environment.NewLine);
      {
        uint jumpLabelTrackerIndex = 0;
        // Each tracker entry is a key/value pair; only the value is printed, through its ToString.
        foreach (var jumpLabel in compiler.JumpLabelTracker)
        {
          diag.AppendFormat("\t{0:000} {1}{2}", jumpLabelTrackerIndex++, jumpLabel.Value, System.Environment.NewLine);
        }
      }

      diag.AppendLine();
      diag.AppendLine(SeparatorLine);
      // The gateway manager contributes its own ToString text as a whole section.
      diag.AppendFormat("{0}{1}", compiler.BuildData.GatewayManager, System.Environment.NewLine);

      diag.AppendLine();
      diag.AppendLine(SeparatorLine);
      // After the summary tables, every ordered block appends its full ToString text, in build
      // order.
      foreach (IConfigurationItemFunctionBlock functionBlock in compiler.OrderedFunctionBlocks)
      {
        diag.Append(functionBlock);
      }

      diag.AppendLine();
      // Fixed marker that shows the report reached its end.
      diag.AppendFormat("_oOo_");

      return diag.ToString();
    }

    /// <summary>
    /// Dumps the specified compiler gateway.
    /// </summary>
    /// <param name="compilerGateway">
    /// The compiler gateway.
    /// </param>
    /// <returns>
    /// Gateway dump overview for debugging and supporting.
    /// </returns>
    internal static string Dump(this CompilerGateway compilerGateway)
    {
      // When the gateway is null nothing is appended and an empty string is returned.
      var diag = new StringBuilder();

      if (compilerGateway.Gateway != null)
      {
        string gatewayName = compilerGateway.Gateway.Name;

        diag.AppendLine(SeparatorLine);
        diag.AppendFormat("Gateway {0} (id = {1}) - Details:{2}", gatewayName, compilerGateway.Gateway.HardwareModuleId, System.Environment.NewLine);

        diag.AppendLine();
        // The byte index printed below is the position in this list, not the byte's IO index.
        System.Collections.Generic.IList<PackedGatewayDataByte> outputPacks = compilerGateway.OutputRouting;
        diag.AppendFormat("=== {0} Gateway output vector bytes ({1}) ==={2}", gatewayName, outputPacks.Count, System.Environment.NewLine);
        for (int dataByteIndex = 0; dataByteIndex < outputPacks.Count; dataByteIndex++)
        {
          diag.AppendLine();
          outputPacks[dataByteIndex].DataByte.Dump(diag, dataByteIndex);
        }

        diag.AppendLine();
        System.Collections.Generic.IList<PackedGatewayDataByte> inputPacks = compilerGateway.InputRouting;
        diag.AppendFormat("=== {0} Gateway input vector bytes ({1}) ==={2}", gatewayName, inputPacks.Count, System.Environment.NewLine);
        for (int dataByteIndex = 0; dataByteIndex < inputPacks.Count; dataByteIndex++)
        {
          diag.AppendLine();
          inputPacks[dataByteIndex].DataByte.Dump(diag, dataByteIndex);
        }

        diag.AppendLine();
        diag.AppendFormat("=== {0} Gateway routing info (SDO 4) ==={1}", gatewayName, System.Environment.NewLine);
        diag.AppendLine();

        // Both arrays come from Data1; the loop below runs over the length of this array and
        // indexes the from-network array with the same i, so that array must be at least as long.
        ushort[] routings = compilerGateway.Gateway.Data1.MappingToNetwork;

        ushort[] routingsFromNetwork = compilerGateway.Gateway.Data1.MappingFromNetwork;

        // The header counts only non-zero entries of each array, while the rows below list every
        // slot, zeros included.
        diag.AppendFormat("-- to network ({0:D2}) --|-- from network ({1:D2}) --{2}", routings.Count((mapping) => mapping != 0), routingsFromNetwork.Count((mapping) => mapping != 0), System.Environment.NewLine);
        for (int i = 0; i < routings.Length; i++)
        {
          diag.AppendFormat("  Routing[{0:D2}] = {1:D2}   |  Routing[{0:D2}] = {2:D2}{3}", i, routings[i], routingsFromNetwork[i], System.Environment.NewLine);
        }

      }

      return diag.ToString();
    }

    /// <summary>
    /// Produces the quoted name followed by the header, e.g. name Pump and header Motor give
    /// "\"Pump\" (Motor)".
    /// </summary>
    internal static string GetQName(this IConfigurationItemPortProvider portProvider)
    {
      if (portProvider != null)
      {
        return string.Format("\"{0}\" ({1})", portProvider.Name, portProvider.Header);
      }
      return "<null>";
    }

    internal static string GetQName(this IConfigurationItemPort port)
    {
      if (port == null)
      {
        return "<null>";
      }

      // Brackets the provider name and appends ".name" only when the port has one, e.g.
      // "[Valve.In1]", or "[Valve]" for an unnamed port.
      return
        string.Format(
          "[{0}{1}]",
          port.PortProvider != null ? port.PortProvider.Name : "<null>",
          string.IsNullOrEmpty(port.Name) ? string.Empty : string.Format(".{0}", port.Name));
    }

    internal static string GetQName(this IConfigurationItemConnection connection)
    {
      if (connection == null)
      {
        return "<null>";
      }

      // Reuses the port GetQName for both ends, so a missing source or sink port appears as
      // "<null>" instead of throwing.
      return
        string.Format(
          "\"{0}\" (source = {1}, sink = {2})",
          connection.Name,
          connection.SourcePort.GetQName(),
          connection.SinkPort.GetQName());
    }

    /// <summary>
    /// Writes one header line for the byte, then one line for each used bit among the first eight
    /// entries of DataBits, which must hold at least eight bits.
    /// </summary>
    private static void Dump(this IGatewayDataByte dataByte, StringBuilder diagBuilder, int byteIndex)
    {
      diagBuilder.AppendFormat("Byte[{0:D2}] (is-custom = {1}, IO-type = {2}, IO-index = {3}, update-interval = {4} ms, used bits only):{5}", byteIndex, dataByte.IsCustom, dataByte.IoType, dataByte.IoIndex, dataByte.UpdateInterval, System.Environment.NewLine);
      for (int dataBitIndex = 0; dataBitIndex < 8; dataBitIndex++)
      {
        IGatewayDataBit dataBit = dataByte.DataBits[dataBitIndex];
        if (dataBit.IsUsed)
        {
          // Only hardware-backed bits carry a hardware item with an IoPin; any other used bit
          // prints "no".
          var hardwareDataBit = dataBit as IHardwareDataBit;
          diagBuilder.AppendFormat("Bit[{0}]: [{1,-40}] (HW-bit = {2}){3}", dataBitIndex, dataBit.Name, hardwareDataBit != null ? hardwareDataBit.HardwareItem.IoPin.ToString() : "no", System.Environment.NewLine);
        }
      }
    }

    #endregion Methods
  }
}
