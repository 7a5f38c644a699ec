/*
 * Drives the logic view's dock documents in one of three modes taken from
 * CurrentSettings.LogicViewIndex. Normal opens one LogicPageLayoutDocument per logic page with
 * ShowPage set, while Overview and Matrix open one shared document.
 * ProjectInstanceChangedInitialize and ProjectInstanceChangedCleanup attach and detach the station
 * handlers. A new CurrentLogicPage opens or focuses that page's document, and closing a document
 * clears its page's ShowPage.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using MeldaRo.Gui.LogicalViews;
using MeldaRo.Gui.MainViews;
using MeldaRo.Gui.Resources;
using MeldaRo.Gui.Resources.Tooltips;
using MeldaRo.Gui.Views.Header;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.Tools;
using Xceed.Wpf.AvalonDock.Layout;

#endregion

namespace MeldaRo.Gui.NavigationAreaItems
{
	/// <summary>
	/// Navigation item for the logic view.
	/// </summary>
	public sealed class LogicNavigationAreaItem : NavigationAreaItem
	{
		#region Fields

		/// <summary>
		/// Held while OnDocumentClosed runs, so any CloseLayoutDocument call set off by clearing
		/// ShowPage on the closing page is ignored.
		/// </summary>
		private readonly UpdatingFlag myUpdatingFlag = new UpdatingFlag();
		/// <summary>
		/// ContentId of the single selected document captured on deactivation; it is empty when
		/// none or several were selected.
		/// </summary>
		private string myLastActiveDocumentContentId = string.Empty;
	    /// <summary>
	    /// Values are cast from CurrentSettings.LogicViewIndex, so their order must match it: 0
	    /// Normal, 1 Overview, 2 Matrix.
	    /// </summary>
	    private enum LogicViewType
	    {
	        Normal,
			Overview,
			Matrix
	    }

        private LogicViewType myViewType = LogicViewType.Normal;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		public LogicNavigationAreaItem()
		{
			Name = Resource.GuiLogicView;
			Icon = "NavigationLogicBright";
			ViewType = ViewType.Logic;
			MainView = new LogicView();
			HeaderView = new LogicViewHeader();
			MultipleDocumentsContenType = typeof(LogicEditorUserControl);
			LastActiveOrDefaultAnchorableID = "HardwareAnchorable";
			ToolTip = Tooltips.GuiLogicViewTooltip;

            // A mode switch runs Cleanup, swaps the document content type and reopens documents
            // through OnActivation. For example, index 2 casts to Matrix, selects
            // LogicControlMatrix and opens one matrix document.
            CurrentSettings.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(CurrentSettings.LogicViewIndex))
                {
                    myViewType = (LogicViewType)CurrentSettings.LogicViewIndex;
                    Cleanup();

                    switch (myViewType)
                    {
                        case LogicViewType.Overview:
                            MultipleDocumentsContenType = typeof(LogicControlOverview);
                            break;
						case LogicViewType.Matrix:
							MultipleDocumentsContenType = typeof(LogicControlMatrix);
							break;
						default:
                            MultipleDocumentsContenType = typeof(LogicEditorUserControl);
                            break;
                    }

                    OnActivation();
                }
            };
		}

		#endregion

		#region Methods

		/// <summary>
		/// Called by LogicPageLayoutDocument when its page is hidden.
		/// </summary>
		public void CloseLayoutDocument(LogicPageLayoutDocument document)
		{
			if (myUpdatingFlag.IsUpdating){ return; }
			document.Close();
		}

		#endregion

		#region Overridden Methods

		public override void OnContentChanged(string contentId)
		{
			// The page id is the text after the last underscore, so 'x_12' gives '12'; without an
			// underscore the whole id is used.
			var id = contentId.Split('_').Last();

			if (id != null)
			{
				string test = id;
				if (!CurrentStation.CurrentLogicPage.Id.ToString().Equals(test))
				{
					// If no page matches, selection is skipped, but CurrentConfigurationItem is
					// still set to the current page.
					CurrentStation.LogicPages.FirstOrDefault(page => page.Id.ToString().Equals(id))?.SelectAsCurrentConfigurationItem();
				    Project.CurrentProject.CurrentConfigurationItem = CurrentStation.CurrentLogicPage;
				}
			}
		}

		public override void OnDocumentClosed(string contentId)
		{
			// Do not execute while updating, only during user interaction.
			using (myUpdatingFlag.Update())
			{
				var id = contentId.Split('_').Last();

				LogicPage logicPage = CurrentStation.LogicPages.FirstOrDefault(page => page.Id.ToString().Equals(id));
				// Only Normal mode maps each document to one page, so only there does closing hide
				// the page; the cleared ShowPage keeps SyncLogicPages from reopening it.
				if (logicPage != null && myViewType == LogicViewType.Normal)
				{
					logicPage.ShowPage = false;
				}
			}
		}

		internal override bool CheckIsEditable()
		{
			return GuiData.Instance.UserManagement.CurrentUser.ChangeLogic && 
				GuiData.Instance.Settings.Connection.IsEditable && 
				GuiData.Instance.Project.CurrentStation.Logic.IsEditable;
		}

		internal override bool CheckIsEnabled()
		{
			var result = GuiData.Instance.UserManagement.CurrentUser.ViewLogic;

			if (!result)
			{
				// Losing the ViewLogic right closes every open logic document of this content type
				// as a side effect of the check.
				CurrentSettings.Dock.RemoveDocumentsByType(ContentType);
			}

			return result;
		}

		internal override void OnActivation()
		{
            // Normal view
            if (myViewType == LogicViewType.Normal)
			{
				SyncLogicPages();
			}
			else
			{
				// Overview or Matrix view
				var isOpen = CurrentSettings.Dock.CheckIfDocumentIsOpen(ContentType, Name);
				// A null result counts as not open, so the shared document is created.
				if (!isOpen.HasValue || !isOpen.Value)
				{
					var anchorableOverview = new ExtendedLayoutDocument
					{
						Title = Name,
						ContentId = OrderByKey.ToString() + Name + myViewType
					};

					if (myViewType == LogicViewType.Matrix)
					{
						anchorableOverview.Content = new LogicControlMatrix();
					}
					else if (myViewType == LogicViewType.Overview)
					{
						anchorableOverview.Content = new LogicControlOverview();
					}

					CurrentSettings.Dock.EnsureDocumentIsOpen(anchorableOverview);
				}
			}

			// Reselects the document remembered by OnDeactivation, or passes an empty id when none
			// was remembered.
			CurrentSettings.Dock.EnsureDocumentTypeIsVisible(ContentType, myLastActiveDocumentContentId);
		}

		internal override void OnDeactivation()
		{
			var pages = CurrentSettings.Dock.FindContent<LayoutDocument>(ContentType)?.Where(item => item.IsSelected).ToList();
			myLastActiveDocumentContentId = pages != null && pages.Count == 1 ? pages.First().ContentId : string.Empty;

			base.OnDeactivation();
		}

		internal override void ProjectInstanceChangedCleanup(Station goneStation)
		{
			// Reverses ProjectInstanceChangedInitialize; without it the departed station's events
			// would keep driving this item's documents.
			goneStation.LogicPages.CollectionChanged -= LogicPagesCollectionChanged;
			goneStation.PropertyChanged -= StationPropertyChanged;
		}

		internal override void ProjectInstanceChangedInitialize(Station newStation)
		{
			newStation.LogicPages.CollectionChanged += LogicPagesCollectionChanged;
			newStation.PropertyChanged += StationPropertyChanged;
		}

		#endregion

		#region Event Handler

		/// <summary>
		/// Event Handler <see cref="NotifyCollectionChangedEventHandler"/>.
		/// </summary>
		private void LogicPagesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// Only an added group or blueprint triggers a full OnActivation, and only the
					// first new item is inspected.
					if (((e.NewItems[0] as LogicPage)?.IsGroup ?? false) || 
                        ((e.NewItems[0] as LogicPage)?.IsBlueprint ?? false))
                    {
                        OnActivation();
                    }
					break;
				case NotifyCollectionChangedAction.Remove:
					int? targetContentId = (e.OldItems[0] as LogicPage)?.Id;
					// The content id is the order key followed by the page id, so an order key of
					// 3 and page 17 give '317'.
					CurrentSettings.Dock.FindContent<LayoutDocument>(ContentType).FirstOrDefault(item => item.ContentId.Equals(OrderByKey + targetContentId.ToString()))?.Close();
					break;
				default:
					OnActivation();
					break;
			}
		}
		
		/// <summary>
		/// Event Handler <see cref="PropertyChangedEventHandler"/>.
		/// </summary>
		private void StationPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals("CurrentLogicPage"))
			{
				// Making a page current forces ShowPage on, so SyncLogicPages keeps its document
				// open.
				CurrentStation.CurrentLogicPage.ShowPage = true;

				LayoutDocument selectedDocument = CurrentSettings.Dock.FindContent<LayoutDocument>(ContentType)
					.FirstOrDefault(item => item.IsSelected);
				string contentId = OrderByKey.ToString() + CurrentStation.CurrentLogicPage.Id;

				// Nothing happens if the selected document already shows this page. An open but
				// unselected document is brought forward; otherwise a new one is created.
				if (selectedDocument == null || !selectedDocument.ContentId.Equals(contentId))
				{
					bool? isOpen = CurrentSettings.Dock.CheckIfDocumentIsOpen(ContentType, contentId);

					if (isOpen.HasValue && isOpen.Value)
					{
						CurrentSettings.Dock.EnsureDocumentTypeIsVisible(ContentType, contentId);
						CurrentSettings.Dock.EnsureDocumentIsVisible(ContentType, contentId);
					}
					else
					{
						var anchorableLogicPage = 
							new LogicPageLayoutDocument(this, CurrentStation.CurrentLogicPage)
							{
								ContentId = contentId,
								Content = CurrentStation.CurrentLogicPage.Control
							};
		
						CurrentSettings.Dock.EnsureDocumentIsOpen(anchorableLogicPage);
					}
				}
			}
		}

		#endregion

		#region Suppliers

		private void SyncLogicPages()
		{
			// Pages whose open editor documents are no longer flagged ShowPage; OfType drops
			// documents holding other content.
			List<LogicPage> diffPages = CurrentSettings.Dock.FindContent<LogicPageLayoutDocument>(null)
				.Select(document => document.Content)
				.OfType<LogicEditorUserControl>()
				.Select(editor => editor.DataContext)
				.Cast<LogicPage>()
				.Where(page => !page.ShowPage).ToList();

			List<LogicPage> compliantPages = Project.CurrentProject.CurrentStation.LogicPages.Where(page => page.ShowPage).ToList();

			// Remove diff
			diffPages.ForEach(page =>
			{
				bool? isOpen = CurrentSettings.Dock.CheckIfDocumentIsOpen(ContentType, OrderByKey + page.Id.ToString());
				if (isOpen.HasValue && isOpen.Value)
				{
					CurrentSettings.Dock.RemoveSingleDocument(ContentType, OrderByKey + page.Id.ToString());
				}
			});

			// Add compliant
			compliantPages.ForEach(page =>
			{
				bool? isOpen = CurrentSettings.Dock.CheckIfDocumentIsOpen(ContentType, OrderByKey + page.Id.ToString());
				if (!isOpen.HasValue || !isOpen.Value)
				{
					var anchorablePage = new LogicPageLayoutDocument(this, page)
						{
							ContentId = OrderByKey + page.Id.ToString(),
							Content = page.Control,
						};
					
					CurrentSettings.Dock.EnsureDocumentIsOpen(anchorablePage);
				}
			});
		}

		#endregion
	}
}
