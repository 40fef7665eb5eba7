namespace VisuNetCC.Db.Models;

/// <summary>
/// The parent is stored as a plain integer id rather than a navigation, so nothing in the model
/// enforces that the id exists.
/// </summary>
public class DeviceGroupModel
{
    /// <summary>
    ///     Gets or sets the id.
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    ///     Gets or sets the name.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    ///     Gets or sets the description.
    /// </summary>
    public string Description { get; set; }

    /// <summary>
    ///     Gets or sets the parent id. Used as object binding is a bit harder.
    /// </summary>
    public int ParentGroup { get; set; }
}
