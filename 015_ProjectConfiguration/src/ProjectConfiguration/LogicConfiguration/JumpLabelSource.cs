/*
 * A jump label source is an output item whose factory, once it is placed on a logic page, is a
 * JumpLabelSinkFactory whose Parent points back to it. When added to a page, it swaps a
 * JumpLabelSourceFactory for such a sink factory. It then registers its factory logic as a jump
 * label with the current station. Its Outputs gather the first output of every other port provider
 * listed on that factory logic.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    public sealed class JumpLabelSource : OutputLogic,    
        IConfigurationItemJumpLabelSource
    {
        #region Construction and Destruction

        public JumpLabelSource()
            : base(true)
        {
        }

        #endregion Construction and Destruction

        #region Interface Implementations

        public override XElement GuiConfiguration
        {
            get
            {
                return base.GuiConfiguration;
            }
            set
            {
                // Restoring the GUI configuration re-links the factory to this instance; the
                // factory must already be a JumpLabelSinkFactory or the cast fails.
                base.GuiConfiguration = value;
                ((JumpLabelSinkFactory)Factory).Parent = this;
            }
        }

        public ObservableCollection<OutputPort> Outputs
        {
            get
            {
                // A new collection is built on every read, skipping this item and taking
                // Outputs[0] of each remaining provider; a provider that is not an IPortProvider
                // fails the cast.
                return new ObservableCollection<OutputPort>(FactoryLogic.ConfigurationItemPortProviders.Where(portProvider => portProvider != this)
                    .Cast<IPortProvider>().Select(portProvider => portProvider.Outputs[0]));
            }
        }

        #endregion Interface Implementations

        #region Public Functions

        public override void AddedToLogicPage(LogicPage logicPage)
        {
            // The swap runs before base.AddedToLogicPage and AddJumpLabel, so both see the sink
            // factory; a factory that is already a sink factory is kept as is.
            if (Factory is JumpLabelSourceFactory)
                Factory = new JumpLabelSinkFactory { ElementType = ElementType, TreeIcon = TreeIcon, Parent = this, TagName = TagName };

            base.AddedToLogicPage(logicPage);

            Project.CurrentProject.CurrentStation.AddJumpLabel(FactoryLogic);
        }

        public override bool CanBeCloned()
        {
            return false;
        }

        public override ILogicItemWithSize Clone()
        {
            return null;
        }
        #endregion Public Functions

        #region Methods

        public override void DeSelectAsCurrentConfigurationItem()
        {
            // Unlike the sink, base deselection runs only while this item is still among the
            // page's selected items.
            if (LogicPage.SelectedItems.Contains(this))
                base.DeSelectAsCurrentConfigurationItem();
        }

        public override void SelectAsCurrentConfigurationItem()
        {
            LogicPage.Station.CurrentLogicPage = LogicPage;
            base.SelectAsCurrentConfigurationItem();
        }

        #endregion Methods
    }
}
