/*
 * Flattens a tree of TreeViewItemBase nodes into a lazy sequence that includes the root.
 */
using System.Collections.Generic;
using System.Linq;
using VisuNetCC.DataTypes.Tree;

namespace VisuNetCC.Extensions
{
   public static class TreeExtensions
   {
      public static IEnumerable<TreeViewItemBase> Descendants(this TreeViewItemBase root)
      {
         // An explicit stack gives a depth-first, pre-order walk without recursion. Children are
         // popped in reverse order, so the last child is visited first.
         var nodes = new Stack<TreeViewItemBase>(new[] { root });

         while (nodes.Any())
         {
            var node = nodes.Pop();
            yield return node;

            foreach (var n in node.Items)
            {
               nodes.Push(n);
            }
         }
      }
   }
}
