/*
 * Flags tree view items in a collection that share a non-empty tag name. Validate attaches add and
 * remove handlers to the collection. Added children get a PropertyChanged subscription, and
 * removed children lose it. Any add, remove or TagName change reruns a full check over the whole
 * collection. Validate keeps no reference, so the instance lives on only through the delegates it
 * has registered.
 */
using System.ComponentModel;
using System.Linq;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration
{
    internal class TagNameValidator
    {
        private readonly ICollectionChanged<ITreeViewItem> myCollection;

        private TagNameValidator(ICollectionChanged<ITreeViewItem> collection)
        {
            myCollection = collection;

            myCollection.OnUpdateCollection(AddChild, RemoveChild).Init();
        }

        public static void Validate(ICollectionChanged<ITreeViewItem> collection)
        {
            new TagNameValidator(collection);
        }

        private void AddChild(ITreeViewItem child)
        {
            child.PropertyChanged += ChildOnPropertyChanged;
            CheckTagNames();
        }

        /// <summary>
        /// Takes the first unprocessed item and gathers every item with the same TagName. It sets
        /// or clears the error on all of them, then removes the group, until none are left. Two
        /// items named "A" are both flagged; a unique or empty name gets its error cleared.
        /// </summary>
        private void CheckTagNames()
        {
            var items = myCollection.ToList();

            while (items.Any())
            {
                var currentChild = items.First();
                var somethingDuplicated = items.Where(child => child.TagName == currentChild.TagName).ToList();

                // The foreach casts each item to ITagNameError, so an item that doesn't implement
                // it throws InvalidCastException.
                foreach (ITagNameError item in somethingDuplicated)
                {
                    var tagNameHasError = somethingDuplicated.Count > 1 && !string.IsNullOrEmpty(currentChild.TagName);

                    item.TagNameErrorMessage = tagNameHasError
                        ? string.Format(Resource.ConfigurationTagNameErrorMessage, currentChild.TagName)
                        : string.Empty;

                    item.TagNameHasError = tagNameHasError;
                }

                foreach (var item in somethingDuplicated)
                {
                    items.Remove(item);
                }
            }
        }

        private void ChildOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Other property changes cannot affect duplicates, so they don't trigger the full
            // rescan.
            if (args.PropertyName == "TagName")
            {
                CheckTagNames();
            }
        }

        private void RemoveChild(ITreeViewItem child)
        {
            child.PropertyChanged -= ChildOnPropertyChanged;
            CheckTagNames();
        }
    }
}
