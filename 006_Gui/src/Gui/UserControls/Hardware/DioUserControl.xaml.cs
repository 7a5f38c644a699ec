using System.Windows.Controls;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Gui.UserControls.Hardware
{
    /// <summary>
    /// Benutzungssteuerelement für die Steuerung des IO-Managers
    /// </summary>
    [UsedImplicitly]
    public sealed partial class DioUserControl : ModuleBaseUserControl
    {
        #region Konstruktor

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="DioUserControl"/>-Klasse.
        /// </summary>
        public DioUserControl()

        {
            // InitializeComponent builds the elements declared in XAML; it must run before any
            // code touches a named element.
            InitializeComponent();
        }



        #endregion
    }
}
