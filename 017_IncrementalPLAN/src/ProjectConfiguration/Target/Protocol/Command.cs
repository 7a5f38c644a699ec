/*
 * Models the one-byte command field of the protocol header: a command type, a segmentation type
 * and three flags. Members are laid out by the first attribute argument, not by declaration order,
 * so Type (index 0) comes before IsRetry.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Protocol
{
    public sealed class Command
    {
        #region Public Properties
        [SerializationMember(4, 1)]
        public bool IsAcknowledge { get; set; }

        [SerializationMember(3, 1)]
        public bool IsNotAcknowledge { get; set; }

        [SerializationMember(1, 1)]
        public bool IsRetry { get; set; }

        [SerializationMember(2, 2)]
        public SegmentationTypes SegmentationType { get; set; }

        /// <summary>
        /// The widths add up to one byte: 2 bits here plus 1 pad bit, 1 for IsRetry, 2 for
        /// SegmentationType and 1 each for the two acknowledge flags.
        /// </summary>
        [SerializationMember(0, 2), SerializationMemberPadding(1)]
        public ProtocolCommandTypes Type { get; set; }
        #endregion

        #region Public Methods and Operators
        public override string ToString()
        {
            // A cleared flag prints as an empty string, so with only the acknowledge flag set the
            // brackets read "[ACK  ]". IsRetry is printed as NACK_RETRY.
            return string.Format("Command = {0} {1} [{2} {3} {4}]", Type, SegmentationType, IsAcknowledge ? "ACK" : string.Empty, IsNotAcknowledge ? "NACK" : string.Empty, IsRetry ? "NACK_RETRY" : string.Empty);
        }
        #endregion
    }
}
