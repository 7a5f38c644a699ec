/*
 * Places a flyout item directly above its target, with its bottom edge on the target's top,
 * centred horizontally and clamped inside the host at the sides. The south indicator is shifted
 * toward the target's centre.
 */
using System.Windows;

namespace DORTELIN.Flyout.Placement
{
  public class TopPlacement : BasePlacement
  {
    public override void Setup(Flyout flyout, FlyoutItem flyoutItem, FrameworkElement placementTarget, FrameworkElement hostElement, Point pointOfTarget)
    {
      base.Setup(flyout, flyoutItem, placementTarget, hostElement, pointOfTarget);
    }

    public override bool IsFitsWidth()
    {
      return flyoutItem.ActualWidth + flyout.PlacementMargin < hostElement.ActualWidth;
    }

    public override bool IsFitsHeight()
    {
      // Fits only when the item plus the margin is strictly shorter than the gap between the
      // host's top and the target.
      return flyoutItem.ActualHeight + flyout.PlacementMargin < pointOfTarget.Y;
    }

    public override PlacementAlgorithmResult CalculatePlacement()
    {
      var result = new PlacementAlgorithmResult();

      double donatorDelta = flyoutItem.ActualWidth / 2;
      double receiverDelta = placementTarget.ActualWidth / 2;
      double y = pointOfTarget.Y - flyoutItem.ActualHeight;
      double x = flyoutItem.ActualWidth > placementTarget.ActualWidth ?
        (pointOfTarget.X - (donatorDelta - receiverDelta)) :
        (pointOfTarget.X + (receiverDelta - donatorDelta));

      double right = x + flyoutItem.ActualWidth;
      if (right > hostElement.ActualWidth)
        x -= (right - hostElement.ActualWidth) + flyout.PlacementMargin;
      else if (x < 0)
        x = flyout.PlacementMargin;

      if(flyoutItem.SouthIndicator != null)
      {
        double targetCenter = pointOfTarget.X + receiverDelta;
        double itemCenter = x + donatorDelta;
        double offset = 0.0;
        // The offset is targetCenter - itemCenter in either branch, positive when the item's
        // centre lies left of the target's centre.
        if (itemCenter < pointOfTarget.X)
          offset += (targetCenter - itemCenter);
        else
          offset -= (itemCenter - targetCenter);
        result.IndicatorOffset = new Point(offset, 0.0);
      }

      result.FlyoutItemPlacement = new Point(x, y);
      return result;
    }
  }
}
