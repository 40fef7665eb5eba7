/*
 * Lets the generic enum localizer base show VncConnectionProxyTypeEnum values as text taken from
 * the shared Enums resource manager, under the "ConnectionProxyType" prefix.
 */
using VisuNetCC.Resources.RMShell5.VNCClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.VNC.v13
{
	/// <summary>
	/// A <see cref="System.Resources.ResourceManagerTypeConverter"/> for the <see cref="VncConnectionProxyTypeEnum"/>.
	/// </summary>
	internal class VncConnectionProxyTypeEnumConverter : EnumLocalizerTypeConverterBase<VncConnectionProxyTypeEnum>
	{
		protected override System.Resources.ResourceManager ResourceManager => Enums.ResourceManager;

		protected override string Prefix => "ConnectionProxyType";
	}
}
