/*
 * Edits the RTF user documentation of a ConfigurationItemBase set as DataContext. The text is
 * loaded whenever DataContext changes and is written back only by the OK button. The window size
 * is carried across instances through a static field.
 */
namespace MeldaRo.Gui.Views.Dialog
{
    using System.Windows;

    using MeldaRo.Gui.Tools;
    using MeldaRo.ProjectConfiguration;

    /// <summary>
    /// Interaction logic for UserDocumentationDialog.xaml
    /// </summary>
    public partial class UserDocumentationDialog : ModalWindow
    {
        #region Constants and Fields

        /// <summary>
        /// Shared by all instances; its width stays 0 until the first dialog closes, so that one
        /// keeps the XAML size.
        /// </summary>
        private static Rect lastSize;
        #endregion
        #region Constructors and Destructors

        public UserDocumentationDialog()
            : base(null)
        {
            this.InitializeComponent();

            this.DataContextChanged += (sender, args) =>
                {
                    var item = args.NewValue as ConfigurationItemBase;
                    if (item != null)
                    {
                        myRtfEditor.SetRTF(item.UserDocumentation);
                    }
                };
            // RestoreBounds records the normal-state size even when the window closes maximized.
            Closing += (sender, args) => { lastSize = this.RestoreBounds; };


            if (lastSize.Width > 0)
            {
                Width = lastSize.Width;
                Height = lastSize.Height;
            }
        }

        #endregion

        #region Private members

        private void OkButtonClicked(object sender, RoutedEventArgs e)
        {
            var item = this.DataContext as ConfigurationItemBase;
            if (item != null)
            {
                // Closing the window any other way discards the edits.
                item.UserDocumentation = myRtfEditor.GetRTF();
            }

            this.Close();
        }

        #endregion
    }
}
