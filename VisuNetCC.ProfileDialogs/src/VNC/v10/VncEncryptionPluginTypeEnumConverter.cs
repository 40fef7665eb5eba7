/*
 * Supplies the VNC client Enums ResourceManager and the prefix EncryptionPluginType to the enum
 * localizer base, which converts VncEncryptionPluginTypeEnum values.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.VNC.v10
{
    internal class VncEncryptionPluginTypeEnumConverter :EnumLocalizerTypeConverterBase<VncEncryptionPluginTypeEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "EncryptionPluginType";
    }
}
