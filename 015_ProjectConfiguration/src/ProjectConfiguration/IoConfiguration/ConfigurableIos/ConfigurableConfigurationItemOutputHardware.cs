/*
 * Defines a library-side factory for hardware outputs. It keeps an output mode and a test-pulse
 * flag, builds a single- or dual-channel output item according to the mode, and copies both
 * settings onto it. As in the input factory, setting OutputMode re-keys the tag names and sets
 * ElementType, and NewInstance copies ElementType onto the created item.
 */
using MeldaRo.Global.Contracts;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using static MeldaRo.ProjectConfiguration.Target.Shared.Output;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurableIos {
    /// <summary>
    /// The input hardware factory in this document uses the same configuration tag.
    /// </summary>
    [ConfigurationTag("IoItem")]
    public class ConfigurableConfigurationItemOutputHardware : ConfigurableConfigurationItem {
        #region Fieldvariablen

        private OutputModes myOutputMode;

        #endregion

        #region Konstruktor

        /// <summary>
        /// OutputMode isn't set here. Tag names therefore aren't keyed, and ElementType isn't
        /// assigned, until OutputMode is first set.
        /// </summary>
        public ConfigurableConfigurationItemOutputHardware() {
            IsTagNameEditable = false;
            TagNames = new LanguageTagNames(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gibt an, ob das Abschalten der Testpulse verhindert wird, sofern externe Abschaltung verwendet wird.
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Testpuls, 0)]
        [DisplayType(DisplayTypes.Bool, 1, VisibleBinding = "ArePropertiesVisible", EnabledBinding = "IsEditable")]
        public bool DisableTestPulses {
            get;
            set;
        }

        /// <summary>
        /// Gibt den Ausgangs-Modus an
        /// </summary>
        [SerializationType]
        public OutputModes OutputMode {
            get {
                return myOutputMode;
            }
            set {
                // There is no equality check, so every assignment re-initialises the tag names
                // from the enum name.
                myOutputMode = value;
                TagNames.InitializeWithTagNameKey(value.ToString());
                ElementType = value.ToString();
            }
        }

        #endregion

        #region Properties geerbt von ConfigurableConfigurationItem

        /// <summary>
        /// Returns null when the library is protected. Otherwise the mode selects the item class,
        /// and the settings are applied afterwards by SetRepositoryProperties.
        /// </summary>
        public override ICreatedRepositoryItem NewInstance(bool createChildElements = true) {
            if (Library.LibraryMode == LibraryMode.Protected) {
                return null;
            }
            ConfigurationItemOutputHardware result;
            switch (OutputMode) {
                case OutputModes.SingleChannel:
                    result = new ConfigurationItemOutputSingleHardware();
                    break;

                case OutputModes.DualChannelEquivalent:
                    result = new ConfigurationItemOutputDualHardware();
                    break;

                // This is reached by any OutputModes value other than SingleChannel and
                // DualChannelEquivalent.
                default:
                    throw new MeldaRoException("Output Mode not supported");
            }

            result.TreeIcon = TreeIcon;
            result.Factory = this;
            result.ElementType = ElementType;
            result.RepositoryItem = this;

            return result;
        }

        public override void SetRepositoryProperties(ICreatedRepositoryItem item) {
            // A direct cast, so an item that isn't ConfigurationItemOutputHardware throws
            // InvalidCastException. Unlike the input factory, nothing depends on the single or
            // dual subtype.
            var itemHardware = (ConfigurationItemOutputHardware) item;
            itemHardware.Header = Name;
            itemHardware.OutputMode = OutputMode;
            itemHardware.DisableTestPulses = DisableTestPulses;
        }

        #endregion
    }
}
