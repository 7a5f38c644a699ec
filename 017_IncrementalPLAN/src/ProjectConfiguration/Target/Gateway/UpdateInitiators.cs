/*
 * Records whether an update starts from Sps (0) or from Gateway (1).
 */
namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
  public enum UpdateInitiators
  {
    Sps = 0,
    Gateway = 1
  };
}
