/*
 * Extends the repeat button with appearance values: corner radii, highlight border thickness and
 * brush, a drop-shadow brush, a focus brush, an icon slot and a secondary content slot. The
 * press-and-hold behavior, in which Click is raised repeatedly while the button stays pressed,
 * comes unchanged from RepeatButton. None of the added dependency properties has a change
 * callback, so only styles and templates consume them. The static constructor redirects the
 * default style key to this type.
 */
using System.Windows;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DORTELIN.XControls
{
    /// <summary>
    /// Delay, Interval and the repeated Click events are inherited from RepeatButton; this class
    /// only adds values for its template.
    /// </summary>
    public class XRepeatButton : RepeatButton
    {

        #region Members & Properties

        #region Defines the property category
        /// <summary>
        /// The category attributes use their own literal strings, so editing this constant does not
        /// regroup anything.
        /// </summary>
        private const string PROPERTY_CATEGORY = "DORTELIN XRepeatButton Properties";
        #endregion


        #region CornerRadius

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XRepeatButton),
                new UIPropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Gets or sets the CornerRadius.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the CornerRadius.")]
        [CategoryAttribute("DORTELIN XRepeatButton Properties")]
        public CornerRadius CornerRadius
        {
            // The default is zero on every corner, so the button stays square-cornered until a
            // value is set.
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            // Bindings, styles and XAML set the value through SetValue directly, so code added to
            // this setter would not run for them.
            set { SetValue(CornerRadiusProperty, value); }
        }

        #endregion

        #region HightligtCornerRadius

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty =
            DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XRepeatButton),
                new UIPropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Gets or sets the HightligtCornerRadius.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the HightligtCornerRadius.")]
        [CategoryAttribute("DORTELIN XRepeatButton Properties")]
        public CornerRadius HighlightCornerRadius
        {
            // Kept apart from CornerRadius and also zero by default, so the highlight can use its
            // own rounding.
            get { return (CornerRadius)GetValue(HighlightCornerRadiusProperty); }
            set { SetValue(HighlightCornerRadiusProperty, value); }
        }

        #endregion

        #region HighlightBorderThickness

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty =
            DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XRepeatButton),
                new UIPropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Gets or sets the HighlightBorderThickness.
        /// </summary>    
        [DescriptionAttribute(" Gets or sets the HighlightBorderThickness.")]
        [CategoryAttribute("DORTELIN XRepeatButton Properties")]
        public Thickness HighlightBorderThickness
        {
            // Zero by default, so no highlight border width appears until one is set.
            get { return (Thickness)GetValue(HighlightBorderThicknessProperty); }
            set { SetValue(HighlightBorderThicknessProperty, value); }
        }

        #endregion

        #region HighlightBorderBrushProperty

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty =
            DependencyProperty.Register("HighlightBorderBrush", typeof(System.Windows.Media.Brush), typeof(XRepeatButton),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the HighlightBorderBrushProperty.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the HighlightBorderBrushProperty.")]
        [CategoryAttribute("DORTELIN XRepeatButton Properties")]
        public System.Windows.Media.Brush HighlightBorderBrush
        {
            // Null by default, so the highlight border paints nothing unless a brush is supplied.
            get { return (System.Windows.Media.Brush)GetValue(HighlightBorderBrushProperty); }
            set { SetValue(HighlightBorderBrushProperty, value); }
        }

        #endregion

        #region TextDropShadowColor

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty TextDropShadowColorProperty =
            DependencyProperty.Register("TextDropShadowColor", typeof(System.Windows.Media.Brush), typeof(XRepeatButton),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the color of the text drop shadow.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the color of the text drop shadow.")]
        [CategoryAttribute("DORTELIN XRepeatButton Properties")]
        public System.Windows.Media.Brush TextDropShadowColor
        {
            // Despite the name, this holds a Brush, so assignments from code must be Brush
            // objects.
            get { return (System.Windows.Media.Brush)GetValue(TextDropShadowColorProperty); }
            set { SetValue(TextDropShadowColorProperty, value); }
        }

        #endregion

        #region FocusColor

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty =
            DependencyProperty.Register("FocusColor", typeof(System.Windows.Media.Brush), typeof(XRepeatButton),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the color of the focus border.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the color of the focus border.")]
        [CategoryAttribute("DORTELIN XRepeatButton Properties")]
        public System.Windows.Media.Brush FocusColor
        {
            // Null by default; the class itself never reads it.
            get { return (System.Windows.Media.Brush)GetValue(FocusColorProperty); }
            set { SetValue(FocusColorProperty, value); }
        }

        #endregion

        #region IconProperty

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(object), typeof(XRepeatButton),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the IconProperty.
        /// </summary>
        [DescriptionAttribute("Gets or sets the IconProperty.")]
        [CategoryAttribute("DORTELIN XRepeatButton Properties")]
        public object Icon
        {
            // Typed as object, so any icon content can be placed here; it defaults to null. There
            // is a single icon slot, so the class holds no separate pressed-state icon.
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        #endregion

        #region SubContentProperty

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty SubContentProperty =
            DependencyProperty.Register("SubContent", typeof(object), typeof(XRepeatButton),
                new FrameworkPropertyMetadata((PropertyChangedCallback)null));


        /// <summary>
        /// Gets or sets a sub content.
        /// </summary>
        [DescriptionAttribute("Gets or sets a sub content.")]
        [CategoryAttribute("DORTELIN XRepeatButton Properties")]
        public object SubContent
        {
            // Registered with FrameworkPropertyMetadata and a null callback cast to
            // PropertyChangedCallback, which picks the callback-taking constructor; as a result
            // the default is null and no change handler runs.
            get { return GetValue(SubContentProperty); }
            set { SetValue(SubContentProperty, value); }
        }

        #endregion

        #endregion

        
        #region  
        
        static XRepeatButton()
        {
            // Directs WPF to a style keyed by XRepeatButton, so the template that reads the added
            // properties is the one applied instead of the RepeatButton style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XRepeatButton),
                new FrameworkPropertyMetadata(typeof(XRepeatButton)));            
        }

        #endregion


    }

}
