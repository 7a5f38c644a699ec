using System.Windows;

using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;


namespace MeldaRo.Gui.SettingsViews
{
    /// <summary>
    /// Interaktionslogik für SearchFlyout.xaml
    /// </summary>
    public partial class SearchFlyout : DORTELIN.Flyout.Flyout
    {
        public SearchFlyout()
        {
            InitializeComponent();
            GuiData.Instance.Settings
                   .AddPropertyChangedHandler("CurrentView", CurrentViewChanged);
        }

        private void CurrentViewChanged()
        {
            bool reports = (GuiData.Instance.Settings.Dock.FocusedViewType == ViewType.Report);
            myReportButtons.Visibility = reports ? Visibility.Visible : Visibility.Collapsed;
            myReportHeader.Visibility = reports ? Visibility.Visible : Visibility.Collapsed;
            mySearchListBox.Visibility = reports ? Visibility.Collapsed : Visibility.Visible;
            mySearchHeader.Visibility = reports ? Visibility.Collapsed : Visibility.Visible;
        }

        private void Flyout_Opended(object sender, RoutedEventArgs args)
        {
            CurrentViewChanged();
        }
    }
}
