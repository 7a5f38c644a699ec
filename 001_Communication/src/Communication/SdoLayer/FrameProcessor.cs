using System;
using System.Diagnostics;

using NLog;

using MeldaRo.Communication.Interfaces;
using MeldaRo.Communication.Protocol;
using MeldaRo.ProjectConfiguration.Target.Protocol;
using MeldaRo.Tools;

namespace MeldaRo.Communication.SdoLayer
{
    /// <summary>
    /// Sends the frames of a transaction over the data link layer and receives the answering frames.
    /// </summary>
    internal sealed class FrameProcessor
    {
        #region Static Fields

        /// <summary>
        /// The logger of this class.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Fields

        /// <summary>
        /// The data shared by the SDO layer.
        /// </summary>
        private readonly SdoLayerData mySdoLayerData;

        #endregion

        #region Initialization

        public FrameProcessor(SdoLayerData sdoLayerData)
        {
            mySdoLayerData = sdoLayerData;
            Timer = new Stopwatch();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the time from sending the last request frame until its response frame was received.
        /// </summary>
        public Stopwatch Timer { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Receives one complete frame: first the header, which tells the size of the user data, then the rest.
        /// </summary>
        /// <param name="receiveData">
        /// Takes the bytes of the frame.
        /// </param>
        /// <returns>
        /// The <see cref="ErrorTypes"/> error reason.
        /// </returns>
        public ErrorTypes ReceiveFrame(ArrayBuilder receiveData)
        {
            byte[] buffer = new byte[receiveData.Data.Length];
            TimeInterval timeout = new TimeInterval(SdoSettings.TimeoutReceiveFrame) { IsEnabled = true };
            timeout.Reset();

            int frameLength = (int)ProtocolHeader.Size;
            while (receiveData.Length < frameLength)
            {
                if (timeout.IsElapsed)
                {
                    Logger.Error("Timeout while receiving a frame, {0} of {1} bytes received!", receiveData.Length, frameLength);
                    return ErrorTypes.TimeoutReceiveFrame;
                }

                int count;
                try
                {
                    count = mySdoLayerData.DataLayerCommand.ReadPacket(buffer, frameLength - receiveData.Length);
                }
                catch (Exception e)
                {
                    Logger.Error("Reading from the data link layer failed ({0})!", e.Message);
                    return ErrorTypes.SocketException;
                }

                receiveData.AddArray(buffer, count);

                ushort userDataSize;
                if (ProtocolUtil.TryPeekUserDataSize(receiveData.Data, receiveData.Length, out userDataSize))
                {
                    ErrorTypes result = ProtocolUtil.CheckUserDataSize(userDataSize);
                    if (!result.IsOk())
                    {
                        return result;
                    }

                    frameLength = (int)ProtocolHeader.Size + userDataSize;
                }
            }

            Timer.Stop();
            return ErrorTypes.NoError;
        }

        /// <summary>
        /// Sends one frame.
        /// </summary>
        /// <param name="data">
        /// The bytes of the frame.
        /// </param>
        /// <returns>
        /// The <see cref="ErrorTypes"/> error reason.
        /// </returns>
        public ErrorTypes SendFrame(byte[] data)
        {
            Timer.Restart();
            return mySdoLayerData.DataLayerCommand.WritePacket(data, data.Length) ? ErrorTypes.NoError : ErrorTypes.TimeoutSendFrame;
        }

        #endregion
    }
}
