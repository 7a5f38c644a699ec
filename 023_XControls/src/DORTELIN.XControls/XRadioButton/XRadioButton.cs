/*
 * Extends the radio button with appearance values: corner radii, highlight border thickness and
 * brush, a drop-shadow brush, a focus brush, two icon slots and a secondary content slot. Each is
 * a dependency property with a fixed default and no change callback. Checking and grouping
 * therefore stay those of RadioButton, and only styles or templates consume the new values. The
 * static constructor points the default style key at this type, so a style written for
 * XRadioButton is the one looked up.
 */
using System.Windows;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Controls;

namespace DORTELIN.XControls
{
    /// <summary>
    /// Grouping by GroupName and the mutual exclusion of checked buttons come from RadioButton;
    /// nothing here alters them.
    /// </summary>
    public class XRadioButton : RadioButton
    {

        #region Members & Properties

        #region Defines the property category
        /// <summary>
        /// The attributes below repeat this text as literals, so this constant does not drive the
        /// designer category.
        /// </summary>
        private const string PROPERTY_CATEGORY = "DORTELIN XRadioButton Properties";
        #endregion


        #region CornerRadius

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XRadioButton),
                new UIPropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Gets or sets the CornerRadius.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the CornerRadius.")]
        [CategoryAttribute("DORTELIN XRadioButton Properties")]
        public CornerRadius CornerRadius
        {
            // The default is zero on every corner, so corners stay square until a value is set.
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            // Styles, bindings and XAML call SetValue directly rather than this setter, so any
            // logic placed here would be skipped for them.
            set { SetValue(CornerRadiusProperty, value); }
        }

        #endregion

        #region HightligtCornerRadius

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty =
            DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XRadioButton),
                new UIPropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Gets or sets the HightligtCornerRadius.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the HightligtCornerRadius.")]
        [CategoryAttribute("DORTELIN XRadioButton Properties")]
        public CornerRadius HighlightCornerRadius
        {
            // A separate radius, also zero by default, so a template can round the highlight
            // differently from the outer border.
            get { return (CornerRadius)GetValue(HighlightCornerRadiusProperty); }
            set { SetValue(HighlightCornerRadiusProperty, value); }
        }

        #endregion

        #region HighlightBorderThickness

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty =
            DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XRadioButton),
                new UIPropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Gets or sets the HighlightBorderThickness.
        /// </summary>    
        [DescriptionAttribute(" Gets or sets the HighlightBorderThickness.")]
        [CategoryAttribute("DORTELIN XRadioButton Properties")]
        public Thickness HighlightBorderThickness
        {
            // A zero default means the highlight border has no width until a value is set.
            get { return (Thickness)GetValue(HighlightBorderThicknessProperty); }
            set { SetValue(HighlightBorderThicknessProperty, value); }
        }

        #endregion

        #region HighlightBorderBrushProperty

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty =
            DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(XRadioButton),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the HighlightBorderBrushProperty.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the HighlightBorderBrushProperty.")]
        [CategoryAttribute("DORTELIN XRadioButton Properties")]
        public Brush HighlightBorderBrush
        {
            // Null by default, so nothing is painted for the highlight border unless a brush is
            // supplied.
            get { return (Brush)GetValue(HighlightBorderBrushProperty); }
            set { SetValue(HighlightBorderBrushProperty, value); }
        }

        #endregion

        #region TextDropShadowColor

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty TextDropShadowColorProperty =
            DependencyProperty.Register("TextDropShadowColor", typeof(Brush), typeof(XRadioButton),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the color of the text drop shadow.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the color of the text drop shadow.")]
        [CategoryAttribute("DORTELIN XRadioButton Properties")]
        public Brush TextDropShadowColor
        {
            // Holds a Brush despite the name, so code must assign a Brush, not a Color.
            get { return (Brush)GetValue(TextDropShadowColorProperty); }
            set { SetValue(TextDropShadowColorProperty, value); }
        }

        #endregion

        #region FocusColor

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty =
            DependencyProperty.Register("FocusColor", typeof(Brush), typeof(XRadioButton),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the color of the focus border.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the color of the focus border.")]
        [CategoryAttribute("DORTELIN XRadioButton Properties")]
        public Brush FocusColor
        {
            // Null by default; the class never reads it, so its effect depends entirely on the
            // template.
            get { return (Brush)GetValue(FocusColorProperty); }
            set { SetValue(FocusColorProperty, value); }
        }

        #endregion

        #region IconProperty

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(object), typeof(XRadioButton),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the IconProperty.
        /// </summary>
        [DescriptionAttribute("Gets or sets the IconProperty.")]
        [CategoryAttribute("DORTELIN XRadioButton Properties")]
        public object Icon
        {
            // Typed as object, so it can hold an image source, an element or any other content; it
            // defaults to null.
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        #endregion

        #region IconCheckedProperty

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty IconCheckedProperty =
            DependencyProperty.Register("IconChecked", typeof(object), typeof(XRadioButton),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the IconCheckedProperty.
        /// </summary>
        [DescriptionAttribute("Gets or sets the IconCheckedProperty.")]
        [CategoryAttribute("DORTELIN XRadioButton Properties")]
        public object IconChecked
        {
            // A separate slot from Icon. The class does not switch between the two when IsChecked
            // changes, so any swap has to be done by the template, for example with a trigger on
            // IsChecked.
            get { return GetValue(IconCheckedProperty); }
            set { SetValue(IconCheckedProperty, value); }
        }

        #endregion

        #region SubContentProperty

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty SubContentProperty =
            DependencyProperty.Register("SubContent", typeof(object), typeof(XRadioButton),
                new FrameworkPropertyMetadata((PropertyChangedCallback)null));


        /// <summary>
        /// Gets or sets a sub content.
        /// </summary>
        [DescriptionAttribute("Gets or sets a sub content.")]
        [CategoryAttribute("DORTELIN XRadioButton Properties")]
        public object SubContent
        {
            // The registration casts null to PropertyChangedCallback to select the metadata
            // constructor that takes a callback, which avoids an ambiguous call on a bare null;
            // the default therefore stays null and no change handler is attached.
            get { return GetValue(SubContentProperty); }
            set { SetValue(SubContentProperty, value); }
        }

        #endregion

        #endregion


        #region  Static constructor
        
        static XRadioButton()
        {
            // Without this override the control would pick up the RadioButton style, and nothing
            // would read the added properties.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XRadioButton),
                new FrameworkPropertyMetadata(typeof(XRadioButton)));
        }

        #endregion


    }

}
