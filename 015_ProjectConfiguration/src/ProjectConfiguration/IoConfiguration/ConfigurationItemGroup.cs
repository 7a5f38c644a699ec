using System;
using System.ComponentModel;
using System.Linq;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
	/// <summary>
	/// Represents the base configuration item of the input and output groups.
	/// </summary>
	/// <version>1.0</version>
	/// <created>06.05.2013</created>
	public abstract class ConfigurationItemGroup : ConfigurationItemIo
	{
		#region Fields

		private IPort myCustomFunctionBlockPort;

		#endregion Fields

		#region Constructors

		///<summary>
		/// Initializes a new instance of the <see cref="ConfigurationItemGroup"/> class.
		///</summary>
		protected ConfigurationItemGroup()
		{
			PropertyChanged += OnPropertyChanged;
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets or sets the custom function block port of the logic element.
		/// </summary>
		/// <value>The function block port.</value>
		public IPort CustomFunctionBlockPort
		{
			get { return myCustomFunctionBlockPort; }
			set
			{
				myCustomFunctionBlockPort = value;
				myCustomFunctionBlockPort.ConfigurationItemPorts.OnUpdateCollection(port =>
					{
						foreach (var portProvider in ConfigurationItemPortProviders)
						{
							ConnectedPortChanged((IPort)port, (IPortProvider)portProvider);
						}
					}, port =>
					{
						foreach (var portProvider in ConfigurationItemPortProviders)
						{
							ConnectedPortChanged(null, (IPortProvider)portProvider);
						}
					}, true).Init();
				UpdateName();
			}
		}

		/// <summary>
		/// Gets or sets the index.
		/// </summary>
		/// <value>The index.</value>
		public int Index { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the item is active. The value is passed to the custom function block port.
		/// </summary>
		public override bool IsActive
		{
			get { return base.IsActive; }
			set
			{
				base.IsActive = value;
				((IIoPinIsActiveViewModel)CustomFunctionBlockPort).IsActive = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the item is forced. The value is passed to the custom function block port.
		/// </summary>
		public override bool IsForced
		{
			get { return base.IsForced; }
			set
			{
				base.IsForced = value;
				((IConfigurationItemPort)CustomFunctionBlockPort).IsForced = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the item should be added to the registry.
		/// </summary>
		protected override bool ShouldItemAddedToRegistry
		{
			get { return false; }
		}

		#endregion Properties

		#region Methods

		///<summary>
		///Adds the configuration item logic.
		///</summary>
		///<param name="child">The child.</param>
		public override void AddConfigurationItemLogic(IConfigurationItemPortProvider child)
		{
			base.AddConfigurationItemLogic(child);
			Project.CurrentProject.CurrentStation.PropertyChanged += CurrentStationOnPropertyChanged;
			if (myCustomFunctionBlockPort != null)
			{
				ConnectedPortChanged((IPort)myCustomFunctionBlockPort.ConfigurationItemPorts.FirstOrDefault(), (IPortProvider)child);
			}
		}

		///<summary>
		///Removes the configuration item logic.
		///</summary>
		///<param name="child">The child.</param>
		public override void RemoveConfigurationItemLogic(IConfigurationItemPortProvider child)
		{
			base.RemoveConfigurationItemLogic(child);
			Project.CurrentProject.CurrentStation.PropertyChanged -= CurrentStationOnPropertyChanged;
		}

		/// <summary>
		/// Gets the name of the system for the validation id.
		/// </summary>
		/// <returns>The system name.</returns>
		internal override string GetSystemName()
		{
			var functionsBlockName = string.Empty;
			if (CustomFunctionBlockPort != null && CustomFunctionBlockPort.PortProvider != null)
			{
				functionsBlockName = ((ConfigurationItemBase) CustomFunctionBlockPort.PortProvider).GetSystemName();
			}
			return string.Format("{0}.{1}", functionsBlockName, Header);
		}

		private void ConnectedPortChanged(IPort port, IPortProvider child)
		{
			if (port != null && Project.CurrentProject.CurrentStation.ShowConnectedPortsForGroupLogicPageIos == true)
			{
				var text = port.PortProvider.Name;

				if (!string.IsNullOrWhiteSpace(port.Name))
				{
					text += string.Format(".{0}", port.Name);
				}

				child.TagName = text;
				child.TreeIcon = port.PortProvider.TreeIcon;
				((IConfigurationItemGroup)child).IsSafePort = port.IsSafePort;
			}
			else
			{
				child.TagName = TagName;
				child.TreeIcon = TreeIcon;
				((IConfigurationItemGroup)child).IsSafePort = null;
			}
		}

		private void CurrentStationOnPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			if(args.PropertyName == PropertyHelper.GetPropertyName(() => Project.CurrentProject.CurrentStation.ShowConnectedPortsForGroupLogicPageIos))
			{
				OnConnectedPortsAreVisibleChanged();
			}
		}

		private void OnConnectedPortsAreVisibleChanged()
		{
			if (myCustomFunctionBlockPort != null)
			{
				var port = myCustomFunctionBlockPort.ConfigurationItemPorts.FirstOrDefault();
				foreach (var portProvider in ConfigurationItemPortProviders)
				{
					ConnectedPortChanged((IPort)port, (IPortProvider)portProvider);	
				}
			}			
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			if(myCustomFunctionBlockPort!=null)
			{
				if (args.PropertyName == PropertyHelper.GetPropertyName(() => NumberOfPortProviders))
				{
					myCustomFunctionBlockPort.IsEnabled = 0 < NumberOfPortProviders;
					((IPortProvider)myCustomFunctionBlockPort.PortProvider).OnNumberOfIOsChanged();
				}
				if(args.PropertyName == PropertyHelper.GetPropertyName(() => TagName))
				{
					myCustomFunctionBlockPort.TagName = TagName;
				}
			}
		}


		#endregion Methods
	}
}
