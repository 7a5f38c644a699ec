using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MeldaRo.Global.Contracts;
using MeldaRo.Gui.Tools;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.LogicConfiguration;

namespace MeldaRo.Gui.Views.Dialog
{
  /// <summary>
  /// Asks for what a custom logic page is saved as a custom function block with: its name in each language and the
  /// editable library it goes to; the icon is the one of the page's function block, else of the page.
  /// </summary>
  internal sealed partial class CustomFunctionBlockDialog : ModalWindow
  {
    private readonly LanguageTagNames myTagNames = new LanguageTagNames();

    public CustomFunctionBlockDialog(CustomLogicPage customLogicPage)
      : base(null)
    {
      InitializeComponent();

      CustomFunctionBlockFactory functionBlock = customLogicPage.CustomFunctionBlock;
      foreach (var tagName in myTagNames)
      {
        tagName.TagName = functionBlock?.TagNames.FirstOrDefault(name => name.Language.Equals(tagName.Language))?.TagName
                          ?? customLogicPage.Name;
      }
      TreeIcon = functionBlock?.TreeIcon ?? customLogicPage.TreeIcon;

      myTagNamesControl.ItemsSource = myTagNames;
      myLibraries.ItemsSource = Project.CurrentProject.ProjectLibraries.EditableCustomFunctionBlockLibraries.ToList();
      myLibraries.SelectedItem = functionBlock?.Library;
    }

    public IItemFactoryLibrary Library { get; private set; }

    public ILanguageTagNames TagNames
    {
      get { return myTagNames; }
    }

    public string TreeIcon { get; private set; }

    private void LibrariesOnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      myOkButton.IsEnabled = myLibraries.SelectedItem != null;
    }

    private void OnOK(object sender, RoutedEventArgs e)
    {
      Library = (IItemFactoryLibrary)myLibraries.SelectedItem;
      DialogResult = true;
    }
  }
}
