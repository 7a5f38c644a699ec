#region Using Directives

using MeldaRo.Communication.Interfaces;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Shared;
using MeldaRo.Serialization;
using MeldaRo.Tools;

#endregion

// ReSharper disable once CheckNamespace
namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    #region PortZone    

    /// <summary>
    /// Port and zone configuration of one input port
    /// </summary>
    public sealed class PortZone : ConfigurationItemBase
    {
        private readonly IConfigurationItemInputPort myPort;
        private readonly Ref<bool> myZone1;
        private readonly Ref<bool> myZone2;
        private ZoneTypes myZone;

        /// <summary>
        /// Initializes a new instance of the <see cref="PortZone"/> class.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <param name="zone1">How the Zone1 output should behave in each Zone</param>
        /// <param name="zone2">How the Zone2 output should behave in each Zone</param>
        public PortZone(IConfigurationItemInputPort port, Ref<bool> zone1, Ref<bool> zone2)
        {
            myPort = port;
            myZone1 = zone1;
            myZone2 = zone2;
            myPort.AddPropertyChangedHandler("IsEnabled", ZoneChanged);
        }

        /// <summary>
        /// Gets the port.
        /// </summary>
        public IConfigurationItemInputPort Port => myPort;

        /// <summary>
        /// Gets or sets the zone.
        /// </summary>
        public ZoneTypes Zone
        {
            get { return myZone; }
            set { AddToUndoManager(Zone, value, () => { myZone = value; ZoneChanged(); OnPropertyAndProjectCrcChanged(); }); }
        }

        /// <summary>
        /// Targetconfiguration changed, update the GUI values
        /// </summary>
        public void TargetConfigurationChanged()
        {
            if (myZone2.Value)
            {
                if (myZone1.Value)
                {
                    Zone = ZoneTypes.Zone1And2;
                }
                else
                {
                    Zone = ZoneTypes.Zone2;
                }
            }
            else
            {
                Zone = ZoneTypes.Zone1;
            }
        }

        private void ZoneChanged()
        {
            if (Port.IsEnabled)
            {
                switch (myZone)
                {
                    case ZoneTypes.Zone1:
                        myZone1.Value = true;
                        myZone2.Value = false;
                        break;
                    case ZoneTypes.Zone2:
                        myZone1.Value = false;
                        myZone2.Value = true;
                        break;
                    case ZoneTypes.Zone1And2:
                        myZone1.Value = true;
                        myZone2.Value = true;
                        break;
                }
            }
            else
            {
                myZone1.Value = false;
                myZone2.Value = false;
            }
        }
    }

    #endregion
}
