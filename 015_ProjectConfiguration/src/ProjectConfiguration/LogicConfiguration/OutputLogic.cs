/*
 * Represents a hardware output whose constructor adds one hardware input port, which the Port
 * property then exposes; cloning is refused.
 */
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.Interfaces;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
	public class OutputLogic : HardwareItemLogic
	{
		#region construction

		public OutputLogic(bool getsActiveIfConnectedPortIsActive = false)
		{
			Inputs.Add(new InputPortHardware(this, getsActiveIfConnectedPortIsActive));
		}
		#endregion

		#region properties

		/// <summary>
		/// Returns the port the constructor added, which it expects to be first in Inputs.
		/// </summary>
		public sealed override IPort Port { get { return Inputs[0]; } }

		#endregion

		#region methods
		
		public override bool CanBeCloned()
		{
			return false;
		}	
		#endregion
	}
}
