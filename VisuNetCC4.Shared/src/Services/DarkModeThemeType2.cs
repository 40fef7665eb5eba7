/*
 * Theme choice enum whose only member is Light.
 */
namespace VisuNetCC4.Shared.Services
{
    public enum DarkModeThemeType2
    {
        Light
    }
}
