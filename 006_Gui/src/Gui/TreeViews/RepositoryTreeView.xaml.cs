/*
 * A repository tree that acts as a drag source and adds new item instances to the current view on
 * double-click. In the hardware view, the new instance goes to the current station. In the logic
 * view, it goes to the current logic page, and IO containers are first added to the station. A
 * left-button release makes the selected tree item the project's current configuration item. A
 * left-button press on a node's content toggles that node open or closed. The last item added is
 * remembered for double-clicks that leave no selection.
 */
using System.Windows.Controls;
using System.Windows.Input;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.Gui.NavigationAreaItems;
using MeldaRo.Gui.Resources;
using MeldaRo.Gui.Tools.DragDrop;
using MeldaRo.Gui.Tools.DragDrop.Utilities.Adorners;
using System.Windows;

using MeldaRo.ObjectRepository;
using ObjectRepository = MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;

using Project = MeldaRo.ProjectConfiguration.Project;
using DragDrop = MeldaRo.Gui.Tools.DragDrop.DragDrop;
using MeldaRo.Gui.Tools.DragDrop.Utilities;
using MeldaRo.Tools.Undo;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;

namespace MeldaRo.Gui.TreeViews
{
    public class RepositoryTreeView : TreeView
    {
        #region Fields

        /// <summary>
        /// The last item added by double-click; it is reused when a later double-click finds
        /// SelectedItem null.
        /// </summary>
        private IRepositoryItem myLastRepositoryItem;

        #endregion



        #region --> Constructor

        public RepositoryTreeView()
        {
            MouseDoubleClick += OnMouseDoubleClick;
            PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;

            PreviewMouseLeftButtonDown += (s, e) =>
            {
                FrameworkElement fe = e.OriginalSource as FrameworkElement;
                DependencyObject depObject = e.OriginalSource as DependencyObject;
         
                // Only clicks on content whose DataContext is a RepositoryNode qualify, and clicks
                // on a Border are excluded.
                if (fe?.DataContext != null && !(depObject is Border) && ((depObject as FrameworkElement).DataContext) is RepositoryNode)
                {
                    TreeViewItem treeViewItem = depObject.GetVisualAncestor<TreeViewItem>();
                    if (treeViewItem != null)
                    {
                        treeViewItem.IsExpanded = !treeViewItem.IsExpanded;
                        // Marking the event handled stops the default handling, so one click on a
                        // node's content toggles its expansion.
                        e.Handled = true;

                    }
                }
            };

            DragDrop.SetIsDragSource(this, true);
            DragDrop.SetDragAdornerOrientation(this, AdornerOrientation.Tail);
            // FindResource throws if the treeViewDragAdorner resource cannot be found.
            DragDrop.SetDragAdornerTemplate(this, (DataTemplate)this.FindResource("treeViewDragAdorner"));
        }

        #endregion



        #region --> Methods

        private void AddItemToCurrentView(IRepositoryItem repositoryItem)
        {
            // All additions are grouped into one undo collection, so a single undo reverts
            // everything one double-click added.
            using (UndoManager.Current.CreateDisposableCollection())
            {
                var item = (IConfigurationItem)repositoryItem.NewInstance(true);

                // The target is chosen by comparing the current view's name with resource strings;
                // in any other view, the new instance is created but added nowhere.
                if (GuiData.Instance.Settings.Dock.CurrentView.Name == Resource.GuiHardwareView)
                {
                    Project.CurrentProject.CurrentStation.AddItem(item);
                }
                else if ( GuiData.Instance.Settings.Dock.CurrentView.Name == Resource.GuiLogicView)
                {
                    if ( item is IConfigurationItemIoContainer)
                    {
                        // Page items are added only when the station accepts the container,
                        // meaning AddItem returned true.
                        if (Project.CurrentProject.CurrentStation.AddItem(item))
                        {

                            // A fresh instance of each child goes onto the current logic page; for
                            // example, a container with 3 children puts the container on the
                            // station and 3 new items on the page.
                            if (((ITreeViewItem)(item as IConfigurationItemIoContainer)).Children.Count > 0)
                            {
                                foreach (
                                    ITreeViewItem child in ((ITreeViewItem)(item as IConfigurationItemIoContainer)).Children)
                                {
                                    item =
                                        (IConfigurationItem)
                                            (child as ObjectRepository.Interfaces.IRepositoryItem).NewInstance(true);

                                    Project.CurrentProject.CurrentStation.CurrentLogicPage.AddItem(
                                        (IConfigurationItem)item);
                                }
                            }
                            else
                            {
                                // A childless container gets a second new instance of itself on
                                // the page, while the station keeps the first.
                                item =
                                    (IConfigurationItem)
                                        (item as ObjectRepository.Interfaces.IRepositoryItem).NewInstance(true);

                                Project.CurrentProject.CurrentStation.CurrentLogicPage.AddItem((IConfigurationItem)item);
                            }
                        }
                    }
                    else
                    {
                        // Items that are not containers go only onto the current logic page, not
                        // onto the station.
                        Project.CurrentProject.CurrentStation.CurrentLogicPage.AddItem(item);
                    }
                }
            }
        }

        #endregion

        #region --> Events

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // A null current view counts as not editable, so nothing is added.
            if (GuiData.Instance.Settings.Dock.CurrentView?.IsEditable ?? false)
            {
                if (SelectedItem == null && myLastRepositoryItem != null)
                {
                    // The fallback is used only when the last item's container exists and is
                    // enabled.
                    if (this.ItemContainerGenerator.ContainerFromItem(myLastRepositoryItem) is TreeViewItem &&
                        (this.ItemContainerGenerator.ContainerFromItem(myLastRepositoryItem) as TreeViewItem).IsEnabled)
                    {
                        AddItemToCurrentView(myLastRepositoryItem);
                    }
                }
                IRepositoryItem repositoryItem = SelectedItem as IRepositoryItem;

                if (repositoryItem != null)
                {
                    // Saved so that a later double-click with no selection can add this item
                    // again.
                    myLastRepositoryItem = repositoryItem;
                    AddItemToCurrentView(repositoryItem);
                }
            }
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            var configurationItem = SelectedItem as ITreeViewItem;
            // Only an ITreeViewItem selection changes the current configuration item; any other
            // selection leaves it as it is.
            if (configurationItem != null)
            {
                MeldaRo.ProjectConfiguration.Project.CurrentProject.CurrentConfigurationItem = configurationItem;
            }
        }

        #endregion

    }
}
