using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DORTELIN.XControls
{
    /// <summary>
    /// Represents a selectable button control with additional properties like Icon and CornerRadius.
    /// </summary>
    /// <remarks>
    /// Graphical representation of the class
    /// <code>
    /// &lt;UserControl xmlns="http://schemas.microsoft.com/winfx/2006/xaml/presentation"
    ///                   xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml"&gt;
    ///       &lt;DORTELIN.XControls.XButton/&gt;
    /// &lt;/UserControl&gt;
    /// </code>
    /// </remarks>
    [Description("The class XButton represents an extended Button with additional properties like Icon or CornerRadius.")]
    [Category("DORTELIN XButton Properties")]
    public class XButton : Button
    {

        #region Members and Properties

        private const string PROPERTY_CATEGORY = "DORTELIN XButton Properties";

        /// <summary>
        /// Backing store for CornerRadius.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XButton), new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Backing store for HighlightCornerRadius.
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty = DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XButton), new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Backing store for HighlightBorderThickness.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty = DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XButton), new PropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Backing store for HighlightBorderBrush.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty = DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(XButton), new PropertyMetadata(null));

        /// <summary>
        /// Backing store for TextDropShadowColorProperty.
        /// </summary>
        public static readonly DependencyProperty TextDropShadowColorProperty = DependencyProperty.Register("TextDropShadowColor", typeof(Brush), typeof(XButton), new PropertyMetadata(null));

        /// <summary>
        /// Backing store for FocusColorProperty.
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty = DependencyProperty.Register("FocusColor", typeof(Brush), typeof(XButton), new PropertyMetadata(null));

        /// <summary>
        /// Backing store for IconProperty.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(object), typeof(XButton), new PropertyMetadata(null));

        /// <summary>
        /// Backing store for SubContent.
        /// </summary>
        public static readonly DependencyProperty SubContentProperty = DependencyProperty.Register("SubContent", typeof(object), typeof(XButton), new FrameworkPropertyMetadata(null));


        /// <summary>
        /// Gets or sets the CornerRadius.
        /// </summary>
        [Description("Gets or sets the CornerRadius.")]
        [Category("DORTELIN XButton Properties")]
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
        [Category("DORTELIN XButton Properties")]
        public CornerRadius HighlightCornerRadius
        {
            get { return (CornerRadius)GetValue(HighlightCornerRadiusProperty); }
            set { SetValue(HighlightCornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the HighlightBorderThickness.
        /// </summary>
        [Description(" Gets or sets the HighlightBorderThickness.")]
        [Category("DORTELIN XButton Properties")]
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
        [Category("DORTELIN XButton Properties")]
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
        [Category("DORTELIN XButton Properties")]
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
        [Category("DORTELIN XButton Properties")]
        public Brush FocusColor
        {
            // Null by default, so no focus colour is given until a brush is set.
            get { return (Brush)GetValue(FocusColorProperty); }
            set { SetValue(FocusColorProperty, value); }
        }
        /// <summary>
        /// Gets or sets the IconProperty.
        /// </summary>
        [Description("Gets or sets the IconProperty.")]
        [Category("DORTELIN XButton Properties")]
        public object Icon
        {
            // Typed object so any content can serve as the icon; null by default.
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// Gets or sets a sub content.
        /// </summary>
        [Description("Gets or sets a sub content.")]
        [Category("DORTELIN XButton Properties")]
        public object SubContent
        {
            // Kept apart from Content, so setting one leaves the other unchanged; null by default.
            get { return GetValue(SubContentProperty); }
            set { SetValue(SubContentProperty, value); }
        }

        #endregion

        static XButton()
        {
            // Without this override XButton keeps Button's default style key and uses the plain
            // Button template, so Icon, SubContent and the highlight properties would have no
            // effect. A style keyed by typeof(XButton) has to be supplied by the theme.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XButton), new FrameworkPropertyMetadata(typeof(XButton)));
        }
    }
}
