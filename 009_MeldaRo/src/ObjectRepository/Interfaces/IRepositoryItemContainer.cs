/*
 * Declares a holder of repository items that exposes a HasMultipleItems flag alongside the list.
 */
using System.Collections.Generic;

namespace MeldaRo.ObjectRepository.Interfaces
{
    public interface IRepositoryItemContainer
    {
        List<IRepositoryItem> Items { get; }
        bool HasMultipleItems { get; }
    }
}
