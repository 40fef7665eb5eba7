/*
 * Searches up the WPF visual tree for the nearest ancestor of a given type.
 */
using System.Windows;
using System.Windows.Media;

namespace VisuNetCC.Extensions
{
   public static class DependencyObjectExtension
   {
      /// <summary>
      /// The child itself is never tested. The search starts at its visual parent and recurses
      /// upward, returning null at the root.
      /// </summary>
      public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
      {
         var parentDependencyObject = VisualTreeHelper.GetParent(child);

         if (parentDependencyObject == null)
            return null;

         if (parentDependencyObject is T parent) return parent;

         return parentDependencyObject.FindParent<T>();
      }
   }
}
