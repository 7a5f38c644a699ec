using MeldaRo.Tools.Safe;

namespace MeldaRo.Gui.UserControls.Hardware
{
    /// <summary>
    /// Benutzungssteuerelement für die Steuerung des Sdio-Managers
    /// </summary>
    [UsedImplicitly]
    public sealed partial class SdioUserControl : ModuleBaseUserControl
    {
        #region Konstruktor

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="SdioUserControl"/>-Klasse.
        /// </summary>
        public SdioUserControl()       
        {           
            // Named elements from the XAML exist only after this call, so any further setup
            // belongs below it.
            InitializeComponent();
        }

        #endregion
    }
}
