/*
 * Base for fixed hardware inputs: each one is set up with one input, no outputs and a tag name
 * that cannot be edited. Its display name adds the owning module's name. Each new instance it
 * creates is a HardwareItemFixed with this object as its Factory.
 */
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.LogicConfiguration;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
    public abstract class ConfigurationItemFixedInputHardware : ConfigurationItemIo
    {
        protected ConfigurationItemFixedInputHardware()
        {
            TreeIcon = "LogicMarkerInColored";
            IsTagNameEditable = false;
            NumberOfInputs = 1;
            NumberOfOutputs = 0;
        }

        internal override string GetName()
        {
            string name = Header;
            if (ConfigurationItemHardwareModule != null)
            {
                // Example: Header "In1" on module "M2" gives "In1 (M2)". With no module, the bare
                // Header is returned.
                name = string.Format("{0} ({1})", Header, ConfigurationItemHardwareModule.Name);
            }
            return name;
        }

        public override ICreatedRepositoryItem NewInstance(bool createChildElements = true)
        {
            var cpuMarkerSink = new HardwareItemFixed
            { ElementType = ElementType, Name = Name, TreeIcon = TreeIcon, Factory = this };

            return cpuMarkerSink;
        }
    }
}
