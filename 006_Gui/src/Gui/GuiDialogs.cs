using System.Collections.Generic;
using System.Windows;
using Forms = System.Windows.Forms;
using MeldaRo.Global.Contracts;
using MeldaRo.Global.Contracts.GUI.Extensions;
using MeldaRo.Gui.Views.Dialog;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MsgBox = MeldaRo.Gui.Views.Dialog.MsgBox;

namespace MeldaRo.Gui
{
   #region Class declarations

   /// <summary>
   /// This class is used by the CORE to open dialogs in the GUI module.
   /// </summary>
   public sealed class GuiDialogs : IDialogFactory
   {

      private class BufferedMessage
      {
         public BufferedMessage(
            string message, string title = "", MessageBoxButton messageBoxButton = MessageBoxButton.OK, 
            MessageBoxImage messageBoxImage = MessageBoxImage.Hand, string details = "", MessageBoxResult defaultButton = MessageBoxResult.None)
         {
            Message = message;
            Title = title;
            MessageBoxButton = messageBoxButton;
            MessageBoxImage = messageBoxImage;
            Details = details;
            DefaultButton = defaultButton;
         }

         public MessageBoxResult DefaultButton { get; }

         public string Details { get; }

         public string Message { get; }

         public MessageBoxButton MessageBoxButton { get; }

         public MessageBoxImage MessageBoxImage { get; }

         public string Title { get; }
      }

      #endregion data declarations

      #region Public functions

      /// <summary>
      /// This function opens a dialog, asking for an IO-element.
      /// </summary>
      /// <returns>The new IO-element or null if the request was canceled.</returns>
      public IItemFactory CreateNewIoElement(IItemFactoryLibrary library)
      {
         var elementDialog = new IoDialog(library, true, null);
         bool? dialogResult = elementDialog.ShowDialog();
         if (dialogResult != true)
         {
            return null;
         }

         return elementDialog.GetConfigurationItemIo();
      }

      /// <summary>
      ///     This function opens a dialog, asking for a password.
      /// </summary>
      public string RequestPassword()
      {
         var dialog = new PasswordDialog();
         if (dialog.ShowDialog() != true)
         {
            return null;
         }

         return dialog.Password;
      }

      /// <summary>
      /// This function opens a dialog to modify the password.
      /// </summary>
      /// <param name="currentHash">
      /// The current password hash.
      /// If this value is not null, the user will be asked for the current password.
      /// </param>
      /// <returns>The new password hash. Or the old hash if the dialog was canceled.</returns>
      public string RequestPasswordChange(string currentHash)
      {
         var dialog = new EditPasswordDialog(currentHash, true);
         if (dialog.ShowDialog() != true)
         {
            return currentHash;
         }

         return dialog.PasswordHash;
      }

      /// <summary>
      /// This function opens a save file dialog.
      /// </summary>
      public string SaveFileDialog(string filter, string defaltFilename)
      {
         var dialog = new Forms.SaveFileDialog
         {
            Filter = filter,
            FileName = defaltFilename
         };
         if (Forms.DialogResult.OK != dialog.ShowDialog())
         {
            return null;
         }

         return dialog.FileName;
      }

      /// <summary>
      /// This function shows all buffered messages by the GUI.
      /// Any newly created messages will not be buffered anymore.
      /// </summary>
      public void ShowBufferedMessaged()
      {
         myBufferMessages = false;
         foreach (var bufferedMessage in myBufferedMessages)
         {
            ShowMsgBox(bufferedMessage.Message, 
               bufferedMessage.Title, 
               bufferedMessage.MessageBoxButton, 
               bufferedMessage.MessageBoxImage, 
               bufferedMessage.Details, 
               bufferedMessage.DefaultButton);
         }
      }

      /// <summary>
      /// This function opens a dialog, asking for the custom function block properties.
      /// </summary>
      /// <returns>The results of the dialog.</returns>
      public ICustomFBDialogResult ShowCustomFbDialog(object cfb)
      {
         if (cfb is CustomLogicPage == false)
         {
            return new CustomFBDialogResult(false, null);
         }

         var dialog = new CustomFunctionBlockDialog(cfb as CustomLogicPage);
         bool? dialogResult = dialog.ShowDialog();
         return new CustomFBDialogResult(dialogResult == true, dialog);
      }

      /// <summary>
      /// This function shows the hardware status dialog.
      /// </summary>
      public void ShowHardwareStatus(object moduleObject)
      {
         var module = (IHardwareModule)moduleObject;

         var dialog = new HardwareStatusDialog { DataContext = module };
         dialog.ShowDialog();
      }

      /// <summary>
      /// This function shows a message box. While messages are buffered, the message
      /// is stored and shown later.
      /// </summary>
      public MessageBoxResult ShowMsgBox(
         string message, string title = "", MessageBoxButton messageBoxButton = MessageBoxButton.OK, 
         MessageBoxImage messageBoxImage = MessageBoxImage.Hand, string details = "", MessageBoxResult defaultButton = MessageBoxResult.None)
      {
         var result = MessageBoxResult.None;

         if (myBufferMessages)
         {
            myBufferedMessages.Add(
               new BufferedMessage(message, title, messageBoxButton, messageBoxImage, details, defaultButton));
         }
         else
         {
            result = MsgBox.Show(message, title, messageBoxButton, messageBoxImage, details, defaultButton, null, false);
         }

         return result;
      }

      #endregion Public functions

      #region Data declarations

      private readonly IList<BufferedMessage> myBufferedMessages = new List<BufferedMessage>();
      private bool myBufferMessages = true;

      #endregion data declarations
   }
}
