/*
 * Holds one changelog line for a device: its name, entry text and version range, each defaulting
 * to an empty string.
 */
namespace VisuNetCC.Wizards.General.Models
{
    public class ConvertChangelogItem
    {
        public string DeviceName { get; set; } = string.Empty;

        public string ChangelogEntry { get; set; } = string.Empty;

        public string FromToVersion { get; set; } = string.Empty;
    }
}
