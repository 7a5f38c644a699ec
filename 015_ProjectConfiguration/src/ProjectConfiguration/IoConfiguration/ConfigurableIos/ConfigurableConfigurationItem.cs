/*
 * Defines a user-defined I/O device type that is both a configuration item with hardware fields
 * and a factory for repository items. The hardware fields are serialized, and the property grid
 * shows them only while the owning library is in Show or Edit mode; it enables them through
 * IsEditable. Items registered through AddChild and RemoveChild are only counted, and that count
 * decides which warning RemoveFactory shows. Once confirmed, removal takes the item out of the
 * current station and out of its library inside one undo collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Xml.Linq;
using MeldaRo.Global.Contracts.GUI.Extensions;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;
using MeldaRo.Global.Contracts;
using SR = MeldaRo.ProjectConfiguration.Resources.Resource;


namespace MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurableIos
{
    public abstract class ConfigurableConfigurationItem : ConfigurationItemBase, IItemFactory, IChangeableTreeViewItem
    {
        /// <summary>
        /// Instances registered against this type; only their count is read, through HasChildren
        /// and IsUsed.
        /// </summary>
        private readonly IList<ICreatedRepositoryItem> myChildren = new List<ICreatedRepositoryItem>();
        private bool myIsEditable;
        private IItemFactoryLibrary myLibrary;

        protected ConfigurableConfigurationItem()
        {
            // Starts at 1 to match the lower bound of the 1 to 10 numeric editor declared on the
            // property.
            NumberOfDevices = 1;
            // The text fields start empty rather than null, so bindings and serialization always
            // see a string.
            ArticleNumber = string.Empty;
            Description = string.Empty;
            ItemName = string.Empty;
            DeviceType = string.Empty;
            Vendor = string.Empty;
        }

        public bool ArePropertiesVisible
        {
            get
            {
                // Any library mode other than Show or Edit hides the hardware properties bound to
                // this. It reads Library, so Library must be assigned before this is evaluated.
                return Library.LibraryMode == LibraryMode.Show ||
                       Library.LibraryMode == LibraryMode.Edit;
            }
        }

        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Hardware)]
        [DisplayType(DisplayTypes.TextBoxReadOnly, 3, MaxValue = 0, EnabledBinding = "IsEditable", VisibleBinding = "ArePropertiesVisible")]
        public string ArticleNumber { get; set; }

        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Hardware)]
        [DisplayType(DisplayTypes.TextBoxReadOnly, 4, MaxValue = 0, EnabledBinding = "IsEditable",
            VisibleBinding = "ArePropertiesVisible")]
        public string Description { get; set; }

        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Hardware, 0)]
        [DisplayType(DisplayTypes.TextBoxReadOnly, 2, MaxValue = 0, EnabledBinding = "IsEditable", VisibleBinding = "ArePropertiesVisible")]
        public string DeviceType { get; set; }

        public override XElement GuiConfiguration
        {
            get
            {
                // The getter appends TagNames' element to the base element. The setter stores the
                // same element in both places so they stay in step. TagNames must be non-null for
                // either accessor.
                var xElement = base.GuiConfiguration;
                xElement.Add(TagNames.GuiConfiguration);
                return xElement;
            }
            set
            {
                base.GuiConfiguration = value;
                TagNames.GuiConfiguration = value;
            }
        }

        public int ImageHeight { get { return 110; } }
        public int ImageWidth { get { return 110; } }

        public virtual bool IsDual
        {
            get { return false; }
        }

        public virtual bool IsEditable
        {
            get { return myIsEditable; }
            set
            {
                // Assigning the current value returns early, so no change notification is raised.
                // Otherwise the tree icon's changeability follows the editable flag.
                if (value.Equals(myIsEditable)) return;
                myIsEditable = value;
                IsTreeIconChangeable = value;
                OnPropertyChangedNotDirty("IsEditable");
            }
        }

        public bool IsUsed
        {
            get { return HasChildren(); }
        }

        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Hardware)]
        [DisplayType(DisplayTypes.TextBoxReadOnly, 1, MaxValue = 0, EnabledBinding = "IsEditable", VisibleBinding = "ArePropertiesVisible")]
        public string ItemName { get; set; }


        [SerializationType]
        public virtual IItemFactoryLibrary Library
        {
            get { return myLibrary; }
            set
            {
                // Each assignment subscribes a handler to the new library's LibraryMode changes,
                // which re-raises ArePropertiesVisible and IsDual. Assigning null throws at the
                // subscription call.
                myLibrary = value;
                myLibrary.AddPropertyChangedHandler("LibraryMode", () =>
                {
                    OnPropertyChangedNotDirty("ArePropertiesVisible");
                    OnPropertyChangedNotDirty("IsDual");
                });
            }
        }

        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Hardware)]
        [DisplayType(DisplayTypes.Numeric, 0, EnabledBinding = "IsEditable", VisibleBinding = "ArePropertiesVisible",
            MinValue = 1, MaxValue = 10, Ticks = 1)]
        public uint NumberOfDevices { get; set; }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Display)]
        [DisplayType(DisplayTypes.ArrayList, 100, EnabledBinding = "Parent.IsEditable")]
        public LanguageTagNames TagNames { get; set; }

        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Hardware)]
        [DisplayType(DisplayTypes.TextBoxReadOnly, 5, MaxValue = 0, EnabledBinding = "IsEditable", VisibleBinding = "ArePropertiesVisible")]
        public string Vendor { get; set; }

        public void AddChild(ICreatedRepositoryItem item)
        {
            myChildren.Add(item);
        }

        public abstract ICreatedRepositoryItem NewInstance(bool createChildElements = true);
        public bool CanRemoveFactory()
        {
            // Requires Library to be an ItemFactoryLibrary; any other implementation makes the
            // cast throw.
            return ((ItemFactoryLibrary)Library).CanRemoveFactory();
        }

        public void RemoveChild(ICreatedRepositoryItem item)
        {
            myChildren.Remove(item);
        }

        public bool RemoveFactory(bool needsConfirmation = true)
        {
            // Example: with confirmation on and one registered child, the in-use text is shown,
            // and Cancel gives false, so nothing is removed. If no IDialogFactory is registered,
            // the null-conditional call yields null, null compared with OK is false, and nothing
            // is removed. With confirmation off, result stays true and removal goes ahead
            // directly.
            var result = true;

            if (needsConfirmation)
            {
                if (IsUsed)
                {
                    result = Locator.GetService<IDialogFactory>()?.ShowMsgBox(string.Format( SR.ConfigurationRemoveCustomIoTypesUsedText , Name), SR.ConfigurationRemoveCustomIoTypesHeader, MessageBoxButton.OKCancel, MessageBoxImage.Hand) == MessageBoxResult.OK;
                }
                else
                    result = Locator.GetService<IDialogFactory>()?.ShowMsgBox(string.Format( SR.ConfigurationRemoveCustomIoTypesText , Name), SR.ConfigurationRemoveCustomIoTypesHeader, MessageBoxButton.OKCancel, MessageBoxImage.Hand) == MessageBoxResult.OK;
            }

            if (result)
            {
                // Both removals share one undo collection, so a single undo restores the station
                // item and the library entry together.
                using (UndoManager.Current.CreateDisposableCollection())
                {
                    Project.CurrentProject.CurrentStation.RemoveItem(this);
                    ((ItemFactoryLibrary)Library).RemoveFactory(this);
                }
            }

            return result;
        }

        public abstract void SetRepositoryProperties(ICreatedRepositoryItem item);
        public void Upgrade()
        {
           
        }

        protected internal virtual bool HasChildren()
        {
            // Virtual so derived types can widen what counts as in use; IsUsed and RemoveFactory
            // both go through this.
            return myChildren.Count != 0;
        }
    }
}
