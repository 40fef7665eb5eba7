/*
 * Declares the proxy kinds, where VPT_NONE is 0 and the default. It binds them to a converter that
 * uses the Enums resources under the ConnectionProxyType prefix.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;

using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.CloneDisplay.v13.Enum
{
    [System.ComponentModel.TypeConverter(typeof(VncConnectionProxyTypeEnumConverter))]
    public enum VncConnectionProxyTypeEnum
    {
        VPT_NONE,
        VPT_SOCKS5,
        VPT_HTTP,
        VPT_ULTRA_REPEATER,
    }

    internal class VncConnectionProxyTypeEnumConverter : EnumLocalizerTypeConverterBase<VncConnectionProxyTypeEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "ConnectionProxyType";
    }
}
