#region Using Directives

using Xceed.Wpf.AvalonDock.Layout;

#endregion

namespace MeldaRo.Gui.NavigationAreaItems
{
	/// <summary>
	/// A document of the dock that also shows whether its content has errors (with their text) and whether the user
	/// may edit its title.
	/// </summary>
	public class ExtendedLayoutDocument : LayoutDocument
	{
		#region Fields

		private string myErrorText;
		private bool myHasErrors;
		private bool myIsTitleEditable;

		#endregion

		#region Properties

		public string ErrorText
		{
			get { return myErrorText; }
			set
			{
				myErrorText = value;
				RaisePropertyChanged(nameof(ErrorText));
			}
		}

		public bool HasErrors
		{
			get { return myHasErrors; }
			set
			{
				myHasErrors = value;
				RaisePropertyChanged(nameof(HasErrors));
			}
		}

		public bool IsTitleEditable
		{
			get { return myIsTitleEditable; }
			set
			{
				myIsTitleEditable = value;
				RaisePropertyChanged(nameof(IsTitleEditable));
			}
		}

		#endregion
	}
}
