namespace MeldaRo.Communication.Interfaces
{
    using ProjectConfiguration.Target.Sdo;
    using MeldaRo.Tools;

    /// <summary>Definiert die Interface, um die Rückmeldung aus der Ethernet-Kommunikationsebene zu empfangen.</summary>
    public interface ICommunicationLayerFeedback
    {
        /// <summary>Callback-Funktion am Kommunikationscontroller, wenn ein BLOB angekommen ist.</summary>
        /// <param name="sdoType">Type of the SDO.</param>
        /// <param name="binaryData">binary data.</param>
        /// <param name="metaData">meta data.</param>
        void OnGetBlob(SdoTypes sdoType, byte[] binaryData, BlobMetaData metaData);

        /// <summary>Callback-Funktion am Kommunikationscontroller, wenn eine Gateway-Konfiguration angekommen ist.</summary>
        /// <param name="moduleIndex">Physikalische Modulenummer.</param>
        /// <param name="gatewayDeviceConfig">konfigurierte Gateway-Devices.</param>
        void OnGetGateway(int moduleIndex, GatewayDeviceConfig gatewayDeviceConfig);

        /// <summary>Callback-Funktion am Kommunikationscontroller, wenn ein Login-Information angekommen ist.</summary>
        /// <param name="login">Login-Information.</param>
        void OnGetLogin(Login login);

        /// <summary>Callback-Funktion am Kommunikationscontroller, wenn ein MAC-Adresse kommt.</summary>
        /// <param name="macAddress">Mac address.</param>
        void OnGetMacAddress(MacAddress macAddress);

        /// <summary>Empfange Online Anzeigedaten.</summary>
        /// <param name="tempVector">Temperature vector.</param>
        /// <param name="onlineData">Online data.</param>
        void OnGetOnlineData(byte[] tempVector, byte[] onlineData);

        /// <summary>Callback-Funktion am Kommunikationscontroller, wenn ein Stationscode angekommen ist.</summary>
        /// <param name="login">Login-Information.</param>
        /// <param name="serialNumber">Seriennummer der SPS.</param>
        void OnGetStationCode(Login login, SerialNumber serialNumber);

        /// <summary>Eigabe des abgefragten Staus der Station.</summary>
        /// <param name="operatingState">Operating-State.</param>
        void OnGetStatus(SystemOperatingState operatingState);

        /// <summary>Callback-Funktion am Kommunikationscontroller, wenn ein Target-User-Data-Objekt angekommen ist.</summary>
        /// <param name="targetUsersData">Target-User-Data-Objekt.</param>
        void OnGetTargetUsersData(TargetUsersData targetUsersData);

        /// <summary>Callback-Funktion am Kommunikationscontroller, wenn ein Projekt-Prüfung-Daten angekommen ist.</summary>
        /// <param name="verifyConfiguration">Target-User-Data-Objekt.</param>
        void OnGetVerifyConfiguration(VerifyConfiguration verifyConfiguration);

        /// <summary>Callback-Funktion am Kommunikationscontroller, wenn eine Versionsnummer angekommen ist.</summary>
        /// <param name="moduleIndex">Physikalische Modulenummer.</param>
        /// <param name="moduleTypeCode">Modultypcode.</param>
        /// <param name="serialNumber">Seriennummer.</param>
        /// <param name="moduleVersionCode">Modulversionscode.</param>
        /// <param name="hardwareVersionAndSoftwareCrc">Hardwareversion und Softwarecode aus modulinternen Flash.</param>
        void OnGetVersion(int moduleIndex, ModuleTypeCode moduleTypeCode, SerialNumber serialNumber, ModuleVersionCode moduleVersionCode, HardwareVersionAndSoftwareCrc hardwareVersionAndSoftwareCrc);

        /// <summary>Callback-Funktion am Kommunikationscontroller, wenn eine Versionsinformation angekommen ist.</summary>
        /// <param name="moduleVersionCodeExtended">Firmwareversion.</param>
        /// <param name="sdCardInfo">SD card Status.</param>
        void OnGetVersionStation(ModuleVersionCodeExtended moduleVersionCodeExtended, SdCardInfo sdCardInfo);

        /// <summary>Empfange periodische LED-Informationen.</summary>
        /// <param name="ledMonitor">information about led.</param>
        void OnLedMonitorUpdated(LedMonitorStation ledMonitor);

        /// <summary>Empfange signal wenn SDO empfangen.</summary>
        /// <param name="time">Time for SDO execution.</param>
        void OnSdoReceived(System.TimeSpan time);

        /// <summary>Callback-Funktion am Kommunikationscontroller, wenn der Zustand der Anlage gesetzt wurde (Operational- oder Identification).</summary>
        /// <param name="operatingState">Operating-State.</param>
        void OnSetState(SystemOperatingState operatingState);

        /// <summary>Empfang eines Parameter-Signals.</summary>
        void OnSignaled();

        /// <summary>Callback-Funktion am Kommunikationscontroller, wenn der Zustand der Kommandoschicht verändert wurde - auf dem Transport-Layer.</summary>
        /// <param name="state">Status, auf die der Zustand gesetzt wurde.</param>
        void OnStateChanged(StateTypes state);

        /// <summary>Callback-Funktion am Kommunikationscontroller, wenn die Zeit in der Station ausgelesen wurde.</summary>
        void OnTargetTimeRefreshed();

        /// <summary>Reports an error.</summary>
        /// <param name="error">Der generische Fehlerschlüssel.</param>
        void OnErrorOccured(ErrorTypes error);
    }
}
