namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    /// <summary>
    ///     This class represents all parameters that need to be set in the safe IO target board files in order to enable test outputs at all.
    /// </summary>
    public sealed class TestOutputTargetConfiguration
    {
        /// <summary>
        /// A gap of 0 is reported as 1, so users always get at least 1: TestGap 0 gives 1, TestGap
        /// 3 gives 3.
        /// </summary>
        public byte EffectiveTestGap {
            get { return TestGap == 0 ? (byte) 1 : TestGap; }
        }
        /// <summary>
        ///     Gap between usage of the two TxA channels in the direction input (TxA ou) -> data frame (TxA in).
        /// </summary>
        public byte TestGap { get; set; }

        /// <summary>
        ///     Period length.
        /// </summary>
        public ushort TestPeriod { get; set; }

        /// <summary>
        ///     true if the parameters have been calculated successfully.
        /// </summary>
        public bool Valid { get; set; }
    }
}
