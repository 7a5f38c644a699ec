/*
 * A Thumb, the draggable primitive, that carries seven extra dependency properties for a template
 * to bind to: two corner radii, a highlight border thickness and brush, a drop-shadow brush, a
 * focus brush and an arbitrary Icon. None of them has a change callback, so the class itself draws
 * nothing from them; only the default style, found through the key set in the static constructor,
 * turns them into visuals. Each CLR property is a plain wrapper over GetValue and SetValue.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DORTELIN.XControls
{
    /// <summary>
    /// Drag handling (DragStarted, DragDelta, DragCompleted) comes unchanged from Thumb; this
    /// subclass adds only styling values.
    /// </summary>
    public class XThumb : Thumb
    {
        #region Property->Registration

        /// <summary>
        /// Defines the designer category of the properties.
        /// </summary>
        private const string PROPERTY_CATEGORY = "DORTELIN XThumb Properties";

        /// <summary>
        /// CornerRadiusProperty Dependency Property.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XThumb),
            new PropertyMetadata(new CornerRadius(0.0)));

        /// <summary>
        /// HighlightCornerRadius Dependency Property.
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty =
            DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XThumb),
            new PropertyMetadata(new CornerRadius(0.0)));

        /// <summary>
        /// HighlightBorderThickness Dependency Property.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty =
            DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XThumb),
             new PropertyMetadata(new Thickness(0.0)));

        /// <summary>
        /// HighlightBorderBrush Dependency Property.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty =
            DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(XThumb),
             new PropertyMetadata(null));

        /// <summary>
        /// TextDropShadowColor Dependency Property.
        /// </summary>
        public static readonly DependencyProperty TextDropShadowColorProperty =
            DependencyProperty.Register("TextDropShadowColor", typeof(Brush), typeof(XThumb),
                new PropertyMetadata(null));

        /// <summary>
        /// FocusColor Dependency Property.
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty =
            DependencyProperty.Register("FocusColor", typeof(Brush), typeof(XThumb),
                new PropertyMetadata(null));

        /// <summary>
        /// Icon Dependency Property.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(object), typeof(XThumb), new PropertyMetadata(null));

        #endregion // Property->Registration

        #region Class->Constructors

        /// <summary>
        /// The override has to happen here, once and before any instance exists, so every XThumb
        /// resolves its theme style by this type rather than by Thumb.
        /// </summary>
        static XThumb()
        {
           DefaultStyleKeyProperty.OverrideMetadata(typeof(XThumb),
                new FrameworkPropertyMetadata(typeof(XThumb))); 
        }

        #endregion // Class->Constructors
       
        #region Properties->Public

        /// <summary>
        /// CornerRadius Dependency Property.
        /// </summary>
        [Description("Gets or sets the CornerRadius.")]
        [Category(PROPERTY_CATEGORY)]
        public CornerRadius CornerRadius
        {
            // Unset, this reads the registered default CornerRadius(0.0), all four radii 0, so the
            // unboxing cast never meets null.
            get { return (CornerRadius)base.GetValue(CornerRadiusProperty); }
            set { base.SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// HighlightCornerRadius Dependency Property.
        /// </summary>
        [Description("Gets or sets the HightligtCornerRadius.")]
        [Category(PROPERTY_CATEGORY)]
        public CornerRadius HighlightCornerRadius
        {
            // Independent of CornerRadius; both default to all radii 0, and setting one leaves the
            // other unchanged.
            get { return (CornerRadius)base.GetValue(HighlightCornerRadiusProperty); }
            set { base.SetValue(HighlightCornerRadiusProperty, value); }
        }

        /// <summary>
        /// HighlightBorderThickness Dependency Property.
        /// </summary>
        [Description(" Gets or sets the HighlightBorderThickness.")]
        [Category(PROPERTY_CATEGORY)]
        public Thickness HighlightBorderThickness
        {
            // The default Thickness(0.0) is 0 on left, top, right and bottom until a style or
            // caller sets it.
            get { return (Thickness)base.GetValue(HighlightBorderThicknessProperty); }
            set { base.SetValue(HighlightBorderThicknessProperty, value); }
        }

        /// <summary>
        /// HighlightBorderBrush Dependency Property.
        /// </summary>
        [Description("Gets or sets the HighlightBorderBrushProperty.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush HighlightBorderBrush
        {
            // Brush properties here default to null, so the getter returns null until a style or
            // caller sets one, and a template binding to it must cope with that.
            get { return (Brush)base.GetValue(HighlightBorderBrushProperty); }
            set { base.SetValue(HighlightBorderBrushProperty, value); }
        }

        /// <summary>
        /// TextDropShadowColor Dependency Property.
        /// </summary>
        [Description("Gets or sets the color of the text drop shadow.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush TextDropShadowColor
        {
            // Typed as Brush despite the colour name, so assign a brush such as a SolidColorBrush,
            // not a Color.
            get { return (Brush)base.GetValue(TextDropShadowColorProperty); }
            set { base.SetValue(TextDropShadowColorProperty, value); }
        }

        /// <summary>
        /// FocusColor Dependency Property.
        /// </summary>
        [Description("Gets or sets the color of the focus border.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush FocusColor
        {
            // Also a null-default Brush; a value set through this setter is a local value and
            // outranks a style setter for the same property.
            get { return (Brush)base.GetValue(FocusColorProperty); }
            set { base.SetValue(FocusColorProperty, value); }
        }

        /// <summary>
        /// Icon Dependency Property.
        /// </summary>
        [Description("Gets or sets the IconProperty.")]
        [Category(PROPERTY_CATEGORY)]
        public object Icon
        {
            // Typed object, so any content can be stored with no cast; it defaults to null and is
            // only held here, not shown by this class.
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        #endregion // Properties->Public
    }
}
