/*
 * Path kinds, declared without data-contract attributes; Invalid is the zero default.
 */
namespace VisuNetServiceContracts
{
    public enum PathTypeEnum
    {
        Invalid,
        Update,
        Wallpaper,
        Logo,
        Rfid
    }
}
