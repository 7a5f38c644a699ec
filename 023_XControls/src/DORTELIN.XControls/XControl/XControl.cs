/*
 * Extends a plain WPF Control with five styling values: a corner radius, a highlight corner
 * radius, a highlight border thickness, a highlight border brush and a focus brush. Each is held
 * in a dependency property, so styles, templates, bindings and triggers can read and set it. The
 * properties do no work of their own here; they only store values. The static constructor points
 * the control at a default style keyed by its own type, which is where those values can take
 * effect.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DORTELIN.XControls
{
    /// <summary>
    /// The class <c>XControl</c> represents an extended <c>Control</c> with additional properties like <c>CornerRadius</c>.
    /// </summary>
    [Description("The class XControl represents an extended Control with additional properties like CornerRadius.")]
    [Category("DORTELIN XControl Properties")]
    public class XControl : Control
    {
        private const string PROPERTY_CATEGORY = "DORTELIN XControl Properties";

        /// <summary>
        /// DP for <c>CornerRadius</c>.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XControl), new PropertyMetadata(new CornerRadius(0)));
        /// <summary>
        /// DP for <c>HighlightCornerRadius</c>.
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty = DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XControl), new PropertyMetadata(new CornerRadius(0)));       

        /// <summary>
        /// DP for <c>HighlightBorderThicknessProperty</c>.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty = DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XControl), new PropertyMetadata(new Thickness(0)));
        /// <summary>
        /// DP for <c>HighlightBorderBrush</c>.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty = DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(XControl), new PropertyMetadata(null));

        /// <summary>
        /// DP for <c>FocusColor</c>.
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty = DependencyProperty.Register("FocusColor", typeof(Brush), typeof(XControl), new PropertyMetadata(null));       

        /// <summary>
        /// Runs once per type, before the first instance is created, so every XControl resolves the
        /// same default style.
        /// </summary>
        static XControl()
        {
            // Tells WPF to use the style keyed by typeof(XControl) instead of the one Control
            // inherits. Removing this line would leave the control without that default style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XControl), new FrameworkPropertyMetadata(typeof(XControl)));
        }


        #region Properties

        /// <summary>
        /// Gets or sets the <c>CornerRadius</c>.
        /// </summary>
        [Description("Gets or sets the CornerRadius.")]
        [Category("DORTELIN XControl Properties")]
        public CornerRadius CornerRadius
        {
            // The unboxing cast matches the CornerRadius type given at registration, and the
            // default of new CornerRadius(0) means a value is always present.
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>HightligtCornerRadius</c>.
        /// </summary>
        [Description("Gets or sets the HightligtCornerRadius.")]
        [Category("DORTELIN XControl Properties")]
        public CornerRadius HighlightCornerRadius
        {
            // The highlight radius is stored apart from CornerRadius, so the two can differ, for
            // example CornerRadius 4 with HighlightCornerRadius 2.
            get { return (CornerRadius)GetValue(HighlightCornerRadiusProperty); }
            set { SetValue(HighlightCornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>HighlightBorderThickness</c>.
        /// </summary>
        [Description(" Gets or sets the HighlightBorderThickness.")]
        [Category("DORTELIN XControl Properties")]
        public Thickness HighlightBorderThickness
        {
            // Thickness(0) is the default, so the highlight border has a width of zero on every
            // side until one is set.
            get { return (Thickness)GetValue(HighlightBorderThicknessProperty); }
            set { SetValue(HighlightBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>HighlightBorderBrushProperty</c>.
        /// </summary>
        [Description("Gets or sets the HighlightBorderBrushProperty.")]
        [Category("DORTELIN XControl Properties")]
        public Brush HighlightBorderBrush
        {
            // Defaults to null, so no highlight border brush is supplied until a style, binding or
            // caller sets one.
            get { return (Brush)GetValue(HighlightBorderBrushProperty); }
            set { SetValue(HighlightBorderBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the focus border.
        /// </summary>
        [Description("Gets or sets the color of the focus border.")]
        [Category("DORTELIN XControl Properties")]
        public Brush FocusColor
        {
            // Also defaults to null; this reads the value, including one supplied by a style.
            get { return (Brush)GetValue(FocusColorProperty); }
            // SetValue stores a local value, and by WPF precedence a local value overrides what a
            // style setter supplies for this property.
            set { SetValue(FocusColorProperty, value); }
        }

        #endregion
    }
}
