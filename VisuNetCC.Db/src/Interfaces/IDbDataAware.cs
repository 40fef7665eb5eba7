namespace VisuNetCC.Db.Interfaces;

/// <summary>
///     A view model that shows data of the database: it reloads it and listens for its change messages.
/// </summary>
public interface IDbDataAware
{
    void RefreshData();

    void RegisterMessages();

    void UnregisterMessages();
}
