/*
 * Collects every visual descendant of a given type, depth first. A match is added before its own
 * descendants are searched, so nested matches come after their ancestors. The parent itself is
 * never included.
 */
namespace MeldaRo.Gui.Tools
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    internal static class VisualTreeTools
    {
        public static List<T> GetVisualChildCollection<T>( object parent ) where T : DependencyObject
        {
            List<T> logicalCollection = new List<T>();
            GetVisualChildCollection( parent as DependencyObject, logicalCollection );
            return logicalCollection;
        }

        private static void GetVisualChildCollection<T>( DependencyObject parent, List<T> logicalCollection ) where T : DependencyObject
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount( parent );
            for ( int i = 0; i < childrenCount; i++ )
            {
                DependencyObject child = VisualTreeHelper.GetChild( parent, i );

                if ( child is T )
                {
                    logicalCollection.Add( child as T );
                }
                // Recurses into every child, matched or not, so matches nested inside other
                // matches are found too.
                GetVisualChildCollection( child, logicalCollection );
            }
        }
    }
}
