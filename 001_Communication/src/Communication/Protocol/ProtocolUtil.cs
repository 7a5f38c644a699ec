/*
 * Holds validation helpers for protocol frames. One checks that a user data size is in range, one
 * checks that a response header answers a given request, and one peeks the size field from raw
 * bytes before a whole frame is parsed. Each helper reports its result through a return value and
 * logs the reason for a failure instead of throwing.
 */
using System;

using NLog;

using MeldaRo.Tools;

namespace MeldaRo.Communication.Protocol
{
    using MeldaRo.ProjectConfiguration.Target.Protocol;
    using MeldaRo.ProjectConfiguration.Target.Sdo;

    internal static class ProtocolUtil
    {
        #region Static Fields

        /// <summary>
        /// The logger of this class.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Accepts sizes from 2 to 1000 inclusive. At the upper bound, 998 payload bytes plus 2
        /// give 1000, and the 14-byte header plus 1000 give the 1014-byte receive buffer that
        /// TransactionBase allocates.
        /// </summary>
        public static ErrorTypes CheckUserDataSize(ushort userDataSize)
        {
            ErrorTypes result = ErrorTypes.NoError;

            if (userDataSize < 2 || userDataSize > 1000)
            {
                result = ErrorTypes.InvalidUserDataSize;
                Logger.Error("Invalid user data size {0} found!", userDataSize);
            }

            return result;
        }

        /// <summary>
        /// Checks whether response frame is a valid answer to the given request frame.
        /// </summary>
        /// <param name="requestFrame">
        /// The request Frame.
        /// </param>
        /// <param name="responseFrame">
        /// The response Frame.
        /// </param>
        /// <param name="transactionId">
        /// The transaction ID.
        /// </param>
        /// <param name="sdoType">
        /// The sdo content.
        /// </param>
        /// <returns>
        /// The <see cref="ErrorTypes"/> error reason.
        /// </returns>
        public static ErrorTypes DoesResponseMatchToRequest(
            ProtocolFrame requestFrame, ProtocolFrame responseFrame, byte transactionId, SdoTypes sdoType)
        {
            ProtocolHeader requestHeader = requestFrame.Header;
            ProtocolHeader responseHeader = responseFrame.Header;

            // Every check runs even after one has failed, so all mismatches are logged before the
            // single error is returned.
            bool isFrameOk = true;

            if (ProtocolHeader.ProtocolVersion.V1 != responseHeader.Version)
            {
                Logger.Error(
                    "Protocol version {0} not supported!", responseHeader.Version);
                isFrameOk = false;
            }

            // IDs must be mirrored: the response goes back to the request's sender and comes from
            // the request's destination.
            if (requestHeader.SourceId.CompareTo(responseHeader.DestinationId) != 0)
            {
                Logger.Error(
                    "Request source ID {0} is not equal to response destination ID {1}!",
                    requestHeader.SourceId,
                    responseHeader.DestinationId);
                isFrameOk = false;
            }

            if (requestHeader.DestinationId.CompareTo(responseHeader.SourceId) != 0)
            {
                Logger.Error(
                    "Request destination ID {0} is not equal to response source ID {1}!",
                    requestHeader.DestinationId,
                    responseHeader.SourceId);
                isFrameOk = false;
            }

            // The expected transaction ID is passed in separately and compared with the response
            // header, not with the request header.
            if (transactionId != responseHeader.TransactionId)
            {
                Logger.Error(
                    "Transaction ID {0} is not equal to response transaction ID {1}!",
                    transactionId,
                    responseHeader.TransactionId);
                isFrameOk = false;
            }

            Command requestCommand = requestHeader.Command;
            Command responseCommand = responseHeader.Command;

            // Only the command type is compared here; the ACK, NACK and retry flags are judged on
            // their own below.
            if (requestCommand.Type != responseCommand.Type)
            {
                Logger.Error(
                    "Request command type {0} is not equal to response command type {1}!",
                    requestCommand.Type,
                    responseCommand.Type);
                isFrameOk = false;
            }

            // Check logical XOR for ACK and NACK
            if (!(responseCommand.IsAcknowledge ^ responseCommand.IsNotAcknowledge))
            {
                Logger.Error(
                    "Either ACK ({0}) or NACK ({1}) is allowed!",
                    responseCommand.IsAcknowledge,
                    responseCommand.IsNotAcknowledge);
                isFrameOk = false;
            }

            // The retry flag is accepted only together with NACK.
            if (responseCommand.IsAcknowledge && responseCommand.IsRetry)
            {
                Logger.Error(
                    "ACK ({0}) and NACK_RETRY ({1}) are not allowed!",
                    responseCommand.IsAcknowledge,
                    responseCommand.IsRetry);
                isFrameOk = false;
            }

            // The SDO type is also passed in and compared with the response's SdoId, not taken
            // from the request header.
            if (sdoType != responseHeader.SdoId)
            {
                Logger.Error(
                    "SDO type {0} is not equal to response SDO type {1}!",
                    sdoType,
                    responseHeader.SdoId);
                isFrameOk = false;
            }

            if (!isFrameOk)
            {
                return ErrorTypes.TargetResponseFrameDoesNotMatch;
            }

            return ErrorTypes.NoError;
        }

        /// <summary>
        /// Reads bytes 8 and 9 in machine byte order. It needs range to be at least 10 and data to
        /// hold at least range bytes. For example, range 9 returns false and sets the size to 0.
        /// </summary>
        public static bool TryPeekUserDataSize(byte[] data, int range, out ushort userDataSize)
        {
            // content: 8 UINT8 preamble + UINT16 size
            bool result = data != null && data.Length >= range && range >= 10;
            if (result)
            {
                userDataSize = BitConverter.ToUInt16(data, 8);
                return result;
            }

            userDataSize = 0;
            return result;
        }
        #endregion
    }
}
