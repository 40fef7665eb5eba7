/*
 * Repeatable assembly-level attribute that names a base type, optionally tied to a page name;
 * without a page name, PageName stays null.
 */
namespace VisuNetCC.Annotations {
  using System;

  /// <summary>Razor attribute. Used to declare @page-base-type-directive.</summary>
  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
  public sealed class RazorPageBaseTypeAttribute : Attribute {
    public RazorPageBaseTypeAttribute([NotNull] string baseType) {
      BaseType = baseType;
    }

    /// <summary>
    /// pageName has no NotNull mark, so PageName may be null even with this overload.
    /// </summary>
    public RazorPageBaseTypeAttribute([NotNull] string baseType, string pageName) {
      BaseType = baseType;
      PageName = pageName;
    }

    [NotNull]
    public string BaseType { get; }

    [CanBeNull]
    public string PageName { get; }
  }
}
