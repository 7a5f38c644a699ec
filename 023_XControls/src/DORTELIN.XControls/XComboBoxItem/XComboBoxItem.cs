/*
 * Gives a combo box item six styling values and a position flag: corner radii, highlight border
 * thickness and brush, a text drop shadow brush and a focus brush, plus a read-only
 * ElementPosition. Each value lives in a dependency property, so styles, templates, bindings and
 * triggers can read and set it the same way. ElementPosition can only be written through its
 * private key. Outside code changes it by calling _SetElementPosition, which passes the value to
 * the protected internal setter, which writes it with SetValue on the key.
 */
using DORTELIN.XControls.Enum;
using DORTELIN.XControls.ElementPositioner;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DORTELIN.XControls
{
    /// <summary>
    /// The class <c>XComboBoxItem</c> represents an extended <c>ComboBoxItem</c>. This class also implements <c>IElementPositon</c> for getting a position within a items control.
    /// </summary>
    [Description("The class XComboBoxItem represents an extended ComboBoxItem. This class also implements IElementPositon for getting a position within a items control.")]
    [Category("DORTELIN XComboBoxItem Properties")]
    public class XComboBoxItem : ComboBoxItem, IElementPositon
    {
        private const string PROPERTY_CATEGORY = "DORTELIN XComboBoxItem Properties";

        /// <summary>
        /// new CornerRadius(0) sets all four corners to 0, so items stay square until a style or
        /// caller sets a radius. The property is registered against XComboBoxItem, so it is
        /// separate from the same-named properties on the other X controls.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XComboBoxItem), new PropertyMetadata(new CornerRadius(0)));
        public static readonly DependencyProperty HighlightCornerRadiusProperty = DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XComboBoxItem), new PropertyMetadata(new CornerRadius(0)));
        /// <summary>
        /// new Thickness(0) sets all four sides to 0, so the highlight border has no width until
        /// one is set.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty = DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XComboBoxItem), new PropertyMetadata(new Thickness(0)));
        /// <summary>
        /// This brush and the two after it default to null, so no brush is supplied until a style,
        /// binding or caller sets one.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty = DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(XComboBoxItem), new PropertyMetadata(null));
        public static readonly DependencyProperty TextDropShadowColorProperty = DependencyProperty.Register("TextDropShadowColor", typeof(Brush), typeof(XComboBoxItem), new PropertyMetadata(null));
        public static readonly DependencyProperty FocusColorProperty = DependencyProperty.Register("FocusColor", typeof(Brush), typeof(XComboBoxItem), new PropertyMetadata(null));
        /// <summary>
        /// RegisterReadOnly returns the key, not the property itself, and only code that holds this
        /// key can write the value. Middle is the value an item reports until _SetElementPosition
        /// is called.
        /// </summary>
        public static DependencyPropertyKey ElementPositionPropertyKey = DependencyProperty.RegisterReadOnly("ElementPosition", typeof(ElementPosition), typeof(XComboBoxItem), new PropertyMetadata(ElementPosition.Middle));

        /// <summary>
        /// Bindings and triggers read ElementPosition through this identifier. Passing it to
        /// SetValue throws, because the property is read-only, so writes must use the key.
        /// </summary>
        public static readonly DependencyProperty ElementPositionProperty = ElementPositionPropertyKey.DependencyProperty;

        /// <summary>
        /// Runs once, before the type is first used, so the override is in place before any item is
        /// created.
        /// </summary>
        static XComboBoxItem()
        {
            // Makes WPF look up the default style keyed by XComboBoxItem rather than the one
            // ComboBoxItem inherits. Without this line the item would keep the base look and
            // ignore the added properties.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XComboBoxItem), new FrameworkPropertyMetadata(typeof(XComboBoxItem)));
        }

        /// <summary>
        /// Public entry point for the position. It writes through the protected internal setter, so
        /// the key-based write stays inside this class.
        /// </summary>
        public void _SetElementPosition(ElementPosition position)
        {
            ElementPosition = position;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the <c>CornerRadius</c>.
        /// </summary>
        [Description("Gets or sets the CornerRadius.")]
        [Category("DORTELIN XComboBoxItem Properties")]
        public CornerRadius CornerRadius
        {
            // GetValue returns object, and the cast unboxes it to the registered type. Because the
            // metadata supplies a default, a value is always present to cast.
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>HightligtCornerRadius</c>.
        /// </summary>
        [Description("Gets or sets the HightligtCornerRadius.")]
        [Category("DORTELIN XComboBoxItem Properties")]
        public CornerRadius HighlightCornerRadius
        {
            get { return (CornerRadius)GetValue(HighlightCornerRadiusProperty); }
            set { SetValue(HighlightCornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>HighlightBorderThickness</c>.
        /// </summary>
        [Description(" Gets or sets the HighlightBorderThickness.")]
        [Category("DORTELIN XComboBoxItem Properties")]
        public Thickness HighlightBorderThickness
        {
            get { return (Thickness)GetValue(HighlightBorderThicknessProperty); }
            set { SetValue(HighlightBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>HighlightBorderBrushProperty</c>.
        /// </summary>
        [Description("Gets or sets the HighlightBorderBrushProperty.")]
        [Category("DORTELIN XComboBoxItem Properties")]
        public Brush HighlightBorderBrush
        {
            get { return (Brush)GetValue(HighlightBorderBrushProperty); }
            set { SetValue(HighlightBorderBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the text drop shadow.
        /// </summary>
        [Description("Gets or sets the color of the text drop shadow.")]
        [Category("DORTELIN XComboBoxItem Properties")]
        public Brush TextDropShadowColor
        {
            get { return (Brush)GetValue(TextDropShadowColorProperty); }
            set { SetValue(TextDropShadowColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the focus border.
        /// </summary>
        [Description("Gets or sets the color of the focus border.")]
        [Category("DORTELIN XComboBoxItem Properties")]
        public Brush FocusColor
        {
            get { return (Brush)GetValue(FocusColorProperty); }
            set { SetValue(FocusColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the position of the element.
        /// </summary>
        [Description("Gets or sets the position of the element.")]
        [Category("DORTELIN XComboBoxItem Properties")]
        public ElementPosition ElementPosition
        {
            get { return (ElementPosition)GetValue(ElementPositionProperty); }
            // Writing through ElementPositionPropertyKey is what lets this setter change a
            // property that is registered as read-only.
            protected internal set { SetValue(ElementPositionPropertyKey, value); }
        }

        #endregion
    }
}
