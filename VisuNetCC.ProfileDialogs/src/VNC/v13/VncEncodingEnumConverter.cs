/*
 * Lets the generic enum localizer base show VncEncodingEnum values as text from the shared Enums
 * resource manager, using the "VNCEncoding" prefix.
 */
using VisuNetCC.Resources.RMShell5.VNCClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.VNC.v13
{
	/// <summary>
	/// A <see cref="System.Resources.ResourceManagerTypeConverter"/> for the <see cref="VncEncodingEnum"/>.
	/// </summary>
	internal class VncEncodingEnumConverter : EnumLocalizerTypeConverterBase<VncEncodingEnum>
	{
		protected override System.Resources.ResourceManager ResourceManager => Enums.ResourceManager;

		protected override string Prefix => "VNCEncoding";
	}
}
