namespace DORTELIN.XControls
{
    using System;
    using DORTELIN.XControls.ElementPositioner;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;
    using DORTELIN.XControls;

    /// <summary>
    /// The class XComboBox represents an extended ComboBox with
    /// additional properties like CornerRadius and SelectedItemTemplate.
    /// </summary>
    [Description("The class XComboBox represents an extended ComboBox with additional properties like CornerRadius and SelectedItemTemplate.")]
    [Category(PROPERTY_CATEGORY)]
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(XComboBoxItem))]
    [StyleTypedProperty(Property = "ScrollViewerStyle", StyleTargetType = typeof(ScrollViewer))]
    [StyleTypedProperty(Property = "ComboBoxToggleButtonStyle", StyleTargetType = typeof(System.Windows.Controls.Primitives.ToggleButton))]
    public class XComboBox : ComboBox
    {
        /// <summary>
        /// Shared by the Category attributes on the class and its properties so the designer groups
        /// them together. Changing it regroups all of them.
        /// </summary>
        private const string PROPERTY_CATEGORY = "DORTELIN XComboBox Properties";

        /// <summary>
        /// Identifies the CornerRadius dependency property.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XComboBox), new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Gets or sets the CornerRadius.
        /// </summary>
        [Description("Gets or sets the CornerRadius.")]
        [Category(PROPERTY_CATEGORY)]
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Identifies the HighlightCornerRadius dependency property.
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty = DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XComboBox), new PropertyMetadata(new CornerRadius(0)));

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
        public static readonly DependencyProperty HighlightBorderThicknessProperty = DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XComboBox), new PropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Gets or sets the HighlightBorderThickness.
        /// </summary>
        [Description(" Gets or sets the HighlightBorderThickness.")]
        [Category(PROPERTY_CATEGORY)]
        public Thickness HighlightBorderThickness
        {
            get { return (Thickness)GetValue(HighlightBorderThicknessProperty); }
            set { SetValue(HighlightBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Identifies the HighlightBorderBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty = DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(XComboBox), new PropertyMetadata(null));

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
        public static readonly DependencyProperty TextDropShadowColorProperty = DependencyProperty.Register("TextDropShadowColor", typeof(Brush), typeof(XComboBox), new PropertyMetadata(null));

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
        public static readonly DependencyProperty FocusColorProperty = DependencyProperty.Register("FocusColor", typeof(Brush), typeof(XComboBox), new PropertyMetadata(null));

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
        /// Identifies the SubContent dependency property.
        /// </summary>
        public static readonly DependencyProperty SubContentProperty = DependencyProperty.Register("SubContent", typeof(Object), typeof(XComboBox), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets or sets a sub content.
        /// </summary>
        [Description("Gets or sets a sub content.")]
        [Category(PROPERTY_CATEGORY)]
        public Object SubContent
        {
            get { return (Object)GetValue(SubContentProperty); }
            set { SetValue(SubContentProperty, value); }
        }

        /// <summary>
        /// Identifies the ScrollViewerStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty ScrollViewerStyleProperty = DependencyProperty.Register("ScrollViewerStyle", typeof(Style), typeof(XComboBox), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets a scroll viewer style.
        /// </summary>
        [Description("Gets or sets a scroll viewer style.")]
        [Category(PROPERTY_CATEGORY)]
        public Style ScrollViewerStyle
        {
            get { return (Style)GetValue(ScrollViewerStyleProperty); }
            set { SetValue(ScrollViewerStyleProperty, value); }
        }

        /// <summary>
        /// Identifies the ComboBoxToggleButtonStyle dependency property.
        /// </summary>
        public static readonly DependencyProperty ComboBoxToggleButtonStyleProperty = DependencyProperty.Register("ComboBoxToggleButtonStyle", typeof(Style), typeof(XComboBox), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets or sets a style for the toggle button.
        /// </summary>
        [Description("Gets or sets a style for the toggle button.")]
        [Category(PROPERTY_CATEGORY)]
        public Style ComboBoxToggleButtonStyle
        {
            get { return (Style)GetValue(ComboBoxToggleButtonStyleProperty); }
            set { SetValue(ComboBoxToggleButtonStyleProperty, value); }
        }

        /// <summary>
        /// Identifies the SelectedItemTemplate dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedItemTemplateProperty = DependencyProperty.Register("SelectedItemTemplate", typeof(DataTemplate), typeof(XComboBox), new PropertyMetadata(null, new PropertyChangedCallback(OnSelectedItemTemplateChanged)));

        /// <summary>
        /// Gets or sets the a different data template for a selected item.
        /// </summary>
        [Description("Gets or sets the a different data template for a selected item.")]
        [Category(PROPERTY_CATEGORY)]
        public System.Windows.DataTemplate SelectedItemTemplate
        {
            // Every change goes through OnSelectedItemTemplateChanged, which keeps
            // ComputedSelectedItemTemplate in step.
            get { return (DataTemplate)GetValue(SelectedItemTemplateProperty); }
            set { SetValue(SelectedItemTemplateProperty, value); }
        }

        /// <summary>
        /// Identifies the ComputedSelectedItemTemplateProperty dependency property key.
        /// </summary>
        public static DependencyPropertyKey ComputedSelectedItemTemplatePropertyKey = DependencyProperty.RegisterReadOnly("ComputedSelectedItemTemplate", typeof(DataTemplate), typeof(XComboBox), new PropertyMetadata(null));

        /// <summary>
        /// Identifies the ComputedSelectedItemTemplate dependency property.
        /// </summary>
        public static readonly DependencyProperty ComputedSelectedItemTemplateProperty = ComputedSelectedItemTemplatePropertyKey.DependencyProperty;

        /// <summary>
        /// Gets the computed data template.
        /// </summary>
        [Description("Gets the computed data template.")]
        [Category(PROPERTY_CATEGORY)]
        public DataTemplate ComputedSelectedItemTemplate
        {
            // Outside code can only read this property. It is written only through the private
            // setter using the property key. Rule: it holds SelectedItemTemplate when that is
            // non-null, and ItemTemplate otherwise. Example: with ItemTemplate T and no
            // SelectedItemTemplate, it is T. Setting SelectedItemTemplate S makes it S, and
            // clearing S makes it T again.
            get { return (DataTemplate)GetValue(ComputedSelectedItemTemplateProperty); }
            private set { SetValue(ComputedSelectedItemTemplatePropertyKey, value); }
        }

        /// <summary>
        /// There is one positioner per combo box. It is created in the constructor and reused
        /// across every Loaded and Unloaded cycle.
        /// </summary>
        private ElementPositioner.ElementPositioner elementPositioner;

        static XComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XComboBox), new FrameworkPropertyMetadata(typeof(XComboBox)));
        }

        /// <summary>
        /// Initializes a new instance of the XComboBox class.
        /// </summary>
        public XComboBox()
            : base()
        {
            // Must be created before the handlers below are attached, because each of them uses
            // it.
            this.elementPositioner = new ElementPositioner.ElementPositioner();

            // Loaded and Unloaded can fire more than once as the control leaves and re-enters the
            // visual tree, so both adjustment and cleanup repeat on each cycle.
            this.Loaded += new RoutedEventHandler(XComboBoxLoaded);
            this.Unloaded += new RoutedEventHandler(XComboBoxUnloaded);

            // Containers are regenerated whenever the items change, which can happen after Loaded,
            // so the adjustment is repeated once new containers exist.
            this.ItemContainerGenerator.StatusChanged += new EventHandler(ItemContainerGeneratorStatusChanged);
        }

        private void XComboBoxLoaded(object sender, RoutedEventArgs e)
        {
            this.elementPositioner.AdjustElementPositions(this);

            // Applies the fallback rule again at load time, so the computed template reflects
            // ItemTemplate when no SelectedItemTemplate is set.
            if (this.SelectedItemTemplate == null)
            {
                this.ComputedSelectedItemTemplate = this.ItemTemplate;
            }
        }

        private void XComboBoxUnloaded(object sender, RoutedEventArgs e)
        {
            // Runs on every Unloaded. The next Loaded calls AdjustElementPositions again on the
            // same positioner.
            this.elementPositioner.CleanResources();
        }

        private void ItemContainerGeneratorStatusChanged(object sender, EventArgs e)
        {
            // StatusChanged also reports NotStarted, GeneratingContainers and Error. Only
            // ContainersGenerated means the containers are all in place.
            if (this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                this.elementPositioner.AdjustElementPositions(this);
            }
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // An item that is already an XComboBoxItem serves as its own container. Every other
            // item, including a plain ComboBoxItem, gets wrapped.
            return (item is XComboBoxItem);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Wrapping items in XComboBoxItem keeps ItemContainerStyle aimed at the type that the
            // StyleTypedProperty attribute on this class declares.
            return new XComboBoxItem();
        }

        private void OnSelectedItemTemplateChangedAction(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // Note: initial assignment will cause old (null) and new (null) to be equal.
            if (e.NewValue == e.OldValue)
            {
                return;
            }

            // Clearing SelectedItemTemplate falls back to whatever ItemTemplate holds now.
            if (e.NewValue == null)
            {
                this.ComputedSelectedItemTemplate = this.ItemTemplate;
                return;
            }

            // The property is registered as DataTemplate, so only a DataTemplate or null arrives
            // here, and the cast yields the new template.
            this.ComputedSelectedItemTemplate = (e.NewValue as DataTemplate);
        }

        protected override void OnItemTemplateChanged(DataTemplate oldItemTemplate, DataTemplate newItemTemplate)
        {
            // The base handling runs first. By this point ItemTemplate already holds
            // newItemTemplate.
            base.OnItemTemplateChanged(oldItemTemplate, newItemTemplate);

            // An explicit SelectedItemTemplate takes precedence. ItemTemplate changes reach the
            // computed value only while it is null.
            if (this.SelectedItemTemplate == null)
            {
                this.ComputedSelectedItemTemplate = this.ItemTemplate;
            }
        }

        /// <summary>
        /// Called when the SelectedItemTemplate is changed.
        /// </summary>
        /// <param name="source">Source of the event (should be XComboBox).</param>
        /// <param name="e">Event args.</param>
        protected static void OnSelectedItemTemplateChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as XComboBox).OnSelectedItemTemplateChangedAction(source, e);
        }
    }
}
