/*
 * Keeps the set of gateways known to the compiler and computes one shared update cycle from how
 * many gateway modules are present. It drives each gateway's routing build and then collects their
 * byte mappings into one sorted list. Gateways are added and removed by reference identity, and
 * both paths first require the module id to belong to a gateway module or the CPU module.
 * ByteMappings and UpdateCycle reflect only the last BuildGatewayRoutingAndByteMappings run, which
 * must come after the gateways are registered.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.Tools.Safe;
using MeldaRo.ObjectRepository.Interfaces;
using NLog;
using System;

namespace MeldaRo.Compiler
{

  /// <summary>
  /// The gateway manager manages all gateway peers that were used in the meldaRo control program.
  /// </summary>
  internal sealed class CompilerGatewayManager
  {
    #region Fields

    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Cleared, refilled and sorted by each BuildGatewayRoutingAndByteMappings call.
    /// </summary>
    private readonly List<ICompilerByteMapping> myByteMappings = new List<ICompilerByteMapping>();
    private readonly IList<CompilerGateway> myGateways = new List<CompilerGateway>();

    #endregion Fields

    #region Properties

    internal IList<ICompilerByteMapping> ByteMappings
    {
      get
      {
        return myByteMappings;
      }
    }

    internal int UpdateCycle { get; private set; }

    #endregion Properties

    #region Methods

    public override string ToString()
    {
      var diag = new StringBuilder();

      diag.AppendFormat("Gateways ({0}){1}", myGateways.Count, System.Environment.NewLine);
      diag.AppendLine();
      diag.AppendFormat("{0,-20}{1} ms{2}", "Update cycle:", UpdateCycle, System.Environment.NewLine);
      diag.AppendLine();
      foreach (CompilerGateway gateway in myGateways)
      {
        diag.AppendFormat("{0}{1}", gateway, System.Environment.NewLine);
      }

      return diag.ToString();
    }

    internal void AddGateway(IConfigurationItemGateway gateway)
    {
      // Throws for module ids that are neither gateway nor CPU; an instance already registered is
      // logged and left in place rather than added twice.
      CompilerGateway compilerGateway = GetGateway(gateway);
      if (compilerGateway != null)
      {
        Logger.Error("Gateway {0} must be removed first.", compilerGateway.Gateway.Name);
        return;
      }

      myGateways.Add(new CompilerGateway(gateway));
    }

    internal void BuildGatewayRoutingAndByteMappings()
    {
      IEnumerable<CompilerGateway> gateway1orGateway2 = myGateways.Where(
        (CompilerGateway compilerGateway) =>
          compilerGateway.IsGatewayModule);

      // Only gateway modules count here, so a CPU entry does not change the cycle.
      CalculateUpdateCycle(gateway1orGateway2.Count());

      foreach (CompilerGateway compilerGateway in myGateways)
      {
        // Gateway modules get an interval scaled by their packed size from the shared cycle; the
        // remaining entries, which GetGateway limits to the CPU module, use a fixed 4 ms cycle
        // without scaling.
        var isDynamicUpdateInterval = compilerGateway.IsGatewayModule;
        var updateCycle = isDynamicUpdateInterval
          ? UpdateCycle
          : 4;

        compilerGateway.BuildGatewayRouting(updateCycle, isDynamicUpdateInterval);
      }

      // Every gateway's routing is built in the loop above first, because each gateway derives its
      // mappings from its packed output list.
      myByteMappings.Clear();
      foreach (CompilerGateway compilerGateway in myGateways)
      {
        compilerGateway.BuildByteMappings(myByteMappings);
      }
      Logger.Info("Created a total sum of {0} byte mappings for {1} gateway(s).", myByteMappings.Count, myGateways.Count);

      myByteMappings.Sort((ICompilerByteMapping a, ICompilerByteMapping b) => a.Mapping.CompareTo(b.Mapping));
    }

    internal void RemoveGateway(IConfigurationItemGateway gateway)
    {
      CompilerGateway compilerGateway = GetGateway(gateway);

      if (compilerGateway != null)
      {
        myGateways.Remove(compilerGateway);
      }
      else
      {
        Logger.Error("The gateway to remove was not set, {0}.", gateway.Name);
      }
    }

    /// <summary>
    /// NOTE: If update interval is limited to multiples of 4 (and is 4 ms word fix CPU cycle) use this calculation.
    /// </summary>
    /// <param name="usedGateways">
    /// used gateways
    /// </param>
    private void CalculateUpdateCycle(int usedGateways)
    {
      // One gateway module gives 4 ms and two give 8 ms, while zero or three or more give 0, which
      // makes every scaled gateway interval 0 ms.
      switch (usedGateways)
      {
      case 1:
        UpdateCycle = 4;
        break;

      case 2:
        UpdateCycle = 8;
        break;

      default:
        UpdateCycle = 0;
        break;
      }

      Logger.Info("The update cycle is {0} milliseconds for {1} gateway module(s).", UpdateCycle, usedGateways);
    }

    /// <summary>
    /// The match is by reference, so an equal but distinct configuration object is not found.
    /// </summary>
    private CompilerGateway GetGateway(IConfigurationItemHardware gateway)
    {
      int moduleIndex = gateway.HardwareModuleId;

      if (!PeerId.IsGatewayModule(moduleIndex) && !PeerId.IsCpuModule(moduleIndex))
      {
        throw new MeldaRoException("Module index {0} is neither a Gateway-Module nor the CPU-Module.", moduleIndex);
      }

      return myGateways.FirstOrDefault(
        (CompilerGateway compilerGateway) =>
          ReferenceEquals(compilerGateway.Gateway, gateway));
    }

    #endregion Methods
  }
}
