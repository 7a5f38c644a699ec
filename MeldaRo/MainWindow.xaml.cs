namespace MeldaRo
{
    /// <summary>The main window; it hosts the main view of the Gui part.</summary>
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
