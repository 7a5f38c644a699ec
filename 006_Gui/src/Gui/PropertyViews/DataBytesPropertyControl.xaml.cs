using System.Collections.Generic;
using System.Windows;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;

namespace MeldaRo.Gui.PropertyViews {
	/// <summary>
	/// The data bits of a gateway data byte, each with its name and whether it is active.
	/// </summary>
	public partial class DataBytesPropertyControl {
		public static readonly DependencyProperty DataBitsProperty =
			DependencyProperty.Register("DataBits", typeof(IList<IGatewayDataBit>), typeof(DataBytesPropertyControl));

		public DataBytesPropertyControl() {
			InitializeComponent();
		}

		public IList<IGatewayDataBit> DataBits {
			get { return (IList<IGatewayDataBit>)GetValue(DataBitsProperty); }
			set { SetValue(DataBitsProperty, value); }
		}
	}
}
