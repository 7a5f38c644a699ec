using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using MeldaRo.Gui.Communication;
using MeldaRo.Gui.Resources;
using MeldaRo.Gui.Views.Dialog;
using MeldaRo.NativeMethods;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Simulation;

namespace MeldaRo.Gui
{
    /// <summary>
    /// The state of the connection to the station as the views need it: connected, forcing, simulating, and whether
    /// the project may be edited. Runs the simulation of the current station's logic (<see cref="IsSimulating"/>) and,
    /// while connected, shows the port states that the device reports on the connected station's logic pages.
    /// </summary>
    public sealed class ConnectionSettings : INotifyPropertyChanged
    {
        private readonly CommunicationViewModel myCommunication;
        private bool myForceMode;
        private Simulator mySimulator;
        private StateDispatcher myLiveDispatcher;
        private Station myLiveStation;

        internal ConnectionSettings(CommunicationViewModel communication)
        {
            myCommunication = communication;
            communication.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(IsConnected))
                {
                    SetLiveMonitoring(IsConnected);
                    OnPropertyChanged(nameof(IsConnected));
                    OnPropertyChanged(nameof(IsEditable));
                }
                else if (args.PropertyName == nameof(CommunicationViewModel.Station) && IsConnected)
                {
                    SetLiveMonitoring(false);
                    SetLiveMonitoring(true);
                }
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool CanLogicAnalyzerBeActived => IsSimulating;

        /// <summary>Whether the station runs in force mode (set by the communication).</summary>
        public bool ForceMode
        {
            get { return myForceMode; }
            set
            {
                myForceMode = value;
                if (!value)
                {
                    myCommunication.Station.Logic.ResetForcedPorts();
                }

                OnPropertyChanged(nameof(ForceMode));
            }
        }

        public bool IsConnected => myCommunication.IsConnected;

        public bool IsEditable => !IsConnected && !IsSimulating;

        /// <summary>Starts the simulation of the current station's logic, or ends it.</summary>
        public bool IsSimulating
        {
            get { return mySimulator != null; }
            set
            {
                if (value == IsSimulating)
                {
                    return;
                }

                Station station = Station;
                if (value)
                {
                    var compiler = (Compiler.Compiler)station.Compiler;
                    var dispatcher = CreateStateDispatcher(station);
                    mySimulator = new Simulator(GuiData.Instance.Project.SimulationSteps, station.LogicEngine, dispatcher, compiler.CpuCycleTime,
                        compiler.OrderedFunctionBlocks, compiler.OutputMappings, OnLogicEngineError);
                    station.Logic.StateDispatcher = dispatcher;
                    station.Logic.Mode = LogicPageMode.Simulation;
                }
                else
                {
                    station.Logic.Mode = LogicPageMode.Editable;
                    station.Logic.StateDispatcher = null;
                    mySimulator.Dispose();
                    ((StateDispatcher)mySimulator.StateDispatcher).Dispose();
                    mySimulator = null;
                }

                OnPropertyChanged(nameof(IsSimulating));
                OnPropertyChanged(nameof(IsEditable));
                OnPropertyChanged(nameof(Simulator));
                OnPropertyChanged(nameof(CanLogicAnalyzerBeActived));
            }
        }

        /// <summary>The running simulation (its commands and times), null while none runs.</summary>
        public SimulationCommands Simulator => mySimulator;

        private static Station Station => GuiData.Instance.Project.CurrentStation;

        private static StateDispatcher CreateStateDispatcher(Station station, IEnumerable<IIoPinIsActiveViewModel> statusPorts = null)
        {
            return new StateDispatcher(station.LogicPages.Where(page => page != null)
                .SelectMany(page => page.PortProviders).SelectMany(portProvider => portProvider.Ports)
                .Concat(statusPorts ?? Enumerable.Empty<IIoPinIsActiveViewModel>()));
        }

        private void SetLiveMonitoring(bool isConnected)
        {
            Station station = myCommunication.Station;
            if (isConnected)
            {
                LiveDataAnalyser.Instance.Reset();
                myLiveStation = station;
                myLiveDispatcher = CreateStateDispatcher(station, station.Modules.SelectMany(module => module.StatusPorts));
                myLiveDispatcher.ResetStates();
                station.Logic.Mode = LogicPageMode.LiveActive;
                LiveDataAnalyser.Instance.PortStateChanged += OnLivePortStateChanged;
            }
            else if (myLiveDispatcher != null)
            {
                LiveDataAnalyser.Instance.PortStateChanged -= OnLivePortStateChanged;
                myLiveStation.Logic.Mode = LogicPageMode.Editable;
                myLiveStation = null;
                myLiveDispatcher.Dispose();
                myLiveDispatcher = null;
            }
        }

        private void OnLivePortStateChanged(IoTypes type, uint number, uint index, bool isActive)
        {
            myLiveDispatcher.PortStateChanged(new StateChangedData(type, number, index, isActive));
        }

        private void OnLogicEngineError(uint error, uint detail)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                IsSimulating = false;
                MsgBox.Show(Resource.GuiLogicEngineErrorHint, Resource.GuiSimulationButtonText, MessageBoxButton.OK, MessageBoxImage.Error,
                    new LogicEngineException(error, detail).Message);
            }));
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
