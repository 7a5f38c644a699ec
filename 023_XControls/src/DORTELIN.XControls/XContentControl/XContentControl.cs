using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DORTELIN.XControls
{
    /// <summary>
    /// The class <c>XContentControl</c> represents an extended <c>ContentControl</c> with additional properties like <c>Icon</c> or <c>CornerRadius</c>.
    /// </summary>
    [Description("The class XContentControl represents an extended ContentControl with additional properties like Icon or CornerRadius.")]
    [Category("DORTELIN XContentControl Properties")]
    public class XContentControl : ContentControl
    {
        private const string PROPERTY_CATEGORY = "DORTELIN XContentControl Properties";

        /// <summary>
        /// DP for <c>CornerRadius</c>.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XContentControl), new PropertyMetadata(new CornerRadius(0)));      

        /// <summary>
        /// DP for <c>HighlightCornerRadius</c>.
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty = DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XContentControl), new PropertyMetadata(new CornerRadius(0)));
        /// <summary>
        /// DP for <c>HighlightBorderThickness</c>.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty = DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XContentControl), new PropertyMetadata(new Thickness(0)));
        /// <summary>
        /// DP for <c>highlightBorderBrush</c>.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty = DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(XContentControl), new PropertyMetadata(null));
        /// <summary>
        /// DP for <c>TextDropShadowColor</c>.
        /// </summary>
        public static readonly DependencyProperty TextDropShadowColorProperty = DependencyProperty.Register("TextDropShadowColor", typeof(Brush), typeof(XContentControl), new PropertyMetadata(null));
        /// <summary>
        /// DP for <c>FocusColor</c>.
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty = DependencyProperty.Register("FocusColor", typeof(Brush), typeof(XContentControl), new PropertyMetadata(null));       


        /// <summary>
        /// DP for <c>Icon</c>.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(object), typeof(XContentControl), new PropertyMetadata(null));
        /// <summary>
        /// DP for <c>SubContent</c>.
        /// </summary>
        public static readonly DependencyProperty SubContentProperty =
            DependencyProperty.Register("SubContent", typeof(object), typeof(XContentControl), new FrameworkPropertyMetadata(null));
     
        static XContentControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(XContentControl), new FrameworkPropertyMetadata(typeof(XContentControl)));
        }

        #region Properties

        /// <summary>
        /// Gets or sets the <c>CornerRadius</c>.
        /// </summary>
        [Description("Gets or sets the CornerRadius.")]
        [Category("DORTELIN XContentControl Properties")]
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>HightligtCornerRadius</c>.
        /// </summary>
        [Description("Gets or sets the HightligtCornerRadius.")]
        [Category("DORTELIN XContentControl Properties")]
        public CornerRadius HighlightCornerRadius
        {
            get { return (CornerRadius)GetValue(HighlightCornerRadiusProperty); }
            set { SetValue(HighlightCornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>HighlightBorderThickness</c>.
        /// </summary>
        [Description(" Gets or sets the HighlightBorderThickness.")]
        [Category("DORTELIN XContentControl Properties")]
        public Thickness HighlightBorderThickness
        {
            get { return (Thickness)GetValue(HighlightBorderThicknessProperty); }
            set { SetValue(HighlightBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>HighlightBorderBrushProperty</c>.
        /// </summary>
        [Description("Gets or sets the HighlightBorderBrushProperty.")]
        [Category("DORTELIN XContentControl Properties")]
        public Brush HighlightBorderBrush
        {
            get { return (Brush)GetValue(HighlightBorderBrushProperty); }
            set { SetValue(HighlightBorderBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the text drop shadow.
        /// </summary>
        [Description("Gets or sets the color of the text drop shadow.")]
        [Category("DORTELIN XContentControl Properties")]
        public Brush TextDropShadowColor
        {
            get { return (Brush)GetValue(TextDropShadowColorProperty); }
            set { SetValue(TextDropShadowColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the focus border.
        /// </summary>
        [Description("Gets or sets the color of the focus border.")]
        [Category("DORTELIN XContentControl Properties")]
        public Brush FocusColor
        {
            get { return (Brush)GetValue(FocusColorProperty); }
            set { SetValue(FocusColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the <c>IconProperty</c>.
        /// </summary>
        [Description("Gets or sets the IconProperty.")]
        [Category("DORTELIN XContentControl Properties")]
        public object Icon
        {
            get { return GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// Gets or sets a sub content.
        /// </summary>
        [Description("Gets or sets a sub content.")]
        [Category("DORTELIN XContentControl Properties")]
        public object SubContent
        {
            get { return GetValue(SubContentProperty); }
            set { SetValue(SubContentProperty, value); }
        }

        #endregion
    }
}
