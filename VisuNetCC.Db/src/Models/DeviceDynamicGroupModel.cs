/*
 * Plain data holder for a named, described group with an integer Id and three independent show
 * flags.
 */
namespace VisuNetCC.Db.Models;

public class DeviceDynamicGroupModel
{
    public int Id { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public bool ShowOnline { get; set; }

    public bool ShowOffline { get; set; }

    public bool ShowOther { get; set; }
}
