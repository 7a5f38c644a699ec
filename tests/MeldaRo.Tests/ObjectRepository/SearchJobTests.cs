using System;
using System.Collections;
using System.Linq;
using System.Windows;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.Gui.Tools.DragDrop.SpecificHandlers;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Tests.ProjectConfiguration;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;
using Xunit;

namespace MeldaRo.Tests.ObjectRepository
{
    [Collection("ProjectConfiguration")]
    public class SearchJobTests
    {
        // What the drag and drop of the library's tree hands to the favorites.
        private sealed class DropInfo : IDropInfo
        {
            public object Data { get; set; }
            public IDragInfo DragInfo { get; set; }
            public Point DropPosition { get; set; }
            public Type DropTargetAdorner { get; set; }
            public DragDropEffects Effects { get; set; }
            public int InsertIndex { get; set; }
            public object TargetItem { get; set; }
            public UIElement VisualTarget { get; set; }
        }

        // What the drag and drop hands to the drag source of the library's tree.
        private sealed class DragInfo : IDragInfo
        {
            public object Data { get; set; }
            public DragDropEffects Effects { get; set; }
            public Point DragStartPosition { get; set; }
            public Point DragAdornerPosition { get; set; }
            public AdornerOrientation DragAdornerOrientation { get; set; }
            public IEnumerable SourceItems { get; set; }
            public UIElement VisualSource { get; set; }
            public UIElement VisualSourceItem { get; set; }
        }

        [Fact]
        public void TheLogicTreesFilterBoxFiltersTheStationsIosAndTheLibrary()
        {
            // The CPU's status inputs and free IO slots have no name.
            Station station = LibraryProject.NewStation("1004");
            ITreeViewItem[] ios = station.HardwareInputs.Concat(station.HardwareOutputs).SelectMany(group => group.Children.Prepend(group)).ToArray();
            ITreeViewItem[] blocks = LibraryProject.Library.LogicConfigurationItems.SelectMany(node => node.Children).ToArray();
            FilterLocator filters = Locator.GetService<FilterLocator>();

            filters.FilterTextLogic = "zz";
            Assert.All(ios.Concat(blocks), item => Assert.False(item.IsVisible));
            filters.FilterTextLogic = "XOR";
            Assert.Equal(new[] { "XOR" }, blocks.Where(item => item.IsVisible).Select(item => item.Name));
            filters.FilterTextLogic = string.Empty;
            Assert.All(ios.Concat(blocks), item => Assert.True(item.IsVisible));
        }

        [Fact]
        public void TheSearchListsTheProjectsItemsItsTextHits()
        {
            Station station = LibraryProject.NewStation("1004");
            var and = (IConfigurationItemPortProvider)LibraryProject.Find("AND").NewInstance(true);
            station.CurrentLogicPage.AddPortProvider(and);
            Project project = Project.CurrentProject;

            project.FilterText = "zzzz";
            Assert.Empty(project.SearchHits);
            project.FilterText = "and";
            Assert.Equal(new ITreeViewItem[] { and }, project.SearchHits);
            project.FilterText = string.Empty;
            Assert.Equal(project.Registry.Items, project.SearchHits);
        }

        [Fact]
        public void AModuleDraggedFromTheLibraryOntoTheHardwareViewIsOneUndoStepAndACancelledDragRecordsNone()
        {
            // The library tree's drag (RepositoryItemDragHandler) of a gateway module, first let go where nothing takes it,
            // then dropped onto the Hardware view; the step before both is the CPU's add.
            Station station = LibraryProject.NewStation("1004");
            var drag = new DragInfo { SourceItems = new[] { LibraryProject.Library.GetItem("1201") } };
            RepositoryItemDragHandler.Instance.StartDrag(drag);
            RepositoryItemDragHandler.Instance.Dropped(drag);
            RepositoryItemDragHandler.Instance.StartDrag(drag);
            station.HardwareModules.Dropped(new DropInfo { Data = drag.Data });
            RepositoryItemDragHandler.Instance.Dropped(drag);
            Assert.Equal(2, station.Modules.Count);

            UndoManager.Current.Undo();
            Assert.Single(station.Modules);
            UndoManager.Current.Undo();
            Assert.Empty(station.Modules);
        }

        [Fact]
        public void ALibraryItemDroppedOnAFavoriteIsAddedAndAFavoriteMovedThereAndBothAreUndone()
        {
            LibraryProject.NewStation();
            var favorites = (FavoritesRepository)LibraryProject.Library.LogicFavorites;
            IRepositoryItem and = LibraryProject.Find("AND"), or = LibraryProject.Find("OR");
            // The dragged block is made before the drop (making it records steps of its own).
            var dropOrOnAnd = new DropInfo { Data = new ProjectDragData((ICreatedRepositoryItem)or.NewInstance(true)), TargetItem = and };

            // The new favorite takes the target's place, as the drag shows it; dropped again, it moves there.
            favorites.AddFavorite(and);
            favorites.Dropped(dropOrOnAnd);
            Assert.Equal(new ITreeViewItem[] { or, and }, favorites);
            favorites.Dropped(dropOrOnAnd);
            Assert.Equal(new ITreeViewItem[] { and, or }, favorites);

            UndoManager.Current.Undo();
            Assert.Equal(new ITreeViewItem[] { or, and }, favorites);
            UndoManager.Current.Undo();
            Assert.Equal(new ITreeViewItem[] { and }, favorites);
            UndoManager.Current.Undo();
            Assert.Empty(favorites);
        }
    }
}
