using System.ComponentModel;
using System.Windows.Controls;
using MeldaRo.Gui.Communication;

namespace MeldaRo.Gui
{
    /// <summary>
    /// The settings of the main window (<see cref="GuiData.Settings"/>): the dock, the connection (with the
    /// simulation), the busy indicator of the station's tasks, the search box and the chosen logic view. Tells of the
    /// changes of the dock and the connection under their own property names.
    /// </summary>
    public sealed class GuiSettings : INotifyPropertyChanged
    {
        private int myLogicViewIndex;

        internal GuiSettings(CommunicationViewModel communication)
        {
            Dock = new DockSettings();
            Connection = new ConnectionSettings(communication);
            Dock.PropertyChanged += (sender, args) => OnPropertyChanged(args.PropertyName);
            Connection.PropertyChanged += (sender, args) =>
            {
                OnPropertyChanged(args.PropertyName);
                Dock.UpdateNavigationItems();
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ConnectionSettings Connection { get; }

        public DockSettings Dock { get; }

        /// <summary>How the logic is shown: 0 the pages, 1 the overview, 2 the matrix.</summary>
        public int LogicViewIndex
        {
            get { return myLogicViewIndex; }
            set
            {
                myLogicViewIndex = value;
                OnPropertyChanged(nameof(LogicViewIndex));
            }
        }

        /// <summary>The search box of the main view (the Find command focuses it).</summary>
        public TextBox SearchTextBox { get; set; }

        public TargetBusyIndicator TargetBusyIndicator { get; } = new TargetBusyIndicator();

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
