using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
	/// <summary>
	/// One terminal slot of a CPU or IO module: an input, an output or a configurable slot that is either. The IO placed
	/// on the slot gets the slot's position, module and pin (CPU: byte position / 8; IO module: the module's byte in the
	/// IO station); the second pin of a dual channel IO is an invisible slot that holds the same IO. IOs can be dropped on it.
	/// </summary>
	public sealed class ConfigurationItemIoHardwareContainer : IIoHardwareContainer, IDropTarget
	{
		#region Fields

		private readonly IHardwareModuleWithIos myModule;
		private readonly int myInputIndex;
		private readonly int myOutputIndex;
		private IIoHardware myConfigurationItemIoHardware;
		private bool myHighlight;
		private IoContainerTypes myIoType;
		private bool myIsVisible = true;

		#endregion Fields

		private ConfigurationItemIoHardwareContainer(IHardwareModuleWithIos module, IoContainerTypes ioType, bool isConfigurable, int inputIndex, int outputIndex)
		{
			myModule = module;
			myIoType = ioType;
			IsConfigurable = isConfigurable;
			myInputIndex = inputIndex;
			myOutputIndex = outputIndex;
			StatusPorts = new List<StatusPortViewModel>();
			module.AddPropertyChangedHandler(nameof(module.HardwareModuleId), UpdateIoPinIndex);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		#region Properties

		public IIoHardware ConfigurationItemIoHardware
		{
			get { return myConfigurationItemIoHardware; }
			set
			{
				if (value == myConfigurationItemIoHardware)
				{
					return;
				}

				// only the visible slot (the first pin) places the IO on the module; an IO that already sits on another
				// module (CPU conversion adds it there before it leaves this one) is left there
				if (myConfigurationItemIoHardware != null && IsVisible && myConfigurationItemIoHardware.ConfigurationItemHardwareModule == myModule)
				{
					myConfigurationItemIoHardware.RemovedFromModule();
					myConfigurationItemIoHardware.ConfigurationItemHardwareModule = null;
					myConfigurationItemIoHardware.ModulePosition = -1;
				}

				myConfigurationItemIoHardware = value;

				if (value != null && IsVisible)
				{
					value.ModulePosition = ModulePosition;
					value.ConfigurationItemHardwareModule = myModule;
					var isCpu = myModule is ICpuModule;
					var isInput = IoType == IoContainerTypes.Input;
					value.IoPin = new IoPin(
						isCpu ? (isInput ? IoTypes.InputCpu : IoTypes.OutputCpu) : (isInput ? IoTypes.InputSdio : IoTypes.OutputSdio),
						0,
						(uint)ModulePosition % 8);
					UpdateIoPinIndex();
					value.AddedToModule(this);
				}

				OnPropertyChanged(nameof(ConfigurationItemIoHardware));
				OnPropertyChanged(nameof(IsEmpty));
			}
		}

		public bool Highlight
		{
			get { return myHighlight; }
			set
			{
				myHighlight = value;
				OnPropertyChanged(nameof(Highlight));
			}
		}

		public IoContainerTypes IoType
		{
			get { return myIoType; }
			set
			{
				if (value == myIoType)
				{
					return;
				}

				myIoType = value;
				OnPropertyChanged(nameof(IoType));
				OnPropertyChanged(nameof(ModulePosition));
			}
		}

		public bool IsConfigurable { get; }

		public bool IsEmpty => myConfigurationItemIoHardware == null;

		public bool IsVisible
		{
			get { return myIsVisible; }
			set
			{
				myIsVisible = value;
				OnPropertyChanged(nameof(IsVisible));
			}
		}

		/// <summary>
		/// Gets the index of the slot in the inputs or the outputs of the module (a configurable slot has one in each).
		/// </summary>
		public int ModulePosition => IoType == IoContainerTypes.Input ? myInputIndex : myOutputIndex;

		public IList<StatusPortViewModel> StatusPorts { get; }

		#endregion Properties

		#region Methods

		public static ConfigurationItemIoHardwareContainer CreateInputContainer(IHardwareModuleWithIos module, int index)
		{
			return new ConfigurationItemIoHardwareContainer(module, IoContainerTypes.Input, false, index, -1);
		}

		public static ConfigurationItemIoHardwareContainer CreateOutputContainer(IHardwareModuleWithIos module, int index)
		{
			return new ConfigurationItemIoHardwareContainer(module, IoContainerTypes.Output, false, -1, index);
		}

		/// <summary>
		/// Creates a slot that is an input (at first) or an output.
		/// </summary>
		/// <param name="module">The module.</param>
		/// <param name="index">The index among the configurable slots.</param>
		/// <param name="inputIndex">The index of the slot in the inputs of the module.</param>
		/// <param name="outputIndex">The index of the slot in the outputs of the module.</param>
		public static ConfigurationItemIoHardwareContainer CreateConfigurableContainer(IHardwareModuleWithIos module, int index, int inputIndex, int outputIndex)
		{
			return new ConfigurationItemIoHardwareContainer(module, IoContainerTypes.Input, true, inputIndex, outputIndex);
		}

		/// <summary>
		/// Gets the terminal name of the slot, e.g. "I3"; with <paramref name="dualName"/> a dual channel IO gets both pins ("I3/I4").
		/// </summary>
		public string GetName(bool dualName)
		{
			var prefix = IoType == IoContainerTypes.Input ? "I" : "Q";
			var name = prefix + (ModulePosition + 1);
			if (dualName && myConfigurationItemIoHardware != null && myConfigurationItemIoHardware.IsDualChannel)
			{
				name += "/" + prefix + (ModulePosition + 2);
			}

			return name;
		}

		public void DraggedOver(IDropInfo dropInfo)
		{
			if (dropInfo.Data is ProjectDragData dragData && Station.IsHardwareEditable() &&
			    dragData.ConfigurationItem is IConfigurationItemIoContainer target &&
			    myModule.CheckIfConfigurationItemIoCanBeDroppedHere(this, target))
			{
				dropInfo.Effects = DragDropEffects.All;
			}
		}

		public void Dropped(IDropInfo dropInfo)
		{
			if (dropInfo.Data is ProjectDragData dragData && Station.IsHardwareEditable() && dragData.ConfigurationItem is IConfigurationItemIoContainer)
			{
				myModule.DropConfigurationItemIoHere(this, dragData);
				dragData.Dispose();
				dropInfo.Effects = DragDropEffects.All;
			}
		}

		private void UpdateIoPinIndex()
		{
			if (myConfigurationItemIoHardware?.IoPin == null || !IsVisible)
			{
				return;
			}

			myConfigurationItemIoHardware.IoPin.Index = myModule is ICpuModule
				? (uint)ModulePosition / 8
				: (uint)(myModule.HardwareModuleId - 1);
		}

		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion Methods

		/// <summary>
		/// The drag data of an IO dragged from a module: the module it comes from and, if known, its slot.
		/// </summary>
		public sealed class ConfigurationItemContainerDragData
		{
			public IHardwareModuleWithIos ConfigurationItemHardwareModule { get; set; }

			public IIoHardwareContainer Container { get; set; }
		}
	}
}
