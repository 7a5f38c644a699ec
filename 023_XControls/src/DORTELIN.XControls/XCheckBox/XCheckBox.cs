namespace DORTELIN.XControls
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Controls;
    using DORTELIN.XControls.ElementPositioner;
    using System.ComponentModel;

    /// <summary>
    /// The class XCheckBox represents an extended CheckBox with additional properties like Icon or CornerRadius.
    /// </summary>
    [Description("The class XCheckBox represents an extended CheckBox with additional properties like Icon or CornerRadius.")]
    [Category(PROPERTY_CATEGORY)]
    public class XCheckBox : CheckBox
    {
        /// <summary>
        /// Shared by the Category attribute on the class and on every property below, so the
        /// designer shows them all under one heading. Renaming it regroups all of them.
        /// </summary>
        private const string PROPERTY_CATEGORY = "DORTELIN XCheckBox Properties";

        /// <summary>
        /// Identifies the CornerRadius dependency property.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XCheckBox), new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Gets or sets the CornerRadius.
        /// </summary>
        [Description("Gets or sets the CornerRadius.")]
        [Category(PROPERTY_CATEGORY)]
        public CornerRadius CornerRadius
        {
            // XAML, bindings, styles and animations set the dependency property directly and
            // bypass this wrapper, so logic added to these accessors would not run for them. The
            // default is a CornerRadius of 0 on every corner.
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Identifies the HighlightCornerRadius dependency property.
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty = DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XCheckBox), new PropertyMetadata(new CornerRadius(0)));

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
        public static readonly DependencyProperty HighlightBorderThicknessProperty = DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XCheckBox), new PropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Gets or sets the HighlightBorderThickness.
        /// </summary>
        [Description(" Gets or sets the HighlightBorderThickness.")]
        [Category(PROPERTY_CATEGORY)]
        public Thickness HighlightBorderThickness
        {
            // The default is a thickness of 0 on every side, so the highlight border takes no
            // space until a style or caller sets a value.
            get { return (Thickness)GetValue(HighlightBorderThicknessProperty); }
            set { SetValue(HighlightBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Identifies the HighlightBorderBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty = DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(XCheckBox), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the HighlightBorderBrushProperty.
        /// </summary>
        [Description("Gets or sets the HighlightBorderBrushProperty.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush HighlightBorderBrush
        {
            // The default is null, and a null brush paints nothing, so the highlight border stays
            // invisible until a brush is assigned.
            get { return (Brush)GetValue(HighlightBorderBrushProperty); }
            set { SetValue(HighlightBorderBrushProperty, value); }
        }

        /// <summary>
        /// Identifies the TextDropShadowColor dependency property.
        /// </summary>
        public static readonly DependencyProperty TextDropShadowColorProperty = DependencyProperty.Register("TextDropShadowColor", typeof(Brush), typeof(XCheckBox), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the color of the text drop shadow.
        /// </summary>
        [Description("Gets or sets the color of the text drop shadow.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush TextDropShadowColor
        {
            // The property is typed as Brush despite the "Color" in its name. Setting a Color
            // value in code fails the type check in SetValue and throws. In XAML, a color string
            // still converts through the Brush converter.
            get { return (Brush)GetValue(TextDropShadowColorProperty); }
            set { SetValue(TextDropShadowColorProperty, value); }
        }

        /// <summary>
        /// Identifies the FocusColor dependency property.
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty = DependencyProperty.Register("FocusColor", typeof(Brush), typeof(XCheckBox), new PropertyMetadata(null));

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
        /// Identifies the Icon dependency property.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(Object), typeof(XCheckBox), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the IconProperty.
        /// </summary>
        [Description("Gets or sets the IconProperty.")]
        [Category(PROPERTY_CATEGORY)]
        public Object Icon
        {
            // The type is Object, so this can hold any content, such as an image, a shape or text.
            // The default is null.
            get { return (Object)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// Identifies the IconChecked dependency property.
        /// </summary>
        public static readonly DependencyProperty IconCheckedProperty = DependencyProperty.Register("IconChecked", typeof(Object), typeof(XCheckBox), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the IconCheckedProperty.
        /// </summary>
        [Description("Gets or sets the IconCheckedProperty.")]
        [Category(PROPERTY_CATEGORY)]
        public Object IconChecked
        {
            // This is stored independently of Icon, and setting one never changes the other. The
            // default is null.
            get { return (Object)GetValue(IconCheckedProperty); }
            set { SetValue(IconCheckedProperty, value); }
        }

        /// <summary>
        /// Identifies the SubContent dependency property.
        /// </summary>
        public static readonly DependencyProperty SubContentProperty = DependencyProperty.Register("SubContent", typeof(Object), typeof(XCheckBox), new FrameworkPropertyMetadata(null));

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
        /// Runs once, before the type is first used, so the style key override is in place before
        /// any instance exists.
        /// </summary>
        static XCheckBox()
        {
            // Makes the default style lookup use XCheckBox as its key, so the theme style for this
            // type applies. Without it, the control would pick up the plain CheckBox style, whose
            // template ignores the extra properties above.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XCheckBox), new FrameworkPropertyMetadata(typeof(XCheckBox)));
        }
    }
}
