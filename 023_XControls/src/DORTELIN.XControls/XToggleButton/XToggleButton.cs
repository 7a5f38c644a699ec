using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace DORTELIN.XControls
{
    /// <summary>
    /// The class XToggleButton represents an extended ToggleButton with additional properties like Icon, SubContent or HighlightColor.
    /// </summary>
    public class XToggleButton : System.Windows.Controls.Primitives.ToggleButton
    {
        #region Members and Properties

        /// <summary>
        /// Every Category attribute in this class refers to this constant, so changing the text
        /// regroups all of its properties in the designer property grid.
        /// </summary>
        private const string PROPERTY_CATEGORY = "DORTELIN XToggleButton Properties";

        /// <summary>
        /// Backing store for CornerRadius.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XToggleButton),
            new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Backing store for HighlightCornerRadius.
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty = DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XToggleButton),
            new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Backing store for HighlightBorderThickness.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty = DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XToggleButton),
            new PropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Backing store for HighlightBorderBrush.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty = DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(XToggleButton),
            new PropertyMetadata(null));

        /// <summary>
        /// Backing store for TextDropShadowColorProperty.
        /// </summary>
        public static readonly DependencyProperty TextDropShadowColorProperty = DependencyProperty.Register("TextDropShadowColor", typeof(Brush), typeof(XToggleButton),
            new PropertyMetadata(null));

        /// <summary>
        /// Backing store for FocusColorProperty.
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty = DependencyProperty.Register("FocusColor", typeof(Brush), typeof(XToggleButton),
            new PropertyMetadata(null));

        /// <summary>
        /// Backing store for SubContent.
        /// </summary>
        public static readonly DependencyProperty SubContentProperty = DependencyProperty.Register("SubContent", typeof(object), typeof(XToggleButton),
            new FrameworkPropertyMetadata(null));


        /// <summary>
        /// Backing store for Icon.
		/// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(object), typeof(XToggleButton),
            new PropertyMetadata(null));


        /// <summary>
        /// Backing store for IconChecked.
		/// </summary>
        public static readonly DependencyProperty IconCheckedProperty = DependencyProperty.Register("IconChecked", typeof(object), typeof(XToggleButton),
            new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the CornerRadius.
        /// </summary>
        [Description("Gets or sets the CornerRadius.")]
        [Category(PROPERTY_CATEGORY)]
        public CornerRadius CornerRadius
        {
            // The unboxing cast is safe because the property is registered as CornerRadius with a
            // non-null default; unset reads as CornerRadius(0).
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            // Bindings, styles and templates call SetValue directly and skip this wrapper, so
            // logic placed here would not run for them.
            set { SetValue(CornerRadiusProperty, value); }
        }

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
        /// Gets or sets the HighlightBorderThickness.
        /// </summary>
        [Description(" Gets or sets the HighlightBorderThickness.")]
        [Category(PROPERTY_CATEGORY)]
        public Thickness HighlightBorderThickness
        {
            // Unset reads as Thickness(0), a zero highlight border on every side.
            get { return (Thickness)GetValue(HighlightBorderThicknessProperty); }
            set { SetValue(HighlightBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Gets or sets the HighlightBorderBrushProperty.
        /// </summary>
        [Description("Gets or sets the HighlightBorderBrushProperty.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush HighlightBorderBrush
        {
            // Null by default; a null brush paints nothing.
            get { return (Brush)GetValue(HighlightBorderBrushProperty); }
            set { SetValue(HighlightBorderBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the text drop shadow.
        /// </summary>
        [Description("Gets or sets the color of the text drop shadow.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush TextDropShadowColor
        {
            // Null by default, so no shadow colour is given until a brush is set.
            get { return (Brush)GetValue(TextDropShadowColorProperty); }
            set { SetValue(TextDropShadowColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the focus border.
        /// </summary>
        [Description("Gets or sets the color of the focus border.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush FocusColor
        {
            // Null by default, so no focus colour is given until a brush is set.
            get { return (Brush)GetValue(FocusColorProperty); }
            set { SetValue(FocusColorProperty, value); }
        }


        /// <summary>
        /// Gets or sets a sub content.
        /// </summary>
        [Description("Gets or sets a sub content.")]
        [Category(PROPERTY_CATEGORY)]
        public object SubContent
        {
            // Kept apart from Content, so setting one leaves the other unchanged; null by default.
            get { return GetValue(SubContentProperty); }
            set { SetValue(SubContentProperty, value); }
        }


        /// <summary>
        /// Gets or sets the IconProperty.
        /// </summary>
        [Description("Gets or sets the IconProperty.")]
        [Category(PROPERTY_CATEGORY)]
        public object Icon
        {
            // Typed object so any content can serve as the icon; null by default.
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }


        /// <summary>
        /// Gets or sets the IconCheckedProperty.
        /// </summary>
        [Description("Gets or sets the IconCheckedProperty.")]
        [Category(PROPERTY_CATEGORY)]
        public object IconChecked
        {
            // Independent of Icon: setting one never changes the other, and both start null.
            get { return GetValue(IconCheckedProperty); }
            set { SetValue(IconCheckedProperty, value); }
        }


        #endregion

        static XToggleButton()
        {
            // Without this override the control keeps ToggleButton's default style key and uses
            // the plain ToggleButton template, so Icon, IconChecked and SubContent would have no
            // effect. A style keyed by typeof(XToggleButton) has to be supplied by the theme.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XToggleButton), new FrameworkPropertyMetadata(typeof(XToggleButton)));
        }
    }
}
