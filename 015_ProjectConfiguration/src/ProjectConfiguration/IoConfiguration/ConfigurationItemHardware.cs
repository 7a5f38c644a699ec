using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools;
using PropertyChangedDetails = MeldaRo.ProjectConfiguration.Resources.PropertyChangedDetails;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
	/// <summary>
	/// Represents the configuration item of the IoHardware and the ModuleHardware.
	/// </summary>
	/// <version>1.0</version>
	/// <created>06.05.2013</created>
	public abstract class ConfigurationItemHardware : ConfigurationItemIo, IIoHardware, IDragSource
	{
		#region Fields

		private IIoHardwareContainer myModuleContainer;
		private IList<StatusPortViewModel> myStatusPorts;
		#endregion Fields

		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether the IO is compatible with a non safe input module.
		/// </summary>
		/// <value><c>True</c> when the IO is compatible with a non safe input module; otherwise, <c>false</c>.</value>
		public bool IsCompatibleWithNonSafeModule { get; set; }

		public override bool IsSafePort
		{
			get
			{
				return (ConfigurationItemHardwareModule == null && !IsCompatibleWithNonSafeModule) ||
				       (ConfigurationItemHardwareModule != null && IoPin != null &&
				        ConfigurationItemHardwareModule.IsSafe() && IoPin.IsSafe);
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Adds the configuration item to a container.
		/// </summary>
		/// <param name="moduleContainer">The module container.</param>
		public void AddedToModule(IIoHardwareContainer moduleContainer)
		{
			myModuleContainer = moduleContainer;
			var itemFactory = Factory as IItemFactory;
			if(itemFactory!=null)
			{
				itemFactory.AddChild(this);	
			}
		}

		/// <summary>
		/// Executes the specified drag info.
		/// </summary>
		/// <param name="dragInfo">The drag info.</param>
		public void Dropped(IDragInfo dragInfo)
		{
			foreach (var item in IoContainer.HardwarePortProviders)
			{
				item.IsDragged = false;
			}

			// Resets the drag data object
			var data = dragInfo.Data as ProjectDragData;
			if (data != null)
			{
				data.Dispose();
			}
		}

		/// <summary>
		/// Removes the configuration item from a container.
		/// </summary>
		public void RemovedFromModule()
		{
			var itemFactory = Factory as IItemFactory;
			if(itemFactory!=null)
			{
				itemFactory.RemoveChild(this); 
			}
		}

		///<summary>
		/// Adds the status ports to the item. The order has to be as following: IoStatusPort, HardwareModuleStatusPort, CpuStatusPort.
		///</summary>
		///<param name="statusPorts">The status ports.</param>
		public void SetStatusPorts(IList<StatusPortViewModel> statusPorts)
		{
			if(myStatusPorts != null)
			{
				foreach (var port in myStatusPorts)
				{
					port.PropertyChanged -= StatusPortOnPropertyChanged;
				}
			}

			myStatusPorts = statusPorts;
			foreach (var port in statusPorts)
			{
				port.PropertyChanged += StatusPortOnPropertyChanged;	
			}
			UpdateStatusPortError();
		}

		/// <summary>
		/// Executes the specified drag info.
		/// </summary>
		/// <param name="dragInfo">The drag info.</param>
		public void StartDrag(IDragInfo dragInfo)
		{
			// Only start drag & drop procedure if the IO is editable
			if (Station.IsHardwareEditable())
			{
				IConfigurationItemIoContainer itemContainer = this;
				if (Project.CurrentProject.CurrentConfigurationItem == IoContainer)
				{
					itemContainer = IoContainer;
				}

				foreach (var item in itemContainer.HardwarePortProviders)
				{
					item.IsDragged = true;
				}

				var data = new ProjectDragData((ICreatedRepositoryItem)itemContainer, new ConfigurationItemIoHardwareContainer.ConfigurationItemContainerDragData
				                                             {
				                                             	ConfigurationItemHardwareModule =
				                                             		(IHardwareModuleWithIos)ConfigurationItemHardwareModule
				                                             });

				// Sets the drag info for the drag handler
				dragInfo.Data = data;
				dragInfo.Effects = DragDropEffects.Move;
				dragInfo.DragAdornerOrientation = itemContainer.IsInput
				                                  	? AdornerOrientation.Left
				                                  	: AdornerOrientation.Right;
			}
		}

		/// <summary>
		/// Gets the name of the element.
		/// </summary>
		/// <returns>The name of the element.</returns>
		internal override string GetName()
		{
			var namePattern = new StringBuilder(UserConfiguration.Instance.TagNameSchema ?? NamePatternTagsExtension.IoDefaultTag);
			namePattern.Replace(NamePatternTags.Tag.Value(), base.GetName());

			if (IoContainer != null && IoContainer.ConfigurationItemHardwareModule != null)
			{
				namePattern.Replace(NamePatternTags.ModuleNr.Value(), IoContainer.ConfigurationItemHardwareModule.HardwareModuleId.ToString(CultureInfo.InvariantCulture));
				namePattern.Replace(NamePatternTags.ModuleType.Value(), IoContainer.ConfigurationItemHardwareModule.Header);
				namePattern.Replace(NamePatternTags.ModuleName.Value(), IoContainer.ConfigurationItemHardwareModule.Name);
			}

			namePattern.Replace(NamePatternTags.Channel.Value(), IsDualChannel ? Resources.Resource.ConfigurationDualChannelPlain : Resources.Resource.ConfigurationSingleChannel);

			if (myModuleContainer != null)
			{
				namePattern.Replace(NamePatternTags.IO.Value(), myModuleContainer.GetName(true));
			}

			namePattern.Replace(NamePatternTags.IoType.Value(), Header);

			return namePattern.ToString();
		}
		
		/// <summary>
		/// Gets the name of the system for the validation id.
		/// </summary>
		/// <returns>The system name.</returns>
		internal override string GetSystemName()
		{
			var configurationItemIoHardwareContainer = string.Empty;
			var name = string.Empty;
			if (IoContainer != null && IoContainer.ConfigurationItemHardwareModule != null)
			{
				configurationItemIoHardwareContainer = ((ConfigurationItemBase)(IoContainer.ConfigurationItemHardwareModule)).GetSystemName();	
			}
			if(myModuleContainer != null)
			{
				name = myModuleContainer.GetName(true);
			}
			return string.Format("{0}.{1}", configurationItemIoHardwareContainer, name);
		}

		private void StatusPortOnPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			if(args.PropertyName == "IsActive")
			{
				UpdateStatusPortError();
			}
		}

		private void UpdateStatusPortError()
		{
			HasStatusPortError = myStatusPorts.Any(port => !port.IsActive);
			if(HasStatusPortError)
			{
				StatusPortErrorMessage = myStatusPorts.First(port => !port.IsActive).Name;
			}
		}
		#endregion Methods
	}
}
