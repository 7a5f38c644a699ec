/*
 * A tree node whose tag name cannot be edited, with a fixed icon and name. The second constructor
 * mirrors a parent item: it copies the parent's icon and name, then follows the parent's Name and
 * TreeIcon changes and forwards every one of the parent's change notifications.
 */
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
namespace MeldaRo.ProjectConfiguration
{
    public class FixedConfigurationItem : ConfigurationItemBase, IContainer
    {
        #region Constructors and Destructors

        internal FixedConfigurationItem(string treeIcon, string name, bool isLeaf = false)
        {
            // This is set before TagName, so the first UpdateName already sees the node as not
            // editable.
            IsTagNameEditable = false;

            TreeIcon = treeIcon;
            TagName = name;

            IsLeaf = isLeaf;
        }

        internal FixedConfigurationItem(ITreeViewItem parent)
            : this(parent.TreeIcon, parent.Name)
        {
            Parent = parent;
            Parent.PropertyChanged += (sender, args) =>
                {
                    // Changes to the parent's Name and TreeIcon are copied over. Every property
                    // name, including these two, is then re-raised on this node as a not-dirty
                    // notification.
                    if (args.PropertyName == "Name")
                    {
                        TagName = parent.Name;
                    }

                    if (args.PropertyName == "TreeIcon")
                    {
                        TreeIcon = parent.TreeIcon;
                    }

                    OnPropertyChangedNotDirty(args.PropertyName);
                };
        }

        #endregion Constructors and Destructors

        #region Public Properties

        public ITreeViewItem Parent { get; private set; }

        public bool IsLeaf { get; private set; }

        #endregion Public Properties
    }
}
