/*
 * Groups IO items into one container configuration item. Its item collection is linked to the base
 * Children, and most hardware properties are either summed from the items or pushed down to them.
 * Items arrive through the params constructor or the GuiConfiguration setter. Both set each item's
 * IoContainer back-reference and then make the container follow the first item's TreeIndex.
 * GetName fills a naming schema with module and IO placeholders and asks every item to refresh its
 * own name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using MeldaRo.Gui.Interfaces;
using MeldaRo.Localization;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
    [UserControlView("MeldaRo.Gui.UserControls.IoContainer.IoHardwareContainerUserControl, Gui")]
    [ConfigurationTag("IoItem")]
    public class ConfigurationItemIoContainer : ConfigurationItemBase, IConfigurationItemIoContainer
    {
        private IRepositoryItem myFactory;

        /// <summary>
        /// The collection is linked to Children through SynchronizeCollectionTo before it is
        /// exposed as HardwarePortProviders, so every later Add goes through the linked collection.
        /// </summary>
        public ConfigurationItemIoContainer()
        {
            var ios = new ObservableCollectionEx<IConfigurationItemIo>();
            ios.SynchronizeCollectionTo(Children);
            HardwarePortProviders = ios;
            BaseType = BaseType.IoContainer;
        }

        [UsedImplicitly]
        public ConfigurationItemIoContainer(params IConfigurationItemIo[] configurationItemsHardware)
            : this()
        {
            // The foreach casts each element to the concrete ConfigurationItemIo, so any other
            // IConfigurationItemIo implementation throws InvalidCastException. The back-reference
            // is set before the item is added. An empty argument list leaves the container empty
            // and attaches no TreeIndex handler.
            foreach (ConfigurationItemIo itemIo in configurationItemsHardware)
            {
                itemIo.IoContainer = this;
                HardwarePortProviders.Add(itemIo);
            }

            AddPropertyHandlerForTreeIndex();
        }

        public IConfigurationItemHardware ConfigurationItemHardwareModule
        {
            get
            {
                // The getter reads the module from the first item only and returns null when there
                // are no items. The setter writes the same module to every item and does nothing
                // on an empty collection.
                return HardwarePortProviders == null || !HardwarePortProviders.Any()
                    ? null : HardwarePortProviders[0].ConfigurationItemHardwareModule;
            }
            set
            {
                foreach (var itemHardware in HardwarePortProviders)
                {
                    itemHardware.ConfigurationItemHardwareModule = value;
                }
            }
        }

        [SerializationType]
        public IRepositoryItem Factory 
        { 
            get { return myFactory; }
            set 
            {
                // A non-null factory is asked to apply its repository properties to this
                // container. A null value just clears the field.
                myFactory = value;
                if (myFactory != null)
                    myFactory.SetRepositoryProperties(this);
            }
        }

        public override XElement GuiConfiguration
        {
            get
            {
                // Each item's XML becomes a child element of the base element. The setter later
                // reads these back as "IoItem" elements.
                var storeXml = base.GuiConfiguration;
                foreach (var itemIo in HardwarePortProviders)
                {
                    storeXml.Add(itemIo.GuiConfiguration);
                }

                return storeXml;
            }

            set
            {
                base.GuiConfiguration = value;

                // Rebuilt items are appended to the existing collection rather than replacing it.
                // Each one gets its own XML and the back-reference before it is added.
                foreach (var myItemXml in value.Elements("IoItem"))
                {
                    var objectFromXml = (ConfigurationItemIo)myItemXml.CreateConfigurationItemFromXml();

                    objectFromXml.GuiConfiguration = myItemXml;
                    objectFromXml.IoContainer = this;
                    HardwarePortProviders.Add(objectFromXml);
                }

                AddPropertyHandlerForTreeIndex();
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Io)]
        [DisplayType(DisplayTypes.IO, 3, ResourceName = "Children")]
        public IList<IConfigurationItemIo> HardwarePortProviders { get; private set; }

        public IConfigurationItemIoContainer IoContainer
        {
            get { return this; }
        }

        public bool IsDualChannel
        {
            get
            {
                // This is true when inputs plus outputs across all items exceed one. For example,
                // one item with one input and one output gives 2, so the container counts as dual
                // channel.
                return NumberOfIos > 1;
            }
        }

        public bool IsMotionInput
        {
            get { return false; }
        }

        public bool IsInput
        {
            get
            {
                return NumberOfInputs > 0;
            }
        }

        public int NumberOfInputs
        {
            get
            {
                return HardwarePortProviders.Sum((IConfigurationItemIo itemIoHardware) => itemIoHardware.NumberOfInputs);
            }
        }

        public int NumberOfOutputs
        {
            get
            {
                return HardwarePortProviders.Sum((IConfigurationItemIo itemIoHardware) => itemIoHardware.NumberOfOutputs);
            }
        }

        public IRepositoryItem RepositoryItem
        {
            set { Factory = value; }
        }

        private int NumberOfIos
        {
            get { return NumberOfInputs + NumberOfOutputs; }
        }

        /// <summary>
        /// Returns true for any module, including null.
        /// </summary>
        public bool CanBeDroppedToModule(IConfigurationItemHardware module)
        {
            return true;
        }

        internal override string GetName()
        {
            // Uses the user's tag name schema when one is set, otherwise the default IO tag. The
            // Tag placeholder becomes the base name.
            var sb = new StringBuilder(UserConfiguration.Instance.TagNameSchema ?? NamePatternTagsExtension.IoDefaultTag);

            sb.Replace(NamePatternTags.Tag.Value(), base.GetName());

            // Module placeholders are replaced only when a module is known. Otherwise they stay in
            // the returned text.
            if (ConfigurationItemHardwareModule != null)
            {
                sb.Replace(NamePatternTags.ModuleNr.Value(), ConfigurationItemHardwareModule.HardwareModuleId.ToString(CultureInfo.InvariantCulture));
                sb.Replace(NamePatternTags.ModuleType.Value(), ConfigurationItemHardwareModule.Header);
                sb.Replace(NamePatternTags.ModuleName.Value(), ConfigurationItemHardwareModule.Name);
            }

            if (HardwarePortProviders.Any())
            {
                // The IO placeholder becomes one-based positions joined by '/'. For example, a
                // dual-channel input item at ModulePosition 0 followed by an output item at
                // position 3 gives "I1/I2/Q4".
                if (sb.ToString().Contains(NamePatternTags.IO.Value()))
                {
                    var stringBuilder = new StringBuilder();
                    foreach (var item in HardwarePortProviders)
                    {
                        if (stringBuilder.Length > 0)
                            stringBuilder.Append('/');
                        stringBuilder.Append(string.Format("{0}{1}", item.IsInput ? "I" : "Q", item.ModulePosition + 1));
                        if (item.IsDualChannel)
                        {
                            stringBuilder.Append(string.Format("/{0}{1}", item.IsInput ? "I" : "Q", item.ModulePosition + 2));
                        }
                    }

                    sb.Replace(NamePatternTags.IO.Value(), stringBuilder.ToString());
                }

                // Only the first item's IsDualChannel chooses the localized channel wording.
                sb.Replace(NamePatternTags.Channel.Value(), HardwarePortProviders[0].IsDualChannel ? LocalizationManager.GetService("ObjectRepository").GetString("DualChannel") : LocalizationManager.GetService("ObjectRepository").GetString("SingleChannel"));
                sb.Replace(NamePatternTags.IoType.Value(), Header);

                // Every item refreshes its own name as a side effect of building the container
                // name.
                foreach (var configurationItemIo in HardwarePortProviders)
                {
                    configurationItemIo.UpdateName();
                }
            }

            return sb.ToString();
        }

        internal override string GetSystemName()
        {
            // IoContainer returns this, so the result is the module's system name, then ".", then
            // Header. With no module it is ".Header".
            string iocontainer = string.Empty;
            if (IoContainer != null)
            {
                if (IoContainer.ConfigurationItemHardwareModule != null)
                {
                    iocontainer = ((ConfigurationItemBase)IoContainer.ConfigurationItemHardwareModule).GetSystemName();
                }
            }

            return string.Format("{0}.{1}", iocontainer, Header);
        }

        private void AddPropertyHandlerForTreeIndex()
        {
            // Only the first item's TreeIndex is followed, and an empty collection attaches
            // nothing. On each change of that property, the handler copies the item's index onto
            // this container.
            var firstItem = HardwarePortProviders.FirstOrDefault();

            if (firstItem != null)
            {
                firstItem.AddPropertyChangedHandler("TreeIndex", () =>
                {
                    TreeIndex = firstItem.TreeIndex;
                });
            }
        }
    }
}
