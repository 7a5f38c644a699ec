using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace DORTELIN.XControls
{
    /// <summary>
    /// This adds appearance properties on top of TextBox. Every one defaults to a zero radius or
    /// thickness, or to null, so nothing is drawn from them until a style or caller sets a value.
    /// </summary>
    public class XTextBox : TextBox
    {
        #region Property->Registration

        /// <summary>
        /// Defines the designer category of the properties.
        /// </summary>
        private const string PROPERTY_CATEGORY = "DORTELIN XTextBox Properties";

        /// <summary>
        /// CornerRadius Property
        /// Registers a dependency property as backing store for the CornerRadius property.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XTextBox),
            new PropertyMetadata(new CornerRadius(0.0)));

        /// <summary>
        /// HighlightCornerRadius Property
        /// Registers a dependency property as backing store for the HighlightCornerRadius property.
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty =
            DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XTextBox),
            new PropertyMetadata(new CornerRadius(0.0)));

        /// <summary>
        /// HighlightBorderThickness Property
        /// Registers a dependency property as backing store for the HighlightBorderThickness property.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty =
            DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XTextBox),
             new PropertyMetadata(new Thickness(0.0)));

        /// <summary>
        /// HighlightBorderBrush Property
        /// Registers a dependency property as backing store for the HighlightBorderBrush property.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty =
            DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(XTextBox),
             new PropertyMetadata(null));

        /// <summary>
        /// TextDropShadowColor Property
        /// Registers a dependency property as backing store for the TextDropShadowColor property.
        /// </summary>
        public static readonly DependencyProperty TextDropShadowColorProperty =
            DependencyProperty.Register("TextDropShadowColor", typeof(Brush), typeof(XTextBox),
                new PropertyMetadata(null));

        /// <summary>
        /// FocusColor Property
        /// Registers a dependency property as backing store for the FocusColor property.
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty =
            DependencyProperty.Register("FocusColor", typeof(Brush), typeof(XTextBox),
                new PropertyMetadata(null));

        /// <summary>
        /// Icon Dependency Property
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(Object), typeof(XTextBox), new PropertyMetadata(null));

        #endregion // Property->Registration

        #region Class->Constructors

        // We override the default style.
        static XTextBox()
        {
            // This points the default style lookup at the style keyed by XTextBox. Without it the
            // inherited TextBox style is used, and the properties below never reach a template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XTextBox),
                new FrameworkPropertyMetadata(typeof(XTextBox)));           
        }

        #endregion // Class->Constructors

        #region Properties->Public

        /// <summary>
        /// CornerRadius Property
        /// </summary>
        [Description("Gets or sets the CornerRadius.")]
        [Category(PROPERTY_CATEGORY)]
        public CornerRadius CornerRadius
        {
            // The wrappers only call GetValue and SetValue. XAML and bindings set the dependency
            // property directly, so validation or side effects added here would be skipped for
            // them.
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
        /// Icon Property
        /// </summary>
        [Description("Gets or sets the IconProperty.")]
        [Category(PROPERTY_CATEGORY)]
        public Object Icon
        {
            // This holds any object and is null by default.
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        #endregion // Properties->Public
    }
}
