/*
 * Wraps a LogicEngine. Reset initializes it with two callbacks and loads the serialized output
 * mappings and function blocks, ProcessCycle runs one engine cycle, SetPort writes an input and
 * Dispose de-initializes it. One lock serializes every engine call, so the simulation thread and
 * input changes never overlap. The engine reports errors through OnErrorReport, which only records
 * them; Reset turns a recorded error into a LogicEngineException, while ProcessCycle passes it to
 * the ISimulatorCallbacks owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MeldaRo.NativeMethods;

using NLog;

using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Serialization;


namespace MeldaRo.Simulation
{
	/// <summary>
	///     Wrapper for native logic engine (singleton).
	///     Initializes and triggers logic engine.
	/// </summary>
	internal sealed class SimulatorBase : IDisposable
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Held in fields so that the delegate objects given to the engine in Init stay referenced
		/// for the whole life of this instance.
		/// </summary>
		private readonly LogicEngine.ErrorReportDelegate myErrorReportDelegate;
		private readonly IEnumerable<object> myFunctionBlocks;
		private readonly List<ICompilerOutputMapping> myOutputMappings;
		private readonly LogicEngine.PortStateChangedDelegate myPortStateChangedDelegate;
		private readonly ISimulatorCallbacks mySimulatorCallbacks;
		/// <summary>
		/// Last error the engine reported; each report overwrites it, so only the latest code and
		/// detail survive a call.
		/// </summary>
		private uint myLastErrorCode;
		private uint myLastErrorDetail;

		private readonly LogicEngine myLogicEngine;
		private readonly object myLockObject = new object();

		public SimulatorBase(
			LogicEngine logicEngine,
			IEnumerable<object> functionBlocks,
			List<ICompilerOutputMapping> outputMappings,
			ISimulatorCallbacks callbacks
		)
		{
			this.myLogicEngine = logicEngine;
			this.mySimulatorCallbacks = callbacks;
			this.myErrorReportDelegate = this.OnErrorReport;
			this.myPortStateChangedDelegate = this.OnPortStateChanged;
			this.myFunctionBlocks = functionBlocks;
			this.myOutputMappings = outputMappings;
		}

		public void Dispose()
		{
			lock ( this.myLockObject )
			{
				// Runs under the lock so that de-initialization never happens in the middle of a
				// cycle or an input write.
				this.myLogicEngine.DeInit();
			}
		}

		public void ProcessCycle( uint currentTime )
		{
			lock ( this.myLockObject )
			{
				// Cleared before the cycle, so a non-zero value afterwards means the engine
				// reported an error during this Process call.
				this.myLastErrorCode = 0;
				this.myLastErrorDetail = 0;
				this.myLogicEngine.Process( currentTime );
				if ( this.myLastErrorCode != 0 )
				{
					this.mySimulatorCallbacks?.OnErrorOccured( this.myLastErrorCode, this.myLastErrorDetail );
				}
			}
		}


		/// <summary>
		/// Lets the catch below also receive corrupted process state exceptions from the engine
		/// calls, on runtimes that honor this attribute.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		public void Reset()
		{
			this.myLastErrorCode = 0;

			lock ( this.myLockObject )
			{
				try
				{
					// Passed to Init as the advanced checksum flag, based on whether the current
					// project is verified.
					var advancedChecksum = ProjectConfiguration.Project.CurrentProject.IsVerified;
					this.myLogicEngine.Init( this.myErrorReportDelegate, this.myPortStateChangedDelegate, advancedChecksum );
					Logger.Info(
						"Simulation initialized with Logic Engine {0}.{1}",
						this.myLogicEngine.LogicVersion.Major,
						this.myLogicEngine.LogicVersion.Minor
						);

					// TakeWhile checks the error field before each item, so loading stops at the
					// first item after an error is reported.
					foreach (
						var outputMapping in this.myOutputMappings.TakeWhile(
							outputMapping =>
							this.myLastErrorCode == 0 ) )
					{
						this.myLogicEngine.AddIoMapping( SerializationHelper.BinarySerialize( outputMapping.Mapping ) );
						Logger.Info( "Adding mapping: {0}", outputMapping );
					}

					foreach ( var functionBlock in this.myFunctionBlocks.TakeWhile( functionBlock =>
																					this.myLastErrorCode == 0 ) )
					{
						this.myLogicEngine.AddFunctionBlock( SerializationHelper.BinarySerialize( functionBlock ) );
						Logger.Info( "Adding function block: {0}", functionBlock );
					}
				}
				catch ( Exception e )
				{
					Logger.Error( e.Message );
					// Any exception from initialization or loading is replaced by this fixed code
					// with detail 0.
					throw new LogicEngineException( 0x14000000u, 0 );
				}
			}

			// Errors reported through the callback, rather than thrown, come out here after the
			// lock is released.
			if ( this.myLastErrorCode != 0 )
			{
				throw new LogicEngineException( this.myLastErrorCode, this.myLastErrorDetail );
			}
		}


		public void SetPort( IoTypes type, uint number, uint index, bool isActive )
		{
			lock ( this.myLockObject )
			{
				this.myLogicEngine.SetInput( type, number, index, isActive );
			}
		}


		private void OnErrorReport( uint error, uint detail )
		{
			Logger.Error( "Error occurred: {0} Detail: {1}", error, detail );
			this.myLastErrorCode = error;
			this.myLastErrorDetail = detail;
		}


		private void OnPortStateChanged( IoTypes type, uint number, uint index, bool isActive )
		{
			Logger.Info( "Port state changed: {0} [{1}, {2}] : {3}", type, number, index, isActive );
			// Wraps the engine's raw arguments in a StateChangedData for the owner.
			this.mySimulatorCallbacks?.OnStateChanged( new StateChangedData( type, number, index, isActive ) );
		}
	}
}
