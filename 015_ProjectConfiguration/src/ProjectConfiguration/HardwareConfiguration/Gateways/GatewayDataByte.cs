/*
 * Models one byte of a gateway's input or output data area in the configuration tree, holding
 * eight bit objects, and lets a byte be bound to a reserved byte offered by another gateway, named
 * as a custom byte, or swapped with another byte of the same gateway by drag and drop. Drops and
 * removals are recorded with the undo manager as mirrored add/remove or self-inverse swap actions.
 * The byte listens to its bits' PropertyChanged events to keep its tree Children in step with the
 * used bits and to recompute a mask of active bits. When a factory is assigned, DataBits returns
 * the factory's bits instead of its own, so the bit handlers are moved between the two lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using MeldaRo.Gui.Interfaces;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Undo;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways
{
    /// <summary>
    /// A byte is reserved when ReservedByte is set, custom when it has no factory and no
    /// reservation but a tag name or used bits, and otherwise unused; IsReserved, IsCustom and
    /// IsUsed derive these states from the fields below.
    /// </summary>
    [ConfigurationTag("GatewayDataByte")]
    public sealed class GatewayDataByte : ConfigurationItemBase, IGatewayDataByte, IDropTarget, IGatewayDataByteFactory, IDragSource
    {
        /// <summary>
        /// The constructor creates exactly this many GatewayDataBit objects numbered 0 to 7, and
        /// CalculateIsActiveCode maps bit n to mask value 1 &lt;&lt; n.
        /// </summary>
        public const int BitsPerByte = 8;

        /// <summary>
        /// Fixed at construction; it supplies IsInput whenever the byte is custom and the In/Out
        /// text of the system name, whatever direction a reserved byte has.
        /// </summary>
        private readonly bool myCustomIsInput;
        /// <summary>
        /// Always the eight bits built in the constructor; GuiConfiguration serializes these even
        /// while a factory supplies DataBits.
        /// </summary>
        private readonly IList<IGatewayDataBit> myDataBits;
        /// <summary>
        /// Turns (BlockIndex, Index) into the display text of IndexString and is called on each
        /// read.
        /// </summary>
        private readonly Func<int, int, string> myDataByteNaming;
        /// <summary>
        /// Not readonly because SwapUndo exchanges it with the other byte's block.
        /// </summary>
        private GatewayDataBlocksViewModel.DataBlock myDataBlock;

        /// <summary>
        /// When set, its DataBits replace myDataBits for every reader of DataBits.
        /// </summary>
        private IGatewayDataByteFactory myFactory;

        private int myIndex;
        private string myIsActiveCode;
        private string myIsActiveCodeDec;
        private bool? myIsInput;
        /// <summary>
        /// The ReservedByte setter keeps the reserved byte's own list in step through
        /// RemoveDataByte and AddDataByte.
        /// </summary>
        private ReservedDataBytes.ReservedDataByte myReservedByte;
        private string myType;
        private int myUpdateInterval;

        /// <summary>
        /// TreeIndex starts equal to totalIndex; registering the bit handlers at the end runs one
        /// "IsUsed" sync and computes the initial active-bit code.
        /// </summary>
        public GatewayDataByte(GatewayDataBlocksViewModel.DataBlock dataBlock, int blockIndex, int index,
                               int totalIndex, Func<int, int, string> dataByteNaming, bool isInput)
        {
            myDataBlock = dataBlock;
            myCustomIsInput = isInput;
            BlockIndex = blockIndex;
            Index = index;
            TotalIndex = totalIndex;
            TreeIndex = totalIndex;
            myDataByteNaming = dataByteNaming;
            ElementType = Resource.ConfigurationByte;
            BaseType = myCustomIsInput ? BaseType.GatewayInput : BaseType.GatewayOutput;

            myDataBits = new List<IGatewayDataBit>();
            for (int j = 0; j < BitsPerByte; j++)
            {
                myDataBits.Add(new GatewayDataBit(this, j));
            }

            // TagNameChanged runs after every tag name change and may start a removal or name the
            // bits.
            this.AddPropertyChangedHandler("TagName", TagNameChanged);
            AddDataBitsUsedHandler(myDataBits);
        }

        #region IDragSource Members

        /// <summary>
        /// Only a reserved or custom byte can be dragged, so a dragged byte is always used or
        /// reserved; the payload wraps this byte so the target can tell a swap from a reservation.
        /// </summary>
        public void StartDrag(IDragInfo dragInfo)
        {
            if (IsEditable && (ReservedByte != null || IsCustom))
            {
                dragInfo.Data = new ProjectDragData(this);
                dragInfo.Effects = DragDropEffects.All;
            }
        }

        #endregion

        #region IDropTarget Members

        /// <summary>
        /// The target must be editable and free. Since a dragged byte is used or reserved, it is
        /// never accepted on itself. A GatewayDataByte is also an IGatewayDataByteFactory, so one
        /// from another gateway with ReservedFactory set matches the first test; any
        /// GatewayDataByte matches the second.
        /// </summary>
        public void DraggedOver(IDropInfo dropInfo)
        {
            if (IsEditable && !IsUsed && !IsReserved)
            {
                var projectDragData = dropInfo.Data as ProjectDragData;

                if (projectDragData != null)
                {
                    var dataByteFactory = projectDragData.ConfigurationItem as IGatewayDataByteFactory;

                    if (dataByteFactory != null && dataByteFactory.Gateway != Gateway &&
                        dataByteFactory.ReservedFactory != null)
                    {
                        dropInfo.Effects = DragDropEffects.All;
                    }

                    var dataByte = projectDragData.ConfigurationItem as GatewayDataByte;

                    if (dataByte != null)
                    {
                        dropInfo.Effects = DragDropEffects.All;
                    }
                }
            }
        }

        /// <summary>
        /// Repeats the DraggedOver checks, but a dragged GatewayDataByte is acted on only when it
        /// belongs to the same gateway.
        /// </summary>
        public void Dropped(IDropInfo dropInfo)
        {
            if (IsEditable && !IsUsed && !IsReserved)
            {
                var projectDragData = dropInfo.Data as ProjectDragData;

                if (projectDragData != null)
                {
                    var dataByteFactory = projectDragData.ConfigurationItem as IGatewayDataByteFactory;

                    if (dataByteFactory != null && dataByteFactory.Gateway != Gateway &&
                        dataByteFactory.ReservedFactory != null)
                    {
                        var args = new GatewayAddEventArgs
                            {
                                ReservedByte = dataByteFactory.ReservedFactory,
                                TagName = string.Empty
                            };

                        // Pairs RemoveUndo and AddUndo with args placed opposite to Remove, which
                        // builds the mirrored item; AddUndo binds the byte to args.ReservedByte
                        // and sets an empty tag name.
                        UndoManager.Current.AddItem(new CompileableUndoItem(RemoveUndo, AddUndo, null, null, null,
                                                                            args, null) , true);
                        dropInfo.Effects = DragDropEffects.All;
                    }

                    var dataByte = projectDragData.ConfigurationItem as GatewayDataByte;

                    if (dataByte != null && dataByte.Gateway == Gateway)
                    {
                        var args1 = new EventArgs<GatewayDataByte>(dataByte);

                        // SwapUndo serves both directions because swapping the same two bytes
                        // twice restores their positions.
                        UndoManager.Current.AddItem(new CompileableUndoItem(SwapUndo, SwapUndo, this, this, args1, args1, null), true);
                        dropInfo.Effects = DragDropEffects.All;
                    }
                }
            }
        }

        /// <summary>
        /// The target performs all changes, so the source side has nothing to do.
        /// </summary>
        public void Dropped(IDragInfo dragInfo)
        {
        }

        #endregion

        #region IGatewayDataByte Members

        public int BlockIndex { get; private set; }

        [DisplayType(DisplayTypes.DisplayCheckbox, 1, EnabledBinding = "IsCustom")]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Gateway)]
        public IList<IGatewayDataBit> DataBits
        {
            // Reads through the factory when one is set, so handlers and names must follow the
            // list returned here.
            get 
            { 
                if (myFactory != null)
                {
                    return myFactory.DataBits;
                }

                return myDataBits;
            }
        }

        public IRepositoryItem Factory
        {
            get { return myFactory; }
            // The old handlers are removed while DataBits still returns the old list, before
            // myFactory changes; assigning an object that is not an IGatewayDataByteFactory throws
            // on the cast.
            set
            {
                // Compares references, so setting the same factory again raises nothing.
                if ((object)value == myFactory)
                {
                    return;
                }

                if (myFactory != null)
                {
                    myFactory.PropertyChanged -= FactoryOnPropertyChanged;
                }

                this.RemoveDataBitsUsedHandler(DataBits);
                myFactory = (IGatewayDataByteFactory)value;
                if (myFactory != null)
                {
                    myFactory.PropertyChanged += FactoryOnPropertyChanged;
                }
                // Also re-syncs Children with the new list's used bits and recomputes the active
                // code.
                this.AddDataBitsUsedHandler(DataBits);

                UpdateName();
                OnPropertyAndProjectCrcChanged("Type");
                OnPropertyAndProjectCrcChanged("IsUsed");
                OnPropertyAndProjectCrcChanged("IsCustom");
                OnPropertyAndProjectCrcChanged("DataBits");
            }
        }

        public IConfigurationItemGateway Gateway
        {
            // Resolved through the current data block, so it follows the byte after a swap.
            get { return myDataBlock.DataBlocksViewModel.Gateway; }
        }

        public override XElement GuiConfiguration
        {
            get
            {
                // Appends each own bit's element and, when reserved, the reserved byte's type and
                // index so the setter can look it up again.
                var element = base.GuiConfiguration;

                foreach (var t in myDataBits)
                {
                    element.Add(t.GuiConfiguration);
                }

                if (ReservedByte != null)
                {
                    element.Add(new XAttribute("FactoryType", ReservedByte.DataByteType));
                    element.Add(new XAttribute("FactoryIndex", ReservedByte.Index));
                }

                return element;
            }
            set
            {
                base.GuiConfiguration = value;

                var xAttribute = value.Attribute("FactoryType");

                if (xAttribute != null)
                {
                    // The reservation is found through the gateway's station by module id, type
                    // and index; FactoryIndex must be present with FactoryType, and the type text
                    // must name a DataByteTypes member or Enum.Parse throws.
                    ReservedByte = ((IHardwareModule)Gateway).Station.ReservedDataBytes.GetReservedByte(Gateway.HardwareModuleId,
                                  (DataByteTypes)Enum.Parse(typeof(DataByteTypes), xAttribute.Value),
                                   Convert.ToInt32(value.Attribute("FactoryIndex").Value));
                }
                else
                {
                    ReservedByte = null;
                    // IsInput becomes the construction direction if the byte counts as custom at
                    // this point, else null.
                    IsInput = IsCustom ? myCustomIsInput : (bool?)null;
                }

                // Elements and bits are paired in order by Zip, so surplus elements are ignored
                // and bits without an element keep their current state.
                value.Elements("GatewayDataBit").Zip(myDataBits, (x, d) => new { XElement = x, DataBit = d }).ForEach(v => v.DataBit.GuiConfiguration = v.XElement);
            }
        }

        [DisplayType(DisplayTypes.Number, 3)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.IO_DataSet)]
        public int Index
        {
            get { return myIndex; }
            private set
            {
                if (value == myIndex)
                {
                    return;
                }

                myIndex = value;
                // IndexString is derived from Index, so both notifications are raised.
                OnPropertyChangedNotDirty("Index");
                OnPropertyChangedNotDirty("IndexString");
            }
        }

        [UsedImplicitly]
        public string IndexString
        {
            // For a byte at block 1, position 3 the delegate receives (1, 3).
            get { return myDataByteNaming(BlockIndex, Index); }
        }

        public uint IoIndex { get; private set; }

        public IoTypes IoType { get; private set; }

        [UsedImplicitly]
        public string IsActiveCode
        {
            get { return myIsActiveCode; }
            private set
            {
                if (value == myIsActiveCode)
                {
                    return;
                }

                myIsActiveCode = value;
                OnPropertyChangedNotDirty("IsActiveCode");
            }
        }

        [UsedImplicitly]
        public string IsActiveCodeDec
        {
            get { return myIsActiveCodeDec; }
            private set
            {
                if (value == myIsActiveCodeDec)
                {
                    return;
                }

                myIsActiveCodeDec = value;
                OnPropertyChangedNotDirty("IsActiveCodeDec");
            }
        }

        public bool IsCustom
        {
            // IsUsed counts a tag name or used bits, so custom means used without any factory or
            // reservation.
            get { return Factory == null && !IsReserved && IsUsed; }
        }

        public bool IsCustomEditable
        {
            // Unlike IsCustom this does not require IsUsed, so an empty free byte is
            // custom-editable.
            get { return Factory == null && !IsReserved && IsEditable; }
        }

        public bool IsEditable
        {
            get
            {
                // Without user management nothing is editable.
                if (Project.CurrentProject.UserManagement == null)
                {
                    return false;
                }

                // Requires the current user's ChangeGateway right, an offline project and a
                // station logic that is not simulating; evaluated on each access.
                return Project.CurrentProject.UserManagement.CurrentUser.ChangeGateway &&
                       !Project.CurrentProject.IsConnected && !Project.CurrentProject.CurrentStation.Logic.IsSimulating;
            }
        }

        public bool? IsInput
        {
            get { return myIsInput; }
            private set
            {
                if (value == myIsInput)
                {
                    return;
                }

                myIsInput = value;
                // Null clears icon and Type text; true gives "BlackArrowUp" and the input text in
                // brackets, false "BlackArrowDown" and the output text.
                TreeIcon = !value.HasValue ? string.Empty : value.Value ? "BlackArrowUp" : "BlackArrowDown";
                Type = !value.HasValue ? string.Empty : string.Format("[{0}]", value.Value ? Resource.ConfigurationInput : Resource.ConfigurationOutput);
                OnPropertyChangedNotDirty("IsInput");
                // IsUsed listeners are notified here as well.
                OnPropertyAndProjectCrcChanged("IsUsed");
            }
        }

        public bool IsReserved
        {
            get { return ReservedByte != null; }
        }

        public bool IsUsed
        {
            get { return Factory != null || !string.IsNullOrEmpty(TagName) || AreDataBitsUsed(); }
        }

        public ReservedDataBytes.ReservedDataByte ReservedByte
        {
            get { return myReservedByte; }
            set
            {
                // Setting the same reservation again returns early, so no registration or name
                // refresh is repeated.
                if (ReservedByte == value)
                {
                    return;
                }

                if (myReservedByte != null)
                {
                    myReservedByte.RemoveDataByte(this);
                }

                myReservedByte = value;
                if (myReservedByte != null)
                {
                    myReservedByte.AddDataByte(this);
                    // A reserved byte takes the reservation's direction and its tag name is
                    // locked; clearing the reservation resets the direction to null and unlocks
                    // the name.
                    IsInput = myReservedByte.IsInput;
                    IsTagNameEditable = false;
                }
                else
                {
                    IsInput = null;
                    IsTagNameEditable = true;
                }

                UpdateName();
                OnPropertyAndProjectCrcChanged("IsReserved");
            }
        }

        /// <summary>
        /// Read from the dragged item in DraggedOver and Dropped to pick the reservation to bind;
        /// this class only stores it.
        /// </summary>
        public ReservedDataBytes.ReservedDataByte ReservedFactory { get; set; }

        public int TotalIndex { get; private set; }

        [UsedImplicitly]
        public string Type
        {
            get { return myType; }
            private set
            {
                if (value == myType)
                {
                    return;
                }

                myType = value;
                OnPropertyChanged("Type");
            }
        }

        [DisplayType(DisplayTypes.Number, 0, "ms")]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Gateway)]
        public int UpdateInterval
        {
            get { return myUpdateInterval; }
            set
            {
                if (value == myUpdateInterval)
                {
                    return;
                }

                myUpdateInterval = value;
                OnPropertyChangedNotDirty("UpdateInterval");
            }
        }

        public void Remove()
        {
            if (IsEditable)
            {
                // Snapshots the reservation, tag name and bit names so AddUndo can restore them;
                // ToList captures the bit names now, before the removal clears them.
                var addEventArgs = new GatewayAddEventArgs
                {
                    ReservedByte = ReservedByte,
                    TagName = TagName,
                    DataBitTagNames = DataBits.Select(databit => databit.TagName).ToList()
                };

                UndoManager.Current.AddItem(
                    new CompileableUndoItem(AddUndo, RemoveUndo, null, null, addEventArgs, null, null), true);
            }
        }

        public void UpdateIndexString()
        {
            // IndexString is computed on read, so only the notification is needed.
            OnPropertyChangedNotDirty("IndexString");
        }

        public void UpdateIoData(IoTypes ioType, uint index)
        {
            IoType = ioType;
            IoIndex = index;

            // Uses DataBits, so factory bits receive the pins while a factory is set; for IoIndex
            // 5, bit 3 gets IoPin(ioType, 5, 3).
            foreach (IGatewayDataBit dataBit in DataBits)
            {
                dataBit.IoPin = new IoPin(IoType, IoIndex, (uint)dataBit.Bit);
            }
        }

        #endregion

        #region IGatewayDataByteFactory Members

        public void SetRepositoryProperties(ICreatedRepositoryItem item)
        {
        }

        #endregion

        public override void UpdateName()
        {
            // Each bit's name is refreshed after the byte's own name, since bits are shown beneath
            // it.
            base.UpdateName();

            if (DataBits != null)
            {
                foreach (var item in DataBits)
                {
                    item.UpdateName();
                }
            }
        }

        #region Undo

        private sealed class GatewayAddEventArgs : EventArgs
        {
            internal IEnumerable<string> DataBitTagNames { get; set; }

            internal ReservedDataBytes.ReservedDataByte ReservedByte { get; set; }

            internal string TagName { get; set; }
        }

        /// <summary>
        /// Setting TagName fires TagNameChanged, whose removal and bit-naming branch is skipped
        /// only while IsUndoExecuting is set.
        /// </summary>
        private void AddUndo(object sender, EventArgs eventArgs)
        {
            var args = (GatewayAddEventArgs)eventArgs;
            ReservedByte = args.ReservedByte;
            TagName = args.TagName;

            // Null when the args come from Dropped, which leaves the bits' names untouched;
            // otherwise names are applied to bits in order.
            if (args.DataBitTagNames != null)
            {
                foreach (var dataBitNames in args.DataBitTagNames.Zip(DataBits, (s, bit) => new { TagName = s, DataBit = bit }))
                {
                    dataBitNames.DataBit.TagName = dataBitNames.TagName;
                }
            }
        }

        private bool AreDataBitsUsed()
        {
            if (DataBits != null)
            {
                // Null entries in the list count as unused.
                return DataBits.Any(databyte => databyte != null && databyte.IsUsed);
            }

            return false;
        }

        private void CalculateIsActiveCode()
        {
            // Sums 1 << Bit for each active bit: bits 0 and 3 active give 1 + 8 = 9, shown as
            // "0x09"; all eight give 255, "0xFF".
            var temp = DataBits.Where(dataBit => dataBit.IsActive).Sum(dataBit => 1 << dataBit.Bit);
            IsActiveCode = string.Format("0x{0:X2}", temp);
            // The decimal text passes the same value through a resource format.
            IsActiveCodeDec = string.Format(Resource.ConfigurationGuiGatewayDecimalTooltip, temp);
        }

        private void AddDataBitsUsedHandler(IList<IGatewayDataBit> dataBytes)
        {
            foreach (var item in dataBytes)
            {
                item.PropertyChanged += DataBitOnPropertyChanged;
            }

            // Syncs Children and IsUsed immediately instead of waiting for a bit to change.
            DataBitOnPropertyChanged(this, new PropertyChangedEventArgs("IsUsed"));
            CalculateIsActiveCode();
        }

        private void DataBitOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "IsUsed")
            {
                // Rechecks every bit rather than only the sender, adding used bits to Children and
                // removing unused ones.
                foreach (var item in DataBits)
                {
                    if (item.IsUsed && !Children.Contains(item))
                    {
                        Children.Add(item);
                    }
                    else if (!item.IsUsed && Children.Contains(item))
                    {
                        Children.Remove(item);
                    }
                }

                OnPropertyChanged("IsUsed");
                UpdateName();
            }

            if (propertyChangedEventArgs.PropertyName == "IsActive")
            {
                // A change in any bit's IsActive recomputes the whole mask.
                CalculateIsActiveCode();
            }
        }

        private void FactoryOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // A reserved byte's name includes the factory name, so a factory rename must rename
            // this byte.
            if (args.PropertyName == "Name")
            {
                UpdateName();
            }
        }

        internal override string GetName()
        {
            // Reserved gives the reservation name plus " (factory name)" when a factory is set;
            // custom gives the tag name or, if empty, the system name; an unused byte gets an
            // empty name.
            var result = string.Empty;

            if (ReservedByte != null)
            {
                result = ReservedByte.Name;

                if (Factory != null)
                {
                    result += string.Format(" ({0})", Factory.Name);
                }
            }
            else if (IsCustom)
            {
                result = string.IsNullOrEmpty(TagName) ? GetSystemName() : TagName;
            }

            // Raised on every name computation so IsUsed and IsCustom bindings follow each binding
            // change.
            OnPropertyAndProjectCrcChanged("IsUsed");
            OnPropertyAndProjectCrcChanged("IsCustom");

            return result;
        }

        internal override string GetSystemName()
        {
            var gatewayName = ((ConfigurationItemBase)Gateway).GetSystemName();
            var direction = myCustomIsInput ? Resource.ConfigurationDirectIn : Resource.ConfigurationDirectOut;

            // Joins the gateway's system name, the In/Out text from the construction direction and
            // TotalIndex; with TotalIndex 12 the name ends in " 12".
            return string.Format("{0}.{1} {2}", gatewayName, direction, TotalIndex);
        }

        private void RemoveDataBitsUsedHandler(IList<IGatewayDataBit> dataBytes)
        {
            foreach (var item in dataBytes)
            {
                item.PropertyChanged -= DataBitOnPropertyChanged;
            }
        }

        private void RemoveUndo(object sender, EventArgs eventArgs)
        {
            // The ReservedByte setter returns early on a byte that was never reserved, so IsInput
            // is cleared separately for custom bytes.
            ReservedByte = null;
            IsInput = null;
            TagName = string.Empty;

            // Bit names are cleared so the bits stop counting as used.
            foreach (var item in DataBits)
            {
                item.TagName = string.Empty;
            }
        }

        private void SwapUndo(object sender, EventArgs eventArgs)
        {
            var entry = ((EventArgs<GatewayDataByte>) eventArgs).Parameter;

            // The other byte's position is read before anything is overwritten.
            var blockIndex = entry.BlockIndex;
            var index = entry.Index;
            var totalindex = entry.TotalIndex;
            var datablock = entry.myDataBlock;

            // The block slots are written using both bytes' old indices, before those indices
            // change below.
            myDataBlock.DataBytes[Index] = entry;
            datablock.DataBytes[index] = this;

            // After the swap each byte holds the other's position: a byte at block 0, index 2,
            // total 2 and one at block 1, index 0, total 8 trade all three values and their
            // blocks.
            entry.BlockIndex = BlockIndex;
            entry.Index = Index;
            entry.TotalIndex = TotalIndex;
            entry.TreeIndex = TotalIndex;
            entry.myDataBlock = myDataBlock;

            BlockIndex = blockIndex;
            Index = index;
            TotalIndex = totalindex;
            TreeIndex = totalindex;
            myDataBlock = datablock;

            // Both names depend on TotalIndex, so both are refreshed.
            UpdateName();
            entry.UpdateName();
        }

        private void TagNameChanged()
        {
            // Undo and redo restore names themselves, so the reactions below run only on user
            // edits.
            if (!UndoManager.Current.IsUndoExecuting)
            {

                // Clearing the name of an editable byte records a removal through Remove.
                if (string.IsNullOrEmpty(TagName))
                {
                    Remove();
                }
                else if (IsCustom && !AreDataBitsUsed())
                {
                    // if we are custom, set bit names, so that the highlight changes as well
                    for (int i = 0; i < DataBits.Count; i++)
			        {
                        DataBits[i].TagName = string.Format("{0} {1}", Resource.ConfigurationDataBit, i); ;
			        }
                }
            }

            if (IsCustom)
            {
                // A custom byte always shows its construction direction, including during undo.
                IsInput = myCustomIsInput;
            }
        }

        #endregion
    }
}
