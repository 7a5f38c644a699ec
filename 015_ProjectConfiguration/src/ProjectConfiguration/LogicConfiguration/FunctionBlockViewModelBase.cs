/*
 * Provides the view model for one function block on a logic page: it owns the block's input and
 * output ports, its position and size, its error state and its load share of the CPU cycle. Ports
 * are built by AddInput and AddOutput, which derived blocks call. Each port is bound to a pin of
 * the target configuration, and enabling or disabling a port keeps the enabled-port collections,
 * the Children tree and the project registry in step. The GuiConfiguration round trip saves and
 * restores the block and its ports. It then triggers OnNumberOfIOsChanged, which lays out port
 * offsets and the block height. Page membership runs through AddedToLogicPage and
 * RemovedFromLogicPage, and drag and drop over the block is forwarded to the owning page's
 * handler.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml.Linq;
using MeldaRo.Gui.Interfaces;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.NativeMethods;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using InputPort = MeldaRo.ProjectConfiguration.LogicConfiguration.Ports.InputPort;
using OutputPort = MeldaRo.ProjectConfiguration.LogicConfiguration.Ports.OutputPort;

#endregion

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    /// <summary>
    /// Generic over the target configuration type; FunctionBlockBase exposes TargetConfig as the
    /// untyped FunctionBlockBase so non-generic callers can reach it.
    /// </summary>
    [UserControlView("MeldaRo.Gui.UserControls.FunctionBlockCustomControl, Gui")]
    [UsedImplicitly]
    [ConfigurationTag("FunctionBlock")]
    public class FunctionBlockViewModelBase<TTargetConfiguration>
        : ConfigurationItemTargetBase<TTargetConfiguration>,
            IFunctionBlock
        where TTargetConfiguration : FunctionBlockBase, new()
    {
        #region public properties

        public uint ConfigurationBlockCount { get; protected set; } = 1;

        public Vector AdornerOffset { get; set; }
        public Size AdornerSize { get; set; }
        public virtual bool CanBeDispersed => false;

        public virtual bool CanBeGrouped => true;

        public double CpuUsage { get; private set; }

        public virtual FunctionBlockErrorTypes CustomErrors => FunctionBlockErrorTypes.NoError;

        /// <summary>
        /// Changing the error set raises only a non-dirty HasError notification, because views bind
        /// to HasError rather than to the flags themselves.
        /// </summary>
        public FunctionBlockErrorTypes Errors
        {
            get { return myErrors; }
            set
            {
                if (Equals(value, myErrors))
                {
                    return;
                }
                myErrors = value;
                OnPropertyChangedNotDirty("HasError");
            }
        }

        private IRepositoryItem myFactory;

        [SerializationType]
        public virtual IRepositoryItem Factory
        {
            get { return myFactory; }
            // Assigning a factory pushes its repository properties onto this block right away, so
            // the assignment order in Clone and in deserialization affects which values win.
            set
            {
                myFactory = value;
                myFactory?.SetRepositoryProperties(this);
            }
        }

        public FunctionBlockBase FunctionBlockBase => (FunctionBlockBase) TargetConfig;

        [DisplayCategory, DisplayType]
        public virtual string FunctionBlockId => FunctionBlockIndex.ToString(CultureInfo.InvariantCulture);

        private uint myFunctionBlockIndex;

        public uint FunctionBlockIndex
        {
            get { return myFunctionBlockIndex; }
            // The index feeds both FunctionBlockIndex and the derived FunctionBlockId, so both
            // notifications are raised. UpdateName then renames the block and every port, since
            // the system name embeds the index.
            set
            {
                if (value == myFunctionBlockIndex)
                {
                    return;
                }
                myFunctionBlockIndex = value;
                OnPropertyChangedNotDirty("FunctionBlockIndex");
                OnPropertyChangedNotDirty("FunctionBlockId");
                UpdateName();
            }
        }

        public override XElement GuiConfiguration
        {
            // Serializes the base element plus an Inputs and an Outputs child, tagging each port
            // element with its position in its collection. For example, the third output is
            // written with Index="2".
            get
            {
                XElement temp = base.GuiConfiguration;
                XElement inputs = new XElement("Inputs");

                foreach (InputPort i in Inputs)
                {
                    XElement input = i.GuiConfiguration;
                    input.Add(new XAttribute("Index", Inputs.IndexOf(i)));
                    inputs.Add(input);
                }

                temp.Add(inputs);
                XElement outputs = new XElement("Outputs");

                foreach (OutputPort i in Outputs)
                {
                    XElement output = i.GuiConfiguration;
                    output.Add(new XAttribute("Index", Outputs.IndexOf(i)));
                    outputs.Add(output);
                }

                temp.Add(outputs);
                return temp;
            }
            set
            {
                // The base setter runs first so TargetConfig is loaded before the index is taken
                // from TargetConfig.Number. Port elements are paired with existing ports purely by
                // order through Zip. Surplus elements or surplus ports on either side are left
                // untouched.
                base.GuiConfiguration = value;
                FunctionBlockIndex = TargetConfig.Number;

                XElement inputs = value.Element("Inputs");
                if (inputs != null)
                {
                    foreach (var input in inputs.Elements().Zip(Inputs, (x, i) => new {XElement = x, Input = i}))
                    {
                        input.Input.GuiConfiguration = input.XElement;
                    }
                }

                XElement outputs = value.Element("Outputs");
                if (outputs != null)
                {
                    foreach (var output in outputs.Elements().Zip(Outputs, (x, o) => new {XElement = x, Output = o}))
                    {
                        output.Output.GuiConfiguration = output.XElement;
                        // Shift binds tighter than &, so this tests one bit of the mask. With
                        // OutputMask 5 (binary 101), output index 2 gives 5 & 4 = 4, which is
                        // enabled, and index 1 gives 5 & 2 = 0, which is disabled. The negate mask
                        // is read the same way.
                        output.Output.IsEnabled = (TargetConfig.OutputMask & 1 << (int) output.Output.Index) > 0;
                        output.Output.IsInverted = (TargetConfig.NegateOuputMask & 1 << (int) output.Output.Index) > 0;
                    }
                }

                // Derived blocks react to the loaded configuration first. The layout is then
                // recomputed because enabled states may have changed.
                OnTargetConfigurationUpdated();
                OnNumberOfIOsChanged();
            }
        }

        public bool HasError => !Errors.IsOk();

        /// <summary>
        /// Assignments are ignored; the exposed ports are always the Inputs collection, and
        /// likewise Outputs for OutputPorts.
        /// </summary>
        public IEnumerable<IConfigurationItemInputPort> InputPorts
        {
            get { return Inputs; }
            set { }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.None), DisplayType(DisplayTypes.Collection, 100, ResourceName = "Inputs")]
        public ObservableCollection<InputPort> Inputs { get; set; }

        public IoTypes IoType { get; set; }

        private const int ControlWidth = 120;
        private bool myIsDragged;

        public bool IsDragged
        {
            get { return myIsDragged; }
            set
            {
                if (Equals(value, myIsDragged))
                {
                    return;
                }
                myIsDragged = value;
                OnPropertyChangedNotDirty("IsDragged");
            }
        }

        public virtual bool IsGroupable => true;

        [UsedImplicitly]
        public virtual bool IsLinked => false;

        private LogicPage myLogicPage;

        public LogicPage LogicPage
        {
            get { return myLogicPage; }
            // Moves the PropertyChanged subscription from the old page to the new one, so only the
            // current page's SystemName changes are forwarded.
            private set
            {
                if (myLogicPage == value)
                {
                    return;
                }
                if (myLogicPage != null)
                {
                    myLogicPage.PropertyChanged -= LogicPageOnPropertyChanged;
                }
                myLogicPage = value;
                myLogicPage.PropertyChanged += LogicPageOnPropertyChanged;
            }
        }

        public uint NegateOuputMask
        {
            get { return TargetConfig.NegateOuputMask; }
            set { TargetConfig.NegateOuputMask = value; }
        }

        public int NumberOfInputs
        {
            // Counts only enabled inputs. The setter enables inputs by their Index: with four
            // inputs and value 2, indices 0 and 1 become enabled and 2 and 3 disabled, then the
            // layout is redone.
            get { return Inputs.Count(a => a.IsEnabled); }
            protected set
            {
                foreach (var input in Inputs)
                {
                    SetInputEnabled(input.Index, input.Index < value);
                }
                OnNumberOfIOsChanged();
            }
        }

        public int NumberOfOutputs => Outputs.Count(a => a.IsEnabled);

        public uint OutputMask
        {
            get { return TargetConfig.OutputMask; }
            set { TargetConfig.OutputMask = value; }
        }

        public IEnumerable<IConfigurationItemOutputPort> OutputPorts
        {
            get { return Outputs; }
            set { }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.None), DisplayType(DisplayTypes.Collection, 101, ResourceName = "Outputs")]
        public ObservableCollection<OutputPort> Outputs { get; set; }

        public FlowDocument ParameterDescription => myFunctionBlockToolTip.ParameterDescription;

        /// <summary>
        /// Inputs come first, then outputs; Union also drops any port instance that appears twice.
        /// </summary>
        public IEnumerable<PortBase> Ports => Inputs.Union<PortBase>(Outputs);

        private Vector myPosition;

        [SerializationType]
        public Vector Position
        {
            get { return myPosition; }
            // AboutEquals skips tiny moves. Unlike most setters here, a real change raises the
            // dirty-marking notification, since position is saved.
            set
            {
                if (myPosition.AboutEquals(value))
                {
                    return;
                }
                myPosition = value;
                OnPropertyChanged("Position");
            }
        }

        [UsedImplicitly]
        public ICommand ResetPortAdornersCommand { get; }

        private Size mySize = Size.Empty;

        public Size Size
        {
            get { return mySize; }
            set
            {
                if (Equals(value, mySize))
                {
                    return;
                }
                mySize = value;
                OnPropertyChangedNotDirty("Size");
            }
        }

        /// <summary>
        /// Resolved through the page, so it needs LogicPage to be set.
        /// </summary>
        public override Station Station => LogicPage.Station;

        public int ZIndex => 1;

        #endregion
        #region public methods

        public virtual void AddedConnectionToPort(IPort connectedPort)
        {
        }

        /// <summary>
        /// Registers the block and its currently enabled ports in the logic view. It also
        /// subscribes to every port, so later enable or disable changes update the registry through
        /// PortOnPropertyChanged.
        /// </summary>
        public virtual void AddedToLogicPage(LogicPage logicPage)
        {
            LogicPage = logicPage;
            ProjectRegistry.Register(this, ViewType.Logic);
            foreach (PortBase port in Ports)
            {
                port.PropertyChanged += PortOnPropertyChanged;
                if (port.IsEnabled)
                {
                    ProjectRegistry.Register(port, ViewType.Logic);
                }
            }
        }

        public virtual MeldaRoError CanAddToLogicPage(bool isGroup, bool isAdded)
        {
            // The block limit is checked only when isAdded is true. With 300 blocks already on the
            // station the error text is returned; null means the block may be added.
            if (isAdded && !(myLogicPage.Station.NumberOfFunctionBlocks < 300))
            {
                return ErrorTypes.MaximumFunctionBlocksErrorText;
            }
            return null;
        }

        public bool CanBeCloned()
        {
            return true;
        }

        public void ChangeCpuModule(ICpuModule cpuModule)
        {
            // CpuUsage is this block type's execution time as a fraction of the engine's cycle
            // time. For example, 50 over 1000 gives 0.05. A null module leaves the previous value
            // in place.
            if (cpuModule != null)
            {
                LogicEngine logicEngine = cpuModule.LogicEngine;
                CpuUsage = (double) logicEngine.GetFunctionBlockExecutionTime(TargetConfig.FunctionBlockType)
                    / (double) logicEngine.GetFunctionBlockExecutionTime(FunctionBlockTypes.Cycle);
            }
        }

        public virtual ILogicItemWithSize Clone()
        {
            // A fresh instance of the runtime type is created, so its constructor rebuilds the
            // ports. Copied values are then laid over it. Ports are matched by position, and only
            // outputs also copy their enabled and inverted state. The layout and derived-block
            // hooks run last so the clone reflects the copied state.
            IFunctionBlock clone = (IFunctionBlock) Activator.CreateInstance(GetType());
            clone.TargetConfiguration = TargetConfiguration;
            clone.ElementType = ElementType;
            clone.TreeIcon = TreeIcon;
            clone.Position = Position;
            clone.TagName = TagName;
            clone.Factory = Factory;
            clone.HelpResourceName = HelpResourceName;
            foreach (var ports in Inputs.Zip(clone.Inputs, (oldPort, newPort) => new {OldPort = oldPort, NewPort = newPort}))
            {
                ports.NewPort.TagName = ports.OldPort.TagName;
            }
            foreach (var ports in Outputs.Zip(clone.Outputs, (oldPort, newPort) => new {OldPort = oldPort, NewPort = newPort}))
            {
                ports.NewPort.TagName = ports.OldPort.TagName;
                ports.NewPort.IsEnabled = ports.OldPort.IsEnabled;
                ports.NewPort.IsInverted = ports.OldPort.IsInverted;
            }
            clone.OnNumberOfIOsChanged();
            clone.OnTargetConfigurationUpdated();
            return clone;
        }

        public override void DeSelectAsCurrentConfigurationItem()
        {
            // A block that is still part of the page's multi-selection stays current, so
            // deselecting one item does not drop the group.
            if (!myLogicPage.SelectedItems.Contains(this))
            {
                base.DeSelectAsCurrentConfigurationItem();
            }
        }

        public void DraggedOver(IDropInfo dropInfo)
        {
            // Drag events over the block's adorner are rerouted to the page control, with
            // coordinates converted into page space so the page handler sees them as drops onto
            // itself.
            dropInfo.VisualTarget = LogicPage.Control;
            dropInfo.DropPosition = CalculateAdornerPositionToLogicPagePosition(dropInfo.DropPosition);
            myLogicPage.DragDrophandler.DraggedOver(dropInfo);
        }

        public void Dropped(IDropInfo dropInfo)
        {
            dropInfo.DropPosition = CalculateAdornerPositionToLogicPagePosition(dropInfo.DropPosition);
            myLogicPage.DragDrophandler.Dropped(dropInfo);
        }

        public override bool IsCpuIdSupported(int id)
        {
            return Factory.IsCpuIdSupported(id);
        }

        public virtual bool IsPortConnectionAllowed(IPort ownPort, IPort toPort)
        {
            // A port may connect to anything except a port whose provider's factory is motion
            // input hardware; derived blocks can narrow this further.
            return !(toPort.PortProvider?.Factory is IIoMotionInputHardware);
        }

        public virtual void OnInitialized()
        {
        }

        public void OnNumberOfIOsChanged()
        {
            // Enabled ports are placed first, then the height is derived. Rows are max(inputs,
            // outputs, 3), and the height is 20 per row plus one row. For example, 5 inputs and 2
            // outputs give 5 rows and height 120, while 1 input gives 3 rows and height 80.
            SetPortPositions(Inputs, true);
            SetPortPositions(Outputs, false);
            int numberOfItems = Math.Max(Math.Max(NumberOfInputs, NumberOfOutputs), 3);
            int functionBlockHeight = 20 * (numberOfItems + 1);
            // The first layout sets the full size with the fixed width. Later layouts let the page
            // resize only the height.
            if (Size.IsEmpty)
            {
                Size = new Size(ControlWidth, functionBlockHeight);
            }
            else
            {
                ResizeHeight(functionBlockHeight);
            }
        }

        public virtual void OnTargetConfigurationUpdated()
        {
        }

        public virtual void RemovedConnectionFromPort(IPort connectedPort)
        {
        }

        public virtual void RemovedFromLogicPage()
        {
            // Removal unregisters every port, enabled or not, and unsubscribes the handler added
            // in AddedToLogicPage so the ports stop updating the registry.
            ProjectRegistry.Remove(this, ViewType.Logic);
            foreach (PortBase port in Ports)
            {
                port.PropertyChanged -= PortOnPropertyChanged;
                ProjectRegistry.Remove(port, ViewType.Logic);
            }
        }

        public void ResizeHeight(double height)
        {
            myLogicPage.ResizeFunctionBlock(this, height);
        }

        public override void SelectAsCurrentConfigurationItem()
        {
            // The owning page is made the station's current page before base selection runs, so
            // selection handlers see the right page.
            myLogicPage.Station.CurrentLogicPage = LogicPage;
            base.SelectAsCurrentConfigurationItem();
        }

        public override void UpdateName()
        {
            base.UpdateName();
            foreach (PortBase port in Inputs.Union<PortBase>(Outputs))
            {
                port.UpdateName();
            }
        }

        #endregion

        private FunctionBlockErrorTypes myErrors;
        private readonly FunctionBlockToolTip myFunctionBlockToolTip;
        /// <summary>
        /// Combines the header with the block index, for example "AND" and 7 give "AND[7]".
        /// </summary>
        internal override string GetSystemName()
        {
            return $"{Header}[{FunctionBlockIndex}]";
        }
        #region constructor/destructor

        protected FunctionBlockViewModelBase()
        {
            // The enabled-port collections are mirrored into Children, so only enabled ports
            // appear as child items. The page is taken from the current project's current station,
            // so a current logic page must exist whenever a block is constructed. The CPU usage is
            // computed from that station's CPU module.
            myFunctionBlockToolTip = new FunctionBlockToolTip(this);
            ResetPortAdornersCommand = new RelayCommand(ResetPortAdorners);
            Inputs = new ObservableCollectionEx<InputPort>();
            Outputs = new ObservableCollectionEx<OutputPort>();
            myEnabledInputs.SynchronizeCollectionTo(Children);
            myEnabledOutputs.SynchronizeCollectionTo(Children);
            LogicPage = Project.CurrentProject.CurrentStation.CurrentLogicPage;
            ChangeCpuModule(LogicPage.Station.HardwareModules.CpuModule);
            IoType = IoTypes.Temporary;
            BaseType = BaseType.FunctionBlock;
        }

        #endregion

        #region other stuff

        /// <summary>
        /// These hold only enabled ports, kept sorted by pin bit position by the handler set up in
        /// RegisterPort.
        /// </summary>
        private readonly ObservableCollectionEx<InputPort> myEnabledInputs = new NotifyObservableCollection<InputPort>();
        private readonly ObservableCollectionEx<OutputPort>
            myEnabledOutputs = new NotifyObservableCollection<OutputPort>();

        protected void AddInput(string type, bool isEnabled = true, string icon = "", bool isInvertible = true)
        {
            // The nth call binds to the nth input of the target configuration, so derived blocks
            // must add inputs in target order and not exceed the target's input count.
            InputPort input = new InputPort(this, TargetConfig.Inputs[Inputs.Count])
            {
                IsEnabled = isEnabled,
                TreeIcon = icon,
                ElementType = type,
                IsInvertible = isInvertible
            };
            RegisterPort(input, myEnabledInputs);
            Inputs.Add(input);
        }

        protected void AddOutput(string type, bool isEnabled = true, string icon = "", bool isInvertible = true)
        {
            // Output pins are temporary IO addressed by the block index, with the bit position
            // equal to the output's position in Outputs.
            OutputPort output = new OutputPort(this, new IoPin(IoTypes.Temporary, FunctionBlockIndex, (uint) Outputs.Count))
            {
                IsEnabled = isEnabled,
                TreeIcon = icon,
                ElementType = type,
                IsInvertible = isInvertible
            };
            RegisterPort(output, myEnabledOutputs);
            Outputs.Add(output);
        }

        protected void AddToUndoManagerAndCompile<T>(string propertyName, T oldValue, T newValue, Action action)
        {
            // Uses the owning page's compiler, so the change is compiled after being recorded for
            // undo.
            AddToUndoManagerAndCompile(propertyName, oldValue, newValue, action, LogicPage.Compiler);
        }

        protected bool GetIsOutputEnabled(uint index)
        {
            // An index past the end yields false instead of throwing.
            return Outputs.Count > index && Outputs[(int) index].IsEnabled;
        }

        protected void SetInputEnabled(uint index, bool isEnabled)
        {
            // The index must lie within Inputs, and SetOutputEnabled likewise within Outputs.
            Inputs[(int) index].IsEnabled = isEnabled;
        }

        protected void SetOutputEnabled(uint index, bool isEnabled)
        {
            Outputs[(int) index].IsEnabled = isEnabled;
        }

        private Point CalculateAdornerPositionToLogicPagePosition(Point dropPosition)
        {
            // Converts a point relative to the port adorner into page coordinates: adorner offset
            // plus block position, shifted right by the block width and up by the adorner height.
            // For example, a drop at (5,5) with offset (0,0), position (100,200), width 120 and
            // adorner height 40 maps to (225,165).
            return dropPosition + AdornerOffset + Position + new Vector(Size.Width, -AdornerSize.Height);
        }

        private void LogicPageOnPropertyChanged(object sender,
            PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only SystemName is forwarded, because the block's system name is derived through the
            // page.
            if (propertyChangedEventArgs.PropertyName == "SystemName")
            {
                OnPropertyChangedNotDirty("SystemName");
            }
        }

        private void PortOnPropertyChanged(object sender,
            PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Keeps the logic-view registry limited to enabled ports: enabling registers the port
            // and disabling removes it.
            if (propertyChangedEventArgs.PropertyName == "IsEnabled")
            {
                IConfigurationItemPort port = (IConfigurationItemPort) sender;
                if (port.IsEnabled)
                {
                    ProjectRegistry.Register(port, ViewType.Logic);
                }
                else
                {
                    ProjectRegistry.Remove(port, ViewType.Logic);
                }
            }
        }

        private void RegisterPort<T>(T port, Collection<T> enabledPorts)
            where T : PortBase
        {
            // Inserts a newly enabled port before the first enabled port with a higher bit
            // position, keeping the collection sorted. For example, with enabled bits 0 and 3,
            // enabling bit 2 finds bit 3 at index 1 and inserts there, giving 0, 2, 3. If no
            // higher bit exists, IndexOf returns -1 and the port is appended.
            port.AddPropertyChangedHandler("IsEnabled", () =>
            {
                if (port.IsEnabled)
                {
                    T firstEnabledPortThatIsNeededAfterNewPort = enabledPorts.FirstOrDefault(p => p.IoPin.BitPosition > port.IoPin.BitPosition);
                    int index = enabledPorts.IndexOf(firstEnabledPortThatIsNeededAfterNewPort);
                    if (index == -1)
                    {
                        index = enabledPorts.Count;
                    }
                    enabledPorts.Insert(index, port);
                }
                else
                {
                    enabledPorts.Remove(port);
                }
            });
        }

        private void ResetPortAdorners(object o)
        {
            // Resets the adorner of every port, enabled or disabled.
            foreach (PortBase port in Ports)
            {
                port.Adorner.Reset();
            }
        }

        /// <summary>
        ///     Set the Port Positions on a FunctionBlockViewModel
        /// </summary>
        /// <param name="viewModel">Ports of the FunctionBlockViewModel that are placed</param>
        /// <param name="isInput">Determines if the ports are input or output</param>
        private void SetPortPositions(IEnumerable<PortBase> viewModel, bool isInput)
        {
            // Disabled ports get no new position. The vertical offset is 10·(2·slot+1), so slots
            // 0, 1 and 2 sit at 10, 30 and 50. Inputs sit at x 0 and outputs at 120 − 30 = 90.
            List<PortBase> portCollection = viewModel.Where(port => port.IsEnabled).ToList();

            if (portCollection.Any())
            {
                // Anonymous method assigning a position to a specific port.
                var setPosition = new Action<int, int>((port, index) =>
                {
                    portCollection[port].PortProviderOffsetPosition =
                        new Point(isInput ? 0 : ControlWidth - 30,
                            10 * (2 * index + 1)); // (Positions are saved in the Position for the Port classes, not FunctionBlock classes)
                });

                int count = portCollection.Count;
                // A single port takes the middle of the three minimum slots (y 30), and two ports
                // take the outer slots (10 and 50). Three or more fill consecutive slots from the
                // top.
                switch (count)
                {
                    case 1:
                        setPosition(0, 1);
                        break;
                    case 2:
                        setPosition(0, 0);
                        setPosition(1, 2);
                        break;
                    default:
                        for (int i = 0; i < count; ++i)
                        {
                            setPosition(i, i);
                        }
                        break;
                }
            }
        }

        #endregion
    }
}
