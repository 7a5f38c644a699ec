/*
 * Applies the base visitor's filters to tree items by setting each item's IsVisible to the filter
 * result in ChildIsChecked. AddObservableCollection registers a collection with the base and hooks
 * it, so every item of type T later added anywhere in its tree is filtered at once.
 */
using System.Collections.Generic;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools;

namespace MeldaRo.ObjectRepository
{
	public class IsGenericVisibleVisitor<T> : CollectionVisitor<T, ITreeViewItem> where T : ITreeViewItem
	{
		#region constructor

		public IsGenericVisibleVisitor()
		{
		}

		public IsGenericVisibleVisitor(IEnumerable<IFilter<ITreeViewItem>> filters) : base(filters)
		{
		}

		public IsGenericVisibleVisitor(IFilter<ITreeViewItem> filter) : base(new[] {filter})
		{
		}

		#endregion constructor

		#region methods

		public void AddObservableCollection(ICollectionChanged<T> collection)
		{
			new CollectionChangedUpdater<T>(collection, Add);
			AddCollection(collection);
		}

		protected override void ChildIsChecked(ITreeViewItem item, bool isChecked)
		{
			if (item != null)
			{
				item.IsVisible = isChecked;
			}
		}

		private void Add(T treeViewItem)
		{
			FilterChild(treeViewItem);
		}

		#endregion methods
	}
}
