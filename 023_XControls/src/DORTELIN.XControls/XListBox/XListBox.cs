/*
 * Extends the list box so that every item it shows sits in an XListBoxItem container, and runs the
 * element positioner over the list whenever its items are laid out. The constructor creates the
 * positioner and hooks three events. Loaded and a finished container generation both call
 * AdjustElementPositions with this list, and Unloaded calls CleanResources. The container
 * overrides ensure that every generated container is an XListBoxItem. The remaining members are
 * dependency properties with fixed defaults and no change callbacks, so the class never reacts to
 * them itself; only styles and templates read them.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;

using DORTELIN.XControls.ElementPositioner;

namespace DORTELIN.XControls
{

    /// <summary>
    /// The class XListBox represents an extended ListBox with additional properties like ScrollViewerStyle.
    /// </summary>    
    [DescriptionAttribute("The class XListBox represents an extended ListBox with additional properties like ScrollViewerStyle.")]
    [CategoryAttribute("DORTELIN XListBox Properties")]
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(XListBoxItem))]
    [StyleTypedProperty(Property = "ScrollViewerStyle", StyleTargetType = typeof(ScrollViewer))]
    public class XListBox : ListBox
    {

        #region Members & Properties

        #region Defines the property category
        /// <summary>
        /// The attributes below repeat this text as literals, so changing this constant alone does
        /// not change how the properties are grouped in a designer.
        /// </summary>
        private const string PROPERTY_CATEGORY = "DORTELIN XListBox Properties";
        #endregion


        #region CornerRadius

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(XListBox),
                new UIPropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Gets or sets the CornerRadius.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the CornerRadius.")]
        [CategoryAttribute("DORTELIN XListBox Properties")]
        public CornerRadius CornerRadius
        {
            // The default is zero on every corner, so corners stay square until a style or caller
            // sets a value. This registration is separate from XListBoxItem.CornerRadius, so a
            // value set here reaches the items only if a style binds the two.
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            // WPF bindings, styles and XAML write dependency properties through SetValue directly,
            // not through this setter, so logic added here would be skipped; such logic belongs in
            // a property-changed callback on the registration.
            set { SetValue(CornerRadiusProperty, value); }
        }

        #endregion

        #region HightligtCornerRadius

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty HighlightCornerRadiusProperty =
            DependencyProperty.Register("HighlightCornerRadius", typeof(CornerRadius), typeof(XListBox),
                new UIPropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Gets or sets the HightligtCornerRadius.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the HightligtCornerRadius.")]
        [CategoryAttribute("DORTELIN XListBox Properties")]
        public CornerRadius HighlightCornerRadius
        {
            // Also defaults to zero radius; it is kept apart from CornerRadius, so a template can
            // round the highlight differently from the outer border.
            get { return (CornerRadius)GetValue(HighlightCornerRadiusProperty); }
            set { SetValue(HighlightCornerRadiusProperty, value); }
        }

        #endregion

        #region HighlightBorderThickness

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty HighlightBorderThicknessProperty =
            DependencyProperty.Register("HighlightBorderThickness", typeof(Thickness), typeof(XListBox),
                new UIPropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Gets or sets the HighlightBorderThickness.
        /// </summary>    
        [DescriptionAttribute(" Gets or sets the HighlightBorderThickness.")]
        [CategoryAttribute("DORTELIN XListBox Properties")]
        public Thickness HighlightBorderThickness
        {
            // A default Thickness of zero means the highlight border has no width until one is
            // set.
            get { return (Thickness)GetValue(HighlightBorderThicknessProperty); }
            set { SetValue(HighlightBorderThicknessProperty, value); }
        }

        #endregion

        #region HighlightBorderBrushProperty

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty HighlightBorderBrushProperty =
            DependencyProperty.Register("HighlightBorderBrush", typeof(System.Windows.Media.Brush), typeof(XListBox),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the HighlightBorderBrushProperty.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the HighlightBorderBrushProperty.")]
        [CategoryAttribute("DORTELIN XListBox Properties")]
        public System.Windows.Media.Brush HighlightBorderBrush
        {
            // Defaults to null, so no highlight brush is painted unless a style or caller supplies
            // one.
            get { return (System.Windows.Media.Brush)GetValue(HighlightBorderBrushProperty); }
            set { SetValue(HighlightBorderBrushProperty, value); }
        }

        #endregion

        #region TextDropShadowColor

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty TextDropShadowColorProperty =
            DependencyProperty.Register("TextDropShadowColor", typeof(System.Windows.Media.Brush), typeof(XListBox),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the color of the text drop shadow.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the color of the text drop shadow.")]
        [CategoryAttribute("DORTELIN XListBox Properties")]
        public System.Windows.Media.Brush TextDropShadowColor
        {
            // Despite the name this holds a Brush, not a Color, so values assigned from code must
            // be Brush instances.
            get { return (System.Windows.Media.Brush)GetValue(TextDropShadowColorProperty); }
            set { SetValue(TextDropShadowColorProperty, value); }
        }

        #endregion

        #region FocusColor

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty FocusColorProperty =
            DependencyProperty.Register("FocusColor", typeof(System.Windows.Media.Brush), typeof(XListBox),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the color of the focus border.
        /// </summary>    
        [DescriptionAttribute("Gets or sets the color of the focus border.")]
        [CategoryAttribute("DORTELIN XListBox Properties")]
        public System.Windows.Media.Brush FocusColor
        {
            get { return (System.Windows.Media.Brush)GetValue(FocusColorProperty); }
            set { SetValue(FocusColorProperty, value); }
        }

        #endregion


        #region HeaderProperty

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
        DependencyProperty.Register("Header", typeof(object), typeof(XListBox), new UIPropertyMetadata(null));


        /// <summary>
        /// Gets or sets the a header.
        /// </summary>
        [DescriptionAttribute("Gets or sets the a header.")]
        [CategoryAttribute("DORTELIN XListBox Properties")]
        public object Header
        {
            // Typed as object, so it can hold plain text or a UI element; the default is null.
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        #endregion

        #region ScrollViewerStyle

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty ScrollViewerStyleProperty =
            DependencyProperty.Register("ScrollViewerStyle", typeof(Style), typeof(XListBox),
                 new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets a scroll viewer style.
        /// </summary>    
        [DescriptionAttribute("Gets or sets a scroll viewer style.")]
        [CategoryAttribute("DORTELIN XListBox Properties")]
        public Style ScrollViewerStyle
        {
            // The value is expected to be a Style targeting ScrollViewer, as the
            // StyleTypedProperty attribute on the class advertises. The class only stores it, so
            // applying it is up to the template.
            get { return (Style)GetValue(ScrollViewerStyleProperty); }
            set { SetValue(ScrollViewerStyleProperty, value); }
        }

        #endregion

        #region ElementPositioner

        /// <summary>
        /// Created once per list in the constructor and shared by the Loaded, Unloaded and
        /// container-generation handlers.
        /// </summary>
        private ElementPositioner.ElementPositioner elementPositioner;
        #endregion

        #endregion


        #region Static constructor

        static XListBox()
        {
            // Points DefaultStyleKey at this type, so WPF looks up a style keyed by XListBox
            // instead of falling back to the ListBox style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(XListBox),
                new FrameworkPropertyMetadata(typeof(XListBox)));
        }

        #endregion

        #region Public contructors

        public XListBox()
        {
            // Created before any handler is attached, so it is never null when Loaded or
            // StatusChanged fires.
            elementPositioner = new ElementPositioner.ElementPositioner();
            
            Loaded += new RoutedEventHandler(XListBoxLoaded);
            Unloaded += new RoutedEventHandler(XListBoxUnloaded);
            // Containers can be generated after Loaded, for example when items arrive later, so
            // this handler runs positioning again once new containers exist.
            ItemContainerGenerator.StatusChanged += new EventHandler(ItemContainerGeneratorStatusChanged);
        }

        #endregion



        private void XListBoxLoaded(object sender, RoutedEventArgs e)
        {   
            // Covers containers that were generated before the control entered the tree.
            elementPositioner.AdjustElementPositions(this);
        }


        private void XListBoxUnloaded(object sender, RoutedEventArgs e)
        {
            // If the list is loaded again after this, the Loaded handler calls
            // AdjustElementPositions afresh.
            elementPositioner.CleanResources();
        }


        private void ItemContainerGeneratorStatusChanged(object sender, EventArgs e)
        {
            // StatusChanged also fires for the other generator states. Only ContainersGenerated is
            // acted on, so positioning never runs against a half-built set of containers.
            if (ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                elementPositioner.AdjustElementPositions(this);
            }
        }


        #region Protected methods
        
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // An XListBoxItem added directly to Items is used as its own container. Anything else,
            // including a plain ListBoxItem or a string such as "A", gets a new container from
            // GetContainerForItemOverride.
            return (item is XListBoxItem);
        }
            
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Every container this list generates is an XListBoxItem, so ItemContainerStyle and
            // the item-level properties always have a matching target.
            return new XListBoxItem();
        }

        #endregion

    }
}
