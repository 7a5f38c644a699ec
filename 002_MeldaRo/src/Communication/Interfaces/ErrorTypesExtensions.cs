/*
 * Classifies ErrorTypes values for the communication layers. IsOk checks for the error-free case
 * only. IsTerminateReason splits every listed error into two groups: errors after which the
 * connection may continue, and errors that should end the communication. Any value that is in
 * neither group is rejected with an exception.
 */
namespace MeldaRo.Communication.Interfaces
{
    using MeldaRo.Tools;

    /// <summary>Erweiterungsmethoden für die Klasse "ErrorTypes".</summary>
    public static class ErrorTypesExtensions
    {
        #region Methods

        /// <summary>Prüft, ob der aktuelle Fehler OK ist.</summary>
        /// <param name="error">Fehlertyp.</param>
        /// <returns>Liefert Wahr, falls der Fehler OK ist.</returns>
        public static bool IsOk(this ErrorTypes error)
        {
            // Only NoError counts as OK, so errors that IsTerminateReason treats as
            // non-terminating, such as Crc16Mismatch, still return false here.
            return error == ErrorTypes.NoError;
        }

        /// <summary>Prüft, ob der aktuelle Fehler ein Grund für den Abbruch der Kommunikation ist.</summary>
        /// <param name="error">Fehlertyp.</param>
        /// <returns>Liefert Wahr, falls der Fehler ein Grund für den Abbruch der Kommunikation ist.</returns>
        public static bool IsTerminateReason(this ErrorTypes error)
        {
            // There is no fallback mapping, so every ErrorTypes value must be placed explicitly in
            // one of the two groups below.
            switch (error)
            {
                // NoError and frame-, size-, SDO-, password- and target-state errors return false,
                // so the connection is kept open despite these errors.
                case ErrorTypes.NoError:
                case ErrorTypes.DataLostTimeout:
                case ErrorTypes.TimeoutReceiveFrame:
                case ErrorTypes.TimeoutSendFrame:
                case ErrorTypes.TxBufferOverrun:
                case ErrorTypes.NotAcknowledge:
                case ErrorTypes.MaximumRetryCountExceeded:
                case ErrorTypes.Crc16Mismatch:
                case ErrorTypes.InvalidHeaderSize:
                case ErrorTypes.InvalidUserDataSize:
                case ErrorTypes.InvalidTotalDataSize:
                case ErrorTypes.SegmentedReadDataflowError:
                case ErrorTypes.CorruptFrameHeader:
                case ErrorTypes.TargetResponseFrameDoesNotMatch:
                case ErrorTypes.InvalidSdo:
                case ErrorTypes.CorruptSdo:
                case ErrorTypes.InvalidPassword:
                case ErrorTypes.TargetStateFailed:
                case ErrorTypes.SdCardIsMissing:
                case ErrorTypes.InternalError:
                    return false;

                // Socket-level failures, ProtocolError, UnkownError and DataLayerConnectionFailure
                // return true, which marks the connection as one to be ended.
                case ErrorTypes.WinSockAccessDenied:
                case ErrorTypes.WinSockAddrInUse:                                        
                case ErrorTypes.WinSockConnectionAborted:
                case ErrorTypes.WinSockConnectionReset:
                case ErrorTypes.WinSockHostUnreachable:
                case ErrorTypes.WinSockNetDown:
                case ErrorTypes.WinSockNetReset:                
                case ErrorTypes.WinSockNotConnected:
                case ErrorTypes.WinSockNotInitialized:                
                case ErrorTypes.WinSockProtocolUninstalled:
                case ErrorTypes.WinSockSystemResource:
                case ErrorTypes.WinSockTimedOut:                                
                case ErrorTypes.WinSockTooManyProcesses:                                 
                case ErrorTypes.WinSockVersionNotSupported:
                case ErrorTypes.WinSockNotFatal:
                case ErrorTypes.WinSockException:
                case ErrorTypes.SocketException:
                case ErrorTypes.ProtocolError:
                case ErrorTypes.UnkownError:
                case ErrorTypes.DataLayerConnectionFailure:
                    return true;

                default:
                    // Any value not listed above, including an integer cast to ErrorTypes, throws
                    // here. A new ErrorTypes member therefore has to be added to one of the
                    // groups.
                    throw new System.ArgumentOutOfRangeException("error");
            }
        }

        #endregion Methods
    }
}
