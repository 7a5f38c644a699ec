using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace DORTELIN.XControls.XWindow
{
    /// <summary>
    /// The class XWindow represents an extended Window with additional properties or features like CloseButtonCommand or MinMaxButtons.
    /// </summary>
    public class XWindow : Window
    {
        #region Members and Properties

        private const string PROPERTY_CATEGORY = "DORTELIN XWindow Properties";

        /// <summary>
        /// Backing store for CornerRadius.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XWindow), new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Backing store for HighlightCornerRadius.
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty = DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XWindow), new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Backing store for HighlightBorderThickness.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty = DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XWindow), new PropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Backing store for HighlightBorderBrush.
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty = DependencyProperty.Register("HighlightBorderBrush", typeof(Brush), typeof(XWindow), new PropertyMetadata(null));

        /// <summary>
        /// Backing store for PrefixProperty.
        /// </summary>
        public static readonly DependencyProperty PrefixProperty = DependencyProperty.Register("Prefix", typeof(string), typeof(XWindow), new PropertyMetadata(null));

        /// <summary>
        /// Backing store for TextDropShadowColorProperty.
        /// </summary>
        public static readonly DependencyProperty TextDropShadowColorProperty = DependencyProperty.Register("TextDropShadowColor", typeof(Brush), typeof(XWindow), new PropertyMetadata(null));

        /// <summary>
        /// Backing store for FocusColorProperty.
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty = DependencyProperty.Register("FocusColor", typeof(Brush), typeof(XWindow), new PropertyMetadata(null));

        /// <summary>
        /// Backing store for IconProperty.
        /// </summary>
        public static readonly DependencyProperty XIconProperty = DependencyProperty.Register("XIcon", typeof(object), typeof(XWindow), new PropertyMetadata(null));

        /// <summary>
        /// Backing store for ShadowMarginProperty.
        /// </summary>
        public static readonly DependencyProperty ShadowMarginProperty = DependencyProperty.Register("ShadowMargin", typeof(Thickness), typeof(XWindow), new FrameworkPropertyMetadata(new Thickness(0)));

        /// <summary>
        /// A routed command reaches this class binding only when raised from an element inside an
        /// XWindow, since the Executed event bubbles up the element tree to the window.
        /// </summary>
        public static readonly RoutedCommand CloseCommand = new RoutedCommand("CloseCommand", typeof(XWindow));


        /// <summary>
        /// Gets or sets the CornerRadius.
        /// </summary>
        [Description("Gets or sets the CornerRadius.")]
        [Category("DORTELIN XWindow Properties")]
        public CornerRadius CornerRadius
        {
            // The cast cannot fail: the property is registered as CornerRadius with a
            // CornerRadius(0) default.
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            // Bindings, styles and templates call SetValue directly and bypass this wrapper, so
            // code added here would not run for them.
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the HightligtCornerRadius.
        /// </summary>
        [Description("Gets or sets the HightligtCornerRadius.")]
        [Category("DORTELIN XWindow Properties")]
        public CornerRadius HighlightCornerRadius
        {
            get { return (CornerRadius)GetValue(HighlightCornerRadiusProperty); }
            set { SetValue(HighlightCornerRadiusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the HighlightBorderThickness.
        /// </summary>
        [Description(" Gets or sets the HighlightBorderThickness.")]
        [Category("DORTELIN XWindow Properties")]
        public Thickness HighlightBorderThickness
        {
            get { return (Thickness)GetValue(HighlightBorderThicknessProperty); }
            set { SetValue(HighlightBorderThicknessProperty, value); }
        }

        /// <summary>
        /// Gets or sets the HighlightBorderBrushProperty.
        /// </summary>
        [Description("Gets or sets the HighlightBorderBrushProperty.")]
        [Category("DORTELIN XWindow Properties")]
        public Brush HighlightBorderBrush
        {
            get { return (Brush)GetValue(HighlightBorderBrushProperty); }
            set { SetValue(HighlightBorderBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the PrefixProperty.
        /// </summary>
        [Description("Gets or sets the PrefixProperty.")]
        [Category("DORTELIN XWindow Properties")]
        public string Prefix
        {
            // Null by default, not an empty string.
            get { return (string)GetValue(PrefixProperty); }
            set { SetValue(PrefixProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the text drop shadow.
        /// </summary>
        [Description("Gets or sets the color of the text drop shadow.")]
        [Category("DORTELIN XWindow Properties")]
        public Brush TextDropShadowColor
        {
            // Null by default; a null brush paints nothing.
            get { return (Brush)GetValue(TextDropShadowColorProperty); }
            set { SetValue(TextDropShadowColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the focus border.
        /// </summary>
        [Description("Gets or sets the color of the focus border.")]
        [Category("DORTELIN XWindow Properties")]
        public Brush FocusColor
        {
            get { return (Brush)GetValue(FocusColorProperty); }
            set { SetValue(FocusColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets the IconProperty.
        /// </summary>
        [Description("Gets or sets the IconProperty.")]
        [Category("DORTELIN XWindow Properties")]
        public object XIcon
        {
            // Window already defines Icon as an ImageSource; this separate property is typed
            // object, so any content can be given, and unset returns null.
            get { return GetValue(XIconProperty); }
            set { SetValue(XIconProperty, value); }
        }

        /// <summary>
        /// Gets or sets a shadow margin.
        /// </summary>
        [Description("Gets or sets a shadow margin.")]
        [Category("DORTELIN XWindow Properties")]
        public Thickness ShadowMargin
        {
            // Unset reads as Thickness(0), a zero margin on every side.
            get { return (Thickness)GetValue(ShadowMarginProperty); }
            set { SetValue(ShadowMarginProperty, value); }
        }

        #endregion

        static XWindow()
        {
            // Makes the window look up a style keyed by typeof(XWindow) instead of Window's, so
            // the template that uses the added properties is the one applied.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XWindow), new FrameworkPropertyMetadata(typeof(XWindow)));
            // Registers the close handler once for the whole class, so every XWindow handles
            // CloseCommand without per-instance bindings; a button in the template only needs its
            // Command set to XWindow.CloseCommand. CloseCommand is already assigned here because
            // static field initializers run before the static constructor body.
            CommandManager.RegisterClassCommandBinding(typeof(XWindow), new CommandBinding(CloseCommand, OnCloseCommand));
        }

        /// <summary>
        /// The class binding is registered only for XWindow, so sender is the window the command
        /// routed to. Close raises Closing first, where a handler can still cancel it.
        /// </summary>
        private static void OnCloseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            (sender as XWindow).Close();
        }

    }
}
