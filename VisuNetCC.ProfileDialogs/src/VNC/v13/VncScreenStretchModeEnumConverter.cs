/*
 * Lets the generic enum localizer base show VncScreenStretchModeEnum values as text taken from the
 * shared Enums resource manager, under the "ScreenStretchMode" prefix.
 */
using VisuNetCC.Resources.RMShell5.VNCClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.VNC.v13
{
	/// <summary>
	/// A <see cref="System.Resources.ResourceManagerTypeConverter"/> for the <see cref="VncScreenStretchModeEnum"/>.
	/// </summary>
	internal class VncScreenStretchModeEnumConverter : EnumLocalizerTypeConverterBase<VncScreenStretchModeEnum>
	{
		protected override System.Resources.ResourceManager ResourceManager => Enums.ResourceManager;

		protected override string Prefix => "ScreenStretchMode";
	}
}
