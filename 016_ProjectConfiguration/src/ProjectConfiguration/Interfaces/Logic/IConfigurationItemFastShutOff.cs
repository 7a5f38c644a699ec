using MeldaRo.ProjectConfiguration.Target.FunctionBlock;

namespace MeldaRo.ProjectConfiguration.Interfaces.Logic
{
    /// <summary>
    ///   Interface implemented by all FastShutOff Custom function blocks to
    ///   check for validity in the project tree. If a configuration has fast
    ///   shutoff connected the groups of safe hardware must not be used in another
    ///   aspect.
    /// </summary>
    public interface IConfigurationItemFastShutOff
    {
        /// <summary>
        ///   Gets a value indicating whether the fast shutoff has the bypass
        ///   enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the fast shutoff bypass has been enabled; otherwise,
        ///   <c>false</c>. The default is <c>false</c>.
        /// </value>
        bool FastShutOffBypassEnable { get; }
        /// <summary>
        ///   Gets the fast shutoff bypass input that is assigned to the
        ///   bypass. This property is only set if <see
        ///   cref="FastShutOffBypassEnable"/> is <c>true</c>; otherwise, the
        ///   output is <c>null</c>.
        /// </summary>
        /// <value>
        ///   The fast shutoff bypass input that is assigned to the custom
        ///   function block if <see cref="FastShutOffBypassEnable"/> is also
        ///   <c>true</c>; otherwise, <c>null</c>.
        /// </value>
        IoPin FastShutOffBypassOutput { get; }
    }
}
