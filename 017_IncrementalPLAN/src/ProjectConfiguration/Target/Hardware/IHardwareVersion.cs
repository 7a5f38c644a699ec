/*
 * Pairs a module's type code with its version code.
 */
using MeldaRo.ProjectConfiguration.Target.Sdo;

namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
  public interface IHardwareVersion
  {
    ModuleTypeCode TypeCode { get; }
    ModuleVersionCode VersionCode { get; }
  }
}
