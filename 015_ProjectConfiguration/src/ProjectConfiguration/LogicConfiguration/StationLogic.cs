using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    /// <summary>
    /// The logic of a station over all its logic pages: the mode the pages are in (editing, simulation, …), the
    /// function blocks with errors of each page, the port providers that a CPU module does not support, the forcing of
    /// hardware items on the station and the states the user sets on them while a simulation runs.
    /// </summary>
    public sealed class StationLogic : INotifyPropertyChanged
    {
        private readonly Station myStation;
        private LogicPageMode myMode = LogicPageMode.Editable;
        private bool myPanningMode;

        public StationLogic(Station station)
        {
            myStation = station;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsEditable
        {
            get { return Mode == LogicPageMode.Editable; }
        }

        public bool IsSimulating
        {
            get { return Mode == LogicPageMode.Simulation; }
        }

        public LogicPageMode Mode
        {
            get { return myMode; }
            set
            {
                if (value == myMode)
                    return;

                myMode = value;
                OnPropertyChanged("Mode");
                OnPropertyChanged("IsEditable");
                OnPropertyChanged("IsSimulating");
            }
        }

        /// <summary>
        /// The dispatcher of the port states of the running simulation, null while none runs.
        /// </summary>
        public IStateDispatcher StateDispatcher { get; set; }

        /// <summary>
        /// Whether the user moves the view of a logic page instead of its items.
        /// </summary>
        public bool PanningMode
        {
            get { return myPanningMode; }
            set
            {
                if (value == myPanningMode)
                    return;

                myPanningMode = value;
                OnPropertyChanged("PanningMode");
            }
        }

        /// <summary>
        /// Forces the hardware items among <paramref name="items"/> that are not forced yet to their current state.
        /// </summary>
        public void ActivateForceMode(IEnumerable<ILogicConfigurationItemHardware> items)
        {
            foreach (ILogicConfigurationItemHardware item in items.Where(item => !item.Port.IsForced).ToList())
                SetForced(item, true);
        }

        public bool CanActivateForceMode(IEnumerable<ILogicConfigurationItemHardware> items)
        {
            return myStation.Communication != null && items.Any(item => !item.Port.IsForced);
        }

        /// <summary>
        /// Ends the forcing of the forced hardware items among <paramref name="items"/>.
        /// </summary>
        public void DeactivateForceMode(IEnumerable<ILogicConfigurationItemHardware> items)
        {
            foreach (ILogicConfigurationItemHardware item in items.Where(item => item.Port.IsForced).ToList())
                SetForced(item, false);
        }

        /// <summary>The hardware items on the station's logic pages.</summary>
        private IEnumerable<ILogicConfigurationItemHardware> HardwareItems =>
            myStation.LogicPages.Where(page => page != null).SelectMany(page => page.PortProviders.OfType<ILogicConfigurationItemHardware>());

        /// <summary>
        /// Force mode ended or the connection dropped: the device forces nothing any more, so no hardware item of the
        /// station stays marked as forced.
        /// </summary>
        public void ResetForcedPorts()
        {
            foreach (ILogicConfigurationItemHardware item in HardwareItems.Where(item => item.Port.IsForced).ToList())
                MarkForced(item, false);
        }

        /// <summary>
        /// Toggles the state of a hardware item the user clicked in a simulation and hands it to the simulation; a click on
        /// any other item (block, connection, note) changes no state.
        /// </summary>
        public void DispatchState(ILogicConfigurationItemHardware item)
        {
            if (item == null)
                return;

            if (StateDispatcher == null || !item.CanBeSimulated || !StateDispatcher.CanChangePort(item.Port))
                throw new MeldaRoException("The state of this item cannot be changed now.");

            item.Port.IsActive = !item.Port.IsActive;
            StateDispatcher.PortStateChanged(item.Port);
        }

        /// <summary>
        /// Gives every forced hardware item of the station the opposite state.
        /// </summary>
        public void ToggleStateForAllForcedPorts()
        {
            foreach (IPort port in HardwareItems.Select(item => item.Port).Where(port => port.IsForced)
                                            .GroupBy(port => new { port.IoPin.IoType, port.IoPin.Index, port.IoPin.BitPosition }).Select(pins => pins.First()).ToList())
            {
                SendForceValue(port.IoPin, true, !port.IsActive);
            }
        }

        /// <summary>
        /// The station got another CPU module: a simulation or a forcing runs on the logic of the old one, so the logic
        /// returns to editing.
        /// </summary>
        public void ChangeCpuModule(ICpuModule cpuModule)
        {
            Mode = LogicPageMode.Editable;
        }

        public IList<IPortProvider> GetPortProvidersThatAreNotSupportedBy(ICpuModule cpuModule)
        {
            return myStation.LogicPages.Where(page => page != null)
                            .SelectMany(page => page.PortProviders)
                            .Where(portProvider => !((ITreeViewItem) portProvider).IsCpuIdSupported(cpuModule.Factory.Id))
                            .ToList();
        }

        /// <summary>
        /// The logic items among <paramref name="items"/> and their children that are used on a logic page.
        /// </summary>
        public IList<ILogicItemFactory> GetUsedIos(IEnumerable<ITreeViewItem> items)
        {
            return items.GetAllChildren().OfType<ILogicItemFactory>().Where(factory => factory.Used).Distinct().ToList();
        }

        public void RemovePortProviders(IList<IPortProvider> portProviders)
        {
            if (portProviders == null)
                return;

            foreach (LogicPage page in myStation.LogicPages.Where(page => page != null))
            {
                List<IConfigurationItem> items = portProviders.Where(page.PortProviders.Contains).Cast<IConfigurationItem>().ToList();
                if (items.Any())
                    page.RemoveConfigurationItemLogics(items);
            }
        }

        /// <summary>
        /// Lists on each logic page the function blocks that the compiler found errors in.
        /// </summary>
        public void UpdateLogicErrors()
        {
            foreach (LogicPage page in myStation.LogicPages.Where(page => page != null))
            {
                page.LogicErrors.Clear();
                foreach (IConfigurationItemFunctionBlock functionBlock in page.PortProviders.OfType<IConfigurationItemFunctionBlock>())
                {
                    if (!functionBlock.Errors.IsOk())
                        page.LogicErrors.Add(new LogicError(functionBlock));
                }
            }
        }

        private void SendForceValue(IoPin ioPin, bool isForced, bool value)
        {
            myStation.Communication.SetForceValue(ioPin.IoType, ioPin.Index, ioPin.BitPosition, isForced, (ushort)(value ? 1 : 0));
        }

        private void SetForced(ILogicConfigurationItemHardware item, bool isForced)
        {
            MarkForced(item, isForced);
            SendForceValue(item.Port.IoPin, isForced, item.Port.IsActive);
        }

        private static void MarkForced(ILogicConfigurationItemHardware item, bool isForced)
        {
            var factory = item.Factory as ILogicItemFactory;
            if (factory != null)
                factory.IsForced = isForced;
            else
                item.Port.IsForced = isForced;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// A function block of a logic page with the errors the compiler found in it.
        /// </summary>
        public sealed class LogicError
        {
            public LogicError(IConfigurationItemFunctionBlock functionBlock)
            {
                FunctionBlock = functionBlock;
                Errors = functionBlock.Errors;
            }

            public FunctionBlockErrorTypes Errors { get; private set; }

            public IConfigurationItemFunctionBlock FunctionBlock { get; private set; }
        }
    }
}
