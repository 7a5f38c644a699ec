/*
 * Represents an output group on a group logic page. Its factory must be a
 * ConfigurationItemOutputGroup: assigning it derives the port's output-group I/O pin from the
 * group index and makes the port follow the group's custom function block port. The item is only
 * allowed on group logic pages and cannot be cloned. It keeps its own safe-port flag, and changing
 * that flag reports a project CRC change.
 */
using System;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    internal sealed class GroupOutputLogic : OutputLogic, 
        IConfigurationItemGroup
    {
        #region Construction and Destruction

        public GroupOutputLogic()
            : base(true)
        {
        }

        #endregion Construction and Destruction

        #region Public Properties
        public IConfigurationItemPort ConfigurationItemPort { get { return Port; } }

        public IConfigurationItemPort CustomFunctionBlockPort
        {
            get { return ((ConfigurationItemOutputGroup)Factory).CustomFunctionBlockPort; }
        }

        #endregion Public Properties
        
        #region Public Overrides

        [SerializationType]
        public override IRepositoryItem Factory
        {
            get
            {
                return base.Factory;
            }
            set
            {
                base.Factory = value;
                var factory = (ConfigurationItemOutputGroup)value;

                // The channel is the group index minus one, e.g. index 3 gives channel 2.
                var channel = (uint)(factory.Index - 1);

                Port.IoPin = new IoPin(IoTypes.OutputGroup, 0, channel);

                // With no custom function block port nothing is hooked; otherwise each change of
                // that port's IsActive is copied onto this item's port.
                if (factory.CustomFunctionBlockPort != null)
                    factory.CustomFunctionBlockPort.AddPropertyChangedHandler("IsActive", 
                        () => Port.IsActive = factory.CustomFunctionBlockPort.IsActive);
            }
        }

        private bool? myIsSavePort;

        public override bool? IsSafePort
        {
            get { return myIsSavePort; }
            set
            {
                // Setting the same value again returns early, so neither the property change nor
                // the project CRC change is raised.
                if (value.Equals(myIsSavePort))
                    return;
                myIsSavePort = value;
                OnPropertyAndProjectCrcChanged("IsSafePort");
            }
        }

        public override MeldaRoError CanAddToLogicPage(bool isGroup, bool isAdded)
        {
            // isAdded is not consulted. The only rule is that the target is a group page;
            // otherwise an error naming this item's Header is returned, and null means allowed.
            return !isGroup
                ? MeldaRoError.Create(ErrorTypes.OnlyAllowedForGroupLogicPageError, Header)
                : null;
        }

        public override bool CanBeCloned()
        {
            return false;
        }

        public override ILogicItemWithSize Clone()
        {
            // Returns null, matching CanBeCloned returning false.
            return null;
        }

        internal override string GetName()
        {
            // Falls back to Header when the tag name is null or empty.
            return string.IsNullOrEmpty(TagName) ? Header : TagName;
        }
        #endregion Public Overrides
    }
}
