/*
 * Does the same for output gateway data: whenever the control becomes visible, each byte of each
 * data block in its view model has its index string refreshed.
 */
namespace MeldaRo.Gui.GatewayViews
{
	using System;
	using System.Windows;
	using System.Windows.Controls;

	using MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways;
	using MeldaRo.Tools;

	public partial class GatewayOutputView : UserControl
	{
		public GatewayOutputView()
		{
			this.InitializeComponent();
			this.IsVisibleChanged += this._isVisibleChanged;
		}

		private void _isVisibleChanged(
			Object        sender,
			DependencyPropertyChangedEventArgs args)
		{
			if ((Boolean)args.NewValue)
			{
				GatewayOutputDataBlocksViewModel mGWViewModel = this.DataContext as GatewayOutputDataBlocksViewModel;

				// A DataContext of any other type, or none yet, skips the refresh silently.
				if (mGWViewModel == null)
				{
					return;
				}

				mGWViewModel.DataBlocks.ForEach(
					a => a.DataBytes.ForEach(
						b =>
							{
								b.UpdateIndexString();
							}));
			}
		}
	}
}
