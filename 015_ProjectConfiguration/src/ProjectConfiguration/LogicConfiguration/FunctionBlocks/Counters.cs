#region Using Directives

using MeldaRo.Communication.Interfaces;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Serialization;
using MeldaRo.Tools;
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;

#endregion

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    #region CounterDownViewModel

    /// <summary>
    /// <see cref="FunctionBlockViewModelBase{T}"/> for CounterDown function block
    /// </summary>
    public sealed class CounterDownViewModel : FunctionBlockViewModelBase<CounterDownConfig>
    {
        #region public properties

        /// <summary>
        /// The time to pulse the reset to start port
        /// </summary>
        /// <remarks>0 is on until counter up event, greater 0 values are given in ms, number can be rounded</remarks>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Underflow), DisplayType(DisplayTypes.ConfigurationItemList, 2)]
        public PulseTimes SetToStartTime
        {
            get { return TargetConfig.ResetToStartPulse; }
            set { AddToUndoManagerAndCompile(SetToStartTime, value, () => { TargetConfig.ResetToStartPulse = value; OnPropertyAndProjectCrcChanged(); }); }
        }

        /// <summary>
        /// The value the counter is set to at start
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Underflow), DisplayType(DisplayTypes.Int16Slider, 1, 1, ushort.MaxValue, 1)]
        public ushort Start
        {
            get { return TargetConfig.Start; }
            set { AddToUndoManagerAndCompile(Start, value, () => { TargetConfig.Start = value; OnPropertyAndProjectCrcChanged(); }); }
        }

        /// <summary>
        /// The modi for underflow reset
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Underflow), DisplayType(DisplayTypes.ConfigurationItemList)]
        public ViewmodelSetModes UnderflowResetMode
        {
            get { return (ViewmodelSetModes) TargetConfig.UnderflowResetMode; }
            set { AddToUndoManagerAndCompile(UnderflowResetMode, value, () => { TargetConfig.UnderflowResetMode = (SetModes) value; OnNumberOfIOsChanged(); OnPropertyAndProjectCrcChanged(); }); }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CounterDownViewModel"/> class.
        /// </summary>
        public CounterDownViewModel()
        {
            AddInput("PortUp", false);
            AddInput("PortDown", true);
            AddInput("PortResetToZero", false, "PortFlipFlopReset");
            AddInput("PortSetToStart", true, "PortFlipFlopSet");
            AddOutput("PortOverflow", false);
            AddOutput("PortUnderflow", true);
            OnNumberOfIOsChanged();
        }

        #endregion



    }

    #endregion

    #region CounterUpDownViewModel

    /// <summary>
    /// <see cref="FunctionBlockViewModelBase{T}"/> for CounterUpDown function block
    /// </summary>
    public sealed class CounterUpDownViewModel : FunctionBlockViewModelBase<CounterUpDownConfig>
    {
        #region public properties

        /// <summary>
        /// The limit for overflow
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Overflow), DisplayType(DisplayTypes.Int16Slider, 1, 1, ushort.MaxValue, 1, ResourceName = "OverflowLimit")]
        public ushort Overflow
        {
            get { return TargetConfig.Overflow; }
            set { AddToUndoManagerAndCompile(Overflow, value, () => { TargetConfig.Overflow = value; OnPropertyAndProjectCrcChanged(); }); }
        }

        /// <summary>
        /// The resetmode for overflow handling
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Overflow), DisplayType(DisplayTypes.ConfigurationItemList)]
        public ViewmodelSetModes OverflowResetMode
        {
            get { return (ViewmodelSetModes) TargetConfig.OverflowResetMode; }
            set { AddToUndoManagerAndCompile(OverflowResetMode, value, () => { TargetConfig.OverflowResetMode = (SetModes) value; OnNumberOfIOsChanged(); OnPropertyAndProjectCrcChanged(); }); }
        }

        /// <summary>
        /// The time to pulse the reset to zero port
        /// </summary>
        /// <remarks>0 is on until counter up event, greater 0 values are given in ms, number can be rounded</remarks>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Overflow), DisplayType(DisplayTypes.ConfigurationItemList, 2)]
        public PulseTimes ResetToZeroTime
        {
            get { return TargetConfig.ResetToZeroPulse; }
            set { AddToUndoManagerAndCompile(ResetToZeroTime, value, () => { TargetConfig.ResetToZeroPulse = value; OnPropertyAndProjectCrcChanged(); }); }
        }

        /// <summary>
        /// The time to pulse the reset to start port
        /// </summary>
        /// <remarks>0 is on until counter up event, greater 0 values are given in ms, number can be rounded</remarks>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Underflow), DisplayType(DisplayTypes.ConfigurationItemList, 2)]
        public PulseTimes SetToStartTime
        {
            get { return TargetConfig.ResetToStartPulse; }
            set { AddToUndoManagerAndCompile(SetToStartTime, value, () => { TargetConfig.ResetToStartPulse = value; OnPropertyAndProjectCrcChanged(); }); }
        }

        /// <summary>
        /// The value the counter is set to at start
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Underflow), DisplayType(DisplayTypes.Int16Slider, 1, MaxValueBinding = "Overflow", MinValue = 1, Ticks = 1)]
        public ushort Start
        {
            get { return TargetConfig.Start; }
            set { AddToUndoManagerAndCompile(Start, value, () => { TargetConfig.Start = value; OnPropertyAndProjectCrcChanged(); }); }
        }

        /// <summary>
        /// The modi for underflow reset
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Underflow), DisplayType(DisplayTypes.ConfigurationItemList)]
        public ViewmodelSetModes UnderflowResetMode
        {
            get { return (ViewmodelSetModes) TargetConfig.UnderflowResetMode; }
            set { AddToUndoManagerAndCompile(UnderflowResetMode, value, () => { TargetConfig.UnderflowResetMode = (SetModes) value; OnNumberOfIOsChanged(); OnPropertyAndProjectCrcChanged(); }); }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CounterUpDownViewModel"/> class.
        /// </summary>
        public CounterUpDownViewModel()
        {
            AddInput("PortUp");
            AddInput("PortDown");
            AddInput("PortResetToZero", true, "PortFlipFlopReset");
            AddInput("PortSetToStart", true, "PortFlipFlopSet");
            AddOutput("PortOverflow");
            AddOutput("PortUnderflow");
            OnNumberOfIOsChanged();
        }

        #endregion



    }

    #endregion

    #region CounterUpViewModel

    /// <summary>
    /// <see cref="FunctionBlockViewModelBase{T}"/> for CounterUp function block
    /// </summary>
    public sealed class CounterUpViewModel : FunctionBlockViewModelBase<CounterUpConfig>
    {
        #region public properties

        /// <summary>
        /// The limit for overflow
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Overflow), DisplayType(DisplayTypes.Int16Slider, 1, 1, ushort.MaxValue, 1, ResourceName = "OverflowLimit")]
        public ushort Overflow
        {
            get { return TargetConfig.Overflow; }
            set { AddToUndoManagerAndCompile(Overflow, value, () => { TargetConfig.Overflow = value; OnPropertyAndProjectCrcChanged(); }); }
        }

        /// <summary>
        /// The resetmode for overflow handling
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Overflow), DisplayType(DisplayTypes.ConfigurationItemList)]
        public ViewmodelSetModes OverflowResetMode
        {
            get { return (ViewmodelSetModes) TargetConfig.OverflowResetMode; }
            set { AddToUndoManagerAndCompile(OverflowResetMode, value, () => { TargetConfig.OverflowResetMode = (SetModes) value; OnNumberOfIOsChanged(); OnPropertyAndProjectCrcChanged(); }); }
        }

        /// <summary>
        /// The time to pulse the reset to zero port
        /// </summary>
        /// <remarks>0 is on until counter up event, greater 0 values are given in ms, number can be rounded</remarks>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Overflow), DisplayType(DisplayTypes.ConfigurationItemList, 2)]
        public PulseTimes ResetToZeroTime
        {
            get { return TargetConfig.ResetToZeroPulse; }
            set { AddToUndoManagerAndCompile(ResetToZeroTime, value, () => { TargetConfig.ResetToZeroPulse = value; OnPropertyAndProjectCrcChanged(); }); }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CounterUpViewModel"/> class.
        /// </summary>
        public CounterUpViewModel()
        {
            AddInput("PortUp");
            AddInput("PortDown", false);
            AddInput("PortResetToZero", true, "PortFlipFlopReset");
            AddInput("PortSetToStart", false, "PortFlipFlopSet");
            AddOutput("PortOverflow");
            AddOutput("PortUnderflow", false);
            OnNumberOfIOsChanged();
        }

        #endregion



    }


    #endregion
}
