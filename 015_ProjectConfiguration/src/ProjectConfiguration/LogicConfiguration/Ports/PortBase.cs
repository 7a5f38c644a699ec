/*
 * Models a connection point on a logic page item, its port provider. It keeps the connections it
 * takes part in, together with an observable list of the port at the other end of each, and
 * reports every addition and removal to the provider. Its canvas Position is derived from the
 * provider's position plus an offset, and it is recomputed whenever the provider reports a
 * Position change. As a drag source it puts itself into the drag data and selects itself in
 * PortConnectionSelector. As a drop target it can swap the drag data for a DragOverConnection that
 * describes a hardware item to wire up, and on a drop it asks the current logic page to add a
 * connection. An optional IoPin links the port to IO configuration through the enabled, inverted
 * and safe states.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MeldaRo.Gui.Interfaces;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.Ports
{
    [ConfigurationTag("Port")]
    public abstract class PortBase : ConfigurationItemBase, IPort, IConfigurationItemPort, IDragSource, IDropTarget
    {
        /// <summary>
        /// Holds the state of a hardware item being dragged onto ports. DraggedOver creates it and
        /// moves Port along as the pointer passes over other ports. Dispose clears the item's
        /// IsDragged flag and the current port's highlight, so both ConfigurationItem and Port must
        /// be set.
        /// </summary>
        public sealed class DragOverConnection : IDisposable
        {
            public ILogicConfigurationItemHardware ConfigurationItem { get; set; }
            public IConfigurationItemIo ConfigurationItemIo { get; set; }
            public IPort Port { get; set; }
            public Vector? Position { get; set; }

            public void Dispose()
            {
                ConfigurationItem.IsDragged = false;
                Port.Highlight = false;
            }
        }

        public const double ControlWidth = 30;
        /// <summary>
        /// Half of this value is the vertical offset used by UpdatePosition.
        /// </summary>
        public const double ControlHeight = 20;
        /// <summary>
        /// Holds one entry per connection, the far-end port. AddConnection and RemoveConnection
        /// keep it in step with myConnections.
        /// </summary>
        private readonly ICollectionChanged<IConfigurationItemPort> myConfigurationItemPorts = new ObservableCollectionEx<IConfigurationItemPort>();
        private readonly List<IConnection> myConnections = new List<IConnection>();
        private bool myHighlight;
        private bool myIsActive;
        private bool myIsConnectionAllowed;
        private bool myIsForced;
        private bool myIsInvertible;
        private IPortProvider myPortProvider;
        private Point myPortProviderOffsetPosition;
        private Vector myPosition;

        /// <summary>
        /// Setting PortProvider subscribes to the provider's change events. Index stays 0 when no
        /// pin is given.
        /// </summary>
        protected PortBase(IConfigurationItemPortProvider portProvider, IoPin ioPin)
        {
            // The reset is offered only while the tag name is editable.
            ResetPortAdornersCommand = new RelayCommand(o => Adorner.Reset(), o => IsTagNameEditable);
            InvertCommand = new RelayCommand(o => IsInverted = !IsInverted, o => IsInvertible);
            IsInvertible = true;
            ElementType = "Port";
            PortProvider = portProvider;
            if (ioPin != null)
                Index = ioPin.BitPosition;
            IoPin = ioPin;
            BaseType = BaseType.Port;
        }

        public PortAdorner Adorner { get; protected set; }

        [SerializationType]
        public Vector AdornerOffset
        {
            // Forwards to Adorner, which a subclass has to assign before this is read or
            // serialized.
            get { return Adorner.Offset; }
            set { Adorner.Offset = value; }
        }

        public virtual bool CanAddConnection
        {
            get { return true; }
        }

        [UsedImplicitly]
        public abstract bool IsInput { get; }

        public ICollectionChanged<IConfigurationItemPort> ConfigurationItemPorts
        {
            get { return myConfigurationItemPorts; }
        }

        public ReadOnlyCollection<IConnection> Connections
        {
            // The wrapper is a view of the live list, so callers see later changes but cannot make
            // any.
            get { return myConnections.AsReadOnly(); }
        }

        public bool Highlight
        {
            get { return myHighlight; }
            set
            {
                if (value.Equals(myHighlight))
                    return;

                myHighlight = value;
                OnPropertyChangedNotDirty();
            }
        }

        public uint Index { get; private set; }

        public ICommand InvertCommand { get; private set; }

        public IoPin IoPin { get; set; }

        public virtual bool IsActive
        {
            get { return myIsActive; }
            set
            {
                if (value.Equals(myIsActive))
                    return;

                myIsActive = value;
                OnPropertyChangedNotDirty();
            }
        }

        public bool IsConnectionAllowed
        {
            get { return myIsConnectionAllowed; }
            set
            {
                if (value.Equals(myIsConnectionAllowed))
                    return;

                myIsConnectionAllowed = value;
                OnPropertyChangedNotDirty();
            }
        }

        public bool IsDragged { get; set; }

        public bool IsEnabled
        {
            // A port without a pin counts as enabled, and a port is disabled exactly when its pin
            // type is Invalid.
            get { return IoPin == null || IoPin.IoType != IoTypes.Invalid; }
            set
            {
                if (!value)
                {
                    // Disabling marks the pin Invalid and removes every connection of this port
                    // from its logic page.
                    if (IoPin != null && IoPin.IoType != IoTypes.Invalid)
                    {
                        IoPin.IoType = IoTypes.Invalid;
                        RemovePort();
                        OnPropertyAndProjectCrcChanged();
                    }
                }
                else
                {
                    // Re-enabling copies the provider's IoType back onto the pin, but it does not
                    // restore connections that were removed on disabling.
                    if (IoPin != null && IoPin.IoType != ((IConfigurationItemPortProvider) myPortProvider).IoType)
                    {
                        IoPin.IoType = ((IConfigurationItemPortProvider) myPortProvider).IoType;
                        OnPropertyAndProjectCrcChanged();
                    }
                }
            }
        }

        public virtual bool IsForced
        {
            get { return myIsForced; }
            set
            {
                if (value.Equals(myIsForced))
                    return;

                myIsForced = value;
                OnPropertyChangedNotDirty();
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Advanced, 0)]
        [DisplayType(alwaysDisplayName: true, VisibleBinding = "IsInvertible")]
        public bool IsInverted
        {
            // Clearing IsInvertible hides an inversion without clearing IoPin.Invert, so the
            // inversion shows again if the port becomes invertible once more.
            get { return IoPin != null && IoPin.Invert && IsInvertible; }
            set
            {
                // The change goes through the undo manager with the old and new values and uses
                // the compiler of the provider's logic page, so the provider has to be on a page.
                this.AddToUndoManagerAndCompile("IsInverted", IsInverted, value,
                                                () =>
                                                {
                                                    IoPin.Invert = value;
                                                    OnPropertyAndProjectCrcChanged();
                                                },
                                                FunctionBlock.LogicPage.Compiler);
            }
        }

        public bool IsInvertible
        {
            get { return myIsInvertible; }
            set
            {
                if (value.Equals(myIsInvertible))
                    return;

                myIsInvertible = value;
                UpdateName();
                OnPropertyChanged();
            }
        }

        public bool IsSafePort
        {
            get
            {
                bool result;
                // When the provider's Factory is a ConfigurationItemIo, that item decides.
                // Otherwise a port without a pin is safe, and one with a pin is safe only if the
                // pin IsSafe and the port is not IsShownAsUnsafe. For example, a safe pin shown as
                // unsafe gives false.
                var configurationItemIo = ((ICreatedRepositoryItem) PortProvider).Factory as ConfigurationItemIo;
                if (configurationItemIo != null)
                {
                    result = configurationItemIo.IsSafePort;
                }
                else
                {
                    result = IoPin == null || (IoPin.IsSafe && !IsShownAsUnsafe);
                }
                return result;
            }
        }

        public virtual int NumberOfConnections
        {
            get { return myConnections.Count; }
        }

        [UsedImplicitly]
        public string PortIcon
        {
            // The default "PortIcon" maps to an empty string, so only an icon other than the
            // default is returned.
            get { return TreeIcon == "PortIcon" ? string.Empty : TreeIcon; }
        }

        public IConfigurationItemPortProvider PortProvider
        {
            get { return (IConfigurationItemPortProvider) myPortProvider; }
            private set
            {
                // The subscription lets OnPropertyChanged follow the provider's Position and
                // SystemName. The setter is private and is called only from the constructor.
                myPortProvider = (IPortProvider) value;
                ((INotifyPropertyChanged) myPortProvider).PropertyChanged += OnPropertyChanged;
                OnPropertyAndProjectCrcChanged();
            }
        }

        public Point PortProviderOffsetPosition
        {
            get { return myPortProviderOffsetPosition; }
            set
            {
                // Changes within AboutEquals' 0.1 tolerance are ignored, which also skips the
                // position update and the rerouting.
                if (myPortProviderOffsetPosition.AboutEquals(value, 0.1))
                    return;

                myPortProviderOffsetPosition = value;
                UpdatePosition();
                // Connection routes are recalculated only after the project has initialized and
                // only while the provider sits on a logic page.
                if (Project.CurrentProject.IsInitialized)
                    if (((ILogicPageItem) PortProvider).LogicPage != null)
                        LogicPage.CalculateRoutingFor(Connections);
                OnPropertyChanged();
            }
        }

        public Vector Position
        {
            get { return myPosition; }
            set
            {
                if (value.AboutEquals(myPosition, 0.1))
                    return;

                myPosition = value;
                OnPropertyChangedNotDirty();
            }
        }

        [UsedImplicitly]
        public ICommand ResetPortAdornersCommand { get; private set; }

        public int ZIndex
        {
            // Constant, so every port has the same stacking order.
            get { return 1; }
        }

        /// <summary>
        /// The same object as PortProvider, viewed as a logic page item so that its page can be
        /// reached.
        /// </summary>
        private ILogicPageItem FunctionBlock
        {
            get { return (ILogicPageItem) PortProvider; }
        }

        /// <summary>
        /// A connection that is already in the list is ignored. For a connection A→B added to B,
        /// Sink is this, so the far port is the Source A; that is the port recorded and reported to
        /// the provider.
        /// </summary>
        public void AddConnection(IConnection connection)
        {
            if (myConnections.Contains(connection))
                return;

            myConnections.Add(connection);
            IPort port = connection.Sink != this ? connection.Sink : connection.Source;
            myConfigurationItemPorts.Add((IConfigurationItemPort) port);
            myPortProvider.AddedConnectionToPort(port);
        }

        public void DraggedOver(IDropInfo dropInfo)
        {
            // A port being dragged over this one gets the line adorner. It gets the highlight and
            // the Move effect only when a connection is allowed.
            if (dropInfo.Data is IConfigurationItemPort)
            {
                // The adorner type is resolved by name from the Gui assembly at run time.
                dropInfo.DropTargetAdorner = Type.GetType("MeldaRo.Gui.Tools.DragDrop.DropTargetLineAdorner, Gui");
                if (IsConnectionAllowed)
                {
                    Highlight = true;
                    dropInfo.Effects = DragDropEffects.Move;
                }
            }
            var dragOverConnection = dropInfo.DragInfo.Data as DragOverConnection;
            if (dragOverConnection != null)
            {
                // An ongoing hardware drag moves to this port only if the port belongs to another
                // provider and the selector accepts the link. The previous port then loses its
                // highlight.
                if (dragOverConnection.ConfigurationItem != PortProvider &&
                    PortConnectionSelector.TryToConnect(dragOverConnection.ConfigurationItem.Port, this))
                {
                    dragOverConnection.Port.Highlight = false;
                    dragOverConnection.Port = this;
                    dropInfo.DragInfo.VisualSource = dropInfo.VisualTarget;
                    dropInfo.DropTargetAdorner = Type.GetType("MeldaRo.Gui.Tools.DragDrop.DropTargetLineAdorner, Gui");
                }
            }
            else
            {
                // Without an ongoing hardware drag, a candidate hardware item comes either
                // directly from the project drag data or from an IO container.
                ILogicConfigurationItemHardware configurationItem = null;
                IConfigurationItemIo ioConfigurationItem = null;
                var data = dropInfo.Data as ProjectDragData;
                if (data != null)
                {
                    configurationItem = data.ConfigurationItem as ILogicConfigurationItemHardware;
                    if (configurationItem == null)
                    {
                        var ioContainer = data.ConfigurationItem as IConfigurationItemIoContainer;
                        if (ioContainer != null)
                            foreach (IConfigurationItemIo ioConfigurationItem1 in ioContainer.HardwarePortProviders)
                            {
                                // A new hardware instance is created for each IO port provider in
                                // turn, and the first one the selector can connect is kept.
                                var ioConfigurationItemHardware =
                                    ((ILogicConfigurationItemHardware) ((IRepositoryItem) ioConfigurationItem1).NewInstance(true));
                                if (PortConnectionSelector.TryToConnect(ioConfigurationItemHardware.Port, this))
                                {
                                    configurationItem = ioConfigurationItemHardware;
                                    ioConfigurationItem = ioConfigurationItem1;
                                    break;
                                }
                            }
                    }
                }
                Vector? position = null;
                var selectedItems = dropInfo.DragInfo.Data as List<LogicPage.LogicItemWithPosition>;
                // A single selected item on the page replaces any candidate from above and
                // supplies its position. Selections of more than one item are ignored here.
                if (selectedItems != null && 1 == selectedItems.Count)
                {
                    configurationItem = selectedItems[0].ConfigurationItem as ILogicConfigurationItemHardware;
                    position = selectedItems[0].Position;
                }
                // The candidate must not be this port's own provider, and the selector must accept
                // the link. Only then is the drag data replaced so that later moves and the drop
                // see a DragOverConnection.
                if (configurationItem != null && configurationItem != PortProvider &&
                    PortConnectionSelector.TryToConnect(configurationItem.Port, this))
                {
                    dropInfo.DragInfo.Data = new DragOverConnection
                        {
                            ConfigurationItem = configurationItem,
                            ConfigurationItemIo = ioConfigurationItem,
                            Position = position,
                            Port = this
                        };
                    dropInfo.DragInfo.VisualSource = dropInfo.VisualTarget;
                    dropInfo.DropTargetAdorner = Type.GetType("MeldaRo.Gui.Tools.DragDrop.DropTargetLineAdorner, Gui");
                }
            }
        }

        /// <summary>
        /// Only a PortBase, as placed in the drag data by StartDrag, triggers a connection. It is
        /// added on the current station's current logic page with this port first and the dragged
        /// port second.
        /// </summary>
        public void Dropped(IDropInfo dropInfo)
        {
            var portDrop = dropInfo.Data as PortBase;
            if (portDrop != null)
            {
                Project.CurrentProject.CurrentStation.CurrentLogicPage.AddConnection(this, portDrop);
                dropInfo.Effects = DragDropEffects.All;
            }
        }

        /// <summary>
        /// Ends the drag on the source side by clearing the selector's selection.
        /// </summary>
        public void Dropped(IDragInfo dragInfo)
        {
            PortConnectionSelector.Deselect();
        }

        /// <summary>
        /// Mirrors AddConnection: the far-end port is found the same way, then removed and reported
        /// to the provider.
        /// </summary>
        public void RemoveConnection(IConnection connection)
        {
            myConnections.Remove(connection);
            IPort port = connection.Sink != this ? connection.Sink : connection.Source;
            myConfigurationItemPorts.Remove((IConfigurationItemPort) port);
            myPortProvider.RemovedConnectionFromPort(port);
        }

        /// <summary>
        /// The provider's page becomes the station's current page before the base selection runs,
        /// so the port is selected on the page that shows it.
        /// </summary>
        public override void SelectAsCurrentConfigurationItem()
        {
            FunctionBlock.LogicPage.Station.CurrentLogicPage = FunctionBlock.LogicPage;
            base.SelectAsCurrentConfigurationItem();
        }

        /// <summary>
        /// A port that cannot take more connections starts no drag.
        /// </summary>
        public void StartDrag(IDragInfo dragInfo)
        {
            if (CanAddConnection)
            {
                dragInfo.Data = this;
                dragInfo.Effects = DragDropEffects.Move;
                PortConnectionSelector.Select(this);
            }
        }

        public override string ToString()
        {
            return IoPin != null ? IoPin.ToString() : string.Empty;
        }

        /// <summary>
        /// Ports whose tag name is not editable have an empty name.
        /// </summary>
        internal override string GetName()
        {
            return IsTagNameEditable ? base.GetName() : string.Empty;
        }

        /// <summary>
        /// Tracks every port that is, or later becomes, a far end in ConfigurationItemPorts,
        /// attaching PortOnPropertyChanged on add and detaching it on remove, so this port follows
        /// their IsActive state.
        /// </summary>
        internal void GetsActiveIfConnectedPortIsActive()
        {
            ConfigurationItemPorts.OnUpdateCollection(port => port.PropertyChanged += PortOnPropertyChanged,
                                                      port =>
                                                      port.PropertyChanged -= PortOnPropertyChanged,
                                                      true
                );
        }

        /// <summary>
        /// Builds "provider.Header"; for example provider "FB1" and header "In1" give "FB1.In1".
        /// Without a provider the result starts with a bare dot.
        /// </summary>
        internal override string GetSystemName()
        {
            string systemName = string.Empty;
            if (PortProvider != null)
            {
                systemName = ((ConfigurationItemBase) PortProvider).GetSystemName();
            }

            return string.Format("{0}.{1}", systemName, Header);
        }

        /// <summary>
        /// Handles changes of the provider: a Position change moves the port, and a SystemName
        /// change is passed on because the port's system name contains the provider's.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Position")
                UpdatePosition();

            if (e.PropertyName == "SystemName")
                OnPropertyChangedNotDirty("SystemName");
        }

        /// <summary>
        /// Copies a connected port's IsActive onto this port.
        /// </summary>
        private void PortOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "IsActive")
            {
                var port = (IConfigurationItemPort) sender;
                if (IsActive != port.IsActive)
                {
                    IsActive = port.IsActive;
                }
            }
        }

        /// <summary>
        /// Removes all of this port's connections from the provider's logic page.
        /// </summary>
        private void RemovePort()
        {
            FunctionBlock.LogicPage.RemoveConnectionsForPort(this);
        }

        private void UpdatePosition()
        {
            // Inputs sit 5 units from the provider's left edge and outputs 25 units, vertically
            // centred at 10. For example, provider (100,50) with offset (0,20) places an input at
            // (105,80).
            double offsetX = IsInput ? 5 : 25;
            const double offsetY = ControlHeight/2;
            Position = (Vector) (((IConfigurationItemLogic) myPortProvider).Position + myPortProviderOffsetPosition +
                                             new Vector(offsetX, offsetY));
        }
    }
}
