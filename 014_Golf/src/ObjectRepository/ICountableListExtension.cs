/*
 * Keeps an ICountableList's TotalCount equal to the number of visible, non-container leaf items
 * anywhere in its tree. CountMaxNumberOfChildren creates a CountableListHelper, whose
 * CollectionChangedUpdater reports items entering or leaving the list's tree. For each reported
 * item the helper listens to IsVisible changes and to changes in its Children collection. Every
 * such event recomputes the whole count from the list's root through Update.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using IContainer = MeldaRo.ProjectConfiguration.Interfaces.IContainer;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ObjectRepository
{
    public static class ICountableListExtension
    {
        #region methods

        public static void CountMaxNumberOfChildren<T>(this ICountableList<T> list) where T : ITreeViewItem
        {
            // The helper is neither returned nor stored here; it acts only through the handlers it
            // registers on the list and its items.
            new CountableListHelper<T>(list);
        }

        #endregion methods
        
        public class CountableListHelper<T> 
            where T : ITreeViewItem
        {
            #region fields

            private readonly ICountableList<T> myList;
            private readonly CollectionChangedUpdater<T> myUpdater;

            #endregion fields
        
            public CountableListHelper(ICountableList<T> list)
            {
                myList = list;
                myUpdater = new CollectionChangedUpdater<T>(list, OnAdded1, OnRemoved1);
            }

        #region methods

            private void ChildrenOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
            {
                // NewItems is handled before OldItems, so a replace first hooks the new items and
                // then unhooks the old ones, with a recount at each step.
                if (args.NewItems != null)
                {
                    foreach (ITreeViewItem node in args.NewItems.OfType<ITreeViewItem>())
                    {
                        OnAdded(node);
                    }
                }
                if (args.OldItems != null)
                {
                    foreach (ITreeViewItem node in args.OldItems.OfType<ITreeViewItem>())
                    {
                        OnRemoved(node);
                    }
                }
            }

            private int GetTotalCount(IEnumerable<ITreeViewItem> observableCollectionEx)
            {
                int totalCount = 0;
                // Hidden items and everything below them are ignored, a parent counts only its
                // leaves, and a childless container counts zero.
                foreach (ITreeViewItem item in observableCollectionEx.Where(item => item != null && item.IsVisible))
                {
                    if (item.Children.Any())
                    {
                        totalCount += GetTotalCount(item.Children);
                    }
                    else if (!(item is IContainer))
                    {
                        ++totalCount;
                    }
                }
                return totalCount;
            }

            private void OnAdded(ITreeViewItem treeViewItem)
            {
                if (treeViewItem != null)
                {
                    treeViewItem.PropertyChanged += TreeViewItemOnPropertyChanged;
                    treeViewItem.Children.CollectionChanged += ChildrenOnCollectionChanged;
                    Update();
                }
            }

            private void OnAdded1(T obj)
            {
                OnAdded(obj);
            }

            private void OnRemoved(ITreeViewItem treeViewItem)
            {
                // Handlers are detached before recounting, so the removed item no longer triggers
                // updates.
                treeViewItem.PropertyChanged -= TreeViewItemOnPropertyChanged;
                treeViewItem.Children.CollectionChanged -= ChildrenOnCollectionChanged;
                Update();
            }

            private void OnRemoved1(T obj)
            {
                OnRemoved(obj);
            }

            private void TreeViewItemOnPropertyChanged(
                object sender, PropertyChangedEventArgs propertyChangedEventArgs)
            {
                if (propertyChangedEventArgs.PropertyName == "IsVisible")
                {
                    Update();
                }
            }

            private void Update()
            {
                // OfType only converts the list's T items to ITreeViewItem, and the result is
                // written back to the list's own TotalCount.
                myList.TotalCount = GetTotalCount(myList.OfType<ITreeViewItem>());
            }
            #endregion methods
        }
    }
}
