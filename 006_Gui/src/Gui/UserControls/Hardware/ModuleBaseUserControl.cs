using System.Windows.Controls;
using System.Windows.Input;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using DragDrop = MeldaRo.Gui.Tools.DragDrop.DragDrop;

namespace MeldaRo.Gui.UserControls.Hardware
{
    /// <summary>
    /// Base of the views of the hardware modules: a module can be dragged to another place of the station, IO types
    /// can be dropped on it (its view model is the drop target) and a click makes it the current configuration item.
    /// </summary>
    public class ModuleBaseUserControl : UserControl
    {
        public ModuleBaseUserControl()
        {
            DragDrop.SetIsDragSource(this, true);
            DragDrop.SetIsDropTarget(this, true);
            MouseLeftButtonUp += OnMouseLeftButtonUp;
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var module = DataContext as ITreeViewItem;
            if (module != null)
            {
                Project.CurrentProject.CurrentConfigurationItem = module;
                e.Handled = true;
            }
        }
    }
}
