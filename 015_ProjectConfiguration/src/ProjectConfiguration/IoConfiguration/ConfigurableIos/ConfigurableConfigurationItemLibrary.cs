/*
 * A library node that holds user-defined I/O types. Its constructor sets the node's name, element
 * type and icon, and adds a button that creates a new element. The button's command can run only
 * while the library is in Edit mode. It asks the dialog factory for a new element and registers
 * any element returned as a factory.
 */
using MeldaRo.Global.Contracts;
using MeldaRo.Global.Contracts.GUI.Extensions;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.Tools;
using SR = MeldaRo.ProjectConfiguration.Resources.Resource;
namespace MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurableIos
{
    public sealed class ConfigurableConfigurationItemLibrary : ItemFactoryLibrary, IChangeableTreeViewItem
    {
        public ConfigurableConfigurationItemLibrary()
        {
            Name = SR.ConfigurationIoTypesLibrary;
            ElementType = "IoTypesLibrary";
            TreeIcon = "TreeUserDefinedColored";
            Children.Add(new LibraryButtonViewModel(SR.ConfigurationAddElement, LibraryOnAddNewElementExecuted, o => LibraryMode == LibraryMode.Edit));
            IsTreeIconChangeable = true;
        }

        public int ImageHeight { get { return 110;}}
        public int ImageWidth { get { return 110;}}

        protected override double CurrentVersion
        {
            get { return 0; }
        }
    
        protected override string FileFilter
        {
            get { return FileConstants.FileFilterIoLibrary; }
        }

        private void LibraryOnAddNewElementExecuted(object o)
        {
            // A null result means no element was created, so nothing is added; an unregistered
            // dialog factory would throw here.
            var item = Locator.GetService<IDialogFactory>().CreateNewIoElement(this);

            if (item != null)
                AddFactory(item);
        }
    }
}
