/*
 * Abstract base for restart function blocks, built on FunctionBlockViewModelBase with a
 * RestartBase target configuration. MinPulseTime reads and writes TargetConfig.ResetPulseTime.
 * NumberOfMonitoredInputs enables a leading range of inputs by their Index. The protected
 * constructor adds no ports; AddCommonIo adds seven enable inputs and two outputs, so the ports
 * exist only after it is called.
 */
#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MeldaRo.Communication.Interfaces;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Shared;
using MeldaRo.Serialization;
using MeldaRo.Tools;
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;

#endregion

// ReSharper disable once CheckNamespace
namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    #region RestartBaseViewModel

    /// <summary>
    ///     Restart <see cref="ConfigurationItemBase" />
    /// </summary>
    /// <typeparam name="TRestartBase">TargetConfig</typeparam>
    public abstract class RestartBaseViewModel<TRestartBase> : FunctionBlockViewModelBase<TRestartBase>, IFunctionBlockRestart where TRestartBase : RestartBase, new()
    {
        #region properties

        #region public

        /// <summary>
        ///     Minimal time of high signal before considering as valid [100ms-20s]
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.EnableConditions), DisplayType(DisplayTypes.ConfigurationItemList)]
        public PulseTimes MinPulseTime
        {
            get { return (TargetConfig).ResetPulseTime; }
            set { AddToUndoManagerAndCompile(MinPulseTime, value, () => { TargetConfig.ResetPulseTime = value; OnPropertyAndProjectCrcChanged(); }); }
        }

        /// <summary>
        ///   Selects how many monitored inputs are to be used
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Settings), DisplayType(DisplayTypes.IntSlider, 0, 1, 7, 1, "", "Inputs")]
        public int NumberOfMonitoredInputs
        {
            // One is subtracted here and added back in the setter, so the getter and setter
            // round-trip.
            get { return NumberOfInputs - 1; }
            set
            {
                AddToUndoManagerAndCompile(NumberOfMonitoredInputs, value, () =>
                    {
                        // Every input with an Index below value + 1 is enabled and the rest are
                        // disabled. For example, value 3 gives newInputCount 4, which enables
                        // indices 0 to 3.
                        var newInputCount = value + 1;
                        // The foreach casts each entry of Inputs to InputPort to read its Index.
                        foreach (InputPort input in Inputs)
                        {
                            SetInputEnabled(input.Index, input.Index < newInputCount);
                        }
                        // The IO count change is raised first, and the CRC change follows once all
                        // ports are updated.
                        OnNumberOfIOsChanged();
                        OnPropertyAndProjectCrcChanged();
                    });
            }
        }

        #endregion

        #region protected

        /// <summary>
        /// Initializes a new instance of the <see cref="RestartBaseViewModel{TRestartBase}"/> class.
        /// </summary>
        protected RestartBaseViewModel()
        {
        }

        /// <summary>
        /// Adds the common Inputs/Outputs
        /// </summary>
        protected void AddCommonIo()
        {
            // Inputs are added in order, so each one's Index matches the position
            // NumberOfMonitoredInputs compares against. Seven enable inputs match the slider
            // maximum of 7.
            AddInput("PortEnable1", true);
            AddInput("PortEnable2", false);
            AddInput("PortEnable3", false);
            AddInput("PortEnable4", false);
            AddInput("PortEnable5", false);
            AddInput("PortEnable6", false);
            AddInput("PortEnable7", false);
            AddOutput("PortEnable", true);
            AddOutput("PortEnableConditionMet", true);
        }

        #endregion

        #endregion

    }

    #endregion

}
