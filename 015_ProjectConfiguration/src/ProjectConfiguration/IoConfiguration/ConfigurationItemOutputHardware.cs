/*
 * Models an output hardware item in the configuration tree, with an undoable test-pulse switch, an
 * optional fast shut-off link and an output mode. Whether new logic items can be created from it
 * follows its logic children. Adding a child clears IsSelectable, and removing one sets it again.
 * NewInstance returns null while IsSelectable is cleared. Bypass state and port zones are read
 * through the fast shut-off link and give false or null when no link is set.
 */
using System.Collections.Generic;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using static MeldaRo.ProjectConfiguration.Target.Shared.Output;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
    public class ConfigurationItemOutputHardware : ConfigurationItemHardware, IIoOutputHardware
    {
        private bool myDisableTestPulses;

        private bool myIsTestPulsesVisible;

        private IConfigurationItemFastShutOff myFastShutOff;

        public ConfigurationItemOutputHardware()
        {
            IsTestPulsesVisible = true;
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Underlinedsensor)]
        [DisplayType(DisplayTypes.Boolean, 1, VisibleBinding = "IsTestPulsesVisible")]
        public bool DisableTestPulses
        {
            get
            {
                return myDisableTestPulses;
            }
            set
            {
                // The old value, the new value and an action holding the assignment and the change
                // notice go to the undo manager, so the field changes only when that action runs.
                AddToUndoManager("DisableTestPulses", myDisableTestPulses, value, () =>
                    {
                        myDisableTestPulses = value;
                        OnPropertyAndProjectCrcChanged("DisableTestPulses");
                    });
            }
        }

        public bool IsTestPulsesVisible
        {
            get
            {
                return myIsTestPulsesVisible;
            }
            set
            {
                // Returning early on an unchanged value means the hardware version and CRC notices
                // fire only on a real change.
                if (value.Equals(myIsTestPulsesVisible))
                {
                    return;
                }
                myIsTestPulsesVisible = value;
                OnIoHardwareVersionChanged();
                OnPropertyAndProjectCrcChanged("DisableTestPulses");
            }
        }

        public IConfigurationItemFastShutOff FastShutOff
        {
            get
            {
                return myFastShutOff;
            }
            set
            {
                if (Equals(value, myFastShutOff))
                {
                    return;
                }
                myFastShutOff = value;
                OnPropertyAndProjectCrcChanged("FastShutOff");
                // IsFastShutOffConnected is computed from this link, so its change is announced
                // together with FastShutOff.
                OnPropertyAndProjectCrcChanged("IsFastShutOffConnected");
            }
        }

        public bool FastShutOffBypassEnable
        {
            get
            {
                // Gives false when no fast shut-off is linked, so callers need no null check.
                return FastShutOff != null && FastShutOff.FastShutOffBypassEnable;
            }
        }

        public override bool IsFastShutOffConnected
        {
            get
            {
                return FastShutOff != null;
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Underlinedsensor)]
        [DisplayType(DisplayTypes.Integer)]
        public OutputModes OutputMode { get; set; }

        public IEnumerable<PortZone> PortZones
        {
            get
            {
                // With no link set, the cast yields null and the null-conditional returns null
                // instead of port zones.
                return ((IFunctionBlockFastShutOff)FastShutOff)?.PortZones;
            }
        }

        public override void AddConfigurationItemLogic(IConfigurationItemPortProvider child)
        {
            base.AddConfigurationItemLogic(child);
            // While a logic child is attached, the item can't be picked to create another
            // instance, and NewInstance returns null.
            IsSelectable = false;
        }

        public override ICreatedRepositoryItem NewInstance(bool createChildElements = true)
        {
            if (!IsSelectable)
            {
                return null;
            }
            return new HardwareItemOutputLogic
                {
                    ElementType = ElementType,
                    Name = Name,
                    TreeIcon = TreeIcon,
                    Factory = this
                };
        }

        public override void RemoveConfigurationItemLogic(IConfigurationItemPortProvider child)
        {
            base.RemoveConfigurationItemLogic(child);
            // Setting this again makes NewInstance create items as before.
            IsSelectable = true;
        }
    }
}
