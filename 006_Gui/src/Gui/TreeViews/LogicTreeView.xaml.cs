/*
 * Code-behind for the logic tree view: it keeps the accordion's selected pane across unload and
 * reload, handles menu clicks that add or load function block libraries or select a logic page,
 * and forces a new layout pass on resize. The Selectors namespace holds template and style
 * selectors that pick a tree item's look from the item's runtime type. Every style selector gets
 * its styles from StyleProvider, which merges a base tree-view style with one of four overlay
 * styles chosen by StyleProvider.Type and fetched lazily. The selectors build their styles up
 * front and return null for a null item.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MeldaRo.Gui.Tools;
using MeldaRo.Gui.Tools.DragDrop.SpecificHandlers;
using MeldaRo.Gui.Tools.DragDrop.Utilities;
using MeldaRo.Gui.Views.Dialog;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.Resources;
using Styling;
using Styling.Styles;
using MeldaRo.Tools;

namespace MeldaRo.Gui.TreeViews
{
    public partial class LogicTreeView
    {
        #region Fields

        /// <summary>
        /// Pane index used when no earlier selection is stored. It stays 0 unless the repository
        /// has logic favorites, in which case AccordionOnLoaded sets it to 4.
        /// </summary>
        private int myDefaultSelectedIndex;
        /// <summary>
        /// Pane index saved when the accordion unloads. It starts at -1, so the first load falls
        /// through to the default index.
        /// </summary>
        private int myLastSelectedIndex = -1;

        #endregion

        #region Constructors

        public LogicTreeView()
        {
            InitializeComponent();
            myFilterTextBox.DataContext = Locator.GetService<FilterLocator>();
            myAccordion.Unloaded += MyAccordion_Unloaded;
        }

        /// <summary>
        /// Saves the accordion's current pane so that AccordionOnLoaded can restore it when the
        /// view is loaded again.
        /// </summary>
        private void MyAccordion_Unloaded(object sender, RoutedEventArgs e)
        {
            var accordion = sender as Accordion;
            myLastSelectedIndex = accordion.SelectedIndex;
        }

        /// <summary>
        /// Picks the pane to open on load. A stored index from an earlier unload wins and skips the
        /// favorites check. For example, if the user leaves pane 2 open and the view is unloaded,
        /// the next load reopens pane 2. On the very first load, the index is -1, so the pane is 4
        /// when logic favorites exist and 0 otherwise.
        /// </summary>
        private void AccordionOnLoaded(object sender, RoutedEventArgs e)
        {
            var accordion = sender as Accordion;
            if (myLastSelectedIndex >= 0)
            {
                accordion.SelectedIndex = myLastSelectedIndex;
                return;
            }

            // Once set to 4 here, the default is never reset to 0 by this method, even if the
            // favorites are later emptied.
            if (GuiData.Instance.Repository.LogicFavorites.Any())
            {
                myDefaultSelectedIndex = 4;
            }

            accordion.SelectedIndex = myDefaultSelectedIndex;
        }

        /// <summary>
        /// Creates a new function block library under a name the user enters. It does nothing at
        /// all when the current dock view is not editable.
        /// </summary>
        private void AddLibraryOnClick(object sender, RoutedEventArgs e)
        {
            if (!GuiData.Instance.Settings.Dock.CurrentView.IsEditable)
            {
                return;
            }

            EnterNameDialog enterNameDialog = new EnterNameDialog(Resource.ConfigurationFunctionBlockLibrary);

            // ShowDialog returns a nullable bool, so both false and null skip creating the
            // library.
            if (enterNameDialog.ShowDialog() == true)
            {
                Project.CurrentProject.ProjectLibraries.CreateNewFunctionBlockLibrary(enterNameDialog.EnteredName);
            }

        }
        /// <summary>
        /// Lets the user pick a function block library file with the Windows Forms open dialog and
        /// hands the path to GuiData.LoadProject. Any result other than OK leaves the project
        /// untouched.
        /// </summary>
        private void CustomFbLoadOnClick(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new System.Windows.Forms.OpenFileDialog { Filter = FileConstants.FileFilterFunctionBlockLibrary };
            if (System.Windows.Forms.DialogResult.OK == openFileDialog.ShowDialog())
            {
                GuiData.Instance.LoadProject(openFileDialog.FileName, false);
            }
        }
        /// <summary>
        /// Handles a click on an item inside a context menu. The sender's DataContext decides which
        /// logic page becomes current, and the enclosing ContextMenu's DataContext becomes the
        /// current configuration item.
        /// </summary>
        private void LogicPageOnClick(object sender, RoutedEventArgs e)
        {
            var item = (FrameworkElement)sender;
            // The ContextMenu is found by walking up the visual tree from the clicked element; its
            // DataContext is read further down.
            var menuItem = item.GetVisualAncestor<ContextMenu>();

            // A LogicPageItem carries its logic page directly.
            var logicPageItem = item.DataContext as ConfigurationItemLogicFactory.LogicPageItem;
            if (logicPageItem != null)
            {
                Project.CurrentProject.CurrentStation.CurrentLogicPage = logicPageItem.LogicPage;
            }

            // A sink factory has no page of its own, so the page is taken from its Parent, which
            // is cast to ILogicPageItem.
            var logicSinkLogicPageItem = item.DataContext as ConfigurationItemLogicSinkFactory;
            if (logicSinkLogicPageItem != null)
            {
                // ReSharper disable once PossibleInvalidCastException Warum versteht der die Casts nicht?
                Project.CurrentProject.CurrentStation.CurrentLogicPage = ((ILogicPageItem)logicSinkLogicPageItem.Parent).LogicPage;
            }

            // Runs after either page assignment, and also when neither type matched, so the
            // configuration item is updated even when the current page is left unchanged.
            Project.CurrentProject.CurrentConfigurationItem = (ITreeViewItem)menuItem.DataContext;
        }

        /// <summary>
        /// On every size change, measures the accordion against an empty size and then calls
        /// UpdateLayout, which makes WPF redo the layout at once rather than on a later pass.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            myAccordion.Measure(new Size());
            myAccordion.UpdateLayout();
        }

        #endregion
    }

    #region Helper Classes

    namespace Selectors
    {
        /// <summary>
        /// Picks the leaf template for ports and the normal template for everything else, including
        /// null.
        /// </summary>
        class FunctionBlockDataTemplateSelector : DataTemplateSelector
        {
            public DataTemplate NormalTemplate
            {
                get; set;
            }

            public DataTemplate LeafTemplate
            {
                get; set;
            }

            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                if (item is IPort)
                {
                    return LeafTemplate;

                }
                return NormalTemplate;
            }
        }
        /// <summary>
        /// Chooses function block tree styles, all merged with the IsSelected overlay.
        /// </summary>
        class FunctionBlockStyleSelector : StyleSelector
        {
            #region Fields

            private readonly Style myLeafItemStyle;
            private readonly Style myListContainerStyle;
            private readonly Style myListLeafListContainerStyle;

            #endregion

            #region Constructors

            public FunctionBlockStyleSelector()
            {
                myLeafItemStyle = StyleProvider.GetStyle(TreeViewStyles.ListLeafItemStyle, StyleProvider.Type.IsSelected);
                myListContainerStyle = StyleProvider.GetStyle(TreeViewStyles.ListContainerItemStyle, StyleProvider.Type.IsSelected);
                myListLeafListContainerStyle = StyleProvider.GetStyle(TreeViewStyles.ListLeafListContainerItemStyle, StyleProvider.Type.IsSelected);
            }

            #endregion

            public override Style SelectStyle(object item, DependencyObject container)
            {
                if (item != null)
                {
                    // The IFunctionBlock check comes before IPort, so an item that implements both
                    // gets the list-leaf-list-container style.
                    if (item is IFunctionBlock)
                    {
                        return myListLeafListContainerStyle;
                    }

                    if (item is IPort)
                    {
                        return myLeafItemStyle;
                    }

                    // Any other non-null item is styled as a list container.
                    return myListContainerStyle;
                }

                return null;
            }
        }

        /// <summary>
        /// Styles FixedConfigurationItem entries as containers and every other non-null item as a
        /// leaf, both with the IsSelected overlay.
        /// </summary>
        sealed class GatewayStyleSelector : StyleSelector
        {
            #region Fields

            private readonly Style myContainerStyle;
            private readonly Style myLeafStyle;

            #endregion

            #region Constructors

            public GatewayStyleSelector()
            {
                myContainerStyle = StyleProvider.GetStyle(TreeViewStyles.ListContainerItemStyle, StyleProvider.Type.IsSelected);
                myLeafStyle = StyleProvider.GetStyle(TreeViewStyles.ListLeafItemStyle, StyleProvider.Type.IsSelected);
            }

            #endregion

            public override Style SelectStyle(object item, DependencyObject container)
            {
                if (item != null)
                {
                    if (item is FixedConfigurationItem)
                    {
                        return myContainerStyle;
                    }

                    return myLeafStyle;
                }

                return null;
            }
        }   
        /// <summary>
        /// Builds tree-view item styles by merging a base style with one overlay style. The four
        /// overlays are looked up by resource key through TreeViewStyles.GetStyle the first time
        /// each is needed, then cached in static fields.
        /// </summary>
        internal static class StyleProvider
        {
            #region Fields/Properties

            public const string MergedEnabled = "TreeViewEnabledStyle";
            public const string MergedUsed = "TreeViewUsedStyle";
            public const string MergedSelected = "TreeViewSelectedStyle";
            public const string MergeVisibility = "TreeViewVisibilityStyle";

            private static Style mergedEnabledStyle;
            private static Style mergedUsedStyle;
            private static Style mergedSelectedStyle;
            private static Style mergedVisibilityStyle;

            private static Style MergedEnabledStyle
            {
                // The ?? assignment keeps the first fetched value. A lookup that yields null is
                // repeated on the next access.
                get { return mergedEnabledStyle = mergedEnabledStyle ?? TreeViewStyles.GetStyle(MergedEnabled); }
            }

            private static Style MergedUsedStyle
            {
                get { return mergedUsedStyle = mergedUsedStyle ?? TreeViewStyles.GetStyle(MergedUsed); }
            }

            private static Style MergedSelectedStyle
            {
                get { return mergedSelectedStyle = mergedSelectedStyle ?? TreeViewStyles.GetStyle(MergedSelected); }
            }

            private static Style MergedVisibilityStyle
            {
                get { return mergedVisibilityStyle = mergedVisibilityStyle ?? TreeViewStyles.GetStyle(MergeVisibility); }
            }

            #endregion

            #region Enums

            /// <summary>
            /// Selects which cached overlay GetStyle merges in. None, and any value not listed in
            /// the switch, maps to the visibility overlay.
            /// </summary>
            public enum Type
            {
                None,
                IsSelected,
                IsEnabled,
                IsUsed,
            }

            #endregion

            /// <summary>
            /// Picks the overlay from type and returns the result of a MergedStylesExtension based
            /// on baseStyle with that overlay merged in. For example,
            /// GetStyle(TreeViewStyles.ListLeafItemStyle, Type.IsEnabled) merges the leaf style
            /// with the enabled overlay. A new extension is created on every call, while the
            /// overlay itself comes from the cache.
            /// </summary>
            internal static Style GetStyle(Style baseStyle, Type type = Type.None)
            {
                Style style;
                switch (type)
                {
                    case Type.IsEnabled:
                        style = MergedEnabledStyle;
                        break;
                    case Type.IsUsed:
                        style = MergedUsedStyle;
                        break;
                    case Type.IsSelected:
                        style = MergedSelectedStyle;
                        break;
                    default:
                        style = MergedVisibilityStyle;
                        break;
                }

                return new MergedStylesExtension
                {
                    BasedOn = baseStyle,
                    MergeStyle = style
                }.ProvideValue();
            }
        }

        /// <summary>
        /// Styles hardware grid items. Leaves use the IsEnabled overlay and containers use the
        /// IsSelected overlay.
        /// </summary>
        class HardwareStyleSelector : StyleSelector
        {
            #region Fields

            private readonly Style myGridContainerStyle;
            private readonly Style myGridLeafStyle;

            #endregion

            #region Constructors

            public HardwareStyleSelector()
            {
                myGridContainerStyle = StyleProvider.GetStyle(TreeViewStyles.GridContainerItemStyle, StyleProvider.Type.IsSelected);
                myGridLeafStyle = StyleProvider.GetStyle(TreeViewStyles.GridLeafItemStyle, StyleProvider.Type.IsEnabled);
            }

            #endregion

            public override Style SelectStyle(object item, DependencyObject container)
            {
                if (item != null)
                {
                    // Library buttons share the leaf style with repository items.
                    if (item is IRepositoryItem || item is LibraryButtonViewModel)
                    {
                        return myGridLeafStyle;
                    }

                    return myGridContainerStyle;
                }

                return null;
            }
        }

        /// <summary>
        /// Styles the logic tree. The leaf style can be switched at run time through LeafItemStyle,
        /// while the two container styles are fixed at construction.
        /// </summary>
        class LogicStyleSelector : StyleSelector
        {
            #region Fields

            private Style mySelectedLeafItemStyle;
            private readonly Style myListContainerStyle;
            private readonly Style myListLeafListContainerStyle;

            #endregion

            #region Constructors

            public LogicStyleSelector()
            {
                // Goes through the property setter so that the leaf style is built now with the
                // IsEnabled overlay.
                LeafItemStyle = StyleProvider.Type.IsEnabled;
                myListContainerStyle = StyleProvider.GetStyle(TreeViewStyles.ListContainerItemStyle, StyleProvider.Type.IsSelected);
                myListLeafListContainerStyle = StyleProvider.GetStyle(TreeViewStyles.ListLeafListContainerItemStyle, StyleProvider.Type.IsSelected);

            }

            #endregion

            #region Properties

            /// <summary>
            /// Stores the chosen overlay type in mySelectedLeafItemStyle1 and rebuilds the leaf
            /// style on every assignment, so later SelectStyle calls use the new overlay.
            /// </summary>
            public StyleProvider.Type LeafItemStyle
            {
                get
                {
                    return mySelectedLeafItemStyle1;
                }
                set
                {
                    mySelectedLeafItemStyle1 = value;
                    mySelectedLeafItemStyle = StyleProvider.GetStyle(TreeViewStyles.ListLeafItemStyle, value);
                }
            }

            #endregion

            /// <summary>
            /// Checks run in a fixed order, and the first match wins. Libraries and function blocks
            /// come first, then FixedConfigurationItem split by IsLeaf, then gateway data bytes.
            /// Any remaining item is treated as an ITreeViewItem: it gets the container style if it
            /// has children and the leaf style if it has none.
            /// </summary>
            public override Style SelectStyle(object item, DependencyObject container)
            {
                if (item != null)
                {

                    if (item is ItemFactoryLibrary || item is IFunctionBlock)
                    {
                        return myListContainerStyle;
                    }

                    FixedConfigurationItem fixedConfigurationItem = item as FixedConfigurationItem;
                    if (fixedConfigurationItem != null)
                    {
                        if (fixedConfigurationItem.IsLeaf)
                        {
                            return myListLeafListContainerStyle;
                        }

                        return myListContainerStyle;
                    }

                    if (item is ProjectConfiguration.Interfaces.Gateway.IGatewayDataByte)
                    {  
                        return myListLeafListContainerStyle;
                    }

                    // Reached only by items that matched none of the type checks above.
                    if (((ITreeViewItem)item).Children.Any())
                    {
                        return myListContainerStyle;
                    }

                    return mySelectedLeafItemStyle;
                }

                return null;
            }

            #region Fields/Properties

            /// <summary>
            /// Backing value for LeafItemStyle; the built Style lives separately in
            /// mySelectedLeafItemStyle.
            /// </summary>
            private StyleProvider.Type mySelectedLeafItemStyle1;

            #endregion
        }

        /// <summary>
        /// Styles the project overview tree using only the visibility overlay, since every style is
        /// built with Type.None. It returns null for any container that is not a TreeViewItem.
        /// </summary>
        internal class ProjectOverviewStyleSelector : StyleSelector
        {
            #region Fields

            private readonly Style myTreeItemStyle;
            private readonly Style myLeafContainerStyle;
            private readonly Style myContainerStyle;
            private readonly Style myLeafItemStyle;

            #endregion

            #region Constructors

            public ProjectOverviewStyleSelector()
            {
                myTreeItemStyle = StyleProvider.GetStyle(TreeViewStyles.ItemStyle, StyleProvider.Type.None);
                myLeafContainerStyle = StyleProvider.GetStyle(TreeViewStyles.ListLeafListContainerItemStyle, StyleProvider.Type.None);
                myContainerStyle = StyleProvider.GetStyle(TreeViewStyles.ListContainerItemStyle, StyleProvider.Type.None);
                myLeafItemStyle = StyleProvider.GetStyle(TreeViewStyles.ListLeafItemStyle, StyleProvider.Type.None);
            }

            #endregion

            public override Style SelectStyle(object item, DependencyObject container)
            {
                if (container is TreeViewItem)
                {
                    if (item != null)
                    {
                        // I/O items, custom data bits, function block items and sink factories
                        // always render as plain leaves.
                        if (item is ProjectConfiguration.Interfaces.Configuration.IConfigurationItemIo ||
                            item is ProjectConfiguration.Interfaces.Gateway.ICustomDataBit ||
                            item is ProjectConfiguration.Interfaces.Logic.IConfigurationItemFunctionBlock ||
                            item is ConfigurationItemLogicSinkFactory)
                        {
                            return myLeafItemStyle;
                        }

                        // The && binds tighter than the ||s, so the first-child test applies only
                        // to FixedConfigurationItem. Such an item is a container unless its first
                        // child is a LogicPage, and one with no children also counts as a
                        // container because FirstOrDefault returns null. A fixed item whose first
                        // child is a LogicPage falls through to the checks below.
                        if (item is ProjectConfiguration.Interfaces.Gateway.IGatewayDataByte || item is LogicPage ||
                            item is FixedConfigurationItem
                            && (((FixedConfigurationItem)item).Children.FirstOrDefault() as LogicPage) == null)
                        {
                            return myContainerStyle;
                        }

                        if (item is ProjectConfiguration.Interfaces.Configuration.IConfigurationItemIoContainer)
                        {
                            return myLeafContainerStyle;
                        }

                        // Fallback for every other item, including fixed items that hold logic
                        // pages.
                        return myTreeItemStyle;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Chooses the library tree template by item type. The gateway data byte check comes first,
        /// so such an item gets the normal template even if it is also a repository item.
        /// </summary>
        class LibraryTreeViewItemDataTemplateSelector : DataTemplateSelector
        {
            public DataTemplate ButtonTemplate
            {
                get; set;
            }

            public DataTemplate LeafTemplate
            {
                get; set;
            }

            public DataTemplate NormalTemplate
            {
                get; set;
            }

            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                if (item is ProjectConfiguration.Interfaces.Gateway.IGatewayDataByte)
                {
                    return NormalTemplate;
                }

                if (item is LibraryButtonViewModel)
                {
                    return ButtonTemplate;
                }

                if (item is IRepositoryItem)
                {
                    return LeafTemplate;
                }

                // Null and any unmatched item get the normal template.
                return NormalTemplate;
            }
        }
    }

    #endregion
}
