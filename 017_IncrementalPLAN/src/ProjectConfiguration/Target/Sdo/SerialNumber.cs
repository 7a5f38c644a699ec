/*
 * Represents a 4-byte serial number made of a one-byte year, a one-byte week and a two-byte build
 * number, printed as a compact string.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    [SerializationClass(4)]
    [UsedImplicitly]
    public sealed class SerialNumber
    {
        #region Static Fields
        public const int YearEpoch = 2000;
        #endregion

        #region Public Properties
        [SerializationMember(2, 16)]
        public ushort Build { get; set; }

        [SerializationMember(1, 8)]
        public byte Week { get; set; }

        [SerializationMember(0, 8)]
        public byte Year { get; set; }
        #endregion

        #region Public Methods and Operators
        public override string ToString()
        {
            // Each part is zero-padded, so year 7, week 3 and build 42 print as "0703 0042".
            // Values with more digits than the pad width print in full.
            return string.Format("{0:D2}{1:D2} {2:D4}", Year, Week, Build);
        }
        #endregion
    }
}
