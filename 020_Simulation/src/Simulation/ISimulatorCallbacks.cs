/*
 * Receives the errors and port state changes that a running logic engine reports.
 */
using MeldaRo.ProjectConfiguration.Interfaces;


namespace MeldaRo.Simulation
{
	internal interface ISimulatorCallbacks
	{
		void OnErrorOccured( uint error, uint detail );
		void OnStateChanged( StateChangedData data );
	}
}
