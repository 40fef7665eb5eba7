/*
 * Repeatable assembly-level attribute that pairs a type name with a field name; both strings are
 * set once in the constructor.
 */
namespace VisuNetCC.Annotations {
  using System;

  /// <summary>Razor attribute. Used to declare @inject-directive.</summary>
  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
  public sealed class RazorInjectionAttribute : Attribute {
    /// <summary>
    /// Both values stay plain strings, and no type lookup happens here.
    /// </summary>
    public RazorInjectionAttribute([NotNull] string type, [NotNull] string fieldName) {
      Type = type;
      FieldName = fieldName;
    }

    [NotNull]
    public string Type { get; }

    [NotNull]
    public string FieldName { get; }
  }
}
