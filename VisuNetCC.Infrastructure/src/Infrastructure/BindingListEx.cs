using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace VisuNetCC.Infrastructure {
  /// <summary>
  /// BindingList that also tells which item is about to be removed, while it is still in the list.
  /// </summary>
  public class BindingListEx<T> : BindingList<T> {
    public event Action<T> BeforeRemove;

    public BindingListEx() {
    }

    /// <summary>
    /// Starts with a copy of the given items; the source list is not wrapped.
    /// </summary>
    public BindingListEx(IEnumerable<T> items) : base(new List<T>(items)) {
    }

    protected override void RemoveItem(int index) {
      BeforeRemove?.Invoke(this[index]);
      base.RemoveItem(index);
    }
  }
}
