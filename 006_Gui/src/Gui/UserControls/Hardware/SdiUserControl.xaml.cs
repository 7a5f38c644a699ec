using MeldaRo.Tools.Safe;

namespace MeldaRo.Gui.UserControls.Hardware
{
    /// <summary>
    /// Benutzungssteuerelement für die Steuerung des Sdi-Managers
    /// </summary>
    [UsedImplicitly]
    public sealed partial class SdiUserControl : ModuleBaseUserControl
    {
        #region Konstruktor

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SdiUserControl"/>-Klasse.
        /// </summary>
        public SdiUserControl()       
        {                      
            // This loads the XAML markup for this control, so it has to come first before named
            // elements are used.
            InitializeComponent();
        }

        #endregion
    }
}
