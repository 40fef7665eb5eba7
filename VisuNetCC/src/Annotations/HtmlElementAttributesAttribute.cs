/*
 * Marker attribute for properties, fields or parameters that can carry an optional name.
 */
namespace VisuNetCC.Annotations {
  using System;

  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
  public sealed class HtmlElementAttributesAttribute : Attribute {
    /// <summary>
    /// Leaves Name null.
    /// </summary>
    public HtmlElementAttributesAttribute() { }
    public HtmlElementAttributesAttribute([NotNull] string name) {
      Name = name;
    }

    [CanBeNull]
    public string Name { get; }
  }
}
