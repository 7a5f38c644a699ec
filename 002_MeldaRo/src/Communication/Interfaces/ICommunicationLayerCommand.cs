namespace MeldaRo.Communication.Interfaces
{
    using System;

    using ProjectConfiguration.Target;
    using ProjectConfiguration.Target.Hardware;

    /// <summary>Definiert die Kommandos auf der Ethernet-Kommunikationsebene, die von außen angestoßen werden.</summary>
    public interface ICommunicationLayerCommand : IDisposable
    {
        /// <summary>Gets the communication info.</summary>
        StationCommunicationInfo CommunicationInfo { get; }

        /// <summary>Diagnosemeldungen werden im Target gelöscht.</summary>
        void ClearDiagnosis();

        /// <summary>Disables the force mode.</summary>
        void DisableForceMode();

        /// <summary>Enables the force mode.</summary>
        /// <param name="forceActiveTime">Forcezeit in ms.</param>
        void EnableForceMode(ushort forceActiveTime);

        /// <summary>Enable polling LED, SD-Status and SD-Card and Voltage.</summary>
        void EnablePeriodicallyData();

        /// <summary>Kommunikationskonfiguration vom Target lesen.</summary>
        void GetCommunicationConfigFromTarget();

        /// <summary>Diagnosemeldungen werden im Target gelesen.</summary>
        void GetDiagnosis();

        /// <summary>Die LoginSdo und SerialNumberSdo als eine kombinierte SDO.</summary>
        void GetStationCode();

        /// <summary>Konfigurationsinformationen vom Target lesen.</summary>
        void GetTargetConfig();

        /// <summary>Status vom Target lesen.</summary>
        void GetTargetStatus();

        /// <summary>Leitet den Verbindungsaufbau ein. Die Ergebnisse werden asynchron über das Feedback-Interface 'ICommunicationLayerFeedback' angezeigt.
        /// Channel- und Connection-Handle werden eingeholt - falls erforderlich (Ehternet).
        /// Die aktuelle Protokollversion wird ermittelt und ein Datenlink hergestellt.</summary>        
        void Initiate();

        /// <summary>Kommunikationskonfigurationsdaten für USB- und Ethernet-Verbindung werden an das Target gesendet.</summary>
        /// <param name="configuration">Kommunikationskonfiguration.</param>
        void LoadCommunicationConfigToTarget(string configuration);

        /// <summary>Lädt eine Streamdaten an das Target.</summary>
        /// <param name="configuration">Projektkonfiguration der Anlage, noch im BIN-Format. Wird bei 'Close' freigegeben.</param>
        void LoadProjectToTarget(byte[] configuration);

        /// <summary>Einloggen im Target.</summary>
        /// <param name="userName">Anmelder.</param>
        /// <param name="userId">Benutzer-Id.</param>
        /// <param name="password">Passwort.</param>
        /// <param name="startCyclicOperatingMode">Start des Zyklusbetriebes.</param>
        void LoginTarget(string userName, byte userId, byte[] password, bool startCyclicOperatingMode);

        /// <summary>Stellt Anfragen an das Target, um den Zustand der Hardware zu prüfen. Die Ergebnisse werden asynchron über das Feedback-Interface
        /// 'ICommunicationLayerFeedback' angezeigt.
        /// Die Sdos werden direkt hintereinander abgearbeitet.</summary>
        void ReadHardwareConfig();

        /// <summary>Prüft, ob ein Sicherheitsneustart durch die SafetyLogic ausgelöst werden muss.
        /// Falls der OS auf 'Erwachen' steht, dann wird ein Sicherheitsgrundabschaltung ausgelöst.</summary>
        void Reset();

        /// <summary>Set Forcewert.</summary>
        /// <param name="ioType">IO type.</param>
        /// <param name="index">Index.</param>
        /// <param name="bitPosition">Bitposition inner Wort.</param>
        /// <param name="isForced">Forced.</param>
        /// <param name="value">The value.</param>
        void SetForceValue(IoTypes ioType, uint index, uint bitPosition, bool isForced, ushort value);

        /// <summary>Die lokale Zeit (UTC) wird an das Target gesendet.</summary>
        void SetHostTimeToTarget();

        /// <summary>Sets periodical data request.</summary>
        /// <param name="flags">info structure.</param>
        void SetPeriodIntervalMask(PeriodicCommands flags);

        /// <summary>Zyklusbetrieb starten oder anhalten.</summary>
        /// <param name="doStart">Wahr, falls gestartet werden soll; Falsch, falls gestoppt werden soll.</param>
        void SetRunningMode(bool doStart);

        /// <summary>Zustand des geprüften Projektes - ist es bestätigt?.</summary>
        /// <param name="isVerified">Wahr, falls bestätigt.</param>
        /// <param name="crcTarget">Neue CRC Wert des Targets. Wird nur verwendet, wenn es bestätigt wurde. Andernfalls ist sie Wert irrelevant.</param>
        void SetVerifiedState(bool isVerified, uint crcTarget);

        /// <summary>Bricht die Kommunikation zum Target ab.</summary>
        void Terminate();
    }
}
