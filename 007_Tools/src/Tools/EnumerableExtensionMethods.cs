using System;
using System.Collections.Generic;

namespace MeldaRo.Tools
{
    public static class EnumerableExtensionMethods
    {
        /// <summary>Carries out the action for every element.</summary>
        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            foreach (T element in collection)
            {
                action(element);
            }
        }
    }
}
