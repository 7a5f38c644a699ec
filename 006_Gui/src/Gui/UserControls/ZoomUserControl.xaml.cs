/*
 * Maps the combo box's selected position to a zoom factor on an IZoomableView data context; the
 * final entry applies 0 and then clears the selection.
 */
namespace MeldaRo.Gui.UserControls
{
    using DORTELIN.XControls;
    using ProjectConfiguration.Interfaces;
    using System.Windows.Controls;

    public partial class ZoomUserControl : UserControl
    {
        /// <summary>
        /// Indexed by the combo box's SelectedIndex, so this order must match its items.
        /// </summary>
        private readonly double[] myZoomValues = new[] { 1.25, 1, 0.75, 0.5, 0 };

        public ZoomUserControl()
        {
            this.InitializeComponent();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var view = this.DataContext as IZoomableView;
            if (view != null && myComboBox.SelectedIndex != -1)
            {
                var zoomFactor = myZoomValues[myComboBox.SelectedIndex];
                view.ZoomFactor = zoomFactor;

                //Handle max zoom 
                if (myComboBox.SelectedIndex == myZoomValues.Length - 1)
                {
                    // Clearing re-raises SelectionChanged with index -1, which the guard skips.
                    myComboBox.SelectedIndex = -1;
                }
            }
        }
    }
}
