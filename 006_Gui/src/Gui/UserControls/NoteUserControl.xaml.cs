using System.Windows;
using System.Windows.Input;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Gui.UserControls
{
    /// <summary>
    /// A note on a logic page: its text in a box of the note's size; a double click, the context menu or a new note
    /// open the text editor through <see cref="MeldaRoCommands.Edit"/>.
    /// </summary>
    [UsedImplicitly]
    public sealed partial class NoteUserControl
    {
        public NoteUserControl()
        {
            InitializeComponent();
        }

        private void EditText()
        {
            MeldaRoCommands.Edit.Execute(DataContext, Application.Current.MainWindow);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is Note) ((Note)e.NewValue).EditTextEvent += EditText;
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            EditText();
            e.Handled = true;
        }
    }
}
