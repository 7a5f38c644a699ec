/*
 * Builds a repository node from an XML element by turning its direct child elements into children
 * and logs how many were added.
 */
using System;
using System.Linq;

using NLog;

using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ObjectRepository
{
    public sealed class RepositoryNode : RepositoryTreeItem
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal RepositoryNode([NotNull] System.Xml.Linq.XElement rootElement)
            : base(rootElement)
        {
            foreach (var element in rootElement.Elements())
            {
                // Only child elements named "Item" or "Element" become children, compared without
                // a namespace; elements with any other name are ignored.
                if (element.Name == "Item")
                {
                    Children.Add(new RepositoryItem(element));
                }
                if (element.Name == "Element")
                {
                    Children.Add(new RepositoryItemContainer(element));
                }
            }

            Logger.Info("Created Node: {0} with {1} elements", Name, Children.Count);
        }
    }
}
