/*
 * Configures a remanent memory block with store and clear-storage inputs, one to eight data inputs
 * with matching data outputs, and a status output. Each block on a non-blueprint logic page holds
 * an index in a pool shared by the station. AddedToLogicPage assigns and registers that index,
 * RemovedFromLogicPage releases it, and CanAddToLogicPage refuses new blocks once the pool is
 * full. The variable input count drives the port reducer and enables the first N data inputs and
 * outputs together.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools;
using RemanentMemoryConfig = MeldaRo.ProjectConfiguration.Target.FunctionBlock.RemanentMemoryConfig;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    public sealed class RemanentMemoryViewModel : FunctionBlockViewModelBase<RemanentMemoryConfig>
    {
        /// <summary>
        /// The arguments 2, 8 and 1 match the layout built in the constructor: eight data inputs
        /// from input index 2 and data outputs from output index 1.
        /// </summary>
        private readonly EquivalentPortReducer myPortReducer;
        /// <summary>
        /// The current station's generator, shared by every remanent memory block of that station;
        /// it records which pool indices are taken.
        /// </summary>
        private readonly ConsecutiveNumberGenerator myRemanentMemoriesUsed;

        [DisplayCategory(DisplayCategoryAttribute.Categories.IO), DisplayType(DisplayTypes.Numeric)]
        [SerializationType]
        public int RemanentMemoryIndex
        {
            get
            {
                return TargetConfig.PoolIndex;
            }
            private set
            {
                // Change index, e.g. when adding an existing block then unknown index is set to default 0xFF and must be changed 
                if (value != TargetConfig.PoolIndex)
                {
                    // The index is stored as a byte, so only 0 to 255 can be held.
                    TargetConfig.PoolIndex = (byte) value;
                    // The change is announced without marking the project dirty.
                    OnPropertyChangedNotDirty("RemanentMemoryIndex");
                }
            }
        }

        public RemanentMemoryViewModel()
        {
            myPortReducer = new EquivalentPortReducer(this, true, 2, 8, 1);
            AddInput("PortInputStore", true, "PortFlipFlopSet", false);
            AddInput("PortInputClearStorage", true, "PortFlipFlopReset", false);
            // Input 0 stores and input 1 clears; inputs 2 to 9 carry data, and only the first of
            // them starts enabled.
            AddInput("PortInput1", true, "", false);
            AddInput("PortInput2", false, "", false);
            AddInput("PortInput3", false, "", false);
            AddInput("PortInput4", false, "", false);
            AddInput("PortInput5", false, "", false);
            AddInput("PortInput6", false, "", false);
            AddInput("PortInput7", false, "", false);
            AddInput("PortInput8", false, "", false);

            // Output 0 is the status; data outputs 1 to 8 pair with data inputs 2 to 9.
            AddOutput("PortOutputStatus", true, "", false);
            AddOutput("PortOutput1", true, "", false);
            AddOutput("PortOutput2", false, "", false);
            AddOutput("PortOutput3", false, "", false);
            AddOutput("PortOutput4", false, "", false);
            AddOutput("PortOutput5", false, "", false);
            AddOutput("PortOutput6", false, "", false);
            AddOutput("PortOutput7", false, "", false);
            AddOutput("PortOutput8", false, "", false);
            OnNumberOfIOsChanged();
            // Marks the block as having no pool index yet, so AddedToLogicPage assigns a free one.
            TargetConfig.PoolIndex = 0xFF;
            myRemanentMemoriesUsed = Project.CurrentProject.CurrentStation.RemanentMemoriesUsed;
            // Whenever the pool fills or frees up, the station is told whether another block of
            // this type may be added.
            myRemanentMemoriesUsed.MaximumReached += maximumReached => Project.CurrentProject.CurrentStation.OnIsConfigurationItemAllowed(GetType(), !maximumReached);
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.IO), DisplayType(DisplayTypes.Numeric, Unit = "Inputs", ResourceName = "Inputs", StdValue=1,MinValue = 1, MaxValue = 8)]
        public int VariableNumberOfInputs
        {
            // The store and clear-storage inputs are not counted, so 10 inputs show as 8.
            get { return NumberOfInputs - 2; }
            set
            {
                AddToUndoManagerAndCompile("VariableNumberOfInputs", VariableNumberOfInputs, value, () =>
                {
                    myPortReducer.ChangeNumberOfInputs(value);
                    // For each i below the count, data input i+2 and data output i+1 are enabled.
                    // For a count of 3, inputs 2 to 4 and outputs 1 to 3 are enabled and the rest
                    // are disabled.
                    for (uint i = 0; i < 8; i++)
                    {
                        SetInputEnabled(i + 2, i < value);
                        SetOutputEnabled(i + 1, i < value);
                    }
                    // NumberOfOutputs is read after the enable loop and stored as the serialized
                    // output mask.
                    TargetConfig.OutMaskForSerialization = (uint)NumberOfOutputs;
                    OnNumberOfIOsChanged();
                    OnPropertyAndProjectCrcChanged("VariableNumberOfInputs");
                });
            }
        }

        public override void AddedToLogicPage(LogicPage logicPage)
        {
            base.AddedToLogicPage(logicPage);
            // Blueprint pages neither take nor register pool indices.
            if (!logicPage.IsBlueprint)
            {
                // A fresh block carries 0xFF, and a block may carry an index another block already
                // holds; both get the next free index. An index that is valid and not in use is
                // kept unchanged.
                if (RemanentMemoryIndex == 0xFF || myRemanentMemoriesUsed.IndexIsUsed(RemanentMemoryIndex))
                {
                    int index = myRemanentMemoriesUsed.GetNextIndex();
                    // GetNextIndex returns -1 when the pool has no free index; that raises the
                    // maximum-memory error instead of registering.
                    if (index != -1)
                    {
                        RemanentMemoryIndex = index;
                    }
                    else
                    {
                        MeldaRoError.Throw(ErrorTypes.MaximumRemanentMemoryError);
                    }
                }
                myRemanentMemoriesUsed.Register(RemanentMemoryIndex);
            }
        }

        public override MeldaRoError CanAddToLogicPage(bool isGroup, bool isAdded)
        {
            if (isGroup)
            {
                return MeldaRoError.Create(ErrorTypes.GroupLogicPageAddErrorText, Header);
            }

            // The pool limit is checked only for blocks being added; in all other cases the base
            // class decides.
            if (isAdded && LogicPage.Station.RemanentMemoriesUsed.IsMaximumReached())
            {
                return ErrorTypes.MaximumRemanentMemoryError;
            }

            return base.CanAddToLogicPage(false, isAdded);
        }

        public override void RemovedFromLogicPage()
        {
            // Frees the pool index so GetNextIndex can hand it out again.
            myRemanentMemoriesUsed.DeRegister(RemanentMemoryIndex);
        }
    }
}
