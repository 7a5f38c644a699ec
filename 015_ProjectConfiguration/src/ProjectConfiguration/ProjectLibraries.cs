/*
 * Keeps the project's custom function-block libraries and custom IO-type libraries in two sorted
 * observable lists, each watched by its own visibility filter. Libraries enter through creation,
 * file import or restored GUI configuration, and leave through RemoveLibrary. Creating, importing
 * and removing go through the undo manager, whose handlers AddLibraryUndo and RemoveLibraryUndo
 * change the lists. As a drop target, the class copies a dragged factory into another editable
 * library.
 */
namespace MeldaRo.ProjectConfiguration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Xml.Linq;

    using MeldaRo.Global.Contracts;
    using MeldaRo.Global.Contracts.GUI.Extensions;
    using MeldaRo.Gui.Interfaces.DragDrop;
    using MeldaRo.ObjectRepository;
    using MeldaRo.ObjectRepository.Interfaces;
    using MeldaRo.ProjectConfiguration.Interfaces;
    using MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurableIos;
    using MeldaRo.ProjectConfiguration.LogicConfiguration;
    using MeldaRo.ProjectConfiguration.Resources;
    using MeldaRo.Tools;
    using MeldaRo.Tools.Safe;
    using MeldaRo.Tools.Undo;

    using UndoManager = MeldaRo.Tools.Undo.UndoManager;

    public class ProjectLibraries : IDropTarget
    {
        /// <summary>
        /// Visibility filter for the function-block list. It starts with the logic filter and also
        /// gets any filter passed to AddFilter.
        /// </summary>
        private readonly IsGenericVisibleVisitor<IItemFactoryLibrary> myCustomFunctionBlockFilter =
            new IsGenericVisibleVisitor<IItemFactoryLibrary>();
        /// <summary>
        /// Visibility filter for the IO-type list. It starts with the hardware filter and also gets
        /// any filter passed to AddFilter.
        /// </summary>
        private readonly IsGenericVisibleVisitor<IItemFactoryLibrary> myCustomIoTypesFilter =
            new IsGenericVisibleVisitor<IItemFactoryLibrary>();

        public ProjectLibraries()
        {
            this.CustomFunctionBlockLibraries = new ObservableSortedList<IItemFactoryLibrary>();
            this.CustomIoTypesLibraries = new ObservableSortedList<IItemFactoryLibrary>();
            // Each list gets only its own category filter here. Filters added later through
            // AddFilter apply to both lists.
            FilterLocator filterLocator = Locator.GetService<FilterLocator>();
            this.myCustomIoTypesFilter.AddFilter(filterLocator.HardwareFilter);
            this.myCustomIoTypesFilter.AddObservableCollection(this.CustomIoTypesLibraries);
            this.myCustomFunctionBlockFilter.AddFilter(filterLocator.LogicFilter);
            this.myCustomFunctionBlockFilter.AddObservableCollection(this.CustomFunctionBlockLibraries);
        }

        [UsedImplicitly]
        public ObservableSortedList<IItemFactoryLibrary> CustomFunctionBlockLibraries { get; private set; }

        [UsedImplicitly]
        public ObservableSortedList<IItemFactoryLibrary> CustomIoTypesLibraries { get; private set; }

        public IEnumerable<IItemFactoryLibrary> EditableCustomFunctionBlockLibraries
        {
            get
            {
                return this.CustomFunctionBlockLibraries.Where(
                    library => library.LibraryMode == LibraryMode.Edit);
            }
        }

        /// <summary>
        /// Round-trips the libraries as XML. Each library's own configuration is written with a
        /// LibraryMode attribute added, and CreateLibrary reads that attribute back when the
        /// configuration is restored.
        /// </summary>
        public XElement GuiConfiguration
        {
            get
            {
                XElement libraries = new XElement("ProjectLibraries");

                XElement functionBlockLibraries = new XElement("FunctionBlockLibraries");

                foreach (IItemFactoryLibrary iItemFactoryLibrary in this.CustomFunctionBlockLibraries)
                {
                    XElement config = iItemFactoryLibrary.GuiConfiguration;
                    config.Add(new XAttribute("LibraryMode", iItemFactoryLibrary.LibraryMode));
                    functionBlockLibraries.Add(config);
                }

                libraries.Add(functionBlockLibraries);

                XElement ioTypesLibraries = new XElement("IO-TypesLibraries");
                foreach (IItemFactoryLibrary iItemFactoryLibrary in this.CustomIoTypesLibraries)
                {
                    XElement config = iItemFactoryLibrary.GuiConfiguration;
                    config.Add(new XAttribute("LibraryMode", iItemFactoryLibrary.LibraryMode));
                    ioTypesLibraries.Add(config);
                }

                libraries.Add(ioTypesLibraries);

                return libraries;
            }

            // Appends to the current lists without clearing them first. Restored entries skip the
            // undo manager and the duplicate-name check.
            set
            {
                // Descendants matches the group element at any depth below the given root. Every
                // child element of the group is then treated as one library.
                foreach (XElement functionBlockLibraryEntry in value.Descendants("FunctionBlockLibraries").Elements())
                {
                    this.CustomFunctionBlockLibraries.Add(
                        (ItemFactoryLibrary)this.CreateLibrary(functionBlockLibraryEntry));
                }

                foreach (XElement functionBlockLibraryEntry in value.Descendants("IO-TypesLibraries").Elements())
                {
                    this.CustomIoTypesLibraries.Add((ItemFactoryLibrary)this.CreateLibrary(functionBlockLibraryEntry));
                }
            }
        }

        public bool IsOutDated
        {
            get
            {
                // True as soon as one library in either list reports that it is out of date.
                return this.Libraries.Any(library => library.IsOutDated);
            }
        }

        private IEnumerable<IItemFactoryLibrary> Libraries
        {
            get
            {
                // Union drops entries that compare equal, so a library held in both lists is
                // counted once.
                return this.CustomFunctionBlockLibraries.Union(this.CustomIoTypesLibraries);
            }
        }

        public void CreateNewConfigurationItemIoLibrary(string libaryName)
        {
            // The name is made unique against the IO list only, for example a second "Lib" may get
            // a different name. IO libraries start at version 0.0 while function-block libraries
            // start at 1.0.
            ConfigurableConfigurationItemLibrary newLibrary = new ConfigurableConfigurationItemLibrary
                                                                  {
                                                                      TagName =
                                                                          CustomIoTypesLibraries.GetUniqueName(
                                                                              libaryName), 
                                                                      Version = 0.0, 
                                                                  };

            this.AddLibraryWithUndo(newLibrary);
        }

        public void CreateNewFunctionBlockLibrary(string libaryName)
        {
            CustomFunctionBlockLibrary newLibrary = new CustomFunctionBlockLibrary
                                                        {
                                                            TagName =
                                                                this.CustomFunctionBlockLibraries.GetUniqueName(
                                                                    libaryName), 
                                                            Version = 1.0, 
                                                        };

            this.AddLibraryWithUndo(newLibrary);
        }

        public void DraggedOver(IDropInfo dropInfo)
        {
            // GetLibraryFromDrop only returns a library when it has also found a factory. So once
            // library is non-null, factory and factory.Library can be read below.
            Tuple<IItemFactoryLibrary, IItemFactory> droppedIitemLibrary = GetLibraryFromDrop(dropInfo);
            IItemFactoryLibrary library = droppedIitemLibrary.Item1;
            IItemFactory factory = droppedIitemLibrary.Item2;
            // The drop is offered only when the target library is editable and the source
            // factory's library is in Edit or Show mode. Otherwise Effects keeps whatever value it
            // had.
            if (library != null && library.LibraryMode == LibraryMode.Edit)
            {
                if (factory.Library.LibraryMode == LibraryMode.Edit
                    || factory.Library.LibraryMode == LibraryMode.Show)
                {
                    dropInfo.Effects = DragDropEffects.All;
                }
            }
        }

        public void Dropped(IDropInfo dropInfo)
        {
            Tuple<IItemFactoryLibrary, IItemFactory> droppedIitemLibrary = GetLibraryFromDrop(dropInfo);
            IItemFactoryLibrary library = droppedIitemLibrary.Item1;
            IItemFactory factory = droppedIitemLibrary.Item2;
            // Unlike DraggedOver, this does not look at the source library's mode. It only needs a
            // distinct, editable target.
            if (library != null && library.LibraryMode == LibraryMode.Edit)
            {
                // Makes a fresh instance of the factory's runtime type, so that type needs a
                // parameterless constructor. The GUI configuration is copied into it and it is
                // attached to the target library; the source factory stays in its own library.
                var factoryCopy = (IItemFactory)Activator.CreateInstance(factory.GetType());
                factoryCopy.GuiConfiguration = factory.GuiConfiguration;
                factoryCopy.Library = library;
                library.Factories.Add(factoryCopy);
                dropInfo.Effects = DragDropEffects.Move;
            }
        }

        public void LoadFunctionBlockLibrary(string filename)
        {
            try
            {
                // The root element becomes the library's configuration. The duplicate check below
                // relies on the factories built from it.
                XElement root = XDocumentPortal.Load(filename).Root;

                // ReSharper disable PossibleNullReferenceException
                CustomFunctionBlockLibrary newLibrary = new CustomFunctionBlockLibrary
                                                            {
                                                                GuiConfiguration = root, 
                                                            };

                // Throws a MeldaRoError listing clashing factory names. That error passes
                // unchanged through the first catch instead of being wrapped as an import error.
                this.CheckIfLibraryCanBeAdded(newLibrary, this.CustomFunctionBlockLibraries);

                this.AddLibraryWithUndo(newLibrary);
            }
            catch (MeldaRoError)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure, such as unreadable XML or a bad configuration, is turned into
                // an import-library error that carries the file name.
                MeldaRoError.Throw(
                    ex, ErrorTypes.ImportLibraryError, filename);
            }
        }

        public void LoadIoTypesLibrary(string filename)
        {
            try
            {
                XElement root = XDocumentPortal.Load(filename).Root;

                ConfigurableConfigurationItemLibrary newLibrary = new ConfigurableConfigurationItemLibrary
                                                                      {
                                                                          GuiConfiguration = root, 
                                                                      };


                // Same flow as LoadFunctionBlockLibrary, but names are checked only against the
                // IO-type libraries.
                this.CheckIfLibraryCanBeAdded(newLibrary, this.CustomIoTypesLibraries);

                this.AddLibraryWithUndo(newLibrary);
            }
            catch (MeldaRoError)
            {
                throw;
            }
            catch (Exception ex)
            {
                MeldaRoError.Throw(
                    ex, ErrorTypes.ImportLibraryError, filename);
            }
        }

        public void RemoveLibrary(IItemFactoryLibrary library)
        {
            bool allowToRemove = true;
            // Factories still in use make the removal need confirmation. The dialog lists their
            // names, one per line.
            List<IItemFactory> usedFactories =
                library.Factories.Where(factory => factory.IsUsed).ToList();

            if (usedFactories.Any())
            {
                string message = Resource.ConfigurationLibraryDeleteConfirmation
                                 + string.Join("\n", usedFactories.Select(factory => factory.Name));

                // If no dialog factory is registered, the null-conditional gives a null result.
                // That is not OK, so the library is kept.
                MessageBoxResult? result =
                    Locator.GetService<IDialogFactory>()?.ShowMsgBox(
                    message,
                    Resource.ConfigurationSystemWarning,
                    MessageBoxButton.OKCancel,
                    MessageBoxImage.Hand);

                allowToRemove = result == MessageBoxResult.OK;
            }

            if (allowToRemove)
            {
                // The factory removals and the library removal all happen inside this one
                // disposable undo collection.
                using (UndoManager.Current.CreateDisposableCollection())
                {
                    bool allFactoriesRemoved = true;
                    // Loops over a snapshot, so factories that drop out of library.Factories
                    // during the loop do not break the enumeration.
                    foreach (IItemFactory factory in library.Factories.ToList())
                    {
                        // The &= keeps false once any factory removal fails. In that case the
                        // library itself stays in its list, but factories already removed are not
                        // restored here.
                        allFactoriesRemoved &= factory.RemoveFactory(false);
                    }

                    if (allFactoriesRemoved)
                    {
                        // The handlers are given in the reverse order of AddLibraryWithUndo:
                        // RemoveLibraryUndo is the action taken, and AddLibraryUndo puts the
                        // library back.
                        UndoManager.Current.AddItem(
                            new UndoItem(
                                this.AddLibraryUndo,
                                this.RemoveLibraryUndo,
                                library,
                                library,
                                null,
                                null), true);
                    }
                }
            }
        }

        public void Upgrade()
        {
            // Only out-of-date libraries from both lists are upgraded, each one in place.
            foreach (IItemFactoryLibrary outDatedLibrary in this.Libraries.Where(library => library.IsOutDated))
            {
                outDatedLibrary.Upgrade();
            }
        }

        /// <summary>
        /// Applies the filter to both lists, unlike the category filters set in the constructor.
        /// </summary>
        internal void AddFilter(Filter filter)
        {
            this.myCustomIoTypesFilter.AddFilter(filter);
            this.myCustomFunctionBlockFilter.AddFilter(filter);
        }

        internal void RemoveFilter(Filter filter)
        {
            this.myCustomIoTypesFilter.RemoveFilter(filter);
            this.myCustomFunctionBlockFilter.RemoveFilter(filter);
        }

        private void AddLibraryWithUndo(IItemFactoryLibrary library)
        {
            // Creation and import call no list Add themselves. The library reaches a list only
            // through AddLibraryUndo, registered here as the action taken, while RemoveLibraryUndo
            // takes it back out.
            UndoManager.Current.AddItem(
                new UndoItem(
                    this.RemoveLibraryUndo,
                    this.AddLibraryUndo,
                    library,
                    library,
                    null,
                    null), true);
        }

        private void AddLibraryUndo(object sender, EventArgs args)
        {
            // The list is chosen by the library's runtime type. A library of neither concrete type
            // is silently left out of both lists.
            CustomFunctionBlockLibrary library = sender as CustomFunctionBlockLibrary;
            if (library != null)
            {
                this.CustomFunctionBlockLibraries.Add(library);
            }

            ConfigurableConfigurationItemLibrary ioLibrary =
                sender as ConfigurableConfigurationItemLibrary;
            if (ioLibrary != null)
            {
                this.CustomIoTypesLibraries.Add(ioLibrary);
            }
        }

        private void CheckIfLibraryCanBeAdded(
            IItemFactoryLibrary library, IEnumerable<IItemFactoryLibrary> libraries)
        {
            // Compares factory names only, across every library already in the category. Intersect
            // returns each clash once: new factories {A, B} against existing {B, C, B} gives "B".
            List<string> duplicateNames = library.Factories.Select(factory => factory.Name).Intersect(
                libraries.SelectMany(libs => libs.Factories).Select(factory => factory.Name)).ToList();


            if (duplicateNames.Any())
            {
                // Joins the names with line breaks, for example "A\nB". Aggregate is only reached
                // when the list is non-empty, so it does not throw on an empty sequence.
                string names = duplicateNames.Aggregate((current, item) => current + "\n" + item);
                MeldaRoError.Throw(
                    ErrorTypes.ConfigurationApiProjectLibrariesAlreadyExists,
                    names);
            }
        }

        private ItemFactoryLibrary CreateLibrary(XElement element)
        {
            // Builds the concrete library type from the XML. The cast requires the result to be an
            // ItemFactoryLibrary.
            var library = (ItemFactoryLibrary)ProjectExtensionMethods.CreateConfigurationItemFromXml(element);

            // Requires the LibraryMode attribute written by the GuiConfiguration getter. A missing
            // attribute raises a null reference, and an unknown name makes Enum.Parse throw.
            library.ChangeLibraryMode(
                (LibraryMode)
                Enum.Parse(typeof(LibraryMode), element.Attribute("LibraryMode").Value));

            return library;
        }

        private Tuple<IItemFactoryLibrary, IItemFactory> GetLibraryFromDrop(IDropInfo dropInfo)
        {
            IItemFactoryLibrary library = null;
            IItemFactory factory = null;
            ProjectDragData dragData = dropInfo.Data as ProjectDragData;
            if (dragData != null)
            {
                // Only drags that carry an item factory count. Other drag data leaves both results
                // null.
                factory = dragData.ConfigurationItem.Factory as IItemFactory;
                if (factory != null)
                {
                    // The drop target may be a factory, in which case its owning library is used,
                    // or it may be a library itself.
                    IItemFactory target = dropInfo.TargetItem as IItemFactory;
                    library = dropInfo.TargetItem as IItemFactoryLibrary;
                    if (target != null)
                    {
                        library = target.Library;
                    }

                    // A drop back onto the factory's own library clears the target, so callers see
                    // no valid destination and copy nothing.
                    if (ReferenceEquals(library, factory.Library))
                    {
                        library = null;
                    }
                }
            }

            return new Tuple<IItemFactoryLibrary, IItemFactory>(library, factory);
        }

        private void RemoveLibraryUndo(object sender, EventArgs args)
        {
            IItemFactoryLibrary library = sender as IItemFactoryLibrary;
            // Removes from both lists, because the sender's category is not checked. Only the list
            // that holds the library actually changes.
            this.CustomIoTypesLibraries.Remove(library);
            this.CustomFunctionBlockLibraries.Remove(library);
        }
    }
}
