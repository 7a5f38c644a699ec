/*
 * Single-query contract: IsWalkable reports whether this node can be walked.
 */
using System.Windows;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IContextPathNode
    {
        bool IsWalkable();
    }
}
