/*
 * Maps each object repository base type to a localized display name, choosing the singular or
 * plural resource string from the plural flag. Because the method extends the BaseType enum,
 * callers write type.GetRessource() or type.GetRessource(true).
 */
using MeldaRo.ObjectRepository;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration
{
    public static class BaseTypesExtensionMethods
    {
        /// <summary>
        /// Returns the resource text for the type, singular by default. For example, BaseType.Input
        /// gives ConfigurationInput, and BaseType.Input with true gives ConfigurationInputs.
        /// </summary>
        public static string GetRessource(this BaseType type, bool plural = false)
        {
            switch (type)
            {
                case BaseType.FunctionBlock:
                    return plural ? Resource.ConfigurationFunctionBlocks : Resource.ConfigurationFunctionBlock;
                case BaseType.GatewayInput:
                    return plural ? Resource.ConfigurationGatewayInputs : Resource.ConfigurationGatewayInputType;
                case BaseType.GatewayOutput:
                    return plural ? Resource.ConfigurationGatewayOutputs : Resource.ConfigurationGatewayOutputType;
                case BaseType.Input:
                    return plural ? Resource.ConfigurationInputs : Resource.ConfigurationInput;
                case BaseType.IoContainer:
                    return plural ? Resource.ConfigurationIoContainers : Resource.ConfigurationIoContainer;
                case BaseType.LogicPage:
                    return plural ? Resource.ConfigurationLogicPages : Resource.ConfigurationLogicPage;
                case BaseType.LogicResult:
                    return plural ? Resource.ConfigurationLogicResults : Resource.ConfigurationLogicResult;
                case BaseType.Module:
                    return plural ? Resource.ConfigurationModules : Resource.ConfigurationModule;
                case BaseType.Output:
                    return plural ? Resource.ConfigurationOutputs : Resource.ConfigurationOutput;
                case BaseType.Port:
                    return plural ? Resource.ConfigurationPorts : Resource.ConfigurationPort;
                // Project has only one resource string, so the plural flag is ignored and both
                // calls return the same text.
                case BaseType.Project:
                    return Resource.ConfigurationProject;
                case BaseType.Station:
                    return plural ? Resource.ConfigurationStations : Resource.ConfigurationStation;
                case BaseType.Gateway:
                    // For Gateway, the plural text comes from the object repository's own resource
                    // set, hence the fully qualified name, while the singular comes from this
                    // assembly's resources.
                    return plural ? global::MeldaRo.ObjectRepository.Resources.Resource.RepositoryGateway : Resource.ConfigurationGateway;
                case BaseType.Cpu:
                    return plural ? Resource.ConfigurationCpuModules : Resource.ConfigurationCpuModule;
                // Any enum value without a case above raises a MeldaRoException instead of
                // returning a string.
                default:
                    throw new MeldaRoException("Type not supported");
            }
        }
    }
}
