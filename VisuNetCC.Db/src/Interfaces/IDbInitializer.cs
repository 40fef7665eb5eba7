namespace VisuNetCC.Db.Interfaces;

/// <summary>
///     Builds and seeds a new database, or migrates an existing one.
/// </summary>
public interface IDbInitializer
{
    void InitializeDb();

    void MigrateDb();
}
