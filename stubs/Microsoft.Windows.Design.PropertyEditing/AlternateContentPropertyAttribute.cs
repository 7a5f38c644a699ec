// Stand-in for Microsoft.Windows.Design.PropertyEditing.AlternateContentPropertyAttribute of the Visual Studio
// WPF designer extensibility (no package registry serves it). It only marks a property for the designer;
// the program never reads it. Written from its callers in 023_XControls.
using System;

namespace Microsoft.Windows.Design.PropertyEditing
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AlternateContentPropertyAttribute : Attribute
    {
    }
}
