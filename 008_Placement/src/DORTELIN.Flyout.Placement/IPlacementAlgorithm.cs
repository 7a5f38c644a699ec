/*
 * Each placement strategy is driven the same way: Setup, then the fit tests, then
 * CalculatePlacement, then Release.
 */
using System.Windows;

namespace DORTELIN.Flyout.Placement
{
  public interface IPlacementAlgorithm
  {
    void Setup(Flyout flyout, FlyoutItem flyoutItem, FrameworkElement placementTarget, FrameworkElement hostElement, Point pointOfTarget);
    bool IsFitsWidth();
    bool IsFitsHeight();
    PlacementAlgorithmResult CalculatePlacement();
    void Release();
  }
}
