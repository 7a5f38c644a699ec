/*
 * Builds one output mapping for the target. Setting Sink and Source copies each port's I/O pin
 * into the wrapped OutMap as its destination and source. When a port belongs to a gateway bit, the
 * pin is first given an input feed pointing at that bit's gateway byte. TargetConfiguration turns
 * the mapping into XML and back.
 */
using System.Xml.Linq;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Logic;
using MeldaRo.Serialization;

namespace MeldaRo.Compiler
{
    /// <summary>
    /// This class is a target for an output mapping.
    /// </summary>
    public sealed class CompilerOutputMapping : ICompilerOutputMapping, IConfigurationItemTarget
    {
        #region Construction

        public CompilerOutputMapping()
        {
            Mapping = new OutMap();
        }

        #endregion


        #region Properties

        public OutMap Mapping { get; private set; }

        #endregion


        #region ICompilerOutputMapping

        /// <summary>
        /// Setting null stores it but leaves Mapping.Destination at its previous pin. Unlike
        /// Source, a port whose IoPin is null still writes null into the destination.
        /// </summary>
        public IConfigurationItemInputPort Sink
        {
            get { return mySink; }
            set
            {
                mySink = value;
                if (null != value)
                {
                    var gatewayVariable = value.PortProvider as IConfigurationItemGatewayOutputBit;
                    if (gatewayVariable != null)
                    {
                        UpdateGatewayBit(gatewayVariable.DataBit, value.IoPin);
                    }
                    Mapping.Destination = value.IoPin;
                }
            }
        }

        /// <summary>
        /// Nothing is written to Mapping when the port or its IoPin is null, so an earlier
        /// Mapping.Source stays in place.
        /// </summary>
        public IConfigurationItemOutputPort Source
        {
            get { return mySource; }
            set
            {
                mySource = value;
                if (null != value && null != value.IoPin)
                {
                    var gatewayVariable = value.PortProvider as IConfigurationItemGatewayInputBit;
                    if (gatewayVariable != null)
                    {
                        UpdateGatewayBit(gatewayVariable.DataBit, value.IoPin);
                    }
                    Mapping.Source = value.IoPin;
                }
            }
        }

        #endregion


        #region IConfigurationItemTarget

        /// <summary>
        /// Reading serializes the current Mapping. Writing deserializes into the existing OutMap
        /// instance instead of replacing it, so the Mapping reference stays the same.
        /// </summary>
        public XElement TargetConfiguration
        {
            get
            {
                return SerializationHelper.XmlSerialize(Mapping);
            }
            set
            {
                SerializationHelper.XmlDeserialize(Mapping, value);
            }
        }

        #endregion


        #region Object

        public override string ToString()
        {
            return string.Format("{0} (Source: {1}, Sink: {2})", Mapping, mySource.GetQName(), mySink.GetQName());
        }

        #endregion


        #region Methods

        /// <summary>
        /// To be called when a gateway variable is used in mapping.
        /// </summary>
        /// <param name="parentBit">The variable.</param>
        /// <param name="ioPin">The I/O pin.</param>
        private static void UpdateGatewayBit(ICustomDataBit parentBit, IoPin ioPin)
        {
            // The feed is addressed by the parent byte's I/O type and index plus the bit position.
            // For bit 3 of a byte at index 5, the pin gets (type, 5, 3).
            IGatewayDataByte parentByte = parentBit.DataByte;
            ioPin.SetInputFeed(parentByte.IoType, parentByte.IoIndex, (uint)parentBit.Bit);
        }

        #endregion


        #region Members

        /// <summary>
        /// The connected sink.
        /// </summary>
        private IConfigurationItemInputPort mySink;

        /// <summary>
        /// The connected source. 
        /// </summary>
        private IConfigurationItemOutputPort mySource;

        #endregion
    }
}
