/*
 * Marks a class with a view type resolved from a type name string; Type is null when Type.GetType
 * cannot find it.
 */
using System;

namespace MeldaRo.ProjectConfiguration
{
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class UserControlViewAttribute : Attribute
    {
        public UserControlViewAttribute(string userControlType)
        {
            Type = Type.GetType(userControlType);
        }

        public Type Type { get; private set; }
    }
}
