/*
 * Marker attribute with no data that applies only to properties and fields.
 */
namespace VisuNetCC.Annotations {
  using System;

  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
  public sealed class XamlTwoWayBindingModeByDefaultAttribute : Attribute { }
}
