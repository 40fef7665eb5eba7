/*
 * Color depths whose underlying values equal their bit count, so TheBestPossibleColorDepth casts
 * to 32.
 */
using DevExpress.Mvvm;

namespace VisuNetCC.ProfileDialogs.RDP.v12.Enum
{
    public enum RdpColorDepthEnum : int
    {
        TheBestPossibleColorDepth = 32,
        The24bit = 24,
        The16bit = 16,
        The15bit = 15,
        The8bit = 8
    }
}
