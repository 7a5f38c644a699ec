/*
 * Observable collection whose constructor calls CountMaxNumberOfChildren, so TotalCount follows
 * the number of visible, non-container leaf items in its tree; the setter raises PropertyChanged
 * only when the value changes.
 */
using System.ComponentModel;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools;

namespace MeldaRo.ObjectRepository
{
	public class ObservableCountedList<T> : ObservableCollectionEx<T>, ICountableList<T> where T : ITreeViewItem
	{
		#region fields

		private int myTotalCount;

		#endregion fields

		#region constructor

		public ObservableCountedList()
		{
			this.CountMaxNumberOfChildren();
		}

		#endregion constructor

		#region properties

		public int TotalCount
		{
			get { return myTotalCount; }
			set
			{
				if (myTotalCount == value)
				{
					return;
				}
				myTotalCount = value;
				OnPropertyChanged(new PropertyChangedEventArgs("TotalCount"));
			}
		}

		#endregion properties
	}
}
