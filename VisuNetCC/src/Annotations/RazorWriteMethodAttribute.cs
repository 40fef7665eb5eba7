namespace VisuNetCC.Annotations {
  using System;

  /// <summary>Razor attribute. Indicates that the marked method writes text into the given text writer during MVC view compilation. Extension methods can be tagged with this attribute as well.</summary>
  [AttributeUsage(AttributeTargets.Method)]
  public sealed class RazorWriteMethodAttribute : Attribute { }
}
