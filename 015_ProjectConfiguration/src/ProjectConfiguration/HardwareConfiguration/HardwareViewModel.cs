/*
 * Keeps the ordered list of hardware modules for one station and decides where new modules may go
 * and in which slot. CanModuleAddedToStation limits which modules may be added, and GetInsertIndex
 * aims for the order CPU first, then gateways, then IO modules, then dummy modules. Adds reach
 * AddItem either through an undo item or directly, removals go through RemoveItem, and drag moves
 * go through MoveElement. Every change to Modules runs HardwareModuleOnCollectionChanged, which
 * renumbers all modules and marks the project dirty. CheckNumberOfConfigurationItems tells the
 * station which module kinds may still be added.
 */
#region using

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using MeldaRo.Global.Contracts.GUI.Extensions;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Undo;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Undo;
using Logger = NLog.Logger;

#endregion

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    public sealed class HardwareViewModel : IDropTarget
    {
        #region Fields

        /// <summary>
        /// Starting values for the ids handed out in HardwareModuleOnCollectionChanged: the CPU
        /// always gets this id, gateways count up from GatewayModuleId, IO modules from IoModuleId
        /// and dummies from DummyModuleId.
        /// </summary>
        internal const int CpuModuleId = 0;
        internal const int DummyModuleId = 15;
        internal const int GatewayModuleId = 13;
        /// <summary>
        /// Gateways and IO modules are limited separately by MaxNumberOfGatewayModules and
        /// MaxNumberOfIoModules.
        /// </summary>
        internal const int MaxNumberOfCpuIoModules = 13;
        internal const int MaxNumberOfGatewayModules = 2;
        private const int IoModuleId = 1;
        private const int MaxNumberOfIoModules = 12;
        private static readonly Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly Station myStation;
        /// <summary>
        /// Backing field for CpuModule; it is set in AddItem when a CPU is inserted and cleared in
        /// RemoveItem when that CPU is removed.
        /// </summary>
        private ICpuModule myCpuModule;

        #endregion
        public HardwareViewModel(Station station)
        {
            // Modules may only be added after a CPU exists. The station receives the allow flags
            // from CheckNumberOfConfigurationItems and supplies the port providers that a new CPU
            // may conflict with.
            myStation = station;

            Modules = new ObservableCollectionEx<IHardwareModule>();
            // Subscribing here means every insert, removal or move renumbers all module ids. This
            // includes undo and redo.
            Modules.CollectionChanged += HardwareModuleOnCollectionChanged;
        }

        #region Properties

        /// <summary>
        /// Raised with the old CPU and then the new one; either may be null when a CPU is added to
        /// or removed from the station.
        /// </summary>
        public event Action<ICpuModule, ICpuModule> CpuModuleChanged;

        public ICpuModule CpuModule
        {
            get
            {
                return myCpuModule;
            }
            private set
            {
                // Setting the same CPU again raises no event, so listeners only see real changes.
                if (Equals(value, myCpuModule))
                {
                    return;
                }

                ICpuModule oldValue = myCpuModule;

                myCpuModule = value;

                if (CpuModuleChanged != null)
                {
                    CpuModuleChanged(oldValue, myCpuModule);
                }

            }
        }
        #endregion

        #region public

        public ICollectionChanged<IHardwareModule> Modules
        {
            get;
            private set;
        }

        #endregion

        #region internal

        public static bool IsCpuModuleId(int moduleId)
        {
            return moduleId == CpuModuleId;
        }

        /// <summary>
        /// Adds a module at its standard position. For a CPU, the logic blocks that the CPU does
        /// not support are listed first, and the user must confirm with OK before those blocks are
        /// removed.
        /// </summary>
        public void AddHardwareModule(IConfigurationItemHardware item)
        {
            bool canModuleAddedToStation = CanModuleAddedToStation(item);
            var module = item as ICpuModule;
            IList<IPortProvider> conflictingPortProviders = null;

            if (canModuleAddedToStation && module != null)
            {
                // Only a CPU that passed CanModuleAddedToStation is checked here, so
                // conflictingPortProviders stays null for every other module type.
                conflictingPortProviders = myStation.Logic.GetPortProvidersThatAreNotSupportedBy(module);

                if (conflictingPortProviders.Any())
                {
                    canModuleAddedToStation =
                        MeldaRoError.Create(
                            ErrorTypes.CpuIncompatibleFunctionBlock,
                            string.Join("\n", conflictingPortProviders.Select(element => element.Factory.Name).Distinct()), module.Header)
                                      .Show() == MessageBoxResult.OK;
                }

            }

            if (canModuleAddedToStation)
            {
                // Removing the conflicting port providers and adding the module share one
                // disposable undo collection, so that a single undo step covers both.
                using (UndoManager.Current.CreateDisposableCollection())
                {
                    myStation.Logic.RemovePortProviders(conflictingPortProviders);
                    AddModule(item);
                }
            }
        }

        /// <summary>
        /// Drag feedback: the insertion adorner and the Move effect are set only when the hardware
        /// can be edited and the dragged item may be added or moved. Otherwise dropInfo is left
        /// unchanged.
        /// </summary>
        public void DraggedOver(IDropInfo dropInfo)
        {
            var dragData = dropInfo.Data as ProjectDragData;
            var hardwareModuleTarget = dropInfo.TargetItem as IHardwareModule;

            if (dragData != null && Station.IsHardwareEditable())
            {
                var sourceItem = dragData.ConfigurationItem as IConfigurationItemHardware;
                if (sourceItem != null && CanModuleAddedToStation(sourceItem))
                {
                    // The index shown while dragging comes from the same GetInsertIndex rules that
                    // Dropped uses, so the marker matches where the module will land.
                    dropInfo.InsertIndex = GetInsertIndex(sourceItem, hardwareModuleTarget, dropInfo.InsertIndex);

                    dropInfo.DropTargetAdorner =
                        Type.GetType(
                            "MeldaRo.Gui.Tools.DragDrop.DropTargetInsertionAdorner, Gui");
                    dropInfo.Effects = DragDropEffects.Move;
                }
            }
        }

        /// <summary>
        /// Handles three cases: reordering a module that is already in the list, appending a new
        /// module dropped on empty space, and inserting a new module next to a target module.
        /// </summary>
        public void Dropped(IDropInfo dropInfo)
        {
            var dragData = dropInfo.Data as ProjectDragData;
            var hardwareModuleTarget = dropInfo.TargetItem as IHardwareModule;

            if (dragData != null && Station.IsHardwareEditable())
            {
                var hardwareModuleSource = dragData.ConfigurationItem as IHardwareModule;
                if (hardwareModuleSource != null && CanModuleAddedToStation(hardwareModuleSource))
                {
                    if (Modules.Contains(hardwareModuleSource))
                    {
                        // Item is already part of the Viewmodel --> just move it
                        var oldInsertIndex = Modules.IndexOf(hardwareModuleSource);
                        dropInfo.InsertIndex = GetInsertIndex(hardwareModuleSource, hardwareModuleTarget, dropInfo.InsertIndex);

                        // Removing the module first shifts the later items one slot to the left.
                        // Example: moving from index 1 with insert index 4 gives newIndex 3, while
                        // moving from index 4 with insert index 1 keeps 1.
                        var newIndex = oldInsertIndex < dropInfo.InsertIndex ? dropInfo.InsertIndex - 1 : dropInfo.InsertIndex;

                        Logger.Info("Move item with index {0} to index {1}", oldInsertIndex, newIndex);

                        // Dropping a module onto its own slot creates no undo entry.
                        if (oldInsertIndex != newIndex)
                        {
                            // The two argument objects are mirror images (From and To swapped), so
                            // applying one through MoveElement reverses the other.
                            var moveFrom = new MoveItemEventArgs
                            {
                                From = oldInsertIndex,
                                To = newIndex
                            };

                            var moveTo = new MoveItemEventArgs
                            {
                                From = newIndex,
                                To = oldInsertIndex
                            };

                            UndoManager.Current.AddItem(new UndoItem(MoveElement,
                                                                     MoveElement,
                                                                     hardwareModuleSource,
                                                                     hardwareModuleSource,
                                                                     moveTo,
                                                                     moveFrom));
                        }
                    }
                    else
                    {
                        // With no target, AddHardwareModule picks the standard position and runs
                        // the CPU port-provider check. The targeted branch below skips that check.
                        if (hardwareModuleTarget == null)
                        {
                            Logger.Info("Add new ConfigurationItemIo at the end");

                            // Dropped outside (not on any other) --> Append
                            AddHardwareModule(hardwareModuleSource);
                        }
                        else
                        {
                            dropInfo.InsertIndex = GetInsertIndex(hardwareModuleSource, hardwareModuleTarget, dropInfo.InsertIndex);

                            Logger.Info("Add new ConfigurationItemIo at index {0}", dropInfo.InsertIndex);

                            // Item was added to another module
                            var addItemEventArgs = new AddItemEventArgs{Index = dropInfo.InsertIndex};
                            // One AddItemEventArgs instance serves both RemoveItem and AddItem, so
                            // undo removes from exactly the index that redo inserts at.
                            UndoManager.Current.AddItem(new CompileableUndoItem(RemoveItem, AddItem, hardwareModuleSource, hardwareModuleSource, addItemEventArgs, addItemEventArgs));
                        }
                    }

                    // Effects is set only when the drop was handled; rejected drops leave it
                    // unchanged.
                    dropInfo.Effects = DragDropEffects.All;
                }
            }
        }

        /// <summary>
        /// With undoable false the module is inserted straight away through AddItem and nothing is
        /// recorded for undo.
        /// </summary>
        internal void AddModule(IConfigurationItemHardware item, bool undoable = true)
        {
            if (undoable)
            {
                UndoManager.Current.StartUndoCollection();
            }

            // Without a target, GetInsertIndex uses the position for the module's kind, for
            // example 0 for a CPU or the end for a dummy.
            var insertIndex = GetInsertIndex(item);

            Logger.Info("Add IConfigurationItemHardware at index {0}", insertIndex);

            var addItemEventArgs = new AddItemEventArgs {Index = insertIndex};

            if (undoable)
            {
                UndoManager.Current.AddItem(new CompileableUndoItem(RemoveItem, AddItem, item, item, addItemEventArgs, addItemEventArgs));
                UndoManager.Current.EndUndoCollection();
            }
            else
            {
                AddItem(item, addItemEventArgs);
            }
        }

        /// <summary>
        /// Sends the station one allow flag per module kind. numberOfCpuModules is a bool that is
        /// true when a CPU is present. Gateways, IO modules and dummies need a CPU, a CPU is
        /// allowed only while none exists, and IO containers are always allowed.
        /// </summary>
        internal void CheckNumberOfConfigurationItems()
        {
            var numberOfCpuModules = CpuModule != null;
            var numberOfGateways = Modules.OfType<IConfigurationItemGateway>().Count();
            var numberOfIoModules = Modules.OfType<IIoModule>().Count(); 

            myStation.OnIsConfigurationItemAllowed(typeof(ICpuModule), !numberOfCpuModules);
            // Example: with a CPU and two gateways, 2 < MaxNumberOfGatewayModules is false, so
            // gateways become disallowed until one is removed.
            myStation.OnIsConfigurationItemAllowed(typeof(IConfigurationItemGateway), numberOfCpuModules && numberOfGateways < MaxNumberOfGatewayModules);
            myStation.OnIsConfigurationItemAllowed(typeof(IIoModule), numberOfCpuModules && numberOfIoModules < MaxNumberOfIoModules);
            myStation.OnIsConfigurationItemAllowed(typeof(DummyModuleViewModel), numberOfCpuModules);
            myStation.OnIsConfigurationItemAllowed(typeof(IConfigurationItemIoContainer), true);
        }

        internal void RemoveHardwareModule(IHardwareModule item)
        {
            // The CPU can only be deleted when it is the last module. Otherwise the call logs an
            // error and returns without changing anything.
            if (item is ICpuModule && 1 < Modules.Count)
            {
                Logger.Error("You have to delete all other Modules before you can delete the CPU-Module.");
                return;
            }

            var moduleWithIos = item as IHardwareModuleWithIos;
            if (moduleWithIos != null && moduleWithIos.IoList.Any())
            {
                // If no IDialogFactory is registered, result is null rather than Cancel, so the
                // removal goes ahead without asking.
                var result = Locator.GetService<IDialogFactory>()?.ShowMsgBox(
                        Resource.ConfigurationDeleteIoModuleWarning, Resource.ConfigurationSystemWarning,
                        MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);

                if (result == MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            RemoveModule(item);
            // After removal the station becomes the selected item, so the selection never points
            // to the removed module.
            Project.CurrentProject.CurrentConfigurationItem = myStation;
        }

        internal void RemoveModule(IHardwareModule item, bool undoable = true)
        {
            // IndexOf gives -1 for a module that is not in the list, and RemoveItem then does
            // nothing.
            var removeItemEventArgs = new AddItemEventArgs {Index = Modules.IndexOf(item)};

            Logger.Info("RemoveConfigurationItemLogic IConfigurationItemHardware at index {0}", removeItemEventArgs.Index);

            if (undoable)
            {
                // Unlike AddModule, this method removes the module directly and registers the
                // reverse undo item with false as the second argument, all inside one disposable
                // collection.
                using (UndoManager.Current.CreateDisposableCollection())
                {
                    RemoveItem(item, removeItemEventArgs);
                    UndoManager.Current.AddItem(new CompileableUndoItem(AddItem, RemoveItem, item, item, removeItemEventArgs, removeItemEventArgs), false);
                }
            }
            else
            {
                RemoveItem(item, removeItemEventArgs);
            }
        }

        /// <summary>
        /// Sorts an item into one of four hardware kinds. The checks run in list order and the
        /// first match wins, so an item that implements several of these types counts as the
        /// earliest one. An item matching none of them throws MeldaRoException, and so do
        /// CanModuleAddedToStation and the renumbering, which call this method.
        /// </summary>
        private static Type GetInterfaceType(IConfigurationItem item)
        {
            var interfaceTypes = new List<Type>();

            interfaceTypes.Add(typeof(ICpuModule));
            interfaceTypes.Add(typeof(IConfigurationItemGateway));
            interfaceTypes.Add(typeof(IIoModule));
            interfaceTypes.Add(typeof(DummyModuleViewModel));

            foreach (Type type in interfaceTypes)
            {
                if (type.IsInstanceOfType(item))
                {
                    return type;
                }
            }

            throw new MeldaRoException("IConfigurationItem is not derived from an hardware interface");
        }

        #endregion

        #region private

        /// <summary>
        /// Shared add step for direct adds and undo/redo. An index of -1 skips everything. A
        /// hardware module is inserted and the allow flags are refreshed before the module's own
        /// AddHardwareModule runs.
        /// </summary>
        private void AddItem(object sender, EventArgs eventArgs)
        {
            var addItemEventArgs = eventArgs as AddItemEventArgs;
            if (addItemEventArgs != null)
            {
                if (-1 != addItemEventArgs.Index)
                {
                    var hardwareModule = sender as IHardwareModule;
                    if (hardwareModule != null)
                    {
                        Modules.Insert(addItemEventArgs.Index, hardwareModule);

                        var cpu = sender as ICpuModule;
                        if (cpu != null)
                        {
                            // Inserting a CPU also sets CpuModule, which raises CpuModuleChanged.
                            CpuModule = cpu;
                        }

                        CheckNumberOfConfigurationItems();
                        hardwareModule.AddHardwareModule();
                    }

                    // An IO container is attached to the module already at that index, which must
                    // be a module with IOs.
                    var ioContainer = sender as IConfigurationItemIoContainer;
                    if (ioContainer != null)
                    {
                        ((IHardwareModuleWithIos)Modules[addItemEventArgs.Index]).AddConfigurationItemIo((IIoHardwareContainer)null, ioContainer);
                    }

                    // Selects the added item; if the sender is not an ITreeViewItem, the selection
                    // becomes null.
                    Project.CurrentProject.CurrentConfigurationItem = sender as ITreeViewItem;
                }
            }
        }

        /// <summary>
        /// Decides whether a module may be added. A module already in the list is always allowed,
        /// because the call is then a move. New modules are limited by kind and count, and by
        /// whether the current CPU's factory id is supported.
        /// </summary>
        private bool CanModuleAddedToStation(IConfigurationItemHardware module)
        {
            var canModuleAddedToStation = false;

            if (Modules.Contains(module)) // Move module
            {
                canModuleAddedToStation = true;
            }
            else
            {
                var typeInterface = GetInterfaceType(module);

                if (typeInterface == typeof(ICpuModule))
                {
                    // Neue CPU hinzufügen, Check ob noch keine vorhanden ist
                    canModuleAddedToStation = CpuModule == null;
                }
                else if (typeInterface == typeof(IConfigurationItemGateway))
                {
                    // GW-Modul hinzufügen, nur max. 2 erlaubt
                    var gatewayModules = Modules.OfType<IConfigurationItemGateway>().Count();
                    // Example: with a CPU and one gateway, 1 < 2 allows a second gateway; with no
                    // CPU, gateways are refused.
                    canModuleAddedToStation = CpuModule != null && gatewayModules < MaxNumberOfGatewayModules;
                }
                else if (typeInterface == typeof(IIoModule))
                {
                    // IO-Modul hinzufügen, prüfen ob max. erreicht
                    var ioModules = Modules.OfType<IIoModule>().Count();
                    canModuleAddedToStation = CpuModule != null && ioModules < MaxNumberOfIoModules;
                }
                else if (typeInterface == typeof(DummyModuleViewModel))
                {
                    // Dummy-Modul hinzufügen
                    canModuleAddedToStation = CpuModule != null;
                }

                // Nur Module, die die CPU unterstützt
                canModuleAddedToStation = canModuleAddedToStation && (CpuModule == null || (module.Factory?.IsCpuIdSupported(CpuModule.Factory.Id) ?? true));
            }

            return canModuleAddedToStation;
        }

        /// <summary>
        /// Zentrale Behandlung der insert-indexe
        /// </summary>
        /// <param name="source">zu fügendes Item</param>
        /// <param name="target">Ziel-Modul. Ist Null, wenn kein Ziel vorhanden ist</param>
        /// <param name="insertIndex">Insert-Index beim Einfügen</param>
        private int GetInsertIndex(IConfigurationItemHardware source, IHardwareModule target = null, int insertIndex = 0)
        {
            // Without a target, the index depends only on the module kind. Example: for [CPU, GW,
            // IO, IO, Dummy], a new gateway goes to 2 (the first IO or dummy), a new IO goes to 4
            // (before the first dummy), and a dummy goes to 5.
            if (target == null)
            {
                // Kein Target, vermutlich an das Ende hinzufügen (oder CPU an den Anfang)

                if (source is ICpuModule)
                {
                    insertIndex = 0;
                }
                else if (source is IConfigurationItemGateway)
                {
                    var ioModule = Modules.FirstOrDefault(a => a is IIoModule || a is DummyModuleViewModel);
                    insertIndex = (ioModule == null) ? Modules.Count : Modules.IndexOf(ioModule);
                }
                else if (source is IIoModule)
                {
                    var dummyModule = Modules.FirstOrDefault(a => a is DummyModuleViewModel);
                    insertIndex = (dummyModule == null) ? Modules.Count : Modules.IndexOf(dummyModule);
                }
                else if (source is DummyModuleViewModel)
                {
                    insertIndex = Modules.Count;
                }
            }
            else
            {
                // Es gibt ein Target-Modul

                if (GetInterfaceType(source) != GetInterfaceType(target))
                {
                    // In den unterschiedliche Spalten auf 0 hinzufügen
                    if (source is ICpuModule)
                    {
                        insertIndex = 0;
                    }
                    else if (source is IConfigurationItemGateway)
                    {
                        if (target is ICpuModule)
                        {
                            insertIndex = 1;
                        }
                        else
                        {
                            // Gateway soll in Io-Zeile im erste IO, vor alle hinzugefügt werden
                            var ioModule = Modules.FirstOrDefault(a => a is IIoModule);
                            if (ioModule == null)
                            {
                                ioModule = Modules.FirstOrDefault(a => a is DummyModuleViewModel);
                            }

                            // For [CPU, Dummy], the gateway goes to 1, before the dummy. When the
                            // list holds neither IO modules nor dummies, it is appended.
                            insertIndex = (ioModule == null) ? Modules.Count : Modules.IndexOf(ioModule);
                        }
                    }
                    else if (source is IIoModule)
                    {
                        // IO soll in Io-Zeile im erste Platz vor alle hinzugefügt werden
                        var hardwareModule = Modules.FirstOrDefault(a => a is IIoModule);
                        insertIndex = (hardwareModule == null) ? Modules.Count : Modules.IndexOf(hardwareModule);
                    }
                    else if (source is DummyModuleViewModel)
                    {
                        // Dummy soll in Io-Zeile im erste Platz nach allen anderen hinzugefügt werden
                        var hardwareModule = Modules.FirstOrDefault(a => a is DummyModuleViewModel);
                        insertIndex = (hardwareModule == null) ? Modules.Count : Modules.IndexOf(hardwareModule);
                    }
                }
                else
                {
                    // In der gleichen Spalte
                    if (insertIndex == 0)
                    {
                        insertIndex = Modules.IndexOf(target);
                    }
                }
            }

            return insertIndex;
        }

        /// <summary>
        /// Renumbers every module after each list change, with each kind counting in list order.
        /// Example: [CPU, GW, GW, IO, IO, Dummy] gets ids 0, 13, 14, 1, 2, 15. With the limits of
        /// two gateways and twelve IO modules, IO ids stay within 1 to 12 and gateway ids within 13
        /// to 14.
        /// </summary>
        private void HardwareModuleOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            var currentIoModuleId = GatewayModuleId;
            var currentIoSlot = IoModuleId;
            var currentDummyModuleId = DummyModuleId;

            foreach (var module in Modules)
            {
                var moduleInterface = GetInterfaceType(module);

                if (moduleInterface == typeof(ICpuModule))
                {
                    module.HardwareModuleId = CpuModuleId;
                }
                else if (moduleInterface == typeof(IConfigurationItemGateway))
                {
                    module.HardwareModuleId = currentIoModuleId;
                    ++currentIoModuleId;
                }
                else if (moduleInterface == typeof(IIoModule))
                {
                    module.HardwareModuleId = currentIoSlot;
                    ++currentIoSlot;
                }
                else if (moduleInterface == typeof(DummyModuleViewModel))
                {
                    module.HardwareModuleId = currentDummyModuleId;
                    ++currentDummyModuleId;
                }
            }

            // Any change to the module list makes the project dirty and resets its verification.
            Project.CurrentProject.IsProjectDirty = true;
            Project.CurrentProject.ResetVerifiedToken();
        }

        /// <summary>
        /// Undo/redo step for a reorder: removes the item at From and inserts the sender at To.
        /// This relies on the sender being the module that sits at From.
        /// </summary>
        private void MoveElement(object sender, EventArgs eventArgs)
        {
            var hardwareModule = sender as IHardwareModule;
            var moveItemEventArgs = eventArgs as MoveItemEventArgs;

            if (hardwareModule != null && moveItemEventArgs != null)
            {
                Modules.RemoveAt(moveItemEventArgs.From);
                Modules.Insert(moveItemEventArgs.To, hardwareModule);
            }
        }

        private void RemoveItem(object sender, EventArgs eventArgs)
        {
            var removeItemEventArgs = eventArgs as AddItemEventArgs;
            if (removeItemEventArgs != null)
            {
                if (-1 != removeItemEventArgs.Index)
                {
                    var hardwareModule = sender as IHardwareModule;
                    if (hardwareModule != null)
                    {
                        // The removal goes ahead when the slot holds the given module, and for
                        // index 0 it goes ahead whatever that slot holds. Any other mismatch
                        // throws MeldaRoException. The module is told about its removal before it
                        // leaves the list.
                        if (hardwareModule == Modules[removeItemEventArgs.Index] || removeItemEventArgs.Index == 0)
                        {
                            Modules[removeItemEventArgs.Index].RemoveHardwareModule();
                            Modules.RemoveAt(removeItemEventArgs.Index);

                            var cpu = sender as ICpuModule;
                            if (cpu != null)
                            {
                                // Removing a CPU clears CpuModule, which raises CpuModuleChanged
                                // with null as the new value. The refreshed flags then allow a CPU
                                // again.
                                CpuModule = null;
                            }

                            CheckNumberOfConfigurationItems();
                        }
                        else
                        {
                            throw new MeldaRoException("Removing item is not available");
                        }
                    }
                }
            }
        }
        #endregion

        #region Nested classes

        /// <summary>
        /// Carries the slot index for both AddItem and RemoveItem; -1 makes both of them do
        /// nothing.
        /// </summary>
        private sealed class AddItemEventArgs : EventArgs
        {
            #region public

            #region Properties

            public int Index
            {
                get;
                set;
            }

            #endregion

            #endregion
        }

        /// <summary>
        /// Source and target indexes for MoveElement. To is the index after From has been removed.
        /// </summary>
        private sealed class MoveItemEventArgs : EventArgs
        {
            #region public

            #region Properties

            public int From
            {
                get;
                set;
            }

            public int To
            {
                get;
                set;
            }

            #endregion

            #endregion
        }

        #endregion
    }
}
