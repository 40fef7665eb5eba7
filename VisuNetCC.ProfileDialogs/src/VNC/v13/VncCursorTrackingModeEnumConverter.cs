/*
 * Lets the generic enum localizer base show VncCursorTrackingModeEnum values as text taken from
 * the shared Enums resource manager, under the "CursorTrackingMode" prefix.
 */
using VisuNetCC.Resources.RMShell5.VNCClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.VNC.v13
{
	/// <summary>
	/// A <see cref="System.Resources.ResourceManagerTypeConverter"/> for the <see cref="VncCursorTrackingModeEnum"/>.
	/// </summary>
	internal class VncCursorTrackingModeEnumConverter : EnumLocalizerTypeConverterBase<VncCursorTrackingModeEnum>
	{
		protected override System.Resources.ResourceManager ResourceManager => Enums.ResourceManager;

		protected override string Prefix => "CursorTrackingMode";
	}
}
