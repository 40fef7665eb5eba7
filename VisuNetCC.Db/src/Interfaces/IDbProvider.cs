namespace VisuNetCC.Db.Interfaces;

using Microsoft.Data.Sqlite;

/// <summary>
///     Gives the <see cref="Db" /> of the open project.
/// </summary>
public interface IDbProvider
{
    /// <summary>
    ///     Gets a value indicating whether a location and a password are set.
    /// </summary>
    bool IsReadyForUse { get; }

    /// <summary>
    ///     Gets the file of the database.
    /// </summary>
    string DbLocation { get; }

    /// <summary>
    ///     Gets the open mode of the database.
    /// </summary>
    SqliteOpenMode DbMode { get; }

    /// <summary>
    ///     Opens a new connection to the database; the caller disposes it.
    /// </summary>
    Db GetDb();

    /// <summary>
    ///     Sets the database file and the password that opens it.
    /// </summary>
    void ConfigureDbProvider(string dbLocation, string dbPassword);

    /// <summary>
    ///     Re-keys the database under the new password, which then opens it.
    /// </summary>
    void RekeyDb(string dbPassword);
}
