/*
 * Extends the scroll bar with four appearance values: an outer corner radius, a highlight corner
 * radius, a highlight border thickness and a highlight border brush. These dependency properties
 * have fixed defaults and no change callbacks. Scrolling behavior stays that of ScrollBar, and
 * only styles and templates read the new values.
 */
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Controls.Primitives;

namespace DORTELIN.XControls
{

    /// <summary>
    /// Value, range and thumb handling come from ScrollBar; nothing here overrides them.
    /// </summary>
    public class XScrollBar : ScrollBar
    {

        #region Members & Properties

        #region Defines the property category
        /// <summary>
        /// The attributes repeat this text as literals instead of reading the constant.
        /// </summary>
        private const string PROPERTY_CATEGORY = "DORTELIN XScrollBar Properties";
        #endregion


        #region CornerRadius

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XScrollBar),
                new UIPropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Gets or sets the CornerRadius.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the CornerRadius.")]
        [CategoryAttribute("DORTELIN XScrollBar Properties")]
        public CornerRadius CornerRadius
        {
            // Zero on every corner by default, so the bar stays square until a value is set.
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            // Styles and bindings write through SetValue directly, so setter logic added here
            // would be skipped.
            set { SetValue(CornerRadiusProperty, value); }
        }

        #endregion

        #region HightligtCornerRadius

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty =
            DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XScrollBar),
                new UIPropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Gets or sets the HightligtCornerRadius.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the HightligtCornerRadius.")]
        [CategoryAttribute("DORTELIN XScrollBar Properties")]
        public CornerRadius HighlightCornerRadius
        {
            // A separate radius for the highlight, also zero by default.
            get { return (CornerRadius)GetValue(HighlightCornerRadiusProperty); }
            set { SetValue(HighlightCornerRadiusProperty, value); }
        }

        #endregion

        #region HighlightBorderThickness

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty =
            DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XScrollBar),
                new UIPropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Gets or sets the HighlightBorderThickness.
        /// </summary>    
        [DescriptionAttribute(" Gets or sets the HighlightBorderThickness.")]
        [CategoryAttribute("DORTELIN XScrollBar Properties")]
        public Thickness HighlightBorderThickness
        {
            // Zero thickness by default, so no highlight border shows until one is set.
            get { return (Thickness)GetValue(HighlightBorderThicknessProperty); }
            set { SetValue(HighlightBorderThicknessProperty, value); }
        }

        #endregion

        #region HighlightBorderBrushProperty

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty =
            DependencyProperty.Register("HighlightBorderBrush", typeof(System.Windows.Media.Brush), typeof(XScrollBar),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the HighlightBorderBrushProperty.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the HighlightBorderBrushProperty.")]
        [CategoryAttribute("DORTELIN XScrollBar Properties")]
        public System.Windows.Media.Brush HighlightBorderBrush
        {
            // Null by default, so nothing is painted for the highlight border unless a brush is
            // supplied.
            get { return (System.Windows.Media.Brush)GetValue(HighlightBorderBrushProperty); }
            set { SetValue(HighlightBorderBrushProperty, value); }
        }

        #endregion

        #endregion


        #region Static constructor

        static XScrollBar()
        {
            // Makes WPF look up a style keyed by XScrollBar rather than the ScrollBar style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XScrollBar),
                new FrameworkPropertyMetadata(typeof(XScrollBar)));
        }

        #endregion
    }

}
