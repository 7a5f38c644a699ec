/*
 * Models a hardware module that has a fixed number of input, output and configurable IO slots, and
 * places IO items into those slots. The slots are created once in the constructor and shared by
 * index. A configurable slot object sits in the input list, the output list and the configurable
 * list at the same time. Dragging and dropping an item first searches for a valid set of slot
 * indexes and checks it, then highlights those slots or records an undo item. Adding fills the
 * slots, registers the item and its port providers, and hangs the item under the module's Inputs
 * or Outputs tree group; removing reverses each of these steps. The module's GUI state, including
 * its gateway data bytes, is written to and read from XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NLog;
using MeldaRo.Global.Contracts;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.Resources;
using static MeldaRo.ProjectConfiguration.Target.Hardware.IoHardware;
using MeldaRo.ProjectConfiguration.Undo;
using MeldaRo.Serialization;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;
using MeldaRo.Gui.Interfaces.DragDrop;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs
{
	/// <summary>
	/// Abstract base for modules with IOs; T is the hardware model type, which must be a
	/// HardwareModuleBase with a parameterless constructor.
	/// </summary>
	public abstract class CpuIoModuleBaseViewModel<T> : ConfigurationItemHardware<T>, IHardwareModuleWithIos where T: Target.Hardware.HardwareModuleBase, new()
	{
		#region Fields

		/// <summary>
		/// Indexed by IoConfigType. The Input list holds the dedicated inputs followed by the
		/// configurable slots, and the Output list does the same for outputs. The Configurable list
		/// holds only the configurable slots, so changing one configurable slot shows up in all
		/// three lists.
		/// </summary>
		readonly IList<IIoHardwareContainer>[] myConfigurationItemContainers;
		/// <summary>
		/// Tree group node for input items. It is attached to Children only while it holds at least
		/// one item; AddInput and RemoveInput keep that rule.
		/// </summary>
		readonly FixedConfigurationItem myInputsContainer;
		readonly FixedConfigurationItem myOutputsContainer;
		readonly Logger myLogger = LogManager.GetCurrentClassLogger();

		#endregion

		#region Public Members

		/// <summary>
		/// Configurable slots only, in creation order; the same objects also sit at the end of
		/// InputContainers and OutputContainers.
		/// </summary>
		public IList<IIoHardwareContainer> ConfigurationItemConfigurableIos
		{
			get { return myConfigurationItemContainers[(int)IoConfigType.Configurable]; }
		}

		public IList<IGatewayDataByteFactory> GatewayDataBytesInput { get; }

		public IList<IGatewayDataByteFactory> GatewayDataBytesOutput { get; }

		public override XElement GuiConfiguration
		{
			get
			{
				// The IO containers and data bytes are appended in a fixed order: all tree IO
				// items first, then input data bytes, then output data bytes. The setter depends
				// on that order, because it pairs the data bytes back by position.
				XElement guiConfiguration = base.GuiConfiguration;

				guiConfiguration.Add(new XAttribute("Station", Station.Name));

				foreach (IConfigurationItemIoContainer container in IoList)
				{
					guiConfiguration.Add(container.GuiConfiguration);
				}
				foreach (IGatewayDataByteFactory databyte in GatewayDataBytesInput.Union(GatewayDataBytesOutput))
				{
					guiConfiguration.Add(databyte.GuiConfiguration);
				}

				return guiConfiguration;
			}
			set
			{
				// The base state is restored first; the IO items below are then placed into this
				// module's slots.
				base.GuiConfiguration = value;

				foreach (XElement ioElement in value.Elements("IoItem"))
				{
					XAttribute inputIndex = ioElement.Attribute("InputIndex");
					XAttribute outputIndex = ioElement.Attribute("OutputIndex");

					// When both the input and output start indexes are stored, every block's slot
					// is recomputed from them. For example, InputIndex 4 and OutputIndex 0 for a
					// 2-input block followed by a 1-output block give [4, 0]. A value that is not
					// numeric makes Convert.ToInt32 throw.
					if (inputIndex != null && outputIndex != null)
					{
						IConfigurationItemIoContainer item = (IConfigurationItemIoContainer)ioElement.CreateConfigurationItemFromXml();
						List<int> indexes = CreateInsertionIndexes(item, Convert.ToInt32(inputIndex.Value), Convert.ToInt32(outputIndex.Value));
						AddItem(item, new AddItemEventArgs { Indexes = indexes});
					}
					else
					{
						//Support loading of older project saves
						IConfigurationItemIoContainer item = (IConfigurationItemIoContainer)ioElement.CreateConfigurationItemFromXml();
						// Without stored start indexes, each port provider goes back to its own
						// ModulePosition.
						AddItem(item, new AddItemEventArgs { Indexes = item.HardwarePortProviders.Select(input => input.ModulePosition).ToList() });
					}
				}

				// Zip pairs stored elements with data bytes by position and stops at the shorter
				// sequence. Extra stored elements, or extra data bytes, are left untouched. The
				// Union order must match the order used in the getter.
				var byteAndValueList = value.Elements("GatewayDataByte").Zip(GatewayDataBytesInput.Union(GatewayDataBytesOutput), (x, d) => new { XElement = x, DataByte = d });
				foreach (var byteAndValue in byteAndValueList)
				{
					byteAndValue.DataByte.GuiConfiguration = byteAndValue.XElement;
				}
			}
		}

		/// <summary>
		/// The first `inputs` entries are dedicated input slots; the configurable slots follow.
		/// </summary>
		public IList<IIoHardwareContainer> InputContainers
		{
			get { return myConfigurationItemContainers[(int)IoConfigType.Input]; }
		}

		public IList<ITreeViewItem> Inputs
		{
			get { return myInputsContainer.Children; }
		}

		/// <summary>
		/// A new list is built on every call; Union drops an item found in both groups, so it
		/// appears only once.
		/// </summary>
		public IList<ITreeViewItem> IoList
		{
			get { return Inputs.Union(Outputs).ToList(); }
		}

		public IList<IIoHardwareContainer> OutputContainers
		{
			get { return myConfigurationItemContainers[(int)IoConfigType.Output]; }
		}

		public IList<ITreeViewItem> Outputs
		{
			get { return myOutputsContainer.Children; }
		}

		public string OptionCode { get; set; }

		#endregion

		#region Properties

		/// <summary>
		/// True as soon as any input slot holds a motion input. CheckIoHardwareListAtIndex uses it
		/// to keep non-motion items off slots 12 to 15.
		/// </summary>
		bool MotionInputConnected
		{
			get
			{
				return InputContainers?.Any(x => x.ConfigurationItemIoHardware is IIoMotionInputHardware) ?? false;
			}
		}

		#endregion

		/// <summary>
		/// Example with inputs 8, outputs 4 and configurable 4. InputContainers gets 12 slots: 0–7
		/// are dedicated and 8–11 are configurable, and configurable slot i is created with input
		/// index i+8 and output index i+4. OutputContainers gets 8 slots: 0–3 dedicated and 4–7
		/// configurable.
		/// </summary>
		protected CpuIoModuleBaseViewModel(int inputs, int outputs, int configurable)
		{
			myInputsContainer = new FixedConfigurationItem("LogicMarkerInColored", Resource.ConfigurationInputs);
			myOutputsContainer = new FixedConfigurationItem("LogicMarkerOutColored", Resource.ConfigurationOutputs);

			// The array length follows the number of IoConfigType values, currently three.
			int len = Enum.GetValues(typeof(IoConfigType)).Length;
			myConfigurationItemContainers = new IList<IIoHardwareContainer>[len];

			myConfigurationItemContainers[(int)IoConfigType.Input] = new List<IIoHardwareContainer>();
			for (int i = 0; i < inputs; i++)
			{
				InputContainers.Add(ConfigurationItemIoHardwareContainer.CreateInputContainer(this, i));
			}

			myConfigurationItemContainers[(int)IoConfigType.Output] = new List<IIoHardwareContainer>();
			for (int i = 0; i < outputs; i++)
			{
				OutputContainers.Add(ConfigurationItemIoHardwareContainer.CreateOutputContainer(this, i));
			}

			myConfigurationItemContainers[(int)IoConfigType.Configurable] = new List<IIoHardwareContainer>();
			for (int i = 0; i < configurable; i++)
			{
				ConfigurationItemIoHardwareContainer container = ConfigurationItemIoHardwareContainer.CreateConfigurableContainer(this, i, i + inputs, i + outputs);
				InputContainers.Add(container);
				OutputContainers.Add(container);
				ConfigurationItemConfigurableIos.Add(container);
			}

			GatewayDataBytesInput = new List<IGatewayDataByteFactory>();
			// One input data byte per 8 input-capable slots, the last one partial. With 12 slots
			// this gives bytes starting at 0 (8 bits) and 8 (4 bits).
			for (int i = 0; i < inputs + configurable; i += 8)
			{
				GatewayDataBytesInput.Add(new Gateways.HardwareDataByteFactory(this, true, i, Math.Min(inputs + configurable - i, 8)));
			}

			// Only one output data byte is created, and it covers at most the first 8
			// output-capable slots.
			GatewayDataBytesOutput = new List<IGatewayDataByteFactory> { new Gateways.HardwareDataByteFactory(this, false, 0, Math.Min(outputs + configurable, 8)) };
			AddFixedInput(new ConfigurationItemIoHardware(IoModuleState.IoExternal, this));
			AddFixedInput(new ConfigurationItemIoHardware(IoModuleState.IoInternal, this));
			AddFixedInput(new ConfigurationItemIoHardware(IoModuleState.IoInput, this));
			ModuleInputState = new StatusDataBit(IoModuleState.IoInput, this);

			// The output state item and ModuleOutputState exist only on modules with dedicated
			// outputs; otherwise ModuleOutputState is not set here.
			if (outputs > 0)
			{
				AddFixedInput(new ConfigurationItemIoHardware(IoModuleState.IoOutput, this));
				ModuleOutputState = new StatusDataBit(IoModuleState.IoOutput, this);
			}

			// A header change raises a HardwarePart change through OnPropertyChangedNotDirty.
			ProjectExtensionMethods.AddPropertyChangedHandler(this, nameof(Header), () => OnPropertyChangedNotDirty(nameof(HardwarePart)));
		}

		#region Methods

		/// <summary>
		/// Hook for derived modules that can switch a slot between input and output. The base
		/// leaves the type unchanged, so AddIoHardwareAtIndex then throws on a type mismatch.
		/// </summary>
		protected virtual void ChangeContainerType(IIoHardwareContainer container, IoContainerTypes type)
		{
		}

		/// <summary>
		/// Lets CheckIoHardwareListAtIndex accept a slot of the wrong direction; the base never
		/// does.
		/// </summary>
		protected virtual bool IsContainerTypeChangeable(IIoHardwareContainer container)
		{
			return false;
		}

		/// <summary>
		/// Sends each port provider of the item to the input or output logic item handling,
		/// according to its direction.
		/// </summary>
		private void AddConfigurationItemIoContainer(IConfigurationItemIoContainer inputs)
		{
			foreach (IConfigurationItemIo hardwarePortProvider in inputs.HardwarePortProviders)
			{
				if (hardwarePortProvider.IsInput)
				{
					AddLogicItemInput(hardwarePortProvider);
				}
				else
				{
					AddLogicItemOutput(hardwarePortProvider);
				}
			}
		}

		/// <summary>
		/// The Inputs group is attached to the tree just before it receives its first child.
		/// </summary>
		void AddInput(IConfigurationItemIoContainer input)
		{
			if (!myInputsContainer.Children.Any())
			{
				Children.Add(myInputsContainer);
			}

			myInputsContainer.Children.Add(input);

			AddConfigurationItemIoContainer(input);
		}

		/// <summary>
		/// Zip pairs each port provider with its start index and stops at the shorter list. The
		/// provider's inputs plus outputs give the number of slots it takes. For two slots, the
		/// second part goes one slot further, or further still by PortPadding for a motion input;
		/// for example, padding 1 at index 12 also fills 14. A 4-slot motion input fills the next
		/// three slots too. The extra slots are hidden. Any other count fills only the start slot.
		/// </summary>
		void AddIoHardwareListAtIndex(IEnumerable<IIoHardware> hardwareList, List<int> indexes)
		{
			foreach (var item in hardwareList.Zip(indexes, (p, i) => new { PortProvider = p, Index = i }))
			{
				int modulePosition = item.PortProvider.NumberOfInputs + item.PortProvider.NumberOfOutputs;

				AddIoHardwareAtIndex(item.Index, item.PortProvider);
				if (modulePosition == 2)
				{
					int paddingOffset = 1;
					if (item.PortProvider is IIoMotionInputHardware motionInputPort)
					{
						//Move the second part of the motion beside first part, otherwise they will not get detected as camming input
						paddingOffset += motionInputPort.PortPadding;
					}
					AddIoHardwareAtIndex(item.Index + paddingOffset, item.PortProvider, false);
				}

				if (modulePosition == 4 && item.PortProvider.IsMotionInput)
				{
					AddIoHardwareAtIndex(item.Index + 1, item.PortProvider, false);
					AddIoHardwareAtIndex(item.Index + 2, item.PortProvider, false);
					AddIoHardwareAtIndex(item.Index + 3, item.PortProvider, false);
				}
			}
		}

		/// <summary>
		/// Uses the input or output list according to the provider's direction. A slot of the wrong
		/// type is offered to ChangeContainerType; if it still does not match,
		/// InvalidOperationException is thrown and the slots filled before stay filled. An index
		/// outside the list throws from the list indexer.
		/// </summary>
		void AddIoHardwareAtIndex(int index, IIoHardware portProvider, bool isVisible = true)
		{
			var container = GetContainersFor(portProvider);

			var containerType = portProvider.IsInput ? IoContainerTypes.Input : IoContainerTypes.Output;
			if (container[index].IoType != containerType)
			{
				ChangeContainerType(container[index], containerType);
				if (container[index].IoType != containerType)
				{
					throw new InvalidOperationException("Item can't be placed here");
				}
			}

			container[index].IsVisible = isVisible;
			container[index].ConfigurationItemIoHardware = portProvider;
		}

		void AddOutput(IConfigurationItemIoContainer output)
		{
			if (!myOutputsContainer.Children.Any())
			{
				Children.Add(myOutputsContainer);
			}

			myOutputsContainer.Children.Add(output);

			AddConfigurationItemIoContainer(output);
		}

		/// <summary>
		/// An item already on this module may always be dropped back onto it; otherwise the item
		/// decides.
		/// </summary>
		bool CanIoContainerBeDroppedHere(IConfigurationItemIoContainer ioContainer)
		{
			return ioContainer.ConfigurationItemHardwareModule == this || ioContainer.CanBeDroppedToModule(this);
		}

		/// <summary>
		/// Checks if the selected fields are empty and the item can be placed ther.
		/// </summary>
		/// <param name="hardwareList">list of blocks</param>
		/// <param name="indexes">first indexes of blocks</param>
		/// <returns>true if it can be placed, else false</returns>
		bool CheckIoHardwareListAtIndex(IList<IConfigurationItemIo> hardwareList, List<int> indexes)
		{
			// A failed search hands in null indexes, which fails here, as does a count that does
			// not match the provider count.
			if (indexes == null || indexes.Count != hardwareList.Count)
			{
				return false;
			}

			return hardwareList.Zip(indexes, (io, i) => new { PortProvider = io, Index = i })
				.All(item =>
				{
					var container = GetContainersFor(item.PortProvider);
					var containerType = item.PortProvider.IsInput ? IoContainerTypes.Input : IoContainerTypes.Output;
					// The base test: the index is inside the list, the slot is empty, and the slot
					// either has the right direction or may be switched.
					bool emptyAndCanReplace = item.Index < container.Count &&
											  container[item.Index].IsEmpty &&
											  (container[item.Index].IoType == containerType || IsContainerTypeChangeable(container[item.Index]));

					//Check if the four CPU ports of a motion input are empty or used by motion inputs
					if (item.PortProvider is IIoMotionInputHardware motionInputPort)
					{
						// The four slots from MinCPUPortIndex may hold only motion inputs or
						// nothing, so a motion input cannot share them with other IO.
						if ((!container[motionInputPort.MinCPUPortIndex].IsEmpty && !(container[motionInputPort.MinCPUPortIndex].ConfigurationItemIoHardware is IIoMotionInputHardware))
						   || (!container[motionInputPort.MinCPUPortIndex + 1].IsEmpty && !(container[motionInputPort.MinCPUPortIndex + 1].ConfigurationItemIoHardware is IIoMotionInputHardware))
						   || (!container[motionInputPort.MinCPUPortIndex + 2].IsEmpty && !(container[motionInputPort.MinCPUPortIndex + 2].ConfigurationItemIoHardware is IIoMotionInputHardware))
						   || (!container[motionInputPort.MinCPUPortIndex + 3].IsEmpty && !(container[motionInputPort.MinCPUPortIndex + 3].ConfigurationItemIoHardware is IIoMotionInputHardware)))
						{
							return false;
						}

						// The second half of a two-port motion input must land on an empty input
						// slot 1+PortPadding further on. With no padding the pair must start on an
						// even index, for example 12 and 13 but not 13 and 14.
						if (motionInputPort.PortCount == 2)
						{
							emptyAndCanReplace = emptyAndCanReplace &&
												 container[item.Index + 1 + motionInputPort.PortPadding].IsEmpty &&
												 container[item.Index + 1 + motionInputPort.PortPadding].IoType == IoContainerTypes.Input;

							if (motionInputPort.PortPadding == 0)
							{
								return emptyAndCanReplace && item.Index % 2 == 0;
							}
						}

						// A four-port motion input without padding needs the three following slots
						// to be empty inputs as well. Other motion shapes fall through to the base
						// test.
						if (motionInputPort.PortCount == 4 && motionInputPort.PortPadding == 0)
						{
							return emptyAndCanReplace &&
								   container[item.Index + 1].IsEmpty && container[item.Index + 1].IoType == IoContainerTypes.Input &&
								   container[item.Index + 2].IsEmpty && container[item.Index + 2].IoType == IoContainerTypes.Input &&
								   container[item.Index + 3].IsEmpty && container[item.Index + 3].IoType == IoContainerTypes.Input;
						}
					}
					else
					{
						// While a motion input is present, slots 12 to 15 are closed to all other
						// IO.
						if (item.Index >= 12 && item.Index <= 15 && MotionInputConnected)
						{
							return false;
						}
						// A dual-channel item must start on an even index with the next slot free;
						// for example, index 4 needs 5 empty, and index 5 is refused.
						return emptyAndCanReplace && (!item.PortProvider.IsDualChannel || (item.Index % 2 == 0 && container[item.Index + 1].IsEmpty));
					}

					return emptyAndCanReplace;
				});
		}

		/// <summary>
		/// Generates a list of blocks, that gets placed. If its 2 blocks, than the first index is the start but the second one is positioned depending on the PortCount to the first index
		/// </summary>
		/// <param name="target">select stuff</param>
		/// <param name="inputIndex">input index</param>
		/// <param name="outputIndex">output index</param>
		/// <returns>list of blocks with indexes</returns>
		private List<int> CreateInsertionIndexes(IConfigurationItemIoContainer target, int inputIndex, int outputIndex)
		{
			// One start index per block, taken from the input counter when the block has any
			// inputs and from the output counter otherwise. Both counters then move past the
			// block, so consecutive blocks get adjacent slots in each direction.
			List<int> indexes = new List<int>();

			foreach (IConfigurationItemIo block in target.HardwarePortProviders)
			{
				bool portIsInput = block.NumberOfInputs > 0;
				indexes.Add(portIsInput ? inputIndex : outputIndex);

				inputIndex += block.NumberOfInputs;
				outputIndex += block.NumberOfOutputs;
			}

			return indexes;
		}

		List<int> FindIndexPositionsForConfigurationItemIo(IIoHardwareContainer source, IConfigurationItemIoContainer target)
		{
			// Derived modules can veto any placement here, before any search happens.
			if (!CheckIfDropIsAllowed(target))
			{
				return null;
			}

			bool found = false;
			List<int> indexes = null;

			// Finds where the search starts in one direction. It begins at the source slot's index
			// when the source has that direction or is configurable, and at 0 otherwise. With no
			// source, IndexOf finds no slot and 0 is used.
			Func<IoContainerTypes, int> FindStartIndex = type =>
			{
				int index = 0;
				int indexOfSource = type == IoContainerTypes.Input ? InputContainers.IndexOf(source) : OutputContainers.IndexOf(source);
				if (indexOfSource != -1)
				{
					if (source.IoType == type || source.IsConfigurable)
					{
						index = indexOfSource;
					}
				}

				//Dual channel IO on an odd index, shift down one index
				if (index % 2 == 1)
				{
					if (target.HardwarePortProviders[0].IsDualChannel && target.HardwarePortProviders[0].IsInput == (type == IoContainerTypes.Input))
					{
						index--;
					}
				}

				//Motion module analyze
				if (target.HardwarePortProviders[0].IsMotionInput && target.HardwarePortProviders[0].IsInput == (type == IoContainerTypes.Input))
				{
					if (target.HardwarePortProviders[0] is IIoMotionInputHardware motionInput)
					{
						if(index < motionInput.MinCPUPortIndex)
						{
							index = motionInput.MinCPUPortIndex;
						}

						if(index > motionInput.MaxCPUPortIndex)
						{
							index = motionInput.MaxCPUPortIndex;
						}

						if(motionInput.PortPadding == 1 && index > motionInput.MinCPUPortIndex + 1)
						{
							index = motionInput.MinCPUPortIndex + 1;
						}

						if (index % 2 == 1 && motionInput.PortCount == 2 && motionInput.PortPadding == 0)
						{
							index--;
						}

						if (index % 4 > 0 && motionInput.PortCount == 4 && motionInput.PortPadding == 0)
						{
							index -= index % 4;
						}
					}
				}

				return index;
			};

			int inputIndex = FindStartIndex(IoContainerTypes.Input);
			int outputIndex = FindStartIndex(IoContainerTypes.Output);

			// Tries input starts from inputIndex upwards and, for each, output starts from
			// outputIndex upwards; the first pair that passes the check wins. The loop condition
			// stops at the first hit, so `indexes` keeps the winning set.
			for (int i = inputIndex; i < InputContainers.Count && !found; i++)
			{
				// For a motion first block, skips starts where the last port would pass
				// MaxCPUPortIndex. Example: Max 15, PortCount 2, padding 1, start 14 gives 16 >
				// 15, so it is skipped. For other blocks both sides are null, the comparison is
				// false, and the start is tried.
				if ((target.HardwarePortProviders[0] is IIoMotionInputHardware x ? (int?)i + x?.PortCount + x?.PortPadding - 1 : null) > (target.HardwarePortProviders[0] is IIoMotionInputHardware x1 ? x1?.MaxCPUPortIndex : null))
				{
					found = false;
				}
				else
				{
					if (OutputContainers.Count == 0)
					{
						// A module with no output slots gets output index 0 for any output blocks.
						indexes = CreateInsertionIndexes(target, i, 0);
						if (CheckIoHardwareListAtIndex(target.HardwarePortProviders, indexes))
						{
							found = true;
						}

					}

					else
					{
						for (int j = outputIndex; j < OutputContainers.Count && !found; j++)
						{
							indexes = CreateInsertionIndexes(target, i, j);

							if (CheckIoHardwareListAtIndex(target.HardwarePortProviders, indexes))
							{
								found = true;
							}
						}
					}
				}
			}

			// `indexes` holds the last set tried even when none passed, so a failed search must
			// return null explicitly.
			return found ? indexes : null;
		}

		/// <summary>
		/// Searches from slot 0 in both directions, as when nothing was dropped onto a particular
		/// slot.
		/// </summary>
		List<int> FindIndexPositionsForConfigurationItemIo(IConfigurationItemIoContainer target)
		{
			return FindIndexPositionsForConfigurationItemIo(null, target);
		}

		IList<IIoHardwareContainer> GetContainersFor(IConfigurationItemIo io)
		{
			return io.IsInput ? InputContainers : OutputContainers;
		}

		/// <summary>
		/// Marks every slot an item would take at the given indexes. It covers the start slot and
		/// the following inputs+outputs−1 slots, shifted by a motion input's PortPadding. Example:
		/// a 2-slot motion input with padding 1 at 12 highlights 12 and 14.
		/// </summary>
		void HiglightHardwareContainersForConfigurationItem(IConfigurationItemIoContainer container, List<int> insertionIndex)
		{
			foreach (var item in container.HardwarePortProviders.Zip(insertionIndex, (p, i) => new { PortProvider = p, Index = i }))
			{
				int modulePosition = item.PortProvider.NumberOfInputs + item.PortProvider.NumberOfOutputs;
				var port = GetContainersFor(item.PortProvider);

				int paddingOffset = 0;
				if (item.PortProvider.IsMotionInput && item.PortProvider is IIoMotionInputHardware motion)
				{
					paddingOffset = motion.PortPadding;
				}

				port[item.Index].Highlight = true;
				for (int i = 1; i < modulePosition; i++)
				{
					int pos = item.Index + i + paddingOffset;
					port[pos].Highlight = true;
				}
			}
		}

		/// <summary>
		/// Redo step of a move. It frees the slots on the module held in the args, if one is set,
		/// then adds the item on the module whose id is in the nested AddItemEventArgs.
		/// </summary>
		void MoveConfigurationItemIo(object sender, EventArgs eventArgs)
		{
			MoveItemEventArgs moveItemEventArgs = (MoveItemEventArgs)eventArgs;

			moveItemEventArgs.ConfigurationItemHardwareModule?.RemoveConfigurationItemsFromHardwareModule((IConfigurationItemIoContainer)sender);

			AddItemOnConreteModule(sender, moveItemEventArgs.AddItemEventArgs);
		}

		/// <summary>
		/// Reverse of AddConfigurationItemIoContainer: drops the logic items of each port provider
		/// by direction.
		/// </summary>
		void RemoveConfigurationItemIoContainer(IConfigurationItemIoContainer container)
		{
			foreach (IConfigurationItemIo hardwarePortProvider in container.HardwarePortProviders)
			{
				if (hardwarePortProvider.IsInput)
				{
					RemoveLogicItemInput(hardwarePortProvider);
				}
				else
				{
					RemoveLogicItemOutput(hardwarePortProvider);
				}
			}
		}

		/// <summary>
		/// The Inputs group leaves the tree once its last child is removed, so AddInput can attach
		/// it again later.
		/// </summary>
		void RemoveInput(IConfigurationItemIoContainer input)
		{
			myInputsContainer.Children.Remove(input);

			RemoveConfigurationItemIoContainer(input);

			if (!myInputsContainer.Children.Any())
			{
				Children.Remove(myInputsContainer);
			}
		}

		/// <summary>
		/// Frees the item's slots and takes the item out of the registry. Its port providers are
		/// also taken out, except where the item is its own provider, since that was removed just
		/// before.
		/// </summary>
		void RemoveContainer(object sender, EventArgs eventArgs)
		{
			IConfigurationItemIoContainer target = (IConfigurationItemIoContainer)sender;

			myLogger.Info("Delete configuration item {0}", target);

			RemoveConfigurationItemsFromHardwareModule(target);
			ProjectRegistry.Remove(target);

			target.HardwarePortProviders.Where(item => item != target).ForEach(item => ProjectRegistry.Remove(item));
		}

		void RemoveOutput(IConfigurationItemIoContainer output)
		{
			myOutputsContainer.Children.Remove(output);

			RemoveConfigurationItemIoContainer(output);

			if (!myOutputsContainer.Children.Any())
			{
				Children.Remove(myOutputsContainer);
			}
		}

		void UndoMoveConfigurationItemIo(object sender, EventArgs eventArgs)
		{
			// Undo step of a move. It takes the item off the module it was dropped on, then adds
			// it back on the module held in the args at its old slot positions.
			MoveItemEventArgs moveEventArgs = (MoveItemEventArgs)eventArgs;

			AddItemEventArgs addItemEventArgs = new AddItemEventArgs { Indexes = moveEventArgs.Indexes };

			// If no module with the drop target's id exists in the current station, nothing is
			// undone.
			if (Project.CurrentProject.CurrentStation?.Modules?.FirstOrDefault(a => a.HardwareModuleId == moveEventArgs.AddItemEventArgs.ModuleIndex) is IHardwareModuleWithIos targetModule)
			{
				targetModule.RemoveConfigurationItemsFromHardwareModule((IConfigurationItemIoContainer)sender);
				moveEventArgs.ConfigurationItemHardwareModule?.AddItem(sender,addItemEventArgs);
			}
		}

		#endregion

		#region Public Members

		/// <summary>
		/// Undo and redo callback as well as a direct add. The sender must be an
		/// IConfigurationItemIoContainer and the args an AddItemEventArgs, or the casts throw.
		/// Slots are filled before anything is registered, so a placement that throws leaves the
		/// item unregistered.
		/// </summary>
		public virtual void AddItem(object sender, EventArgs eventArgs)
		{
			IConfigurationItemIoContainer configurationItem = (IConfigurationItemIoContainer)sender;

			AddIoHardwareListAtIndex(configurationItem.HardwarePortProviders.Cast<IIoHardware>(), ((AddItemEventArgs)eventArgs).Indexes);
			// The container's name takes the module's tags and IO positions only now that its IOs are on the module.
			configurationItem.UpdateName();
			
			ProjectRegistry.Register(configurationItem);

			// The item is registered once above; its other port providers are registered here,
			// skipping the item itself if it appears among them.
			configurationItem.HardwarePortProviders.Where(item => item != configurationItem).ForEach(item => ProjectRegistry.Register(item));

			// The tree node is added once per group; an item already listed is not added again,
			// for example on redo.
			if (configurationItem.IoContainer.IsInput && !Inputs.Contains(configurationItem.IoContainer))
			{
				AddInput(configurationItem.IoContainer);
			}

			if (!configurationItem.IoContainer.IsInput && !Outputs.Contains(configurationItem.IoContainer))
			{
				AddOutput(configurationItem.IoContainer);
			}

			// Selects the item that was just added.
			Project.CurrentProject.CurrentConfigurationItem = configurationItem;
		}

		/// <summary>
		/// Hook that lets derived modules refuse an item outright; the base accepts every item.
		/// </summary>
		protected virtual bool CheckIfDropIsAllowed(IConfigurationItemIoContainer target)
		{
			return true;
		}

		/// <summary>
		/// Called on a drop after valid indexes are found and before the undo item is recorded, so
		/// derived modules can adapt the dropped item first.
		/// </summary>
		protected virtual void ModifyHardwareIfNeeded(ICreatedRepositoryItem target)
		{
		}

		/// <summary>
		/// On a module with test outputs, an input shows its test output setting if it is testable and an output its test pulses.
		/// </summary>
		protected static void ShowTestSettings(ICreatedRepositoryItem target)
		{
			var inputHardware = target as ConfigurationItemInputHardware;
			if (inputHardware != null)
				inputHardware.IsTestOutputVisible = inputHardware.IsTestable;
			// An item that is neither input nor output hardware is left unchanged.
			var outputHardware = target as ConfigurationItemOutputHardware;
			if (outputHardware != null)
				outputHardware.IsTestPulsesVisible = true;
		}

		public abstract void OnTestParameterChanged();

		public virtual void RemoveConfigurationItemsFromHardwareModule(IConfigurationItemIoContainer target)
		{
			foreach (IConfigurationItemIo arg in target.HardwarePortProviders)
			{
				// A negative ModulePosition marks a provider that holds no slot; it is skipped.
				int position = arg.ModulePosition;
				if (position >= 0)
				{
					// The direction comes from the provider's concrete type, not from IsInput.
					var type = arg is ConfigurationItemInputHardware ? IoContainerTypes.Input : IoContainerTypes.Output;
					// Only an item that is its own IoContainer is taken out of the tree group
					// here.
					if (target.IoContainer == target)
					{
						if (type == IoContainerTypes.Input)
						{
							RemoveInput(target.IoContainer);
						}
						else
						{
							RemoveOutput(target.IoContainer);
						}
					}

					myConfigurationItemContainers[(int)type][position].ConfigurationItemIoHardware = null;

					// A dual-channel provider also frees the next slot and makes it visible again,
					// since AddIoHardwareListAtIndex hid it.
					if (arg.IsDualChannel)
					{
						myConfigurationItemContainers[(int)type][position + 1].ConfigurationItemIoHardware = null;
						myConfigurationItemContainers[(int)type][position + 1].IsVisible = true;
					}

					// Motion inputs free the same slots they took: the next PortCount−1 slots
					// without padding, or else the one slot 1+PortPadding further on.
					if (arg.IsMotionInput)
					{
						if(target.HardwarePortProviders[0] is IIoMotionInputHardware motionInput)
						{
							if (motionInput.PortPadding == 0)
							{
								for (int i = 1; i < motionInput.PortCount; i++)
								{
									myConfigurationItemContainers[(int)type][position + i].ConfigurationItemIoHardware = null;
									myConfigurationItemContainers[(int)type][position + i].IsVisible = true;
								}
							}
							else
							{
								myConfigurationItemContainers[(int)type][position + 1 + motionInput.PortPadding].ConfigurationItemIoHardware = null;
								myConfigurationItemContainers[(int)type][position + 1 + motionInput.PortPadding].IsVisible = true;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Undo items store a module id rather than this instance. The add runs on whichever module
		/// in the current station has that id, and nothing happens if there is none.
		/// </summary>
		private void AddItemOnConreteModule(object sender, EventArgs eventArgs)
		{
			int? index = (eventArgs as AddItemEventArgs)?.ModuleIndex;
			((Project.CurrentProject.CurrentStation.Modules.FirstOrDefault(a => a.HardwareModuleId == index)) as IHardwareModuleWithIos)?.AddItem(sender, eventArgs);
		}

		private void RemoveItemOnConreteModule(object sender, EventArgs eventArgs)
		{
			int? index = (eventArgs as AddItemEventArgs)?.ModuleIndex;
			((Project.CurrentProject.CurrentStation.Modules.FirstOrDefault(a => a.HardwareModuleId == index)) as IHardwareModuleWithIos)?.RemoveContainerAndPortProviders(sender, eventArgs);
		}

		/// <summary>
		/// Besides freeing slots and registry entries, it removes every port provider's logic items
		/// from all logic pages, then selects this module.
		/// </summary>
		public void RemoveContainerAndPortProviders(object sender, EventArgs eventArgs)
		{
			RemoveContainer(sender, eventArgs);

			foreach (IConfigurationItemIo hardwarePortProvider in ((IConfigurationItemIoContainer)sender).HardwarePortProviders)
			{
				((ILogicItemFactory)hardwarePortProvider).RemoveConfigurationItemOnAllLogicPages();
			}

			Project.CurrentProject.CurrentConfigurationItem = this;
		}

		public bool CheckIfItemCanBePlacedOnModule(IConfigurationItemIoContainer target, List<int> indexes = null)
		{
			// Without given indexes a search from slot 0 runs. The single & runs the slot check
			// even when the factory rejects the item, and a null Factory counts as unsupported.
			indexes = indexes ?? FindIndexPositionsForConfigurationItemIo(target);
			return (Factory?.IsItemSupported(target.Factory) ?? false) & CheckIoHardwareListAtIndex(target.HardwarePortProviders, indexes);
		}

		public bool AddConfigurationItemIo(IIoHardwareContainer source, IConfigurationItemIoContainer target)
		{
			List<int> indexes = FindIndexPositionsForConfigurationItemIo(source, target);
			bool success = AddConfigurationItemIo(target, indexes);

			if (success)
			{
				// The status message is sent only when the add succeeded and a distributor service
				// is available.
				Tools.Locator.GetService<IStatusMessageDistributor>()?.DistributeMessage(string.Format(Resource.ConfigurationMessageItemAdded, target.Name, Name));
			}

			return success;
		}

		public bool AddConfigurationItemIo(IConfigurationItemIoContainer target, List<int> indexes, bool canBeReverted = true)
		{
			// Given indexes are checked as they are; a null set makes the method search for a
			// placement.
			bool success = CheckIfItemCanBePlacedOnModule(target, indexes);

			if (success)
			{
				myLogger.Info("Add configuration item {0} to {1}", target, this);

				AddItemEventArgs addItemEventArgs = new AddItemEventArgs { Indexes = indexes, ModuleIndex = HardwareModuleId };
				// A revertible add is handed to the undo manager as an item pairing
				// RemoveItemOnConreteModule with AddItemOnConreteModule on this module's id;
				// otherwise AddItem runs at once.
				if (canBeReverted)
				{
					UndoManager.Current.AddItem(new CompileableUndoItem(RemoveItemOnConreteModule, AddItemOnConreteModule, target, target, addItemEventArgs, addItemEventArgs));
					return success;
				}
				else
				{
					AddItem(target, addItemEventArgs);
					return success;
				}

			}

			myLogger.Warn("Failed to add configuration item");
			return success;
		}

		/// <summary>The names of the IO containers follow the module's name, as its IO items do.</summary>
		public override void UpdateName()
		{
			base.UpdateName();
			// The base constructor names the module before this one makes the containers.
			if (myInputsContainer == null)
			{
				return;
			}

			// Each placed container is renamed from the module's new name.
			foreach (IConfigurationItemIoContainer item in IoList)
			{
				item.UpdateName();
			}
		}

		public override void AddHardwareModule()
		{
			base.AddHardwareModule();

			// Registers every placed item and all its port providers, then adds this module's data
			// bytes to the station's gateway lists; RemoveHardwareModule reverses both.
			foreach (IConfigurationItemIoContainer item in myInputsContainer.Children.Union(myOutputsContainer.Children))
			{
				ProjectRegistry.Register(item);

				item.HardwarePortProviders.ForEach(c => ProjectRegistry.Register(c));
			}

			foreach (IGatewayDataByteFactory databyte in GatewayDataBytesInput)
			{
				Station.GatewayInputDataBytes.Add(databyte);
			}
			foreach (IGatewayDataByteFactory databyte in GatewayDataBytesOutput)
			{
				Station.GatewayOutputDataBytes.Add(databyte);
			}
		}

		/// <summary>
		/// The checks run from cheapest to most specific, and any failure returns false without
		/// highlighting. The final search starts from the source slot, so it can succeed where the
		/// source-less check above did not.
		/// </summary>
		public bool CheckIfConfigurationItemIoCanBeDroppedHere(IIoHardwareContainer source, IConfigurationItemIoContainer target)
		{
			if (!CheckIfDropIsAllowed(target))
			{
				return false;
			}

			if (!CanIoContainerBeDroppedHere(target))
			{
				return false;
			}

			if (!CheckIfItemCanBePlacedOnModule(target))
			{
				return false;
			}

			List<int> indexes = FindIndexPositionsForConfigurationItemIo(source, target);

			if (indexes != null)
			{
				HiglightHardwareContainersForConfigurationItem(target, indexes);
			}
			else
			{
				myLogger.Info("Configuration Item {0} is not allowed to be insert at this IO-Module", target);
			}

			return indexes != null;
		}

		/// <summary>
		/// Only signals and highlights while dragging; nothing is placed. Only IO items allowed on
		/// this module count, and the search starts at slot 0.
		/// </summary>
		public void DraggedOver(IDropInfo dropInfo)
		{
			if (dropInfo.Data is ProjectDragData dragData && Station.IsHardwareEditable())
			{
				if (dragData.ConfigurationItem is IConfigurationItemIoContainer container && CanIoContainerBeDroppedHere(container))
				{
					List<int> indexes = FindIndexPositionsForConfigurationItemIo(container);

					if (indexes != null)
					{
						dropInfo.Effects = System.Windows.DragDropEffects.All;
						HiglightHardwareContainersForConfigurationItem(container, indexes);
					}
				}
			}
		}

		public bool DropConfigurationItemIoHere(IIoHardwareContainer source, EventArgs dragData)
		{
			var projectDragData = (ProjectDragData)dragData;
			// Drag parameters of this type mark a drag that started from a slot; with a current
			// module, the drop is recorded as a move instead of a plain add.
			var parameters = projectDragData.Parameters as ConfigurationItemIoHardwareContainer.ConfigurationItemContainerDragData;
			IConfigurationItemIoContainer eventArgs = (IConfigurationItemIoContainer)projectDragData.ConfigurationItem;
			// A failed search returns false and records no undo item; ModifyHardwareIfNeeded is
			// then not called.
			List<int> indexes = FindIndexPositionsForConfigurationItemIo(source, eventArgs);

			bool success = indexes != null;
			if (indexes != null)
			{
				AddItemEventArgs addItemEventArgs = new AddItemEventArgs { Indexes = indexes, ModuleIndex = HardwareModuleId };
				ModifyHardwareIfNeeded(projectDragData.ConfigurationItem);
				if (parameters != null && eventArgs.ConfigurationItemHardwareModule != null)
				{
					// TargetModuleIndex holds the module the item comes from, Indexes its old
					// slots, and the nested args its new slots on this module.
					MoveItemEventArgs moveItemEventArgs = new MoveItemEventArgs{TargetModuleIndex = eventArgs.ConfigurationItemHardwareModule.HardwareModuleId, Indexes = eventArgs.HardwarePortProviders.Select(itemIoHardware => itemIoHardware.ModulePosition).ToList(), AddItemEventArgs = addItemEventArgs};
					UndoManager.Current.AddItem(new CompileableUndoItem(UndoMoveConfigurationItemIo, MoveConfigurationItemIo, projectDragData.ConfigurationItem, projectDragData.ConfigurationItem, moveItemEventArgs, moveItemEventArgs));

					return success;
				}
				else
				{
					UndoManager.Current.AddItem(new CompileableUndoItem(RemoveItemOnConreteModule, AddItemOnConreteModule, projectDragData.ConfigurationItem, projectDragData.ConfigurationItem, addItemEventArgs, addItemEventArgs));
					return success;
				}
			}
			else
			{
				return success;
			}
		}

		public void Dropped(IDropInfo dropInfo)
		{
			// A drop on the module itself has no source slot, so placement searches from slot 0;
			// the drag data is disposed afterwards.
			if (dropInfo.Data is ProjectDragData projectDragData && Station.IsHardwareEditable() && projectDragData.ConfigurationItem is IConfigurationItemIoContainer)
			{
				DropConfigurationItemIoHere(null, projectDragData);
				projectDragData.Dispose();
				dropInfo.Effects = System.Windows.DragDropEffects.All;
			}
		}

		public override void RemoveHardwareModule()
		{
			base.RemoveHardwareModule();

			foreach (IConfigurationItemIoContainer item in myInputsContainer.Children.Union(myOutputsContainer.Children))
			{
				ProjectRegistry.Remove(item);

				item.HardwarePortProviders.ForEach(c => ProjectRegistry.Remove(c));
			}

			foreach (IGatewayDataByteFactory databyte in GatewayDataBytesInput)
			{
				Station.GatewayInputDataBytes.Remove(databyte);
			}

			foreach (IGatewayDataByteFactory databyte in GatewayDataBytesOutput)
			{
				Station.GatewayOutputDataBytes.Remove(databyte);
			}
		}

		public void RemoveContainerAndPortProviders(IConfigurationItemIoContainer target, bool canBeReverted = true)
		{
			// Slot positions and this module's id are taken before removal, so reverting can put
			// the item back on the same module at the same slots.
			AddItemEventArgs addItemEventArgs = new AddItemEventArgs { Indexes = target.HardwarePortProviders.Select(configurationItemIoHardware => configurationItemIoHardware.ModulePosition).ToList(), ModuleIndex = HardwareModuleId };
			if (canBeReverted)
			{
				// The removal and its undo item are grouped in one disposable undo collection.
				using (UndoManager.Current.CreateDisposableCollection())
				{
					RemoveContainerAndPortProviders(target, addItemEventArgs);
					UndoManager.Current.AddItem(new CompileableUndoItem(AddItemOnConreteModule, RemoveItemOnConreteModule, target, target, addItemEventArgs, addItemEventArgs), false);
				}
			}
			else
			{
				RemoveContainerAndPortProviders(target, addItemEventArgs);
			}
		}
		public void RemoveContainer(IConfigurationItemIoContainer target, bool canBeReverted = true)
		{
			// Unlike the overload above, no module id is stored; the undo item calls AddItem and
			// RemoveContainer on this instance directly.
			AddItemEventArgs addItemEventArgs = new AddItemEventArgs { Indexes = target.HardwarePortProviders.Select(configurationItemIoHardware => configurationItemIoHardware.ModulePosition).ToList()};
			if (canBeReverted)
			{
				UndoManager.Current.AddItem(new CompileableUndoItem(AddItem, RemoveContainer, target, target, addItemEventArgs, addItemEventArgs));
			}
			else
			{
				RemoveContainer(target, addItemEventArgs);
			}
		}
		protected void SetStatusPortsForIos()
		{
			StatusPortViewModel.SetStatusPortsForIos(this);
		}

		#endregion

		/// <summary>
		/// Values are used as indexes into myConfigurationItemContainers. The constructor sizes the
		/// array from their count but fills only these three lists.
		/// </summary>
		private enum IoConfigType
		{
			Input,
			Output,
			Configurable
		}
	}
}
