/*
 * Gives read-only access to a gateway configuration's GatewayData1 block.
 */
namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
  public interface IGatewayConfig
  {
    GatewayData1 Data1 { get; }
  }
}
