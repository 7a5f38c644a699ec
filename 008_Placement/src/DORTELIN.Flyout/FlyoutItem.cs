/*
 * Templated content control that renders a single flyout. It exposes styling properties such as
 * title, icon, corner radii and highlight border. It captures four optional indicator parts from
 * its template so the placement strategies can offset them, and it forwards the flyout close
 * command to the flyout it belongs to. Several state properties are read-only dependency
 * properties whose CLR setters are protected internal, so outside code can only read them. The
 * Flyout property must be assigned before the close command can have any effect.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;

namespace DORTELIN.Flyout
{
  /// <summary>
  /// The TemplatePart attributes tell designers which named parts a template may supply; any part
  /// may be absent, which leaves its indicator property null.
  /// </summary>
  [Description("Flyout item is used by flyout to render the flyout. Style the flyout item to change the visual appearance.")]
  [TemplatePart(Name = "PART_NorthIndicator", Type = typeof(FrameworkElement))]
  [TemplatePart(Name = "PART_SouthIndicator", Type = typeof(FrameworkElement))]
  [TemplatePart(Name = "PART_EastIndicator", Type = typeof(FrameworkElement))]
  [TemplatePart(Name = "PART_WestIndicator", Type = typeof(FrameworkElement))]
  public class FlyoutItem : ContentControl
  {
    /// <summary>
    /// Groups every public property below under one heading in a designer's property grid.
    /// </summary>
    private const string PROPERTY_CATEGORY = "DORTELIN FlyoutItem Properties";

    /// <summary>
    /// Defaults to true, so content starts enabled unless it is set otherwise.
    /// </summary>
    public static readonly DependencyProperty IsContentEnabledProperty =
      DependencyProperty.Register("IsContentEnabled", typeof(bool), typeof(FlyoutItem),
      new FrameworkPropertyMetadata(true));

    /// <summary>
    /// Typed as object, so the icon, like the title, can be any content for the template to
    /// present, such as a string, an image or an element.
    /// </summary>
    public static readonly DependencyProperty IconProperty =
      DependencyProperty.Register("Icon", typeof(object), typeof(FlyoutItem),
      new FrameworkPropertyMetadata(null));

    public static readonly DependencyProperty TitleProperty =
      DependencyProperty.Register("Title", typeof(object), typeof(FlyoutItem),
      new FrameworkPropertyMetadata(null));

    /// <summary>
    /// Both corner radii default to zero, giving square corners until a style sets them.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty =
      DependencyProperty.Register("CornerRadius", typeof(CornerRadius),
      typeof(FlyoutItem), new PropertyMetadata(new CornerRadius(0)));

    public static readonly DependencyProperty HighlightCornerRadiusProperty =
      DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius),
      typeof(FlyoutItem), new PropertyMetadata(new CornerRadius(0)));

    public static readonly DependencyProperty HighlightBorderThicknessProperty =
      DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness),
      typeof(FlyoutItem), new PropertyMetadata(new Thickness(0)));

    public static readonly DependencyProperty HighlightBorderBrushProperty =
      DependencyProperty.Register("HighlightBorderBrush", typeof(Brush),
      typeof(FlyoutItem), new PropertyMetadata(null));

    /// <summary>
    /// Null by default, like the highlight border brush, so a style has to supply both.
    /// </summary>
    public static readonly DependencyProperty FocusColorProperty =
      DependencyProperty.Register("FocusColor", typeof(Brush),
      typeof(FlyoutItem), new PropertyMetadata(null));

    /// <summary>
    /// Registered read-only with Visible as the default, so all four indicators show until code
    /// holding the key hides them. Bindings and triggers use the public DependencyProperty field
    /// that follows.
    /// </summary>
    public static DependencyPropertyKey NorthIndicatorVisibilityPropertyKey =
      DependencyProperty.RegisterReadOnly("NorthIndicatorVisibility",
      typeof(Visibility), typeof(FlyoutItem),
      new FrameworkPropertyMetadata(Visibility.Visible));

    public static readonly DependencyProperty NorthIndicatorVisibilityProperty =
      NorthIndicatorVisibilityPropertyKey.DependencyProperty;

    public static DependencyPropertyKey SouthIndicatorVisibilityPropertyKey =
      DependencyProperty.RegisterReadOnly("SouthIndicatorVisibility",
      typeof(Visibility), typeof(FlyoutItem),
      new FrameworkPropertyMetadata(Visibility.Visible));

    public static readonly DependencyProperty SouthIndicatorVisibilityProperty =
      SouthIndicatorVisibilityPropertyKey.DependencyProperty;

    public static DependencyPropertyKey EastIndicatorVisibilityPropertyKey =
      DependencyProperty.RegisterReadOnly("EastIndicatorVisibility",
      typeof(Visibility), typeof(FlyoutItem),
      new FrameworkPropertyMetadata(Visibility.Visible));

    public static readonly DependencyProperty EastIndicatorVisibilityProperty =
      EastIndicatorVisibilityPropertyKey.DependencyProperty;

    public static DependencyPropertyKey WestIndicatorVisibilityPropertyKey =
      DependencyProperty.RegisterReadOnly("WestIndicatorVisibility",
      typeof(Visibility), typeof(FlyoutItem),
      new FrameworkPropertyMetadata(Visibility.Visible));

    public static readonly DependencyProperty WestIndicatorVisibilityProperty =
      WestIndicatorVisibilityPropertyKey.DependencyProperty;

    /// <summary>
    /// Starts false; because it changes only through the key, style triggers can react to it, for
    /// example to start an open animation.
    /// </summary>
    public static DependencyPropertyKey IsOpenForAnimationPropertyKey =
    DependencyProperty.RegisterReadOnly("IsOpenForAnimation",
    typeof(bool), typeof(FlyoutItem),
    new FrameworkPropertyMetadata(false));

    public static readonly DependencyProperty IsOpenForAnimationProperty =
        IsOpenForAnimationPropertyKey.DependencyProperty;

    /// <summary>
    /// Another read-only flag defaulting to false, changed only through its key or the protected
    /// internal setter.
    /// </summary>
    public static DependencyPropertyKey IsLoadedAferUnloadedAndIsOpenPropertyKey =
    DependencyProperty.RegisterReadOnly("IsLoadedAferUnloadedAndIsOpen",
    typeof(bool), typeof(FlyoutItem),
    new FrameworkPropertyMetadata(false));

    public static readonly DependencyProperty IsLoadedAferUnloadedAndIsOpenProperty =
        IsLoadedAferUnloadedAndIsOpenPropertyKey.DependencyProperty;

    /// <summary>
    /// Runs once for the type, before any instance exists.
    /// </summary>
    static FlyoutItem()
    {
      // Without this override the control would use ContentControl's default style; with it, WPF
      // looks up the theme style keyed by FlyoutItem.
      FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(FlyoutItem),
        new FrameworkPropertyMetadata(typeof(FlyoutItem)));

      // A class binding handles Flyout.CloseCommand for every FlyoutItem. A button inside the
      // template can therefore raise the command and reach OnCloseCommand without a per-instance
      // binding.
      CommandManager.RegisterClassCommandBinding(typeof(FlyoutItem),
        new CommandBinding(Flyout.CloseCommand, OnCloseCommand));
    }

    private FrameworkElement northIndicator;
    private FrameworkElement southIndicator;
    private FrameworkElement eastIndicator;
    private FrameworkElement westIndicator;
    /// <summary>
    /// The owning flyout, set through the Flyout property; while it is null, the close command does
    /// nothing.
    /// </summary>
    private Flyout flyout;

    /// <summary>
    /// Runs each time a template is applied, so a new template replaces all four indicator
    /// references.
    /// </summary>
    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      // The as cast leaves an indicator null when the part is missing or is not a
      // FrameworkElement; the placement strategies then skip the indicator offset.
      NorthIndicator = GetTemplateChild("PART_NorthIndicator") as FrameworkElement;
      SouthIndicator = GetTemplateChild("PART_SouthIndicator") as FrameworkElement;
      EastIndicator = GetTemplateChild("PART_EastIndicator") as FrameworkElement;
      WestIndicator = GetTemplateChild("PART_WestIndicator") as FrameworkElement;
    }

    /// <summary>
    /// Handler for the class command binding; the sender is the FlyoutItem on which the binding
    /// fired.
    /// </summary>
    private static void OnCloseCommand(object sender, ExecutedRoutedEventArgs e)
    {
      var item = sender as FlyoutItem;
      // Closing is delegated to the owning flyout through CloseByFlyoutItem; without an owner,
      // nothing happens.
      if (item.flyout != null)
        item.flyout.CloseByFlyoutItem();
    }

    /// <summary>
    /// Indicator references are set only from OnApplyTemplate; the protected internal getter lets
    /// the placement strategies read them.
    /// </summary>
    protected internal FrameworkElement NorthIndicator
    {
      get { return northIndicator; }
      private set { northIndicator = value; }
    }

    protected internal FrameworkElement SouthIndicator
    {
      get { return southIndicator; }
      private set { southIndicator = value; }
    }

    protected internal FrameworkElement EastIndicator
    {
      get { return eastIndicator; }
      private set { eastIndicator = value; }
    }

    protected internal FrameworkElement WestIndicator
    {
      get { return westIndicator; }
      private set { westIndicator = value; }
    }

    /// <summary>
    /// Settable from inside the assembly or from subclasses; it links the item back to the flyout
    /// that OnCloseCommand closes.
    /// </summary>
    protected internal Flyout Flyout
    {
      get { return flyout; }
      set { flyout = value; }
    }

    #region Public Properties

    [Description("Gets or sets whether the content is enabled or not.")]
    [Category(PROPERTY_CATEGORY)]
    public bool IsContentEnabled
    {
      get { return (bool)GetValue(IsContentEnabledProperty); }
      set { SetValue(IsContentEnabledProperty, value); }
    }

    [Description("Gets or sets a title.")]
    [Category(PROPERTY_CATEGORY)]
    public object Title
    {
      get { return GetValue(TitleProperty); }
      set { SetValue(TitleProperty, value); }
    }

    [Description("Gets or sets a icon.")]
    [Category(PROPERTY_CATEGORY)]
    public object Icon
    {
      get { return GetValue(IconProperty); }
      set { SetValue(IconProperty, value); }
    }

    [Description("Gets or sets the CornerRadius.")]
    [Category(PROPERTY_CATEGORY)]
    public CornerRadius CornerRadius
    {
      get { return (CornerRadius)GetValue(CornerRadiusProperty); }
      set { SetValue(CornerRadiusProperty, value); }
    }

    [Description("Gets or sets the HightligtCornerRadius.")]
    [Category(PROPERTY_CATEGORY)]
    public CornerRadius HighlightCornerRadius
    {
      get { return (CornerRadius)GetValue(HighlightCornerRadiusProperty); }
      set { SetValue(HighlightCornerRadiusProperty, value); }
    }

    [Description(" Gets or sets the HighlightBorderThickness.")]
    [Category(PROPERTY_CATEGORY)]
    public Thickness HighlightBorderThickness
    {
      get { return (Thickness)GetValue(HighlightBorderThicknessProperty); }
      set { SetValue(HighlightBorderThicknessProperty, value); }
    }

    [Description("Gets or sets the HighlightBorderBrushProperty.")]
    [Category(PROPERTY_CATEGORY)]
    public Brush HighlightBorderBrush
    {
      get { return (Brush)GetValue(HighlightBorderBrushProperty); }
      set { SetValue(HighlightBorderBrushProperty, value); }
    }

    [Description("Gets or sets the color of the focus border.")]
    [Category(PROPERTY_CATEGORY)]
    public Brush FocusColor
    {
      get { return (Brush)GetValue(FocusColorProperty); }
      set { SetValue(FocusColorProperty, value); }
    }

    /// <summary>
    /// The CLR setter is protected internal and writes through the key, so outside code can only
    /// read this value; the other three indicators follow the same pattern.
    /// </summary>
    [Description("Gets or sets the visibility of the north indicator.")]
    [Category(PROPERTY_CATEGORY)]
    public Visibility NorthIndicatorVisibility
    {
      get { return (Visibility)GetValue(NorthIndicatorVisibilityProperty); }
      protected internal set { SetValue(NorthIndicatorVisibilityPropertyKey, value); }
    }

    [Description("Gets or sets the visibility of the South indicator.")]
    [Category(PROPERTY_CATEGORY)]
    public Visibility SouthIndicatorVisibility
    {
      get { return (Visibility)GetValue(SouthIndicatorVisibilityProperty); }
      protected internal set { SetValue(SouthIndicatorVisibilityPropertyKey, value); }
    }

    [Description("Gets or sets the visibility of the East indicator.")]
    [Category(PROPERTY_CATEGORY)]
    public Visibility EastIndicatorVisibility
    {
      get { return (Visibility)GetValue(EastIndicatorVisibilityProperty); }
      protected internal set { SetValue(EastIndicatorVisibilityPropertyKey, value); }
    }

    [Description("Gets or sets the visibility of the West indicator.")]
    [Category(PROPERTY_CATEGORY)]
    public Visibility WestIndicatorVisibility
    {
      get { return (Visibility)GetValue(WestIndicatorVisibilityProperty); }
      protected internal set {   SetValue(WestIndicatorVisibilityPropertyKey , value);  }
    }

    /// <summary>
    /// Read-only to outside code; code in the assembly or in subclasses sets it through the key.
    /// </summary>
    [Description("Gets or sets the is open state for starting a animation.")]
    [Category(PROPERTY_CATEGORY)]
    public bool IsOpenForAnimation
    {
      get { return (bool)GetValue(IsOpenForAnimationProperty); }
      protected internal set
      {
        SetValue(IsOpenForAnimationPropertyKey, value);
      }
    }

    /// <summary>
    /// Like IsOpenForAnimation, it is read-only outside the assembly and subclasses.
    /// </summary>
    [Description("Gets or sets this special state.")]
    [Category(PROPERTY_CATEGORY)]
    public bool IsLoadedAferUnloadedAndIsOpen
    {
      get { return (bool)GetValue(IsLoadedAferUnloadedAndIsOpenProperty); }
      protected internal set
      {
        SetValue(IsLoadedAferUnloadedAndIsOpenPropertyKey, value);
      }
    }

    #endregion

  }
  
}
