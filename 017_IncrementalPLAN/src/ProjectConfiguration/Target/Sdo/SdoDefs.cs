/*
 * Internal protocol string constants.
 */
namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
  public static class SdoDefs
  {
    /// <summary>
    /// A zero byte marks where a string ends.
    /// </summary>
    internal const byte EndOfString = 0;
  }
}
