using System.Collections.Generic;
using System.Linq;
using VisuNetCC.DataTypes.Tree;

namespace VisuNetCC.Extensions;

/// <summary>
/// Provides extension methods for tree-related structures.
/// </summary>
public static class TreeExtensions
{
    /// <summary>
    /// Returns the given node and all of its descendants.
    /// </summary>
    public static IEnumerable<TreeViewItemBase> Descendants(this TreeViewItemBase root)
    {
        // Depth-first and pre-order using an explicit stack, so deep trees need no recursion.
        // Children are pushed in order and therefore come out last child first. Nodes are produced
        // lazily as the caller enumerates.
        var nodes = new Stack<TreeViewItemBase>(new []{root});
        while (nodes.Any())
        {
            var node = nodes.Pop();
            yield return node;
            foreach (var n in node.Items) nodes.Push(n);
        }
    }
}
