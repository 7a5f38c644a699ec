/*
 * Base for one direction of a gateway register set: it creates a fixed number of registers, flags
 * overlapping address ranges among them and maps the enable and update-initiator switches onto
 * target configuration storage supplied by subclasses. Both setters go through the undo manager
 * with an action that writes the target value, refreshes every register's enabled and editable
 * state and raises notifications, including one for the derived IsGatewayEnabled.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.Settings
{
    public abstract class ConfigBase<T> : ConfigurationItemBase where T : Register, new()
    {
        protected ConfigBase(int registerCount)
        {
            // Registers are created only here; each one is subscribed so that changing its Address
            // re-runs overlap detection.
            Registers = new List<T>();
            for (var i = 0; i < registerCount; i++)
            {
                var register = new T();
                register.PropertyChanged += RegisterOnPropertyChanged;
                Registers.Add(register);
            }
        }

        /// <summary>
        /// Subclass storage for the enabled switch; IsDisabled reads and writes its inverse.
        /// </summary>
        protected abstract bool TargetConfigIsEnabled { get; set; }

        protected abstract UpdateInitiators TargetConfigUpdateInitiator { get; set; }

        [UsedImplicitly]
        public bool IsDisabled
        {
            get
            {
                return !TargetConfigIsEnabled;
            }
            set
            {
                this.AddToUndoManager(
                    nameof(IsDisabled),
                    IsDisabled,
                    value,
                    () =>
                    {
                        TargetConfigIsEnabled = !value;
                        // Registers are refreshed before notifications go out, and
                        // IsGatewayEnabled is raised too because it is derived from IsDisabled.
                        EnableRegisters();
                        OnPropertyAndProjectCrcChanged(nameof(IsDisabled));
                        OnPropertyAndProjectCrcChanged(nameof(IsGatewayEnabled));
                    });
            }
        }

        [UsedImplicitly]
        public bool IsGatewayEnabled
        {
            get
            {
                // True only when enabled and the Sps initiator is selected; any other initiator
                // yields false.
                return !IsDisabled && UpdateInitiator == UpdateInitiators.Sps;
            }
        }

        public List<T> Registers { get; }

        [UsedImplicitly]
        public UpdateInitiators UpdateInitiator
        {
            get
            {
                return TargetConfigUpdateInitiator;
            }
            set
            {
                this.AddToUndoManager(
                    nameof(UpdateInitiator),
                    UpdateInitiator,
                    value,
                    () =>
                    {
                        TargetConfigUpdateInitiator = value;
                        EnableRegisters();
                        OnPropertyAndProjectCrcChanged(nameof(UpdateInitiator));
                        OnPropertyAndProjectCrcChanged(nameof(IsGatewayEnabled));
                    });
            }
        }

        /// <summary>
        /// Enabled follows IsDisabled, and editable also needs the Sps initiator: an enabled set
        /// with the Gateway initiator gets IsEnabled true and IsEditable false.
        /// </summary>
        internal virtual void EnableRegisters()
        {
            foreach (var register in Registers)
            {
                register.IsEnabled = !IsDisabled;
                register.IsEditable = !IsDisabled && UpdateInitiator == UpdateInitiators.Sps;
            }
        }

        internal void CalculateAdressErrors()
        {
            // Flags are cleared first so ranges that no longer overlap lose their old errors.
            foreach (var io in Registers)
            {
                io.MinimumHasError = false;
                io.MaximumHasError = false;
            }

            foreach (var io in Registers)
            {
                var actual = io;
                // Every ordered pair is compared, so each pair is checked twice and the result is
                // symmetric: ranges 0..9 and 5..14 give the first a maximum error and the second a
                // minimum error, while two ranges starting at 0 both get both flags.
                foreach (var other in Registers.Where(r => r != actual))
                {
                    if (actual.Address <= other.Address && actual.MaxAddress >= other.Address)
                    {
                        actual.MaximumHasError = true;
                        other.MinimumHasError = true;
                    }
                    else if (actual.Address > other.Address && actual.Address <= other.MaxAddress)
                    {
                        actual.MinimumHasError = true;
                        other.MaximumHasError = true;
                    }
                }
            }
        }

        private void RegisterOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only Address changes trigger recalculation; other register properties are ignored
            // here.
            if (propertyChangedEventArgs.PropertyName == "Address")
            {
                CalculateAdressErrors();
            }
        }
    }
}
