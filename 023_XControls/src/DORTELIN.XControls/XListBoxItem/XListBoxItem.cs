/*
 * Defines the container that the list box creates for each of its items. It adds appearance values
 * to ListBoxItem, registered separately for this type, along with a read-only ElementPosition
 * value. That value defaults to Middle and can be changed only through the property key: by the
 * protected internal setter or by the public _SetElementPosition method. No member reacts to any
 * of these values; they exist for styles, templates and triggers to read.
 */
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;

using DORTELIN.XControls.Enum;
using DORTELIN.XControls.ElementPositioner;

namespace DORTELIN.XControls
{
    /// <summary>
    /// Selection, focus and content behavior all come from ListBoxItem; this class adds only
    /// appearance values and the position value.
    /// </summary>
    public class XListBoxItem : ListBoxItem, IElementPositon
    {

        #region Members & Properties

        #region Defines the property category
        /// <summary>
        /// The attributes repeat this text as literals rather than reading the constant.
        /// </summary>
        private const string PROPERTY_CATEGORY = "DORTELIN XListBoxItem Properties";
        #endregion


        #region CornerRadius

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XListBoxItem),
                new UIPropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Gets or sets the CornerRadius.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the CornerRadius.")]
        [CategoryAttribute("DORTELIN XListBoxItem Properties")]
        public CornerRadius CornerRadius
        {
            // Registered on XListBoxItem itself, so it is independent of the list box's
            // CornerRadius; a list-level value reaches an item only through a style or binding.
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            // Bindings and XAML bypass this wrapper and call SetValue directly, so extra setter
            // logic would not run for them.
            set { SetValue(CornerRadiusProperty, value); }
        }

        #endregion

        #region HightligtCornerRadius

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty =
            DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XListBoxItem),
                new UIPropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Gets or sets the HightligtCornerRadius.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the HightligtCornerRadius.")]
        [CategoryAttribute("DORTELIN XListBoxItem Properties")]
        public CornerRadius HighlightCornerRadius
        {
            // Zero on all four corners by default.
            get { return (CornerRadius)GetValue(HighlightCornerRadiusProperty); }
            set { SetValue(HighlightCornerRadiusProperty, value); }
        }

        #endregion

        #region HighlightBorderThickness

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty =
            DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XListBoxItem),
                new UIPropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Gets or sets the HighlightBorderThickness.
        /// </summary>    
        [DescriptionAttribute(" Gets or sets the HighlightBorderThickness.")]
        [CategoryAttribute("DORTELIN XListBoxItem Properties")]
        public Thickness HighlightBorderThickness
        {
            // Zero thickness by default, so no highlight border width shows until one is set.
            get { return (Thickness)GetValue(HighlightBorderThicknessProperty); }
            set { SetValue(HighlightBorderThicknessProperty, value); }
        }

        #endregion

        #region HighlightBorderBrushProperty

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty =
            DependencyProperty.Register("HighlightBorderBrush", typeof(System.Windows.Media.Brush), typeof(XListBoxItem),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the HighlightBorderBrushProperty.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the HighlightBorderBrushProperty.")]
        [CategoryAttribute("DORTELIN XListBoxItem Properties")]
        public System.Windows.Media.Brush HighlightBorderBrush
        {
            // Null by default, so no highlight brush is painted unless a style provides one.
            get { return (System.Windows.Media.Brush)GetValue(HighlightBorderBrushProperty); }
            set { SetValue(HighlightBorderBrushProperty, value); }
        }

        #endregion

        #region TextDropShadowColor

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty TextDropShadowColorProperty =
            DependencyProperty.Register("TextDropShadowColor", typeof(System.Windows.Media.Brush), typeof(XListBoxItem),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the color of the text drop shadow.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the color of the text drop shadow.")]
        [CategoryAttribute("DORTELIN XListBoxItem Properties")]
        public System.Windows.Media.Brush TextDropShadowColor
        {
            // Typed as Brush despite its name, so code must assign a Brush rather than a Color.
            get { return (System.Windows.Media.Brush)GetValue(TextDropShadowColorProperty); }
            set { SetValue(TextDropShadowColorProperty, value); }
        }

        #endregion

        #region FocusColor

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty =
            DependencyProperty.Register("FocusColor", typeof(System.Windows.Media.Brush), typeof(XListBoxItem),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the color of the focus border.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the color of the focus border.")]
        [CategoryAttribute("DORTELIN XListBoxItem Properties")]
        public System.Windows.Media.Brush FocusColor
        {
            get { return (System.Windows.Media.Brush)GetValue(FocusColorProperty); }
            set { SetValue(FocusColorProperty, value); }
        }

        #endregion

        #region ElementPosition

        /// <summary>
        /// For internal use (Read-only property).
        /// </summary>
        public static DependencyPropertyKey ElementPositionPropertyKey =
            DependencyProperty.RegisterReadOnly("ElementPosition", typeof(ElementPosition), typeof(XListBoxItem),
                new PropertyMetadata(ElementPosition.Middle));

        /// <summary>
        /// Dependency Property (Read-only property).
        /// </summary>
        public static readonly DependencyProperty ElementPositionProperty =
            ElementPositionPropertyKey.DependencyProperty;


        /// <summary>
        /// Gets or sets the position of the element.
        /// </summary>
        [DescriptionAttribute("Gets or sets the position of the element.")]
        [CategoryAttribute("DORTELIN XListBoxItem Properties")]
        public ElementPosition ElementPosition
        {
            // Readable like any dependency property, so triggers and bindings can respond to it;
            // it reads Middle until something sets another value.
            get
            {
                return (ElementPosition)GetValue(ElementPositionProperty);
            }
            // Being protected internal limits writes to subclasses and this assembly; other
            // callers go through _SetElementPosition.
            protected internal set
            {
                // The write must use the key: calling SetValue with ElementPositionProperty on a
                // read-only property throws InvalidOperationException.
                SetValue(ElementPositionPropertyKey, value);
            }
        }


        /// <summary>
        /// Gives public access to the read-only position. It routes through the protected internal
        /// setter and so through the key, so the value is stored the same way as an internal write.
        /// </summary>
        public void _SetElementPosition(ElementPosition position)
        {
            ElementPosition = position;
        }


        #endregion

        #endregion


        #region Static constructor

        static XListBoxItem()
        {
            // Makes WPF look up a style keyed by XListBoxItem instead of reusing the ListBoxItem
            // style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XListBoxItem),
                new FrameworkPropertyMetadata(typeof(XListBoxItem)));
        }

        #endregion


    }

}
