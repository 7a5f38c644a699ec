using System.Windows;

namespace MeldaRo.Gui.Tools
{
    /// <summary>
    /// Anzeigefenster für Busy
    /// </summary>
    public sealed partial class BusyWindow : Window
    {
        #region Konstruktor

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="BusyWindow"/>-Klasse.
        /// </summary>
        public BusyWindow()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="BusyWindow"/>-Klasse mit dem anzuzeigenden Text.
        /// </summary>
        /// <param name="text">Anzuzeigender Text</param>
        public BusyWindow(string text) : this()
        {
            // The chained this() has already run InitializeComponent, so myTextBlock exists here;
            // without that chaining, the named element would still be null.
            myTextBlock.Text = text;
        }

        #endregion
    }
}
