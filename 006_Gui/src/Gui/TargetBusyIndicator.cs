using System;
using System.Windows;
using MeldaRo.Gui.Tools;

namespace MeldaRo.Gui
{
    /// <summary>
    /// Shows a busy window while the program waits for the station (<see cref="Show"/> until <see cref="Hide"/>).
    /// While a suppressor lives (<see cref="CreateSuppressor"/>, e.g. around a message box) the window is hidden; it
    /// comes back afterwards if the wait goes on.
    /// </summary>
    public sealed class TargetBusyIndicator
    {
        private int mySuppressors;
        private string myText;
        private BusyWindow myWindow;

        public IDisposable CreateSuppressor()
        {
            mySuppressors++;
            CloseWindow();
            return new Suppressor(this);
        }

        public void Hide()
        {
            myText = null;
            CloseWindow();
        }

        public void Show(string text)
        {
            myText = text;
            CloseWindow();
            OpenWindow();
        }

        private void CloseWindow()
        {
            myWindow?.Close();
            myWindow = null;
        }

        private void OpenWindow()
        {
            if (myText == null || mySuppressors > 0)
            {
                return;
            }

            myWindow = new BusyWindow(myText) { Owner = Application.Current.MainWindow };
            myWindow.Show();
        }

        private sealed class Suppressor : IDisposable
        {
            private TargetBusyIndicator myIndicator;

            public Suppressor(TargetBusyIndicator indicator)
            {
                myIndicator = indicator;
            }

            public void Dispose()
            {
                if (myIndicator == null)
                {
                    return;
                }

                myIndicator.mySuppressors--;
                myIndicator.OpenWindow();
                myIndicator = null;
            }
        }
    }
}
