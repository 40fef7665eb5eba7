namespace VisuNetCC.Models
{
    /// <summary>
    /// Helpers for profile settings; the clone wizard imports it with <c>using static</c> and uses
    /// none of its members yet.
    /// </summary>
    public static class ProfileSettingsHelper
    {
    }
}
