/*
 * Translates per-channel I/O hardware settings into module target data blocks and reads them back
 * again. The Calculate methods fill an input or output slot of IoModuleData1 or IoModuleData2 from
 * the hardware object and reset the slot when no hardware is assigned. The Get methods copy target
 * values back into the hardware object. V2 carries debounce, test, discrepancy and fast shut-off
 * zone settings, and swaps the on/off filters for the odd channel of a complementary dual pair.
 * Unsafe keeps only enable, mode and debounce, and forces test features off. Callers pass one
 * channel index per call, which indexes the target arrays directly.
 */
using System;
using NLog;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Shared;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    /// <summary>
    /// Holds two mapping variants with matching call shapes; the caller picks V2 or Unsafe, and
    /// channels are handled one index at a time.
    /// </summary>
    internal static class CalculateTargetConfigurationIo
    {
        #region Nested Types

        /// <summary>
        /// Full mapping: inputs carry test and discrepancy settings, while outputs carry fast
        /// shut-off zones and the bypass flag.
        /// </summary>
        internal static class V2
        {
            #region Static Fields

            private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

            #endregion

            /// <summary>
            /// A null ioHardware disables the channel through Reset, but for an even index the
            /// pair's discrepancy time is still written from dualHardware.
            /// </summary>
            public static void CalculateInput(IoModuleData1 data1, uint index, IIoInputHardware ioHardware, IIoDualInputHardware dualHardware)
            {
                if (ioHardware == null)
                {
                    data1.Inputs[(int)index].Reset();
                }
                else
                {
                    var input = data1.Inputs[(int)index];
                    input.IsEnabled = true;
                    input.InputMode = ioHardware.TargetInputMode;
                    // In complementary dual mode the odd channel of a pair gets its filters
                    // swapped; for example, index 3 takes DebounceOnOff as OffOnFilter while index
                    // 2 takes DebounceOffOn.
                    if ((ioHardware.TargetInputMode == ModuleDefs.InputModes.DualChannelComplementary) && (index%2 == 1))
                    {
                        input.OffOnFilter = ioHardware.DebounceOnOff;
                        input.OnOffFilter = ioHardware.DebounceOffOn;
                    }
                    else
                    {
                        input.OffOnFilter = ioHardware.DebounceOffOn;
                        input.OnOffFilter = ioHardware.DebounceOnOff;
                    }
                    input.Testable = ioHardware.TestConfiguration.UseTestOutput;
                }

                // One discrepancy time is kept per channel pair, in the even channel's slot:
                // indexes 4 and 5 share slot 2, and only index 4 writes it.
                if (index % 2 == 0)
                {
                    ushort i = (ushort)(index / 2);

                    if (dualHardware == null)
                    {
                        data1.InputDiscrepancyTime[i] = 0;
                    }
                    else
                    {
                        // Convert.ToUInt16 throws OverflowException when SyncTime is above 65535.
                        data1.InputDiscrepancyTime[i] = Convert.ToUInt16(dualHardware.SyncTime);
                    }
                }
            }

            public static void CalculateOutput(IoModuleData1 data1, uint index, IIoOutputHardware ioHardware)
            {
                // Fetched before the null check so that both branches can reset it and the log
                // line can print it.
                var fso = data1.FastShutoff[(int)index];
                if (ioHardware == null)
                {
                    data1.Outputs[(int)index].Reset();
                    fso.Reset();
                }
                else
                {
                    data1.Outputs[(int)index].TestPulseOutput = ioHardware.DisableTestPulses;
                    data1.Outputs[(int)index].Mode = ioHardware.OutputMode;
                    data1.Outputs[(int)index].IsEnabled = true;

                    if (ioHardware.PortZones == null)
                    {
                        fso.Reset();
                    }
                    else
                    {
                        // Cleared first so that zones from an earlier calculation do not remain;
                        // each enabled port then sets the zone for its pin's bit position.
                        fso.Reset();
                        foreach (PortZone portZone in ioHardware.PortZones)
                        {
                            var port = portZone.Port;
                            // Disabled ports contribute no zone.
                            if (port.IsEnabled)
                            {
                                fso.SetZoneType(port.IoPin.BitPosition, portZone.Zone);
                            }
                        }
                    }
                }
                Logger.Info("Fast Shut-Off for output channel[{0}] = {1}", index, fso);
            }

            /// <summary>
            /// Overload for the second data block; the bypass flag lives only here and is false
            /// when no hardware is assigned.
            /// </summary>
            public static void CalculateOutput(IoModuleData2 data2, uint index, IIoOutputHardware ioHardware)
            {
                if (ioHardware == null)
                {
                    data2.FastShutOffBypassEnable[(int)index] = false;
                }
                else
                {
                    data2.FastShutOffBypassEnable[(int)index] = ioHardware.FastShutOffBypassEnable;
                }
                Logger.Info("Fast Shut-Off bypass enable for output channel[{0}] = {1}", index, data2.FastShutOffBypassEnable[(int)index]);
            }

            /// <summary>
            /// Reverse of CalculateInput: it copies the filters back and undoes the odd-channel
            /// swap, so a round trip keeps the hardware's values. It does nothing when ioHardware
            /// is null.
            /// </summary>
            public static void GetInput(IoModuleData1 data1, uint index, IIoInputHardware ioHardware, IIoDualInputHardware dualHardware)
            {
                if (ioHardware != null)
                {
                    var input = data1.Inputs[(int)index];

                    if ((ioHardware.TargetInputMode == ModuleDefs.InputModes.DualChannelComplementary) && (index%2 == 1))
                    {
                        ioHardware.DebounceOffOn = input.OnOffFilter;
                        ioHardware.DebounceOnOff = input.OffOnFilter;
                    }
                    else
                    {
                        ioHardware.DebounceOffOn = input.OffOnFilter;
                        ioHardware.DebounceOnOff = input.OnOffFilter;
                    }
                    ioHardware.TestConfiguration.UseTestOutput = input.Testable;

                    // Only the even channel of a pair carries the discrepancy time back into
                    // dualHardware.
                    if (index % 2 == 0 && dualHardware != null)
                    {
                        var i = (ushort)(index / 2);

                        dualHardware.SyncTime = data1.InputDiscrepancyTime[i];
                    }
                }
            }

            /// <summary>
            /// Only the test-pulse flag is read back; mode, enable state and zones are not touched.
            /// </summary>
            public static void GetOutput(IoModuleData1 data1, uint index, IIoOutputHardware ioHardware)
            {
                if (ioHardware != null)
                {
                    ioHardware.DisableTestPulses = data1.Outputs[(int) index].TestPulseOutput;
                }
            }
        }

        /// <summary>
        /// Reduced mapping with no discrepancy, test or fast shut-off handling.
        /// </summary>
        internal static class Unsafe
        {
            #region Static Fields

            private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

            #endregion

            /// <summary>
            /// Works like V2.CalculateInput except that Testable is always cleared and no
            /// discrepancy time is written.
            /// </summary>
            public static void CalculateInput(IoModuleData1 data1, uint index, IIoInputHardware ioHardware)
            {
                if (ioHardware == null)
                {
                    data1.Inputs[(int)index].Reset();
                }
                else
                {
                    var input = data1.Inputs[(int)index];
                    input.IsEnabled = true;
                    input.InputMode = ioHardware.TargetInputMode;
                    input.OffOnFilter = ioHardware.DebounceOffOn;
                    input.OnOffFilter = ioHardware.DebounceOnOff;
                    input.Testable = false;
                }
            }

            public static void CalculateOutput(IoModuleData1 data1, uint index, IIoOutputHardware ioHardware)
            {
                // An index at or past the end of Outputs is shifted back by four and only sets
                // IsConfigurableOEnabled on that entry; for example, index 4 marks Outputs[0].
                // Lower indexes force single-channel mode and are enabled only when hardware is
                // assigned.
                if (index >= data1.Outputs.Length)
                {
                    data1.Outputs[(int)index - 4].IsConfigurableOEnabled = ioHardware != null;
                }
                else
                {
                    data1.Outputs[index].Mode = Output.OutputModes.SingleChannel;
                    data1.Outputs[index].IsEnabled = ioHardware != null;
                }
            }

            /// <summary>
            /// Reads the debounce values back, then forces test output off and hides that option
            /// when the hardware is a ConfigurationItemInputHardware.
            /// </summary>
            public static void GetInput(IoModuleData1 data1, uint index, IIoInputHardware ioHardware)
            {
                if (ioHardware != null)
                {
                    var input = data1.Inputs[(int)index];
                    
                    ioHardware.DebounceOffOn = input.OffOnFilter;
                    ioHardware.DebounceOnOff = input.OnOffFilter;
                    ioHardware.TestConfiguration.UseTestOutput = false;

                    var ioHW = ioHardware as ConfigurationItemInputHardware;
                    if (ioHW != null)
                    {
                        ioHW.IsTestOutputVisible = false;
                    }
                }
            }

            /// <summary>
            /// Reads no target data: test pulses are forced off and hidden whatever the module
            /// holds.
            /// </summary>
            public static void GetOutput(IIoOutputHardware ioHardware)
            {
                if (ioHardware != null)
                {
                    // Always disables pulses
                    ioHardware.DisableTestPulses = true;

                    var ioHW = ioHardware as ConfigurationItemOutputHardware;
                    if (ioHW != null)
                    {
                        ioHW.IsTestPulsesVisible = false;
                    }
                }
            }
        }
        
        #endregion
    }
}
