using Microsoft.Windows.Design.PropertyEditing;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DORTELIN.XControls
{
    /// <summary>
    /// The class <c>XExpander</c> represents an extended <c>Expander</c> with additional properties like <c>Icon</c> or <c>CornerRadius</c>.
    /// </summary>
    [Description("The class XExpander represents an extended Expander with additional properties like Icon or CornerRadius.")]
    [Category("DORTELIN XExpander Properties")]
    [StyleTypedProperty(Property = "ExpanderToggleButtonStyle", StyleTargetType = typeof(ToggleButton))]
    public class XExpander : Expander
    {
        private const string PROPERTY_CATEGORY = "DORTELIN XExpander Properties";

        /// <summary>
        /// DP for <c>CornerRadius</c>.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XExpander), new PropertyMetadata(new CornerRadius(0)));
        /// <summary>
        /// DP for <c>HighlightCornerRadius</c>.
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty = DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XExpander), new PropertyMetadata(new CornerRadius(0)));
        /// <summary>
        /// DP for <c>HighlightBorderThickness</c>.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty = DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XExpander), new PropertyMetadata(new Thickness(0)));
        /// <summary>
        /// DP for <c>HighlightBorderBrush</c>.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty = DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(XExpander), new PropertyMetadata(null));
        /// <summary>
        /// DP for <c>TextDropShadowColor</c>.
        /// </summary>
        public static readonly DependencyProperty TextDropShadowColorProperty = DependencyProperty.Register("TextDropShadowColor", typeof(Brush), typeof(XExpander), new PropertyMetadata(null));
        /// <summary>
        /// DP for <c>FocusColor</c>.
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty = DependencyProperty.Register("FocusColor", typeof(Brush), typeof(XExpander), new PropertyMetadata(null));

        /// <summary>
        /// DP for <c>Icon</c>.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(object), typeof(XExpander), new PropertyMetadata(null));
        /// <summary>
        /// DP for <c>ExpanderToggleButtonStyle</c>.
        /// </summary>
        public static readonly DependencyProperty ExpanderToggleButtonStyleProperty = DependencyProperty.Register("ExpanderToggleButtonStyle", typeof(Style), typeof(XExpander), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// DP for <c>HeaderMargin</c>.
        /// </summary>
        public static readonly DependencyProperty HeaderMarginProperty = DependencyProperty.Register("HeaderMargin", typeof(Thickness), typeof(XExpander), new FrameworkPropertyMetadata(new Thickness(10,0,0,0)));
        /// <summary>
        /// DP for <c>AdditionalHeaderContent</c>.
        /// </summary>
        public static readonly DependencyProperty AdditionalHeaderContentProperty = DependencyProperty.Register("AdditionalHeaderContent", typeof(object), typeof(XExpander), new FrameworkPropertyMetadata(null));

        
        static XExpander()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XExpander), new FrameworkPropertyMetadata(typeof(XExpander)));
        }

        #region Properties

        /// <summary>
        /// Gets or sets the <c>CornerRadius</c>.
        /// </summary>
        [Description("Gets or sets the CornerRadius.")]
        [Category("DORTELIN XExpander Properties")]
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>HightligtCornerRadius</c>.
        /// </summary>
        [Description("Gets or sets the HightligtCornerRadius.")]
        [Category("DORTELIN XExpander Properties")]
        public CornerRadius HighlightCornerRadius
        {
            get { return (CornerRadius)GetValue(HighlightCornerRadiusProperty); }
            set { SetValue(HighlightCornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>HighlightBorderThickness</c>.
        /// </summary>
        [Description(" Gets or sets the HighlightBorderThickness.")]
        [Category("DORTELIN XExpander Properties")]
        public Thickness HighlightBorderThickness
        {
            get { return (Thickness)GetValue(HighlightBorderThicknessProperty); }
            set { SetValue(HighlightBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>HighlightBorderBrushProperty</c>.
        /// </summary>
        [Description("Gets or sets the HighlightBorderBrushProperty.")]
        [Category("DORTELIN XExpander Properties")]
        public Brush HighlightBorderBrush
        {
            get { return (Brush)GetValue(HighlightBorderBrushProperty); }
            set { SetValue(HighlightBorderBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the text drop shadow.
        /// </summary>
        [Description("Gets or sets the color of the text drop shadow.")]
        [Category("DORTELIN XExpander Properties")]
        public Brush TextDropShadowColor
        {
            get { return (Brush)GetValue(TextDropShadowColorProperty); }
            set { SetValue(TextDropShadowColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the focus border.
        /// </summary>
        [Description("Gets or sets the color of the focus border.")]
        [Category("DORTELIN XExpander Properties")]
        public Brush FocusColor
        {
            get { return (Brush)GetValue(FocusColorProperty); }
            set { SetValue(FocusColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>IconProperty</c>.
        /// </summary>
        [Description("Gets or sets the IconProperty.")]
        [Category("DORTELIN XExpander Properties")]
        public object Icon
        {
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// Gets or sets the a style for the expander toggle button.
        /// </summary>
        [Description("Gets or sets the a style for the expander toggle button.")]
        [Category("DORTELIN XExpander Properties")]
        public Style ExpanderToggleButtonStyle
        {
            get { return (Style)GetValue(ExpanderToggleButtonStyleProperty); }
            set { SetValue(ExpanderToggleButtonStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets a header margin.
        /// </summary>
        [Description("Gets or sets a header margin.")]
        [Category("DORTELIN XExpander Properties")]
        public Thickness HeaderMargin
        {
            get { return (Thickness)GetValue(HeaderMarginProperty); }
            set { SetValue(HeaderMarginProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>AdditionalHeaderContent</c>.
        /// </summary>
        [Description("Gets or sets the additionalHeaderContent.")]
        [Category("DORTELIN XExpander Properties")]
        [AlternateContentProperty]
        public object AdditionalHeaderContent
        {
            get { return GetValue(AdditionalHeaderContentProperty); }
            set { SetValue(AdditionalHeaderContentProperty, value); }
        }
        #endregion
    }
}
