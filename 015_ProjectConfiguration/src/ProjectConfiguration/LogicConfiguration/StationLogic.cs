using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    /// <summary>
    /// The logic of a station over all its logic pages: the mode the pages are in (editing, simulation, …), the
    /// function blocks with errors of each page, and the port providers that a CPU module does not support.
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
