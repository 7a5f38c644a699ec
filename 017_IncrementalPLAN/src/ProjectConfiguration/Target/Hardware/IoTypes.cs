/*
 * IO area codes are grouped in numbered blocks.
 */
namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
  // The following enums must not change
  public enum IoTypes
  {
    Invalid,

    // Inputs
    InputSdio,
    /// <summary>
    /// Implicit numbering runs from InputSdio = 1 to InputNetSafe = 9.
    /// </summary>
    InputCpu,
    InputCpuFlags,
    InputCpuFSI,
    InputCommon,
    InputGateway1,
    InputGateway2,
    InputNetNonsafe,
    InputNetSafe,

    // Outputs
    OutputSdio = 11,
    /// <summary>
    /// OutputSdio is fixed at 11, so 10 is unused and the outputs run from 11 to 19.
    /// </summary>
    OutputCpu,
    OutputCpuFlags,
    OutputCpuWord,
    OutputCommon,
    OutputGateway1,
    OutputGateway2,
    OutputNetNonsafe,
    OutputNetsafe,

    // Status
    StatusSdio = 21,
    /// <summary>
    /// Status codes run from 21 to 26.
    /// </summary>
    StatusCpu,
    StatusGateway1,
    StatusGateway2,
    StatusNetNonSafe,
    StatusNetSafe,

    // Temporary
    Temporary = 30,
    /// <summary>
    /// Temporary2 is 31.
    /// </summary>
    Temporary2,

    // Group (two bits)
    InputGroup = 62,
    /// <summary>
    /// OutputGroup is 63.
    /// </summary>
    OutputGroup,
  }
}
