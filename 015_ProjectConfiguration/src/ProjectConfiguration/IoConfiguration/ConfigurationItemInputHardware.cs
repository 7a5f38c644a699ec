/*
 * Provides the base view model for input modules: input mode, debounce flags and a test-output
 * setup whose values live in a TestOutputConfiguration instance. It records the fast shut-off
 * blocks attached to the input, and while any are attached the input cannot be dropped onto a
 * module. Per-index test-output validity feeds HasError. Changing the module, UseTestOutput or
 * TestOutputMode clears that validity state and re-raises the test-output notifications, so the UI
 * re-reads visibility and values against the new state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using static MeldaRo.ProjectConfiguration.Target.Hardware.CpuInput;
using static MeldaRo.ProjectConfiguration.Target.Shared.ModuleDefs;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools;
using TargetInputModes = MeldaRo.ProjectConfiguration.Target.Shared.ModuleDefs.InputModes;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
	/// <summary>
	/// Basis-ViewModel für Eingabemodule; die Ausführende Unterklassen bestimmen ob die Kanäle
	/// jeweils eigene Eingänge oder gemeinsame Eingänge für zwei Kanäle sind
	/// </summary>
	public class ConfigurationItemInputHardware : ConfigurationItemHardware, IIoInputHardware, IIoPinIsActiveViewModel
	{
		public enum InputModes
		{
			SingleChannelNO,
			SingleChannelNC,
			DualChannelEquivalentChainedNO,
			DualChannelEquivalentChainedNC,
			DualChannelEquivalentShortCircuit,
			DualChannelComplementary,
			DualChannelEquivalentShortCircuitWithDiods,
			Motion_4Channel,
			Motion_2Channel,
			Motion_1ChannelAntivalent,
			Motion_1Channel,
			PowerSingleChannel,
			PowerDualChannel,
			TemperatureSingleChanel2Wire,
			TemperatureSingleChanel3Wire,
			TemperatureSingleChanel4Wire,
			TemperatureDualChannel2Wire,
			TemperatureDualChannel3Wire,
			TemperatureDualChannel4Wire
		}

		public enum CpuTestableModes
		{
			TestOutputX1X2,
			TestOutputX3X4
		}

		/// <summary>
		/// Validity keyed by test-output index; HasError is true while any entry is false, and the
		/// map is emptied whenever the test setup changes.
		/// </summary>
		private readonly Dictionary<uint, bool> myConnectedTestOutputsAreValid = new Dictionary<uint, bool>();
		/// <summary>
		/// A List, so adding the same block twice counts twice and each Remove takes out one
		/// occurrence.
		/// </summary>
		private readonly List<IConfigurationItemFunctionBlock> myFastShutOffs = new List<IConfigurationItemFunctionBlock>();
		private readonly TestOutputConfiguration myTestOutputConfiguration = new TestOutputConfiguration();
		private bool myDebounceOffOn;
		private bool myDebounceOnOff;
		private InputModes myInputMode;
		private bool myIsDebounceOffOnVisible;
		private bool myIsDebounceOnOffVisible;
		private bool myIsTestOutputVisible;
		private bool myIsTestable;

		[DisplayCategory(DisplayCategoryAttribute.Categories.InputSettings, 0)]
		[DisplayType(DisplayTypes.Text, 0)]
		[SerializationType]
		public virtual InputModes InputMode
		{
			get { return myInputMode; }
			set
			{
				myInputMode = value;
				// Only DualChannelEquivalentShortCircuit sets this flag; the WithDiods variant
				// leaves it false. This setter writes directly, without an undo entry or change
				// notification.
				myTestOutputConfiguration.IsDualChannelEquivalentShortCircuit = value == InputModes.DualChannelEquivalentShortCircuit;
			}
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.Debounce, 0)]
		[DisplayType(DisplayTypes.CheckBox, 0, VisibleBinding = "IsDebounceOnOffVisible")]
		public bool DebounceOnOff
		{
			get { return myDebounceOnOff; }
			// The old and new values plus an apply action go to AddToUndoManager; the action sets
			// the field and raises OnPropertyAndProjectCrcChanged.
			set { this.AddToUndoManager("DebounceOnOff", DebounceOnOff, value, () => { myDebounceOnOff = value; OnPropertyAndProjectCrcChanged("DebounceOnOff"); }); }
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.Debounce, 0)]
		[DisplayType(DisplayTypes.CheckBox, 1, VisibleBinding = "IsDebounceOffOnVisible")]
		public bool DebounceOffOn
		{
			get { return myDebounceOffOn; }
			set { this.AddToUndoManager("DebounceOffOn", DebounceOffOn, value, () => { myDebounceOffOn = value; OnPropertyAndProjectCrcChanged("DebounceOffOn"); }); }
		}

		[UsedImplicitly]
		public bool IsDebounceOnOffVisible
		{
			get { return myIsDebounceOnOffVisible; }
			set
			{
				if (value.Equals(myIsDebounceOnOffVisible))
					return;
				myIsDebounceOnOffVisible = value;
				OnPropertyChangedNotDirty("IsDebounceOnOffVisible");
			}
		}

		[UsedImplicitly]
		public bool IsDebounceOffOnVisible
		{
			get { return myIsDebounceOffOnVisible; }
			set
			{
				if (value.Equals(myIsDebounceOffOnVisible))
					return;
				myIsDebounceOffOnVisible = value;
				OnPropertyChangedNotDirty("IsDebounceOffOnVisible");
			}
		}

		public override IConfigurationItemHardware ConfigurationItemHardwareModule
		{
			get { return base.ConfigurationItemHardwareModule; }
			set
			{
				// The base module is assigned first, so IsTestOutputOnCpuActive is evaluated
				// against the new module when the notifications are raised below.
				base.ConfigurationItemHardwareModule = value;
				ClearTestOutputErrorFlag();
				TestOutputModeChanged();
			}
		}

		public override bool IsFastShutOffConnected
		{
			get { return myFastShutOffs.Any(); }
		}

		[UsedImplicitly]
		public bool IsTestOutputOnCpuActive
		{
			// True only for a CPU module that also uses its test output; this drives whether
			// TestOutputMode is shown.
			get { return ConfigurationItemHardwareModule is ICpuModule && UseTestOutput; }
		}

		[UsedImplicitly]
		public bool IsTestOutputVisible
		{
			get { return myIsTestOutputVisible; }
			set
			{
				if (value.Equals(myIsTestOutputVisible))
					return;
				myIsTestOutputVisible = value;
				// The override raises IsTestOutputVisible and IsTestOutputOnCpuActive before
				// calling the base.
				OnIoHardwareVersionChanged();
			}
		}

		public bool IsTestable
		{
			get { return myIsTestable; }
			set
			{
				myIsTestable = value;
				// Visibility mirrors testability; the guard in IsTestOutputVisible skips
				// notification when the value is unchanged.
				IsTestOutputVisible = value;
			}
		}

		public override bool IsMotionInput
		{
			get { return InputMode == InputModes.Motion_1Channel || InputMode == InputModes.Motion_1ChannelAntivalent || InputMode == InputModes.Motion_2Channel || InputMode == InputModes.Motion_4Channel; }
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.InputSettings, 0)]
		[DisplayType(DisplayTypes.Text, 5, "ms", VisibleBinding = "UseTestOutput")]
		[UsedImplicitly]
		public uint MaxTestGap
		{
			// The min/max test timings pass straight through to TestConfiguration, with no undo
			// entry or notification here.
			get { return TestConfiguration.MaxTestGap; }
			set { TestConfiguration.MaxTestGap = value; }
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.InputSettings, 0)]
		[DisplayType(DisplayTypes.Text, 3, "ms", VisibleBinding = "UseTestOutput")]
		public uint MaxTestPeriod
		{
			get { return TestConfiguration.MaxTestPeriod; }
			set { TestConfiguration.MaxTestPeriod = value; }
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.InputSettings, 0)]
		[DisplayType(DisplayTypes.Text, 4, "ms", VisibleBinding = "UseTestOutput")]
		public uint MinTestGap
		{
			get { return TestConfiguration.MinTestGap; }
			set { TestConfiguration.MinTestGap = value; }
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.InputSettings, 0)]
		[DisplayType(DisplayTypes.Text, 2, "ms", VisibleBinding = "UseTestOutput")]
		public uint MinTestPeriod
		{
			get { return TestConfiguration.MinTestPeriod; }
			set { TestConfiguration.MinTestPeriod = value; }
		}

		public TargetInputModes TargetInputMode
		{
			get
			{
				// Modes absent from the switch, such as SingleChannelNO/NC and every Power and
				// Temperature mode, stay SingleChannel; for example, TemperatureDualChannel2Wire
				// maps to SingleChannel.
				var ret = TargetInputModes.SingleChannel;
				switch (InputMode)
				{
					case InputModes.DualChannelEquivalentChainedNO:
					case InputModes.DualChannelEquivalentChainedNC:
						ret = TargetInputModes.DualChannelEquivalentChained;
						break;
					case InputModes.DualChannelEquivalentShortCircuit:
					case InputModes.DualChannelEquivalentShortCircuitWithDiods:
						ret = TargetInputModes.DualChannelEquivalentShortCircuit;
						break;
					case InputModes.DualChannelComplementary:
						ret = TargetInputModes.DualChannelComplementary;
						break;
					case InputModes.Motion_4Channel:
					case InputModes.Motion_2Channel:
					case InputModes.Motion_1ChannelAntivalent:
					case InputModes.Motion_1Channel:
						ret = TargetInputModes.Motion;
						break;
				}
				return ret;
			}
		}

		public MotionInputModes TargetMotionInputMode
		{
			get
			{
				// Every non-motion input mode maps to Normal.
				switch (InputMode)
				{
					case InputModes.Motion_1Channel:
						return MotionInputModes.SingleChannel;
					case InputModes.Motion_1ChannelAntivalent:
						return MotionInputModes.SingleChannelAntivalent;
					case InputModes.Motion_2Channel:
						return MotionInputModes.TwoChannel;
					case InputModes.Motion_4Channel:
						return MotionInputModes.FourChannel;
					default:
						return MotionInputModes.Normal;
				}
			}
		}

		public TestOutputConfiguration TestConfiguration
		{
			get { return myTestOutputConfiguration; }
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.InputSettings, 0)]
		[DisplayType(DisplayTypes.CheckBox, 1, VisibleBinding = "IsTestOutputVisible")]
		public override bool UseTestOutput
		{
			get { return TestConfiguration.UseTestOutput; }
			// Turning the test output off clears the validity flags; turning it on keeps them.
			// Both paths re-raise the test-output notifications.
			set { this.AddToUndoManager("UseTestOutput", UseTestOutput, value, () => { TestConfiguration.UseTestOutput = value; if (!value) ClearTestOutputErrorFlag(); TestOutputModeChanged(); }); }
		}

		[DisplayCategory(DisplayCategoryAttribute.Categories.InputSettings, 0)]
		[DisplayType(DisplayTypes.EnumComboBox, 2, VisibleBinding = "IsTestOutputOnCpuActive")]
		public CpuTestableModes TestOutputMode
		{
			// Any target mode other than TestOutputX1X2 is shown as TestOutputX3X4.
			get { return TestConfiguration.TestOutputMode == TestableModes.TestOutputX1X2 ? CpuTestableModes.TestOutputX1X2 : CpuTestableModes.TestOutputX3X4; }
			set
			{
				this.AddToUndoManager("TestOutputMode", TestOutputMode, value, () =>
				{
					TestConfiguration.TestOutputMode = value == CpuTestableModes.TestOutputX1X2 ? TestableModes.TestOutputX1X2 : TestableModes.TestOutputX3X4;
					ClearTestOutputErrorFlag();
					TestOutputModeChanged();
				});
			}
		}

		public void AddFastShutOff(IConfigurationItemFunctionBlock fastShutOffBaseViewModel)
		{
			myFastShutOffs.Add(fastShutOffBaseViewModel);
			// Notifies only on the 0→1 transition, which is when IsFastShutOffConnected changes.
			if (myFastShutOffs.Count == 1)
				OnPropertyChangedNotDirty("IsFastShutOffConnected");
		}

		public override bool CanBeDroppedToModule(IConfigurationItemHardware module)
		{
			// An input with a fast shut-off attached cannot be dropped, whatever the base class
			// allows.
			return myFastShutOffs.Count == 0 && base.CanBeDroppedToModule(module);
		}

		public override ICreatedRepositoryItem NewInstance(bool createChildElements = true)
		{
			// The created logic item keeps this instance as its Factory.
			return new HardwareItemInputLogic {ElementType = ElementType, Name = Name, TreeIcon = TreeIcon, Factory = this};
		}

		public override bool IsCpuIdSupported(int id)
		{
			// The explicit cast throws InvalidCastException if Factory is not an ITreeViewItem.
			return ((ITreeViewItem) Factory).IsCpuIdSupported(id);
		}

		public void RemoveFastShutOff(IConfigurationItemFunctionBlock fastShutOffBaseViewModel)
		{
			myFastShutOffs.Remove(fastShutOffBaseViewModel);
			// Notifies whenever the count is 0 after the call, including when the block was not in
			// the list.
			if (myFastShutOffs.Count == 0)
				OnPropertyChangedNotDirty("IsFastShutOffConnected");
		}

		public void SetTestOutputIsValid(uint testOutputIndex, bool isValid, string errorDescription)
		{
			// For example, index 0 invalid and index 1 valid gives HasError true; reporting index
			// 0 valid afterwards gives false. ErrorMessage changes only while an error exists and
			// a description is given.
			myConnectedTestOutputsAreValid[testOutputIndex] = isValid;
			HasError = myConnectedTestOutputsAreValid.Any(keyValue => !keyValue.Value);
			if (HasError && !string.IsNullOrEmpty(errorDescription))
				ErrorMessage = errorDescription;
		}

		private void ClearTestOutputErrorFlag()
		{
			myConnectedTestOutputsAreValid.Clear();
			HasError = false;
		}

		#region IIoHardware Members

		protected override void OnIoHardwareVersionChanged()
		{
			// These two notifications are raised before the base handling runs.
			OnPropertyChangedNotDirty("IsTestOutputVisible");
			OnPropertyChangedNotDirty("IsTestOutputOnCpuActive");
			base.OnIoHardwareVersionChanged();
		}

		private void TestOutputModeChanged()
		{
			// Raised without marking dirty, so bound controls re-read the mode, its visibility and
			// UseTestOutput.
			OnPropertyChangedNotDirty("UseTestOutput");
			OnPropertyChangedNotDirty("TestOutputMode");
			OnPropertyChangedNotDirty("IsTestOutputOnCpuActive");
		}

		#endregion
	}
}
