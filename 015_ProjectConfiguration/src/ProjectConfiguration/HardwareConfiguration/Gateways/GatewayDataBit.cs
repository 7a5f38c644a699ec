/*
 * Represents one bit of a gateway data byte as a configuration item that logic pages can place.
 * The public constructor ties the bit to its owning GatewayDataByte, which becomes its factory and
 * supplies its base type. The byte's IsInput value decides two things: whether NewInstance
 * produces a GatewayInputBit or a GatewayOutputBit, and whether the bit stops being selectable
 * once it has been placed. GetName derives IsUsed from whether a tag name exists. For a used bit
 * it builds the display name from a pattern; for an unused bit it clears the icon and removes the
 * bit from every logic page.
 */
using System;
using System.Globalization;
using System.Text;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways
{
    /// <summary>
    /// Logic item for GatewayDataBits
    /// </summary>
    [ConfigurationTag("GatewayDataBit")]
    public class GatewayDataBit : ConfigurationItemLogicFactory, ICustomDataBit
    {
        private readonly GatewayDataByte myDataByte;
        private bool myIsDisabled;
        private bool myIsErrorFlag;
        private bool myIsUsed;

        /// <summary>
        /// The bit number is set first through the protected constructor, then the byte is stored,
        /// used as the factory and its BaseType is copied.
        /// </summary>
        public GatewayDataBit(GatewayDataByte dataByte, int i)
            : this(i)
        {
            myDataByte = dataByte;
            Factory = dataByte;

            BaseType = dataByte.BaseType;
        }

        protected GatewayDataBit(int bit)
        {
            ElementType = Resource.ConfigurationBit;
            Bit = bit;

            // Prepares the collection that records which logic pages use this bit, before anything
            // can be added to it.
            UsedOnLogicPages.Init();
        }

        public int Bit { get; private set; }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Common, 0)]
        [DisplayType(DisplayTypes.TreeViewReference, 1)]
        public IGatewayDataByte DataByte
        {
            get
            {
                return myDataByte;
            }
        }

        /// <summary>
        /// Returns if an io item is used as an input in a logic item
        /// </summary>
        public bool IsInput
        {
            // Returns false both when there is no owning byte and when the byte's direction is
            // still undefined (IsInput is null).
            get
            {
                if (myDataByte != null && myDataByte.IsInput.HasValue)
                {
                    return myDataByte.IsInput.Value;
                }
                return false;
            }
        }

        public bool IsSafePort
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns if an io item is set to a defined value in project configuration
        /// </summary>
        public bool IsDisabled
        {
            get
            {
                return myIsDisabled;
            }
            // The early return means setting the same value raises no notification; changes go
            // through the NotDirty notification variant.
            set
            {
                if (value.Equals(myIsDisabled))
                {
                    return;
                }
                myIsDisabled = value;
                OnPropertyChangedNotDirty("IsDisabled");
            }
        }

        /// <summary>
        /// Returns if an io item is an internal ErrorFlag
        /// </summary>
        public bool IsErrorFlag
        {
            get
            {
                return myIsErrorFlag;
            }
            set
            {
                if (myIsErrorFlag == value)
                {
                    return;
                }
                myIsErrorFlag = value;
                OnPropertyChangedNotDirty("IsErrorFlag");
            }
        }

        /// <summary>
        /// Returns if the Io item is an output used in a logic item
        /// </summary>
        public bool IsUsed
        {
            get
            {
                return myIsUsed;
            }
            // Unlike IsDisabled and IsErrorFlag, a change here goes through the regular
            // OnPropertyChanged. The data-blocks view model listens for "IsUsed" events of this
            // kind on data bytes.
            protected set
            {
                if (value.Equals(myIsUsed))
                {
                    return;
                }
                myIsUsed = value;
                OnPropertyChanged("IsUsed");
            }
        }

        public override void AddConfigurationItemLogic(IConfigurationItemPortProvider child)
        {
            base.AddConfigurationItemLogic(child);
            // Only a bit whose byte is known to be an output becomes unselectable after placement,
            // so NewInstance then returns null and the bit can be placed only once. Input bits and
            // bits with an undefined direction stay selectable.
            if (myDataByte.IsInput.HasValue && myDataByte.IsInput.GetValueOrDefault(false) == false)
            {
                IsSelectable = false;
            }
        }

        public override ICreatedRepositoryItem NewInstance(bool createChildElements = true)
        {
            // Reference value compared against the byte's direction: a match creates an input bit,
            // anything else creates an output bit.
            bool isInput = true;
            if (IsSelectable == false)
            {
                return null;
            }
            if (DataByte == null)
            {
                return null;
            }
            // When IsInput is null, neither branch runs and a MeldaRoException is thrown instead
            // of returning null.
            if (myDataByte.IsInput.HasValue)
            {
                if (myDataByte.IsInput.Value == isInput)
                {
                    // The tag name is the bit's Name followed by " [" and the gateway's name, and
                    // this bit is set as the new instance's factory.
                    return new GatewayInputBit
                    {
                        ElementType = ElementType,
                        TagName = string.Format("{0} [{1}", Name, myDataByte.Gateway.Name),
                        TreeIcon = TreeIcon,
                        Factory = this
                    };
                }
                return new GatewayOutputBit
                {
                    ElementType = ElementType,
                    TagName = string.Format("{0} [{1}", Name, myDataByte.Gateway.Name),
                    TreeIcon = TreeIcon,
                    Factory = this
                };
            }
            throw new MeldaRoException("Io Type is not defined");
        }

        public override void RemoveConfigurationItemLogic(IConfigurationItemPortProvider child)
        {
            base.RemoveConfigurationItemLogic(child);
            // Selectability comes back on every removal, whatever the byte's direction.
            IsSelectable = true;
        }

        internal override string GetName()
        {
            string name = string.Empty;

            // A used bit is one that has a non-empty TagName, so this getter also updates IsUsed
            // and can raise its change notification.
            IsUsed = !string.IsNullOrEmpty(TagName);

            if (IsUsed)
            {
                if (DataByte != null)
                {
                    TreeIcon = IsInput == true ? "GatewayBitInput" : "GatewayBitOutput";
                }
                // Uses the user's gateway name schema if one is set, otherwise the default gateway
                // pattern. Each known tag in it is replaced by a value; for example, for Bit 3 the
                // bit-number tag becomes "3".
                StringBuilder newname = new StringBuilder(UserConfiguration.Instance.GatewaySchema ?? NamePatternTagsExtension.GatewayDefaultTag);

                newname.Replace(NamePatternTags.Tag.Value(), base.GetName());
                newname.Replace(NamePatternTags.BitNr.Value(), Bit.ToString(CultureInfo.InvariantCulture));

                // Module and byte tags are only substituted when both the byte and its gateway
                // exist; otherwise those tags stay in the name unchanged.
                if (DataByte != null && myDataByte.Gateway != null)
                {
                    newname.Replace(NamePatternTags.ModuleNr.Value(), myDataByte.Gateway.HardwareModuleId.ToString(CultureInfo.InvariantCulture));
                    newname.Replace(NamePatternTags.ModuleType.Value(), myDataByte.Gateway.Header);
                    newname.Replace(NamePatternTags.ModuleName.Value(), myDataByte.Gateway.Name);
                    newname.Replace(NamePatternTags.ByteName.Value(), myDataByte.GetName());
                    newname.Replace(NamePatternTags.ByteNr.Value(), myDataByte.TotalIndex.ToString(CultureInfo.InvariantCulture)); 
                }

                name = newname.ToString();
            }
            else
            {
                TreeIcon = string.Empty;
                // An unused bit gets no icon, is taken off all logic pages, and its name is
                // returned as an empty string.
                RemoveConfigurationItemOnAllLogicPages();
            }
            return name;
        }

        internal override string GetSystemName()
        {
            var bytename = string.Empty;
            if (myDataByte != null)
            {
                bytename = myDataByte.GetSystemName();
            }
            // Formats as "<byte system name>.<Header> <Bit>". Without a byte, the prefix is empty,
            // so the result starts with ".".
            return string.Format("{0}.{1} {2}", bytename, Header, Bit);
        }
    }
}
