namespace VisuNetCC.Annotations {
  using System;

  /// <summary>Razor attribute. Indicates that the marked property should be considered as a Razor layout.</summary>
  [AttributeUsage(AttributeTargets.Property)]
  public sealed class RazorLayoutAttribute : Attribute { }
}
