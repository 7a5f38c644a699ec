using System;
using System.Windows;
using MeldaRo.Gui.Tools;

namespace MeldaRo.Gui.Views
{
    /// <summary>
    /// Shows a busy window with a text while a lengthy task runs in a using block.
    /// </summary>
    public sealed class BusyIndicator : IDisposable
    {
        private readonly BusyWindow myWindow;

        public BusyIndicator(string text)
        {
            myWindow = new BusyWindow(text) { Owner = Application.Current.MainWindow };
            myWindow.Show();
        }

        public void Dispose()
        {
            myWindow.Close();
        }
    }
}
