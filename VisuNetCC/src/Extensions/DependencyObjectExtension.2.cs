/*
 * Walks up the WPF visual tree from an element to find its nearest ancestor of a given type.
 */
using System.Windows;
using System.Windows.Media;

namespace VisuNetCC.Extensions
{
    /// <summary>
    /// Extends <see cref="DependencyObject"/>
    /// </summary>
    public static class DependencyObjectExtension
    {
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var parentObject = VisualTreeHelper.GetParent(child);

            // Reaching the root without a match returns null; the starting element itself is never
            // tested, only its ancestors.
            if (parentObject == null)
                return null;

            if (parentObject is T parent)
                return parent;

            return FindParent<T>(parentObject);
        }
    }
}
