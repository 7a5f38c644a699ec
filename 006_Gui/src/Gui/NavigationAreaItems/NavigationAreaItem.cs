#region Using Directives

using System;
using System.ComponentModel;
using System.Windows;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;

#endregion

namespace MeldaRo.Gui.NavigationAreaItems
{
	/// <summary>
	/// An entry of the area navigation (overview, hardware, logic, gateway, tags, report, diagnosis): its icon, its
	/// header and main view, the documents it shows in the dock, and whether the current user and connection allow it
	/// and its editing. The dock calls its hooks when the view is (de)activated, a document of it is selected or
	/// closed, the project instance changes, and when the user or the connection changes (<see cref="Update"/>).
	/// </summary>
	public abstract class NavigationAreaItem : INotifyPropertyChanged
	{
		#region Fields

		private bool myIsEditable;
		private bool myIsEnabled = true;

		#endregion

		#region Events

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Properties

		/// <summary>
		/// The type of the content of the documents this view shows in the dock.
		/// </summary>
		public Type ContentType
		{
			get { return MultipleDocumentsContenType ?? MainView?.GetType(); }
		}

		public FrameworkElement HeaderView { get; protected set; }

		public string Icon { get; protected set; }

		public bool IsEditable
		{
			get { return myIsEditable; }
			private set
			{
				myIsEditable = value;
				OnPropertyChanged(nameof(IsEditable));
			}
		}

		public bool IsEnabled
		{
			get { return myIsEnabled; }
			private set
			{
				myIsEnabled = value;
				OnPropertyChanged(nameof(IsEnabled));
			}
		}

		/// <summary>
		/// The id of the anchorable that is activated with this view.
		/// </summary>
		public string LastActiveOrDefaultAnchorableID { get; protected set; }

		public FrameworkElement MainView { get; protected set; }

		/// <summary>
		/// The content type of the documents of a view that shows several of them (the logic pages), else null.
		/// </summary>
		public Type MultipleDocumentsContenType { get; protected set; }

		public string Name { get; protected set; }

		/// <summary>
		/// The place of the view in the area navigation; it prefixes the content ids of its documents.
		/// </summary>
		public string OrderByKey
		{
			get { return (int)ViewType + "_"; }
		}

		public string ToolTip { get; protected set; }

		public TreeStates TreeState { get; protected set; }

		public string TreeViewHeader { get; protected set; }

		public ViewType ViewType { get; protected set; }

		protected static GuiSettings CurrentSettings
		{
			get { return GuiData.Instance.Settings; }
		}

		protected static Station CurrentStation
		{
			get { return GuiData.Instance.Project.CurrentStation; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Reads again whether the current user and connection allow the view and its editing.
		/// </summary>
		public void Update()
		{
			IsEnabled = CheckIsEnabled();
			IsEditable = CheckIsEditable();
			OnUpdate();
		}

		/// <summary>
		/// Closes the documents this view shows.
		/// </summary>
		protected void Cleanup()
		{
			CurrentSettings.Dock.RemoveDocumentsByType(ContentType);
		}

		#endregion

		#region Virtual Methods

		public virtual void OnContentChanged(string contentId)
		{
		}

		public virtual void OnDocumentClosed(string contentId)
		{
		}

		public virtual void OnUpdate()
		{
		}

		internal virtual bool CheckIsEditable()
		{
			return GuiData.Instance.Settings.Connection.IsEditable;
		}

		internal virtual bool CheckIsEnabled()
		{
			return true;
		}

		/// <summary>
		/// Shows the main view of this view as its document.
		/// </summary>
		internal virtual void OnActivation()
		{
			CurrentSettings.Dock.AddOrActivateSingleTypeDocument(
				new ExtendedLayoutDocument { Title = Name, ContentId = OrderByKey + Name, Content = MainView }, (int)ViewType);
		}

		internal virtual void OnDeactivation()
		{
		}

		internal virtual void ProjectInstanceChangedCleanup(Station goneStation)
		{
		}

		internal virtual void ProjectInstanceChangedInitialize(Station newStation)
		{
		}

		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
