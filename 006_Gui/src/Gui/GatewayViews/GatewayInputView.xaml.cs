/*
 * Refreshes the index strings of every data byte in the input gateway view model each time the
 * control becomes visible, walking each data block and then each of its bytes.
 */
namespace MeldaRo.Gui.GatewayViews
{
	using System;
	using System.Windows;
	using System.Windows.Controls;

	using MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways;
	using MeldaRo.Tools;

	/// <summary>
	/// Interaction logic for GatewayInputView.xaml
	/// </summary>
	public partial class GatewayInputView : UserControl
	{
		public GatewayInputView()
		{
			this.InitializeComponent();
			this.IsVisibleChanged += this._isVisibleChanged;
		}

		private void _isVisibleChanged(
			Object        sender,
			DependencyPropertyChangedEventArgs args)
		{
			// Hiding also raises this event with false; only the transition to shown triggers a
			// refresh.
			if ((Boolean)args.NewValue)
			{
				GatewayInputDataBlocksViewModel mGWViewModel = this.DataContext as GatewayInputDataBlocksViewModel;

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
