namespace MeldaRo.Communication.Interfaces
{
    using System;

    using ProjectConfiguration.Target.Protocol;
    using ProjectConfiguration.Target.Sdo;

    /// <summary>Container für SDOs.</summary>
    public interface ISdoContainer
    {
        /// <summary>Gets or sets Binary data.</summary>
        byte[] BinaryData { get; set; }

        /// <summary>Gets or sets the command type.</summary>
        ProtocolCommandTypes CommandType { get; set; }

        /// <summary>Gets the destination class.</summary>
        PeerId.ClassTypes DestinationClass { get; }

        /// <summary>Gets the module index.</summary>
        int ModuleIndex { get; }

        /// <summary>Gets or sets ReceivedTime.</summary>
        TimeSpan ReceivedTime { get; set; }

        /// <summary>Gets the sdo object.</summary>
        object SdoObject { get; }

        /// <summary>Gets Typ derÜbertragungsdaten.</summary>
        SdoTypes SdoType { get; }
    }
}
