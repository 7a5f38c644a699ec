using System.Collections.Generic;
using System.Linq;

using MeldaRo.NativeMethods;

using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;


namespace MeldaRo.Simulation
{
	/// <summary>
	/// Checks a project by loading it into the logic engine once and keeping the resulting error.
	/// </summary>
	public class LogicEngineChecker : ISimulatorCallbacks
	{
		public LogicEngineChecker(
			LogicEngine logicEngine,
			IEnumerable<IConfigurationItemFunctionBlock> functionblockConfiguration,
			List<ICompilerOutputMapping> outputMappings
			)
		{
			try
			{
				var simulatorBase = new SimulatorBase(
					logicEngine,
					functionblockConfiguration.Select( fb => fb.FunctionBlockBase ),
					outputMappings,
					this
					);
				// Reset loads the mappings and function blocks, and Dispose deinitialises the
				// engine straight afterwards.
				simulatorBase.Reset();
				simulatorBase.Dispose();
			}
			catch ( LogicEngineException exc )
			{
				// Error stays 0 when loading succeeds, so HasError is false.
				Error = exc.ErrorCode;
				Detail = exc.Detail;
			}
		}


		/// <summary>
		/// Error details for each error
		/// </summary>
		public uint Detail { get; }


		/// <summary>
		/// First error that occurred during check of a Project
		/// </summary>
		public uint Error { get; }


		public bool HasError
		{
			get
			{
				return this.Error != 0;
			}
		}

		public void OnErrorOccured( uint error, uint detail )
		{
			//veryfy should not change the simulation graph
		}

		public void OnStateChanged( StateChangedData data )
		{
			//veryfy should not change the simulation graph
		}
	}
}
