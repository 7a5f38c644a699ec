/*
 * Opens the byte stream for a station according to its communication type. For Usb it opens a
 * serial port with fixed settings: 115200 baud, 8 data bits, no parity, one stop bit, 1000 ms read
 * and write timeouts, and RTS enabled. For Ethernet it opens a TCP connection to port 3900. Any
 * other type throws ArgumentOutOfRangeException. Failures to open or connect are not caught here;
 * they propagate to the caller, which for DataLayerStream.Open means a logged error and a false
 * result.
 */
using System;
using System.IO;
using System.Net.Sockets;

using MeldaRo.Communication.DataLayer.NativeSerialPort;
using MeldaRo.Communication.Interfaces;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Communication.DataLayer
{
    public static class StreamFactory
    {
        #region Static Fields

        /// <summary>
        /// Receive timeout in milliseconds for new TCP streams, 60000 meaning 60 seconds. It is
        /// volatile and is read only when a connection is created, so a change affects later
        /// connections and not open ones.
        /// </summary>
        [UsedImplicitly]
        public static volatile int EthernetReceiveTimeout = 60000;

        /// <summary>
        /// The tcp port number.
        /// </summary>
        private const int EthernetPortNumber = 3900;

        /// <summary>
        /// The ser Baud rate.
        /// </summary>
        private const int SerialBaudRate = 115200;

        /// <summary>
        /// The ser Data Bits.
        /// </summary>
        private const int SerialDataBits = 8;

        /// <summary>
        /// The ser Parity.
        /// </summary>
        private const SerialNativeMethods.Parity SerialParity = SerialNativeMethods.Parity.None;

        /// <summary>
        /// The ser Read Timeout.
        /// </summary>
        private const int SerialReadTimeout = 1000;

        /// <summary>
        /// The ser Stop Bits.
        /// </summary>
        private const SerialNativeMethods.StopBits SerialStopBits = SerialNativeMethods.StopBits.One;

        /// <summary>
        /// The ser Write Timeout.
        /// </summary>
        private const int SerialWriteTimeout = 1000;

        #endregion

        #region Public Methods and Operators

        public static Stream CreateStream([NotNull] StationCommunicationInfo station)
        {
            switch (station.CommunicationType)
            {
                // SERIAL
                case CommunicationTypes.Usb:
                {
                    SerialPort serialPort = new SerialPort(
                        station.ComPort, SerialBaudRate, SerialParity, SerialDataBits, SerialStopBits)
                                            {
                                                ReadTimeout = SerialReadTimeout, 
                                                WriteTimeout = SerialWriteTimeout, 
                                                RtsEnable = true
                                            };
                    // Throws if the port cannot be opened, for example when the port name is
                    // unknown or the port is already in use.
                    serialPort.Open();

                    // Only the underlying stream is returned; callers read, write and close
                    // through it.
                    return serialPort.BaseStream;
                }

                    // TCP
                case CommunicationTypes.Ethernet:
                {
                    // This constructor connects synchronously and throws a SocketException if the
                    // connection fails.
                    TcpClient tcpClient = new TcpClient(station.IpAddress, EthernetPortNumber);
                    tcpClient.ReceiveTimeout = EthernetReceiveTimeout;
                    return tcpClient.GetStream();
                }

                default:
                    // Reached for every communication type other than Usb and Ethernet.
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion
    }
}
