/*
 * A flyout that uses itself as its binding source and holds a user view model in a dependency
 * property; its OK and Cancel handlers both just close it by clearing IsOpen.
 */
using System.Windows;

using MeldaRo.ProjectConfiguration;


namespace MeldaRo.Gui.SettingsViews
{
    /// <summary>
    /// Interaction logic for ChangePassword.xaml
    /// </summary>
    sealed partial class ChangePassword
        : DORTELIN.Flyout.Flyout
    {
        public ChangePassword()
        {
            // Bindings in the markup resolve against this control itself, so they can reach the
            // User property.
            DataContext = this;
            InitializeComponent();
        }

        public UserConfigurationViewModel User
        {
            get { return (UserConfigurationViewModel)GetValue(UserProperty); }
            set { SetValue(UserProperty, value); }
        }

        /// <summary>
        /// The change callback registered here takes no action, so setting User only stores the
        /// value.
        /// </summary>
        public static readonly DependencyProperty UserProperty =
            DependencyProperty.Register("User", typeof(UserConfigurationViewModel), typeof(ChangePassword),
                                        new FrameworkPropertyMetadata(OnUserChanged));
        private static void OnUserChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            IsOpen = false;
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            IsOpen = false;
        }
    }
}
