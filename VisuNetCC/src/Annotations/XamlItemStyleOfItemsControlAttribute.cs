namespace VisuNetCC.Annotations {
  using System;

  /// <summary>XAML attribute. Indicates that the marked property is an item container, and specified property is item style for container items.</summary>
  [AttributeUsage(AttributeTargets.Property)]
  public sealed class XamlItemStyleOfItemsControlAttribute : Attribute { }
}
