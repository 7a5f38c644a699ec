/*
 * The four sides of the target on which a flyout can be placed.
 */
namespace DORTELIN.Flyout
{
  public enum FlyoutPlacementMode
  {
    Top,
    Bottom,
    Left,
    Right
  }
}
