using static MeldaRo.ProjectConfiguration.Target.Hardware.CpuInput;
using static MeldaRo.ProjectConfiguration.Target.Hardware.IoHardware;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    /// <summary>
    ///     The test output requirements of a safe input (or, consolidated, of a test output): whether a test output is used,
    ///     which one on a CPU, and the allowed ranges of test gap and test period in ms.
    ///     See <see cref="TestOutputConfigurationExtensions" /> for the target values calculated from it.
    /// </summary>
    public sealed class TestOutputConfiguration
    {
        private TestableModes myTestOutputMode = TestableModes.TestOutputX1X2;

        public TestOutputConfiguration()
        {
            MinTestGap = TestOutputs.Gap.MinDefault;
            MaxTestGap = TestOutputs.Gap.MaxDefault;
            MinTestPeriod = TestOutputs.Period.MinDefault;
            MaxTestPeriod = TestOutputs.Period.MaxDefault;
        }

        public bool IsDualChannelEquivalentShortCircuit { get; set; }

        public uint MaxTestGap { get; set; }

        public uint MaxTestPeriod { get; set; }

        public uint MinTestGap { get; set; }

        public uint MinTestPeriod { get; set; }

        /// <summary>
        ///     Gets or sets the test output (pair) of a CPU used for the input; <see cref="TestableModes.NoTestOutput" /> while
        ///     no test output is used. Setting it switches <see cref="UseTestOutput" /> accordingly.
        /// </summary>
        public TestableModes TestOutputMode
        {
            get { return UseTestOutput ? myTestOutputMode : TestableModes.NoTestOutput; }
            set
            {
                UseTestOutput = value != TestableModes.NoTestOutput;
                if (UseTestOutput)
                {
                    myTestOutputMode = value;
                }
            }
        }

        public bool UseTestOutput { get; set; }

        /// <summary>
        ///     Checks that the ranges of test gap and test period are not empty.
        /// </summary>
        /// <returns><c>true</c> if the configuration can be realized or no test output is used.</returns>
        public bool Check()
        {
            return !UseTestOutput || (MinTestGap <= MaxTestGap && MinTestPeriod <= MaxTestPeriod);
        }
    }
}
