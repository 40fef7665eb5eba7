/*
 * Lets the generic enum localizer base show VncEncryptionPluginTypeEnum values as text taken from
 * the shared Enums resource manager, under the "EncryptionPluginType" prefix.
 */
using VisuNetCC.Resources.RMShell5.VNCClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.VNC.v13
{
	/// <summary>
	/// A <see cref="System.Resources.ResourceManagerTypeConverter"/> for the <see cref="VncEncryptionPluginTypeEnum"/>.
	/// </summary>
	internal class VncEncryptionPluginTypeEnumConverter : EnumLocalizerTypeConverterBase<VncEncryptionPluginTypeEnum>
	{
		protected override System.Resources.ResourceManager ResourceManager => Enums.ResourceManager;

		protected override string Prefix => "EncryptionPluginType";
	}
}
