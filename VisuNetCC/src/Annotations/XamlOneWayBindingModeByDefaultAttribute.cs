/*
 * Marker attribute with no data for properties or fields only.
 */
namespace VisuNetCC.Annotations {
  using System;

  [AttributeUsageAttribute(AttributeTargets.Property | AttributeTargets.Field)]
  public sealed class XamlOneWayBindingModeByDefaultAttribute : Attribute { }
}
