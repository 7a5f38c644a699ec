namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
    /// <summary>
    ///   The gateway places of a station. A gateway's module id tells which one it is: the gateway on the CPU (0) or
    ///   the first (13) or second (14) gateway module; the status pins of the gateway follow from it.
    /// </summary>
    public static class GatewayFactory
    {
        public enum ModuleIdent
        {
            CpuLedAndButtons = 0,
            ContactorFeedbackCircuit = 13,
            PlanningOutputs = 14
        }
    }
}
