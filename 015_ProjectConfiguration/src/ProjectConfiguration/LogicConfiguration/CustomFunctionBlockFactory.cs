/*
 * Holds a serialized logic-page template for a user-defined function block and creates
 * CustomFunctionBlock instances from it. Each time the template is set (by the page constructor,
 * the GuiConfiguration setter or Upgrade), it is rescanned for nested function blocks, which
 * decide CPU support and the block count used for the 300-block selectability check. NewInstance
 * enables only the ports of the new block that the template's HardwareItem port providers
 * reference; the results are cached in two arrays until Upgrade clears them. Adding and removing
 * the factory go through UndoManager, and selectability is recomputed whenever the current
 * station's logic page or block count changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using NLog;
using MeldaRo.Global.Contracts;
using MeldaRo.Global.Contracts.GUI.Extensions;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe.Serialization;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    [ConfigurationTag("CustomFunctionBlock")]
    public class CustomFunctionBlockFactory : ConfigurationItemLogicFactory, IItemFactory
    {
        #region Constructors

        public CustomFunctionBlockFactory()
        {
            ElementType = "CustomFunctionBlock";
            TreeIcon = "FBlockUserColored";
            IsTagNameEditable = false;
            TagNames = new LanguageTagNames(this);
            // Listens for station switches so that CurrentProjectOnPropertyChanged can attach
            // selectability handlers to whichever station becomes current.
            Project.CurrentProject.AddPropertyChangedHandler("CurrentStation", CurrentProjectOnPropertyChanged);
        }

        /// <summary>
        /// Takes the name, a template copy from GetTemplateConfiguration and the CRC from an
        /// existing page; the LogicPageConfiguration setter immediately parses the template for its
        /// function blocks.
        /// </summary>
        public CustomFunctionBlockFactory(CustomLogicPage originalPage)
            : this()
        {
            Name = originalPage.Name;
            LogicPageConfiguration = originalPage.GetTemplateConfiguration();
            Crc = originalPage.Crc;
        }

        #endregion

        #region Properties

        [DisplayCategory(Name = DisplayCategoryAttribute.Categories.Info, Position = 0)]
        [DisplayType(DisplayType = DisplayTypes.Text, Position = 2, Locked = true)]
        [SerializationType]
        public string Crc
        {
            get { return myCrc; }
            private set
            {
                // Returns early on an unchanged value so no change notification is raised.
                if (value.Equals(myCrc)) return;
                myCrc = value;

                OnPropertyAndProjectCrcChanged("Crc");
            }
        }

        private string myCrc;

        public CustomLogicPage CustomLogicPage { get; set; }

        public override XElement GuiConfiguration
        {
            get
            {
                // The template is wrapped in a Configuration element beside the tag names; the
                // setter below reads it back from that same element.
                XElement element = base.GuiConfiguration;
                element.Add(new XElement("Configuration", LogicPageConfiguration));
                element.Add(TagNames.GuiConfiguration);
                return element;
            }

            set
            {
                base.GuiConfiguration = value;
                TagNames.GuiConfiguration = value;
                // A missing Configuration element leaves the current template in place; when it is
                // present, only its first child is taken as the template.
                var configurationElement = value.Element("Configuration");
                if (configurationElement != null)
                    LogicPageConfiguration = configurationElement.Elements().First();

                IsVisible = true;
            }
        }

        /// <summary>
        /// True while at least one block created from this factory is still registered as a port
        /// provider; RemoveFactory uses it to decide whether to ask for confirmation.
        /// </summary>
        public bool IsUsed { get { return ConfigurationItemPortProviders.Any(); } }

        public IItemFactoryLibrary Library
        {
            get { return myLibrary; }
            set
            {
                // Detaches from the previous library first, so that mode changes from a replaced
                // library no longer reach this factory.
                if (myLibrary != null) myLibrary.PropertyChanged -= LibraryOnPropertyChanged;
                myLibrary = value;
                myLibrary.PropertyChanged += LibraryOnPropertyChanged;
            }
        }

        private IItemFactoryLibrary myLibrary;

        public LanguageTagNames TagNames { get; private set; }

        /// <summary>
        /// Count of FunctionBlock elements nested anywhere under PortProviders in the template;
        /// CheckIfSelectable adds it to the station's count.
        /// </summary>
        internal int NumerOfFunctionBLocks { get; private set; }

        private XElement LogicPageConfiguration
        {
            get { return myLogicPageConfiguration; }
            set
            {
                myLogicPageConfiguration = value;

                // Descendants reaches nested blocks at any depth. For example, a template with two
                // FunctionBlock elements gives a count of 2 and two registry entries.
                var children = value.Descendants("PortProviders").Descendants("FunctionBlock").ToList();

                NumerOfFunctionBLocks = children.Count;

                // Clearing first keeps repeated template assignments from piling up stale entries.
                myFunctionBlocks.Clear();
                foreach (var element in children)
                {
                    // Each FunctionBlock element must carry Properties with a Factory attribute;
                    // otherwise this line throws.
                    var id = element.Element("Properties").Attribute("Factory").Value;
                    myFunctionBlocks.Add(IdRegistry.GetRegisteredItem(id));
                }
            }
        }

        private XElement myLogicPageConfiguration;
        private readonly List<ITreeViewItem> myFunctionBlocks = new List<ITreeViewItem>();

        #endregion

        #region Methods
        public void AddChild(ICreatedRepositoryItem item)
        {
        }

        public override void AddConfigurationItemLogic(IConfigurationItemPortProvider child)
        {
            // The base registration runs before the group page is built, so the block is already
            // listed when GroupLogicPage is set up.
            base.AddConfigurationItemLogic(child);

            CustomFunctionBlock customFunctionBlock = (CustomFunctionBlock) child;

            // Blocks whose group page was serialized keep it; only fresh blocks get a new
            // GroupLogicPage built from the current template, with the tag name cleared and the
            // factory icon copied.
            if (customFunctionBlock.GroupLogicPage == null && !customFunctionBlock.GroupLogicpageIsSerialized)
            {
                customFunctionBlock.GroupLogicPage = new GroupLogicPage
                    {
                        FunctionBlock = customFunctionBlock,
                        CustomFunctionBlock = this,
                        GuiConfiguration = LogicPageConfiguration,
                        TreeIcon = TreeIcon
                    };
                customFunctionBlock.TagName = string.Empty;
                customFunctionBlock.TreeIcon = TreeIcon;
                customFunctionBlock.GroupLogicPage.AddLogicPage();
            }
        }

        public void AddFactory()
        {
            // Pairs RemoveFactoryUndo and AddFactoryUndo in the reverse order from the undo item
            // in RemoveFactory.
            UndoItem undoItem = new UndoItem(RemoveFactoryUndo, AddFactoryUndo, null, null, null, null);
            UndoManager.Current.AddItem(undoItem);
        }

        private void AddFactoryUndo(object sender, EventArgs args)
        {
            // Points every existing block and its group page back to this factory before the
            // factory rejoins the library's factory list.
            foreach (var item in ConfigurationItemPortProviders)
            {
                CustomFunctionBlock customFunctionBlock = (CustomFunctionBlock)item;
                customFunctionBlock.GroupLogicPage.CustomFunctionBlock = this;
                customFunctionBlock.Factory = this;
            }

            Library.Factories.Add(this);
        }

        public bool CanRemoveFactory()
        {
            return Library.LibraryMode == LibraryMode.Edit;
        }

        public override bool IsCpuIdSupported(int id)
        {
            // Every contained block must support the CPU id; with no nested blocks, All returns
            // true.
            return myFunctionBlocks.All(item => item.IsCpuIdSupported(id));
        }

        private bool[] CalculateIos(string ioTag)
        {
            try
            {
                // Collects the Id of each template input or output in document order, so that
                // array indexes match port positions.
                List<string> factoryIds = LogicPageConfiguration.Element(ioTag).Elements().Select(inputElement => inputElement.Element("Properties").Attribute("Id")).Select(inputId => inputId.Value).ToList();
                var usedIos = new bool[factoryIds.Count];

                // Only direct children of PortProviders are checked here, unlike the nested scan
                // in the LogicPageConfiguration setter. For example, ids [a, b, c] with one
                // HardwareItem whose Factory is b give [false, true, false].
                foreach (var portProvider in LogicPageConfiguration.Element("PortProviders").Elements())
                {
                    if (portProvider.Name == "HardwareItem")
                    {
                        XAttribute factoryId = portProvider.Element("Properties").Attribute("Factory");
                        int index = factoryIds.IndexOf(factoryId.Value);
                        if (index != -1) usedIos[index] = true;
                    }
                }

                return usedIos;
            }
            catch (Exception) { return new bool[8]; }
        }

        private void CalculateIos()
        {
            // Lazy: each array is computed once, and Upgrade resets both to null to force a fresh
            // computation.
            if (myUsedInputs == null) myUsedInputs = CalculateIos("Inputs");
            if (myUsedOutputs == null) myUsedOutputs = CalculateIos("Outputs");
        }

        private void CheckIfSelectable(Station station)
        {
            if (station != null)
            {
                // For example, a station with 290 blocks and a template with 12 gives 302, which
                // is more than 300, so the block is not selectable. A group page as the current
                // page also blocks selection, and a null station leaves IsSelectable unchanged.
                IsSelectable = station.NumberOfFunctionBlocks + NumerOfFunctionBLocks <= 300;
                var page = station.CurrentLogicPage;
                if (page != null)
                    IsSelectable &= !page.IsGroup;
            }
        }

        private void CurrentProjectOnPropertyChanged()
        {
            Station station = Project.CurrentProject.CurrentStation;

            if (station != null)
            {
                // Both triggers recheck against the station captured here: one fires when its
                // current page changes, the other when its compiler's block count changes.
                station.AddPropertyChangedHandler("CurrentLogicPage", () => CheckIfSelectable(station));
                station.Compiler.AddPropertyChangedHandler("NumberOfFunctionBlocks", () => CheckIfSelectable(station));
            }
        }

        private void LibraryOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if ("LibraryMode" == propertyChangedEventArgs.PropertyName)
            {
                // Iterates over a copy, so the loop does not depend on the collection staying the
                // same while each block reacts to the new mode.
                List<CustomFunctionBlock> children = ConfigurationItemPortProviders.Cast<CustomFunctionBlock>().ToList();
                foreach (CustomFunctionBlock block in children)
                {
                    block.LibraryModeChanged();
                }
            }
        }

        public void RemoveChild(ICreatedRepositoryItem item)
        {
        }


        public bool RemoveFactory(bool needsConfirmation = true)
        {
            bool didAction = true;

            if (needsConfirmation && IsUsed)
            {
                var dialogFactory = Tools.Locator.GetService<IDialogFactory>();

                // When no dialog service is registered, the null-conditional call gives null,
                // which is not OK, so nothing is removed.
                didAction = dialogFactory?.ShowMsgBox(
                    string.Format(Resource.ConfigurationRemoveCustomFbText, Name),
                    Resource.ConfigurationSystemWarning, MessageBoxButton.OKCancel,
                    MessageBoxImage.Hand) == MessageBoxResult.OK;
            }

            if (didAction)
            {
                // Grouping the page removal, the block removals and the undo item makes them undo
                // as one step.
                using (UndoManager.Current.CreateDisposableCollection())
                {
                    CustomLogicPage?.RemoveLogicPage();

                    // Iterates over a copy, so the loop does not rely on the collection staying
                    // the same while each block is removed from its page.
                    foreach (CustomFunctionBlock item in ConfigurationItemPortProviders.ToList())
                    {
                        item.LogicPage.RemoveConfigurationItemLogic(item);
                    }

                    var undoItem = new UndoItem(AddFactoryUndo, RemoveFactoryUndo);
                    UndoManager.Current.AddItem(undoItem);
                }
            }
            return didAction;
        }

        private void RemoveFactoryUndo(object sender, EventArgs args)
        {
            Library.Factories.Remove(this);
        }

        public void ShowBlueprint()
        {
            // The blueprint page is built from the template only once and reused afterwards; a
            // current station must exist before the assignment below.
            if (CustomLogicPage == null)
            {
                CustomLogicPage = new CustomLogicPage
                {
                    CustomFunctionBlock = this,
                    GuiConfiguration = LogicPageConfiguration,
                    TagName = Name
                };
            }

            Project.CurrentProject.CurrentStation.CurrentLogicPage = CustomLogicPage;
            Project.CurrentProject.CurrentConfigurationItem = CustomLogicPage;
        }

        public void Upgrade()
        {
            // All changes, including re-registering or dropping children, form one undoable step.
            using (UndoManager.Current.CreateDisposableCollection())
            {
                // Snapshot taken before the page is rebuilt, so the loop below revisits every
                // block that belonged to the old template.
                List<IConfigurationItemPortProvider> children = ConfigurationItemPortProviders.ToList();

                CustomLogicPage = new CustomLogicPage
                {
                    CustomFunctionBlock = this,
                    GuiConfiguration = LogicPageConfiguration,
                    TagName = Name
                };

                // Compiling the freshly built page first lets its template configuration and CRC
                // be read back in their updated form.
                CustomLogicPage.Compiler.OnCompilerChanged(false);

                LogicPageConfiguration = CustomLogicPage.GetTemplateConfiguration();
                // Clearing both caches makes the next NewInstance recompute port usage from the
                // new template.
                myUsedInputs = null;
                myUsedOutputs = null;
                Crc = CustomLogicPage.Crc;

                foreach (CustomFunctionBlock child in children)
                {
                    // We are going to rebuild the group logic page, either update the crc so we can set the factory or clear the factory
                    child.GroupLogicPage.Compiler.OnCompilerChanged(false);
                    // A block whose recompiled group page CRC matches the new template stays
                    // attached; any other block is detached and unregistered.
                    if (child.Crc == Crc)
                    {
                        child.Factory = this;
                        ConfigurationItemPortProviders.Add(child);
                    }
                    else
                    {
                        child.Factory = null;
                        ConfigurationItemPortProviders.Remove(child);
                    }
                }
            }
        }
        #endregion

        #region New Instance Methods

        private bool[] myUsedInputs;
        private bool[] myUsedOutputs;

        public override ICreatedRepositoryItem NewInstance(bool createChildElements = true)
        {
            // A protected library yields null instead of a block.
            if (Library.LibraryMode == LibraryMode.Protected) return null;
            CustomFunctionBlock result = new CustomFunctionBlock
            {
                TreeIcon = TreeIcon,

                Factory = this
            };

            CalculateIos();

            // Zip stops at the shorter sequence. If the block has 10 inputs and the flags number
            // 8, the last two inputs keep their default enabled state.
            foreach (var item in result.Inputs.Zip(myUsedInputs, (input, used) => new {Used = used, Input = input}))
            {
                item.Input.IsEnabled = item.Used;
            }

            foreach (var item in result.Outputs.Zip(myUsedOutputs, (output, used) => new {Used = used, Output = output}))
            {
                item.Output.IsEnabled = item.Used;
            }

            // Called after every port state has been set, so that the block sees the final port
            // configuration.
            result.OnNumberOfIOsChanged();

            return result;
        }

        #endregion
    }
}
