/*
 * Runs a logic engine simulation on its own background thread. While running, the thread steps the
 * engine once per cycle; while paused, it blocks on a semaphore. The start, step and reset
 * commands from the base class change the thread state, and start or dispose wake the parked
 * thread by releasing the semaphore. Each cycle goes through SimulatorBase, whose error and output
 * reports come back through the callbacks here; output changes get a time stamp and go on to the
 * state dispatcher. Input changes from the dispatcher reach the engine only while live, that is,
 * while the current time equals the simulation time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using MeldaRo.NativeMethods;

using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;


namespace MeldaRo.Simulation
{
	/// <summary>
	///     Encapsulation and implementation of the ELRAVEL SIMULATION.
	///     Triggers the simulation cycle.
	/// </summary>
	public sealed class Simulator : SimulationCommands, ISimulatorCallbacks, IPortStateChangedSink, IDisposable
	{
		/// <summary>
		/// Maps the slow-down index to a multiplier on the cycle time; index 3, for example, makes
		/// each step take ten cycle times of wall clock. SlowDownFactor must be 0 to 4 or the
		/// lookup throws.
		/// </summary>
		private static readonly Dictionary<int, int> IndexToSpeedConversion = new Dictionary<int, int>
																				{
																					{
																						0,
																						1
																					},
																					{
																						1,
																						2
																					},
																					{
																						2,
																						5
																					},
																					{
																						3,
																						10
																					},
																					{
																						4,
																						20
																					}
																				};

		private readonly Action<uint, uint> myLogicEngineErrorOccuredCallback;

		/// <summary>
		/// Starts at zero with a maximum of one, so the paused thread's WaitOne blocks until a
		/// single Release. Callers first drain it with WaitOne(0), so that Release never goes past
		/// the maximum.
		/// </summary>
		private readonly Semaphore myThreadRunSemaphore = new Semaphore( 0, 1 );
		private readonly Thread mySimulationThread;
		private readonly SimulatorBase mySimulator;

		private bool myIsLive;
		private ThreadStates myThreadState;

		public Simulator(
			ICollectionChanged<int> stepSizes,
			LogicEngine logicEngine,
			IStateDispatcher stateDispatcher,
			int cycleTime,
			IEnumerable<IConfigurationItemFunctionBlock> functionblockConfiguration,
			List<ICompilerOutputMapping> outputMappings,
			Action<uint, uint> errorCallback )
			: base(
				stepSizes,
				stateDispatcher,
				cycleTime )
		{
			// Registers this simulator so that inputs changed through the dispatcher arrive at
			// SetPort.
			StateDispatcher.PortStateChangedSink = this;

			this.myLogicEngineErrorOccuredCallback = errorCallback;

			this.CanBeSlowedDown = true;

			var functionBlocks =
				functionblockConfiguration.Select(
					fb => fb.FunctionBlockBase
					);
			this.mySimulator = new SimulatorBase(
				logicEngine,
				functionBlocks,
				outputMappings,
				this
				);

			this.ThreadState = ThreadStates.Init;

			// A background thread does not keep the process alive; its thread function sets the
			// state to Pause as soon as it starts.
			this.mySimulationThread = new Thread( this.SimulatorThreadFunction )
									  {
										  Name = "Simulation",
										  IsBackground = true
									  };
			this.mySimulationThread.Start();

			// Initializes the engine and clears the times and port states; a LogicEngineException
			// from SimulatorBase.Reset propagates out of this constructor.
			this.ResetExecuted( null );
		}

		public override long CurrentTime
		{
			get
			{
				return base.CurrentTime;
			}
			protected set
			{
				if ( value == this.CurrentTime )
				{
					return;
				}

				base.CurrentTime = value;

				// The simulator is live only while the current time is the latest simulated time;
				// any other time makes it not live, and SetPort then ignores input changes.
				this.IsLive = this.CurrentTime == this.SimulationTime;
			}
		}

		public bool IsLive
		{
			get
			{
				return this.myIsLive;
			}
			private set
			{
				if ( value == this.myIsLive )
				{
					return;
				}

				this.myIsLive = value;
				this.OnPropertyChanged( "IsLive" );
			}
		}

		[UsedImplicitly]
		public bool IsRunning
		{
			get
			{
				return this.ThreadState == ThreadStates.Running;
			}
		}

		private ThreadStates ThreadState
		{
			get
			{
				return this.myThreadState;
			}
			set
			{
				if ( this.myThreadState == value )
				{
					return;
				}

				this.myThreadState = value;
				this.OnPropertyChanged( "IsRunning" );
			}
		}


		public bool CanChangePorts( IList<IConfigurationItemPort> port )
		{
			return true;
		}


		public void Dispose()
		{
			// A paused thread is blocked in WaitOne and would never see End, so it is woken after
			// the state change; a running thread sees End on its next loop.
			var wasPaused = this.ThreadState == ThreadStates.Pause;
			this.ThreadState = ThreadStates.End;
			if ( wasPaused )
			{
				this.myThreadRunSemaphore.WaitOne( 0 );
				this.myThreadRunSemaphore.Release();
			}

			this.myThreadRunSemaphore.Dispose();

			// De-initializes the engine under SimulatorBase's lock, so this cannot overlap a cycle
			// in progress.
			this.mySimulator.Dispose();
		}


		// invoked by SimulatorBase
		public void OnErrorOccured( uint error, uint detail )
		{
			// SimulatorBase.ProcessCycle calls this while holding its lock, on whatever thread
			// runs the cycle.
			this.myLogicEngineErrorOccuredCallback( error, detail );
		}

		public void OnStateChanged( StateChangedData data )
		{
			// Stamps the change with the current time, cut to uint, before the dispatcher updates
			// the view models and the logic analyzer.
			data.Time = (uint) this.CurrentTime;
			this.StateDispatcher.PortStateChanged( data );
		}


		public void SetPort( IConfigurationItemPort port )
		{
			// Inputs are applied only while live; otherwise the change is dropped.
			if ( this.SimulationTime == this.CurrentTime )
			{
				this.mySimulator.SetPort(
					port.IoPin.IoType,
					port.IoPin.Index,
					port.IoPin.BitPosition,
					port.IsActive
					);
			}
		}


		protected override bool CanResetExecute( object o )
		{
			return true;
		}

		protected override bool CanStartExecute( object o )
		{
			return true;
		}

		protected override bool CanStepBackExecute( object o )
		{
			return base.CanStepBackExecute( o ) && ( this.ThreadState == ThreadStates.Pause );
		}

		protected override bool CanStepExecute( object o )
		{
			// Single steps are allowed only while paused, so they cannot interleave with the
			// thread's own steps.
			return this.ThreadState == ThreadStates.Pause;
		}


		protected override bool ExecuteStep( long time )
		{
			this.IsLive = true;
			this.mySimulator.ProcessCycle( (uint) time );

			return true;
		}


		protected override void ResetExecuted( object o )
		{
			// Pauses first, then sleeps one cycle time so that a loop pass already in progress can
			// finish its step before the engine is initialized again.
			this.ThreadState = ThreadStates.Pause;
			// ensure that any running threads are stopped
			Thread.Sleep( this.CycleTime );

			this.SimulationTime = 0;
			this.CurrentTime = 0;
			this.StateDispatcher.ResetStates();
			this.mySimulator.Reset();
		}


		protected override void StartExecuted( object o )
		{
			// Works as a toggle: a running simulation pauses, and any other state starts running
			// and wakes the thread.
			if ( this.IsRunning )
			{
				this.ThreadState = ThreadStates.Pause;
			}
			else if ( this.ThreadState != ThreadStates.Running )
			{
				this.ThreadState = ThreadStates.Running;

				this.myThreadRunSemaphore.WaitOne( 0 );
				this.myThreadRunSemaphore.Release();
			}
		}


		private void SimulatorThreadFunction()
		{
			var isThreadRunning = true;
			this.ThreadState = ThreadStates.Pause;
			// isDirty resets the timing baseline after each resume, so time spent paused is not
			// counted as lag.
			bool isDirty = true;
			DateTime lastTime = DateTime.Now;
			int theoreticalTime = 0; // Time, with which PLAN is executed, sytem call time is not included
			while ( isThreadRunning )
			{
				switch ( this.ThreadState )
				{
					case ThreadStates.Running:
						if ( isDirty )
						{
							isDirty = false;
							lastTime = DateTime.Now;
							theoreticalTime = 0;
						}

						this.Step( 1 );

						// Adds up the wall-clock time the steps should have taken; with CycleTime
						// 10 and slow-down index 2, each step adds 50 ms.
						theoreticalTime += this.CycleTime * IndexToSpeedConversion[this.SlowDownFactor];

						// The gap is how far ahead of schedule the loop is. For 100 ms of
						// theoretical time and 62 ms elapsed, the gap is 38 and the thread sleeps
						// 30 ms; the remaining 8 ms carries over to the next step. A gap of 15 or
						// less skips the sleep, which lets the loop catch up.
						double gap = theoreticalTime - Math.Round( ( DateTime.Now - lastTime ).TotalMilliseconds );

						// Sleep time must be dividable by resolution of win32-Timer (15ms), to avoid longer system interrupts
						// and inacurrate timings
						// Only sleep if gap is bigger than resolution of Timer
						if ( gap > 15 )
						{
							Thread.Sleep( ( (int) ( gap / 15 ) ) * 15 );
						}
						break;
					case ThreadStates.Pause:
						// Blocks until StartExecuted or Dispose releases the semaphore, then reads
						// the state again.
						this.myThreadRunSemaphore.WaitOne();
						isDirty = true;
						break;
					case ThreadStates.End:
						isThreadRunning = false;
						break;
				}
			}
		}


		private enum ThreadStates
		{
			/// <summary>
			/// Holds only between construction and the thread's first loop.
			/// </summary>
			Init,
			Running,
			Pause,
			End
		}
	}
}
