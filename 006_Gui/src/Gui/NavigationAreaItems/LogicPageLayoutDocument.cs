/*
 * Wraps one logic page as a dock document and keeps the two in step both ways. Page changes to
 * Name, HasError, ErrorText and IsTagNameEditable are mirrored onto the document. A title edited
 * in the dock is written back to the page's TagName. Hiding the page asks the owning
 * LogicNavigationAreaItem to close the document, and closing detaches both handlers.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Windows;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.Tools;
using Xceed.Wpf.AvalonDock.Layout;

#endregion

namespace MeldaRo.Gui.NavigationAreaItems
{
	[Serializable]
	public class LogicPageLayoutDocument : ExtendedLayoutDocument
	{
		#region Fields

		private readonly LogicPage myLogicPage;
		private readonly LogicNavigationAreaItem myParent;

		#endregion

		#region Constructors

		public LogicPageLayoutDocument(LogicNavigationAreaItem parent, LogicPage logicPage)
		{
			myParent = parent;

			// Reset Has Error Flag
			HasErrors = false;

			PropertyChanged += LogicPageLayoutDocumentPropertyChanged;

			// With a null page the document stays untitled and unsubscribed, and Control returns
			// null.
			if (logicPage != null)
			{
				myLogicPage = logicPage;

				Title = logicPage.Name;
				HasErrors = logicPage.HasError;
				ErrorText = myLogicPage.ErrorText;
				IsTitleEditable = logicPage.IsTagNameEditable;

				// Subscribe to Logic Page property changes
				logicPage.PropertyChanged += LogicPagePropertyChanged;
				// Notifies bindings that Control now yields the page's control.
				RaisePropertyChanged("Control");
			}
		}

		#endregion

		protected override void OnClosing(CancelEventArgs args)
		{
			if (myLogicPage != null)
			{
				// Detaching on close stops the page from holding and updating this document after
				// it leaves the dock.
				myLogicPage.PropertyChanged -= LogicPagePropertyChanged;
			}
			PropertyChanged -= LogicPageLayoutDocumentPropertyChanged;

			base.OnClosing(args);
		}

		#region Event Handler

		/// <summary>
		/// Event Handler <see cref="PropertyChangedEventHandler"/>
		/// </summary>
		private void LogicPageLayoutDocumentPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The Name comparison prevents a loop, because a Title copied from the page's Name
			// already matches and is not written back.
			if (e.PropertyName.Equals("Title") && myLogicPage != null && !myLogicPage.Name.Equals(Title))
			{
				myLogicPage.TagName = Title;
			}
		}

		/// <summary>
		/// Event Handler <see cref="PropertyChangedEventHandler"/>
		/// </summary>
		private void LogicPagePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals("HasError"))
			{
				HasErrors = myLogicPage.HasError;
			}

			if (e.PropertyName.Equals("ErrorText"))
			{
				ErrorText = myLogicPage.ErrorText;
			}

			if (e.PropertyName.Equals("Name"))
			{
				Title = myLogicPage.Name;
			}

			if (e.PropertyName.Equals("IsTagNameEditable"))
			{
				IsTitleEditable = myLogicPage.IsTagNameEditable;
			}

		    // Any HidePageInExplorer change, or ShowPage turning false, closes the document.
		    if (e.PropertyName.Equals("HidePageInExplorer") ||
		        (e.PropertyName.Equals("ShowPage") && !myLogicPage.ShowPage))
		    {
		        myParent.CloseLayoutDocument(this);
		    }
		}

		#endregion

		#region Properties

		public FrameworkElement Control
		{
			get { return myLogicPage?.Control; }
		}

		#endregion
	}
}
