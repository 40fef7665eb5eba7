/*
 * Marker attribute with no data that can only be applied to methods.
 */
namespace VisuNetCC.Annotations {
  using System;

  [AttributeUsage(AttributeTargets.Method)]
  public sealed class RazorHelperCommonAttribute : Attribute { }
}
