/*
 * Defines a library-side factory for hardware inputs. It holds an input mode plus the debounce,
 * discrepancy and test-pulse settings that the property grid edits, and turns them into a concrete
 * repository item. NewInstance picks a single- or dual-channel item class from InputMode and links
 * it back to this factory. SetRepositoryProperties then copies the settings onto that item,
 * cutting discrepancy times down to 30000 for dual items. Setting InputMode also re-keys the tag
 * names and ElementType. The period setters re-announce the derived MaxPossible gap limits, so the
 * slider bounds bound to them refresh.
 */
using MeldaRo.Global.Contracts;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurableIos {
    /// <summary>
    /// The output hardware factory in this document uses the same configuration tag.
    /// </summary>
    [ConfigurationTag("IoItem")]
    public class ConfigurableConfigurationItemInputHardware : ConfigurableConfigurationItem {
        #region Fieldvariablen

        /// <summary>
        /// Together these form the slider range for DiscrepancyTimeDefault. The constructor never
        /// sets the minimum, so it starts at 0, giving a default range of 0 to 30000.
        /// </summary>
        private uint myDiscrepancyTimeMax;
        private uint myDiscrepancyTimeMin;

        private ConfigurationItemInputHardware.InputModes myInputMode;
        /// <summary>
        /// The constructor sets both period bounds and MaxTestGap. MinTestGap is left at 0.
        /// </summary>
        private uint myMaxTestGap;
        private uint myMaxTestPeriod;
        private uint myMinTestGap;
        private uint myMinTestPeriod;

        #endregion

        #region Konstruktor

        public ConfigurableConfigurationItemInputHardware() {
            IsTagNameEditable = false;
            TagNames = new LanguageTagNames(this);
            // Defaults go through the property setters, so each one also raises its change
            // notification.
            MinTestPeriod = 40;
            MaxTestPeriod = 100000;
            // 99996 equals MaxPossibleMaxTestGap for the MaxTestPeriod of 100000 set just above
            // (100000 − 4), so the gap starts at the top of its slider range.
            MaxTestGap = 99996;
            DiscrepancyTimeDefault = 3000;
            // 30000 matches the limit that SetRepositoryProperties applies to dual-channel items.
            DiscrepancyTimeMax = 30000;

            IsDebounceOffOnVisible = true;
            IsDebounceOnOffVisible = true;
            IsDiscrepancyVisible = true;
            IsTestOutputVisible = true;
            UseTestOutput = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gibt an, wie die Entprellung für den Modus einssschaltung vor Ausschaltung angewendet wird
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Suppression, 0)]
        [DisplayType(DisplayTypes.Bool, 2, VisibleBinding = "ArePropertiesVisible", EnabledBinding = "IsEditable")]
        public bool DebounceOffOn {
            get;
            set;
        }

        /// <summary>
        /// Gibt an, wie die Entprellung für den Modus Ausschaltung vor Einschaltung angewendet wird
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Suppression, 0)]
        [DisplayType(DisplayTypes.Bool, 4, VisibleBinding = "ArePropertiesVisible", EnabledBinding = "IsEditable")]
        public bool DebounceOnOff {
            get;
            set;
        }

        /// <summary>
        /// The slider is bounded by DiscrepancyTimeMin and DiscrepancyTimeMax and is shown only
        /// while IsDual is true. As an auto-property it raises no change notification of its own.
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.General, 0)]
        [DisplayType(DisplayTypes.SliderSpinner, 1, MinValueBinding = "DiscrepancyTimeMin", MaxValueBinding = "DiscrepancyTimeMax", Ticks = 4, DisplayUnit = "ms", EnabledBinding = "IsEditable", VisibleBinding = "IsDual")]
        public uint DiscrepancyTimeDefault {
            get;
            set;
        }

        /// <summary>
        /// The slider allows values up to 100000, but SetRepositoryProperties copies at most 30000.
        /// For example, 45000 here arrives as 30000 on the dual item.
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.General, 0)]
        [DisplayType(DisplayTypes.SliderSpinner, 3, MinValueBinding = "DiscrepancyTimeMin", MaxValue = 100000, Ticks = 4, DisplayUnit = "ms", EnabledBinding = "IsEditable", VisibleBinding = "IsDual")]
        public uint DiscrepancyTimeMax {
            get {
                return myDiscrepancyTimeMax;
            }
            set {
                // Returning early on an equal value avoids a redundant notification. The other
                // range setters below follow the same pattern.
                if (value == myDiscrepancyTimeMax) {
                    return;
                }
                myDiscrepancyTimeMax = value;
                OnPropertyChangedNotDirty("DiscrepancyTimeMax");
            }
        }

        /// <summary>
        /// The setters don't compare Min with Max. Their ordering comes only from the slider
        /// bindings, each of which uses the other property as a bound.
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.General, 0)]
        [DisplayType(DisplayTypes.SliderSpinner, 2, MinValue = 0, MaxValueBinding = "DiscrepancyTimeMax", Ticks = 4, DisplayUnit = "ms", EnabledBinding = "IsEditable", VisibleBinding = "IsDual")]
        public uint DiscrepancyTimeMin {
            get {
                return myDiscrepancyTimeMin;
            }
            set {
                if (value == myDiscrepancyTimeMin) {
                    return;
                }
                myDiscrepancyTimeMin = value;
                OnPropertyChangedNotDirty("DiscrepancyTimeMin");
            }
        }

        /// <summary>
        /// Gibt den Eingangs-Modus an
        /// </summary>
        [SerializationType]
        public ConfigurationItemInputHardware.InputModes InputMode {
            get {
                return myInputMode;
            }
            set {
                // There is no equality check, so every assignment re-runs the tag-name
                // initialisation. The enum name serves both as the tag-name key and as
                // ElementType, which NewInstance later copies to the created item.
                myInputMode = value;
                TagNames.InitializeWithTagNameKey(value.ToString());
                ElementType = value.ToString();
            }
        }

        /// <summary>
        /// Gibt an, ob die Einstellung 'Entprellung für Einschaltung vor Ausschaltung' sichtbar ist
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Suppression, 0)]
        [DisplayType(DisplayTypes.Bool, 1, VisibleBinding = "ArePropertiesVisible", EnabledBinding = "IsEditable")]
        public bool IsDebounceOffOnVisible {
            get;
            set;
        }

        /// <summary>
        /// Gibt an, ob die Einstellung 'Entprellung für Ausschaltung vor Einschaltung' sichtbar ist
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Suppression, 0)]
        [DisplayType(DisplayTypes.Bool, 3, VisibleBinding = "ArePropertiesVisible", EnabledBinding = "IsEditable")]
        public bool IsDebounceOnOffVisible {
            get;
            set;
        }

        /// <summary>
        /// This is shown only for dual inputs, and SetRepositoryProperties copies it only onto
        /// ConfigurationItemInputDualHardware.
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.General, 0)]
        [DisplayType(DisplayTypes.Bool, 1, VisibleBinding = "IsDual", EnabledBinding = "IsEditable")]
        public bool IsDiscrepancyVisible {
            get;
            set;
        }

        /// <summary>
        /// Gibt an, ob die Einstellungen für die Testpulse sichtbar sind
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Testpuls, 0)]
        [DisplayType(DisplayTypes.Bool, 1, VisibleBinding = "ArePropertiesVisible", EnabledBinding = "IsEditable")]
        public bool IsTestOutputVisible {
            get;
            set;
        }

        /// <summary>
        /// This is the upper bound of the MaxTestGap slider: MaxTestPeriod minus 4, floored at 0.
        /// For example, 100000 gives 99996 and 3 gives 0. It is recomputed on each read.
        /// </summary>
        [UsedImplicitly]
        public uint MaxPossibleMaxTestGap {
            get {
                if (MaxTestPeriod <= 4)
                    return 0;
                return MaxTestPeriod - 4;
            }
        }

        /// <summary>
        /// This is the upper bound of the MinTestGap slider, computed the same way from
        /// MinTestPeriod. The default 40 gives 36.
        /// </summary>
        [UsedImplicitly]
        public uint MaxPossibleMinTestGap {
            get {
                if (MinTestPeriod <= 4)
                    return 0;
                return MinTestPeriod - 4;
            }
        }

        /// <summary>
        /// Gibt den maximalen Wert für die Testpuls-Stummschaltung an
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Testpuls, 0)]
        [DisplayType(DisplayTypes.SliderSpinner, 6, MinValueBinding = "MinTestGap", MaxValueBinding = "MaxPossibleMaxTestGap", Ticks = 4, DisplayUnit = "ms", EnabledBinding = "IsEditable", VisibleBinding = "ArePropertiesVisible")]
        public uint MaxTestGap {
            // The stored gap isn't reduced when MaxTestPeriod shrinks. Only the slider bound
            // moves.
            get {
                return myMaxTestGap;
            }
            set {
                if (value == myMaxTestGap) {
                    return;
                }
                myMaxTestGap = value;
                OnPropertyChangedNotDirty("MaxTestGap");
            }
        }

        /// <summary>
        /// Gibt den maximal zulässigen Wert für die Testpulsdauer an
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Testpuls, 0)]
        [DisplayType(DisplayTypes.SliderSpinner, 4, MinValueBinding = "MinTestPeriod", MaxValue = 100000, Ticks = 4, DisplayUnit = "ms", EnabledBinding = "IsEditable", VisibleBinding = "ArePropertiesVisible")]
        public uint MaxTestPeriod {
            get {
                return myMaxTestPeriod;
            }
            set {
                if (value == myMaxTestPeriod) {
                    return;
                }
                myMaxTestPeriod = value;
                OnPropertyChangedNotDirty("MaxTestPeriod");
                // MaxPossibleMaxTestGap has no setter to raise its own notification. Without this
                // call, the MaxTestGap slider would keep a stale upper bound.
                OnPropertyChangedNotDirty("MaxPossibleMaxTestGap");
            }
        }

        /// <summary>
        /// Gibt den minimalen Wert für die Testpuls-Stummschaltung an
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Testpuls, 0)]
        [DisplayType(DisplayTypes.SliderSpinner, 5, MinValue = 0, MaxValueBinding = "MaxPossibleMinTestGap", Ticks = 4, DisplayUnit = "ms", EnabledBinding = "IsEditable", VisibleBinding = "ArePropertiesVisible")]
        public uint MinTestGap {
            get {
                return myMinTestGap;
            }
            set {
                if (value == myMinTestGap) {
                    return;
                }
                myMinTestGap = value;
                OnPropertyChangedNotDirty("MinTestGap");
            }
        }

        /// <summary>
        /// Gibt den minimal zulässigen Wert für die Testpulsdauer an
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Testpuls, 0)]
        [DisplayType(DisplayTypes.SliderSpinner, 3, MinValue = 0, MaxValueBinding = "MaxTestPeriod", Ticks = 4, DisplayUnit = "ms", EnabledBinding = "IsEditable", VisibleBinding = "ArePropertiesVisible")]
        public uint MinTestPeriod {
            get {
                return myMinTestPeriod;
            }
            set {
                if (value == myMinTestPeriod) {
                    return;
                }
                myMinTestPeriod = value;
                OnPropertyChangedNotDirty("MinTestPeriod");
                // This refreshes the MinTestGap slider bound, for the same reason as in
                // MaxTestPeriod.
                OnPropertyChangedNotDirty("MaxPossibleMinTestGap");
            }
        }

        /// <summary>
        /// Gibt an, ob der Testausgang verwendet wird
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Testpuls, 0)]
        [DisplayType(DisplayTypes.Bool, 2, VisibleBinding = "ArePropertiesVisible", EnabledBinding = "IsEditable")]
        public bool UseTestOutput {
            get;
            set;
        }

        #endregion

        #region Properties geerbt von ConfigurableConfigurationItem

        /// <summary>
        /// Returns null when the library is protected, so callers must expect null. Otherwise it
        /// maps the mode to an item class, and the settings are applied separately by
        /// SetRepositoryProperties.
        /// </summary>
        public override ICreatedRepositoryItem NewInstance(bool createChildElements = true) {
            if (Library.LibraryMode == LibraryMode.Protected) {
                return null;
            }
            ConfigurationItemInputHardware result;

            // Both single-channel modes build the single item. All four dual modes, including
            // complementary and short-circuit, build the dual item.
            switch (InputMode) {
                case ConfigurationItemInputHardware.InputModes.SingleChannelNO:
                case ConfigurationItemInputHardware.InputModes.SingleChannelNC:
                    result = new ConfigurationItemInputSingleHardware();
                    break;

                case ConfigurationItemInputHardware.InputModes.DualChannelEquivalentChainedNO:
                case ConfigurationItemInputHardware.InputModes.DualChannelEquivalentChainedNC:
                case ConfigurationItemInputHardware.InputModes.DualChannelEquivalentShortCircuit:
                case ConfigurationItemInputHardware.InputModes.DualChannelComplementary:
                    result = new ConfigurationItemInputDualHardware();
                    break;

                default:
                    // This is reached by any InputModes value not listed above.
                    throw new MeldaRoException("Input Mode not supported");
            }

            // Factory and RepositoryItem both point back to this instance, tying the created item
            // to the factory that made it.
            result.TreeIcon = TreeIcon;
            result.Factory = this;
            result.ElementType = ElementType;
            result.RepositoryItem = this;

            return result;
        }

        public override void SetRepositoryProperties(ICreatedRepositoryItem item) {
            // A direct cast, so an item of another type throws InvalidCastException.
            var itemHardware = (ConfigurationItemInputHardware) item;
            itemHardware.Header = Name;
            // Discrepancy settings exist only on dual items. A single item skips this block
            // entirely.
            var dh = itemHardware as ConfigurationItemInputDualHardware;
            if (dh != null) {
                // Each value is capped at 30000. For example, 45000 becomes 30000, while the
                // default 3000 passes unchanged.
                dh.DiscrepancyTimeMin = DiscrepancyTimeMin < 30000 ? DiscrepancyTimeMin : 30000;
                dh.DiscrepancyTimeMax = DiscrepancyTimeMax < 30000 ? DiscrepancyTimeMax : 30000;
                dh.DiscrepancyTimeDefault = DiscrepancyTimeDefault < 30000 ? DiscrepancyTimeDefault : 30000;
                dh.IsDiscrepancyVisible = IsDiscrepancyVisible;
            }
            itemHardware.InputMode = InputMode;
            itemHardware.IsDebounceOffOnVisible = IsDebounceOffOnVisible;
            itemHardware.IsDebounceOnOffVisible = IsDebounceOnOffVisible;
            itemHardware.DebounceOffOn = DebounceOffOn;
            itemHardware.DebounceOnOff = DebounceOnOff;
            itemHardware.IsTestOutputVisible = IsTestOutputVisible;
            itemHardware.MaxTestGap = MaxTestGap;
            itemHardware.MaxTestPeriod = MaxTestPeriod;
            itemHardware.MinTestGap = MinTestGap;
            itemHardware.MinTestPeriod = MinTestPeriod;
            itemHardware.UseTestOutput = UseTestOutput;
        }

        [UsedImplicitly]
        public override bool IsDual {
            // This is false for the two single-channel modes, and also for every mode while
            // ArePropertiesVisible is false. It therefore controls the VisibleBinding of all
            // discrepancy settings.
            get {
                return InputMode != ConfigurationItemInputHardware.InputModes.SingleChannelNO && InputMode != ConfigurationItemInputHardware.InputModes.SingleChannelNC &&
                       ArePropertiesVisible;
            }
        }

        #endregion
    }
}
