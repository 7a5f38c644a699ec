/*
 * Links port view models and the simulator in both directions. Pins are indexed by a packed
 * numeric key. An engine output report updates every view model on its pin and feeds the logic
 * analyzer, and an input change for a known pin goes to the registered sink. PortStateChangedSink
 * must be set before inputs change; Simulator sets it in its constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MeldaRo.NativeMethods;

using NLog;

using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;


namespace MeldaRo.Simulation
{
	public sealed class StateDispatcher : IStateDispatcher, IDisposable
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Several view models can share one pin key, and all of them are updated together.
		/// </summary>
		private readonly MultiValueDictionary<ulong, IIoPinIsActiveViewModel> myPortMapping;

		/// <summary>
		///     Maps the port view models to their io pins; the logic analyzer records all of them.
		/// </summary>
		public StateDispatcher( IEnumerable<IIoPinIsActiveViewModel> ports )
		{
			this.myPortMapping = new MultiValueDictionary<ulong, IIoPinIsActiveViewModel>();
			this.MappedPorts = new List<IIoPinIsActiveViewModel>();

			foreach ( var port in ports )
			{
				this.AddIoPin( port );
			}

			// Created after all pins are mapped and handed this dispatcher.
			this.LogicAnalyzer = new LogicAnalyzer( this );
		}

		public List<IIoPinIsActiveViewModel> MappedPorts { get; }

		public LogicAnalyzer LogicAnalyzer { get; }

		public IPortStateChangedSink PortStateChangedSink { private get; set; }

		public bool CanChangePort( IConfigurationItemPort port )
		{
			return this.PortStateChangedSink.CanChangePorts( new List<IConfigurationItemPort> {port} );
		}

		public bool CanChangePorts( IEnumerable<IConfigurationItemPort> ports )
		{
			return this.PortStateChangedSink.CanChangePorts( ports.ToList() );
		}

		public void SetCurrentTime( long currentTime )
		{
			this.LogicAnalyzer.CurrentTimeChanged( currentTime );
		}


		public void PortStateChanged( IConfigurationItemPort port )
		{
			var hash = CalcIoHash( port.IoPin );

			// Unknown pins are ignored before the sink is checked, so an unmapped port never
			// throws.
			if ( !this.myPortMapping.ContainsKey( hash ) )
			{
				return;
			}

			if ( this.PortStateChangedSink == null )
			{
				throw new MeldaRoException( "PortStateChangedSink is null" );
			}

			this.PortStateChangedSink.SetPort( port );
		}

		public void PortStateChanged( StateChangedData data )
		{
			var hash = CalcIoHash( data );


			if ( this.myPortMapping.ContainsKey( hash ) )
			{
				// Sets each view model on the pin and records the change in the analyzer.
				foreach ( var ioPin in this.myPortMapping[hash] )
				{
					ioPin.IsActive = data.Active;
					this.LogicAnalyzer.PortStateChanged( ioPin, data.Active );
				}
			}
			else
			{
				Logger.Info( "Port not found {0}", data );
			}
		}


		public void ResetStates()
		{
			// Clears every mapped view model and restarts the analyzer at time zero.
			foreach ( var ioPin in this.myPortMapping.Values.SelectMany( itemPorts => itemPorts ) )
			{
				ioPin.IsActive = false;
			}

			this.LogicAnalyzer.Reset( 0 );
		}

		private static ulong CalcIoHash( StateChangedData data )
		{
			// Packs index into the low 8 bits, number into bits 8-15 and the IO type from bit 16;
			// for type value 2, number 3 and index 5, the key is 5 + 768 + 131072 = 131845. Keys
			// stay distinct only while index and number are below 256.
			ulong index = data.Index;
			index += ( (ulong) ( data.Number << 8 ) );
			index += ( (ulong) ( ( (int) data.IoType ) << 16 ) );

			Logger.Info( "Hash: {0} for Port: {1}", index, data );
			return index;
		}

		private static ulong CalcIoHash( IoPin data )
		{
			// Must match the StateChangedData overload: BitPosition plays the role of Index and
			// the pin's Index that of Number, the same mapping Simulator.SetPort uses.
			ulong index = data.BitPosition;
			index += ( (ulong) ( data.Index << 8 ) );
			index += ( (ulong) ( ( (int) data.IoType ) << 16 ) );

			Logger.Info( "Hash: {0} for Port: {1}", index, data );
			return index;
		}

		private void AddIoPin(
			IIoPinIsActiveViewModel port,
			bool addToMappedPins = true
		)
		{
			var hash = CalcIoHash( port.IoPin );
			this.myPortMapping.Add( hash, port );
			// The constructor's only call leaves this at its default of true.
			if ( addToMappedPins )
			{
				this.MappedPorts.Add( port );
			}
		}


		public void Dispose()
		{
			// Clears the port states before disposing the analyzer.
			this.ResetStates();
			this.LogicAnalyzer.Dispose();
		}
	}
}
