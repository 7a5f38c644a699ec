using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DORTELIN.XControls
{
    /// <summary>
    /// The class <c>XGroupBox</c> represents an extended <c>GroupBox</c> with additional properties like <c>Icon</c> or <c>CornerRadius</c>.
    /// </summary>
    [Description("The class XGroupBox represents an extended GroupBox with additional properties like Icon or CornerRadius.")]
    [Category("DORTELIN XGroupBox Properties")]
    public class XGroupBox : GroupBox
    {
        private const string PROPERTY_CATEGORY = "DORTELIN XGroupBox Properties";

        /// <summary>
        /// DP for <c>CornerRadius</c>
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XGroupBox), new PropertyMetadata(new CornerRadius(0)));
        /// <summary>
        /// DP for <c>HighlightCornerRadius</c>.
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty = DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XGroupBox), new PropertyMetadata(new CornerRadius(0)));
        /// <summary>
        /// DP for <c>HighlightBorderThickness</c>.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty = DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XGroupBox), new PropertyMetadata(new Thickness(0)));
        /// <summary>
        /// DP for <c>HighlightBorderBrush</c>.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty = DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(XGroupBox), new PropertyMetadata(null));
        /// <summary>
        /// DP for <c>TextDropShadowColor</c>.
        /// </summary>
        public static readonly DependencyProperty TextDropShadowColorProperty = DependencyProperty.Register("TextDropShadowColor", typeof(Brush), typeof(XGroupBox), new PropertyMetadata(null));
        /// <summary>
        /// DP for <c>FocusColor</c>.
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty = DependencyProperty.Register("FocusColor", typeof(Brush), typeof(XGroupBox), new PropertyMetadata(null));
        /// <summary>
        /// DP for <c>Icon</c>.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(object), typeof(XGroupBox), new PropertyMetadata(null));
        

        static XGroupBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XGroupBox), new FrameworkPropertyMetadata(typeof(XGroupBox)));
        }


        #region Properties

        /// <summary>
        /// Gets or sets the <c>CornerRadius</c>.
        /// </summary>
        [Description("Gets or sets the CornerRadius.")]
        [Category("DORTELIN XGroupBox Properties")]
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>HightligtCornerRadius</c>.
        /// </summary>
        [Description("Gets or sets the HightligtCornerRadius.")]
        [Category("DORTELIN XGroupBox Properties")]
        public CornerRadius HighlightCornerRadius
        {
            get { return (CornerRadius)GetValue(HighlightCornerRadiusProperty); }
            set { SetValue(HighlightCornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>HighlightBorderThickness</c>.
        /// </summary>
        [Description(" Gets or sets the HighlightBorderThickness.")]
        [Category("DORTELIN XGroupBox Properties")]
        public Thickness HighlightBorderThickness
        {
            get { return (Thickness)GetValue(HighlightBorderThicknessProperty); }
            set { SetValue(HighlightBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>HighlightBorderBrushProperty</c>.
        /// </summary>
        [Description("Gets or sets the HighlightBorderBrushProperty.")]
        [Category("DORTELIN XGroupBox Properties")]
        public Brush HighlightBorderBrush
        {
            get { return (Brush)GetValue(HighlightBorderBrushProperty); }
            set { SetValue(HighlightBorderBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the text drop shadow.
        /// </summary>
        [Description("Gets or sets the color of the text drop shadow.")]
        [Category("DORTELIN XGroupBox Properties")]
        public Brush TextDropShadowColor
        {
            get { return (Brush)GetValue(TextDropShadowColorProperty); }
            set { SetValue(TextDropShadowColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the focus border.
        /// </summary>
        [Description("Gets or sets the color of the focus border.")]
        [Category("DORTELIN XGroupBox Properties")]
        public Brush FocusColor
        {
            get { return (Brush)GetValue(FocusColorProperty); }
            set { SetValue(FocusColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>IconProperty</c>.
        /// </summary>
        [Description("Gets or sets the IconProperty.")]
        [Category("DORTELIN XGroupBox Properties")]
        public object Icon
        {
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }
        #endregion
    }
}
