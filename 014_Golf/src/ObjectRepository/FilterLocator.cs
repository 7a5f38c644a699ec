/*
 * Groups three independent StringComparisonFilter instances, one each for gateway, hardware and
 * logic items, and exposes their FilterText values as plain string properties. ClearAllFilters
 * empties all three filter texts and then removes every visitor attached to each filter.
 */
namespace MeldaRo.ObjectRepository
{
	public class FilterLocator
	{
		#region properties

		public StringComparisonFilter GatewayFilter { get; } = new StringComparisonFilter();
		public StringComparisonFilter HardwareFilter { get; } = new StringComparisonFilter();
		public StringComparisonFilter LogicFilter { get; } = new StringComparisonFilter();

		public string FilterTextGateway
		{
			get { return GatewayFilter.FilterText; }
			set { GatewayFilter.FilterText = value; }
		}

		public string FilterTextHardware
		{
			get { return HardwareFilter.FilterText; }
			set { HardwareFilter.FilterText = value; }
		}

		public string FilterTextLogic
		{
			get { return LogicFilter.FilterText; }
			set { LogicFilter.FilterText = value; }
		}

		#endregion properties

		#region methods

		public void ClearAllFilters()
		{
			FilterTextGateway = string.Empty;
			FilterTextHardware = string.Empty;
			FilterTextLogic = string.Empty;
			GatewayFilter.RemoveAllVisitors();
			HardwareFilter.RemoveAllVisitors();
			LogicFilter.RemoveAllVisitors();
		}

		#endregion methods
	}
}
