/*
 * Declares the encryption plugin choices, with EPT_NONE as 0 and the default. The TypeConverter
 * attribute links them to a converter using the EncryptionPluginType-prefixed Enums resources.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;

using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v13.Enum
{
    [System.ComponentModel.TypeConverter(typeof(VncEncryptionPluginTypeEnumConverter))]
    public enum VncEncryptionPluginTypeEnum
    {
        EPT_NONE,
        EPT_MSRC4,
        EPT_SECUREVNC
    }

    internal class VncEncryptionPluginTypeEnumConverter : EnumLocalizerTypeConverterBase<VncEncryptionPluginTypeEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "EncryptionPluginType";
    }
}
