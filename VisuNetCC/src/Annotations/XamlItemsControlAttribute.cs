namespace VisuNetCC.Annotations {
  using System;

  /// <summary>XAML attribute. Indicates that the marked type is custom item container.</summary>
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class XamlItemsControlAttribute : Attribute { }

  /// <summary>XAML attribute. Indicates that the marked property is an item container, and the specified property is bindable target of container items.</summary>
  [AttributeUsage(AttributeTargets.Property)]
  public sealed class XamlItemBindingOfItemsControlAttribute : Attribute { }
}
