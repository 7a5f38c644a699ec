/*
 * Represents a hardware input or output as a fixed-size item on a logic page, backed by a
 * repository item held as its ILogicItemFactory. Setting Factory subscribes to the factory's
 * property changes, refreshes the name and raises a project change. After that, Name or TagName
 * changes are copied across, and any factory change rechecks IsSafePort. AddedToLogicPage and
 * RemovedFromLogicPage register and unregister this item with the factory, and GuiConfiguration
 * saves and restores the position and the port's own GUI XML.
 */
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools;
using System.Collections.ObjectModel;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using System.Windows;
using System.ComponentModel;


namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    [ConfigurationTag("HardwareItem")]
    [UserControlView("MeldaRo.Gui.UserControls.LogicIoCustomControl, Gui")]
    public abstract class HardwareItemLogic : ConfigurationItemBase, ILogicConfigurationItemHardware
    {
        public Size Size { get; } = new Size(200, 20);
        private bool myIsDragged;
        private Vector myPosition;

        public abstract IPort Port { get; }

        #region Implementation of CanBeCloned()

        public abstract bool CanBeCloned();
        #endregion

        protected HardwareItemLogic()
        {
            Inputs = new ObservableCollection<InputPort>();
            Outputs = new ObservableCollection<OutputPort>();
        }


        public bool IsInput { get; protected set; }

        public bool CanBeDispersed => false;

        public bool CanBeGrouped => false;

        /// <summary>
        /// Simulation is refused only when the factory is motion input hardware.
        /// </summary>
        public bool CanBeSimulated => !(Factory is IIoMotionInputHardware);

        [SerializationType]
        public virtual IRepositoryItem Factory
        {
            get { return FactoryLogic; }
            set
            {
                // The cast through object throws InvalidCastException for a repository item that
                // is not an ILogicItemFactory. A null value fails at the subscription on the next
                // line.
                FactoryLogic = (ILogicItemFactory)(object)value;
                FactoryLogic.PropertyChanged += FactoryOnPropertyChanged;
                UpdateName();
                OnPropertyAndProjectCrcChanged(nameof(Factory));
            }
        }

        public override XElement GuiConfiguration
        {
            get
            {
                var guiConfiguration = base.GuiConfiguration;
                // Invariant culture keeps the number format fixed, so Vector.Parse in the setter
                // reads back the same text whatever the machine's locale.
                guiConfiguration.Add(new XAttribute(nameof(Position), Position.ToString(CultureInfo.InvariantCulture)));
                guiConfiguration.Add(((IConfigurationItem)Port).GuiConfiguration);
                return guiConfiguration;
            }
            set
            {
                base.GuiConfiguration = value;
                // A missing Position attribute makes Attribute return null and the .Value access
                // throw. The port's XML is then read from a child element named Port.
                Position = Vector.Parse(value.Attribute(nameof(Position)).Value);
                ((IConfigurationItem)Port).GuiConfiguration = value.Element(nameof(Port));
            }
        }

        public System.Collections.Generic.IEnumerable<IConfigurationItemInputPort> InputPorts
        {
            get { return Inputs; }
            // Assignments are ignored; the property always exposes the live Inputs collection.
            set { }
        }

        public virtual ObservableCollection<InputPort> Inputs { get; private set; }

        [UsedImplicitly]
        public IoTypes IoType { get; set; }

        /// <summary>
        /// Tells whether this logick item is Being dragged by the user.
        /// </summary>
    
        public bool IsDragged
        {
            get { return myIsDragged; }
            set
            {
                // Setting the same value raises nothing. A real change notifies through
                // OnPropertyChangedNotDirty, not through OnPropertyChanged as Position does.
                if (value.Equals(myIsDragged)) return;
                myIsDragged = value;
                OnPropertyChangedNotDirty(nameof(IsDragged));
            }
        }

        public virtual bool? IsSafePort
        {
            get { return Port.IsSafePort; }
            // Assignments are ignored; the value always comes from Port.
            set { }
        }

        public LogicPage LogicPage { get; private set; }

        public System.Collections.Generic.IEnumerable<IConfigurationItemOutputPort> OutputPorts
        {
            get { return Outputs; }
            set { }
        }

        public ObservableCollection<OutputPort> Outputs { get; private set; }

        /// <summary>
        /// Union lists inputs first, then outputs, and drops duplicates by default equality.
        /// </summary>
        public System.Collections.Generic.IEnumerable<PortBase> Ports => Inputs.Union((System.Collections.Generic.IEnumerable<PortBase>)Outputs);

        /// <summary>
        /// The position in the <see cref="LogicPage"/>.
        /// </summary>
  
        public Vector Position
        {
            get { return myPosition; }
            set
            {
                myPosition = value;
                OnPropertyChanged(nameof(Position));
            }
        }

        /// <summary>
        /// Used to determine whether the <see cref="Position"/> of this item is in front of the other items.
        /// </summary>
        public int ZIndex{get { return 1; }}


        protected ILogicItemFactory FactoryLogic { get; private set; }

        /// <summary>
        /// Called when the port of the hardware item is connected.
        /// </summary>
        /// <param name="connectedPort"></param>
        public void AddedConnectionToPort(IPort connectedPort)
        {
        }

        /// <summary>
        /// Called when a <see cref="HardwareItemLogic"/> is added to a <see cref="LogicPage"/>.
        /// </summary>
        /// <param name="logicPage"></param>
        public virtual void AddedToLogicPage(LogicPage logicPage)
        {
            LogicPage = logicPage;
            // The page is stored before registration. RemovedFromLogicPage undoes only the
            // registration and leaves LogicPage set.
            FactoryLogic.AddConfigurationItemLogic(this);
        }

        public virtual MeldaRoError CanAddToLogicPage(bool isGroup, bool isAdded)
        {
            // Null means the add is allowed. Only a group add is rejected, with an error built
            // from Header.
            if (!isGroup) return null;
            return MeldaRoError.Create(ErrorTypes.GroupLogicPageAddErrorText, Header);
        }

        public virtual ILogicItemWithSize Clone()
        {
            // NewInstance(true) must return an IPortProvider or the cast throws. A null result
            // skips the copy and is returned as null; otherwise the element type, tree icon and
            // position are copied onto the new item.
            var newItem = (IPortProvider)Factory.NewInstance(true);
            if (newItem != null)
            {
                newItem.ElementType = ElementType;
                newItem.TreeIcon = TreeIcon;
                newItem.Position = Position;
            }
            return newItem;
        }


        public bool IsPortConnectionAllowed(IPort ownPort, IPort toPort)
        {
            // Connections to a port whose provider's factory is motion input hardware are refused.
            // A port without a provider yields null here, and the connection is allowed.
            return !(((IConfigurationItemPort)toPort).PortProvider?.Factory is IIoMotionInputHardware);
        }

        public void OnNumberOfIOsChanged()
        {
        }

        /// <summary>
        /// Called when the port of the hardware item is unconnected/disconnected.
        /// </summary>
        /// <param name="connectedPort"></param>
        public void RemovedConnectionFromPort(IPort connectedPort)
        {
        }

        /// <summary>
        /// Called when a <see cref="HardwareItemLogic"/> is removed from the <see cref="LogicPage"/>.
        /// </summary>
        public virtual void RemovedFromLogicPage()
        {
            FactoryLogic.RemoveConfigurationItemLogic(this);
        }

        public override void SelectAsCurrentConfigurationItem()
        {
            // Switches the station to this item's page before the base selection runs. LogicPage
            // stays null until AddedToLogicPage, so calling this earlier throws.
            LogicPage.Station.CurrentLogicPage = LogicPage;
            base.SelectAsCurrentConfigurationItem();
        }

        internal override string GetName()
        {
            // Returns an empty string while no factory is set.
            return FactoryLogic?.Name ?? string.Empty;
        }

        private void FactoryOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // A Name or TagName change copies the factory's TagName and refreshes the name.
            if (nameof(ITreeViewItem.Name).Equals(propertyChangedEventArgs.PropertyName) || nameof(ITreeViewItem.TagName).Equals(propertyChangedEventArgs.PropertyName))
            {
                TagName = FactoryLogic.TagName;
                UpdateName();
            }
            // This check runs for every factory property change. myIsSafePort holds the last value
            // seen and starts true, so a port that first reports true raises nothing. A change to
            // false stores false and notifies, while null is skipped.
            if (IsSafePort == null || myIsSafePort == IsSafePort) return;
            myIsSafePort = IsSafePort.Value;
            OnPropertyChangedNotDirty(nameof(IsSafePort));
        }

        private bool myIsSafePort = true;
    }
}
