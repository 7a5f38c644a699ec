/*
 * Places a flyout item against the left edge of its target, centred vertically and pushed back
 * inside the host at the top and bottom. The east indicator is shifted to point at the target's
 * vertical centre.
 */
using System.Windows;

namespace DORTELIN.Flyout.Placement
{
  public class LeftPlacement : BasePlacement
  {
    public override void Setup(Flyout flyout, FlyoutItem flyoutItem, FrameworkElement placementTarget, FrameworkElement hostElement, Point pointOfTarget)
    {
      base.Setup(flyout, flyoutItem, placementTarget, hostElement, pointOfTarget);
    }

    public override bool IsFitsWidth()
    {
      // Fits only if the item plus the margin is strictly narrower than the space between the
      // host's left edge and the target.
      return flyoutItem.ActualWidth + flyout.PlacementMargin < pointOfTarget.X;
    }

    public override bool IsFitsHeight()
    {
      return flyoutItem.ActualHeight + flyout.PlacementMargin < hostElement.ActualHeight;
    }

    public override PlacementAlgorithmResult CalculatePlacement()
    {
      var result = new PlacementAlgorithmResult();

      double donatorDelta = flyoutItem.ActualHeight / 2;
      double receiverDelta = placementTarget.ActualHeight / 2;
      // No margin is subtracted, so the item's right edge touches the target's left edge.
      double x = pointOfTarget.X - flyoutItem.ActualWidth;      
      // Both branches equal pointOfTarget.Y + receiverDelta - donatorDelta, so the two vertical
      // centres line up before clamping.
      double y = flyoutItem.ActualHeight > placementTarget.ActualHeight ?
        (pointOfTarget.Y - (donatorDelta - receiverDelta)) :
        (pointOfTarget.Y + (receiverDelta - donatorDelta));
      
      double bottom = y + flyoutItem.ActualHeight;
      if (bottom > hostElement.ActualHeight)
      {
        y -= (bottom - hostElement.ActualHeight) + flyout.PlacementMargin;
      }
      else if (y < 0)
      {
        // Reached only when the bottom did not overflow, so a negative y is pinned at the margin
        // from the host's top.
        y = flyout.PlacementMargin;
      }

      if(flyoutItem.EastIndicator != null)
      {
        double targetCenter = pointOfTarget.Y + receiverDelta;
        double itemCenter = y + donatorDelta;
        double offset = 0.0;
        if (itemCenter < pointOfTarget.Y)
          offset += (targetCenter - itemCenter);
        else
          offset -= (itemCenter - targetCenter);
        result.IndicatorOffset = new Point(0.0, offset);
      }

      result.FlyoutItemPlacement = new Point(x, y);
      return result;
    }
  }
}
