/*
 * The visibility visitor fixed to plain ITreeViewItem collections; each constructor passes its
 * filters straight to the generic base.
 */
using System.Collections.Generic;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools;

namespace MeldaRo.ObjectRepository
{
	public class IsVisibleVisitor : IsGenericVisibleVisitor<ITreeViewItem>
	{
		#region constructor

		public IsVisibleVisitor()
		{
		}

		public IsVisibleVisitor(IEnumerable<IFilter<ITreeViewItem>> filters) : base(filters)
		{
		}

		public IsVisibleVisitor(IFilter<ITreeViewItem> filter) : base(filter)
		{
		}

		#endregion constructor
	}
}
