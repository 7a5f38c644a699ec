using System;

namespace MeldaRo.ProjectConfiguration.Interfaces.Logic
{
    /// <summary>
    /// Used to identify some common error situations that can arrise with a function block.
    /// </summary>
    [Flags]
    public enum FunctionBlockErrorTypes
    {
        NoError = 0,
        InputNotConnected = 1,
        JumpLabelUnresolved = 2,
        InvalidParameterization = 4,
        InvalidCustomFunctionBlock = 8,
        InvalidTiming = 16,
        LogMessageIsEmpty = 0x20
    }
}
