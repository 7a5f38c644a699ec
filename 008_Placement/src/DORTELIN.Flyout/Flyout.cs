/*
 * Shows content as an overlay in the adorner layer of a host element, next to a target element,
 * with an arrow indicator on the side that faces the target; the Flyout element itself has zero
 * size. Setting IsOpen, or loading while IsOpen is true, runs Show, which checks the state, builds
 * a FlyoutItem inside a FlyoutAdorner and tries the placement algorithms in the order set by
 * PlacementMode. Close raises Closed and starts a 500 ms timer that tears the objects down. Show
 * requests that arrive meanwhile are counted and replayed by the timer.
 */
using DORTELIN.Flyout.Placement;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

namespace DORTELIN.Flyout
{
    /// <summary>
    /// The class Flyout represents a overlay with visual indicator (Arrow).
    /// </summary>
    [Description("The class Flyout represents a overlay with visual indicator (Arrow).")]
    [ContentProperty("Content")]
    [StyleTypedProperty(Property = "FlyoutItemStyle", StyleTargetType = typeof(FlyoutItem))]
    public class Flyout : FrameworkElement
    {
        /// <summary>
        /// Handler type for the bubbling Opended routed event, which Show raises after the flyout
        /// has been placed.
        /// </summary>
        public delegate void OpendedEventHandler(object sender, RoutedEventArgs args);
        /// <summary>
        /// Handler type for the bubbling Closed routed event, which Close raises when the close
        /// animation starts, not when it ends.
        /// </summary>
        public delegate void ClosedEventHandler(object sender, RoutedEventArgs args);

        /// <summary>
        /// Category name shared by every public property's Category attribute, so designers group
        /// them together in the property grid.
        /// </summary>
        private const string PROPERTY_CATEGORY = "DORTELIN Flyout Properties";
        #region DependencyPropertys
        /// <summary>
        /// Gets or sets whether the content is enabled or not.
        /// </summary>
        [Description("Gets or sets whether the content is enabled or not.")]
        [Category(PROPERTY_CATEGORY)]
        public Object IsContentEnabled
        {
            // The type is object and the registered default is the boxed value true; the value is
            // passed to the FlyoutItem through a binding.
            get { return (Object)GetValue(IsContentEnabledProperty); }
            set { SetValue(IsContentEnabledProperty, value); }
        }

        /// <summary>
        /// Gets or sets a content.
        /// </summary>
        [Description("Gets or sets a content.")]
        [Category(PROPERTY_CATEGORY)]
        public Object Content
        {
            // Never read here directly; CurrentFlyoutItem binds FlyoutItem.Content to this
            // property, so changes show up while the flyout is open.
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        /// <summary>
        /// Gets or sets a data template for the content.
        /// </summary>
        [Description("Gets or sets a data template for the content.")]
        [Category(PROPERTY_CATEGORY)]
        public DataTemplate ContentTemplate
        {
            // Reaches the FlyoutItem through a binding set up in the CurrentFlyoutItem setter.
            get { return (DataTemplate)GetValue(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); } 
        }

        /// <summary>
        /// Gets or sets a title.
        /// </summary>
        [Description("Gets or sets a title.")]
        [Category(PROPERTY_CATEGORY)]
        public Object Title
        {
            // Bound into FlyoutItem.Title whenever a new item is created.
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Gets or sets open state.
        /// </summary>
        [Description("Gets or sets open state.")]
        [Category(PROPERTY_CATEGORY)]
        public bool IsOpen
        {
            // Public open flag. Show and Close write it back themselves, so it can differ from
            // isOpenInternal, for example when Show refuses to open because there is no target.
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>
        /// Gets or sets the placement mode.
        /// </summary>
        [Description("Gets or sets the placement mode.")]
        [Category(PROPERTY_CATEGORY)]
        public FlyoutPlacementMode PlacementMode
        {
            // The preferred side; UpdatePlacementModes turns it into an ordered list of four
            // sides, and the other three are tried when this one does not fit.
            get { return (FlyoutPlacementMode)GetValue(PlacementModeProperty); }
            set { SetValue(PlacementModeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the host of the flyout.
        /// </summary>
        [Description("Gets or sets the host of the flyout.")]
        [Category(PROPERTY_CATEGORY)]
        public FrameworkElement PlacementHost
        {
            // Optional. When null, Show falls back to the Content of the target's Window, and the
            // target must lie inside whichever host is chosen.
            get { return (FrameworkElement)GetValue(PlacementHostProperty); }
            set { SetValue(PlacementHostProperty, value); }
        }

        /// <summary>
        /// Gets or sets the placement target.
        /// </summary>
        [Description("Gets or sets the placement target.")]
        [Category(PROPERTY_CATEGORY)]
        public FrameworkElement PlacementTarget
        {
            // Required. Show does nothing and leaves isOpenInternal false while this is null.
            get { return (FrameworkElement)GetValue(PlacementTargetProperty); }
            set { SetValue(PlacementTargetProperty, value); } 
        }

        /// <summary>
        /// Gets or sets a background color for the dimmer.
        /// </summary>
        [Description("Gets or sets a background color for the dimmer.")]
        [Category(PROPERTY_CATEGORY)]
        public Brush DimmerBackground
        {
            // Bound to the dimmer border's Background for each new adorner.
            get { return (Brush)GetValue(DimmerBackgroundProperty); }
            set { SetValue(DimmerBackgroundProperty, value); }
        }

        /// <summary>
        /// Gets or sets modal mode.
        /// </summary>
        [Description("Gets or sets modal mode.")]
        [Category(PROPERTY_CATEGORY)]
        public bool IsModal
        {
            // Copied into the adorner only when the adorner is created, so a change takes effect
            // at the next open. It also decides whether placement uses a render transform or the
            // adorner's Left and Top.
            get { return (bool)GetValue(IsModalProperty); }
            set { SetValue(IsModalProperty, value); }
        }

        /// <summary>
        /// Gets or sets the if is closeable by click.
        /// </summary>
        [Description("Gets or sets the if is closeable by click.")]
        [Category(PROPERTY_CATEGORY)]
        public bool IsCloseableByClick
        {
            // Checked by DimmerMouseLeftButtonUp, which is only hooked up for modal adorners, so
            // it has no effect when IsModal is false.
            get { return (bool)GetValue(IsCloseableByClickProperty); }
            set { SetValue(IsCloseableByClickProperty, value); }
        }

        /// <summary>
        /// Gets or sets a icon.
        /// </summary>
        [Description("Gets or sets a icon.")]
        [Category(PROPERTY_CATEGORY)]
        public Object Icon
        {
            // Bound into FlyoutItem.Icon for each new item.
            get { return (Object)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// Gets or sets a margin for the placement calculations.
        /// </summary>
        [Description("Gets or sets a margin for the placement calculations.")]
        [Category(PROPERTY_CATEGORY)]
        public double PlacementMargin
        {
            // Defaults to 5; it is not read here, but this Flyout is passed to each placement
            // algorithm's Setup.
            get { return (double)GetValue(PlacementMarginProperty); }
            set { SetValue(PlacementMarginProperty, value); }
        }

        /// <summary>
        /// Gets or sets a style for the flyout item.
        /// </summary>
        [Description("Gets or sets a style for the flyout item.")]
        [Category(PROPERTY_CATEGORY)]
        public Style FlyoutItemStyle
        {
            // Bound to the FlyoutItem's Style property; the StyleTypedProperty attribute on the
            // class names FlyoutItem as its target type.
            get { return (Style)GetValue(FlyoutItemStyleProperty); }
            set { SetValue(FlyoutItemStyleProperty, value); }
        }

        /// <summary>
        /// The default is the boxed bool true, even though the declared property type is object.
        /// </summary>
        public static readonly DependencyProperty IsContentEnabledProperty =
            DependencyProperty.Register("IsContentEnabled", typeof(Object), typeof(Flyout), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Default null; the Content attribute on the class lets XAML child content land here.
        /// </summary>
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(Object), typeof(Flyout), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Default null.
        /// </summary>
        public static readonly DependencyProperty ContentTemplateProperty =
            DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(Flyout), new FrameworkPropertyMetadata(null));   

        /// <summary>
        /// Default null.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(Object), typeof(Flyout), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Every change goes through OnIsOpenChanged, which opens or closes the flyout only once it
        /// is loaded.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(Flyout), new FrameworkPropertyMetadata(false, OnIsOpenChanged));

        /// <summary>
        /// Static change callback that forwards to the instance method. Metadata is registered only
        /// for Flyout, so the source cast is expected to succeed.
        /// </summary>
        protected static void OnIsOpenChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as Flyout).OnIsOpenChangedAction(source, e);
        }

        /// <summary>
        /// Default Bottom, which matches the order that the constructor builds.
        /// </summary>
        public static readonly DependencyProperty PlacementModeProperty =
            DependencyProperty.Register("PlacementMode", typeof(FlyoutPlacementMode), typeof(Flyout), new FrameworkPropertyMetadata(FlyoutPlacementMode.Bottom, OnPlacementModeChanged));

        /// <summary>
        /// Forwards to the instance, which rebuilds the order of fallback sides.
        /// </summary>
        protected static void OnPlacementModeChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as Flyout).OnPlacementModeChangedAction(source, e);
        }

        /// <summary>
        /// Default null, meaning the Window content is used as host.
        /// </summary>
        public static readonly DependencyProperty PlacementHostProperty =
            DependencyProperty.Register("PlacementHost", typeof(FrameworkElement), typeof(Flyout), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Default null, meaning Show refuses to open.
        /// </summary>
        public static readonly DependencyProperty PlacementTargetProperty =
            DependencyProperty.Register("PlacementTarget", typeof(FrameworkElement), typeof(Flyout), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// The default brush is one transparent instance shared as the metadata default by every
        /// Flyout that does not set its own.
        /// </summary>
        public static readonly DependencyProperty DimmerBackgroundProperty =
            DependencyProperty.Register("DimmerBackground", typeof(Brush), typeof(Flyout), new FrameworkPropertyMetadata(new System.Windows.Media.SolidColorBrush(Colors.Transparent)));

        /// <summary>
        /// Modal by default, so the item is placed through a render transform and a dimmer is
        /// present.
        /// </summary>
        public static readonly DependencyProperty IsModalProperty =
            DependencyProperty.Register("IsModal", typeof(bool), typeof(Flyout), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Off by default, so clicking the dimmer does nothing unless it is enabled.
        /// </summary>
        public static readonly DependencyProperty IsCloseableByClickProperty =
            DependencyProperty.Register("IsCloseableByClick", typeof(bool), typeof(Flyout), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Default null.
        /// </summary>
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(Object), typeof(Flyout), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Default 5 device-independent units.
        /// </summary>
        public static readonly DependencyProperty PlacementMarginProperty =
            DependencyProperty.Register("PlacementMargin", typeof(double), typeof(Flyout), new FrameworkPropertyMetadata(5.00D));

        /// <summary>
        /// Default null, so the FlyoutItem keeps its default style.
        /// </summary>
        public static readonly DependencyProperty FlyoutItemStyleProperty =
            DependencyProperty.Register("FlyoutItemStyle", typeof(Style), typeof(Flyout), new FrameworkPropertyMetadata(null));
        #endregion


        #region Attributes
        /// <summary>
        /// The visual that shows title, icon, content and the four indicators. It lives only
        /// between CreateFlyoutObjects and CleanFlyoutObjects, and all writes go through
        /// CurrentFlyoutItem.
        /// </summary>
        FlyoutItem currentFlyoutItem;
        /// <summary>
        /// The adorner that holds the item and the dimmer; null whenever the flyout is not built.
        /// CalcPlacementAndSetPlacement checks this to bail out.
        /// </summary>
        FlyoutAdorner currentFlyoutAdorner;
        /// <summary>
        /// Host used for measuring and for coordinates while open; its setter manages the
        /// SizeChanged subscription.
        /// </summary>
        FrameworkElement currentHostElement;
        /// <summary>
        /// Adorner layer of the host. Assigning it adds currentFlyoutAdorner to the layer and
        /// clearing it removes that adorner, so it must be set after and cleared before the
        /// adorner.
        /// </summary>
        AdornerLayer currentHostElementAdornerLayer;    
        /// <summary>
        /// Target captured at open time; a later change to PlacementTarget is not followed until
        /// the next open.
        /// </summary>
        FrameworkElement currentPlacementTarget;
        /// <summary>
        /// Net count of show requests made while the flyout was open or closing, minus close
        /// requests made while closing or not open. The close timer replays one show when it is
        /// positive.
        /// </summary>
        int showCounter;
        /// <summary>
        /// Sides to try in order, always four entries with the preferred side first; rebuilt by
        /// UpdatePlacementModes.
        /// </summary>
        FlyoutPlacementMode[] placementModes;
        /// <summary>
        /// True from Close until DelayCloseTimerTick runs, while the close animation plays and the
        /// objects still exist.
        /// </summary>
        bool closeAnimation;
        /// <summary>
        /// Internal open state. It is set only after a successful placement and cleared at the
        /// start of Close or on unload, and it guards Hide, size handling and dimmer clicks.
        /// </summary>
        bool isOpenInternal;
        /// <summary>
        /// Tracks Loaded and Unloaded; Show and property changes are ignored while this is false.
        /// </summary>
        bool isLoaded;
        /// <summary>
        /// Side of the most recent successful placement. It is used for resize recalculation and
        /// for the indicator in the fallback path, and starts as Bottom.
        /// </summary>
        FlyoutPlacementMode lastSuccesPlacementMode;
        /// <summary>
        /// Routed command exposed for templates or callers; no handler is bound to it in this
        /// class.
        /// </summary>
        public static readonly RoutedCommand CloseCommand = new RoutedCommand("CloseCommand", typeof(Flyout));
        /// <summary>
        /// Set on unload to the value IsOpen had then. While true, the next Show suppresses Opended
        /// and marks the new FlyoutItem; Close resets it.
        /// </summary>
        bool isLoadedAferUnloadedAndIsOpen;
        #endregion

        #region Constructors
        public Flyout()
            : base()
        {
            // No pending show requests at start.
            showCounter = 0;
            closeAnimation = false;
            isOpenInternal = false;
            isLoaded = false;
            isLoadedAferUnloadedAndIsOpen = false;
            
            // Zero size keeps the Flyout from taking layout space where it is declared; the
            // visible part is hosted in the adorner layer instead.
            Height = 0;
            Width = 0;
            // Gives the fallback path a defined indicator side before any placement has succeeded.
            lastSuccesPlacementMode = FlyoutPlacementMode.Bottom;
            // Builds the first order from the PlacementMode default, Bottom then Top, Right, Left.
            UpdatePlacementModes(FlyoutPlacementMode.Bottom);

            // Opening waits for Loaded because Show needs the visual tree to find the host and
            // adorner layer.
            Loaded += new RoutedEventHandler(FlyoutLoaded);
            // Unloading tears the overlay down at once, with no animation and no Closed event.
            Unloaded += new RoutedEventHandler(FlyoutUnloaded);
        }
        #endregion

        #region Eventhandling
        #region Routed Event Definitions
        public static readonly RoutedEvent OpendedEvent = EventManager.RegisterRoutedEvent("Opended",
            RoutingStrategy.Bubble, typeof(OpendedEventHandler), typeof(Flyout));

        /// <summary>
        /// This event occurs when the flyout is open.
        /// </summary>
        [Description("This event occurs when the flyout is open.")]
        public event OpendedEventHandler Opended
        {
            add { AddHandler(OpendedEvent, value); }
            remove { RemoveHandler(OpendedEvent, value); }
        }

        public static readonly RoutedEvent ClosedEvent = EventManager.RegisterRoutedEvent("Closed",
            RoutingStrategy.Bubble, typeof(ClosedEventHandler), typeof(Flyout));

        /// <summary>
        /// This event occurs when the flyout is closed.
        /// </summary>
        [Description("This event occurs when the flyout is closed.")]
        public event ClosedEventHandler Closed
        {
            add { AddHandler(ClosedEvent, value); }
            remove { RemoveHandler(ClosedEvent, value); }
        }
        #endregion

        /// <summary>
        /// Marks the control as loaded and catches up on an IsOpen value that was set before
        /// loading, which OnIsOpenChangedAction ignored at the time.
        /// </summary>
        private void FlyoutLoaded(object sender, RoutedEventArgs e)
        {
            // Must be set before Show, which returns early while isLoaded is false.
            isLoaded = true;

            //If IsOpen Property is true, show the Flyout
            if (IsOpen)
            {
                Show();
            }
        }

        /// <summary>
        /// Drops all overlay objects while keeping the IsOpen value, so that a reload with IsOpen
        /// still true reopens without raising Opended again.
        /// </summary>
        private void FlyoutUnloaded(object sender, RoutedEventArgs e)
        {
            isLoaded = false;
            isOpenInternal = false;
            // Runs while isOpenInternal is already false, so the size handlers fired during
            // teardown return early.
            CleanFlyoutObjects();

            // Recorded after cleanup and read by Show and the next FlyoutItem when the control is
            // loaded again.
            isLoadedAferUnloadedAndIsOpen = IsOpen;
        }
        #endregion
        
        #region Core-Methoden
        /// <summary>
        /// Check that the Flyout can be opened. If the flyout can be opened, the private Show Methods will be called.
        /// </summary>
        void Show()
        {
            //Die Methoden Diese Logik zählt für die Verwendung des Flyout - control zur Laufzeit der Application 
            //Flags werden geprüft damit das Flyout geöffnet werden kann  
            if (!isLoaded || DesignerProperties.GetIsInDesignMode(this))
            {
                // Leaves IsOpen unchanged; the request is dropped, and FlyoutLoaded will retry it
                // if IsOpen is still true.
                isOpenInternal = false;
                return;
            }

            // Reads the dependency properties once, so the checks below and Show(host, target) see
            // the same objects.
            FrameworkElement target = PlacementTarget;
            FrameworkElement host = PlacementHost;

            // Without a target there is nothing to point at, so opening stops silently.
            if (target == null)
            {
                isOpenInternal = false;
                return;
            }

            //Die property host look up bis der hostElement gefunden worden ist.
            if (host == null)
            {
                // Falls back to the root content of the target's window; a target that is not in a
                // window, or whose window content is not a FrameworkElement, leaves host null.
                Window win = Window.GetWindow(target);
                if (win != null && win.Content != null
                    && win.Content is FrameworkElement)
                    host = win.Content as FrameworkElement;
            }

            //2. the target is keep his parent until the hostElment or the
            //hostelement must have one desndant who is the target element
            if (host == null || !IsTargetWithinHostElement(host, target))
            {
                // Coordinates are computed with TransformToAncestor from target to host, which
                // needs the host to be a visual ancestor of the target.
                isOpenInternal = false;
                return;
            }


            // Builds the overlay only when nothing is open or closing. Otherwise the request is
            // counted: for example, a show during the close animation raises showCounter to 1, and
            // DelayCloseTimerTick reopens once the old objects are gone.
            if (!isOpenInternal && !closeAnimation)
            {
                Show(host, target);
            }
            else
            {
                showCounter++;
            }
        }
        /// <summary>
        /// Setups all Visual Objects needed for the Flyout
        /// </summary>
        /// <param name="hostElement">Who is the super parent for the Flyout</param>
        /// <param name="targetElement">Where is the Flyout opening</param>
        void Show(FrameworkElement hostElement, FrameworkElement targetElement)
        {
            //Creates the Flyout objects
            CreateFlyoutObjects(hostElement, targetElement);

            //Hostelement have to self adornerlayer
            if (CurrentHostElementAdornerLayer == null)
            {
                // Without an adorner layer there is nowhere to show the overlay, so the objects
                // just created are released again.
                isOpenInternal = false;
                // Clears the item and the adorner so that no bindings or handlers stay attached to
                // this Flyout.
                CleanFlyoutObjects();
                return;
            }

            // Placement runs before the flags are set; CalcPlacementAndSetPlacement keeps the
            // content transparent while it measures and moves it.
            CalcPlacementAndSetPlacement();

            //set open state
            isOpenInternal = true;
            // Already true when Show came from an IsOpen change or from FlyoutLoaded. When it
            // changes here, the change callback calls Show again, which sees isOpenInternal true
            // and adds to showCounter.
            IsOpen = true;
            // Switches the item into its opened state, which its template can use to start the
            // open animation.
            currentFlyoutItem.IsOpenForAnimation = true;
            //if the flyout is loaded after an unload while "open" is true
            //the opened event messed up. Therefore we block it.
            if (!isLoadedAferUnloadedAndIsOpen)
                RaiseEvent(new RoutedEventArgs(OpendedEvent));

        }

        /// <summary>
        /// Finds a side on which the flyout fits and moves the item or adorner there. Sides are
        /// tried in placementModes order and the first one wins; when none fits, the flyout stays
        /// where it is, or if it has never been placed, it goes to the first side without a fit
        /// check.
        /// </summary>
        private void CalcPlacementAndSetPlacement()
        {
            // The lambda is invoked at once on the calling thread, so this runs synchronously and
            // its early returns leave only the lambda.
            new Action(() =>
            {
                // The size handlers may call this after cleanup has cleared the adorner; there is
                // nothing to place then.
                if (currentFlyoutAdorner == null) return;

                //prepair FlyoutItem for layout changes which take place because of algorithm becoming active
                currentFlyoutAdorner.ContentPresenter.Opacity = 0.0d;

                //the relative position of the placement target
                Point relativePosition = currentPlacementTarget.TransformToAncestor(currentHostElement).Transform(new Point(0, 0));

                //find matching position
                bool foundMatch = false;
                // Example: with PlacementMode Right the order is Right, Left, Bottom, Top, so Left
                // is tried only when Right fails the fit checks or returns no result.
                foreach (FlyoutPlacementMode mode in placementModes)
                {
                    IPlacementAlgorithm algorithm = null;
                    FrameworkElement indicator = null;

                    // Also makes only this side's indicator visible before measuring, so the
                    // measured size includes the indicator that will be shown.
                    AssignPlacementModeObjects(mode, ref algorithm, ref indicator);

                    //prepare
                    currentFlyoutItem.Measure(new Size(currentHostElement.ActualWidth, currentHostElement.ActualHeight));

                    if (algorithm != null)
                    {
                        // Each algorithm instance is new, is used for one attempt and is released
                        // on every path out of this block.
                        algorithm.Setup(this, currentFlyoutItem, currentPlacementTarget, currentHostElement, relativePosition);

                        //test height and width
                        if (!algorithm.IsFitsHeight() || !algorithm.IsFitsWidth())
                        {
                            //try again with another mode.
                            algorithm.Release();
                            // The failed side's indicator stays visible until the next
                            // AssignPlacementModeObjects call switches it.
                            continue;
                        }

                        //calc frame position                
                        PlacementAlgorithmResult result = algorithm.CalculatePlacement();
                        // A null result means the algorithm could not produce a position even
                        // though it fits.
                        if (result == null)
                        {
                            //try again with another mode
                            algorithm.Release();
                            // Continues to the next side, as with a failed fit check.
                            continue;
                        }

                        //show indicator
                        UpdateIndicator(indicator, result);

                        //set frame
                        UpdateFlyoutItemOrAdornerPlacement(result.FlyoutItemPlacement.X, result.FlyoutItemPlacement.Y);
                        // Released only after its result has been applied, since result is read
                        // above.
                        algorithm.Release();

                        foundMatch = true;
                        // Remembered for the size-change handler, which tries this side first, and
                        // for the indicator shown by the fallback path.
                        lastSuccesPlacementMode = mode;
                        break;
                    }
                }

                //place on last success, or on bottom with sliding corrections (Horizontal)
                if (!foundMatch)
                {
                    //show last success indicator
                    UpdateFlyoutItemIndicatorVisiblity(currentFlyoutItem, lastSuccesPlacementMode == FlyoutPlacementMode.Bottom, lastSuccesPlacementMode == FlyoutPlacementMode.Top, lastSuccesPlacementMode == FlyoutPlacementMode.Left, lastSuccesPlacementMode == FlyoutPlacementMode.Right);

                    //get the flyout or adorner placement
                    Point oldPlacement = GetFlyoutOrAdornerPlacement();

                    //if the flyout isnt placed again
                    if (oldPlacement.X == 0 && oldPlacement.Y == 0)
                    {
                        //try to putting on bottom with sliding corrections
                        FlyoutPlacementMode mode = placementModes[0];
                        // This path runs only when nothing fits and the item is still at (0,0),
                        // meaning it has not yet been placed. A flyout that was placed earlier
                        // keeps its old position and only its indicator switches to the last
                        // successful side.
                        IPlacementAlgorithm algorithm = null;
                        FrameworkElement indicator = null;

                        // Passing false keeps the indicator visibility already set for the last
                        // successful side. Example: PlacementMode Top with last success Bottom
                        // positions by the Top algorithm and moves the south indicator, but the
                        // north indicator is the one visible.
                        AssignPlacementModeObjects(mode, ref algorithm, ref indicator, false);

                        // No fit checks here; the first preferred side is forced, and any
                        // correction to keep it in the host is left to the algorithm's
                        // CalculatePlacement.
                        if (algorithm != null)
                        {
                            // Same setup as in the loop, but IsFitsHeight and IsFitsWidth are
                            // skipped on purpose.
                            algorithm.Setup(this, currentFlyoutItem, currentPlacementTarget, currentHostElement, relativePosition);

                            //calc frame position                            
                            PlacementAlgorithmResult result = algorithm.CalculatePlacement();
                            // If even the forced side returns no result, the item stays at (0,0).
                            if (result != null)
                            {
                                //show indicator
                                UpdateIndicator(indicator, result);

                                //set frame
                                UpdateFlyoutItemOrAdornerPlacement(result.FlyoutItemPlacement.X, result.FlyoutItemPlacement.Y);
                            }
                            // Released whether or not a result was produced.
                            algorithm.Release();
                        }
                    }
                }

                //restore FlyoutItem to visible
                currentFlyoutAdorner.ContentPresenter.Opacity = 1.0d;

            }).Invoke();
        }

        /// <summary>
        /// Assign the local vars to the correct PlacementMode. 
        /// </summary>
        /// <param name="mode">Mode which should be assigned</param>
        /// <param name="placementAlgorithm">algorithm var which is assigned to the mode</param>
        /// <param name="indicator">indicatior var which is assigned to the mode</param>
        /// <param name="updateIndicators">if indicator should be updated/shown</param>
        void AssignPlacementModeObjects(FlyoutPlacementMode mode, ref IPlacementAlgorithm placementAlgorithm, ref FrameworkElement indicator, bool updateIndicators = true)
        {
            // Maps a side to its algorithm and to the indicator on the opposite edge of the item.
            // Bottom placement puts the item below the target, so the north arrow points up at it.
            // An unlisted value leaves both refs unchanged, null when the callers initialize them.
            switch (mode)
            {
                case FlyoutPlacementMode.Bottom:
                    // Each call creates a new algorithm; callers release it after use.
                    placementAlgorithm = new BottomPlacement();

                    // Only the calls inside the loop pass true; the fallback and size-change paths
                    // keep whichever indicator is already showing.
                    if (updateIndicators)
                        UpdateFlyoutItemIndicatorVisiblity(currentFlyoutItem, true, false, false, false);

                    // Item below target, so the arrow is on its top edge.
                    indicator = currentFlyoutItem.NorthIndicator;
                    break;

                case FlyoutPlacementMode.Top:
                    // Item above target, so the arrow is on its bottom edge.
                    placementAlgorithm = new TopPlacement();

                    if (updateIndicators)
                        UpdateFlyoutItemIndicatorVisiblity(currentFlyoutItem, false, true, false, false);

                    // South indicator, pointing down at the target.
                    indicator = currentFlyoutItem.SouthIndicator;
                    break;

                case FlyoutPlacementMode.Left:
                    // Item left of target, so the arrow is on its right edge.
                    placementAlgorithm = new LeftPlacement();

                    if (updateIndicators)
                        UpdateFlyoutItemIndicatorVisiblity(currentFlyoutItem, false, false, true, false);

                    // East indicator, pointing right at the target.
                    indicator = currentFlyoutItem.EastIndicator;
                    break;

                case FlyoutPlacementMode.Right:
                    // Item right of target, so the arrow is on its left edge.
                    placementAlgorithm = new RightPlacement();

                    if (updateIndicators)
                        UpdateFlyoutItemIndicatorVisiblity(currentFlyoutItem, false, false, false, true);

                    // West indicator, pointing left at the target.
                    indicator = currentFlyoutItem.WestIndicator;
                    break;
            }
        }

        /// <summary>
        /// Update Indicator with coords of the result.IndicatorOffset
        /// </summary>
        /// <param name="indicator">Indicator element</param>
        /// <param name="placement">Result of the algorithm</param>
        static void UpdateIndicator(FrameworkElement indicator, PlacementAlgorithmResult placement)
        {
            // Rounds to whole units. Math.Round uses banker's rounding by default, so 12.5 becomes
            // 12, 13.5 becomes 14 and 12.6 becomes 13.
            double x = Math.Round(placement.IndicatorOffset.X);
            // Same rounding for the vertical offset.
            double y = Math.Round(placement.IndicatorOffset.Y);

            //set indicator position
            if (indicator != null)
            {
                // A null or non-translate transform counts as changed below and is replaced.
                TranslateTransform translate = indicator.RenderTransform as TranslateTransform;

                // Replaces the transform only when the rounded offset really changed, so that
                // repeated size events do not cause needless render invalidations.
                if (translate == null || translate.X != x || translate.Y != y)
                {
                    // A new TranslateTransform is created instead of modifying the existing one.
                    indicator.RenderTransform = new TranslateTransform() { X = x, Y = y };
                }
            }
        }

        /// <summary>
        /// Update Position(Layout) of the FlyoutItem (Modal) or the Flyoutadorner (NonModal)
        /// </summary>
        /// <param name="x">x-Coord</param>
        /// <param name="y">y-Coord</param>
        void UpdateFlyoutItemOrAdornerPlacement(double x, double y)
        {
            // Rounding before the comparison below means that sub-unit jitter, such as 100.2 and
            // then 100.4, gives the same point and no update.
            x = Math.Round(x);
            y = Math.Round(y);

            // Point equality compares X and Y exactly, which works reliably here because both
            // values are already rounded.
            Point newCoords = new Point(x, y);
            // Reads the position from the same place this method writes to, chosen by the
            // adorner's modal flag.
            var oldCoords = GetFlyoutOrAdornerPlacement();

            // Skips the write when nothing moved.
            if (newCoords != oldCoords)
            {
                //modal have to calc with translate
                if (currentFlyoutAdorner.IsModal)
                {
                    // Modal adorners cover the host with the dimmer, so the item is moved inside
                    // them by a render transform instead of moving the adorner.
                    currentFlyoutItem.RenderTransform = new TranslateTransform() { X = newCoords.X, Y = newCoords.Y };
                }
                //non modal adorners can do this grad because he has no translate
                else
                {
                    // Non-modal adorners are moved as a whole through their Left and Top.
                    currentFlyoutAdorner.Left = x;
                    currentFlyoutAdorner.Top = y;
                }
            }
        }

        /// <summary>
        /// Gets the current position of the Adorner (Non modal) or the FlyoutItem (Modal)?
        /// </summary>
        /// <returns>Point of the Modal or Non-Modal Flyout</returns>
        Point GetFlyoutOrAdornerPlacement()
        {
            // Mirrors UpdateFlyoutItemOrAdornerPlacement. The modal branch relies on the
            // TranslateTransform that the CurrentFlyoutItem setter and the update method put on
            // the item, and (0,0) means not yet placed.
            if (currentFlyoutAdorner.IsModal == false)
                return new Point(currentFlyoutAdorner.Left, currentFlyoutAdorner.Top);
            else
                return new Point(((TranslateTransform)currentFlyoutItem.RenderTransform).X, ((TranslateTransform)currentFlyoutItem.RenderTransform).Y);
        }

        /// <summary>
        /// Starts the close sequence: flags, the Closed event, IsOpen false and a timer that
        /// removes the objects after the animation. Requests that arrive while closing or while not
        /// open only lower showCounter, which cancels a show queued during the animation.
        /// </summary>
        void Close()
        {
            //Wenn ein Close animation am Gange ist und das Flyout offen ist wird nur zwischengespeichert.
            if (closeAnimation || !isOpenInternal)
            {
                // Example: show then hide during the close animation moves showCounter from 1 to
                // 0, so the timer does not reopen.
                showCounter--;
                return;
            }

            //innen flags
            closeAnimation = true;
            // A normal close ends the reload-while-open state, so the next Show raises Opended
            // again.
            isLoadedAferUnloadedAndIsOpen = false;
            // Also clears the flag on the item that is still displayed while it animates out.
            currentFlyoutItem.IsLoadedAferUnloadedAndIsOpen = false;
            // Starts the item's closing state, which its template can use for the exit animation.
            currentFlyoutItem.IsOpenForAnimation = false;

            //Close-Events anstossen.
           
            RaiseEvent(new RoutedEventArgs(ClosedEvent));

            //Die Animation mit Timer "simulieren"
            DispatcherTimer timer = new DispatcherTimer();
            // One timer is created per close and removes its own handler when it fires.
            timer.Interval = TimeSpan.FromMilliseconds(500);

            //Public-Flag aktualisieren
            isOpenInternal = false;
            // Setting IsOpen to false re-enters Close through the change callback, which now sees
            // isOpenInternal false and lowers showCounter. Saving and restoring the counter
            // cancels that side effect.
            int savedShowCounter = showCounter;
            IsOpen = false;
            // Restores the count of shows queued before this close.
            showCounter = savedShowCounter;
            // Hooked up before Start, so the first tick always reaches the handler.
            timer.Tick += new EventHandler(DelayCloseTimerTick);
            //die Animation dauert 0,5 Sekunden (Look Up XAML) und darum gelten diese 500ms      

            timer.Start();
        }

        /// <summary>
        /// Runs once after the close delay: removes the overlay, ends the closing state and replays
        /// one queued show.
        /// </summary>
        private void DelayCloseTimerTick(object sender, EventArgs e)
        {
            // The sender is the timer created in Close.
            DispatcherTimer timer = sender as DispatcherTimer;
            // Stops the timer so it ticks only once.
            timer.Stop();
            // Removes the adorner from the layer and unbinds the item now that the animation has
            // had its time.
            CleanFlyoutObjects();

            // Must be cleared before Show below, which counts rather than opens while
            // closeAnimation is true.
            closeAnimation = false;

            //repeat open action when show counter > 0 (has saved show actions)
            if (showCounter > 0)
            {
                // Consumes one queued request. Show sets IsOpen back to true through Show(host,
                // target) if placement succeeds.
                showCounter--;
                Show();
            }
            // Unsubscribes so the timer and this Flyout do not keep referencing each other.
            timer.Tick -= DelayCloseTimerTick;
        }

        /// <summary>
        /// closes the flyout by the flyout item
        /// </summary>
        protected internal void CloseByFlyoutItem()
        {
            // An unloaded Flyout has no objects to close.
            if (!isLoaded)
                return;

            // Takes the same path as setting IsOpen to false, including the Closed event and the
            // delayed cleanup.
            Close();
        }

        /// <summary>
        /// Re-runs full placement when the host's size changes while the flyout is open or closing,
        /// so the flyout can switch sides if it no longer fits. The event args are not read, which
        /// lets the layout handler pass null.
        /// </summary>
        void CurrentHostElementSizeChanged(object sender, SizeChangedEventArgs e)
        {
            //Macht nur wass beim show vorgang. Close etc soll er wenn möglich das flyout kaputt machen (Flags...)
            if (!isOpenInternal && !closeAnimation)
            {
                // Nothing is shown, so there is nothing to reposition.
                return;
            }

            // The target may have been removed from the host's tree; TransformToAncestor would
            // fail then, so placement is skipped.
            if (!IsTargetWithinHostElement(currentHostElement, currentPlacementTarget))
            {
                return;
            }

            //change placement
            CalcPlacementAndSetPlacement();
        }

        /// <summary>
        /// Repositions after the item's own size changes, for example from new content. It tries
        /// only the last successful side first, so the flyout does not jump sides while that side
        /// still fits.
        /// </summary>
        void CurrentFlyoutItemSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Ignores size changes before placement completes and after the objects are gone.
            if (!isOpenInternal && !closeAnimation)
            {
                return;
            }

            // Skipped for the same reason as in CurrentHostElementSizeChanged.
            if (!IsTargetWithinHostElement(currentHostElement, currentPlacementTarget))
                return;

            //relative position of placementtarget
            Point relativePosition = currentPlacementTarget.TransformToAncestor(currentHostElement).Transform(new Point(0, 0));

            // These start as null, so an unknown side leaves them null and nothing happens below.
            IPlacementAlgorithm placementAlgorithm = null;
            FrameworkElement indicator = null;

            //assign last success placement state
            AssignPlacementModeObjects(lastSuccesPlacementMode, ref placementAlgorithm, ref indicator, false);

            //placement calc
            if (placementAlgorithm != null)
            {
                // Uses the item's current measured size; unlike CalcPlacementAndSetPlacement,
                // there is no Measure call first.
                placementAlgorithm.Setup(this, currentFlyoutItem, currentPlacementTarget, currentHostElement, relativePosition);

                //test height and width
                if (!placementAlgorithm.IsFitsHeight() || !placementAlgorithm.IsFitsWidth())
                {
                    // The last side no longer fits, so all sides are tried again in preference
                    // order, which may change the visible indicator.
                    CalcPlacementAndSetPlacement();
                }
                else
                {
                    // The side still fits, so only its position and arrow offset are recomputed.
                    PlacementAlgorithmResult result = placementAlgorithm.CalculatePlacement();

                    if (result != null)
                    {
                        //show indicator
                        UpdateIndicator(indicator, result);

                        //set frame
                        UpdateFlyoutItemOrAdornerPlacement(result.FlyoutItemPlacement.X, result.FlyoutItemPlacement.Y);
                    }
                }

                // Released on both branches; the full recalculation creates its own algorithms.
                placementAlgorithm.Release();
            }
        }

        /// <summary>
        /// Runs on every IsOpen change. Before Loaded the change is ignored, and FlyoutLoaded picks
        /// up a true value later.
        /// </summary>
        void OnIsOpenChangedAction(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // e.NewValue and e.OldValue are object references here.
            if (e.NewValue == e.OldValue)
            {
                return;
            }

            // Prevents Show and Close from running against a tree that has not been built yet.
            if (!isLoaded)
            {
                return;
            }

            // True requests Show and false requests Close; each may instead adjust showCounter,
            // depending on the current state.
            if ((bool)e.NewValue == true)
            {
                Show();
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Optionaler aber nicht immer funktionierender versuch das ganze Ausblenden ohne Animation
        /// </summary>
        public void Hide(bool show)
        {
            // Only an open flyout has an adorner and an item to hide; calls in any other state do
            // nothing.
            if (!isOpenInternal)
                return;
            // true shows again and false hides; Hidden keeps the layout space, so placement does
            // not change.
            if (show)
            {
                // The adorner and item are toggled together, so the dimmer and the content appear
                // or disappear as one.
                currentFlyoutAdorner.Visibility = Visibility.Visible;
                currentFlyoutItem.Visibility = Visibility.Visible;
            }
            else
            {
                // Hides without touching isOpenInternal or IsOpen, so the flyout still counts as
                // open and still reacts to size changes.
                currentFlyoutAdorner.Visibility = Visibility.Hidden;
                currentFlyoutItem.Visibility = Visibility.Hidden;
            }
        }


        /// <summary>
        /// Closes when the user releases the left button on the dimmer itself, if allowed. Clicks
        /// that bubble up from the flyout content have a different OriginalSource and are ignored.
        /// </summary>
        void DimmerMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ignores clicks during the close animation or after unload.
            if (!isOpenInternal)
                return;

            //if closebyclick == true than the flyout can closed by click on a empty space
            if (!IsCloseableByClick)
                return;

            // Reference comparison with the dimmer border keeps clicks inside the item from
            // closing it.
            if (currentFlyoutAdorner.Dimmer == e.OriginalSource)
            {
                // Same close path as IsOpen being set to false.
                Close();
            }
        }

        /// <summary>
        /// Tears the overlay down through the property setters, which unhook handlers and bindings.
        /// The order matters: the layer is cleared before the adorner, so its Remove call still
        /// receives the adorner.
        /// </summary>
        void CleanFlyoutObjects()
        {
            // Unsubscribes from the host's SizeChanged.
            CurrentHostElement = null;
            // Clears the item's bindings and size handler and its link back to this Flyout.
            CurrentFlyoutItem = null;
            // Removes currentFlyoutAdorner from the layer, so it must run while the adorner field
            // is still set.
            CurrentHostElementAdornerLayer = null;
            // Unhooks the dimmer click handler and its background binding, and empties the
            // adorner's content.
            CurrentFlyoutAdorner = null;
            // Releases the target's LayoutUpdated subscription.
            CurrentPlacementTarget = null;
        }

        /// <summary>
        /// Builds the overlay objects in dependency order: host first, because the adorner is
        /// constructed on it; then the item, because the adorner setter uses it as content; then
        /// the adorner, because the layer setter adds it.
        /// </summary>
        void CreateFlyoutObjects(FrameworkElement hostElement, FrameworkElement targetElement)
        {
            // Subscribes to the host's SizeChanged before anything is placed.
            CurrentHostElement = hostElement;

            CurrentFlyoutItem = new FlyoutItem();
            // The item inherits this Flyout's DataContext as a snapshot, not through a binding.
            CurrentFlyoutItem.DataContext = DataContext;
            // Created on the host element, which the adorner layer later positions it against.
            CurrentFlyoutAdorner = new FlyoutAdorner(currentHostElement);

            // May be null when the host has no adorner layer above it; Show(host, target) checks
            // that case and cleans up.
            CurrentHostElementAdornerLayer = AdornerLayer.GetAdornerLayer(currentHostElement);
            // Last, so the target's layout subscription exists only after all other objects are
            // set up.
            CurrentPlacementTarget = targetElement;
        }
        #endregion

        #region Helper Methoden
        /// <summary>
        /// Updates the visiblity of the flyoutitem indicators
        /// </summary>
        /// <param name="item">Flyoutitem</param>
        /// <param name="north">north indicator</param>
        /// <param name="south">south indicator</param>
        /// <param name="east">east indicator</param>
        /// <param name="west">west indicator</param>
        void UpdateFlyoutItemIndicatorVisiblity(FlyoutItem item, bool north, bool south, bool east, bool west)
        {
            // Sets exactly the requested sides to Visible and collapses the rest, so a single call
            // never leaves an earlier side's arrow showing.
            item.NorthIndicatorVisibility = north ? Visibility.Visible : Visibility.Collapsed;
            item.SouthIndicatorVisibility = south ? Visibility.Visible : Visibility.Collapsed;
            item.EastIndicatorVisibility = east ? Visibility.Visible : Visibility.Collapsed;
            item.WestIndicatorVisibility = west ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region Internal-Class-Methoden
        /// <summary>
        /// Rebuilds the order of sides on each change; the new order is used at the next placement
        /// calculation.
        /// </summary>
        void OnPlacementModeChangedAction(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue)
            {
                return;
            }

            // Reads the property value, which is the new value by the time the change callback
            // runs.
            UpdatePlacementModes(PlacementMode);
        }

        /// <summary>
        /// Orders the four sides from the current PlacementMode property: preferred side, its
        /// opposite, then the remaining two. Left and any other value fall through to the last
        /// branch.
        /// </summary>
        void UpdatePlacementModes(FlyoutPlacementMode mode)
        {
            // Bottom gives Bottom, Top, Right, Left, so a flyout that does not fit below is first
            // tried above.
            if (PlacementMode == FlyoutPlacementMode.Bottom)
                placementModes = new FlyoutPlacementMode[] { FlyoutPlacementMode.Bottom, FlyoutPlacementMode.Top, FlyoutPlacementMode.Right, FlyoutPlacementMode.Left };
            else if (PlacementMode == FlyoutPlacementMode.Right)
                placementModes = new FlyoutPlacementMode[] { FlyoutPlacementMode.Right, FlyoutPlacementMode.Left, FlyoutPlacementMode.Bottom, FlyoutPlacementMode.Top };
            else if (PlacementMode == FlyoutPlacementMode.Top)
                placementModes = new FlyoutPlacementMode[] { FlyoutPlacementMode.Top, FlyoutPlacementMode.Bottom, FlyoutPlacementMode.Right, FlyoutPlacementMode.Left };
            else
                placementModes = new FlyoutPlacementMode[] { FlyoutPlacementMode.Left, FlyoutPlacementMode.Right, FlyoutPlacementMode.Bottom, FlyoutPlacementMode.Top };
        }

        /// <summary>
        /// Walks the visual parents from the target upwards and reports whether the host is
        /// reached. A target that is itself the host counts as inside, and a target that is not in
        /// any tree returns false.
        /// </summary>
        static bool IsTargetWithinHostElement(DependencyObject hostElement, DependencyObject targetElement)
        {
            // Starts at the target itself, not at its parent.
            DependencyObject parent = targetElement;

            while (parent != null)
            {
                if (parent == hostElement)
                {
                    return true;
                }
                // Visual tree only; logical parents such as popups are not followed.
                parent = VisualTreeHelper.GetParent(parent);
            }
            return false;
        }

        /// <summary>
        /// Owns the host's event subscriptions: assigning a new host detaches the old one's
        /// handlers and attaches the new one's.
        /// </summary>
        FrameworkElement CurrentHostElement
        {
            get { return currentHostElement; }
            set
            {
                // Detaches from the previous host first, so a host is never subscribed twice.
                if (currentHostElement != null)
                {
                    currentHostElement.SizeChanged -= CurrentHostElementSizeChanged;
                    currentHostElement.LayoutUpdated -= CurrentHostElementOnLayoutUpdated;
                }

                currentHostElement = value;

                // Null, as passed by CleanFlyoutObjects, only detaches.
                if (currentHostElement != null)
                {
                    currentHostElement.SizeChanged += CurrentHostElementSizeChanged;
                    currentHostElement.LayoutUpdated -= CurrentHostElementOnLayoutUpdated;
                }
            }
        }

        // since the SizeChanged event will not fire when the window is resized before it closes, we also need to listen to LayoutUpdated
        private void CurrentHostElementOnLayoutUpdated(object sender, EventArgs eventArgs)
        {
            // Passes null args; CurrentHostElementSizeChanged does not read them.
            CurrentHostElementSizeChanged(sender, null);
        }

        /// <summary>
        /// Owns the item's wiring: its link back to this Flyout, the size handler, and one-way
        /// bindings from this Flyout's properties to the item.
        /// </summary>
        FlyoutItem CurrentFlyoutItem
        {
            get { return currentFlyoutItem; }
            set
            {
                // Undoes every subscription and binding of the outgoing item, so it no longer
                // follows or calls this Flyout.
                if (currentFlyoutItem != null)
                {
                    // Detaches the item's back reference, the reference the item has for asking
                    // this Flyout to close.
                    currentFlyoutItem.Flyout = null;
                    currentFlyoutItem.SizeChanged -= CurrentFlyoutItemSizeChanged;
                    BindingOperations.ClearBinding(currentFlyoutItem, FlyoutItem.ContentTemplateProperty);
                    BindingOperations.ClearBinding(currentFlyoutItem, FlyoutItem.ContentProperty);
                    BindingOperations.ClearBinding(currentFlyoutItem, FlyoutItem.IsContentEnabledProperty);
                    BindingOperations.ClearBinding(currentFlyoutItem, FlyoutItem.TitleProperty);
                    BindingOperations.ClearBinding(currentFlyoutItem, FlyoutItem.IconProperty);
                    BindingOperations.ClearBinding(currentFlyoutItem, FlyoutItem.StyleProperty);
                    BindingOperations.ClearBinding(currentFlyoutItem, FlyoutItem.IsEnabledProperty);
                }

                currentFlyoutItem = value;

                // Null, as passed by CleanFlyoutObjects, only detaches.
                if (currentFlyoutItem != null)
                {
                    // Lets the item reach its owner, for example for CloseByFlyoutItem.
                    currentFlyoutItem.Flyout = this;
                    currentFlyoutItem.SizeChanged += CurrentFlyoutItemSizeChanged;
                    // Each binding uses this Flyout as Source, so later property changes reach the
                    // open item.
                    currentFlyoutItem.SetBinding(FlyoutItem.ContentTemplateProperty, new Binding("ContentTemplate") { Source = this });
                    currentFlyoutItem.SetBinding(FlyoutItem.ContentProperty, new Binding("Content") { Source = this });
                    currentFlyoutItem.SetBinding(FlyoutItem.IsContentEnabledProperty, new Binding("IsContentEnabled") { Source = this });
                    currentFlyoutItem.SetBinding(FlyoutItem.TitleProperty, new Binding("Title") { Source = this });
                    currentFlyoutItem.SetBinding(FlyoutItem.IconProperty, new Binding("Icon") { Source = this });
                    currentFlyoutItem.SetBinding(FlyoutItem.StyleProperty, new Binding("FlyoutItemStyle") { Source = this });
                    // A fresh zero translate is what GetFlyoutOrAdornerPlacement reads as not yet
                    // placed, (0,0), and what its modal cast expects.
                    currentFlyoutItem.RenderTransform = new TranslateTransform();
                    // The item follows the Flyout's IsEnabled.
                    currentFlyoutItem.SetBinding(FlyoutItem.IsEnabledProperty, new Binding("IsEnabled") { Source = this });

                    // Passes the reload state on before the template is applied, so the item can
                    // act on it when it opens.
                    if (isLoadedAferUnloadedAndIsOpen)
                        currentFlyoutItem.IsLoadedAferUnloadedAndIsOpen = true;
                    // Applies the template right away, before the adorner and placement code use
                    // the item.
                    currentFlyoutItem.ApplyTemplate();
                }
            }
        }

        /// <summary>
        /// Owns the adorner's wiring: the modal flag, the dimmer click handler, the dimmer
        /// background binding, and the item as its content.
        /// </summary>
        FlyoutAdorner CurrentFlyoutAdorner
        {
            get { return currentFlyoutAdorner; }
            set
            {
                // Tears down the outgoing adorner's hooks before it is replaced.
                if (currentFlyoutAdorner != null)
                {
                    // The click handler was attached only for modal adorners, so it is removed
                    // only from those.
                    if (currentFlyoutAdorner.IsModal)
                        currentFlyoutAdorner.Dimmer.MouseLeftButtonUp -= DimmerMouseLeftButtonUp;


                    BindingOperations.ClearBinding(currentFlyoutAdorner.Dimmer, Border.BackgroundProperty);

                    // Releases the item from the adorner so it can be detached cleanly.
                    currentFlyoutAdorner.Content = null;
                }

                currentFlyoutAdorner = value;

                // Null only detaches; CleanFlyoutObjects relies on that.
                if (currentFlyoutAdorner != null)
                {
                    // Takes a snapshot of IsModal; later changes are not seen by this adorner.
                    currentFlyoutAdorner.IsModal = this.IsModal;
                    if (currentFlyoutAdorner.IsModal)
                        currentFlyoutAdorner.Dimmer.MouseLeftButtonUp += DimmerMouseLeftButtonUp;

                    // The dimmer always gets the brush, even for non-modal adorners, which have no
                    // click handler.
                    currentFlyoutAdorner.Dimmer.SetBinding(Border.BackgroundProperty, new Binding("DimmerBackground") { Source = this });
                    // Requires CurrentFlyoutItem to be assigned first, which CreateFlyoutObjects
                    // ensures.
                    currentFlyoutAdorner.Content = CurrentFlyoutItem;
                    // Kept transparent until CalcPlacementAndSetPlacement has positioned it, so
                    // the item never flashes at (0,0).
                    currentFlyoutAdorner.ContentPresenter.Opacity = 0.0d;//set flyoutItem not to visible
                }
            }
        }

        /// <summary>
        /// Adding the layer shows the adorner and clearing it removes the adorner, both using
        /// whichever adorner is currently stored.
        /// </summary>
        AdornerLayer CurrentHostElementAdornerLayer
        {
            get { return currentHostElementAdornerLayer; }
            set
            {
                // Removes the current adorner from the old layer; the adorner must still be set at
                // this point.
                if (currentHostElementAdornerLayer != null)
                    currentHostElementAdornerLayer.Remove(currentFlyoutAdorner);

                currentHostElementAdornerLayer = value;

                // Adds the adorner only when there is both a layer and an adorner to add.
                if (currentHostElementAdornerLayer != null)
                    currentHostElementAdornerLayer.Add(currentFlyoutAdorner);
            }
        }

        /// <summary>
        /// Holds the target used for placement and manages its LayoutUpdated subscription.
        /// </summary>
        FrameworkElement CurrentPlacementTarget
        {
            get { return currentPlacementTarget; }
            set
            {
                // Detaches the old target's handler before replacing it.
                if (currentPlacementTarget != null)
                {
                    currentPlacementTarget.LayoutUpdated -= CurrentPlacementTargetOnLayoutUpdated;
                }

                currentPlacementTarget = value;

                // Null, as passed by CleanFlyoutObjects, only detaches.
                if (currentPlacementTarget != null)
                {
                    currentPlacementTarget.LayoutUpdated += CurrentPlacementTargetOnLayoutUpdated;
                }
            }
        }

        private void CurrentPlacementTargetOnLayoutUpdated(object sender, EventArgs eventArgs)
        {

        }
        #endregion
    }
}
