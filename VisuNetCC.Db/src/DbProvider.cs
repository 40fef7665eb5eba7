namespace VisuNetCC.Db;

using System;
using System.Security.Cryptography;
using System.Text;
using Exceptions;
using Infrastructure;
using Interfaces;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using VisuNetCC.Infrastructure.DataTypes;

/// <summary>
///     Provides a factory for the <see cref="Db" />.
/// </summary>
public class DbProvider : IDbProvider
{
    /// <summary>
    ///     The salt for encrypting the password to an aes key.
    /// </summary>
    private static readonly byte[] salt = Encoding.UTF8.GetBytes("SALT-PLACEHOLDER0000000000000000");

    /// <summary>
    ///     Aes key to open the database.
    /// </summary>
    private string aesKey = string.Empty;

    /// <inheritdoc />
    public bool IsReadyForUse => !string.IsNullOrEmpty(aesKey) && !string.IsNullOrEmpty(DbLocation);

    /// <inheritdoc />
    public string DbLocation { get; private set; } = string.Empty;

    /// <inheritdoc />
    public SqliteOpenMode DbMode { get; private set; }

    /// <inheritdoc />
    public Db GetDb()
    {
        // Check if we have ab valid connection string yet.
        if (string.IsNullOrEmpty(DbLocation))
        {
            // Location is checked before the key so the error names the first missing setting.
            Log.Error(this, "Try to get a DbContext without valid connection string. The Location was null or empty.");
            throw new DbInvalidConnectionStringException(
                $"The Db Location is invalid. Mode: {DbMode} DB Location: {DbLocation}");
        }

        if (string.IsNullOrEmpty(aesKey))
        {
            Log.Error(this, "Try to get a DbContext without valid connection string. The password was null or empty.");
            throw new DbInvalidConnectionStringException(
                $"The Db Password is invalid (null or empty). Mode: {DbMode} DB Location: {DbLocation}");
        }

        // Create the connection string.
        var connectionStringBuilder = new SqliteConnectionStringBuilder
        {
            DataSource = DbLocation, Mode = DbMode,
        };

        // Every call opens a new connection and sets the key on it, so callers must dispose each
        // Db they get.
        return new Db(connectionStringBuilder.ConnectionString, aesKey);
    }

    /// <inheritdoc />
    public void ConfigureDbProvider(string dbLocation, string dbPassword)
    {
        // Null and empty are both rejected, which keeps IsReadyForUse false until a valid location
        // is set.
        if (string.IsNullOrEmpty(dbLocation))
        {
            Log.Error(this, "Connection string is null");
            throw new ArgumentNullException(nameof(dbLocation), "The connection string is null.");
        }

        if (string.IsNullOrEmpty(dbPassword))
        {
            Log.Error(this, "Password is null or empty");
            throw new ArgumentNullException(nameof(dbPassword), "The password is null.");
        }

        // DbMode is never set in this class, so it keeps its default value.
        DbLocation = dbLocation;
        var passwordBytes = Encoding.UTF8.GetBytes(dbPassword);
        // The same password and fixed salt always yield the same key, which is what lets an
        // existing database be reopened; 64 derived bytes become an 88 character Base64 string.
        aesKey = GetAESKeyFromPassword(passwordBytes, salt);
    }

    /// <inheritdoc />
    public void RekeyDb(string dbPassword)
    {
        using (var db = GetDb())
        using (var command = db.Database.GetDbConnection().CreateCommand())
        {
            // The key line as Db builds it, the key value quoted by SQLite.
            command.CommandText = "SELECT quote($key);";
            command.Parameters.Add(new SqliteParameter("$key", "x'" + GetAESKeyFromPassword(Encoding.UTF8.GetBytes(dbPassword), salt) + "'"));
            command.CommandText = "PRAGMA rekey = " + command.ExecuteScalar() + ";";
            command.ExecuteNonQuery();
        }

        ConfigureDbProvider(DbLocation, dbPassword);
    }

    /// <summary>
    ///     Generates an AES key from the given password and the salt.
    /// </summary>
    /// <param name="password">The password for the AES key.</param>
    /// <param name="salt">The salt for the AES key generation.</param>
    /// <returns>The generated AES key.</returns>
    private string GetAESKeyFromPassword(byte[] password, byte[] salt)
        => Convert.ToBase64String(new Rfc2898DeriveBytes(password, salt, 10000, HashAlgorithmName.SHA512).GetBytes(64));
}
