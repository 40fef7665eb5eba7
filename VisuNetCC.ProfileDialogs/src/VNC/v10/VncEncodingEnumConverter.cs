/*
 * Gives the enum localizer base class the VNC client Enums ResourceManager and the prefix
 * VNCEncoding; conversion of VncEncodingEnum happens there.
 */
using System.Resources;
using VisuNetCC.Resources.RMShell5.VNCClient;
using VisuNetCC4.Shared.Localization;

namespace VisuNetCC.ProfileDialogs.VNC.v10
{
    internal class VncEncodingEnumConverter : EnumLocalizerTypeConverterBase<VncEncodingEnum>
    {
        protected override ResourceManager ResourceManager => Enums.ResourceManager;
        protected override string Prefix => "VNCEncoding";
    }
}
