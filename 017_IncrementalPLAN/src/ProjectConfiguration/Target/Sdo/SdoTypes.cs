/*
 * Numeric identifiers for SDO objects. The System import provides the Obsolete attribute.
 */
using System;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
  // The following enums must not change
  public enum SdoTypes
  {
    Unkown = 0,

    ModuleTypeCode = 6,

    SerialNumber = 10,

    /// <summary>
    /// Implicit values follow 10, so ModuleVersionCode is 11 and HardwareVersionAndSoftwareCrc is
    /// 12.
    /// </summary>
    ModuleVersionCode,

    HardwareVersionAndSoftwareCrc,

    Control = 17, // Start,Stop

    SystemOperatingState = 35,

    ForceEnable = 38,

    /// <summary>
    /// ForceValue is 39, and SdCardInfo is 42.
    /// </summary>
    ForceValue,

    CommandErrorDescription,

    ModuleVersionCodeExtended,

    SdCardInfo,

    OnlineDataTempVector = 48,

    /// <summary>
    /// OnlineData is 49.
    /// </summary>
    OnlineData,

    TargetUsersData = 54,

    Login,

    TargetTime,

    MacAddress = 60,

    Multicast,

    VerifyConfiguration = 70,

    GatewayDeviceInfo = 99,

    GatewayDeviceConfig = 101,

    LedMonitorStation = 123,

    /// <summary>
    /// Members after 500 are implicit: ProjectConfigHash 501 through KeysecResponse 510.
    /// </summary>
    ProjectConfig = 500,

    /// <summary>
    /// Obsolete members keep their slots. Removing one would renumber every later member, for
    /// example LogDelete (508). The compiler warns when code uses them.
    /// </summary>
    [Obsolete]
    ProjectConfigHash,

    ProjectConfigMetaData,

    CommunicationConfig,

    [Obsolete]
    CommunicationConfigHash,

    CommunicationConfigMetaData,

    DiagnosisDataFull,

    DiagnosisDataIncremental,

    LogDelete,

    KeysecChallenge,

    KeysecResponse
  }
}
