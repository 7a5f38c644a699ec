/*
 * A jump label sink shows the inputs of the jump label source it belongs to. Its factory's Parent
 * is that source, and Inputs is read from the source's input ports. Selecting a sink first makes
 * its own logic page the station's current page.
 */
using System.Collections.ObjectModel;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    public sealed class JumpLabelSink : InputLogic,
        IConfigurationItemJumpLabelSink
    {
        #region Construction and Destruction

        public JumpLabelSink()
            : base(false)
        {
        }

        #endregion Construction and Destruction

        #region Public Properties

        public override ObservableCollection<InputPort> Inputs
        {
            get
            {
                var jumpLabelSink = (JumpLabelSinkFactory)Factory;

                // With no source yet, a new empty collection is returned on every read, so nothing
                // added to it is kept.
                if (jumpLabelSink.Parent == null)
                {
                    return new ObservableCollection<InputPort>();
                }

                return (ObservableCollection<InputPort>)jumpLabelSink.Parent.InputPorts;
            }
        }

        public IConfigurationItemPortProvider JumpLabelSource
        {
            get { return ((JumpLabelSinkFactory)Factory).Parent; }
        }
        
        #endregion Public Properties

        #region Public Methods

        public override void DeSelectAsCurrentConfigurationItem()
        {
            // Base deselection runs only once this item is no longer among the page's selected
            // items.
            if (!LogicPage.SelectedItems.Contains(this))
                base.DeSelectAsCurrentConfigurationItem();
        }

        public override void SelectAsCurrentConfigurationItem()
        {
            LogicPage.Station.CurrentLogicPage = LogicPage;
            base.SelectAsCurrentConfigurationItem();
        }

        #endregion Public Methods
    }
}
