namespace MeldaRo.Gui.NavigationAreaItems
{
	/// <summary>
	/// The trees a view shows beside its documents: its own tree, or both the project tree and the module library.
	/// </summary>
	public enum TreeStates
	{
		Single,
		Both
	}
}
