/*
 * Provides the shared configuration model for a gateway hardware module. It owns two data-block
 * view models, one for input bytes and one for output bytes, and mirrors their used custom bytes
 * into the logic item lists and the project registry. It also builds tree views that list the
 * station's gateway data bytes and the bytes of every other gateway, and it imports and exports
 * byte and bit tag names as CSV, encrypted XML or vendor XML. The collection synchronizers are
 * started in AddHardwareModule and stopped in RemoveHardwareModule, so byte registration only
 * happens while the module is part of a station.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;

using MeldaRo.Global.Contracts;
using MeldaRo.NativeMethods;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.Settings;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.LedViewModels;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using static MeldaRo.ProjectConfiguration.Target.Sdo.ModuleTypeCode;
using MeldaRo.Tools;
using static MeldaRo.Tools.CollectionChangedExtensionMethods;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
	/// <summary>
	/// Derived gateway types supply the accepted type codes, whether the gateway is a CPU gateway
	/// and, optionally, the Settings object; the target config type carries the Data1 type and
	/// version codes written here.
	/// </summary>
	public abstract class GatewayViewModel<T> : ConfigurationItemHardware<T>, IGateway
		where T : ProjectConfiguration.Target.Hardware.HardwareModuleBase, IGatewayConfig, new()
	{
		private readonly CollectionSynchronizer<IGatewayDataByte> myInputDataBlockCollectionSynchronizer;

		private readonly CollectionSynchronizer<IGatewayDataByte> myOutputDataBlocksCollectionSynchronizer;

		private IGatewayView myCurrentView;

		private static readonly byte[] Key = SHA256.Create().ComputeHash(ProjectCrc.Instance.Vendor);

		private double myZoomFactor = 1.0;

		protected GatewayViewModel([NotNull] ModuleTypes moduleType, ModuleTypeCode.ModuleGroups moduleGroup, byte version)
		{
			// The output view is created first and becomes the initially selected view; both views
			// are also added as children so they appear under this module.
			this.Version = ModuleVersionCodeExtensions.ModuleVersion.A;
			this.LedManager = new GatewayLedManager();
			this.OutputDataBlocks = new GatewayOutputDataBlocksViewModel(this);
			this.InputDataBlocks = new GatewayInputDataBlocksViewModel(this);
			this.GatewayViews = new ObservableCollectionEx<IGatewayView> { this.OutputDataBlocks, this.InputDataBlocks };
			this.CurrentView = this.OutputDataBlocks;
			this.Children.Add(this.OutputDataBlocks);
			this.Children.Add(this.InputDataBlocks);

			// These synchronizers watch the used custom bytes of each side but are only started in
			// AddHardwareModule, so bytes are not registered while the module is not yet in a
			// station.
			myInputDataBlockCollectionSynchronizer = InputDataBlocks.UsedCustomDataBytes.OnUpdateCollection(AddInputDataByte, RemoveInputDataByte, false);
			myOutputDataBlocksCollectionSynchronizer = OutputDataBlocks.UsedCustomDataBytes.OnUpdateCollection
				(AddOutputDataByte, RemoveOutputDataByte, false);

			this.AddFixedInput(new ConfigurationItemGatewayHardware(GatewayModuleState.GatewayInternal, this));
			this.AddFixedInput(new ConfigurationItemGatewayHardware(GatewayModuleState.GatewayInput, this));
			this.AddFixedInput(new ConfigurationItemGatewayHardware(GatewayModuleState.GatewayOutput, this));
			this.ModuleInputState = new StatusDataBit(GatewayModuleState.GatewayInput, this);
			this.ModuleOutputState = new StatusDataBit(GatewayModuleState.GatewayOutput, this);

			// A gateway reports no I/O counts, connectivity or safety category in its type code;
			// only the module type, diagnostic group and major version come from the constructor.
			this.TargetConfig.Data1.TypeCode.InputCount = 0;
			this.TargetConfig.Data1.TypeCode.OutputCount = 0;
			this.TargetConfig.Data1.TypeCode.Connectivity = 0;
			this.TargetConfig.Data1.TypeCode.SafetyCategory = 0;
			this.TargetConfig.Data1.TypeCode.ModuleType = moduleType;
			this.TargetConfig.Data1.TypeCode.DiagnosticId = moduleGroup;
			this.TargetConfig.Data1.VersionCode.ModuleMajorVersion = version;

			// Both tree views depend on Project.CurrentProject.CurrentStation, so a current
			// station must exist when a gateway is constructed.
			this.GatewayInputs = new ObservableSortedList<ITreeViewItem>(null);
			this.GatewayOutputs = new ObservableSortedList<ITreeViewItem>(null);
			this.InitializeGatewayTreeViews(this.GatewayInputs, true);
			this.InitializeGatewayTreeViews(this.GatewayOutputs, false);

			this.BaseType = BaseType.Gateway;

			this.AddPropertyChangedHandler(
				"HardwareModuleId",
				() =>
					{
						// An id of -1 leaves the existing status ports untouched instead of
						// clearing them.
						if(this.HardwareModuleId == -1)
						{
							return;
						}

						this.StatusPorts.Clear();

						var allIoTypes = IoTypes.Invalid;
						// Id 0 selects the non-safe network status, 13 and 14 the first and second
						// gateway status; any other id passes IoTypes.Invalid to the port lookup.
						switch(this.HardwareModuleId)
						{
							case 0:
								allIoTypes = IoTypes.StatusNetNonSafe;
								break;
							case 13:
								allIoTypes = IoTypes.StatusGateway1;
								break;
							case 14:
								allIoTypes = IoTypes.StatusGateway2;
								break;
						}

						this.StatusPorts.AddRange(StatusPortViewModel.GetStatusPortsGateway(allIoTypes));
					});
		}

		[NotNull]
		public IGatewayView CurrentView
		{
			get
			{
				return this.myCurrentView;
			}

			set
			{
				// Deselects the previous view and selects the new one, so at most one gateway view
				// reports IsSelected at a time.
				if(Equals(value, this.myCurrentView))
				{
					return;
				}

				if(this.myCurrentView != null)
				{
					this.myCurrentView.IsSelected = false;
				}

				this.myCurrentView = value;

				if(this.myCurrentView != null)
				{
					this.myCurrentView.IsSelected = true;
				}

				// Switching views raises the notification through the not-dirty path, the same
				// path ZoomFactor uses.
				this.OnPropertyChangedNotDirty("CurrentView");
			}
		}

		[NotNull]
		public GatewayData1 Data1
		{
			get
			{
				return this.TargetConfig.Data1;
			}
		}

		/// <remarks>
		/// Accessed using reflection
		/// </remarks>
		[NotNull, UsedImplicitly]
		public ObservableSortedList<ITreeViewItem> GatewayInputs { get; private set; }

		/// <remarks>
		/// Accessed using reflection
		/// </remarks>
		[NotNull, UsedImplicitly]
		public ObservableSortedList<ITreeViewItem> GatewayOutputs { get; private set; }

		[NotNull]
		public ICollectionChanged<IGatewayView> GatewayViews { get; private set; }

		public override XElement GuiConfiguration
		{
			get
			{
				// The returned element holds the base configuration with the input and output
				// block elements appended as children, which is the layout the setter reads back.
				var element = base.GuiConfiguration;
				element.Add(this.InputDataBlocks.GuiConfiguration);
				element.Add(this.OutputDataBlocks.GuiConfiguration);
				return element;
			}

			set
			{
			    base.GuiConfiguration = value;
				// The setter looks for children named GatewayInputDataBlocks and
				// GatewayOutputDataBlocks; Settings is refreshed afterwards and may be null
				// because only derived classes assign it.
				this.InputDataBlocks.GuiConfiguration = value.Element("GatewayInputDataBlocks");
				this.OutputDataBlocks.GuiConfiguration = value.Element("GatewayOutputDataBlocks");
				this.Settings?.OnUpdate();
			}
		}

		[NotNull]
		public GatewayInputDataBlocksViewModel InputDataBlocks { get; private set; }

		[NotNull]
		public IGatewayDataBlocks Inputs
		{
			get
			{
				return this.InputDataBlocks;
			}
		}

		public override bool IsExpandable
		{
			get
			{
				return false;
			}
		}

		[NotNull, UsedImplicitly]
		public GatewayLedManager LedManager { get; private set; }

		[NotNull]
		public GatewayOutputDataBlocksViewModel OutputDataBlocks { get; private set; }

		[NotNull]
		public IGatewayDataBlocks Outputs
		{
			get
			{
				return this.OutputDataBlocks;
			}
		}

		public IGatewaySettings Settings { get; protected set; }

		public override Terminals TerminalType { get; set; }

		public override int TypeCode
		{
			get
			{
				// TypeCode and VendorId are views onto Data1.TypeCode, so setting them changes the
				// target configuration directly.
				return (int)this.TargetConfig.Data1.TypeCode.ModuleType;
			}

			protected set
			{
				this.TargetConfig.Data1.TypeCode.ModuleType = (ModuleTypes)value;
			}
		}

		public override int VendorId
		{
			get
			{
				return (int)this.TargetConfig.Data1.TypeCode.Vendor;
			}

			protected set
			{
				this.TargetConfig.Data1.TypeCode.Vendor = (VendorIds)value;
			}
		}

		protected abstract bool IsCpuGateway { get; }

		[UsedImplicitly]
		public double ZoomFactor
		{
			get
			{
				return this.myZoomFactor;
			}

			set
			{
				if(value.Equals(this.myZoomFactor))
				{
					return;
				}

				this.myZoomFactor = value;
				this.OnPropertyChangedNotDirty("ZoomFactor");
			}
		}

		public override void AddHardwareModule()
		{
			// Registration with the registry and the station happens before the synchronizers
			// start, so bytes added by the synchronizers are registered against a module that is
			// already known.
			base.AddHardwareModule();
			ProjectRegistry.Register(this, ViewType.Gateway);
			this.Station.AddGateway(this);

			myInputDataBlockCollectionSynchronizer.Start();
			myOutputDataBlocksCollectionSynchronizer.Start();
		}

		[NotNull]
		[ItemNotNull]
		protected abstract List<string> GetMeldaRoTypeCodes();

		public void Export([NotNull] string fileName)
		{
			try
			{
				// The CSV branch writes one row per byte and one per bit, numbering bytes
				// continuously across all blocks; for example the first input byte tagged A with
				// bit 0 tagged B gives "Byte 0;A;" and "Byte 0.0;B;".
				if(Path.GetExtension(fileName) == ".csv")
				{
					var stringBuilder = new StringBuilder();
					var index = 0;
					foreach(var byts in InputDataBlocks.DataBlocks.SelectMany(dataBlock => dataBlock.DataBytes))
					{
						stringBuilder.AppendLineFormat("Byte {0};{1};", index, byts.TagName);
						foreach(var bits in byts.DataBits)
						{
							stringBuilder.AppendLineFormat("Byte {0}.{1};{2};", index, bits.Bit, bits.TagName);
						}

						++index;
					}

					index = 0;
					// Output rows carry a third column, and Import skips rows whose third column
					// is filled, so only input tag names come back from a CSV round trip.
					foreach(var byts in OutputDataBlocks.DataBlocks.SelectMany(dataBlock => dataBlock.DataBytes))
					{
						stringBuilder.AppendLineFormat(
							"Byte {0};{1};{2}", 
							index, 
							byts.IsCustom ? byts.TagName : byts.Name,
							Resources.Resource.ConfigurationOutput);
						foreach(var bits in byts.DataBits)
						{
							stringBuilder.AppendLineFormat(
								"Byte {0}.{1};{2};{3}", 
								index, 
								bits.Bit, 
								byts.IsCustom ? bits.TagName : bits.Name,
								Resources.Resource.ConfigurationOutput);
						}

						++index;
					}

					File.WriteAllText(fileName, stringBuilder.ToString(), Encoding.UTF8);
				}
				else
				{
					// Any extension other than .csv is written as an element named after
					// ElementType holding both block configurations, compressed and then encrypted
					// with Key.
					var guiConfiguration = new XElement(this.ElementType);
				    guiConfiguration.Add(this.InputDataBlocks.GuiConfiguration);
				    guiConfiguration.Add(this.OutputDataBlocks.GuiConfiguration);
					guiConfiguration.CompressAllElements(this.ElementType);
					guiConfiguration = guiConfiguration.Encrypt(Key);
					XDocumentPortal.Save(fileName, new XDocument(guiConfiguration));
				}
			}
			catch(Exception exception)
			{
				// Export errors are reported to the user and not rethrown.
				MeldaRoError.Create(exception, ErrorTypes.ProjectFileSaveErrorText).Show(exception.Message);
			}
		}

		public override bool IsSafe()
		{
			return false;
		}

		public void Import(string fileName, bool cpuToNetwork, bool networkToCpu)
		{
			try
			{
				var extension = Path.GetExtension(fileName);
				if(extension == ".csv")
				{
					var lines = File.ReadAllLines(fileName, Encoding.Default);
					var dataBytes = InputDataBlocks.DataBlocks.SelectMany(dataBlock => dataBlock.DataBytes).ToList();
					foreach(var line in lines)
					{
						if(string.IsNullOrEmpty(line))
						{
							continue;
						}

						// Fields may be separated by semicolons or tabs; the extension check is on
						// the exact lowercase string, and the cpuToNetwork and networkToCpu flags
						// are not consulted for CSV.
						var splitted = line.Split(';', '\t');
						if(splitted.Length != 3 || string.IsNullOrWhiteSpace(splitted[2]))
						{
							// For "Byte 2.5;Start;" the split gives three parts with an empty
							// third; removing "Byte" leaves " 2.5", which splits into " 2" and
							// "5", so bit 5 of the third input byte gets the tag Start.
							var index = splitted[0].Remove(0, "Byte".Length).Split('.');
							var i = Convert.ToInt32(index[0]);
							// Byte indexes beyond the flattened input byte list are skipped
							// silently.
							if(i >= dataBytes.Count)
							{
								continue;
							}

							switch(index.Length)
							{
								case 1:
									dataBytes[i].TagName = splitted[1];
									break;
								case 2:
									var bitIndex = Convert.ToInt32(index[1]);
									dataBytes[i].DataBits[bitIndex].TagName = splitted[1];
									break;
							}
						}
					}
				}

				if(extension == ".spg")
				{
					var xDocument = XDocumentPortal.Load(fileName);
				    XElement guiConfiguration;
					// A root with child elements is read as plain XML; a root without children is
					// treated as the compressed, encrypted form Export writes and is decompressed
					// and decrypted with Key.
					if(xDocument.Root.Elements().Any())
					{
						guiConfiguration = xDocument.Root;
					}
					else
					{
						xDocument.Root.DeCompressAllElements(this.ElementType);
						guiConfiguration = xDocument.Root.Decrypt(Key);
						// A decrypted result with a single child is unwrapped so the ElementType
						// check below applies to the inner element.
						if(guiConfiguration.Elements().Count() == 1)
						{
							guiConfiguration = guiConfiguration.Elements().First();
						}
					}

					// The file must describe the same gateway type; cpuToNetwork replaces the
					// output blocks and networkToCpu the input blocks.
					if(guiConfiguration.Name == this.ElementType)
					{
						if(cpuToNetwork)
						{
							this.OutputDataBlocks.GuiConfiguration = guiConfiguration.Element("GatewayOutputDataBlocks");
						}

						if(networkToCpu)
						{
							this.InputDataBlocks.GuiConfiguration = guiConfiguration.Element("GatewayInputDataBlocks");
						}
					}
					else
					{
						MeldaRoError.Throw(ErrorTypes.GatewayImportWrongType, xDocument.Root.Name);
					}
				}

				if(extension == ".xml")
				{
					// DTDs are rejected and no external resolver is used while loading this
					// format.
					var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
					XDocument xDocument;
					using(var reader = XmlReader.Create(new StringReader(File.ReadAllText(fileName)), readerSettings))
					{
						xDocument = XDocument.Load(reader);
					}

					// The root must carry a TypeCode attribute that appears in the derived class's
					// list of accepted codes.
					var typeCode = xDocument.Root.Attribute("TypeCode").Value;

					var valid = this.GetMeldaRoTypeCodes().Contains(typeCode);
					if(!valid)
					{
						MeldaRoError.Throw(ErrorTypes.GatewayImportWrongType, typeCode);
					}

					if(cpuToNetwork)
					{
						this.OutputDataBlocks.Import(xDocument);
					}

					if(networkToCpu)
					{
						this.InputDataBlocks.Import(xDocument);
					}
				}
			}
			catch(MeldaRoError)
			{
				throw;
			}
			catch(Exception exception)
			{
				MeldaRoError.Throw(exception, ErrorTypes.ImportError, fileName);
			}
		}

		public void UpdateVersionStation(
			[NotNull] ModuleVersionCodeExtended moduleVersionCodeExtended,
			[NotNull] SdCardInfo sdCardInfo)
		{
			// Only CPU gateways take a version string; for major 2, minor 5 and build 17 the
			// format gives "2.05.17".
			if(!this.IsCpuGateway)
			{
				return;
			}

			this.ModuleVersionCode = string.Format(
				"{0}.{1:D2}.{2}",
				moduleVersionCodeExtended.NonSafetyController.VersionCode.ModuleMajorVersion,
				moduleVersionCodeExtended.NonSafetyController.VersionCode.ModuleMinorVersion,
				moduleVersionCodeExtended.NonSafetyController.VersionCode.ModuleBuild);
		}

		public override void RemoveHardwareModule()
		{
			base.RemoveHardwareModule();
			ProjectRegistry.Remove(this, ViewType.Gateway);
			this.Station.RemoveGateway(this);

			// Teardown mirrors AddHardwareModule: the module leaves the registry and station
			// before the synchronizers are deinitialised and stopped.
			myInputDataBlockCollectionSynchronizer.DeInit();
			myOutputDataBlocksCollectionSynchronizer.DeInit();
			myInputDataBlockCollectionSynchronizer.Stop();
			myOutputDataBlocksCollectionSynchronizer.Stop();
		}

		public override void UpdateLedStatus([NotNull] LedMonitorStation ledMonitor)
		{
			// Hardware ids 13 and 14 select the first and second entries of the monitor's gateway
			// array.
			var ledMonitorGateway = ledMonitor.Gateway[this.HardwareModuleId - 13];

			this.LedManager.StatusLed.SetMode(ledMonitorGateway.StatusGreenRedState);
			this.LedManager.PowerLed.SetMode(
				ledMonitorGateway.PowerGreenOrLinkOutStates,
				ledMonitorGateway.PowerRedOrTxRxOutStates);
			this.LedManager.BusStatusLed.SetMode(
				ledMonitorGateway.BusStatusGreenStates,
				ledMonitorGateway.BusStatusRedStates);
		}

		private void AddInputDataByte(IGatewayDataByte dataByte)
		{
			// Called by the input synchronizer for each custom byte that becomes used; the byte
			// joins the input logic items and is registered with its bits.
			this.AddLogicItemInput(dataByte);
			this.RegisterDataByte(dataByte);
		}

		private void AddOutputDataByte(IGatewayDataByte dataByte)
		{
			this.AddLogicItemOutput(dataByte);
			this.RegisterDataByte(dataByte);
		}

		private void DeRegisterDataByte(IGatewayDataByte dataByte)
		{
			// Each byte is removed from the registry together with every one of its bits, matching
			// RegisterDataByte.
			ProjectRegistry.Remove(dataByte, ViewType.Gateway);
			foreach(var bit in dataByte.DataBits)
			{
				ProjectRegistry.Remove(bit, ViewType.Gateway);
			}
		}

		private void InitializeGatewayTreeViews(ICollection<ITreeViewItem> collection, bool isInput)
		{
			// Builds a fixed node mirroring the station's gateway data bytes, plus a module status
			// node on the input side only.
			var station = Project.CurrentProject.CurrentStation;
			var myTreeView = new FixedConfigurationItem("HardwareCOP2ENI", Resources.Resource.ConfigurationModule, false);
			var synchronizer = isInput
				? station.GatewayInputDataBytes.SynchronizeCollectionTo<IGatewayDataByteFactory, ITreeViewItem>(
					myTreeView.Children)
				: station.GatewayOutputDataBytes.SynchronizeCollectionTo<IGatewayDataByteFactory, ITreeViewItem>(
					myTreeView.Children);
			synchronizer.Init();
			collection.Add(myTreeView);

			if(isInput)
			{
				// Module states are copied once here, so later changes to the station's list do
				// not reach this node.
				var moduleStates = new FixedConfigurationItem("HardwareCOP2ENI", Resources.Resource.ConfigurationModuleStatus, false);
				foreach(var moduleState in station.ModuleStates)
				{
					moduleStates.Children.Add(moduleState);
				}

				collection.Add(moduleStates);
			}

			// Adds one node per other gateway listing its used custom bytes of the same direction;
			// this gateway is skipped, and the casts require every other gateway's Inputs and
			// Outputs to be GatewayDataBlocksViewModel.
			station.Gateways.OnUpdateCollection(
				gateway =>
					{
						if(gateway == this)
						{
							return;
						}

						var gatewayMyTreeView = new FixedConfigurationItem(gateway);
						(isInput
					 ? ((GatewayDataBlocksViewModel)gateway.Inputs).UsedCustomDataBytes.SynchronizeCollectionTo<IGatewayDataByte, ITreeViewItem>(
						 gatewayMyTreeView.Children)
					 : ((GatewayDataBlocksViewModel)gateway.Outputs).UsedCustomDataBytes.SynchronizeCollectionTo<IGatewayDataByte, ITreeViewItem>(
						 gatewayMyTreeView.Children)).Init();
						collection.Add(gatewayMyTreeView);
					},
				gateway => collection.Remove(collection.FirstOrDefault(item => ((FixedConfigurationItem)item).Parent == gateway)),
				true).Init();
		}

		private void RegisterDataByte(IGatewayDataByte dataByte)
		{
			// Each byte and every bit it holds are registered under the gateway view type, so
			// their tag names can be found through the registry.
			ProjectRegistry.Register(dataByte, ViewType.Gateway);
			foreach(var bit in dataByte.DataBits)
			{
				ProjectRegistry.Register(bit, ViewType.Gateway);
			}
		}

		private void RemoveInputDataByte(IGatewayDataByte dataByte)
		{
			// Called by the input synchronizer when a custom byte is no longer used; it undoes
			// AddInputDataByte in the same order.
			this.RemoveLogicItemInput(dataByte);
			this.DeRegisterDataByte(dataByte);
		}

		private void RemoveOutputDataByte(IGatewayDataByte dataByte)
		{
			// Output counterpart of RemoveInputDataByte, undoing AddOutputDataByte.
			this.RemoveLogicItemOutput(dataByte);
			this.DeRegisterDataByte(dataByte);
		}
	}
}
