/*
 * Lets the user edit two naming schemas, one for I/O tags and one for gateway tags. Each uses its
 * own name editor, filled with the pattern tags it accepts and a fixed text for each. Both editors
 * start from the schema stored in the user configuration, or from the built-in default when none
 * is stored. Their error state enables or disables the save button. Saving writes both schemas
 * back and then has the current station of the current project update its names.
 */
using System.Windows;
using MeldaRo.ProjectConfiguration;
using MeldaRo.Tools;

namespace MeldaRo.Gui.Views.Dialog
{
    public partial class TagNameSettingsDialog
    {
        public TagNameSettingsDialog() : base(null)
        {
            InitializeComponent();

            myIoTagName.Header = Gui.Resources.Resource.GuiSchemaIos;
            // Each AddTag pairs a pattern tag with a resource label and a literal or resource
            // text. The gateway editor below uses ByteName, ByteNr and BitNr in place of IO,
            // Channel and IoType.
            myIoTagName.AddTag(NamePatternTags.ModuleNr, Gui.Resources.Resource.GuiModuleNr, "3");
            myIoTagName.AddTag(NamePatternTags.ModuleType, ProjectConfiguration.Resources.Resource.ConfigurationModuleTypeText, ObjectRepository.Resources.Resource.RepositoryIoModuleSdio);
            myIoTagName.AddTag(NamePatternTags.ModuleName, Gui.Resources.Resource.GuiModuleName, "MyModule");
            myIoTagName.AddTag(NamePatternTags.IO, Gui.Resources.Resource.GuiIoTag, "I1");
            myIoTagName.AddTag(NamePatternTags.Channel, Gui.Resources.Resource.GuiChannelTag, ObjectRepository.Resources.Resource.RepositorySingleChannel);
            myIoTagName.AddTag(NamePatternTags.IoType, Gui.Resources.Resource.GuiIoTypeTag, ObjectRepository.Resources.Resource.RepositoryModeSwitch);
            myIoTagName.AddTag(NamePatternTags.Tag, Gui.Resources.Resource.GuiTagName, "MySensor");
            // A null stored schema falls back to the default. DefaultTagName is set to that same
            // default, whether or not a schema was stored.
            myIoTagName.TagName = UserConfiguration.Instance.TagNameSchema ?? NamePatternTagsExtension.IoDefaultTag;
            myIoTagName.DefaultTagName = NamePatternTagsExtension.IoDefaultTag;

            myGatewayTagName.Header = Gui.Resources.Resource.GuiSchemaGateway;
            myGatewayTagName.AddTag(NamePatternTags.ModuleNr, Gui.Resources.Resource.GuiModuleNr, "13");
            myGatewayTagName.AddTag(NamePatternTags.ModuleType, ProjectConfiguration.Resources.Resource.ConfigurationModuleTypeText, ObjectRepository.Resources.Resource.RepositoryGatewayCanOpen);
            myGatewayTagName.AddTag(NamePatternTags.ModuleName, Gui.Resources.Resource.GuiModuleName, "MyModule");
            myGatewayTagName.AddTag(NamePatternTags.ByteName, Gui.Resources.Resource.GuiByteName, "MyByte");
            myGatewayTagName.AddTag(NamePatternTags.ByteNr, Gui.Resources.Resource.GuiByteNumber, "1");
            myGatewayTagName.AddTag(NamePatternTags.BitNr,Gui.Resources.Resource.GuiBitNumber, "3");
            myGatewayTagName.AddTag(NamePatternTags.Tag, Gui.Resources.Resource.GuiTagName, "MyBit");
            myGatewayTagName.TagName = UserConfiguration.Instance.GatewaySchema ?? NamePatternTagsExtension.GatewayDefaultTag;
            myGatewayTagName.DefaultTagName = NamePatternTagsExtension.GatewayDefaultTag;
            // The handlers are added only after both TagName values are set, so HasError changes
            // caused during setup do not reach OnErrorChanged.
            myIoTagName.AddPropertyChangedHandler("HasError", OnErrorChanged);
            myGatewayTagName.AddPropertyChangedHandler("HasError", OnErrorChanged);
        }

        private void OnErrorChanged()
        {
            // Saving needs an editable connection and no error in either editor. For example, an
            // editable connection with an error only in the I/O schema disables the button.
            mySaveButton.IsEnabled = GuiData.Instance.Settings.Connection.IsEditable && !myGatewayTagName.HasError && !myIoTagName.HasError;
        }

        private void OnSaveClick(object sender, RoutedEventArgs e)
        {
            // Both schemas are stored before UpdateName runs on the current station.
            UserConfiguration.Instance.TagNameSchema = myIoTagName.TagName;
            UserConfiguration.Instance.GatewaySchema = myGatewayTagName.TagName;
            //Updating all names
            Project.CurrentProject.CurrentStation.UpdateName();
            Close();
        }
    }
}
