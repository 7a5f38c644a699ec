/*
 * Exposes the configured fast shut-off entries as an array.
 */
using MeldaRo.ProjectConfiguration.Target.Shared;

namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
  public interface IFastShutOffConfig
  {
    FastShutOffBase[] FastShutoff { get; }
  }
}
