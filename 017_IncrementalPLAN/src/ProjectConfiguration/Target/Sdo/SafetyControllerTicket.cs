/*
 * Holds a safety controller's operating time and its 12-byte serial number, 16 bytes when
 * serialized. CreateTicketShort converts it into the short ticket form.
 */
using System;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    public sealed class SafetyControllerTicket
    {
        #region Static Fields
        public const int SerialNumberSize = 12;
        #endregion

        #region Public Constructors
        public SafetyControllerTicket()
        {
            Serial = new byte[SerialNumberSize];
        }
        #endregion

        #region Public Properties
        [SerializationMember(0, 32)]
        public uint OperatingTime { get; set; }

        [SerializationMember(1, 8)]
        public byte[] Serial { get; set; }
        #endregion

        /// <summary>
        /// The cast keeps only the low 16 bits of OperatingTime, so 70000 becomes 4464. The serial
        /// is then copied byte for byte, SerialNumberSize bytes in all.
        /// </summary>
        public SafetyControllerTicketShort CreateTicketShort()
        {
            var ticket = new SafetyControllerTicketShort
                {
                    OperatingTime = (ushort) OperatingTime
                };

            Buffer.BlockCopy(Serial, 0, ticket.Serial, 0, SerialNumberSize);

            return ticket;
        }
    }
}
