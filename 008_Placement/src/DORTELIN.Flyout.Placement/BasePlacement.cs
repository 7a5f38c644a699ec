/*
 * Shared base for the side-specific placement strategies. Setup stores the flyout, its item, the
 * target, the host and the target's position. Subclasses read these fields to test fit and compute
 * a position until Release clears them.
 */
using System.Windows;

namespace DORTELIN.Flyout.Placement
{
  public abstract class BasePlacement : IPlacementAlgorithm
  {
    protected Flyout flyout;
    protected FlyoutItem flyoutItem;
    protected FrameworkElement placementTarget;
    protected FrameworkElement hostElement;
    protected Point pointOfTarget;
    
    public virtual void Setup(Flyout flyout, FlyoutItem flyoutItem, FrameworkElement placementTarget, FrameworkElement hostElement, Point pointOfTarget)
    {
      this.flyout = flyout;
      this.flyoutItem = flyoutItem;
      this.placementTarget = placementTarget;
      this.hostElement = hostElement;
      this.pointOfTarget = pointOfTarget;
    }

    /// <summary>
    /// Unless a subclass overrides them, both fit tests report false and CalculatePlacement returns
    /// null.
    /// </summary>
    public virtual bool IsFitsWidth()
    {
      return false;
    }

    public virtual bool IsFitsHeight()
    {
      return false;
    }

    public virtual PlacementAlgorithmResult CalculatePlacement()
    {
      return null;
    }

    /// <summary>
    /// Only the reference fields are nulled; pointOfTarget keeps its last value.
    /// </summary>
    public virtual void Release()
    {
      flyout = null;
      flyoutItem = null;
      placementTarget = null;
      hostElement = null;
    }
  }
}
