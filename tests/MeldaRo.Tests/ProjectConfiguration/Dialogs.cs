using System;
using System.Windows;
using MeldaRo.Global.Contracts;
using MeldaRo.Global.Contracts.GUI.Extensions;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.Tools;

namespace MeldaRo.Tests.ProjectConfiguration
{
    // The dialog service that the start project registers (006's GuiDialogs), answering the question as the user would;
    // with the status message distributor, which the upgrade reports its progress to.
    internal sealed class Dialogs : IDialogFactory, IDisposable
    {
        private MessageBoxResult myAnswer;

        // Registered once (the Locator keeps it); it gives the answer until it is disposed, then None.
        public static Dialogs Answering(MessageBoxResult answer)
        {
            if (Locator.GetService<IStatusMessageDistributor>() == null)
            {
                Locator.RegisterService<IStatusMessageDistributor>(new StatusMessageDistributor());
            }
            if (Locator.GetService<IDialogFactory>() == null)
            {
                Locator.RegisterService<IDialogFactory>(new Dialogs());
            }
            var dialogs = (Dialogs)Locator.GetService<IDialogFactory>();
            dialogs.myAnswer = answer;
            return dialogs;
        }

        public void Dispose() => myAnswer = MessageBoxResult.None;

        public MessageBoxResult ShowMsgBox(string message, string title, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, string details, MessageBoxResult defaultButton) => myAnswer;

        public IItemFactory CreateNewIoElement(IItemFactoryLibrary library) => throw new NotSupportedException();

        public string RequestPassword() => throw new NotSupportedException();

        public string RequestPasswordChange(string currentHash) => throw new NotSupportedException();

        public string SaveFileDialog(string filter, string defaltFilename) => throw new NotSupportedException();

        public ICustomFBDialogResult ShowCustomFbDialog(object cfb) => throw new NotSupportedException();

        public void ShowHardwareStatus(object module) => throw new NotSupportedException();
    }
}
