using System;
using System.Linq.Expressions;

namespace MeldaRo.Tools
{
    /// <summary>Gets the name of a property from an expression such as <c>() => Name</c>, e.g. to compare it with a changed property.</summary>
    public static class PropertyHelper
    {
        public static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}
