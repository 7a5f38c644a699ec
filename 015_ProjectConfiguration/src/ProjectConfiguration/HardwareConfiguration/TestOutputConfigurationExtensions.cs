using System;
using System.Linq;
using static MeldaRo.ProjectConfiguration.Target.Hardware.IoHardware;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    public static class TestOutputConfigurationExtensions
    {
        /// <summary>
        ///     Calculates the target configuration parameters required to realize the given test configuration on a safe I/O.
        /// </summary>
        /// <param name="toc">Test output configuration to calculate the values for.</param>
        /// <returns>A test output target configuration.</returns>
        /// <exception cref="MeldaRoError">
        ///     <para>
        ///         Test Gap upper bound is outside allowed range. Allowed values are 0 - 100 ms: <see cref="ErrorTypes.TestGapExceedsMaximumError" /> .
        ///     </para>
        ///     <para>
        ///         Test Period upper bound is outside allowed range. Allowed values are 1 - 1000 ms: <see cref="ErrorTypes.TestPeriodExceedsMaximumError" /> .
        ///     </para>
        ///     <para>
        ///         Test Period is not within allowed range: <see cref="ErrorTypes.ValidTestPeriodCouldNotBeFound" /> .
        ///     </para>
        ///     <para>
        ///         Test Gap is too large compared to Test Period: <see cref="ErrorTypes.TestGapExceedsTestPeriodError" /> .
        ///     </para>
        /// </exception>
        public static TestOutputTargetConfiguration CalculateTargetConfig(this TestOutputConfiguration toc)
        {
            if (!toc.Check())
            {
                MeldaRoError.Throw(ErrorTypes.TestParameterError);
            }

            var result = new TestOutputTargetConfiguration { Valid = false };

            if (!toc.UseTestOutput)
            {
                result.TestPeriod = 200;
                result.TestGap = 0;
            }
            else
            {
                if (toc.MinTestGap > 100)
                {
                    MeldaRoError.Throw(ErrorTypes.TestGapExceedsMaximumError, toc.MinTestGap, (byte) 100);
                }

                // 1. Select Test Gap
                //    Actually, the target only allows for discrete values. Therefore we calculate
                //    the upper bound of allowed values first - for Test Gap these are multiples of 4 ms.
                result.TestGap = Convert.ToByte(((toc.MinTestGap - 1) / 4 + 1) * 4);

                // 2. Select Test Period
                //    We expect that there will be a huge gap between Test Gap and Test Period. Therefore
                //    add checks for patalogical cases. The range from Min to Max Test Period can lie between
                //    two allowed values, for example. Also, even with the range selected, Test Period can be
                //    zero-length or too small compared to Test Gap.
                //    Actually, the target only allows for discrete values - see TestOutputs.Period.Allowed.

                result.TestPeriod = TestOutputs.Period.Allowed[0]; // Let's have sensible defaults.
                uint minTestPeriod = toc.MinTestPeriod;
                uint maxTestPeriod = toc.MaxTestPeriod;

                if (minTestPeriod > 1000)
                {
                    MeldaRoError.Throw(ErrorTypes.TestPeriodExceedsMaximumError, minTestPeriod, (ushort) 1000);
                }

                // For every allowed period in the requested range..
                bool lIsTestConfigFound = false;
                foreach (ushort lTestPeriod in TestOutputs.Period.Allowed)
                {
                    // check requirements
                    if (lTestPeriod >= minTestPeriod && lTestPeriod <= maxTestPeriod && result.TestGap <= (lTestPeriod / 2))
                    {
                        // take it and break
                        result.TestPeriod = lTestPeriod;
                        lIsTestConfigFound = true;
                        break;
                    }
                }

                if (!lIsTestConfigFound)
                {
                    MeldaRoError.Throw(ErrorTypes.ValidTestPeriodCouldNotBeFound, minTestPeriod, maxTestPeriod);
                }

                // 3. Sanity check
                //    For chosen Test Period, does the Test Gap make sense?
                if (result.TestGap > result.TestPeriod / 2)
                {
                    MeldaRoError.Throw(ErrorTypes.TestGapExceedsTestPeriodError, result.TestGap, result.TestPeriod);
                }
            }

            result.Valid = true;
            return result;
        }

        /// <summary>
        ///     Increases the size of the covered value range to its maximum. The target configuration will be an empty noop-config.
        ///     After expanding, this configuration intersects/is similar/compatible with each other configuration. This is useful
        ///     because we act on the assumption that the user does not want to use test outputs when she does not specify a configuration.
        /// </summary>
        public static void Expand(this TestOutputConfiguration toc)
        {
            // Set everything to false / - / open - values.
            toc.IsDualChannelEquivalentShortCircuit = false;
            toc.MinTestGap = uint.MinValue;
            toc.MaxTestGap = uint.MaxValue;
            toc.MinTestPeriod = uint.MinValue;
            toc.MaxTestPeriod = uint.MaxValue;
            toc.UseTestOutput = false; // Will result in an empty configuration - just what we want to achieve.
        }

        /// <summary>
        ///     Reduces the size of covered value range s.t. it no longer surpasses the covered value range of the second configuration.
        /// </summary>
        /// <param name="toc">Configuration to change.</param>
        /// <param name="other">Restriction to apply to the first configuration.</param>
        public static void Shrink(this TestOutputConfiguration toc, TestOutputConfiguration other)
        {
            if (other.UseTestOutput)
            {
                toc.IsDualChannelEquivalentShortCircuit |= other.IsDualChannelEquivalentShortCircuit;
                toc.MinTestGap = Math.Max(toc.MinTestGap, other.MinTestGap);
                toc.MaxTestGap = Math.Min(toc.MaxTestGap, other.MaxTestGap);
                toc.MinTestPeriod = Math.Max(toc.MinTestPeriod, other.MinTestPeriod);
                toc.MaxTestPeriod = Math.Min(toc.MaxTestPeriod, other.MaxTestPeriod);
                toc.TestOutputMode = other.TestOutputMode;
            }
        }
    }
}
