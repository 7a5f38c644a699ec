namespace MeldaRo.Communication.Interfaces
{
    using MeldaRo.ProjectConfiguration.Target.Protocol;

    /// <summary>Kommunikationsinformationen für eine einzelne Station.</summary>
    public sealed class StationCommunicationInfo
    {
        #region Public Properties

        /// <summary>Gets or sets the COM-Port, falls der Kommunikationsstyp "USB" ist.</summary>
        public string ComPort { get; set; }

        /// <summary>Gets or sets the Kommunikationsstyp der Station - also USB oder Ethernet.</summary>
        public CommunicationTypes CommunicationType { get; set; }

        /// <summary>Gets the display text for the combo box. Commonly used for <see cref="StationCommunicationInfo" />.</summary>
        public string DisplayText
        {
            get
            {
                var address = CommunicationType == CommunicationTypes.Ethernet ? IpAddress : ComPort;
                return string.Format("{0} | {1} {2} {3}", Name, address, string.IsNullOrEmpty(Mac) ? string.Empty : "|", Mac);
            }
        }

        /// <summary>Gets or sets the IP-Adresse, falls der Kommunikationsstyp "Ethernet" ist.</summary>
        public string IpAddress { get; set; }

        /// <summary>Gets or sets the produktspezifische MAC-Adresse.</summary>
        public string Mac { get; set; }

        /// <summary>Gets or sets the Name.</summary>
        public string Name { get; set; }

        /// <summary>Gets or sets the Station-ID.</summary>
        public PeerId.ClassTypes StationId { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>Liefert den Inhalt dieser Variable als eindeutigen, formatierten Text.</summary>
        /// <returns>Inhalt der Variable.</returns>
        public override string ToString()
        {
            switch (CommunicationType)
            {
                case CommunicationTypes.Usb:
                    return string.Format(
                        "Station: id = {0}, type = {1}, com port = \"{2}\"", this.StationId,
                        this.CommunicationType,
                        this.ComPort);

                case CommunicationTypes.Ethernet:
                    return string.Format(
                        "Station: id = {0}, type = {1}, IP address = \"{2}\"", this.StationId,
                        this.CommunicationType,
                        this.IpAddress);

                default:
                    return string.Format(
                        "Station: id = {0}, Invalid type = {1}", this.StationId, this.CommunicationType);
            }
        }

        #endregion Public Methods
    }
}
