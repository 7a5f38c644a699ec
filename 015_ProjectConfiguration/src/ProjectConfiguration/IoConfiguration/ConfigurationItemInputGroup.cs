using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ObjectRepository.Interfaces;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
	/// <summary>
	/// Represents the configuration item of the Input Group.
	/// </summary>
	/// <version>1.0</version>
	/// <created>06.05.2013</created>
	public sealed class ConfigurationItemInputGroup : ConfigurationItemGroup
	{
		#region Constructors

		public ConfigurationItemInputGroup()
		{
			// Every input group starts with exactly one input port.
			NumberOfInputs = 1;
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// Creates a new instance of the configuration item.
		/// </summary>
		/// <param name="createChildElements">Flag, if the factory should create the child elements, if the item has some.</param>
		/// <returns>The created copy of the configuration item.</returns>
		public override ICreatedRepositoryItem NewInstance(bool createChildElements = true)
		{
			// Each call builds a new logic item that takes this item's type, name and icon and
			// keeps a reference back to this item as its factory.
			return new GroupInputLogic
			{
				ElementType = ElementType,
				Name = Name,
				TreeIcon = TreeIcon,
				Factory = this
			};
		}

		#endregion Methods
	}
}
