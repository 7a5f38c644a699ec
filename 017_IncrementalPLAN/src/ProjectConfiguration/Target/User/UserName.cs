/*
 * Fixed names of the two built-in users.
 */
namespace MeldaRo.ProjectConfiguration.Target.User
{
  public static class UserName
  {
    public const string Production = "production";
    public const string Service = "service";
  }
}
