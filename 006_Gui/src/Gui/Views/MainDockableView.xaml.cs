/*
 * Builds the main docking view, registers its docking manager with the shared dock settings, then
 * saves or loads the layout according to the user configuration.
 */
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout.Serialization;
using System.Xml.Serialization;
using Xceed.Wpf.AvalonDock.Layout;
using System.Windows.Threading;

using MeldaRo.Gui.ViewModels;
using MeldaRo.Tools;

namespace MeldaRo.Gui.Views
{
	/// <summary>
	/// Interaction logic for MainDockableView.xaml
	/// </summary>
	internal sealed partial class MainDockableView : UserControlBase
	{

        /// <summary>
        /// Instanciates a new <see cref="MainDockableView"/> and initializes the components.
        /// </summary>
		public MainDockableView()
		{
            // Must run first, because it creates myDockingManager from the XAML.
            this.InitializeComponent();

            // Registered before either layout command executes.
            GuiData.Instance.Settings.Dock.DockManager = myDockingManager;
            // Saves the layout when no default layout is set yet.
            if (UserConfiguration.Instance.DefaultLayoutUnset)
                GuiData.Instance.Settings.Dock.SaveLayoutCommand.Execute(true);
            // Loads a layout unless the default one is chosen.
            if (!UserConfiguration.Instance.UseDefaultLayout)
                GuiData.Instance.Settings.Dock.LoadLayoutCommand.Execute(true);
		}
	}
}
