using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace DORTELIN.XControls.XDataGrid
{
    /// <summary>
    /// The class XDataGrid represents an extended DataGrid with additional properties like CornerRadius, FocusColor or ScrollViewerStyle.
    /// </summary>
    public class XDataGrid : DataGrid
    {
        #region Members and Properties

        private const string PROPERTY_CATEGORY = "DORTELIN XDataGrid Properties";

        /// <summary>
        /// Backing store for CornerRadius.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XDataGrid),
            new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Backing store for HighlightCornerRadius.
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty = DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XDataGrid),
            new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Backing store for HighlightBorderThickness.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty = DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XDataGrid),
            new PropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Backing store for HighlightBorderBrush.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty = DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(XDataGrid),
            new PropertyMetadata(null));

        /// <summary>
        /// Backing store for FocusColorProperty.
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty = DependencyProperty.Register("FocusColor", typeof(Brush), typeof(XDataGrid),
            new PropertyMetadata(null));

        /// <summary>
        /// Backing store for ScrollViewerStyle.
        /// </summary>
        public static readonly DependencyProperty ScrollViewerStyleProperty = DependencyProperty.Register("ScrollViewerStyle", typeof(Style), typeof(XDataGrid),
            new FrameworkPropertyMetadata(null));

        #endregion Members and Properties

        /// <summary>
        /// Gets or sets the CornerRadius.
        /// </summary>
        [Description("Gets or sets the CornerRadius.")]
        [Category("DORTELIN XDataGrid Properties")]
        public CornerRadius CornerRadius
        {
            // The unboxing cast cannot fail because the property is registered as CornerRadius
            // with a non-null default; an unset value reads as CornerRadius(0), square corners.
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            // Bindings, styles and templates call SetValue directly and skip this wrapper, so
            // logic added here would not run for them.
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the HightligtCornerRadius.
        /// </summary>
        [Description("Gets or sets the HightligtCornerRadius.")]
        [Category("DORTELIN XDataGrid Properties")]
        public CornerRadius HighlightCornerRadius
        {
            get { return (CornerRadius)GetValue(HighlightCornerRadiusProperty); }
            set { SetValue(HighlightCornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the HighlightBorderThickness.
        /// </summary>
        [Description(" Gets or sets the HighlightBorderThickness.")]
        [Category("DORTELIN XDataGrid Properties")]
        public Thickness HighlightBorderThickness
        {
            // Unset reads as Thickness(0), a zero border on every side.
            get { return (Thickness)GetValue(HighlightBorderThicknessProperty); }
            set { SetValue(HighlightBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Gets or sets the HighlightBorderBrushProperty.
        /// </summary>
        [Description("Gets or sets the HighlightBorderBrushProperty.")]
        [Category("DORTELIN XDataGrid Properties")]
        public Brush HighlightBorderBrush
        {
            // Null by default; a null brush paints nothing.
            get { return (Brush)GetValue(HighlightBorderBrushProperty); }
            set { SetValue(HighlightBorderBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the focus border.
        /// </summary>
        [Description("Gets or sets the color of the focus border.")]
        [Category("DORTELIN XDataGrid Properties")]
        public Brush FocusColor
        {
            // Null by default, so no focus colour is painted until a brush is set.
            get { return (Brush)GetValue(FocusColorProperty); }
            set { SetValue(FocusColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the scroll viewer style.
        /// </summary>
        [Description("Gets or sets the scroll viewer style.")]
        [Category("DORTELIN XDataGrid Properties")]
        public Style ScrollViewerStyle
        {
            // Unset returns null rather than any built-in ScrollViewer style.
            get { return (Style)GetValue(ScrollViewerStyleProperty); }
            set { SetValue(ScrollViewerStyleProperty, value); }
        }

        /// <summary>
        /// Runs once, before the first XDataGrid is created or any static member is used.
        /// </summary>
        static XDataGrid()
        {
            // Without this override the control keeps DataGrid's default style key and renders
            // with the plain DataGrid template, so none of the added properties would be used. A
            // style keyed by typeof(XDataGrid) has to be supplied by the theme.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XDataGrid), new FrameworkPropertyMetadata(typeof(XDataGrid)));
        }
    }
}
