/*
 * Lets the generic enum localizer base show VncCursorModeEnum values as text from the shared Enums
 * resource manager, using the "CursorMode" prefix.
 */
using VisuNetCC.Resources.RMShell5.VNCClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.VNC.v10
{
	/// <summary>
	/// A <see cref="System.Resources.ResourceManagerTypeConverter"/> for the <see cref="VncCursorModeEnum"/>.
	/// </summary>
	internal class VncCursorModeEnumConverter : EnumLocalizerTypeConverterBase<VncCursorModeEnum>
	{
		protected override System.Resources.ResourceManager ResourceManager => Enums.ResourceManager;

		protected override string Prefix => "CursorMode";
	}
}
