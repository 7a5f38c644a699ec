/*
 * Shows arbitrary content over an adorned WPF element, inside a ContentPresenter wrapped in a
 * Border that is the adorner's only visual and logical child. Left and Top are applied as a
 * translation in GetDesiredTransform, and setting either asks the parent AdornerLayer to re-query
 * that transform. IsModal switches the border between covering the whole adorner area and
 * shrinking to the content at the top-left.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace DORTELIN.Flyout
{
  public class FlyoutAdorner : Adorner
  {
    private List<UIElement> logicalChilds;
    private ContentPresenter contentPresenter;
    private Border dimmer;

    public FlyoutAdorner(UIElement adornedElement)
      : base(adornedElement)
    {
      IsClipEnabled = true;

      // The stretch alignments set here are overwritten when the constructor sets IsModal to
      // false, so a new adorner starts non-modal.
      dimmer = new Border()
      {
        VerticalAlignment = VerticalAlignment.Stretch,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        Background = new SolidColorBrush(Colors.Transparent)
      };
      contentPresenter = new ContentPresenter()
      {
        VerticalAlignment = VerticalAlignment.Top,
        HorizontalAlignment = HorizontalAlignment.Left
      };
      dimmer.Child = contentPresenter;

      logicalChilds = new List<UIElement>(1);
      logicalChilds.Add(dimmer);
      AddVisualChild(dimmer);
      AddLogicalChild(dimmer);

      // setup initial state
      IsModal = false;
    }

    protected override int VisualChildrenCount
    {
      get { return 1; }
    }

    /// <summary>
    /// Reports the full constraint as its size so that a stretched border can cover the whole
    /// adorned area.
    /// </summary>
    protected override Size MeasureOverride(Size constraint)
    {
      dimmer.Measure(constraint);
      return constraint;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
      dimmer.Arrange(new Rect(finalSize));
      return finalSize;
    }

    protected override Visual GetVisualChild(int index)
    {
      return dimmer;
    }

    /// <summary>
    /// The translation comes after the base transform, so Left = 10 and Top = 20 shift the content
    /// 10 right and 20 down from the adorned element's origin.
    /// </summary>
    public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
    {
      return new GeneralTransformGroup()
      {
        Children = 
        {
          base.GetDesiredTransform(transform),
          new TranslateTransform(left, top)
        }
      };
    }

    private void UpdatePosition()
    {
      // Before the adorner is added to a layer, Parent is null and the new offset is only stored;
      // the layer reads it later through GetDesiredTransform.
      AdornerLayer parent = Parent as AdornerLayer;
      if (parent != null)
        parent.Update(AdornedElement);
    }

    protected override IEnumerator LogicalChildren
    {
      get { return logicalChilds.GetEnumerator(); }
    }

    public object Content
    {
      get { return contentPresenter.Content; }
      set { contentPresenter.Content = value; }
    }

    double left;
    public double Left
    {
      get { return left; }
      set
      {
        left = value;
        UpdatePosition();
      }
    }

    double top;
    public double Top
    {
      get { return top; }
      set
      {
        top = value;
        UpdatePosition();
      }
    }

    bool isModal;
    public bool IsModal
    {
      get { return isModal; }
      set
      {
        // When stretched, the transparent background still takes hit tests, so clicks cannot reach
        // the adorned element beneath.
        isModal = value;
        if (isModal)
        {
          dimmer.VerticalAlignment = VerticalAlignment.Stretch;
          dimmer.HorizontalAlignment = HorizontalAlignment.Stretch;
        }
        else
        {
          dimmer.VerticalAlignment = VerticalAlignment.Top;
          dimmer.HorizontalAlignment = HorizontalAlignment.Left;
        }
      }
    }

    protected internal ContentPresenter ContentPresenter
    {
      get { return contentPresenter; }
    }

    protected internal Border Dimmer
    {
      get { return dimmer;  }   
    }
  }
}
