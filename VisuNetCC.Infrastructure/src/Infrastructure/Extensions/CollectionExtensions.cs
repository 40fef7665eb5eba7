/*
 * Adds the items of a sequence one by one to any collection, in sequence order.
 */
using System.Collections.Generic;

namespace VisuNetCC.Infrastructure.Extensions {
  public static class CollectionExtensions {
    public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items) {
      foreach (var item in items) {
        collection.Add(item);
      }
    }
  }
}
