/*
 * Shows whether each status port of a hardware module is active and keeps the grid sorted by port
 * state. When the DataContext is set, the dialog subscribes to each port's property changes,
 * refreshes the OK and error texts and re-sorts. Each later IsActive change repeats that check and
 * sort. Unloading removes the subscriptions.
 */
namespace MeldaRo.Gui.Views.Dialog
{
  using System.Collections;
  using System.ComponentModel;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Data;
  using Gui;
  using ProjectConfiguration.HardwareConfiguration;
  using ProjectConfiguration.Interfaces;

  public partial class HardwareStatusDialog
  {
    /// <summary>
    /// Module taken from the DataContext; null when the DataContext is not an IHardwareModule.
    /// </summary>
    private IHardwareModule myHardwareModule;

    public HardwareStatusDialog() : base(null)
    {
      InitializeComponent();
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      myHardwareModule = DataContext as IHardwareModule;
      if (myHardwareModule != null)
      {
        foreach (var port in myHardwareModule.StatusPorts)
        {
          port.PropertyChanged += StatusPortOnPropertyChanged;
        }
        // When every port is active the description column is passed, and OnSorting then does
        // nothing. Otherwise the status sort is applied in its current direction, or ascending if
        // none is set.
        var allActive = CheckStatusPorts();
        DataGridColumn column = allActive ? (DataGridColumn)myDescriptionColumn : myStatusColumn;
        OnSorting(this, new DataGridSortingEventArgs(column));
      }
    }

    private void StatusPortOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
      if (propertyChangedEventArgs.PropertyName == "IsActive")
      {
        DataGridColumn column = CheckStatusPorts() ? (DataGridColumn)myDescriptionColumn : myStatusColumn;
        OnSorting(this, new DataGridSortingEventArgs(column));
      }
    }

    /// <summary>
    /// An empty StatusPorts counts as all active, because All returns true on an empty sequence.
    /// </summary>
    private bool CheckStatusPorts()
    {
      var allActive = myHardwareModule.StatusPorts.All(port => port.IsActive);
      if (allActive)
      {
        myErrorText.Visibility = Visibility.Collapsed;
        myOkText.Visibility = Visibility.Visible;
        return allActive;
      }

      myErrorText.Visibility = Visibility.Visible;
      myOkText.Visibility = Visibility.Collapsed;
      return allActive;
    }

    /// <summary>
    /// Each port's event holds a delegate to this dialog, so the handlers are removed here.
    /// </summary>
    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
      if (myHardwareModule != null)
      {
        foreach (var port in myHardwareModule.StatusPorts)
        {
          port.PropertyChanged -= StatusPortOnPropertyChanged;
        }
      }
    }

    private void OnSorting(object sender, DataGridSortingEventArgs e)
    {
      var column = e.Column;
      if (column.Equals(myStatusColumn))
      {
        // Marking the event handled stops the DataGrid's own sort; the custom comparer replaces
        // it.
        e.Handled = true;

        var direction = column.SortDirection ?? ListSortDirection.Ascending;

        // Calls from the dialog keep the direction. Header clicks flip it, and a null direction
        // counts as not ascending, so the first click gives Ascending.
        if (!(sender is HardwareStatusDialog))
        {
          direction = (column.SortDirection == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending;
          column.SortDirection = direction;
        }

        var lcv = (ListCollectionView)CollectionViewSource.GetDefaultView(myHardwareModule.StatusPorts);

        lcv.CustomSort = new IsActivePinComparer(direction);
      }
    }

    private sealed class IsActivePinComparer : IComparer
    {
      private readonly ListSortDirection myDirection;

      public IsActivePinComparer(ListSortDirection direction)
      {
        myDirection = direction;
      }

      /// <summary>
      /// Ascending puts inactive ports first, since false compares below true, with ties ordered by
      /// IoPin. Descending negates both results.
      /// </summary>
      public int Compare(object x, object y)
      {
        var port1 = (StatusPortViewModel)x;
        var port2 = (StatusPortViewModel)y;

        if (myDirection == ListSortDirection.Ascending)
        {
          return (port1.IsActive == port2.IsActive) 
               ? port1.IoPin.CompareTo(port2.IoPin) 
               : port1.IsActive.CompareTo(port2.IsActive);
        }
        return (port1.IsActive == port2.IsActive) 
             ? -port1.IoPin.CompareTo(port2.IoPin) 
             : -port1.IsActive.CompareTo(port2.IsActive);
      }
    }
  }
}
