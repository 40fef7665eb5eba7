/*
 * Repeatable assembly-level attribute that stores one directive string given at construction.
 */
namespace VisuNetCC.Annotations {
  using System;

  /// <summary>Razor attribute. Used to declare @directive-directive.</summary>
  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
  public sealed class RazorDirectiveAttribute : Attribute {
    /// <summary>
    /// AllowMultiple means each directive is declared by its own instance.
    /// </summary>
    public RazorDirectiveAttribute([NotNull] string directive) {
      Directive = directive;
    }

    [NotNull]
    public string Directive { get; }
  }
}
