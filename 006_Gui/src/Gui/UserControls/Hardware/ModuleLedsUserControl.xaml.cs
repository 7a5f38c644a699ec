namespace MeldaRo.Gui.UserControls.Hardware
{
    /// <summary>
    /// The LEDs of a module view (CPU, IO module or gateway), from the <c>LedManager</c> of its view model.
    /// </summary>
    public sealed partial class ModuleLedsUserControl
    {
        public ModuleLedsUserControl()
        {
            InitializeComponent();
        }
    }
}
