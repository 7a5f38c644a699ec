/*
 * Option codes; NONE is 0.
 */
namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
  public enum OptionCodes
  {
    NONE = 0,
    PRESS,
    MOTION
  }
}
