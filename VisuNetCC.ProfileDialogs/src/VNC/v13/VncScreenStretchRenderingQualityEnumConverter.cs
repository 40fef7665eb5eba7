/*
 * Lets the generic enum localizer base show VncScreenStretchRenderingQualityEnum values as display
 * text taken from the shared Enums resource manager, under the "ScreenStretchRenderingQuality"
 * prefix.
 */
using VisuNetCC.Resources.RMShell5.VNCClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.VNC.v13
{
	/// <summary>
	/// A <see cref="System.Resources.ResourceManagerTypeConverter"/> for the <see cref="VncScreenStretchRenderingQualityEnum"/>.
	/// </summary>
	internal class VncScreenStretchRenderingQualityEnumConverter : EnumLocalizerTypeConverterBase<VncScreenStretchRenderingQualityEnum>
	{
		protected override System.Resources.ResourceManager ResourceManager => Enums.ResourceManager;

		protected override string Prefix => "ScreenStretchRenderingQuality";
	}
}
