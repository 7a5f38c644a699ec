namespace MeldaRo.Gui.UserControls
{
    /// <summary>
    /// The modules of a project's station, shown side by side with the other project in the project selection.
    /// </summary>
    public sealed partial class ProjectOverview
    {
        public ProjectOverview()
        {
            InitializeComponent();
        }
    }
}
