/*
 * Protocol command kinds; 0 is reserved for Invalid.
 */
namespace MeldaRo.ProjectConfiguration.Target.Protocol
{
  public enum ProtocolCommandTypes
  {
    Invalid = 0,
    Read,
    Write,
    WriteRead
  };
}
