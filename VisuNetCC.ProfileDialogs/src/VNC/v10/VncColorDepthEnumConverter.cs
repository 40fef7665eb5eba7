/*
 * Lets the generic enum localizer base show VncColorDepthEnum values as text from the shared Enums
 * resource manager, using the "ColorDepth" prefix.
 */
using VisuNetCC.Resources.RMShell5.VNCClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.VNC.v10
{
	/// <summary>
	/// A <see cref="System.Resources.ResourceManagerTypeConverter"/> for the <see cref="VncColorDepthEnum"/>.
	/// </summary>
	internal class VncColorDepthEnumConverter : EnumLocalizerTypeConverterBase<VncColorDepthEnum>
	{
		protected override System.Resources.ResourceManager ResourceManager => Enums.ResourceManager;

		protected override string Prefix => "ColorDepth";
	}
}
