namespace VisuNetCC.Annotations {
  using System;

  /// <summary>Razor attribute. Indicates that the marked parameter is an expression that is being written during MVC view compilation. Extension methods can be tagged with this attribute as well.</summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class RazorWriteMethodParameterAttribute : Attribute { }
}
