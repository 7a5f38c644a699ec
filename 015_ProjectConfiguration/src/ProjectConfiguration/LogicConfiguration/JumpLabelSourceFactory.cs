/*
 * Creates jump label sources and owns the ConsecutiveNumberGenerator, made with 512, that jump
 * label sink factories use for their indices. When the generator reports its maximum reached, the
 * factory stops being selectable, and it becomes selectable again when the generator reports
 * false.
 */
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.IoConfiguration;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    public class JumpLabelSourceFactory : ConfigurationItemLogicFactory
    {
        public JumpLabelSourceFactory()
        {
            IsTagNameEditable = false;
            Name = Resources.Resource.ConfigurationSourceJumpAddress;
            TreeIcon = "LogicFlagColored";
            JumpLabelsUsed = new ConsecutiveNumberGenerator(512);
            JumpLabelsUsed.MaximumReached += MyjumpLabelsUsedOnMaximumReached;
        }

        public ConsecutiveNumberGenerator JumpLabelsUsed { get; private set; }

        public override ICreatedRepositoryItem NewInstance(bool createChildElements = true)
        {
            // ElementType is fixed to "JumpLabel" here instead of copied from the factory, and no
            // name is given to the new source.
            return new JumpLabelSource
                {
                    ElementType = "JumpLabel",
                    TreeIcon = TreeIcon,
                    Factory = this
                };
        }

        private void MyjumpLabelsUsedOnMaximumReached(bool maximumReached)
        {
            IsSelectable = !maximumReached;
        }
    }
}
