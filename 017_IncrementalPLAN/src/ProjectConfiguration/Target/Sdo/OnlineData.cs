/*
 * Holds the live process image read from the target as one 516-byte SDO. It starts with status
 * words for the CPU, SDIO and safe network, followed by input, output and status blocks for the
 * CPU, both gateways, SDIO and the safe and non-safe network. The constructor allocates each array
 * at the element count the layout expects. Those counts times the member widths fix the block
 * size, with members placed in order of the first attribute argument.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    [SerializationClass(SdoSize)]
    [UsedImplicitly]
    public sealed class OnlineData
    {
        #region Static Fields
        /// <summary>
        /// The layout sums to this value: StatusCpu 12, StatusSdio 48, StatusNetSafe 8 and
        /// InputCpuWord 20 bytes; four 50-byte gateway arrays with four 2-byte status words (208);
        /// SDIO in and out 24; InputCpu 4; InputNetSafe 64; CPU flags 10+10; InputCommon and
        /// OutputCpu 1+1; the 2-byte pad; and the non-safe net blocks 50+2+50+2. Together these
        /// make 516.
        /// </summary>
        public const int SdoSize = 516;
        #endregion

        #region Public Constructors
        /// <summary>
        /// The array lengths set here are part of the wire format. Resizing any one of them moves
        /// the total away from SdoSize and shifts every later member.
        /// </summary>
        public OnlineData()
        {
            StatusCpu = new uint[3];
            StatusSdio = new uint[12];
            StatusNetSafe = new uint[2];
            InputCpuWord = new ushort[10];
            InputGateway1 = new byte[50];
            StatusGateway1 = new ushort[1];
            InputGateway2 = new byte[50];
            StatusGateway2 = new ushort[1];
            OutputGateway1 = new byte[50];
            StatusExGateway1 = new ushort[1];
            OutputGateway2 = new byte[50];
            StatusExGateway2 = new ushort[1];
            InputSdio = new byte[12];
            OutputSdio = new byte[12];
            InputCpu = new byte[4];
            InputNetSafe = new byte[64];
            InputCpuFlags = new byte[10];
            InputCommon = new byte[1];
            OutputCpu = new byte[1];
            OutputCpuFlags = new byte[10];
            InputNetNonsafe = new byte[50];
            StatusNetNonSafe = new ushort[1];
            OutputNetNonsafe = new byte[50];
            StatusExNetNonsafe = new ushort[1];
        }
        #endregion

        #region Public Properties
        [SerializationMember(17, 8)]
        public byte[] InputCommon { get; set; }

        [SerializationMember(14, 8)]
        public byte[] InputCpu { get; set; }

        [SerializationMember(16, 8)]
        public byte[] InputCpuFlags { get; set; }

        /// <summary>
        /// Uses 16-bit elements, so these 10 words take 20 bytes.
        /// </summary>
        [SerializationMember(3, 16)]
        public ushort[] InputCpuWord { get; set; }

        [SerializationMember(4, 8)]
        public byte[] InputGateway1 { get; set; }

        [SerializationMember(6, 8)]
        public byte[] InputGateway2 { get; set; }

        [SerializationMember(20, 8)]
        public byte[] InputNetNonsafe { get; set; }

        [SerializationMember(15, 8)]
        public byte[] InputNetSafe { get; set; }

        [SerializationMember(12, 8)]
        public byte[] InputSdio { get; set; }

        [SerializationMember(18, 8)]
        public byte[] OutputCpu { get; set; }

        /// <summary>
        /// These 10 flag bytes end at offset 410. The 16-bit pad then adds 2 bytes, so
        /// InputNetNonsafe starts at offset 412.
        /// </summary>
        [SerializationMember(19, 8), SerializationMemberPadding(16)]
        public byte[] OutputCpuFlags { get; set; }

        [SerializationMember(8, 8)]
        public byte[] OutputGateway1 { get; set; }

        [SerializationMember(10, 8)]
        public byte[] OutputGateway2 { get; set; }

        [SerializationMember(22, 8)]
        public byte[] OutputNetNonsafe { get; set; }

        [SerializationMember(13, 8)]
        public byte[] OutputSdio { get; set; }

        [SerializationMember(0, 32)]
        public uint[] StatusCpu { get; set; }

        [SerializationMember(9, 16)]
        public ushort[] StatusExGateway1 { get; set; }

        [SerializationMember(11, 16)]
        public ushort[] StatusExGateway2 { get; set; }

        [SerializationMember(23, 16)]
        public ushort[] StatusExNetNonsafe { get; set; }

        [SerializationMember(5, 16)]
        public ushort[] StatusGateway1 { get; set; }

        [SerializationMember(7, 16)]
        public ushort[] StatusGateway2 { get; set; }

        [SerializationMember(21, 16)]
        public ushort[] StatusNetNonSafe { get; set; }

        [SerializationMember(2, 32)]
        public uint[] StatusNetSafe { get; set; }

        [SerializationMember(1, 32)]
        public uint[] StatusSdio { get; set; }
        #endregion
    }
}
