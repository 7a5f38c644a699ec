using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace DORTELIN.XControls
{
    /// <summary>
    /// Both attributes tell designers that the two Style properties below apply to ScrollBar. The
    /// Property strings must match the registered names, so renaming either property means updating
    /// these too.
    /// </summary>
    [StyleTypedProperty(Property = "HorizontalScrollBarStyle", StyleTargetType = typeof(ScrollBar))]
    [StyleTypedProperty(Property = "VerticalScrollBarStyle", StyleTargetType = typeof(ScrollBar))]

    public class XScrollViewer : ScrollViewer
    {
        #region Property->Registration

        /// <summary>
        /// Defines the designer category of the properties.
        /// </summary>
        private const string PROPERTY_CATEGORY = "DORTELIN XScrollViewer Properties";

        /// <summary>
        /// Registers a dependency property as backing store for the CornerRadius property.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XScrollViewer),
            new PropertyMetadata(new CornerRadius(0.0)));

        /// <summary>
        /// Registers a dependency property as backing store for the HighlightCornerRadius property.
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty =
            DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XScrollViewer),
            new PropertyMetadata(new CornerRadius(0.0)));

        /// <summary>
        /// Registers a dependency property as backing store for the HighlightBorderThickness property.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty =
            DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XScrollViewer),
             new PropertyMetadata(new Thickness(0.0)));

        /// <summary>
        /// Registers a dependency property as backing store for the HighlightBorderBrush property.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty =
            DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(XScrollViewer),
             new PropertyMetadata(null));

        /// <summary>
        /// Registers a dependency property as backing store for the TextDropShadowColor property.
        /// </summary>
        public static readonly DependencyProperty TextDropShadowColorProperty =
            DependencyProperty.Register("TextDropShadowColor", typeof(Brush), typeof(XScrollViewer),
                new PropertyMetadata(null));

        /// <summary>
        /// Registers a dependency property as backing store for the FocusColor property.
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty =
            DependencyProperty.Register("FocusColor", typeof(Brush), typeof(XScrollViewer),
                new PropertyMetadata(null));

        /// <summary>
        /// Registers a dependency property as backing store for the Icon property.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(Object), typeof(XScrollViewer), new PropertyMetadata(null));

        /// <summary>
        /// Registers a dependency property as the backing store for the AnimationHorizontalOffset property.
        /// </summary>
        public static DependencyProperty AnimationHorizontalOffsetProperty =
            DependencyProperty.Register("AnimationHorizontalOffset", typeof(Double), typeof(XScrollViewer),
            new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnAnimationHorizontalOffsetPropertyChanged)));

        /// <summary>
        /// Registers a dependency property as the backing store for the AnimationVerticalOffset property.
        /// </summary>
        public static DependencyProperty AnimationVerticalOffsetProperty =
            DependencyProperty.Register("AnimationVerticalOffset", typeof(Double), typeof(XScrollViewer),
            new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(OnAnimationVerticalOffsetPropertyChanged)));

        /// <summary>
        /// Registers a dependency property as backing store for the HorizontalScrollBarStyle property.
        /// </summary>
        public static readonly DependencyProperty HorizontalScrollBarStyleProperty =
                DependencyProperty.Register("HorizontalScrollBarStyle", typeof(Style), typeof(XScrollViewer),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Registers a dependency property as backing store for the VerticalScrollBarStyle property.
        /// </summary>
        public static readonly DependencyProperty VerticalScrollBarStyleProperty =
                DependencyProperty.Register("VerticalScrollBarStyle", typeof(Style), typeof(XScrollViewer),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Registers a dependency property as backing store for the HorizontalScrollBarMargin property.
        /// </summary>
        public static readonly DependencyProperty HorizontalScrollBarMarginProperty =
                DependencyProperty.Register("HorizontalScrollBarMargin", typeof(Thickness), typeof(XScrollViewer),
            new FrameworkPropertyMetadata(new Thickness(0.0)));

        /// <summary>
        /// Registers a dependency property as backing store for the VerticalScrollBarMargin property.
        /// </summary>
        public static readonly DependencyProperty VerticalScrollBarMarginProperty =
            DependencyProperty.Register("VerticalScrollBarMargin", typeof(Thickness), typeof(XScrollViewer),
            new FrameworkPropertyMetadata(new Thickness(0.0)));

        #endregion // Property->Registration

        #region Class->Constructors

        /// <summary>
        /// This runs once per type, before any instance exists, so the style key is in place before
        /// the first XScrollViewer looks up its template.
        /// </summary>
        static XScrollViewer()
        {
            // This points the default style lookup at the style keyed by XScrollViewer. Without it
            // the inherited ScrollViewer style is applied, and none of the properties below reach
            // a template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XScrollViewer),
                new FrameworkPropertyMetadata(typeof(XScrollViewer)));
        }

        #endregion // Class->Constructors

        #region Dependency->Registered Callbacks->Methods

        /// <summary>
        /// ScrollViewer's HorizontalOffset is read-only and cannot be a storyboard target, so
        /// animations drive AnimationHorizontalOffset instead and each new value is forwarded here.
        /// The cast holds because the property is registered on XScrollViewer, so the source is
        /// always an XScrollViewer or a subclass. The callback fires only when the value changes.
        /// After the user scrolls by hand, the property still holds the last animated value, and an
        /// animation without an explicit From starts from that value, not from the current offset.
        /// </summary>
        private static void OnAnimationHorizontalOffsetPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as XScrollViewer).ScrollToHorizontalOffset((double)e.NewValue);
        }

        /// <summary>
        /// This does the same forwarding as the horizontal callback, for the vertical axis. The
        /// same stale value remains after manual scrolling.
        /// </summary>
        private static void OnAnimationVerticalOffsetPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as XScrollViewer).ScrollToVerticalOffset((double)e.NewValue);
        }

        #endregion // Dependency->Registered Callbacks->Methods

        #region Properties->Public

        /// <summary>
        /// CornerRadius Property
        /// </summary>
        [Description("Gets or sets the CornerRadius.")]
        [Category(PROPERTY_CATEGORY)]
        public CornerRadius CornerRadius
        {
            // The CLR wrappers only call GetValue and SetValue. XAML, bindings and animations set
            // the dependency property directly and skip the wrapper, so logic added to a setter
            // would not run for them.
            get { return (CornerRadius)base.GetValue(CornerRadiusProperty); }
            set { base.SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// HighlightCornerRadius Property
        /// </summary>
        [Description("Gets or sets the HightligtCornerRadius.")]
        [Category(PROPERTY_CATEGORY)]
        public CornerRadius HighlightCornerRadius
        {
            get { return (CornerRadius)base.GetValue(HighlightCornerRadiusProperty); }
            set { base.SetValue(HighlightCornerRadiusProperty, value); }
        }

        /// <summary>
        /// HighlightBorderThickness Property
        /// </summary>
        [Description(" Gets or sets the HighlightBorderThickness.")]
        [Category(PROPERTY_CATEGORY)]
        public Thickness HighlightBorderThickness
        {
            get { return (Thickness)base.GetValue(HighlightBorderThicknessProperty); }
            set { base.SetValue(HighlightBorderThicknessProperty, value); }
        }

        /// <summary>
        /// HighlightBorderBrush Property
        /// </summary>
        [Description("Gets or sets the HighlightBorderBrushProperty.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush HighlightBorderBrush
        {
            get { return (Brush)base.GetValue(HighlightBorderBrushProperty); }
            set { base.SetValue(HighlightBorderBrushProperty, value); }
        }

        /// <summary>
        /// TextDropShadowColor Property
        /// </summary>
        [Description("Gets or sets the color of the text drop shadow.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush TextDropShadowColor
        {
            // This is typed as Brush despite the name and is null by default, so a template that
            // binds it must cope with no value.
            get { return (Brush)base.GetValue(TextDropShadowColorProperty); }
            set { base.SetValue(TextDropShadowColorProperty, value); }
        }

        /// <summary>
        /// FocusColor Property
        /// </summary>
        [Description("Gets or sets the color of the focus border.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush FocusColor
        {
            get { return (Brush)base.GetValue(FocusColorProperty); }
            set { base.SetValue(FocusColorProperty, value); }
        }

        /// <summary>
        /// Icon Property
        /// </summary>
        [Description("Gets or sets the IconProperty.")]
        [Category(PROPERTY_CATEGORY)]
        public Object Icon
        {
            // This holds any object and is null by default.
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }


        /// <summary>
        /// AnimationHorizontalOffset Property.
        /// </summary>
        [Description("Sets or gets the horizontal animation offset.")]
        [Category(PROPERTY_CATEGORY)]
        public double AnimationHorizontalOffset
        {
            // Setting this scrolls the viewer at once through the change callback. Reading it
            // gives the last value set or animated, which is not necessarily the current
            // HorizontalOffset.
            get { return (double)GetValue(AnimationHorizontalOffsetProperty); }
            set { SetValue(AnimationHorizontalOffsetProperty, value); }
        }

        /// <summary>
        /// AnimationVerticalOffset Property.
        /// </summary>
        [Description("Sets or gets the vertical animation offset.")]
        [Category(PROPERTY_CATEGORY)]
        public double AnimationVerticalOffset
        {
            // This matches AnimationHorizontalOffset, for the vertical axis.
            get { return (double)GetValue(AnimationVerticalOffsetProperty); }
            set { SetValue(AnimationVerticalOffsetProperty, value); }
        }


        /// <summary>
        /// HorizontalScrollBarStyle Property.
        /// </summary>
        [Description("Gets or sets the HorizontalScrollBarStyle.")]
        [Category(PROPERTY_CATEGORY)]
        public Style HorizontalScrollBarStyle
        {
            // This is null by default, and a null Style leaves the ScrollBar to its implicit or
            // theme style.
            get { return (Style)GetValue(HorizontalScrollBarStyleProperty); }
            set { SetValue(HorizontalScrollBarStyleProperty, value); }
        }

        /// <summary>
        /// VerticalScrollBarStyle Property.
        /// </summary>
        [Description("Gets or sets the VerticalScrollBarStyle.")]
        [Category(PROPERTY_CATEGORY)]
        public Style VerticalScrollBarStyle
        {
            get { return (Style)GetValue(VerticalScrollBarStyleProperty); }
            set { SetValue(VerticalScrollBarStyleProperty, value); }
        }

        /// <summary>
        /// HorizontalScrollBarMargin Property.
        /// </summary>
        [Description("Gets or sets the HorizontalScrollBarMargin.")]
        [Category(PROPERTY_CATEGORY)]
        public Thickness HorizontalScrollBarMargin
        {
            // This is zero on all four sides by default.
            get { return (Thickness)GetValue(HorizontalScrollBarMarginProperty); }
            set { SetValue(HorizontalScrollBarMarginProperty, value); }
        }

        /// <summary>
        /// VerticalScrollBarMargin Property.
        /// </summary>
        [Description("Gets or sets the VerticalScrollBarMargin.")]
        [Category(PROPERTY_CATEGORY)]
        public Thickness VerticalScrollBarMargin
        {
            get { return (Thickness)GetValue(VerticalScrollBarMarginProperty); }
            set { SetValue(VerticalScrollBarMarginProperty, value); }
        }

        #endregion // Properties->Public
    }
}
