/*
 * Fills the current project's station from a hardware scan. Every module that is not marked as "no
 * module" is resolved to a repository item by its module type, major version and the scan's
 * specific options. If no repository item exists for a module, an exception is thrown. Otherwise a
 * new instance is created, its terminal type is set from the module's connectivity, and it is
 * added to the current station in scan order.
 */
using System.Linq;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
namespace MeldaRo.ProjectConfiguration
{
    public static class HardwareScanExtensionMethods
    {
        public static void InitializeProjectFromHardwareScan(this HardwareScan hardwareScan)
        {
            foreach (var hardwareModule in hardwareScan.Modules.Where(hardwareModule => !hardwareModule.TypeCode.IsNoModule))
            {
                // By default the version is the enum name of the module's major version code. A
                // CPU instead uses the construction-level major version from the scan, when that
                // value is not empty.
                string modulMajorVersion = ((ModuleVersionCodeExtensions.ModuleVersion)hardwareModule.VersionCode.ModuleMajorVersion).ToString();
                if (hardwareModule.TypeCode.IsCPU
                    && !string.IsNullOrEmpty(hardwareScan.VersionCodeExtended.ConstructionLevel.MajorVersion))
                {
                    modulMajorVersion = hardwareScan.VersionCodeExtended.ConstructionLevel.MajorVersion;
                }

                IRepositoryItem itemToCreate = Locator.GetService<IRepository>().GetItem(hardwareModule.TypeCode.ModuleType, modulMajorVersion, hardwareScan.VersionCodeExtended.Options.SpecificOptions);
                if (itemToCreate == null)
                {
                    // The message includes the module type together with its major and minor
                    // version codes.
                    throw new MeldaRoException(Resources.Resource.ConfigurationUnsupportedModule, new object[] { hardwareModule.TypeCode.ModuleType.ToString(), hardwareModule.VersionCode.ModuleMajorVersion, hardwareModule.VersionCode.ModuleMinorVersion });
                }
                CreateItem(itemToCreate, hardwareModule);
            }
        }
        private static void CreateItem(IRepositoryItem itemToCreate, HardwareModule hardwareModule)
        {
            ICreatedRepositoryItem createdItem = itemToCreate.NewInstance(true);

            if (createdItem is IHardwareModule)
            {
                (createdItem as IHardwareModule).TerminalType = (hardwareModule.TypeCode.Connectivity == Global.Contracts.TerminalTypes.Screw ? Terminals.ScrewTerminal : Terminals.SpringLoadedTerminal);
            }

            // Items are added to Project.CurrentProject.CurrentStation, so a current project and
            // station must exist before the scan is applied.
            Project.CurrentProject.CurrentStation.AddItem(createdItem as Interfaces.Configuration.IConfigurationItem);
        }
    }
}
