/*
 * Represents a user-defined group block on a logic page. It has eight inputs and eight outputs,
 * and its inner logic lives in a GroupLogicPage or, while detached, in an XML template snapshot of
 * that page. When the block is added to a page, a pending template is turned into a new
 * GroupLogicPage, registered for undo and with its factory, and compiled. The block mirrors
 * TagName, Crc and TreeIcon from its group page. Its Crc is compared with the linked
 * CustomFunctionBlockFactory's Crc; on a mismatch the link is dropped through an undoable factory
 * change, and the header falls back to the generic group name. Compilation and target
 * configuration building are delegated to the group page's compiler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.Global.Contracts;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    public sealed class CustomFunctionBlock : FunctionBlockViewModelBase<GroupConfig>, IConfigurationItemCustomFunctionBlock
    {
        /// <summary>
        /// Pending XML template of the inner page, set by Clone or SaveTemplateConfiguration. It is
        /// consumed and cleared in AddedToLogicPage.
        /// </summary>
        private XElement myClonedLogicPage;
        private GroupLogicPage myGroupLogicPage;

        #region Construction and Initialization

        public CustomFunctionBlock()
        {
            ElementType = "Group";
            TreeIcon = "FBlockUserColored";
            for (int i = 1; i <= 8; i++)
            {
                AddInput(String.Format("PortInput{0}", i), false, String.Empty, false);
                AddOutput(String.Format("PortOutput{0}", i), false, String.Empty, false);
            }
            foreach (PortBase port in Ports)
            {
                // Each port becomes active when the port connected to it is active, rather than
                // being active by default.
                port.GetsActiveIfConnectedPortIsActive();
            }
            OnNumberOfIOsChanged();
            IsTreeIconChangeable = true;
            // Pushes a tree icon change from the block down to its group page.
            // GroupLogicPageOnPropertyChanged carries changes the other way.
            PropertyChanged += (sender, args) =>
                {
                    if (args.PropertyName == "TreeIcon" && myGroupLogicPage != null)
                    {
                        myGroupLogicPage.TreeIcon = TreeIcon;
                    }
                };
        }

        #endregion

        #region Methods

        public override MeldaRoError CanAddToLogicPage(bool isGroup, bool isAdded)
        {
            // Group blocks cannot be placed inside a group page.
            if (isGroup)
            {
                return MeldaRoError.Create(ErrorTypes.GroupLogicPageAddErrorText, Header);
            }
            if (isAdded)
            {
                // The limit counts the blocks inside this group too. For example, 250 blocks on
                // the station plus 60 internal blocks gives 310, which is over 300 and is
                // rejected.
                if (LogicPage.Station.NumberOfFunctionBlocks + NumberOfInternalFunctionBlocks > 300)
                {
                    return (MeldaRoError) ErrorTypes.MaximumFunctionBlocksErrorText;
                }
            }
            return null;
        }

        public override ILogicItemWithSize Clone()
        {
            CustomFunctionBlock clone = (CustomFunctionBlock) base.Clone();
            // The clone carries the inner logic as a template, either this block's pending one or
            // a fresh snapshot of its live page, so a page or a pending template must exist.
            // AddedToLogicPage later builds the clone's own page from it.
            clone.myClonedLogicPage = myClonedLogicPage ?? myGroupLogicPage.GetTemplateConfiguration();
            return clone;
        }

        /// <summary>
        /// Refreshes the bindings that depend on the library mode and lets the group page recompute
        /// its visibility.
        /// </summary>
        public void LibraryModeChanged()
        {
            OnPropertyChangedNotDirty("IsLinked");
            OnPropertyChangedNotDirty("CanBeDispersed");
            if (myGroupLogicPage != null)
            {
                myGroupLogicPage.UpdateVisibility();
            }
        }

        public override bool IsCpuIdSupported(int id)
        {
            // The block supports a CPU id only if every block on its inner page supports it.
            return GroupLogicPage.PortProviders.All(item => ((ITreeViewItem) item).IsCpuIdSupported(id));
        }

        public void Link()
        {
            // A visible group page is opened as the current item. For a hidden one, the library
            // blueprint is shown only when the factory's library is in Use mode.
            if (!GroupLogicPage.HidePageInExplorer)
            {
                Project.CurrentProject.CurrentConfigurationItem = GroupLogicPage;
            }
            else
            {
                var factory = Factory as CustomFunctionBlockFactory;
                if ((factory != null) && (factory.Library.LibraryMode == LibraryMode.Use))
                {
                    factory.ShowBlueprint();
                }
            }
        }

        public override void AddedToLogicPage(LogicPage logicPage)
        {
            base.AddedToLogicPage(logicPage);
            // The template is cleared after use, so a later re-add keeps the existing page instead
            // of building another one.
            if (myClonedLogicPage != null)
            {
                GroupLogicPage = new GroupLogicPage
                {
                    FunctionBlock = this,
                    CustomFunctionBlock = CustomFunctionBlockFactory,
                    GuiConfiguration = myClonedLogicPage,
                    TagName = TagName,
                };
                myClonedLogicPage = null;
            }
            if (GroupLogicPage != null)
            {
                GroupLogicPage.AddLogicPageUndo(this, null);
            }
            if (CustomFunctionBlockFactory != null)
            {
                CustomFunctionBlockFactory.AddConfigurationItemLogic(this);
            }
            // Runs an initial compile of the inner page so that CustomErrors and the compiler
            // results reflect the newly attached logic.
            GroupLogicPage?.Compiler.OnCompilerChanged(isInitialRun: true);
        }

        /// <summary>
        /// Undoes the registrations made in AddedToLogicPage. The GroupLogicPage itself is kept.
        /// </summary>
        public override void RemovedFromLogicPage()
        {
            base.RemovedFromLogicPage();
            GroupLogicPage?.RemoveLogicPageUndo(this, null);
            var logicItemFactory = Factory as ILogicItemFactory;
            if (logicItemFactory != null)
            {
                logicItemFactory.RemoveConfigurationItemLogic(this);
            }
        }

        /// <summary>
        /// Snapshots the inner page so that NumberOfInternalFunctionBlocks and the next
        /// AddedToLogicPage use this template instead of the live page.
        /// </summary>
        public void SaveTemplateConfiguration()
        {
            myClonedLogicPage = GroupLogicPage.GetTemplateConfiguration();
        }

        /// <summary>
        /// Undo/redo handler for relinking. The event argument carries the target factory, possibly
        /// null. The block leaves the old factory's port provider list, points itself and its group
        /// page at the new factory, and joins that factory's list.
        /// </summary>
        private void ChangeFactory(object sender, EventArgs arg)
        {
            if (CustomFunctionBlockFactory != null)
            {
                CustomFunctionBlockFactory.ConfigurationItemPortProviders.Remove(this);
            }
            CustomFunctionBlockFactory factory = ((EventArgs<CustomFunctionBlockFactory>) arg).Parameter;
            Factory = factory;
            GroupLogicPage.CustomFunctionBlock = factory;
            if (CustomFunctionBlockFactory != null)
            {
                CustomFunctionBlockFactory.ConfigurationItemPortProviders.Add(this);
            }
        }

        #endregion

        #region Crc

        private string myCrc = String.Empty;

        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.General)]
        [DisplayType(DisplayTypes.String, 2)]
        public string Crc
        {
            get { return myCrc; }
            // Header depends on whether Crc matches the factory's Crc, so it is notified along
            // with Crc before the link is rechecked and the name updated.
            set
            {
                if (!value.Equals(myCrc))
                {
                    myCrc = value;
                    OnPropertyChangedNotDirty("Crc");
                    OnPropertyChangedNotDirty("Header");
                    CrcOnChanged();
                    UpdateName();
                }
            }
        }

        /// <summary>
        /// Runs when either this block's Crc or the factory's Crc changes. On a mismatch it records
        /// an undoable change that passes the current factory and null as the two values
        /// ChangeFactory switches between, which unlinks the block.
        /// </summary>
        private void CrcOnChanged()
        {
            if (CustomFunctionBlockFactory != null)
            {
                if (Crc != CustomFunctionBlockFactory.Crc)
                {
                    UndoManager.Current.AddItem(ChangeFactory, ChangeFactory, this, this, CustomFunctionBlockFactory, (CustomFunctionBlockFactory) null);
                }
            }
        }

        #endregion

        #region Properties

        public override FunctionBlockErrorTypes CustomErrors
        {
            get
            {
                // Adds InvalidCustomFunctionBlock on top of the base errors when the inner page's
                // last compile did not succeed. Without a group page, only the base errors are
                // returned.
                FunctionBlockErrorTypes errors = base.CustomErrors;
                if (GroupLogicPage != null)
                {

                    if (!(GroupLogicPage.Compiler.Result))
                    {
                        errors |= FunctionBlockErrorTypes.InvalidCustomFunctionBlock;
                    }
                }
                return errors;
            }
        }

        [SerializationType]
        public override IRepositoryItem Factory
        {
            get { return base.Factory; }
            set
            {
                // Moves the Crc watch from the old factory to the new one. Once a factory is set,
                // the tree icon can no longer be changed by the user.
                if (!ReferenceEquals(Factory, value))
                {
                    if (Factory != null)
                    {
                        Factory.PropertyChanged -= CustomFunctionBlockFactoryOnPropertyChanged;
                    }
                    base.Factory = value;
                    if (Factory != null)
                    {
                        Factory.PropertyChanged += CustomFunctionBlockFactoryOnPropertyChanged;
                        IsTreeIconChangeable = false;
                    }
                    UpdateName();
                    OnPropertyChangedNotDirty("IsLinked");
                }
            }
        }

        public override string FunctionBlockId
        {
            get { return String.Empty; }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.General)]
        [DisplayType(DisplayTypes.String, 0)]
        public override string Header
        {
            get
            {
                // An unlinked block, or one whose Crc differs from its factory's, shows the
                // generic group name. Otherwise it shows the factory's TagName.
                return CustomFunctionBlockFactory == null || Crc != CustomFunctionBlockFactory.Crc
                    ? Resource.ConfigurationGroup
                    : CustomFunctionBlockFactory.TagName;
            }
        }

        public int ImageHeight
        {
            get { return 110; }
        }

        public int ImageWidth
        {
            get { return 110; }
        }

        public override bool IsLinked
        {
            // A block without a factory counts as linked, just like one whose library is in Use or
            // Show mode.
            get { return (CustomFunctionBlockFactory == null) || (CustomFunctionBlockFactory.Library.LibraryMode == LibraryMode.Use) || (CustomFunctionBlockFactory.Library.LibraryMode == LibraryMode.Show); }
        }

        public IList<IConfigurationItemGroup> LogicPageInputs
        {
            // For each input on the inner page, takes the first port provider of that input's
            // factory. An input whose factory has no providers yields a null entry.
            get { return GroupLogicPage.Inputs.Select(input => ((ILogicItemFactory) input).ConfigurationItemPortProviders.FirstOrDefault()).Cast<IConfigurationItemGroup>().ToList(); }
        }

        public List<IConfigurationItemFunctionBlock> OrderedFunctionBlocks
        {
            get { return GroupLogicPage.Compiler.OrderedFunctionBlocks; }
        }

        public List<ICompilerOutputMapping> OutputMappings
        {
            get { return GroupLogicPage.Compiler.OutputMappings; }
        }

        internal int NumberOfInternalFunctionBlocks
        {
            get
            {
                // Counts by priority: the pending template's FunctionBlock elements, then the
                // ConfigurationBlockCount sum of the live page's blocks, then the factory's stored
                // count. It falls back to 1 when none of these exist.
                if (myClonedLogicPage != null)
                {
                    return myClonedLogicPage.Element("PortProviders").Descendants("FunctionBlock").Count();
                }
                if (myGroupLogicPage != null)
                {
                    return (int)myGroupLogicPage.PortProviders.OfType<IConfigurationItemFunctionBlock>().Sum(a => a.ConfigurationBlockCount);
                }
                var factory = Factory as CustomFunctionBlockFactory;
                if (factory != null)
                {
                    return factory.NumerOfFunctionBLocks;
                }
                return 1;
            }
        }

        public GroupLogicPage GroupLogicPage
        {
            get { return myGroupLogicPage; }
            // Moves the PropertyChanged subscription to the new page. The value is subscribed to
            // directly, so it must not be null.
            set
            {
                if (myGroupLogicPage != null)
                {
                    myGroupLogicPage.PropertyChanged -= GroupLogicPageOnPropertyChanged;
                }
                myGroupLogicPage = value;
                myGroupLogicPage.PropertyChanged += GroupLogicPageOnPropertyChanged;
            }
        }
        /// <summary>
        /// Set while loading from the GroupLogicPageAvailable attribute that the GuiConfiguration
        /// getter writes.
        /// </summary>
        public bool GroupLogicpageIsSerialized { get; private set; }

        public override bool CanBeDispersed
        {
            get { return true; }
        }

        public override bool CanBeGrouped
        {
            get { return false; }
        }

        public override XElement GuiConfiguration
        {
            get
            {
                XElement configuration = base.GuiConfiguration;
                // Marks the saved element as having a group page and writes each port's enabled
                // state. XML Port elements are paired with ports by position, and Zip stops at the
                // shorter sequence.
                configuration.Add(new XAttribute("GroupLogicPageAvailable", true));
                XElement inputs = configuration.Element("Inputs");
                if (inputs != null)
                {
                    foreach (var input in inputs.Elements("Port").Zip(Inputs, (xElement, port) => new {XElement = xElement, Port = port}))
                    {
                        input.XElement.Add(new XAttribute("IsEnabled", input.Port.IsEnabled));
                    }
                }
                XElement outputs = configuration.Element("Outputs");
                if (outputs != null)
                {
                    foreach (var output in outputs.Elements("Port").Zip(Outputs, (xElement, port) => new {XElement = xElement, Port = port}))
                    {
                        output.XElement.Add(new XAttribute("IsEnabled", output.Port.IsEnabled));
                    }
                }
                return configuration;
            }
            set
            {
                base.GuiConfiguration = value;
                // All outputs start disabled after loading, and the IO count is then refreshed to
                // match.
                foreach (OutputPort port in Outputs)
                {
                    port.IsEnabled = false;
                }
                OnNumberOfIOsChanged();
                XAttribute attribute = value.Attribute("GroupLogicPageAvailable");
                if (attribute != null)
                {
                    GroupLogicpageIsSerialized = Boolean.Parse(attribute.Value);
                }
                UpdateName();
            }
        }

        private CustomFunctionBlockFactory CustomFunctionBlockFactory
        {
            get { return Factory as CustomFunctionBlockFactory; }
        }

        #endregion

        #region Event Handling Methods

        private void CustomFunctionBlockFactoryOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "Crc")
            {
                CrcOnChanged();
            }
        }

        private void GroupLogicPageOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "TagName")
            {
                // Mirrors the inner page's TagName, Crc and TreeIcon onto the block. Setting Crc
                // here can unlink the block through CrcOnChanged.
                TagName = myGroupLogicPage.TagName;
            }
            if (args.PropertyName == "Crc")
            {
                Crc = myGroupLogicPage.Crc;
            }
            if (args.PropertyName == "TreeIcon")
            {
                TreeIcon = myGroupLogicPage.TreeIcon;
            }
        }

        /// <summary>
        /// Builds the target configuration from the inner page's compiler, starting at the given
        /// block index.
        /// </summary>
        public uint BuildTargetConfiguration(uint targetFunctionBlockIndex, bool resolveExternals)
        {
            return GroupLogicPage.Compiler.BuildTargetConfiguration(targetFunctionBlockIndex, resolveExternals, false, true);
        }

        /// <summary>
        /// Runs the inner compiler's post-build step with the given cycle time.
        /// </summary>
        public void BuildTargetConfigurationDoPostBuild(int cpuCycleTime)
        {
            GroupLogicPage.Compiler.BuildTargetConfigurationDoPostBuild(cpuCycleTime);
        }

        #endregion
    }
}
