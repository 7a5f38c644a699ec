/*
 * Mediates between the GUI configuration of a CPU or I/O module and its target hardware
 * configuration, and tracks how the inputs share the module's test outputs. Writing
 * GuiConfiguration copies per-pin values into the target through the abstract Set… hooks, and
 * reading TargetConfiguration first pulls them back through the Get… hooks. Both paths then
 * rebuild the shared myTestConfiguration in CalculateTargetConfigurationTestLimits. The TestOutput
 * texts, tooltips and used flags are read from myTestConfiguration. Adding or removing items calls
 * OnTestParameterChanged, which recalculates the test outputs and raises change notifications by
 * property name.
 */
namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using NLog;

    using MeldaRo.Global.Contracts;

    using MeldaRo.ProjectConfiguration.Resources;

    using MeldaRo.ProjectConfiguration.Target.Hardware;
    using MeldaRo.Tools;
    using MeldaRo.ProjectConfiguration.Interfaces;
    using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
    using MeldaRo.Gui.Interfaces;

    using MeldaRo.Tools.Safe;

    /// <summary>
    /// Derived classes supply the per-pin get and set hooks, the physical test output count and the
    /// stored terminal type. Per-output gap and period calculation is an optional hook.
    /// </summary>
    public abstract class CpuIoModuleTargetViewModel<T>
        : CpuIoModuleBaseViewModel<T>
        where T : HardwareModuleBase, new()
    {
        /// <summary>The first test output.</summary>
        protected const int TestOutputStartIndex = 100;

        /// <summary>The logger.</summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>The inputs sources of the test outputs.</summary>
        private readonly ConsolidatedTestOutputConfiguration myTestConfiguration;

        /// <summary>
        /// Builds a pin label from zero-based indices with one-based numbers, each prefixed by
        /// name. For indices {0, 2} and name "T", Join gives "1/T3" and the prefix makes "T1/T3".
        /// Empty indices give just the name.
        /// </summary>
        private static readonly Func<IEnumerable<uint>, string, string> MakePinNames = (indices, name) =>
            {
                return name + string.Join(
                    "/" + name,
                        (from s in indices select s + 1).ToArray());
            };

        /// <summary>
        /// Joins the short names of the given containers with "/", keeping their enumeration order.
        /// </summary>
        private static readonly Func<IEnumerable<IIoHardwareContainer>, string> MakePinNamesForContainers =
            indices =>
            {
                return string.Join("/", (from s in indices select s.GetName(false)).ToArray());
            };

        /// <summary>
        /// numTestOutputs sets the size of the consolidated test configuration, which later drives
        /// the notification loop and the default input-to-test-output mapping.
        /// </summary>
        protected CpuIoModuleTargetViewModel(int inputs, int outputs, int configurable, uint numTestOutputs)
            : base(inputs, outputs, configurable)
        {
            this.myTestConfiguration = new ConsolidatedTestOutputConfiguration(numTestOutputs);
        }

        /// <summary>
        /// Implementation for the target configuration's physical test outputs.
        /// </summary>
        protected abstract uint TargetConfigurationPhysicalTestOutputs { get; }

        /// <summary>
        /// Sets the target configuration's terminal type.
        /// </summary>
        protected abstract TerminalTypes TargetTerminaltype { set; get; }

        #region public

        /// <summary>
        /// Output containers whose hardware is not output hardware are skipped by OfType, so one
        /// output with DisableTestPulses is enough to make this true.
        /// </summary>
        public virtual bool AreTestOutputsDisabled => this.OutputContainers
            .Select(s => s.ConfigurationItemIoHardware).OfType<IIoOutputHardware>()
            .Any(output => output.DisableTestPulses);


        /// <summary>
        /// Sets the configuration with data from the GUI.
        /// </summary>
        public override XElement GuiConfiguration
        {
            get
            {
                return base.GuiConfiguration;
            }

            set
            {
                // The base setter runs first so the pins already hold the new GUI values when they
                // are pushed to the target.
                base.GuiConfiguration = value;

                this.SetTargetConfiguration();
                // Test limits are recalculated after the target values are written, because the
                // check reads each input's test configuration.
                this.CalculateTargetConfigurationTestLimits();
            }
        }

        /// <summary>
        /// OnTestParameterChanged raises this name as "IsTestOutput{i}Used", so renaming this
        /// property would silently stop its notifications.
        /// </summary>
        public bool IsTestOutput0Used => this.IsTestOutputUsed(0);

        public bool IsTestOutput1Used => this.IsTestOutputUsed(1);

        public override XElement TargetConfiguration
        {
            get
            {
                // Every read re-pulls all pins from the target and recalculates the test limits
                // before the base value is returned, so the getter has side effects and logs each
                // time.
                this.GetTargetConfiguration();
                return base.TargetConfiguration;
            }

            set
            {
                base.TargetConfiguration = value;
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.ContactProtection, 0)]
        [DisplayType(DisplayTypes.DesignableDropDown, 5, "", "", true)]
        public override Terminals TerminalType
        {
            get
            {
                // Any stored type other than Screw is shown as a spring-loaded terminal.
                return this.TargetTerminaltype == TerminalTypes.Screw
                    ? Terminals.ScrewTerminal
                    : Terminals.SpringLoadedTerminal;
            }

            set
            {
                // The change goes through the undo manager with the old and new values. The action
                // converts the GUI enum back to the target enum and raises both the property
                // change and the project CRC change.
                this.AddToUndoManager(
                    nameof(this.TerminalType),
                    this.TerminalType,
                    value,
                    () =>
                        {
                            this.TargetTerminaltype = value == Terminals.ScrewTerminal
                                                              ? TerminalTypes.Screw
                                                              : TerminalTypes.Spring;
                            this.OnPropertyAndProjectCrcChanged(nameof(this.TerminalType));
                        });
            }
        }
        
        [DisplayCategory(DisplayCategoryAttribute.Categories.TestOutputSettings, 0)]
        [DisplayType(DisplayTypes.InfoText, 100, "", "", true)]
        public virtual string TestOutput0 { get { return this.GetTestOutputConfigDescription(0, false); } }
        [UsedImplicitly]
        public string TestOutput0Tooltip { get { return this.GetTestOutputConfigDescription(0, true); } }

        [DisplayCategory(DisplayCategoryAttribute.Categories.TestOutputSettings, 0)]
        [DisplayType(DisplayTypes.InfoText, 101, "", "", true)]
        public virtual string TestOutput1 { get { return this.GetTestOutputConfigDescription(1, false); } }
        [UsedImplicitly]
        public string TestOutput1Tooltip { get { return this.GetTestOutputConfigDescription(1, true); } }
        /// <summary>
        /// Lists the output containers whose output hardware has DisableTestPulses set, joined with
        /// "/", and inserts them into the resource text.
        /// </summary>
        public string TestOutputsDisabledText => string.Format(
            Resource.ConfigurationTestOutputsDisabledText,
            MakePinNamesForContainers(
                    this.OutputContainers
                    .Where(container =>
                        container.ConfigurationItemIoHardware is IIoOutputHardware
                        && ((IIoOutputHardware)container.ConfigurationItemIoHardware).DisableTestPulses)));

        #endregion

        #region public overrides

        public override void AddItem(object sender, EventArgs eventArgs)
        {
            // The base adds the item first, and only then are the test outputs recalculated, so
            // the new pin takes part in the check.
            base.AddItem(sender, eventArgs);
            this.OnTestParameterChanged();

            // refresh DI hardware pin selectability
            var configItem = sender as ConfigurationItemBase;
            // Only senders that are configuration items reach the pin hook. Other senders just
            // trigger the recalculation.
            if (configItem != null)
            {
                this.ModifyIOPinIfNeeded(configItem);
            }
        }

        /// <summary>
        /// Default implementation does nothing.
        /// </summary>
        protected virtual void ModifyIOPinIfNeeded(ConfigurationItemBase objItem)
        {
        }

        /// <summary>
        /// Recalculates the test limits and then notifies the UI about every per-test-output
        /// property and the disabled-output summary.
        /// </summary>
        public override void OnTestParameterChanged()
        {
            this.CalculateTargetConfigurationTestLimits();
            // The names are built as strings and must match the property names. With a count of 2,
            // notifications go out for TestOutput0, TestOutput1 and their tooltips and used flags.
            for (var i = 0; i < this.TargetConfigurationTestOutputs; ++i)
            {
                this.OnPropertyAndProjectCrcChanged($"TestOutput{i}");
                this.OnPropertyAndProjectCrcChanged($"TestOutput{i}Tooltip");
                this.OnPropertyAndProjectCrcChanged($"IsTestOutput{i}Used");
            }

            this.OnPropertyAndProjectCrcChanged(nameof(this.AreTestOutputsDisabled));
            this.OnPropertyAndProjectCrcChanged(nameof(this.TestOutputsDisabledText));
        }

        /// <inheritdoc />
        public override void RemoveConfigurationItemsFromHardwareModule(IConfigurationItemIoContainer target)
        {
            base.RemoveConfigurationItemsFromHardwareModule(target);
            // Recalculation runs after the base removal, so the removed pins no longer count
            // toward any test output.
            this.OnTestParameterChanged();
        }

        #endregion

        #region protected

        protected virtual void CalculateTargetConfigurationTestOutput(
            uint index,
            TestOutputConfiguration testOutputConfiguration)
        {
        }

        /// <summary>
        /// Computes the target gap and period from the test output configuration and writes them
        /// back through the ref parameters. When that test output is in use, each value that
        /// changed is reported as an info status message. index must be below the length of the
        /// Data array, otherwise the indexer throws.
        /// </summary>
        protected void SetTestOutputConfiguration(
            uint index,
            TestOutputConfiguration testOutputConfiguration,
            ref byte gap,
            ref ushort period)
        {
            var origGap = gap;
            var origPeriod = period;
            // The calculated values replace the caller's values even when the output is unused.
            // Only the messages depend on UseTestOutput.
            var conf = testOutputConfiguration.CalculateTargetConfig();
            gap = conf.TestGap;
            period = conf.TestPeriod;
            if (this.myTestConfiguration.Data[index].OutputConfiguration.UseTestOutput)
            {
                // The label is "T" for CPU modules and "X" otherwise, numbered from one, so index
                // 0 on a CPU is reported as "T1".
                var testOutput = (this is ICpuModule ? "T" : "X") + (index + 1);
                if (gap != origGap)
                {
                    // If no status message distributor is registered, the change is applied
                    // without any message.
                    Locator.GetService<IStatusMessageDistributor>()?.DistributeMessage(
                        string.Format(
                            Resource.ConfigurationTestGapChanged,
                            this.Name,
                            testOutput,
                            origGap,
                            gap),
                        StatusMessageSeverity.Info,
                        StatusMessageImportance.Normal);
                }

                if (period != origPeriod)
                {
                    Locator.GetService<IStatusMessageDistributor>()?.DistributeMessage(
                        string.Format(
                            Resource.ConfigurationTestPeriodChanged,
                            this.Name,
                            testOutput,
                            origPeriod,
                            period),
                        StatusMessageSeverity.Info,
                        StatusMessageImportance.Normal);
                }
            }
        }

        /// <summary>
        /// Returns the physical pin line followed by one of three states: unused, invalid with the
        /// input names, or valid with effective gap, period and input names. Only the tooltip
        /// variant adds the error text for the invalid state.
        /// </summary>
        protected string GetTestOutputConfigDescription(uint index, bool withErrorDescription)
        {
            // Before the consolidated configuration exists the text is empty, with not even the
            // pin line.
            if (this.myTestConfiguration?.Data == null)
            {
                return string.Empty;
            }

            var ret = new System.Text.StringBuilder();
            // The pin line maps this test output to its physical outputs. With 4 physical and 2
            // consolidated outputs on a CPU, index 1 shows "T2/T4".
            ret.AppendFormat("{0}\n", CpuIoModuleTargetViewModel<T>.MakePinNames(this.PhysicalOutputsForTestOutput(index), this is ICpuModule ? "T" : "X"));
            // Indices past the consolidated data are shown as unused instead of throwing.
            if (index >= this.myTestConfiguration.Data.Length)
            {
                ret.AppendFormat(Resource.ConfigurationTestOutputUnusedMask);
                return ret.ToString();
            }

            var testConfig = this.myTestConfiguration.Data[index];
            // InputsConsidered holds positions into InputContainers, so the containers are looked
            // up by index directly.
            var inputs = testConfig.InputsConsidered.Select(inputIndex =>
                    this.InputContainers[(int)inputIndex])
                .ToArray();

            // update test output info in inputs
            foreach (var inputIndex in testConfig.InputsConsidered)
            {
                (this.InputContainers[(int)inputIndex].ConfigurationItemIoHardware as IIoInputHardware)
                    ?.SetTestOutputIsValid(index, testConfig.Valid, testConfig.Error);
            }

            // The inputs are updated with validity before this check, so they receive the state
            // even when the test output is unused.
            if (!testConfig.OutputConfiguration.UseTestOutput)
            {
                ret.AppendFormat(Resource.ConfigurationTestOutputUnusedMask);
                return ret.ToString();
            }

            if (!testConfig.Valid)
            {
                ret.AppendFormat(Resource.ConfigurationTestOutputInvalidMask, MakePinNamesForContainers(inputs));
                if (withErrorDescription)
                {
                    ret.Append(Environment.NewLine + testConfig.Error);
                }

                return ret.ToString();
            }

            // Only a valid configuration shows the effective gap, which comes from the target
            // configuration rather than the raw gap.
            ret.AppendFormat(
                Resource.ConfigurationTestOutputValidMask,
                testConfig.TargetConfiguration.EffectiveTestGap,
                testConfig.TargetConfiguration.TestPeriod,
                MakePinNamesForContainers(inputs));
            return ret.ToString();
        }

        /// <summary>
        /// By default the mode is ignored and inputs are spread round-robin. With 2 consolidated
        /// outputs, inputs 0, 2 and 4 map to test output 0 and inputs 1 and 3 map to 1. A count of
        /// zero would throw DivideByZeroException.
        /// </summary>
        protected virtual uint InputIndexToTargetConfigTestOutputIndex(
            uint inputIndex,
            CpuInput.TestableModes mode)
        {
            return inputIndex % this.TargetConfigurationTestOutputs;
        }

        /// <summary>
        /// Out-of-range indices and a missing configuration both count as unused.
        /// </summary>
        protected bool IsTestOutputUsed(uint index)
        {
            if (this.myTestConfiguration?.Data == null)
            {
                return false;
            }

            return index < this.myTestConfiguration.Data.Length
                   && this.myTestConfiguration.Data[index].OutputConfiguration.UseTestOutput;
        }

        #endregion

        #region private

        /// <summary>
        /// Walks the containers in order, using the position in the sequence as the pin index. It
        /// calls func once per pin, and once per half of a dual pin. Every non-null container must
        /// sit at the module position equal to its sequence position, otherwise an exception is
        /// thrown.
        /// </summary>
        private static void DoForAllInputsOrOutputs<TIoHardware, TIoDualHardware>(
            IEnumerable<IIoHardwareContainer> hardware,
            Action<uint, TIoHardware, TIoDualHardware, bool> func) where TIoDualHardware : class, IIoDualHardware
            where TIoHardware : class, IConfigurationItemIo
        {
            uint pinIndex = 0;
            foreach (var container in hardware)
            {
                // Null entries are allowed and still advance pinIndex, which is why FilteredItems
                // keeps placeholders.
                if (container != null && (int)pinIndex != container.ModulePosition)
                {
                    throw new MeldaRoException(
                        "The expected pin-index {0} is not equals to the current module position {1}.",
                        pinIndex,
                        container.ModulePosition);
                }

                // A null container yields null hardware. Hardware that is not TIoHardware makes
                // the cast throw InvalidCastException.
                var ioHardware = (TIoHardware)container?.ConfigurationItemIoHardware;
                var dualHardware = ioHardware as TIoDualHardware;
                if (dualHardware != null)
                {
                    // Dual hardware is handled entirely at the even pin: (2, false) and then (3,
                    // true). At the odd pin 3 nothing is called, so each half is visited exactly
                    // once.
                    if (pinIndex % 2 == 0)
                    {
                        func(pinIndex, ioHardware, dualHardware, false);
                        func(pinIndex + 1, ioHardware, dualHardware, true);
                    }
                }
                else
                {
                    // Single and empty pins get a null dual argument. An empty pin also gets null
                    // hardware, which callers must tolerate.
                    func(pinIndex, ioHardware, null, false);
                }

                ++pinIndex;
            }
        }

        private void GetTargetConfiguration()
        {
            // Inputs are pulled before outputs, and the test limits are recalculated last so they
            // see the refreshed pin values.
            Logger.Info("[{0}]: Calculating target configuration", this.Name);
            this.DoForAllInputs(this.GetTargetConfigurationInput);
            this.DoForAllOutputs(this.GetTargetConfigurationOutput);
            this.CalculateTargetConfigurationTestLimits();
        }

        /// <summary>
        /// Resets the consolidated check, feeds in each input's test configuration under its mapped
        /// test output index, and validates. Only when the whole check passes are per-output target
        /// values computed through the hook.
        /// </summary>
        private void CalculateTargetConfigurationTestLimits()
        {
            if (this.myTestConfiguration?.Data == null)
            {
                return;
            }

            this.myTestConfiguration.PrepareCheck();

            // check input pin configuration:
            // there are no invalid test outputs used
            this.DoForAllInputs((uInd, ioHar, dualHar, isSecondOfDual) =>
            {
                // Empty or filtered-out pins have no hardware and do not take part in the check.
                if (ioHar == null)
                {
                    return;
                }

                var ind = this.InputIndexToTargetConfigTestOutputIndex(uInd, ioHar.TestConfiguration.TestOutputMode);
                this.myTestConfiguration.ConsiderTestOutputConfiguration(uInd, ioHar, ind);
            });

            // When the check fails, the derived per-output calculation is skipped entirely,
            // leaving the previous target gap and period untouched.
            var configValid = this.myTestConfiguration.Check();

            var testOutputs = this.myTestConfiguration.Data;
            if (configValid)
            {
                for (uint index = 0; index < testOutputs.Length; ++index)
                {
                    this.CalculateTargetConfigurationTestOutput(index, testOutputs[index].OutputConfiguration);
                }
            }
        }

        private void DoForAllInputs(
            Action<uint, IIoInputHardware, IIoDualInputHardware, bool> func)
        {
            DoForAllInputsOrOutputs(
                this.FilteredItems(this.InputContainers, IoContainerTypes.Input),
                func);
        }

        private void DoForAllOutputs(
            Action<uint, IIoOutputHardware, IIoDualOutputHardware, bool> func)
        {
            DoForAllInputsOrOutputs(
                this.FilteredItems(this.OutputContainers, IoContainerTypes.Output),
                func);
        }

        /// <summary>
        /// Replaces containers of the other I/O type with null instead of dropping them, so
        /// positions stay aligned with ModulePosition. For [input, output, input] filtered for
        /// inputs, the result is [c0, null, c2].
        /// </summary>
        private IIoHardwareContainer[] FilteredItems(
            IEnumerable<IIoHardwareContainer> items,
            IoContainerTypes type)
        {
            return items.Select(item =>
                {
                    if (item.IoType != type)
                    {
                        return null;
                    }

                    return item;
                }).ToArray();
        }

        /// <summary>
        /// Sets the configuration.
        /// </summary>
        private void SetTargetConfiguration()
        {
            // All inputs are written before any output.
            this.DoForAllInputs(this.SetTargetConfigurationInput);
            this.DoForAllOutputs(this.SetTargetConfigurationOutput);
        }

        /// <summary>
        /// Implementations of this abstract method must get the hardware configuration for an input 
        /// pin at the specified module position.
        /// </summary>
        /// <param name="uIndex"> The global input index. </param>
        /// <param name="ioHardware">
        /// The <see cref="IIoInputHardware"/> object instance at the specified module position.
        /// </param>
        /// <param name="dualHardware">
        /// The <see cref="IIoDualInputHardware"/> object instance at the specified module position, if the module is equipped with dual hardware.
        /// </param>
        new protected abstract void GetTargetConfigurationInput(
            uint uIndex,
            IIoInputHardware ioHardware,
            IIoDualInputHardware dualHardware,
            bool isSecondOfDual);

        /// <summary>
        /// Implementations of this abstract method must get the hardware configuration for an output 
        /// pin at the specified module position.
        /// </summary>
        /// <param name="uIndex"> The global output index. </param>
        /// <param name="ioHardware">
        /// The <see cref="IIoOutputHardware"/> object instance at the specified module position.
        /// </param>
        /// <param name="dualHardware">
        /// The <see cref="IIoDualOutputHardware"/> object instance at the specified module position, if the module is equipped with dual hardware.
        /// </param>
        new protected abstract void GetTargetConfigurationOutput(uint uIndex,
            IIoOutputHardware ioHardware,
            IIoDualOutputHardware dualHardware,
            bool isSecondOfDual);

        /// <summary>
        /// Implementations of this method must set the hardware configuration for an input 
        /// pin at the specified module position.
        /// </summary>
        /// <param name="uIndex"> The global input index. </param>
        /// <param name="ioHardware">
        /// The <see cref="IIoInputHardware"/> object instance at the specified module position.
        /// </param>
        /// <param name="dualHardware">
        /// The <see cref="IIoDualInputHardware"/> object instance at the specified module position, if the module is equipped with dual hardware.
        /// </param>
        new protected abstract void SetTargetConfigurationInput(
            uint uIndex,
            IIoInputHardware ioHardware,
            IIoDualInputHardware dualHardware,
            bool isSecondOfDual);

        /// <summary>
        /// Implementations of this method must set the hardware configuration for an output 
        /// pin at the specified module position.
        /// </summary>
        /// <param name="uIndex"> The global output index.</param>
        /// <param name="ioHardware">
        ///  The <see cref="IIoOutputHardware"/> object instance at the specified module position.
        /// </param>
        /// <param name="dualHardware">
        /// The <see cref="IIoDualOutputHardware"/> object instance at the specified module position, if the module is equipped with dual hardware.
        /// </param>
        new protected abstract void SetTargetConfigurationOutput(uint uIndex,
            IIoOutputHardware ioHardware,
            IIoDualOutputHardware dualHardware,
            bool isSecondOfDual);

        #endregion

        #region private

        /// <summary>
        /// Calculate the module outputs that correspond to the specified test output.
        /// </summary>
        /// <param name="testOutputIndex">Test output index.</param>
        /// <returns>Indices of the corresponding physical outputs.</returns>
        private IEnumerable<uint> PhysicalOutputsForTestOutput(uint testOutputIndex)
        {
            // Selects every physical test output whose index modulo the consolidated count equals
            // the requested index. With 4 physical and 2 consolidated outputs, index 0 gives {0,
            // 2} and index 1 gives {1, 3}.
            return Enumerable.Range(0, (int)this.TargetConfigurationPhysicalTestOutputs)
                .Select(i => (uint)i)
                .Where(physical => testOutputIndex == physical % this.TargetConfigurationTestOutputs)
                .ToArray();
        }

        /// <summary>
        /// Returns the count of consolidated outputs.
        /// </summary>
        private uint TargetConfigurationTestOutputs => this.myTestConfiguration.Count;

        #endregion
    }
}
