using System.Linq;

namespace MeldaRo.Tools
{
    #region ErrorTypes

    /// <summary>
    /// Liste aller Fehlercodes die für die Kommunikation erhaltenden werden können
    /// </summary>
    public enum ErrorTypes
    {
        #region Allgemeine Tools-Fehlermeldungen
        /// <summary>
        /// Es ist kein Fehler aufgetreten
        /// </summary>
        NoError = 0x00000000,

        /// <summary>
        /// Der aufgetretene Fehler ist unbekannt
        /// </summary>
        UnkownError = 0x10100001,

        /// <summary>
        /// Es ist ein interner Fehler aufgetreten.
        /// (Falls einmal aufgetreten Entwickler Informieren)
        /// </summary>
        InternalError = 0x10100002,

        /// <summary>
        /// Vorbereitungen wurden nicht innerhalb der erlaubten Zeit abgearbeitet.
        /// </summary>
        TimeoutPreparing = 0x10100003,

        /// <summary>
        /// Es konnte nicht der Force-Mode aktiviert werden um die nötigen Programmteile zu schreiben
        /// </summary>
        ForceModeIsNotActive = 0x10100004,

        /// <summary>
        /// Auf dem Zielsystem abgelegt SDO ist ungültig
        /// </summary>
        InvalidSdo = 0x10100005,

        /// <summary>
        /// Der Hash der Daten stimmt nicht überein
        /// </summary>
        HashMismatch = 0x10100006,

        /// <summary>
        /// Größe des Headers stimmt nicht mit der Erwarteten größe überein
        /// </summary>
        InvalidHeaderSize = 0x10100007,

        /// <summary>
        /// Größe der Userdaten stimmt nicht mit der Berechneten Größe überein
        /// </summary>
        InvalidUserDataSize = 0x10100008,

        /// <summary>
        /// Gesamtgröße der Daten stimmt nicht mit der erwarteten Gesamtgröße überein
        /// </summary>
        InvalidTotalDataSize = 0x10100009,

        /// <summary>
        /// Segmentierte Frames die durch die differenziert mit Start-, Body- und Endframes übertragen werden sollen, sind in einer ungültigen Reihenfolge eingegangen
        /// </summary>
        SegmentedReadDataflowError = 0x1010000A,

        /// <summary>
        /// Die Daten sind fehlerhaft, die anhand der CRC-Überprüfung festegestellt wurde
        /// </summary>
        Crc16Mismatch = 0x1010000B,

        /// <summary>
        /// Es konnte kein Frame gesendet werden
        /// </summary>
        TimeoutSendFrame = 0x1010000C,

        /// <summary>
        /// Es konnte kein Frame empfangenen werden
        /// </summary>
        TimeoutReceiveFrame = 0x1010000D,

        /// <summary>
        /// Der empfangene Frame war nicht derEine der erwartet wurde 
        /// </summary>
        TargetResponseFrameDoesNotMatch = 0x1010000E,

        /// <summary>
        /// Der erhaltende Header entspricht nicht dem error-free-header
        /// </summary>
        CorruptFrameHeader = 0x1010000F,

        /// <summary>
        /// Die erhaltenden Daten entsprechen nicht dem error-free-sdo
        /// </summary>
        CorruptSdo = 0x10100010,

        /// <summary>
        /// Das Kommando wurde vom Gerät nicht verarbeitet
        /// </summary>
        CommunicationCommandNotProcessed = 0x10100011, // from Gateways

        /// <summary>
        /// Es wurde keine Bestätigung innerhalb der erlaubten Zeit empfangen
        /// </summary>
        NotAcknowledge = 0x10100012, // Ack not received after Timeout

        /// <summary>
        /// Die Kommunikation mit dem Gerät wurde abgebrochen indem es zu viele Kommunikationsfehler gab
        /// </summary>
        MaximumRetryCountExceeded = 0x10100013, // ELRAVEL specific error code

        /// <summary>
        /// Verbindung zur DataLayer konnte nicht hergestellt werden
        /// </summary>
        DataLayerConnectionFailure = 0x10100015,

        /// <summary>
        /// Gerät ist passwortgeschützt, Passwort stimmt aber nicht überein
        /// </summary>
        InvalidPassword = 0x10100016,

        /// <summary>
        /// Der zurückgelieferte Status des Gerätes konnte nicht verarbeitet werden
        /// </summary>
        TargetStateFailed = 0x10100017,

        /// <summary>
        /// SD-Karte fehlt im Gerät
        /// </summary>
        SdCardIsMissing = 0x10100018,

        NotSentYet = 0x10100019,

        DataLostTimeout = 0x1010001A,

        TxBufferOverrun = 0x1010001B,

        ProtocolError = 0x1010001C,

        SocketException = 0x1010001D,

        WinSockException = 0x1010001E,

        WinSockNotFatal = 0x1010001F,

        WinSockAccessDenied = 0x10100020,

        WinSockAddrInUse = 0x10100021,

        WinSockConnectionAborted = 0x10100022,

        WinSockConnectionReset = 0x10100023,

        WinSockHostUnreachable = 0x10100024,

        WinSockNetDown = 0x10100025,

        WinSockNetReset = 0x10100026,

        WinSockNotConnected = 0x10100027,

        WinSockNotInitialized = 0x10100028,

        WinSockProtocolUninstalled = 0x10100029,

        WinSockSystemResource = 0x1010002A,

        WinSockTimedOut = 0x1010002B,

        WinSockTooManyProcesses = 0x1010002C,

        WinSockVersionNotSupported = 0x1010002D,
        #endregion

        #region Projekt Fehlermeldungen
        /// <summary>
        /// Das Projekt ist ungültig
        /// </summary>
        ProjectDownloadInvalidProject = 0x10200002,

        /// <summary>
        /// Der im Projekt hinterlegte Hash stimmt nicht mit dem Heruntergeladenen überein
        /// </summary>
        ProjectDownloadVerifyMismatch = 0x10200003,

        /// <summary>
        /// Der Abgleich des Projektes auf dem Gerät mit dem geöffneten Projekt ist fehlgeschlagen
        /// </summary>
        ProjectSyncFailed = 0x10200004,

        /// <summary>
        /// Verbindung von Seiten des Gerätes getrennt.
        /// </summary>
        ConnectionCutDueToUserRights = 0x10200005,

        /// <summary>
        /// Hardware des Gerätes unterstützt das Projekt nicht
        /// </summary>
        ProjectDownloadHardwareNotMatching = 0x10200006,

        /// <summary>
        /// Die Verifizierung des Programms wurde vom Gerät abgebrochen
        /// </summary>
        VerifyFailureReasonVerifyError = 0x10200007,

        /// <summary>
        /// Die Verifizierung des Programms wurde wegen Kommunikationsfehlern vom Gerät abgebrochen
        /// </summary>
        VerifyFailureReasonCrc = 0x10200008,

        /// <summary>
        /// Die Verifizierung des Programms wurde wegen Zeitüberschreitung abgebrochen
        /// </summary>
        VerifyFailureReasonTimeout = 0x10200009,

        /// <summary>
        /// Die Verifizierung wurde manuell abgebrochen
        /// </summary>
        VerifyAborted = 0x1020000A,

        /// <summary>
        /// Das Projekt auf dem Gerät ist nicht korrekt
        /// </summary>
        TargetProjectIncorrect = 0x1020000B,

        /// <summary>
        /// Die Verifizierung ist wegen eines Fehlers beim Lesen des Projektes vom Gerät fehlgeschlagen
        /// </summary>
        VerifyException = 0x1020000C,


        #endregion

        #region LogicAnalyzer Fehlermeldungen

        /// <summary>
        /// Es ist ein Fehler beim Exportieren des LogicAnalyzer-Monitors aufgetreten
        /// </summary>
        LogicAnalyzerExportError = 0x10300001,

        /// <summary>
        /// Der Hintergrund des Formates kann nicht gelesen werden.
        /// </summary>
        LogicAnalyzerImportFactoryError = 0x10300002,

        /// <summary>
        /// Es ist ein Fehler beim Öffnen einer LogicAnalyzer-Monitor-Datei aufgetreten
        /// </summary>
        LogicAnalyzerImportError = 0x10300003,

        #endregion

        #region LogMessage Fehlermeldungen
        /// <summary>
        /// Es ist ein Fehler beim Exportieren des LogMessage-Monitors aufgetreten
        /// </summary>
        LogMessageExportError = 0x10400001,

        /// <summary>
        /// Es ist ein Fehler beim Importieren des LogMessage-Monitors aufgetreten, zu viele Meldungen
        /// </summary>
        LogMessageImportErrorTooMuchMessages = 0x10400002,

        /// <summary>
        /// Es ist ein Fehler beim Importieren des LogMessage-Monitors aufgetreten
        /// </summary>
        LogMessageImportError = 0x10400003,




        #endregion



        #region ActiveDirectory Verbindungsfehler

        /// <summary>
        /// Fehler beim Login am System. Ungültiger Benutzername oder falsches Passwort. 
        /// </summary>
        TargetLoginFailed = 0x10500001,
        #endregion

        #region UserManagement Verbindungsfehler

        /// <summary>
        /// Dieser Name wird bereits von einem anderen Benutzer verwendet.
        /// </summary>
        UserNameAlreadyUsedText = 0x10600001,

        /// <summary>
        /// Fehler beim Importieren von Benutzern aus dem aus der ActiveDirectory
        /// </summary>
        ErrorImportUsers = 0x10600002,

        /// <summary>
        /// Meldung für das Diagnose-Fenster zum unvollständigen Import der Benutzer aus ActiveDirectory
        /// </summary>
        UsersNotImportedDialog = 0x10600003,

        #endregion
        #region Projektdateioperationsfehler
        /// <summary>
        /// Standardfehlermeldung, wenn das Laden einer Projektdatei fehlschlägt. 
        /// </summary>
        ProjectFileLoadErrorText = 0x10700001,


        /// <summary>
        /// Standardfehlermeldung, wenn eine Sicherung aus Gateway fehlschlägt. 
        /// </summary>
        ProjectFileCreateFromHardwareErrorHeader = 0x10700002,
        /// <summary>
        /// Fehlermeldung, wenn das direkte Speichern einer Datei fehlgeschlagen ist. 
        /// </summary>
        ProjectFileSaveErrorText = 0x10700003,
        /// <summary>
        /// Fehlermeldung, wenn das Laden einer FBL-Datei fehlgeschlagen ist. 
        /// </summary>
        LibraryFileLoadErrorText = 0x10700005,
        /// <summary>
        /// Meldung für eine nicht erfolgreiche Validierung des Schemas.
        /// </summary>
        SchemaValidationError = 0x10700006,
        /// <summary>
        /// Allgemeine Fehlermeldung für den Import
        /// </summary>
        ImportError = 0x10700008,
        /// <summary>
        /// Fehlermeldung für den Import einer Bibliothek
        /// </summary>
        ImportLibraryError = 0x10700009,
        /// <summary>
        /// Fehlermeldung für ein nicht erfolgreiches kryptografisches Verfahren, welches eine Signatur erschafft.
        /// </summary>
        SignatureError = 0x1070000A,
        /// <summary>
        /// Meldung, wenn die Informationen zur Betriebsart nicht vorhanden sind.
        /// </summary>
        GatewayTypeErrorText = 0x1070000B,

        /// <summary>
        /// Fehlermeldung für eine falsche Versionskennung in einer Projektdatei.
        /// </summary>
        ProjectFileVersionError = 0x1070000C,

        /// <summary>
        /// Fehlermeldung für einen fehlgeschlagenen Import eines Platzhaltermoduls.
        /// </summary>
        DummyModuleImportError = 0x1070000D,

        /// <summary>
        /// Fehlermeldung, wenn die importierte Datei zu einem anderen Gateway-Typ gehört.
        /// </summary>
        GatewayImportWrongType = 0x1070000E,

        /// <summary>
        /// Fehlermeldung, wenn Namen einer Bibliothek in den Projektbibliotheken bereits vorhanden sind.
        /// </summary>
        ConfigurationApiProjectLibrariesAlreadyExists = 0x1070000F,
        #endregion

        #region  Forcefehler
        /// <summary>
        /// Es wurden mehr Force-Kommandos angelegt
        /// </summary>
        MaxForceCommandsReached = 0x10800001,


        #endregion


        #region Hilfe


        /// <summary>
        /// Meldung für das Diagnose-Fenster zu nicht gefundener HTML-Hilfe
        /// </summary>
        HtmlHelpNotFoundError = 0x11000000,
        #endregion






        #region UPDATE

        /// <summary>
        /// Meldung für das Diagnose-Fenster zum Update bei Dateioperationsfehlern
        /// </summary>
        UpdateDialogFileError = 0x12000000,

        /// <summary>
        /// Meldung für das Diagnose-Fenster zum Update bei keinem Internetzugriff
        /// </summary>
        UpdateDialogInternetAccessError = 0x12000001,
        #endregion

        #region Testkonfiguratorfehler

        /// <summary>
        /// Die Lücke ist größer als die maximal mögliche Lücke
        /// </summary>
        TestGapExceedsMaximumError = 0x13000000,

        /// <summary>
        /// Die Testperiode ist größer als die maximal mögliche Testperiode
        /// </summary>
        TestPeriodExceedsMaximumError = 0x13000001,

        /// <summary>
        /// Es kann keine gültige Testperiode gefunden werden
        /// </summary>
        ValidTestPeriodCouldNotBeFound = 0x13000002,

        /// <summary>
        /// Die Lücke ist größer als die errechnete Testperiode
        /// </summary>
        TestGapExceedsTestPeriodError = 0x13000003,

        /// <summary>
        /// Der Wert Testparameter ist nicht gültig.
        /// </summary>
        TestParameterError = 0x13000004,
        
        #endregion

        #region LogicPage-Editor

        /// <summary>
        /// Meldung für nicht mehr freie Positionen auf der Seite
        /// </summary>
        LogicPageOutOfSpaceError = 0x14000001,

        /// <summary>
        /// Meldung, wenn Bausteine einer Seite nicht zugeordnet werden können
        /// </summary>
        GroupingErrorText = 0x14000002,

        /// <summary>
        /// Meldung, dass die Operation nur auf eine Gruppenlogikseite anwendbar ist
        /// </summary>
        OnlyAllowedForGroupLogicPageError = 0x14000003,

        /// <summary>
        /// Meldung, dass die maximale Anzahl an Bausteinen erreicht wurde
        /// </summary>
        MaximumFunctionBlocksErrorText = 0x14000004,

        /// <summary>
        /// Meldung, dass der maximal unterstützte Remanenzbereich überschritten wurde
        /// </summary>
        MaximumRemanentMemoryError = 0x14000005,

        /// <summary>
        /// Meldung, dass der angegebene Baustein nicht auf der Seite hinzugefügt werden kann
        /// </summary>
        GroupLogicPageAddErrorText = 0x14000006,

        /// <summary>
        /// Meldung, dass der Baustein mit dem verwendeten Gerät nicht kompatibel ist
        /// </summary>
        CpuIncompatibleFunctionBlock = 0x14000007,

        /// <summary>
        /// Meldung, dass zu viele Eingänge verbunden sind
        /// </summary>
        GroupTooManyInputConnectionsError = 0x14000008,

        /// <summary>
        /// Meldung, dass zu viele Ausgänge verbunden sind
        /// </summary>
        GroupTooManyOutputConnectionsError = 0x14000009,

        /// <summary>
        /// Meldung, dass kein Bausteine in der Seite vorhanden sind
        /// </summary>
        GroupNoFunctionblockSelectedError = 0x1400000A,

        /// <summary>
        /// Meldung, dass ein benötigter Bausteine fehlt
        /// </summary>
        GroupNeededFunctionblockMissing = 0x1400000B,

        /// <summary>
        /// Meldung, dass ein benötigter Baustein fehlt (Sprungmarke)
        /// </summary>
        GroupNeededFunctionblockMissingJumpLabel = 0x1400000C,

        /// <summary>
        /// Meldung, dass die Sprungmarken einen Zirkelbezug aufweisen
        /// </summary>
        GroupJumplabelCircularReference = 0x1400000D,

        /// <summary>
        /// A group logic page could not be dispersed.
        /// </summary>
        CircuitPageDisperseGroup = 0x1400000E,

        /// <summary>
        /// The state of an item was to be changed while the simulation does not run live.
        /// </summary>
        Simulation__NotInDebugModeSimulation = 0x1400000F,
        #endregion

        #region Berichtserzeugung

        /// <summary>
        /// Fehler bei der CRC Berechnung für die Projektdatei. 
        /// </summary>
        CRCCalculationFailed = 0x15000001,

        /// <summary>
        /// Fehlermeldung für die Erzeugung des Berichts
        /// </summary>
        ReportGenerationError = 0x16000001,

        #endregion
    };

    #endregion
}
