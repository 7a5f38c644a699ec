/*
 * Supplies note items for the logic configuration, under a fixed tree icon and with a name taken
 * from the resources.
 */
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ObjectRepository.Interfaces;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
	/// <summary>
	/// Represents the factory for the note.
	/// </summary>
	/// <version>1.0</version>
	/// <created>06.05.2013</created>
	internal class NotesFactory : ConfigurationItemLogicFactory
	{
		#region Constructors

		public NotesFactory()
		{
			IsTagNameEditable = false;
			Name = Resource.ConfigurationProjectNote;
			TreeIcon = "24_Edit";
			Id = 0;
		}
		#endregion Constructors

		#region Methods
		
		///<summary>
		///Creates a new instance.
		///</summary>
		public override ICreatedRepositoryItem NewInstance(bool createChildElements = true)
		{
			// Each call makes a separate Note of element type "Note" that shares this factory's
			// tree icon and points back to it as its factory.
			return new Note 
			{ 
				ElementType = "Note", 
				TreeIcon = TreeIcon,
				Factory = this 
			};
		}
	
		#endregion Methods
   }
}
