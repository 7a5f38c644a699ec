/*
 * Mirrors a tree of ITreeViewItem objects by following the root collection and, recursively, each
 * item's Children, calling the optional add and remove callbacks for items that are T. One
 * synchronizer per known item is kept so that removal can stop it.
 */
using System;
using System.Collections.Generic;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools;
using static MeldaRo.Tools.CollectionChangedExtensionMethods;

namespace MeldaRo.ObjectRepository
{
	public class CollectionChangedUpdater<T> where T : ITreeViewItem
	{
		private readonly Action<T> myAdded;
		private readonly CollectionSynchronizer<T> myInitialSynchronizer;
		private readonly Action<T> myRemoved;

		/// <summary>
		/// Keyed by item, so an item reported twice is subscribed and announced once.
		/// </summary>
		private readonly Dictionary<ITreeViewItem, CollectionSynchronizer<ITreeViewItem>> mySynchronizers =
			new Dictionary<ITreeViewItem, CollectionSynchronizer<ITreeViewItem>>();

		public CollectionChangedUpdater(ICollectionChanged<T> collection, Action<T> add = null, Action<T> remove = null)
		{
			myAdded = add;
			myRemoved = remove;
			myInitialSynchronizer = collection.OnUpdateCollection(OnAdded1, OnRemoved1, true).Init();
		}

		public void Stop()
		{
			// Stops only the root subscription; child synchronizers stay in the dictionary.
			myInitialSynchronizer.Stop();
		}

		private void OnAdded(ITreeViewItem item)
		{
			if (item == null ||
				mySynchronizers.ContainsKey(item))
				return;

			CollectionSynchronizer<ITreeViewItem> sync =
				item.Children.OnUpdateCollection(OnAdded, OnRemoved, true).Init();

			mySynchronizers[item] = sync;
			if (myAdded != null && item is T)
			{
				myAdded((T) item);
			}
		}

		/// <summary>
		/// Adapts the T-typed root callback to the shared handler.
		/// </summary>
		private void OnAdded1(T obj)
		{
			OnAdded(obj);
		}

		private void OnRemoved(ITreeViewItem item)
		{
			if (item != null &&
				mySynchronizers.ContainsKey(item))
			{
				mySynchronizers[item].Stop();
				mySynchronizers.Remove(item);
				if (myRemoved != null && item is T)
				{
					myRemoved((T) item);
				}
				// Recurses after the parent's callback, so removing a parent with two children
				// reports the parent, then each child.
				item.Children.ForEach(OnRemoved);
			}
		}

		private void OnRemoved1(T obj)
		{
			OnRemoved(obj);
		}
	}
}
