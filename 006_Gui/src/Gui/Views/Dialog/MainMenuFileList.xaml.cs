/*
 * A WPF user control that shows a list of SubMenuEntry items held in the SubMenuItems dependency
 * property and reports which entry the user clicked. When the left mouse button is released over a
 * TextBlock whose DataContext is a SubMenuEntry, ElementOnMouseLeftButtonUp passes that entry to
 * OnSelectedSubmenuItemChanged. That method raises SelectedSubmenuItemChanged with the TextBlock
 * as the sender. Clicks on anything else raise nothing.
 */
namespace MeldaRo.Gui.Views.Dialog
{
    #region

    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    #endregion
    /// <summary>
    /// Interaktionslogik für MainMenuFileList.xaml
    /// </summary>
    public sealed partial class MainMenuFileList
    {
        #region DependencyProperties
        /// <summary>
        /// The property is registered without metadata, so SubMenuItems reads null until it is set
        /// or bound.
        /// </summary>
        public static readonly DependencyProperty SubMenuItemsProperty =
            DependencyProperty.Register("SubMenuItems", typeof(ObservableCollection<SubMenuEntry>), typeof(MainMenuFileList));

        #endregion
        #region Constructors and Destructors

        public MainMenuFileList()
        {
            InitializeComponent();
        }

        #endregion


        #region Public Events

        /// <summary>
        /// Fired, when the user has selected the latest used version,
        /// so a new file has to be loaded
        /// </summary>
        public event Action<object, SubMenuEntry> SelectedSubmenuItemChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// Contains items of older versions of the file,
        /// that are also shown in auto save directory
        /// </summary>
        public ObservableCollection<SubMenuEntry> SubMenuItems
        {
            get
            {
                return (ObservableCollection<SubMenuEntry>)GetValue(SubMenuItemsProperty);
            }
            set
            {
                SetValue(SubMenuItemsProperty, value);
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// The click is ignored without any message unless the sender is a TextBlock and its
        /// DataContext is a SubMenuEntry.
        /// </summary>
        private void ElementOnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var element = sender as TextBlock;
            if (element != null)
            {
                var selected = element.DataContext as SubMenuEntry;
                if (selected != null)
                {
                    OnSelectedSubmenuItemChanged(sender, selected);
                }
            }
        }

        private void OnSelectedSubmenuItemChanged(object arg1, SubMenuEntry arg2)
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a call on null.
            Action<object, SubMenuEntry> handler = SelectedSubmenuItemChanged;
            if (handler != null)
            {
                handler(arg1, arg2);
            }
        }
        #endregion

        /// <summary>
        /// A plain data holder for an entry's display text and tooltip, with no change
        /// notification.
        /// </summary>
        public sealed class SubMenuEntry
        {
            #region Properties

            public string Name { get; set; }

            public string ToolTip { get; set; }

            #endregion
        }
    }
}
