/*
 * Builds a static map from module type to the repository ids registered for that type, by walking
 * the module tree recursively. RepairFactory then uses this map to give a module a valid factory.
 * Init must run before RepairFactory; otherwise the map is empty and nothing is repaired. Every
 * Init call appends to the same map, so walking the same tree twice adds each id again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    public static class HardwareRepairExtension
    {
        public static void Init(IEnumerable<ITreeViewItem> moduleTree)
        {
            // ReSharper disable MethodSupportsCancellation
            foreach (var item in moduleTree)
            {
                var repositoryItem = item as RepositoryItem;
                if(repositoryItem != null)
                {
                    // Ids are grouped by ConfigurationType and kept in visiting order.
                    // RepairFactory later falls back to the first id in each list.
                    if(HardwareIds.ContainsKey(repositoryItem.ConfigurationType))
                        HardwareIds[repositoryItem.ConfigurationType].Add(repositoryItem.Id);
                    else
                        HardwareIds.Add(repositoryItem.ConfigurationType, new List<int>{repositoryItem.Id});
                }
                // Each item is checked against all three kinds independently, and the children of
                // containers and nodes are walked recursively.
                var repositoryItemContainer = item as RepositoryItemContainer;
                if(repositoryItemContainer != null)
                    Init(repositoryItemContainer.Items);
                var repositoryNode = item as RepositoryNode;
                if(repositoryNode != null)
                    Init(repositoryNode.Children);
            }
            // ReSharper restore MethodSupportsCancellation
        }


        /// <summary>
        /// Module types absent from the map are left untouched. A module whose factory is null, or
        /// whose factory id is not listed for its type, gets the factory registered under that
        /// type's first id. Each change is logged as a warning.
        /// </summary>
        internal static void RepairFactory(this IHardwareModule module)
        {
            var moduleType = module.GetType();
            if(HardwareIds.ContainsKey(moduleType))
            {
                var changed = false;
                var factory = ((ICreatedRepositoryItem) module).Factory;
                if(factory == null)
                {
                    Logger.Warn("Module {0} with no factory found", module);
                    changed = true;
                }
                else if(!HardwareIds[moduleType].Contains(factory.Id))
                {
                    Logger.Warn("Module {0} with incorrect factory-Id {1} found", module, factory.Id);
                    changed = true;
                }
                if(changed)
                {
                    ((ICreatedRepositoryItem)module).Factory = (IRepositoryItem) IdRegistry.GetRegisteredItem(HardwareIds[moduleType].First());
                    Logger.Warn("Changed Factory to {0}", ((ICreatedRepositoryItem) module).Factory.Id);
                }
            }
        }


        /// <summary>
        /// Module type to the repository ids found for it by Init, shared by all callers.
        /// </summary>
        static readonly Dictionary<Type, List<int>> HardwareIds = new Dictionary<Type, List<int>>();

        
        static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
