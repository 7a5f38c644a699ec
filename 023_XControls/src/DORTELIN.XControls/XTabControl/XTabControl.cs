namespace DORTELIN.XControls
{
    using System;
    using DORTELIN.XControls.ElementPositioner;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;

    /// <summary>
    /// The class XTabControl represents an extended TabControl with additional properties like CornerRadius and a sub content.
    /// </summary>    
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(XTabItem))]
    [StyleTypedProperty(Property = "ScrollViewerStyle", StyleTargetType = typeof(ScrollViewer))]
    public class XTabControl : TabControl
    {
        /// <summary>
        /// Shared by the Category attributes on the properties below so the designer groups them
        /// under one heading.
        /// </summary>
        private const string PROPERTY_CATEGORY = "DORTELIN XTabControl Properties";

        /// <summary>
        /// Identifies the CornerRadius dependency property.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XTabControl), new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Gets or sets the CornerRadius.
        /// </summary>
        [Description("Gets or sets the CornerRadius.")]
        [Category(PROPERTY_CATEGORY)]
        public CornerRadius CornerRadius
        {
            // XAML, bindings and styles set the dependency property directly and skip these
            // accessors, so logic placed here would not run for them. The default is a
            // CornerRadius of 0.
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Identifies the HighlightCornerRadius dependency property.
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty = DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XTabControl), new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Gets or sets the HightligtCornerRadius.
        /// </summary>
        [Description("Gets or sets the HightligtCornerRadius.")]
        [Category(PROPERTY_CATEGORY)]
        public CornerRadius HighlightCornerRadius
        {
            get { return (CornerRadius)GetValue(HighlightCornerRadiusProperty); }
            set { SetValue(HighlightCornerRadiusProperty, value); }
        }

        /// <summary>
        /// Identifies the HighlightBorderThickness dependency property.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty = DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XTabControl), new PropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Gets or sets the HighlightBorderThickness.
        /// </summary>
        [Description(" Gets or sets the HighlightBorderThickness.")]
        [Category(PROPERTY_CATEGORY)]
        public Thickness HighlightBorderThickness
        {
            // The default is a thickness of 0 on every side, so the highlight border takes no
            // space until a value is set.
            get { return (Thickness)GetValue(HighlightBorderThicknessProperty); }
            set { SetValue(HighlightBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Identifies the HighlightBorderBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty = DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(XTabControl), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the HighlightBorderBrushProperty.
        /// </summary>
        [Description("Gets or sets the HighlightBorderBrushProperty.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush HighlightBorderBrush
        {
            get { return (Brush)GetValue(HighlightBorderBrushProperty); }
            set { SetValue(HighlightBorderBrushProperty, value); }
        }

        /// <summary>
        /// Identifies the TextDropShadowColor dependency property.
        /// </summary>
        public static readonly DependencyProperty TextDropShadowColorProperty = DependencyProperty.Register("TextDropShadowColor", typeof(Brush), typeof(XTabControl), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the color of the text drop shadow.
        /// </summary>
        [Description("Gets or sets the color of the text drop shadow.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush TextDropShadowColor
        {
            get { return (Brush)GetValue(TextDropShadowColorProperty); }
            set { SetValue(TextDropShadowColorProperty, value); }
        }

        /// <summary>
        /// Identifies the FocusColor dependency property.
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty = DependencyProperty.Register("FocusColor", typeof(Brush), typeof(XTabControl), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the color of the focus border.
        /// </summary>
        [Description("Gets or sets the color of the focus border.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush FocusColor
        {
            get { return (Brush)GetValue(FocusColorProperty); }
            set { SetValue(FocusColorProperty, value); }
        }

        /// <summary>
        /// Identifies the Header dependency property.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(Object), typeof(XTabControl), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the a header.
        /// </summary>
        [Description("Gets or sets the a header.")]
        [Category(PROPERTY_CATEGORY)]
        public Object Header
        {
            // A header for the control as a whole, separate from each tab item's own Header. The
            // type is Object and the default is null.
            get { return (Object)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// Identifies the ScrollViewerStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty ScrollViewerStyleProperty = DependencyProperty.Register("ScrollViewerStyle", typeof(Style), typeof(XTabControl), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets a scroll viewer style.
        /// </summary>
        [Description("Gets or sets a scroll viewer style.")]
        [Category(PROPERTY_CATEGORY)]
        public Style ScrollViewerStyle
        {
            // The StyleTypedProperty attribute on the class declares this as a ScrollViewer style.
            // The default is null.
            get { return (Style)GetValue(ScrollViewerStyleProperty); }
            set { SetValue(ScrollViewerStyleProperty, value); }
        }

        /// <summary>
        /// There is one positioner per tab control. It is created in the constructor and reused
        /// across every Loaded and Unloaded cycle.
        /// </summary>
        private ElementPositioner.ElementPositioner elementPositioner;

        static XTabControl()
        {
            // Makes the default style lookup use XTabControl as its key. Without it, the plain
            // TabControl style would apply and the extra properties would have no effect.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XTabControl), new FrameworkPropertyMetadata(typeof(XTabControl)));
        }

        /// <summary>
        /// Initializes a new instance of the XTabControl class.
        /// </summary>
        public XTabControl()
            : base()
        {
            // Must exist before the handlers below are attached, because each of them uses it.
            this.elementPositioner = new ElementPositioner.ElementPositioner();

            // Loaded and Unloaded can fire repeatedly as the control is removed from and re-added
            // to the tree, so the adjustment runs on every load and cleanup runs on every unload.
            this.Loaded += new RoutedEventHandler(XTabControlLoaded);
            this.Unloaded += new RoutedEventHandler(XTabControlUnloaded);

            // Tab items can be regenerated after Loaded, for example when the items change, so the
            // adjustment is repeated once the new containers exist.
            this.ItemContainerGenerator.StatusChanged += new EventHandler(ItemContainerGeneratorStatusChanged);
        }

        private void XTabControlLoaded(object sender, RoutedEventArgs e)
        {
            this.elementPositioner.AdjustElementPositions(this);
        }

        private void XTabControlUnloaded(object sender, RoutedEventArgs e)
        {
            this.elementPositioner.CleanResources();
        }

        private void ItemContainerGeneratorStatusChanged(object sender, EventArgs e)
        {
            // Only ContainersGenerated means the generator has finished. The other states report
            // work in progress or an error.
            if (this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                this.elementPositioner.AdjustElementPositions(this);
            }
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // An item that is already an XTabItem is used directly. Every other item, including a
            // plain TabItem, gets wrapped.
            return (item is XTabItem);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Wrapping items in XTabItem keeps ItemContainerStyle aimed at the type that the
            // StyleTypedProperty attribute on this class declares.
            return new XTabItem();
        }
    }
}
