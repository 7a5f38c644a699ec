/*
 * Creates jump label sinks whose indices come from the generator owned by the current station's
 * jump label source factory, so sources and sinks share one numbering.
 */
using MeldaRo.ObjectRepository.Interfaces;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    public class JumpLabelSinkFactory : ConfigurationItemLogicSinkFactory
    {
        protected override ConsecutiveNumberGenerator UsedFactory
        {
            get { return Project.CurrentProject.CurrentStation.JumpLabelSourceFactory.JumpLabelsUsed; }
        }

        public override ICreatedRepositoryItem NewInstance(bool createChildElements = true)
        {
            return new JumpLabelSink
                {
                    ElementType = ElementType,
                    Name = Name,
                    TreeIcon = TreeIcon,
                    Factory = this
                };
        }

        internal override string GetName()
        {
            // A set tag name takes priority over the generated system name.
            if (!string.IsNullOrEmpty(TagName))
            {
                return TagName;
            }
            return GetSystemName();
        }

        internal override string GetSystemName()
        {
            // Builds the jump label resource text, a space and the index, so index 3 ends in " 3".
            return string.Format("{0} {1}", Resources.Resource.ConfigurationJumpLabel, Index);
        }
    }
}
