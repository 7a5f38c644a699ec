/*
 * Gateway module states use the explicit codes 1, 5 and 6, not a contiguous range.
 */
namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
  public enum GatewayModuleState
  {
    GatewayInternal = 1,
    GatewayInput = 5,
    GatewayOutput = 6
  }
}
