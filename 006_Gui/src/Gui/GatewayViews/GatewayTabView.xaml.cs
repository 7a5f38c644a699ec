/*
 * Shows the views of the gateway held in DataContext as non-closable tabs and keeps their zoom in
 * step with the gateway's ZoomFactor. On each DataContext change the tabs are cleared, the
 * previous gateway's handler and synchronizer are stopped, and a new synchronizer turns each view
 * into a tab. Ctrl plus mouse wheel, or a ZoomFactor change raised by the gateway, scales every
 * tab's content through a layout transform and writes the factor back to the gateway. ZoomedWidth
 * follows the control's width divided by that factor.
 */
namespace MeldaRo.Gui.GatewayViews
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Input;
	using System.Windows.Media;

	using C1.WPF;

	using DORTELIN.XControls;

	using MeldaRo.Gui.Tools.DragDrop.Utilities;
	using MeldaRo.ProjectConfiguration;
	using MeldaRo.ProjectConfiguration.Interfaces;
	using MeldaRo.Tools;

	/// <summary>
	/// Interaction logic for GatewayTabView.xaml
	/// </summary>
	public partial class GatewayTabView : UserControl
	{
		/// <summary>
		/// Registered with a null default; the constructor replaces it with an
		/// ObservableCollection, so the rest of the class assumes a list.
		/// </summary>
		public static readonly DependencyProperty TabItemsProperty =
			DependencyProperty.Register(
				"TabItems",
				typeof(IList<C1TabItem>),
				typeof(GatewayTabView),
				new PropertyMetadata(null));

		/// <summary>
		/// Null whenever DataContext is not an IGateway.
		/// </summary>
		private IGateway myGateway;
		private CollectionChangedExtensionMethods.CollectionSynchronizer<IGatewayView> myGatewayViewsSynchronizer;

		public double ZoomedWidth
		{
			get { return (Double)this.GetValue(ZoomedWidthProperty); }
			set { this.SetValue(ZoomedWidthProperty, value); }
		}

		public static readonly DependencyProperty ZoomedWidthProperty =
			DependencyProperty.Register(
				"ZoomedWidth",
				typeof (Double),
				typeof (GatewayTabView),
				new PropertyMetadata(0d));

		public GatewayTabView()
		{
			this.InitializeComponent();
			this.TabItems = new ObservableCollection<C1TabItem>();
		}

		public IList<C1TabItem> TabItems
		{
			get { return (IList<C1TabItem>)this.GetValue(TabItemsProperty); }
			set { this.SetValue(TabItemsProperty, value); }
		}

		private void GatewayOnPropertyChanged(
			Object                     sender,
			PropertyChangedEventArgs   propertyChangedEventArgs)
		{
			// A factor below 0.01 means "fit": the factor is derived from the shown width against
			// the desired width, times any current ScaleX. Example: ScaleX 1.5, ActualWidth 600,
			// DesiredSize.Width 900 gives 1.5 * 600 / 900 = 1.0.
			if (propertyChangedEventArgs.PropertyName == "ZoomFactor")
			{
				var factor = this.myGateway.ZoomFactor;
				if (factor < 0.01)
				{
					var fe = this.GetVisualDescendent<XScrollViewer>().Content as FrameworkElement;
					if (fe != null)
					{
						var baseFactor = 1d;
						var scaleTransform = fe.LayoutTransform as ScaleTransform;
						if (scaleTransform != null)
						{
							baseFactor = scaleTransform.ScaleX;
						}

						factor = baseFactor * fe.ActualWidth / fe.DesiredSize.Width;
					}
				}

				this.ScaleTabContent(factor);
			}
		}

		private void OnDataContextChanged(
			Object                  sender,
			DependencyPropertyChangedEventArgs  e)
		{
			this.TabItems.Clear();
			if (this.myGateway != null)
			{
				// Detached before myGateway is replaced, so the old gateway no longer drives this
				// control's zoom or tabs.
				this.myGateway.PropertyChanged -= this.GatewayOnPropertyChanged;
				this.myGatewayViewsSynchronizer.Stop();
			}

			this.myGateway = this.DataContext as IGateway;
			if (this.myGateway != null)
			{
				this.myGatewayViewsSynchronizer = this.myGateway.GatewayViews.OnUpdateCollection(
					view =>
						{
							var tabItem = new C1TabItem
								{
									DataContext = view,
									Header = view.Name,
									CanUserClose = false,
									Content = view.Control,
								};

							// The binding replaces the Header set above and keeps it following the
							// view's Name.
							tabItem.SetBinding(C1TabItem.HeaderProperty, new Binding("Name"));
							this.TabItems.Add(tabItem);
						}).Init();

				// Zoom functionality
				this.myGateway.PropertyChanged += this.GatewayOnPropertyChanged;
			}
		}

		private void OnMouseWheel(
			Object sender,
			MouseWheelEventArgs e)
		{
			if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
			{
				// A standard wheel notch (Delta 120) moves the zoom by 0.05, clamped to 0.5
				// through 2.5. Example: 2.48 plus 0.05 gives 2.53, which is clamped to 2.5.
				var f = Math.Min(Math.Max(this.myGateway.ZoomFactor + e.Delta / 2400d, 0.5), 2.5);
				this.ScaleTabContent(f);
				e.Handled = true;
			}
		}

		private void ScaleTabContent(Double factor)
		{
			this.UpdateZoomedWidth(factor);
			foreach (var tabContent in this.TabItems.Select(tabItem => tabItem.Content).OfType<FrameworkElement>())
			{
				var scaledElement = tabContent;
				// When the content holds an XScrollViewer, its content is scaled instead of the
				// viewer itself.
				var scrollViewer = tabContent.GetLogicalDescendent<XScrollViewer>();
				if (scrollViewer != null)
				{
					scaledElement = (FrameworkElement)scrollViewer.Content;
				}

				scaledElement.LayoutTransform = new ScaleTransform(factor, factor);
			}

			this.myGateway.ZoomFactor = factor;
		}

		private void TabControlOnSelectionChanged(
			Object                   sender,
			SelectionChangedEventArgs e)
		{
			// Selecting a tab makes this gateway the current configuration item and the selected
			// view the current view.
			Project.CurrentProject.CurrentConfigurationItem = this.myGateway;
			var tabItem = this.myTabControl.SelectedItem as C1TabItem;
			if (tabItem != null)
			{
				var view = tabItem.DataContext as IGatewayView;
				if (view != null)
				{
					Project.CurrentProject.CurrentStation.CurrentGateway.CurrentView = view;
				}
			}
		}

		private void GatewayTabViewSizeChanged(
			Object        sender,
			SizeChangedEventArgs e)
		{
			this.UpdateZoomedWidth();
		}

		/// <summary>
		/// A factor of 0 means use the gateway's ZoomFactor, with values below 0.01 treated as 1.
		/// </summary>
		private void UpdateZoomedWidth(Double factor = 0)
		{
			if (factor == 0)
			{
				factor = this.myGateway.ZoomFactor;
				if (factor < 0.01)
				{
					factor = 1;
				}
			}

			// Example: ActualWidth 615 at factor 2 gives (615 - 15) / 2 = 300.
			this.ZoomedWidth = (this.ActualWidth - 15) / factor;
		}
	}
}
