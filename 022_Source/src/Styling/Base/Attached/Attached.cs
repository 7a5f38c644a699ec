/*
 * Attaches one extra object of any type to any UIElement through a WPF attached property, read and
 * written by the static Get and Set pair below.
 */
namespace Styling.Base.Attached
{
  using System.ComponentModel;
  using System.Windows;

  public class Attached
  {
    #region Constants and Fields

    private const string PROPERTY_CATEGORY = "Customer Attached Properties";

    /// <summary>
    /// Defaults to null, so reading an element that was never set yields null.
    /// </summary>
    public static readonly DependencyProperty AdditionalContentProperty =
      DependencyProperty.RegisterAttached("AdditionalContent", typeof(object), typeof(Attached), 
      new FrameworkPropertyMetadata(null));

    #endregion

    #region Public Methods and Operators

    [Description("Gets the AdditionalContent.")]
    [Category(PROPERTY_CATEGORY)]
    public static object GetAdditionalContent(UIElement element)
    {
      return element.GetValue(AdditionalContentProperty);
    }

    [Description("Sets the AdditionalContent.")]
    [Category(PROPERTY_CATEGORY)]
    public static void SetAdditionalContent(UIElement element, object value)
    {
      // Stores the value on the element itself, not in this class.
      element.SetValue(AdditionalContentProperty, value);
    }

    #endregion
  }
}
