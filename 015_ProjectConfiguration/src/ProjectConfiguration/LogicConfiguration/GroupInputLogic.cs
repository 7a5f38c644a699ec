/*
 * Models an input port on a group logic page that is tied to a ConfigurationItemInputGroup.
 * Assigning Factory casts it to that group, takes the IoPin bit from the group's 1-based Index,
 * and makes this port's IsActive follow the group's custom function block port. The item can only
 * be added to group pages and cannot be cloned.
 */
using System;
using MeldaRo.Global.Contracts;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools;

// ReSharper disable once CheckNamespace
namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    internal sealed class GroupInputLogic : InputLogic, IConfigurationItemGroup
    {
        #region Fields

        private bool? myIsSavePort;

        #endregion

        #region ConstructorDestructor

        public GroupInputLogic()
            : base(true)
        {
        }

        #endregion

        #region Properties

        [SerializationType]
        public override IRepositoryItem Factory
        {
            get => base.Factory;
            set
            {
                base.Factory = value;
                // The factory must be a ConfigurationItemInputGroup or the cast throws. Index 1
                // gives bit 0 and Index 8 gives bit 7. Index 0 wraps around to uint.MaxValue in
                // the unchecked cast.
                var parent = (ConfigurationItemInputGroup)value;
                var bitNumber = (uint)(parent.Index - 1);
                Port.IoPin = new IoPin(IoTypes.InputGroup, 0, bitNumber);

                if (parent.CustomFunctionBlockPort != null)
                {
                    // The handler is attached only if the group already has a block port when
                    // Factory is assigned; later IsActive changes on that port are then copied to
                    // this port.
                    ProjectExtensionMethods.AddPropertyChangedHandler(parent.CustomFunctionBlockPort, nameof(IConfigurationItemPort.IsActive), () =>
                    {
                        Port.IsActive = parent.CustomFunctionBlockPort.IsActive;
                    });
                }
            }
        }

        public override bool? IsSafePort
        {
            get => myIsSavePort;
            set
            {
                // Nullable Equals treats null and null as equal, so clearing a value that is
                // already null raises nothing; a real change also goes through the project CRC
                // notification.
                if (value.Equals(myIsSavePort))
                {
                    return;
                }
                myIsSavePort = value;
                OnPropertyAndProjectCrcChanged(nameof(IsSafePort));
            }
        }

        public IConfigurationItemPort ConfigurationItemPort => Port;

        /// <summary>
        /// The cast is repeated on each read, so it throws if Factory is not an input group.
        /// </summary>
        public IConfigurationItemPort CustomFunctionBlockPort => ((ConfigurationItemInputGroup)(Factory)).CustomFunctionBlockPort;

        #endregion

        #region Methods

        public override MeldaRoError CanAddToLogicPage(bool isGroup, bool isAdded)
        {
            // A null result means the item may be added; isAdded is not consulted.
            if (isGroup)
            {
                return null;
            }
            return MeldaRoError.Create(ErrorTypes.OnlyAllowedForGroupLogicPageError, Header);
        }

        public override bool CanBeCloned()
        {
            return false;
        }

        public override ILogicItemWithSize Clone()
        {
            // Returns null, in line with CanBeCloned returning false.
            return null;
        }

        internal override string GetName()
        {
            // Falls back to Header when TagName is null or empty.
            return string.IsNullOrEmpty(TagName) ? Header : TagName;
        }

        #endregion
    }
}
