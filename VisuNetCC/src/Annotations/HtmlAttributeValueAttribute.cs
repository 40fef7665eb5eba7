/*
 * Attribute for properties, fields or parameters that records one name, set at construction and
 * exposed read-only.
 */
namespace VisuNetCC.Annotations {
  using System;

  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
  public sealed class HtmlAttributeValueAttribute : Attribute {
    public HtmlAttributeValueAttribute([NotNull] string name) {
      Name = name;
    }

    [NotNull]
    public string Name { get; }
  }
}
