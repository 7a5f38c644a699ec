/*
 * Captures the outcome of the custom function block dialog: whether it was confirmed, plus the
 * library, tag names and tree icon copied from the dialog when one is given. Without a dialog,
 * those three stay null.
 */
using MeldaRo.Global.Contracts;
using MeldaRo.Gui.Views.Dialog;
using MeldaRo.ProjectConfiguration.Interfaces;

namespace MeldaRo.Gui
{
   internal class CustomFBDialogResult : ICustomFBDialogResult
   {
      internal CustomFBDialogResult(bool dialogResult, CustomFunctionBlockDialog objDialog = null)
      {
         DialogResult = dialogResult;
         if (objDialog != null)
         {
            Library = objDialog.Library;
            TagNames = objDialog.TagNames;
            TreeIcon = objDialog.TreeIcon;
         }
      }

      public bool DialogResult { get; }

      public IItemFactoryLibrary Library { get; }

      public ILanguageTagNames TagNames { get; }

      public string TreeIcon { get; }
   }
}
