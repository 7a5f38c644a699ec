using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MainMenu
{
    /// <example>This sample shows how to call the MainMenu class. 
    /// <code>
    /// <![CDATA[
    ///  <MainMenu IsOpen="{Binding Path=IsOpen, Mode=TwoWay}"  Placement="Left" 
    ///                MenuIconHover="Images/Hover.png"
    ///                MenuIconHoverPressed="Images/HoverPressed.png"
    ///                MenuIconPressed="Images/Pressed.png"
    ///                MenuIconNormal="Images/Normal.png"
    ///                Margin="20,20">
    ///    <Grid MinWidth="400" MinHeight="400" Background="{StaticResource DorteLinAppHeaderBackground}" Margin="0,0,-8,-8">
    ///        
    ///    </Grid>
    /// </MainMenu>
    /// ]]>
    /// </code>
    /// </example>
    public class MainMenu : HeaderedContentControl
    {
        //##########################
        // Properties             ##
        //##########################

        #region Properties

        private const string PROPERTY_CATEGORY = "Customer MainMenu Properties";

        #region MenuIconNormal dependency property
        public static readonly DependencyProperty MenuIconNormalProperty;

        /// <summary>
        /// Gets or sets the icon for the menu button normal state.
        /// </summary>
        [Description("Gets or sets the icon for the menu button normal state."), Category("Customer MainMenu Properties")]
        public object MenuIconNormal
        {
            get
            {
                return GetValue(MenuIconNormalProperty);
            }

            set
            {
                SetValue(MenuIconNormalProperty, value);
            }
        }
        #endregion

        #region MenuIconHover dependency property
        public static readonly DependencyProperty MenuIconHoverProperty;

        /// <summary>
        /// Gets or sets the menu icon hover.
        /// </summary>
        [Description("Gets or sets the menu icon hover."), Category("Customer MainMenu Properties")]
        public object MenuIconHover
        {
            get
            {
                return GetValue(MenuIconHoverProperty);
            }

            set
            {
                SetValue(MenuIconHoverProperty, value);
            }
        }
        #endregion

        #region MenuIconPressed dependency property
        public static readonly DependencyProperty MenuIconPressedProperty;

        /// <summary>
        /// Gets or sets the icon for the menu button pressed state.
        /// </summary>
        [Description("Gets or sets the icon for the menu button pressed state."), Category("Customer MainMenu Properties")]
        public object MenuIconPressed
        {
            get
            {
                return GetValue(MenuIconPressedProperty);
            }

            set
            {
                SetValue(MenuIconPressedProperty, value);
            }
        }
        #endregion

        #region MenuIconHoverPressed dependency property
        public static readonly DependencyProperty MenuIconHoverPressedProperty;

        /// <summary>
        /// Gets or sets the menu icon hover pressed.
        /// </summary>
        [Description("Gets or sets the menu icon hover pressed."), Category("Customer MainMenu Properties")]
        public object MenuIconHoverPressed
        {
            get
            {
                return GetValue(MenuIconHoverPressedProperty);
            }

            set
            {
                SetValue(MenuIconHoverPressedProperty, value);
            }
        }
        #endregion

        #region MenuIconSize dependency property
        public static readonly DependencyProperty MenuIconSizeProperty;

        /// <summary>
        /// Gets or sets the mainMenu icon size.
        /// </summary>
        [Description("Gets or sets the mainMenu icon size."), Category( "Customer MainMenu Properties")]
        public double MenuIconSize
        {
            get
            {
                return (double)GetValue(MenuIconSizeProperty);
            }

            set
            {
                SetValue(MenuIconSizeProperty, value);
            }
        }
        #endregion

        #region PopupVerticalOffset dependency property
        public static readonly DependencyProperty PopupVerticalOffsetProperty;

        /// <summary>
        /// Gets or sets the vertical offset of the popup.
        /// </summary>
        [Description("Gets or sets the vertical offset of the popup."), Category("Customer MainMenu Properties")]
        public double PopupVerticalOffset
        {
            get
            {
                return (double)GetValue(PopupVerticalOffsetProperty);
            }

            set
            {
                SetValue(PopupVerticalOffsetProperty, value);
            }
        }
        #endregion

        #region PopupHorizontalOffset dependency property
        public static readonly DependencyProperty PopupHorizontalOffsetProperty;

        /// <summary>
        /// Gets or sets the horizontal offset of the popup.
        /// </summary>
        [Description("Gets or sets the horizontal offset of the popup."), Category("Customer MainMenu Properties")]
        public double PopupHorizontalOffset
        {
            get
            {
                return (double)GetValue(PopupHorizontalOffsetProperty);
            }

            set
            {
                SetValue(PopupHorizontalOffsetProperty, value);
            }
        }
        #endregion

        #region BrightBrush dependency property
        public static readonly DependencyProperty BrightBrushProperty;

        /// <summary>
        /// Gets or sets the bright theming Brush.
        /// </summary>
        [Description("Gets or sets the bright theming Brush."), Category("Customer MainMenu Properties")]
        public Brush BrightBrush
        {
            get
            {
                return (Brush)GetValue(BrightBrushProperty);
            }

            set
            {
                SetValue(BrightBrushProperty, value);
            }
        }
        #endregion

        #region DarkBrush dependency property
        public static readonly DependencyProperty DarkBrushProperty;

        /// <summary>
        /// Gets or sets the dark theming brush.
        /// </summary>
        [Description("Gets or sets the dark theming brush."), Category("Customer MainMenu Properties")]
        public Brush DarkBrush
        {
            get
            {
                return (Brush)GetValue(DarkBrushProperty);
            }

            set
            {
                SetValue(DarkBrushProperty, value);
            }
        }
        #endregion

        #region IsOpen dependency property
        public static readonly DependencyProperty IsOpenProperty;

        /// <summary>
        /// Gets or sets the isopen state.
        /// </summary>
        [Description("Gets or sets the isopen state."), Category("Customer MainMenu Properties")]
        public bool IsOpen
        {
            get
            {
                return (bool)GetValue(IsOpenProperty);
            }

            set
            {
                SetValue(IsOpenProperty, value);
            }
        }
        #endregion

        #region PopupMargin dependency property
        public static readonly DependencyProperty PopupMarginProperty;

        /// <summary>
        /// Gets or sets the margin of the popup.
        /// </summary>
        [Description("Gets or sets the margin of the popup."), Category("Customer MainMenu Properties")]
        public Thickness PopupMargin
        {
            get
            {
                return (Thickness)GetValue(PopupMarginProperty);
            }

            set
            {
                SetValue(PopupMarginProperty, value);
            }
        }
        #endregion

        #region Events

        public delegate void OpendedEventHandler(object sender, RoutedEventArgs args);
        public delegate void ClosedEventHandler(object sender, RoutedEventArgs args);

        /// <summary>
        /// The OpenedEvent get triggered if mainMenu is opened
        /// </summary>
        public static readonly RoutedEvent OpenedEvent =
            EventManager.RegisterRoutedEvent("Opened", RoutingStrategy.Bubble, typeof(OpendedEventHandler), typeof(MainMenu));

        /// <summary>
        /// The ClosedEvent get triggered if mainMenu is closed.
        /// </summary>
        public static readonly RoutedEvent ClosedEvent =
            EventManager.RegisterRoutedEvent("Closed", RoutingStrategy.Bubble, typeof(ClosedEventHandler), typeof(MainMenu));

        /// <summary>
        /// This event occurs when the main menu is opened.
        /// </summary>
        [Description("This event occurs when the main menu is opened.")]
        public event OpendedEventHandler Opened
        {
            add { AddHandler(OpenedEvent, value); }
            remove { RemoveHandler(OpenedEvent, value); }
        }

        /// <summary>
        /// This event occurs when the main menu is closed.
        /// </summary>
        [Description("This event occurs when the main menu is closed.")]
        public event ClosedEventHandler Closed
        {
            add { AddHandler(ClosedEvent, value); }
            remove { RemoveHandler(ClosedEvent, value); }
        }
        #endregion

        #endregion



        //##########################
        // Constructors           ##
        //##########################
        
        #region Constructor

        #region Customer MainMenu Constructor

        /// <summary>
        /// The constructor will create a MainMenu.
        /// </summary>
        public MainMenu()
        {
        }


        /// <summary>
        /// This constructor registers the dependency properties and overrides the DefaultStyleKeyProperty.
        /// By overriding this property, we specify that the DefaultStyleKey
        /// will be the MainMenu class and this will enable our code to refer
        /// to the Generic.xaml file to style the control.
        /// </summary>
        static MainMenu()
        {
            MenuIconNormalProperty =
            DependencyProperty.Register("MenuIconNormal",
                typeof(Object),
                typeof(MainMenu),
                new FrameworkPropertyMetadata((PropertyChangedCallback)null));

            MenuIconHoverProperty =
            DependencyProperty.Register("MenuIconHover",
                typeof(Object),
                typeof(MainMenu),
                new FrameworkPropertyMetadata((PropertyChangedCallback)null));

            MenuIconPressedProperty =
            DependencyProperty.Register("MenuIconPressed",
                typeof(Object),
                typeof(MainMenu),
                new FrameworkPropertyMetadata((PropertyChangedCallback)null));

            MenuIconHoverPressedProperty =
            DependencyProperty.Register("MenuIconHoverPressed",
                typeof(Object),
                typeof(MainMenu),
                new FrameworkPropertyMetadata((PropertyChangedCallback)null));

            MenuIconSizeProperty =
            DependencyProperty.Register("MenuIconSize",
                typeof(double),
                typeof(MainMenu),
                new FrameworkPropertyMetadata((double)32));

            PopupVerticalOffsetProperty =
            DependencyProperty.Register("PopupVerticalOffset",
                typeof(double),
                typeof(MainMenu),
                new FrameworkPropertyMetadata((double)0));

            PopupHorizontalOffsetProperty =
            DependencyProperty.Register("PopupHorizontalOffset",
                typeof(double),
                typeof(MainMenu),
                new FrameworkPropertyMetadata((double)0));

            BrightBrushProperty =
            DependencyProperty.Register("BrightBrush",
                typeof(Brush),
                typeof(MainMenu),
                new FrameworkPropertyMetadata((PropertyChangedCallback)null));

            DarkBrushProperty =
            DependencyProperty.Register("DarkBrush",
                typeof(Brush),
                typeof(MainMenu),
                new FrameworkPropertyMetadata((PropertyChangedCallback)null));

            IsOpenProperty =
            DependencyProperty.Register("IsOpen",
                typeof(bool),
                typeof(MainMenu),
                new FrameworkPropertyMetadata(false, OnIsOpenChanged));

            PopupMarginProperty =
            DependencyProperty.Register("PopupMargin",
                typeof(Thickness),
                typeof(MainMenu),
                new FrameworkPropertyMetadata((PropertyChangedCallback)null));
            
            // MainMenu inherits the DefaultStyleKeyProperty
            // from the base class.  Our code is overriding the 
            // DefaultStyleKeyProperty to tell it that we are making a change.
            // We are specifiying that the MainMenu class will be used
            // to determine the style key that will be used to look up
            // the control style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MainMenu), new FrameworkPropertyMetadata(typeof(MainMenu)));
        }
        #endregion

        #endregion



        //##########################
        // Methods                ##
        //##########################
        

        /// <summary>
        /// Searches an ancestor in the visual tree.
        /// </summary>
        /// <typeparam name="T">Type of the ancestor to search.</typeparam>
        /// <param name="current">The dependency object from where the search starts.</param>
        /// <returns>The first ancestor of type T, or null if none is found.</returns>
        public static T FindAncestor<T>(DependencyObject current)
            where T : DependencyObject
        {
            current = VisualTreeHelper.GetParent(current);

            while (current != null)
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            };

            return null;
        }

        protected static void OnIsOpenChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            MainMenu mainMenu = source as MainMenu;
            mainMenu.RaiseEvent(new RoutedEventArgs((bool)e.NewValue ? MainMenu.OpenedEvent : MainMenu.ClosedEvent));
            mainMenu.UpdateClickHandler((bool)e.NewValue);
        }

        private void UpdateClickHandler(bool newValue)
        {
            Window window = FindAncestor<Window>(this);
            if (window == null)
                return;

            if (newValue)
            {
                window.PreviewMouseDown += new MouseButtonEventHandler(WindowPreviewMouseDown);
            }
            else
            {
                window.PreviewMouseDown -= new MouseButtonEventHandler(WindowPreviewMouseDown);
            }
        }

        private void WindowPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // close popup if mouse was pressed outside popup
            if (!this.IsMouseOver)
            {
                IsOpen = false;
                e.Handled = true;
            }
        }
    }
}
