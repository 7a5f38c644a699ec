/*
 * Instantiable RestartBase with no members or setup of its own.
 */
namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class RestartConfig : RestartBase
    {
        public RestartConfig()
        {
        }
    }
}
