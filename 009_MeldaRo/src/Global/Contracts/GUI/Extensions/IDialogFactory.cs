/*
 * Declares the dialogs the program can request: choosing a new IO element from a library, password
 * entry and password change, a save-file prompt, the custom FB dialog, a hardware status view and
 * a message box.
 */
using System.Windows;
using System.Xml.Linq;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;

namespace MeldaRo.Global.Contracts.GUI.Extensions
{
    public interface IDialogFactory
    {
        IItemFactory CreateNewIoElement(IItemFactoryLibrary library);

        string RequestPassword();
        string RequestPasswordChange( string currentHash );

        string SaveFileDialog( string filter, string defaltFilename );

        ICustomFBDialogResult ShowCustomFbDialog(object cfb);
        void ShowHardwareStatus(object module);

        /// <summary>
        /// Only the message is required. By default the box has an empty title and details, an OK
        /// button, an error icon and no preselected default button.
        /// </summary>
        MessageBoxResult ShowMsgBox(string message, string title = "", MessageBoxButton messageBoxButton = MessageBoxButton.OK, MessageBoxImage messageBoxImage = MessageBoxImage.Error, string details = "", MessageBoxResult defaultButton = MessageBoxResult.None);
    }
}
