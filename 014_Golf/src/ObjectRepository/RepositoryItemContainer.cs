/*
 * Groups the repository entries read from child Item elements and stands in for whichever one is
 * selected. The constructor builds a RepositoryItem for each child and picks a default. After
 * that, NewInstance creates objects through SelectedItem, while selectability is pushed down to
 * the children and summarised from them. Members that only make sense for a single entry return
 * fixed values, and SetRepositoryProperties throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools.Safe;


#pragma warning disable 649,169

namespace MeldaRo.ObjectRepository
{
    public sealed class RepositoryItemContainer : RepositoryTreeItem, IRepositoryItem, IRepositoryItemContainer
    {
        public RepositoryItemContainer([NotNull] System.Xml.Linq.XElement element)
            : base(element)
        {
            Items = new List<IRepositoryItem>();

            // If several children are marked IsDefault, the last one wins; an Id of 0 or below is
            // treated as no default by the check further down.
            int defaultId = -1;
            foreach (var item in element.Elements("Item").ToList())
            {
                var defaultAttribute = item.Attribute("IsDefault");

                if (defaultAttribute != null && Convert.ToBoolean(defaultAttribute.Value))
                {
                    defaultId = Convert.ToInt32(item.Attribute("Id").Value);
                }
            }

            IEnumerable<RepositoryItem> repoItems = element.Elements("Item").Select(item => new RepositoryItem(item));
            foreach (var repositoryItem in repoItems)
            {
                // Children without their own help resource inherit the container's.
                if(string.IsNullOrEmpty(repositoryItem.HelpResourceName))
                {
                    repositoryItem.HelpResourceName = HelpResourceName;
                }
                Items.Add(repositoryItem);
            }
            if (defaultId > 0)
            {
                SelectedItem = Items.Where(item => item.Id == defaultId).FirstOrDefault() as RepositoryItem;
            }
            else
            {
                // With no usable default the last child is selected; with no children SelectedItem
                // becomes null.
                SelectedItem = Items.LastOrDefault() as RepositoryItem;
            }
        }

        public bool HasMultipleItems
        {
            get
            {
                if ((null != Items) && (Items.Count > 1))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        [NotNull]
        public List<IRepositoryItem> Items
        {
            get; private set;
        }

        [UsedImplicitly]
        [CanBeNull]
        public RepositoryItem SelectedItem
        {
            get;
            set;
        }

        public override void IsConfigurationItemAllowed([NotNull] Type type, bool value)
        {
            // Each child decides for itself whether the type applies. The container is selectable
            // only when every child is, and an empty Items counts as selectable.
            foreach (IRepositoryItem repositoryItem in Items)
            {
                (repositoryItem as RepositoryItem).IsConfigurationItemAllowed(type, value);
            }
            IsSelectable = Items.All(item => (item as RepositoryItem).IsSelectable);
        }

        [NotNull]
        public ICreatedRepositoryItem NewInstance(bool createChildElements = true)
        {
            // Creates the object from whichever child is currently selected, so changing
            // SelectedItem changes the class of later instances.
            return SelectedItem.NewInstance(createChildElements);
        }

        public void SetRepositoryProperties(ICreatedRepositoryItem item)
        {
            // Copying properties belongs to the selected RepositoryItem, so calling this on a
            // container always throws.
            throw new MeldaRoException("Item should never be instantiated directly");
        }

        public Dictionary<string, string> PropertiesCollection
        {
            get
            {
                return null;
            }
        }

        public int LegacyId
        {
            get
            {
                return -1;
            }
        }

        public bool IsCPU
        {
            get
            {
                return false;
            }
        }

        public bool IsItemSupported(IRepositoryItem item)
        {
            return false;
        }

        public bool AreCapabilitiesSupported(List<string> capabilities)
        {
            return false;
        }
    }
}
