/*
 * Wraps one station's serial or TCP byte stream behind open, close, read and write calls that log
 * most failures and report them through return values. Open must succeed first, because it is the
 * only place the stream is built through StreamFactory, and Close, ReadPacket and WritePacket all
 * use that stream. ReadPacket returns the number of bytes read, or 0 after a failed timeout
 * recovery. The recovery applies only to non-network streams and makes one more attempt: it writes
 * a 16-byte zero block, reads again and accepts the reply only if its last 16 bytes equal a fixed
 * block.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

using NLog;

using MeldaRo.Communication.Interfaces;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Communication.DataLayer
{
    public sealed class DataLayerStream : IDataLayerCommand
    {
        #region Static Fields

        /// <summary>
        /// The logger of this class.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion
        #region Fields

        /// <summary>
        /// The communication info.
        /// </summary>
        private readonly StationCommunicationInfo myCommunicationInfo;

        /// <summary>
        /// The read/write serial port/ bytestream.
        /// </summary>
        private Stream myStream;

        #endregion
        #region Initialization

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLayerStream"/> class.
        /// </summary>
        /// <param name="station">
        /// The station.
        /// </param>
        public DataLayerStream(StationCommunicationInfo station)
        {
            myCommunicationInfo = station;
        }

        #endregion
        #region Public Methods and Operators

        public void Close()
        {
            try
            {
                // Any exception from closing is only logged, including one caused by a stream that
                // was never opened.
                myStream.Close();
                Logger.Info("Connection to {0} closed successfully.", myCommunicationInfo);
            }
            catch (Exception e)
            {
                Logger.Error("Closing failed ({0})", e.Message);
            }
        }

        public bool Open()
        {
            bool result = true;

            try
            {
                // If creation throws, myStream keeps whatever value it had before, and Open
                // returns false.
                myStream = StreamFactory.CreateStream(myCommunicationInfo);
                Logger.Info("Connection to {0} established successfully.", myCommunicationInfo);
            }
            catch (Exception e)
            {
                Logger.Error("Connecting to {0} failed ({1})!", myCommunicationInfo, e.Message);
                result = false;
            }

            return result;
        }

        public int ReadPacket(byte[] data, int length)
        {
            int result = 0;

            // For streams other than network streams a timed-out read is redone.
            bool isReadRetryEnabled = !(myStream is NetworkStream);

            // Only serial streams get this 10 ms pause before each read.
            if (isReadRetryEnabled)
            {
                Thread.Sleep(10);
            }

            try
            {
                // Only TimeoutException is caught below; any other read error propagates to the
                // caller. The count may be smaller than length.
                result = myStream.Read(data, 0, length);
                if (result > 7)
                {
                    // Bytes 6 and 7 are logged as a little-endian 16-bit SDO value; for example,
                    // data[6] = 0x34 and data[7] = 0x12 log 0x1234.
                    Logger.Debug("Received SDO {0}", (data[7] << 8) + data[6]);
                }
            }
            catch (TimeoutException e)
            {
                // On a network stream the timeout is only logged, and the method returns 0.
                Logger.Error(e.Message);
                
                // Redo the read once
                if (isReadRetryEnabled)
                {
                    try
                    {
                        Logger.Warn(
                            "Timeout occured! Try to get data from stream again.");
                        //Write something into the SessionProtocol to enable a reading
                        byte[] dummy = new byte[16];
                        myStream.Write(dummy, 0, dummy.Length);
                        Thread.Sleep(10);
                        // The buffer has 16 extra bytes so that the reply and the trailing 16-byte
                        // block both fit.
                        byte[] rawData = new byte[length + 16];
                        result = myStream.Read(rawData, 0, rawData.Length);

                        byte[] expectedFirst16 = new byte[]
                                                 {
                                                     0x01, 0x00, 0x00, 
                                                     0x00, 0x00, 0x40,
                                                     0x00, 0x00, 0x02,
                                                     0x00, 0x00, 0x00,
                                                     0x00, 0x00, 0x92,
                                                     0x06
                                                 };
                        byte[] realFirst16 = new byte[16];
                        // Takes the last 16 bytes received. A read shorter than 16 bytes makes the
                        // offset negative and throws, which the catch below turns into a result of
                        // 0.
                        Array.Copy(rawData, result - 16, realFirst16, 0, 16);


                        if (Enumerable.SequenceEqual(realFirst16, expectedFirst16))
                        {
                            // Only the bytes before the block reach the caller; for example, a
                            // 40-byte read copies 24 bytes and returns 24.
                            Array.Copy(rawData, data, result - 16);
                        }
                        else
                        {
                            // A mismatch is caught just below, so the caller sees 0 rather than an
                            // exception.
                            throw new MeldaRoException("Invalid answer from target");
                        }

                        result -= 16;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.Message);
                        result = 0;
                    }
                }
            }

            return result;
        }

        public bool WritePacket(byte[] data, int length)
        {
            bool result = false;
            try
            {
                // Returns true only when Write completes without throwing; the full exception is
                // logged together with the station info.
                myStream.Write(data, 0, length);
                result = true;
            }
            catch (Exception e)
            {
                Logger.Error("Write failed for {0} ({1})!", myCommunicationInfo, e);
            }

            return result;
        }

        #endregion
    }
}
