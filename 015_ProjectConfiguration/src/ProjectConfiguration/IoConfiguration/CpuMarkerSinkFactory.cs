/*
 * Creates CPU marker sinks and maps each marker index to an input CPU flag pin. UsedFactory hands
 * back the number generator owned by the current station's CpuMarkerSourceFactory, so the sink and
 * source factories work from one shared counter.
 */
using MeldaRo.Global.Contracts;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
    public class CpuMarkerSinkFactory : ConfigurationItemLogicSinkFactory
    {
        public CpuMarkerSinkFactory()
        {
            // Recomputes IoPin every time Index changes, so the pin always follows the current
            // index.
            this.AddPropertyChangedHandler("Index", () =>
            {
                // Index / 8 selects the byte and Index % 8 the bit; for example, Index 13 becomes
                // byte 1, bit 5.
                IoPin = new IoPin(IoTypes.InputCpuFlags, (uint)(Index / 8), (uint)(Index % 8));
            });
        }

        protected override ConsecutiveNumberGenerator UsedFactory
        {
            get
            {
                // Resolved from the current project and station on each read, so both must be set
                // when this is accessed.
                return Project.CurrentProject.CurrentStation.CpuMarkerSourceFactory.CpuMarkerUsed;
            }
        }

        public override ICreatedRepositoryItem NewInstance(bool createChildElements = true)
        {
            // Copies this factory's element type, name and icon, and sets Factory so the sink can
            // refer back to it.
            var cpuMarkerSink = new CpuMarkerSink
            { ElementType = ElementType, Name = Name, TreeIcon = TreeIcon, Factory = this };
            return cpuMarkerSink;
        }

        internal override string GetName()
        {
            // A null or empty tag name falls back to the generated system name.
            if (string.IsNullOrEmpty(TagName))
            {
                return GetSystemName();
            }
            return TagName;
        }

        internal override string GetSystemName()
        {
            // Joins the localized marker label and the index with one space; Index 13 gives the
            // label followed by " 13".
            return string.Format(
                    "{0} {1}",
                    Resource.ConfigurationCpuMarker,
                    Index);
        }
    }
}
