using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
	/// <summary>
	/// Represents the configuration item of the Output Group.
	/// </summary>
	/// <version>1.0</version>
	/// <created>06.05.2013</created>
	public sealed class ConfigurationItemOutputGroup : ConfigurationItemGroup
	{
		#region Constructors

		public ConfigurationItemOutputGroup()
		{
			NumberOfOutputs = 1;
		}

		#endregion Constructors

		#region Methods

		///<summary>
		///Adds the configuration item logic.
		///</summary>
		///<param name="child">The child.</param>
		public override void AddConfigurationItemLogic(IConfigurationItemPortProvider child)
		{
			base.AddConfigurationItemLogic(child);
			// From here on NewInstance returns null, so no further output group logic can be
			// created while this one is attached.
			IsSelectable = false;
		}

		/// <summary>
		/// Creates a copy of the current instance.
		/// </summary>
		/// <param name="createChildElements">Flag, if the factory should create the child elements, if the item has some.</param>
		/// <returns>The created copy of the configuration item.</returns>
		public override ICreatedRepositoryItem NewInstance(bool createChildElements = true)
		{
			// Returns null while IsSelectable is false, that is, between AddConfigurationItemLogic
			// and RemoveConfigurationItemLogic. Callers must handle null.
			return IsSelectable ? new GroupOutputLogic
			{
				ElementType = ElementType,
				Name = Name,
				TreeIcon = TreeIcon,
				Factory = this
			} : null;
		}

		///<summary>
		///Removes the configuration item logic.
		///</summary>
		///<param name="child">The child.</param>
		public override void RemoveConfigurationItemLogic(IConfigurationItemPortProvider child)
		{
			base.RemoveConfigurationItemLogic(child); 
			// The flag is a single switch, not a count, so any removal enables creation again.
			IsSelectable = true;
		}

		#endregion Methods
	}
}
