/*
 * Holds favourite tree items as an observable list that also acts as a drop target. Adding,
 * removing and reordering all go through UndoManager undo items, whose actions change the list and
 * then call the subclass's SaveFavorites. A CollectionChangedUpdater reports each item entering or
 * leaving the tree at any depth. Each report attaches or detaches an IsVisible listener and
 * recomputes TotalCount as the number of visible leaf items that are not containers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using IContainer = MeldaRo.ProjectConfiguration.Interfaces.IContainer;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ObjectRepository
{
	public abstract class FavoritesRepository : ObservableCollectionEx<ITreeViewItem>, IDropTarget
	{
		#region fields

		private int myTotalCount;

		#endregion fields

		protected FavoritesRepository()
		{
			new CollectionChangedUpdater<ITreeViewItem>(this, OnAdded, OnRemoved);
		}
		#region properties

		public int TotalCount
		{
			get { return myTotalCount; }
			set
			{
				// PropertyChanged is raised only when the count actually changes.
				if (myTotalCount == value)
				{
					return;
				}
				myTotalCount = value;
				OnPropertyChanged(new PropertyChangedEventArgs("TotalCount"));
			}
		}

		#endregion properties

		#region methods

		#region public

		public void AddFavorite(IRepositoryItem repositoryItem)
		{
			if (!Contains(repositoryItem))
			{
				// Pairs DeleteUndo and AddFavoritesUndo in the reverse order to RemoveFavorite,
				// and queues nothing for an item already in the list.
				UndoManager.Current.AddItem(
					new UndoItem(DeleteUndo, AddFavoritesUndo, repositoryItem, repositoryItem), true);
			}
		}

		public void DraggedOver(IDropInfo dropInfo)
		{
			ProjectDragData data = dropInfo.Data as ProjectDragData;
			if (data != null)
			{
				IObjectRepositoryItem item = data.ConfigurationItem.Factory as IObjectRepositoryItem;
				IObjectRepositoryItem target = dropInfo.TargetItem as IObjectRepositoryItem;

				// Hovering over another repository item offers a Move at that item's index, with a
				// highlight adorner type loaded by name through Type.GetType.
				if (target != null && target != item)
				{
					dropInfo.InsertIndex = IndexOf(target);
					dropInfo.DropTargetAdorner = Type.GetType("MeldaRo.Gui.Tools.DragDrop.DropTargetHighlightAdorner, Gui");
					dropInfo.Effects = DragDropEffects.Move;
				}
				// A dragged item not yet in the list that the subclass accepts widens the effect
				// to All, replacing any Move set above.
				if (item != null && !Contains(item) &&
					CanElementBeAdded(data.ConfigurationItem))
				{
					dropInfo.Effects = DragDropEffects.All;
				}
			}
		}

		public void Dropped(IDropInfo dropInfo)
		{
			ProjectDragData data = dropInfo.Data as ProjectDragData;
			if (data != null && data.ConfigurationItem.Factory is IObjectRepositoryItem)
			{
				IRepositoryItem item = data.ConfigurationItem.Factory;
				IObjectRepositoryItem target = dropInfo.TargetItem as IObjectRepositoryItem;
				// An existing favourite dropped on another item is a reorder, and both directions
				// use MoveFavoritesUndo, one with the old index and one with the new.
				if (target != null && target != item && Contains(item))
				{
					int oldIndex = IndexOf(item);
					int index = IndexOf(target);
					UndoManager.Current.AddItem(
						new UndoItem(
							MoveFavoritesUndo, MoveFavoritesUndo, item, item, new EventArgs<int>(oldIndex), new EventArgs<int>(index)), true);
				}
				// A new item goes to the target's index, or to the end when dropped outside any
				// item; for example, with three favourites it is inserted at index 3.
				if (!Contains(item) &&
					CanElementBeAdded(data.ConfigurationItem))
				{
					UndoManager.Current.AddItem(
						new UndoItem(DeleteUndo, MoveFavoritesUndo, item, item, null, new EventArgs<int>(target != null ? IndexOf(target) : Count)), true);
				}
			}
		}

		public void RemoveFavorite(IRepositoryItem repositoryItem)
		{
			if (Contains(repositoryItem))
			{
				UndoManager.Current.AddItem(
					new UndoItem(AddFavoritesUndo, DeleteUndo, repositoryItem, repositoryItem), true);
			}
		}

		#endregion public

		#region private

		protected abstract bool CanElementBeAdded(ICreatedRepositoryItem item);

		private void AddFavoritesUndo(object sender, EventArgs param)
		{
			Add((ITreeViewItem) sender);
			SaveFavorites();
		}

		private void DeleteUndo(object sender, EventArgs param)
		{
			Remove((ITreeViewItem) sender);
			SaveFavorites();
		}

		/// <summary>
		/// Counts visible leaves recursively. A visible item with children adds its children's
		/// count, not itself, and a childless non-container adds one. Hidden items hide their whole
		/// subtree, so a visible folder holding two visible leaves and one hidden leaf yields 2.
		/// </summary>
		private int GetTotalCount(IEnumerable<ITreeViewItem> observableCollectionEx)
		{
			int totalCount = 0;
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

		private void MoveFavoritesUndo(object sender, EventArgs param)
		{
			int index = ((EventArgs<int>) param).Parameter;
			ITreeViewItem item = (ITreeViewItem) sender;

			Remove(item);
			Insert(index, item);
			SaveFavorites();
		}

		protected abstract void SaveFavorites();

		private void OnAdded(ITreeViewItem treeViewItem)
		{
			if (treeViewItem != null)
			{
				treeViewItem.PropertyChanged += TreeViewItemOnPropertyChanged;
				TotalCount = GetTotalCount(this);
			}
		}

		private void OnRemoved(ITreeViewItem treeViewItem)
		{
			treeViewItem.PropertyChanged -= TreeViewItemOnPropertyChanged;
			TotalCount = GetTotalCount(this);
		}

		private void TreeViewItemOnPropertyChanged(
			object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			if (propertyChangedEventArgs.PropertyName == "IsVisible")
			{
				TotalCount = GetTotalCount(this);
			}
		}

		#endregion private

		#endregion methods
	}
}
