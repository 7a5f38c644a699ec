/*
 * Internal size limits for custom user entries and user names.
 */
namespace MeldaRo.ProjectConfiguration.Target.Shared
{
  internal static class UserDefs
  {
    internal const int CustomUsersSize = 20;
    internal const int UserNameSize = 44;
  }
}
