/*
 * Turns a list of XML elements into one RepositoryItem per element, each inheriting the parent's
 * HelpResourceName, and later asks each of them for a new instance. The resulting array keeps the
 * order of the elements.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using MeldaRo.Tools.Safe;
using Interfaces = MeldaRo.ObjectRepository.Interfaces;

namespace MeldaRo.ObjectRepository
{
    internal sealed class RepositoryItemCollectionFactory
    {
        [NotNull]
        private readonly List<RepositoryItem> myRepositoryItemFactories;

        public RepositoryItemCollectionFactory([NotNull] RepositoryItem parent, [NotNull] IEnumerable<XElement> elements)
        {
            myRepositoryItemFactories = new List<RepositoryItem>();
            foreach (XElement element in elements)
            {
                myRepositoryItemFactories.Add(new RepositoryItem(element) {HelpResourceName = parent.HelpResourceName});
            }
        }

        [NotNull, ItemNotNull]
        public Interfaces.ICreatedRepositoryItem[] CreateInstance()
        {
            // Each call runs NewInstance on every stored item again, so the returned array's
            // length always equals the number of elements given to the constructor.
            return myRepositoryItemFactories.Select(
                repositoryItemFactory => repositoryItemFactory.NewInstance()).ToArray();
        }
    }
}
