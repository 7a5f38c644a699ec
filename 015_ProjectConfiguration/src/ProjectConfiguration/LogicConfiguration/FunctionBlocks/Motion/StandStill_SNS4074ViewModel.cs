/*
 * View model for the standstill monitoring block, keeping its settings in TargetConfig and its
 * ports in step with them. The constructor creates four inputs and eight outputs in the order the
 * index constants expect; each setter applies its change inside AddToUndoManagerAndCompile, then
 * enables or disables the matching ports and raises change notifications. Connecting the motion
 * input to motion hardware chooses TargetConfig.Mode from the hardware's port count and padding,
 * and UpdateWarningOutputs then combines Mode with UseErrorFlags, UseWarningFlags and a static
 * table to enable the error and warning outputs. Frequencies are kept in hundredths of Hz, with
 * the minimum derived from the maximum and a hysteresis percentage.
 */
using System;
using System.Collections.Generic;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock.Motion;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Motion
{
    /// <summary>
    ///   View model for FBSNS4074
    /// </summary>
    public sealed class StandStill_SNS4074ViewModel :
        FunctionBlockViewModelBase <StandStill_SNS4074Config>
    {
        #region Static fields
        /// <summary>
        ///   For displaying the input names
        ///   name(i);i corresponds to TargetConfig.Mode
        /// </summary>
        private const int RestartIndex = 1;

        /// <summary>
        ///   For displaying the input names
        ///   name($enableBypass(i));i corresponds to TargetConfig.Mode">
        /// </summary>
        private const int BypassOrMuteIndex = 2;

        /// <summary>
        ///   For displaying the input names
        ///   name($reset(i));i corresponds to TargetConfig.Mode
        /// </summary>
        private const int ResetIndex = 3;

        /// <summary>
        ///   For displaying the output names
        ///   name($restart(i));i corresponds to TargetConfig.Mode
        /// </summary>
        private const int RestartRequiredIndex = 1;

        /// <summary>
        ///   For displaying the output names
        ///   name($reset(i));i corresponds to TargetConfig.Mode
        /// </summary>
        private const int ResetRequiredIndex = 2;

        /// <summary>
        ///   For displaying the output names
        ///   name($errorCut(i));i corresponds to TargetConfig.Mode
        /// </summary>
        private const int ErrorCutOffIndex = 3;

        /// <summary>
        ///   For displaying the output names
        ///   name($errorSensor(i));i corresponds to TargetConfig.Mode
        /// </summary>
        private const int ErrorSensorIndex = 4;

        /// <summary>
        ///   For displaying the output names 
        ///   name($errorDiscrepancy(i));i corresponds to TargetConfig.Mode
        /// </summary>
        private const int ErrorDiscrepancyIndex = 5;

        /// <summary>
        ///   For displaying the output names
        ///   name($warningVibration(i));i corresponds to TargetConfig.Mode
        /// </summary>
        private const int WarningVibrationIndex = 6;

        /// <summary>
        ///   For displaying the output names 
        ///   name($error90Phase(i));i corresponds to TargetConfig.Mode
        /// </summary>
        private const int Warning90PhaseIndex = 7;

        /// <summary>
        /// Bounds for the Hysteresis percentage, used as the GUI range and, for the upper one, in
        /// SetMinFrequencyFromHysteresis.
        /// </summary>
        private const int HYSTERESIS_MIN_VALUE = 0;

        private const int HYSTERESIS_MAX_VALUE = 50;

        /// <summary>
        ///   Map for the GUI
        ///   there is one list of booleans for each error output pin;
        ///   the boolean in it corresponds to TargetConfig.Mode and tells
        ///   if the output is enabled for that mode.
        /// </summary>
        private static readonly Dictionary<int, bool[]> ErrorWarningOutputsEnabled =
            new Dictionary<int, bool[]>
                {
                    {ErrorCutOffIndex, new[] {true, true, true, true}},
                    {ErrorSensorIndex, new[] {true, true, true, false}},
                    {ErrorDiscrepancyIndex, new[] {true, false, true, false}},
                    {WarningVibrationIndex, new[] {true, false, true, false}},
                    {Warning90PhaseIndex, new[] {true, false, false, false}},
                };
        #endregion
        #region Fields
        /// <summary>
        ///   Subscribed or not depends on configuration
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.SNS4074_Advanced)]
        [DisplayType(DisplayTypes.Checkbox, 0)]
        [SerializationType]
        public bool UseErrorFlags
        {
            get { return myUseErrorFlagsFlag; }
            set
            {
                // The old and new value and the assigning action go to AddToUndoManagerAndCompile;
                // the field is written only inside that action.
                AddToUndoManagerAndCompile(
                "UseErrorFlags",
                myUseErrorFlagsFlag,
                value,
                () =>
                {
                    myUseErrorFlagsFlag = value;
                    // Toggling the flag re-evaluates the three error outputs it gates against the
                    // current Mode.
                    UpdateWarningOutputs();
                    OnPropertyAndProjectCrcChanged(
                        "UseErrorFlags");
                });
            }
        }

        /// <summary>
        /// Held only in the view model, not in TargetConfig; it gates ErrorCutOffFrequency,
        /// ErrorSensor and ErrorDiscrepancy.
        /// </summary>
        private bool myUseErrorFlagsFlag;

        /// <summary>
        ///   Subscribed or not depends on configuration
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.SNS4074_Advanced)]
        [DisplayType(DisplayTypes.Checkbox, 1)]
        [SerializationType]
        public bool UseWarningFlags
        {
            get { return myUseWarningFlagsFlag; }
            set
            {
                // Same pattern as UseErrorFlags: the value and the output update are applied
                // inside the undo action.
                AddToUndoManagerAndCompile(
                "UseWarningFlags",
                myUseWarningFlagsFlag,
                value,
                () => {
                    myUseWarningFlagsFlag = value;
                    // Re-evaluates WarningVibration and Warning90Phase, the two outputs this flag
                    // gates.
                    UpdateWarningOutputs();
                    OnPropertyAndProjectCrcChanged(
                        "UseWarningFlags");
                });
            }
        }

        private bool myUseWarningFlagsFlag;
        #endregion

        #region Constructor
        /// <summary>
        ///   Creates the input and output ports
        /// </summary>
        public StandStill_SNS4074ViewModel()
        {
            // Input order must match the index constants: MotionInput 0, Restart 1, BypassOrMute
            // 2, Reset 3; IsPortConnectionAllowed also relies on MotionInput being index 0.
            AddInput(
                "MotionInput",
                true,
                "",
                false);
            // Restart and Reset share the PortRisingFallingEdge setting; their enabled state later
            // follows RestartMode and ResetEnabled.
            AddInput(
                "Restart",
                false,
                "PortRisingFallingEdge",
                true);
            AddInput(
                 "BypassOrMute",
                 false,
                 "",
                 true);
            AddInput(
                "Reset",
                false,
                "PortRisingFallingEdge",
                true);

            // Output order must match the constants as well: Enable 0, RestartRequired 1,
            // ResetRequired 2, ErrorCutOffFrequency 3, ErrorSensor 4, ErrorDiscrepancy 5,
            // WarningVibration 6, Warning90Phase 7.
            AddOutput(
                "Enable",
                true,
                "",
                false);
            // RestartRequired and ResetRequired are display outputs whose enabled state follows
            // RestartMode and ResetEnabled.
            AddOutput(
                "RestartRequired",
                false,
                "PortDisplay",
                true);
            AddOutput(
                "ResetRequired",
                false,
                "PortDisplay",
                true);
            // The five error and warning outputs are enabled or disabled only by
            // UpdateWarningOutputs.
            AddOutput(
                "ErrorCutOffFrequency",
                false,
                "PortErrorOutput",
                true);
            AddOutput(
                "ErrorSensor",
                false,
                "PortErrorOutput",
                true);
            AddOutput(
                "ErrorDiscrepancy",
                false,
                "PortErrorOutput",
                true);
            AddOutput(
                "WarningVibration",
                false,
                "PortErrorOutput",
                true);
            AddOutput(
                "Warning90Phase",
                false,
                "PortErrorOutput",
                true);
            // Raised once after all twelve ports exist; the constructor does not call
            // UpdateWarningOutputs, so the error and warning outputs are not adjusted here.
            OnNumberOfIOsChanged();
        }

        public override bool IsGroupable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        ///   When a port (hardware) was connected we need 
        ///   the port count  to determine the SIL level.
        ///   Currently four port hardware module with two port wires
        ///   is actually two SIL level three signals. They can be
        ///   used for one single signal 
        /// </summary>
        public override void AddedConnectionToPort(IPort connectedPort)
        {
            // Only motion hardware sets the mode; for any other provider Mode stays as it was,
            // though the outputs are still re-evaluated below.
            var motionInputHardwarePort =
                connectedPort.PortProvider.Factory as IIoMotionInputHardware;
            if (motionInputHardwarePort != null)
            {
                // Port count and padding pick the mode: 1 gives B3, 2 with padding 0 (antivalent
                // single channel) gives B2, 2 with padding 1 (two-channel) gives B1, 4 gives A1A2;
                // other counts leave Mode unchanged.
                switch (motionInputHardwarePort.PortCount)
                {
                    case 1:
                        TargetConfig.Mode =
                            StandStill_SNS4074Config.ModeType.B3;
                        break;
                    case 2:
                        if (motionInputHardwarePort.PortPadding == 0)
                        {
                            TargetConfig.Mode =
                                StandStill_SNS4074Config.ModeType.B2;
                        }
                        else
                        {
                            TargetConfig.Mode =
                                StandStill_SNS4074Config.ModeType.B1;
                        }
                        break;
                    case 4:
                        TargetConfig.Mode =
                            StandStill_SNS4074Config.ModeType.A1A2;
                        break;
                }
            }
            // Mode may have changed, so the error and warning outputs are recomputed before
            // notifying and before the base class handles the connection.
            UpdateWarningOutputs();
            OnPropertyAndProjectCrcChanged(
                    "StandStillMode");

            base.AddedConnectionToPort(connectedPort);
        }

        /// <summary>
        /// Enables each error or warning output only when its flag is set and the table entry for
        /// the current Mode is true. Mode's integer value indexes the four-element arrays, so a
        /// value of 4 or more throws instead. Example: Mode 1 with both flags on enables
        /// ErrorCutOffFrequency and ErrorSensor and disables ErrorDiscrepancy, WarningVibration and
        /// Warning90Phase.
        /// </summary>
        private void UpdateWarningOutputs()
        {
            if((int) TargetConfig.Mode < 4)
            {
                SetOutputEnabled((uint) WarningVibrationIndex,
                                 UseWarningFlags &&
                                 ErrorWarningOutputsEnabled[WarningVibrationIndex][
                                     (int) TargetConfig.Mode]);
                SetOutputEnabled((uint)Warning90PhaseIndex,
                                 UseWarningFlags &&
                                 ErrorWarningOutputsEnabled[Warning90PhaseIndex][
                                     (int)TargetConfig.Mode]);
                SetOutputEnabled((uint)ErrorCutOffIndex,
                                 UseErrorFlags &&
                                 ErrorWarningOutputsEnabled[ErrorCutOffIndex][
                                     (int)TargetConfig.Mode]);
                SetOutputEnabled((uint)ErrorSensorIndex,
                                 UseErrorFlags &&
                                 ErrorWarningOutputsEnabled[ErrorSensorIndex][
                                     (int)TargetConfig.Mode]);
                SetOutputEnabled((uint)ErrorDiscrepancyIndex,
                                 UseErrorFlags &&
                                 ErrorWarningOutputsEnabled[ErrorDiscrepancyIndex][
                                     (int)TargetConfig.Mode]);
                // Sent once after all five outputs have been set.
                OnNumberOfIOsChanged();
                return;
            }
            // The exception leaves the calling setter or AddedConnectionToPort after Mode or the
            // flag has already been assigned.
            throw new MeldaRoException(
                "Invalid SNS4074 Mode {0}",
                TargetConfig.Mode);


        }

        public override bool IsPortConnectionAllowed(IPort ownPort, IPort toPort)
        {
            // Only the block's own input 0, MotionInput, is restricted; all other port pairs, and
            // any null port, are decided by the base class.
            if (ownPort != null &&
                toPort != null &&
                ownPort.Index == 0 &&
                ownPort.IsInput)
            {
                // A target port without a provider is refused rather than passed to the base
                // class.
                return toPort.PortProvider != null &&
                       toPort.PortProvider.Factory is IIoMotionInputHardware;
            }
            return base.IsPortConnectionAllowed(ownPort, toPort);

        }
        #endregion

        #region Properties
        #region GUI access
        /// <summary>
        ///   Bound by some GUI visibility logic
        /// </summary>
        [UsedImplicitly]
        public bool IsRestartConfiguredAutomatical
        {
            // VisibleBinding source for DebounceTimeRestart, refreshed by the RestartMode setter.
            get
            {
                return
                    TargetConfig.RestartMode ==
                    MotionConfigTypes.RestartType.Auto;
            }
        }

        /// <summary>
        ///   Maximum output frequency of this module
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.SNS4074_ParameterizationMode)]
        [DisplayType(DisplayTypes.FloatingPointValue, 1,
                     MinValue = 0.1,
                     MaxValue = 99,
                     Ticks = 0.1,
                     DisplayUnit = "Hz")]
        public double StandstillFrequency
        {
            get
            {
                // MaxFrequency is stored in hundredths of Hz, so 1000 reads as 10.0 Hz.
                return Convert.ToDouble(TargetConfig.MaxFrequency/100.0);
            }
            set
            {
                AddToUndoManagerAndCompile(
                    "StandstillFrequency", StandstillFrequency, value,
                    () =>
                    {
                        // The hysteresis is read before MaxFrequency changes so the percentage
                        // survives the change: max 1000 and min 900 give 10 %; setting 20 Hz
                        // stores max 2000 and then min 1800.
                        uint hysteresis = Hysteresis;
                        // Convert.ToUInt16 rounds to the nearest integer, halves to even, and
                        // throws OverflowException outside 0 to 65535; the GUI range 0.1 to 99 Hz
                        // maps to 10 to 9900.
                        TargetConfig.MaxFrequency =
                            Convert.ToUInt16(value*100.0);
                        // Uses the hysteresis captured before the change, not the current getter
                        // value, which would already reflect the new maximum.
                        SetMinFrequencyFromHysteresis(hysteresis);

                        OnPropertyAndProjectCrcChanged(
                            "StandstillFrequency");
                        // The display strings and Hysteresis are announced because the minimum was
                        // recomputed too.
                        OnPropertyChanged("FrequencyMaximum");
                        OnPropertyChanged("FrequencyMinimum");
                        OnPropertyAndProjectCrcChanged(
                             "Hysteresis");
                    });
            }
        }

        /// <summary>
        ///   The minimum is always the maximum - hysteresis / 100 * maximum
        ///   It will always be rounded to a full 0.01 Hz
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.SNS4074_ParameterizationMode)]
        [DisplayType(DisplayTypes.PositiveInteger, 2,
                     MinValue = HYSTERESIS_MIN_VALUE,
                     MaxValue = HYSTERESIS_MAX_VALUE,
                     Ticks = 1,
                     DisplayUnit = "%")]
        public uint Hysteresis
        {
            get
            {
                // Percent by which the minimum lies below the maximum, rounded: min 850 and max
                // 1000 give 100 - 85 = 15.
                return (uint)Math.Round((100.0 - ((double)TargetConfig.MinFrequency / (double)TargetConfig.MaxFrequency) * 100.0));
            }
            set
            {
                // Setting the same hysteresis the getter already shows still recomputes
                // MinFrequency through the rounding and clamps.
                AddToUndoManagerAndCompile(
                    "Hysteresis", Hysteresis, value,
                    () => 
                    {
                        // Only MinFrequency changes here; MaxFrequency stays, so the getter
                        // afterwards returns the value just set, up to rounding and the clamps in
                        // SetMinFrequencyFromHysteresis.
                        SetMinFrequencyFromHysteresis(value);

                        OnPropertyAndProjectCrcChanged(
                            "Hysteresis");
                        OnPropertyChanged("FrequencyMaximum");
                        OnPropertyChanged("FrequencyMinimum");
                    });
            }
        }

        /// <summary>
        ///   Sets the minimum frequency in valid ranges from hysteresis value
        /// </summary>
        /// <param name="value"></param>
        private void SetMinFrequencyFromHysteresis(uint value)
        {
            // The minimum is the maximum less value percent of it, rounded to a whole hundredth of
            // Hz: max 1000 and value 15 give 1000 - 150 = 850, that is 8.50 Hz.
            var minF = (ushort)(TargetConfig.MaxFrequency - (ushort)Math.Round((double)((TargetConfig.MaxFrequency) * ((double)value / 100))));
            if ((uint)Math.Round((100.0 - ((double)TargetConfig.MinFrequency / (double)TargetConfig.MaxFrequency) * 100.0)) > HYSTERESIS_MAX_VALUE)
            {
                TargetConfig.MinFrequency = (ushort)((TargetConfig.MaxFrequency) - (ushort)(Math.Abs((double)((TargetConfig.MaxFrequency) * ((double)value / 100)))));
            }
            // The lower clamp runs first, so when MaxFrequency is below 9 the upper clamp then
            // sets the minimum equal to the maximum; for example max 5 gives min 5.
            if (minF < 9)
            {
                minF = 9;
            }
            if (minF > TargetConfig.MaxFrequency)
            {
                minF = TargetConfig.MaxFrequency;
            }
            TargetConfig.MinFrequency = minF;    
        }

        /// <summary>
        ///   Max frequency as string for gui display binding
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.SNS4074_ParameterizationMode)]
        [DisplayType(DisplayTypes.ReadOnlyString, 3)]
        public string FrequencyMaximum
        {
            get
            {
                // Formats the stored hundredths as Hz with two decimals in the current culture, so
                // 1000 shows as 10.00 Hz.
                return
                    string.Format(
                        "{0:F2} Hz",
                        TargetConfig.MaxFrequency/100.0);
            }
        }

        /// <summary>
        ///   Min frequency as string for gui display binding
        ///   (will be calculated from max frequency and hysterisis)
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.SNS4074_ParameterizationMode)]
        [DisplayType(DisplayTypes.ReadOnlyString, 4)]
        public string FrequencyMinimum
        {
            get
            {
                // Same format as FrequencyMaximum; 850 shows as 8.50 Hz.
                return
                    string.Format(
                        "{0:F2} Hz",
                        TargetConfig.MinFrequency/100.0);
            }
        }

        /// <summary>
        ///   Config value
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.SNS4074_ParameterizationMode)]
        [DisplayType(DisplayTypes.SingleSelect, 5)]
        public MotionConfigTypes.RestartType RestartMode
        {
            get { return TargetConfig.RestartMode; }
            set
            {
                AddToUndoManagerAndCompile(
                    "RestartMode",
                    RestartMode,
                    value,
                    () => 
                    {
                        // The Restart input and the RestartRequired output are enabled together
                        // only for RestartType.Auto and are disabled for every other restart type.
                        TargetConfig.RestartMode = value;
                        SetInputEnabled(RestartIndex, value == MotionConfigTypes.RestartType.Auto);
                        SetOutputEnabled(RestartRequiredIndex, value == MotionConfigTypes.RestartType.Auto);
                        // Port counts may have changed, so the IO change notification follows the
                        // enabling calls.
                        OnNumberOfIOsChanged();
                        OnPropertyAndProjectCrcChanged("RestartMode");
                        // Refreshes the visibility of DebounceTimeRestart, which binds to this
                        // property.
                        OnPropertyAndProjectCrcChanged(
                            "IsRestartConfiguredAutomatical");
                    });
            }
        }

        /// <summary>
        ///   Config value
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.SNS4074_ParameterizationMode)]
        [DisplayType(DisplayTypes.SingleSelect,
            6,
            VisibleBinding = "IsRestartConfiguredAutomatical")]
        public StandStill_SNS4074Config.DebounceTimeType DebounceTimeRestart
        {
            get
            {
                return TargetConfig.DebounceTimeRestart;
            }
            set
            {
                AddToUndoManagerAndCompile(
                    "DebounceTimeRestart",
                    DebounceTimeRestart,
                    value,
                    () => 
                    {
                        TargetConfig.DebounceTimeRestart = value;
                        OnPropertyAndProjectCrcChanged("DebounceTimeRestart");
                    });
            }
        }
        /// <summary>
        ///   Bypass may be used instead of a mute fuction if
        ///   the machine stands still for some time
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.SNS4074_ParameterizationMode)]
        [DisplayType(DisplayTypes.SingleSelect, 7)]
        public MotionConfigTypes.BypassOrMuteType BypassOrMuteMode
        {
            get { 
                return TargetConfig.BypassOrMuteMode;
            }
            set
            {
                AddToUndoManagerAndCompile(
                    "BypassOrMuteMode",
                    BypassOrMuteMode,
                    value,
                    () => 
                    {
                        // Stored first so IsBypassOrMuteEnabled reads the new mode when its
                        // notification fires.
                        TargetConfig.BypassOrMuteMode = value;
                        // The BypassOrMute input stays enabled for every mode except
                        // NoMuteOrBypass.
                        SetInputEnabled(BypassOrMuteIndex, value != MotionConfigTypes.BypassOrMuteType.NoMuteOrBypass);
                        OnNumberOfIOsChanged();
                        OnPropertyAndProjectCrcChanged(
                         "BypassOrMuteMode");
                        // These two only derive from BypassOrMuteMode and drive the visibility of
                        // LimitDeactivationTime and DeactivationTime.
                        OnPropertyChangedNotDirty(
                         "IsBypassOrMuteEnabled");
                        OnPropertyChangedNotDirty(
                         "IsDeactivationTimeboxVisible");
                    });
            }
        }

        /// <summary>
        ///   Helper for the DeactivationTimeLimited display binding:
        ///   Is the deactivation time configurable)
        /// </summary>
        public bool IsBypassOrMuteEnabled
        {
            get
            {
                // Same condition that enables the BypassOrMute input.
                return
                    TargetConfig.BypassOrMuteMode !=
                    MotionConfigTypes.BypassOrMuteType.NoMuteOrBypass;
            }
        }

        /// <summary>
        ///   UI property
        ///   Not serialized because this is only a function of DeactivationTime,
        ///   and therefore is only a UI helper property.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.SNS4074_ParameterizationMode)]
        [DisplayType(DisplayTypes.Checkbox, 8, VisibleBinding = "IsBypassOrMuteEnabled")]
        public bool LimitDeactivationTime
        {
            // MutingTime 0 means unlimited and any positive value means limited, so there is no
            // separate stored flag.
            get { return TargetConfig.MutingTime > 0; }
            set
            {
                AddToUndoManagerAndCompile(
                    "LimitDeactivationTime",
                    LimitDeactivationTime,
                    value,
                    () => 
                    {
                        // Checking sets a 1 s limit and unchecking clears it to 0, so a previously
                        // entered time is lost: 300 unchecked and checked again becomes 1.
                        if (value)
                        {
                            TargetConfig.MutingTime = 1;
                        }
                        else
                        {
                            TargetConfig.MutingTime = 0;
                        }
                        OnPropertyAndProjectCrcChanged(
                            "LimitDeactivationTime");
                        OnPropertyAndProjectCrcChanged(
                            "DeactivationTime");
                        OnPropertyChangedNotDirty(
                            "IsDeactivationTimeboxVisible"); 
                    });
            }
        }

        /// <summary>
        ///   UI property
        /// </summary>
        public bool IsDeactivationTimeboxVisible
        {
            get
            {
                // True only when a bypass or mute mode is chosen and a positive MutingTime is set.
                return IsBypassOrMuteEnabled && LimitDeactivationTime;
            }
        }

        /// <summary>
        ///   If the bypass is limited in time, this is the limit
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.SNS4074_ParameterizationMode)]
        [DisplayType(DisplayTypes.PositiveInteger, 9,
                     VisibleBinding = "IsDeactivationTimeboxVisible",
                     MinValue = 1,
                     MaxValue = 7200,
                     Ticks = 1,
                     DisplayUnit = "s")]
        public ushort DeactivationTime
        {
            // Shares MutingTime with LimitDeactivationTime; the GUI range starts at 1, since a 0
            // here would read back as an unlimited deactivation time.
            get { return TargetConfig.MutingTime; }
            set
            {
                // The value is stored as given; its limits come only from the DisplayType range of
                // 1 to 7200 s.
                AddToUndoManagerAndCompile(
                    "DeactivationTime",
                    DeactivationTime,
                    value,
                    () => 
                    {
                        TargetConfig.MutingTime = value;
                        OnPropertyAndProjectCrcChanged("DeactivationTime");
                    });
            }
        }

        /// <summary>
        ///   Should a evaluation of a reset pin be implemented?
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.SNS4074_ParameterizationMode)]
        [DisplayType(DisplayTypes.Checkbox, 10)]
        public bool ResetEnabled
        {
            get { return TargetConfig.ResetEnabled; }
            set
            {
                AddToUndoManagerAndCompile(
                    "ResetEnabled",
                    ResetEnabled,
                    value,
                    () => 
                    {
                        // The Reset input and the ResetRequired output follow this flag together.
                        TargetConfig.ResetEnabled = value;
                        SetInputEnabled(ResetIndex, value);
                        SetOutputEnabled(ResetRequiredIndex, value);
                        OnNumberOfIOsChanged();
                        OnPropertyAndProjectCrcChanged("ResetEnabled");
                    });
            }
        }

        /// <summary>
        ///   If the reset is configured visible, we can set the time here
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.SNS4074_ParameterizationMode)]
        [DisplayType(DisplayTypes.SingleSelect,
            11,
            VisibleBinding = "ResetEnabled")]
        public StandStill_SNS4074Config.DebounceTimeType DebounceTimeReset
        {
            // Shown only while ResetEnabled is true, through the VisibleBinding above.
            get
            {
                return TargetConfig.DebounceTimeReset;
            }
            set
            {
                AddToUndoManagerAndCompile(
                    "DebounceTimeReset",
                    DebounceTimeReset,
                    value,
                    () =>
                    {
                        TargetConfig.DebounceTimeReset = value;
                        OnPropertyAndProjectCrcChanged("DebounceTimeReset");
                    });
            }
        }

        /// <summary>
        ///   Redirect to config
        /// </summary>
        public StandStill_SNS4074Config.ModeType StandStillMode
        {
            // Read-only; its change notification comes from AddedConnectionToPort, which sets the
            // mode.
            get
            {
                return TargetConfig.Mode;
            }
        }
        #endregion
        #endregion
    }
}
