/*
 * A search panel that shows chapter-hit stepping buttons for report views and the project's search
 * hits for other views. Picking a hit makes it the current configuration item. Visibility and
 * bindings are refreshed when the current view changes and each time the flyout opens.
 */
using System.Windows;
using System.Windows.Controls;
using MeldaRo.Gui.ViewModels;

using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;


namespace MeldaRo.Gui.SettingsViews
{
    /// <summary>
    /// Interaktionslogik für SearchFlyout.xaml
    /// </summary>
    public partial class SearchFlyout : DORTELIN.Flyout.Flyout
    {
        /// <summary>
        /// Index of the last chapter hit shown; it starts at -1 so the first click goes to hit 0.
        /// </summary>
        private int myHitIndex = -1;

        public SearchFlyout()
        {
            InitializeComponent();
            GuiData.Instance.Settings
                   .AddPropertyChangedHandler("CurrentView", CurrentViewChanged);
        }

        /// <summary>
        /// DataContext and the ItemsSource binding are reset on each call, so they pick up whatever
        /// project GuiData holds at that moment.
        /// </summary>
        private void CurrentViewChanged()
        {
            bool reports = (GuiData.Instance.Settings.Dock.FocusedViewType == ViewType.Report);
            myReportButtons.Visibility = reports ? Visibility.Visible : Visibility.Collapsed;
            myReportHeader.Visibility = reports ? Visibility.Visible : Visibility.Collapsed;
            mySearchListBox.Visibility = reports ? Visibility.Collapsed : Visibility.Visible;
            mySearchHeader.Visibility = reports ? Visibility.Collapsed : Visibility.Visible;
            DataContext = GuiData.Instance.Project;
            mySearchListBox.SetBinding(ItemsControl.ItemsSourceProperty, nameof(Project.SearchHits));
        }

        private void SearchListBoxOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (mySearchListBox.SelectedItem as ITreeViewItem)?.SelectAsCurrentConfigurationItem();
        }

        // Shows the next chapter that the chapter search hits, after the last one shown.
        private void NextChapterOnClick(object sender, RoutedEventArgs e)
        {
            ReportChapters chapters = GuiData.Instance.Report.Chapters;
            if (chapters == null || chapters.Hits.Count == 0)
            {
                return;
            }
            // Wraps around: with 3 hits the index goes 0, 1, 2, 0; the modulo also keeps it in
            // range if the hit count has shrunk.
            myHitIndex = (myHitIndex + 1) % chapters.Hits.Count;
            GuiData.Instance.Report.GotoChapter(chapters.Hits[myHitIndex]);
        }

        private void Flyout_Opended(object sender, RoutedEventArgs args)
        {
            CurrentViewChanged();
        }
    }
}
