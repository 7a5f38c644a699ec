/*
 * Hardware configuration panel with an accordion, a filter box bound to the repository's
 * FilterLocator service, and buttons to create or import IO libraries. The accordion's selected
 * section is saved when it unloads and restored when it loads again. On the first load, the
 * starting section depends on whether the repository has hardware favorites. Size changes force
 * the accordion to lay itself out again.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObjectRepository = MeldaRo.ObjectRepository;

using MeldaRo.Gui.Interfaces;
using MeldaRo.Gui.Tools;
using ProjectConfiguration = MeldaRo.ProjectConfiguration;
using MeldaRo.Gui.Views.Dialog;
using MeldaRo.Tools;
using MeldaRo.Gui.Resources;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Gui.ViewModels;
using SystemColors = System.Drawing.SystemColors;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Gui.TreeViews
{
    public partial class HardwareConfigurationTreeView : UserControl
    {

        /// <summary>
        /// -1 means no section has been saved yet; AccordionUnloaded sets it.
        /// </summary>
        private int myLastSelectedIndex = -1;
        #region --> Constructor

        public HardwareConfigurationTreeView()
        {

            InitializeComponent();
            myFilterTextBox.DataContext = Locator.GetService<ObjectRepository.FilterLocator>();
        }
#endregion

        private void AccordionUnloaded(object sender, RoutedEventArgs e)
        {
            Accordion accordion = (Accordion)sender;
            myLastSelectedIndex = accordion.SelectedIndex;
        }

        private void AccordionOnLoaded(object sender, RoutedEventArgs e)
        {
            Accordion accordion = (Accordion)sender;

            if( myLastSelectedIndex >= 0)
            {
                
                accordion.SelectedIndex = myLastSelectedIndex;
                
            } else
            {
                // With nothing saved, index 2 is chosen when any hardware favorites exist, and
                // index 0 otherwise.
                accordion.SelectedIndex = GuiData.Instance.Repository.HardwareFavorites.Any() ? 2 : 0;
            }
            
        }

        private void AddLibraryOnClick(object sender, RoutedEventArgs e)
        {
            // In a view that is not editable, the click does nothing.
            if (GuiData.Instance.Settings.Dock.CurrentView.IsEditable)
            {
                var dlg = new EnterNameDialog(ProjectConfiguration.Resources.Resource.ConfigurationIoTypesLibrary);
                // ShowDialog returns bool?, so a cancelled or null result creates no library.
                if (dlg.ShowDialog() == true)
                {
                    ProjectConfiguration.Project.CurrentProject.ProjectLibraries.CreateNewConfigurationItemIoLibrary(dlg.EnteredName);
                }
            }
        }

        private void ImportIoLibraryOnClick(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new System.Windows.Forms.OpenFileDialog { Filter = FileConstants.FileFilterIoLibrary };
            // Only an OK result loads the chosen file, and it is loaded through
            // GuiData.LoadProject.
            if (System.Windows.Forms.DialogResult.OK == openFileDialog.ShowDialog())
                GuiData.Instance.LoadProject(openFileDialog.FileName, false);
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Measuring at zero size and then calling UpdateLayout makes the accordion run a fresh
            // layout pass at the new size.
            myAccordion.Measure(new Size(0, 0));
            myAccordion.UpdateLayout();
        }

    }



}
