/*
 * Exposes a node's children as an enumeration. T is covariant, so a provider of a derived type
 * also serves as a provider of its base.
 */
using System.Collections.Generic;

namespace MeldaRo.Tools
{
    public interface IChildrenProvider<out T>
    {
        IEnumerable<T> GetChildren();
    }
}
