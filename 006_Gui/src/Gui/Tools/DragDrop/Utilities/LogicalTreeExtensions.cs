using System.Linq;
using System.Windows;

namespace MeldaRo.Gui.Tools.DragDrop.Utilities
{
    /// <summary>
    /// Finds descendants of a given type in the logical tree (also where the visual tree is not built yet).
    /// </summary>
    public static class LogicalTreeExtensions
    {
        public static T GetLogicalDescendent<T>(this DependencyObject d) where T : DependencyObject
        {
            foreach (var child in LogicalTreeHelper.GetChildren(d).OfType<DependencyObject>())
            {
                var result = child as T ?? GetLogicalDescendent<T>(child);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }
    }
}
