using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Markup;
using DORTELIN.XControls.ElementPositioner;
using DORTELIN.XControls.Enum;

namespace DORTELIN.XControls
{
    /// <summary>
    /// Outside code can only read ElementPosition. This assembly and subclasses can set it through
    /// the protected internal setter, and everything else must go through _SetElementPosition.
    /// </summary>
    public class XTabItem : TabItem, IElementPositon
    {
        #region Property->Registration

        /// <summary>
        /// Defines the designer category of the properties.
        /// </summary>
        private const string PROPERTY_CATEGORY = "DORTELIN XTabItem Properties";

        /// <summary>
        /// CornerRadius Property
        /// Registers a dependency property as backing store for the CornerRadius property.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XTabItem),
            new PropertyMetadata(new CornerRadius(0.0)));

        /// <summary>
        /// HighlightCornerRadius Property
        /// Registers a dependency property as backing store for the HighlightCornerRadius property.
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty =
            DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XTabItem),
            new PropertyMetadata(new CornerRadius(0.0)));

        /// <summary>
        /// HighlightBorderThickness Property
        /// Registers a dependency property as backing store for the HighlightBorderThickness property.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty =
            DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XTabItem),
             new PropertyMetadata(new Thickness(0.0)));

        /// <summary>
        /// HighlightBorderBrush Property
        /// Registers a dependency property as backing store for the HighlightBorderBrush property.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty =
            DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(XTabItem),
            new PropertyMetadata(null));

        /// <summary>
        /// TextDropShadowColor Property
        /// Registers a dependency property as backing store for the TextDropShadowColor property.
        /// </summary>
        public static readonly DependencyProperty TextDropShadowColorProperty =
            DependencyProperty.Register("TextDropShadowColor", typeof(Brush), typeof(XTabItem),
                new PropertyMetadata(null));

        /// <summary>
        /// FocusColor Property
        /// Registers a dependency property as backing store for the FocusColor property.
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty =
            DependencyProperty.Register("FocusColor", typeof(Brush), typeof(XTabItem),
                new PropertyMetadata(null));

        /// <summary>
        /// ElementPosition Property
        /// Registers a dependency property as backing store for the ElementPosition property.
        /// </summary>
        public static DependencyPropertyKey ElementPositionPropertyKey =
            DependencyProperty.RegisterReadOnly("ElementPosition", typeof(ElementPosition), typeof(XTabItem),
            new PropertyMetadata(ElementPosition.Middle));

        /// <summary>
        /// ElementPosition Property
        /// </summary>
        public static readonly DependencyProperty ElementPositionProperty = ElementPositionPropertyKey.DependencyProperty;

        #endregion // Property->Registration

        #region Class->Constructors

        static XTabItem()
        {
           // This looks up the style keyed by XTabItem instead of the inherited TabItem style.
           // Without it the properties below never reach a template.
           DefaultStyleKeyProperty.OverrideMetadata(typeof(XTabItem),
                new FrameworkPropertyMetadata(typeof(XTabItem)));
        }

        #endregion // Class->Constructors

        #region Class->Public->Methods

        /// <summary>
        /// Sets the ElementPosition.
        /// </summary>
        /// <param name="position">The position of the element.</param>
        public void _SetElementPosition(ElementPosition position)
        {
            // The assignment goes through the protected internal setter, which writes with
            // ElementPositionPropertyKey. Calling SetValue with ElementPositionProperty itself
            // would throw, because the property is read-only.
            ElementPosition = position; // set Read-Only Dependency Property - via Dependency Property's Wrapper
        }

        #endregion // Class->Public->Methods

        #region Properties->Public

        /// <summary>
        /// CornerRadius Property
        /// </summary>
        [Description("Gets or sets the CornerRadius.")]
        [Category(PROPERTY_CATEGORY)]
        public CornerRadius CornerRadius
        {
            // The wrappers only call GetValue and SetValue, because bindings and styles write the
            // dependency property directly and bypass any setter logic.
            get { return (CornerRadius)base.GetValue(CornerRadiusProperty); }
            set { base.SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// HighlightCornerRadius Property
        /// </summary>
        [Description("Gets or sets the HightligtCornerRadius.")]
        [Category(PROPERTY_CATEGORY)]
        public CornerRadius HighlightCornerRadius
        {
            get { return (CornerRadius)base.GetValue(HighlightCornerRadiusProperty); }
            set { base.SetValue(HighlightCornerRadiusProperty, value); }
        }

        /// <summary>
        /// HighlightBorderThickness Property
        /// </summary>
        [Description(" Gets or sets the HighlightBorderThickness.")]
        [Category(PROPERTY_CATEGORY)]
        public Thickness HighlightBorderThickness
        {
            get { return (Thickness)base.GetValue(HighlightBorderThicknessProperty); }
            set { base.SetValue(HighlightBorderThicknessProperty, value); }
        }

        /// <summary>
        /// HighlightBorderBrush Property
        /// </summary>
        [Description("Gets or sets the HighlightBorderBrushProperty.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush HighlightBorderBrush
        {
            get { return (Brush)base.GetValue(HighlightBorderBrushProperty); }
            set { base.SetValue(HighlightBorderBrushProperty, value); }
        }

        /// <summary>
        /// TextDropShadowColor Property
        /// </summary>
        [Description("Gets or sets the color of the text drop shadow.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush TextDropShadowColor
        {
            // This is typed as Brush despite the name and is null by default, so a template that
            // binds it must cope with no value.
            get { return (Brush)base.GetValue(TextDropShadowColorProperty); }
            set { base.SetValue(TextDropShadowColorProperty, value); }
        }

        /// <summary>
        /// FocusColor Property
        /// </summary>
        [Description("Gets or sets the color of the focus border.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush FocusColor
        {
            get { return (Brush)base.GetValue(FocusColorProperty); }
            set { base.SetValue(FocusColorProperty, value); }
        }

        /// <summary>
        /// ElementPosition Property
        /// </summary>
        [Description("Gets or sets the position of the element.")]
        [Category(PROPERTY_CATEGORY)]
        public ElementPosition ElementPosition
        {
            // This reads Middle until _SetElementPosition or the setter assigns another value.
            get { return (ElementPosition)GetValue(ElementPositionProperty); }
            // The setter must pass the key, not ElementPositionProperty, or the write is rejected
            // as a change to a read-only property.
            protected internal set { SetValue(ElementPositionPropertyKey, value); }
        }

        #endregion // Properties->Public
    }
}
