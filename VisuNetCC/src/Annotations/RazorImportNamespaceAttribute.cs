/*
 * Repeatable assembly-level attribute that holds one namespace name, so each namespace needs its
 * own instance.
 */
namespace VisuNetCC.Annotations {
  using System;

  /// <summary>Razor attribute. Used to import a namespace.</summary>
  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
  public sealed class RazorImportNamespaceAttribute : Attribute {
    public RazorImportNamespaceAttribute([NotNull] string name) {
      Name = name;
    }

    [NotNull]
    public string Name { get; }
  }
}
