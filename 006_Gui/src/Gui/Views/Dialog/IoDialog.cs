/*
 * A modal dialog for building or editing an I/O configuration item that groups several hardware
 * inputs and outputs. A static catalogue of modes in ItemList is offered for picking, and each
 * pick creates an input or output hardware item that is added to the HardwarePortProviders
 * collection of a ConfigurableConfigurationItemIo, which is the window's DataContext. The
 * constructor either edits a composite that is passed in, or wraps a single passed item in a new
 * composite. A change callback on that collection keeps the save and common-properties controls in
 * step with its size.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MeldaRo.Localization;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurableIos;
using static MeldaRo.ProjectConfiguration.Target.Shared.Output;
using MeldaRo.Tools;

namespace MeldaRo.Gui.Views.Dialog
{
    internal partial class IoDialog : MeldaRo.Gui.Tools.ModalWindow
    {
        /// <summary>
        /// One catalogue entry, either an input mode or an output mode. IsOutput tells AddItem
        /// which kind of hardware item to create.
        /// </summary>
        public class ConfigPart
        {
            private OutputModes myOutputMode;

            public string Icon { get; set; }

            public ConfigurationItemInputHardware.InputModes InputMode { get; set; }

            public bool IsOutput { get; private set; }

            public string Name { get; set; }

            public OutputModes OutputMode
            {
                get { return myOutputMode; }
                // Assigning an output mode is the only way IsOutput becomes true, so entries that
                // only set InputMode stay inputs.
                set
                {
                    myOutputMode = value;
                    IsOutput = true;
                }
            }
        }

        /// <summary>
        /// When false, the save button stays disabled even if the collection has items.
        /// </summary>
        private readonly bool myCanSave;
        private readonly ConfigurableConfigurationItemIo myConfigurationItemIo;
        private readonly IItemFactoryLibrary myLibrary;

        /// <summary>
        /// Builds the shared catalogue once, when the type is first used: six input modes followed
        /// by two output modes. Display names are fetched from the "ObjectRepository" localization
        /// service at that moment.
        /// </summary>
        static IoDialog()
        {
            var localizationService = LocalizationManager.GetService("ObjectRepository");
            ItemList = new List<ConfigPart>
                       {
                           new ConfigPart
                           {
                               Icon = "SensorSwBrakeColored",
                               InputMode = ConfigurationItemInputHardware.InputModes.SingleChannelNC,
                               Name = localizationService.GetString("SingleChannelNC")
                           },
                           new ConfigPart
                           {
                               Icon = "SensorSwMakeColored",
                               InputMode = ConfigurationItemInputHardware.InputModes.SingleChannelNO,
                               Name = localizationService.GetString("SingleChannelNO")
                           },
                           new ConfigPart
                           {
                               Icon = "SensorSwBrakeDualColored",
                               InputMode = ConfigurationItemInputHardware.InputModes.DualChannelEquivalentChainedNC,
                               Name = localizationService.GetString("DualChannelNC")
                           },
                           new ConfigPart
                           {
                               Icon = "SensorSwMakeDualColored",
                               InputMode = ConfigurationItemInputHardware.InputModes.DualChannelEquivalentChainedNO,
                               Name = localizationService.GetString("DualChannelNO")
                           },
                           new ConfigPart
                           {
                               Icon = "SensorSwShortDualColored",
                               InputMode = ConfigurationItemInputHardware.InputModes.DualChannelEquivalentShortCircuit,
                               Name = localizationService.GetString("DualChannelShortCircuit")
                           },
                           new ConfigPart
                           {
                               Icon = "SensorSwAntiDualColored",
                               InputMode = ConfigurationItemInputHardware.InputModes.DualChannelComplementary,
                               Name = localizationService.GetString("DualChannelComplementary")
                           },
                           new ConfigPart
                           {
                               Icon = "ActorContractorColored",
                               OutputMode = OutputModes.SingleChannel,
                               Name = localizationService.GetString("SingleChannelOutput")
                           },
                           new ConfigPart
                           {
                               Icon = "ActorContractorDualColored",
                               OutputMode = OutputModes.DualChannelEquivalent,
                               Name = localizationService.GetString("DualChannelOutput")
                           }
                       };
        }

        /// <summary>
        /// If configItemIo is already a composite, it is edited in place. Any other non-null item
        /// becomes the first child of a new composite that shares the same library.
        /// </summary>
        internal IoDialog(IItemFactoryLibrary library, bool canSave = true, IItemFactory configItemIo = null) :
            base(null)
        {
            myLibrary = library;
            myCanSave = canSave;
            var configurableConfigurationItemIo = configItemIo as ConfigurableConfigurationItemIo;
            if (configurableConfigurationItemIo != null)
            {
                //loading mode
                myConfigurationItemIo = configurableConfigurationItemIo;
            }
            else
            {
                //adding mode
                myConfigurationItemIo = new ConfigurableConfigurationItemIo {Library = myLibrary};
                if (configItemIo != null)
                {
                    myConfigurationItemIo.HardwarePortProviders.Add(configItemIo);
                }
            }
            myConfigurationItemIo.IsEditable = true;
            // The Delete command is bound before InitializeComponent, so the command exists when
            // the markup is loaded.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, DeleteExecuted, CanDeleteExecute));
            InitializeComponent();
            DataContext = myConfigurationItemIo;
            // In adding mode with no item passed, this is null, so nothing is current until the
            // user adds or selects something.
            myConfigurationItemIo.CurrentConfigurationItem = (ITreeViewItem) configItemIo;

            myConfigurationItemIo.HardwarePortProviders.OnUpdateCollection(
                HardwarePortProvidersChanged, HardwarePortProvidersChanged, true);
            // Applies the enabled rules once to the starting contents, because the subscription
            // above reacts only to later changes.
            HardwarePortProvidersChanged(myConfigurationItemIo);
        }

        public static List<ConfigPart> ItemList { get; set; }

        /// <summary>
        /// Ends edit mode and returns the composite unless it holds exactly one child. With three
        /// children the composite is returned, with one child that child alone is returned, and
        /// with zero children the empty composite is returned.
        /// </summary>
        public IItemFactory GetConfigurationItemIo()
        {
            myConfigurationItemIo.IsEditable = false;
            return myConfigurationItemIo.HardwarePortProviders.Count != 1
                       ? (IItemFactory) myConfigurationItemIo
                       : myConfigurationItemIo.HardwarePortProviders.First();
        }

        /// <summary>
        /// Creates the hardware item for the picked mode with the dialog's library and icon,
        /// appends it, then selects it in the grid and makes it current so its properties are shown
        /// at once.
        /// </summary>
        private void AddItem(ConfigPart element)
        {
            ConfigurableConfigurationItem item;
            if (element.IsOutput)
            {
                item = new ConfigurableConfigurationItemOutputHardware {OutputMode = element.OutputMode,Library = myLibrary};
            }
            else
            {
                item = new ConfigurableConfigurationItemInputHardware {InputMode = element.InputMode,Library = myLibrary};
            }
            item.IsEditable = true;
            item.TreeIcon = element.Icon;
            myConfigurationItemIo.HardwarePortProviders.Add(item);
            myIoElementsGrid.SelectedItem = item;
            myConfigurationItemIo.CurrentConfigurationItem = item;
        }

        /// <summary>
        /// Delete is offered only while a row in the grid is selected.
        /// </summary>
        private void CanDeleteExecute(object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
        {
            canExecuteRoutedEventArgs.CanExecute = myIoElementsGrid.SelectedItem != null;
        }

        /// <summary>
        /// Setting DialogResult closes the modal window and reports cancel to the caller.
        /// </summary>
        private void CancelOnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// After a removal, the item now at the same index becomes current, clamped to the last
        /// one. For example, deleting index 2 of three items leaves a count of 2, so idx becomes 1.
        /// Deleting index 0 of three makes the former second item current. When nothing remains, no
        /// item is current. The event arguments are not read, so OnPreviewKeyDown can pass null.
        /// </summary>
        private void DeleteExecuted(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            var item = myIoElementsGrid.SelectedItem as IItemFactory;
            if (item != null)
            {
                var idx = myConfigurationItemIo.HardwarePortProviders.IndexOf(item);
                myConfigurationItemIo.HardwarePortProviders.Remove(item);
                if (myConfigurationItemIo.HardwarePortProviders.Any())
                {
                    if (idx >= myConfigurationItemIo.HardwarePortProviders.Count)
                    {
                        idx = myConfigurationItemIo.HardwarePortProviders.Count - 1;
                    }
                    myConfigurationItemIo.CurrentConfigurationItem = (ITreeViewItem) myConfigurationItemIo.HardwarePortProviders[idx];
                }
                else
                {
                    myConfigurationItemIo.CurrentConfigurationItem = null;
                }
            }
        }

        /// <summary>
        /// Save needs permission and at least one child. The common properties are enabled only
        /// with more than one child, which matches GetConfigurationItemIo returning the composite
        /// itself only when the count is not one.
        /// </summary>
        private void HardwarePortProvidersChanged(IItemFactory itemFactory)
        {
            mySaveButton.IsEnabled = myCanSave && myConfigurationItemIo.HardwarePortProviders.Any();
            myCommonProperties.IsEnabled = myConfigurationItemIo.HardwarePortProviders.Count > 1;
        }

        /// <summary>
        /// The list box works as a one-shot picker. After an entry is added, its selection is
        /// cleared so the same mode can be picked again. Clearing the selection raises this handler
        /// once more, but with a null item, so nothing further is added.
        /// </summary>
        private void ItemSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = myItemsListBox.SelectedItem as ConfigPart;
            myAddButton.IsChecked = false;
            if (item != null)
            {
                AddItem(item);
                myItemsListBox.SelectedItem = null;
            }
        }

        /// <summary>
        /// Closes the window and reports success; the caller then reads the result through
        /// GetConfigurationItemIo.
        /// </summary>
        private void OkClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// The Delete key is caught in the preview phase and marked handled, so child controls do
        /// not also process it.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                DeleteExecuted(this, null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Clears the grid selection and makes the composite itself current, so its own shared
        /// properties are shown instead of a child's.
        /// </summary>
        private void PropertiesOnClick(object sender, RoutedEventArgs e)
        {
            myIoElementsGrid.SelectedItem = null;
            myConfigurationItemIo.CurrentConfigurationItem = myConfigurationItemIo;
        }
    }
}
