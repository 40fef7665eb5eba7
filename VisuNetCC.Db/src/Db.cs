namespace VisuNetCC.Db;

using System;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Models;
using ValueConverter;
using VisuNetServiceContracts;

/// <summary>
///     The Database where all informations are saved to.
///     This is a sqlite database that have and AES-256 encryption.
///     Migrations are supported.
/// </summary>
public class Db : DbContext
{
    /// <summary>
    ///     The connection to sqlite.
    /// </summary>
    private readonly SqliteConnection sqliteConnection;

    /// <summary>
    ///     Initializes a new instance of the <see cref="Db" /> class.
    /// </summary>
    /// <param name="connectionString">The connection string.</param>
    /// <param name="aesKey">The AES key.</param>
    /// <exception cref="System.ArgumentNullException">The connection string is null or empty.</exception>
    public Db(string connectionString, string aesKey)
    {
        // An empty string is rejected here as well as null, so a blank location fails before any
        // connection is opened.
        if (string.IsNullOrEmpty(connectionString))
        {
            throw new ArgumentNullException(nameof(connectionString), "The connection string is null or empty.");
        }

        // Create a new database connection.
        sqliteConnection = new SqliteConnection(connectionString);

        // Open the connection.
        sqliteConnection.Open();

        // Wrap the entire operation in a new SQLCommand.
        using (SqliteCommand command = sqliteConnection.CreateCommand())
        {
            // Execute a command to set the key of the encrypted database.
            command.CommandText = "PRAGMA key = \"x'" + aesKey?.Replace("\"", "\"\"") + "'\";";
            _ = command.ExecuteNonQuery();

            // Set the key iteration count so that SQLCipher makes the internal key generation algorithm
            // harder to brute force.
            command.CommandText = "PRAGMA kdf_iter = \"x'1000'\";";
            _ = command.ExecuteNonQuery();
        }
    }

    /// <summary>
    ///     Gets or sets the table for the saved offline data of all devices.
    ///     The offline data contains all rm-shell information and application certificate information of the device.
    /// </summary>
    public virtual DbSet<DeviceModel> Devices { get; set; }

    /// <summary>
    ///     Gets or sets the table for the saved last online data of all devices.
    ///     The online data contains the <see cref="DeviceOnlineData" /> of the device.
    /// </summary>
    public virtual DbSet<DeviceOnlineModel> OnlineData { get; set; }

    /// <summary>
    ///     Gets or sets the table for the saved last offline data of all devices.
    ///     The offline data contains all rm-shell information and application certificate information of the device.
    /// </summary>
    public virtual DbSet<DeviceOfflineModel> OfflineData { get; set; }

    /// <summary>
    ///     Gets or sets the table for the stored device groups.
    ///     Contains the name, id and id of the parent's device group.
    /// </summary>
    public virtual DbSet<DeviceGroupModel> DeviceGroups { get; set; }

    /// <summary>
    ///     Gets or sets the table of all available dynamic groups that could be applied to the devices.
    /// </summary>
    public virtual DbSet<DeviceDynamicGroupModel> DeviceDynamicGroups { get; set; }

    /// <summary>
    ///     Gets or sets the table for the save credentials of all devices.
    ///     Credentials are a login name and password if active directory or just a password.
    /// </summary>
    public virtual DbSet<CredentialModel> Credentials { get; set; }

    /// <summary>
    ///     Gets or sets the table for the stored users.
    /// </summary>
    public virtual DbSet<UserModel> Users { get; set; }

    /// <summary>
    ///     Gets or sets the table for the stored user groups.
    /// </summary>
    public virtual DbSet<UserGroupModel> UserGroups { get; set; }

    /// <summary>
    ///     Gets or sets the table that contains the project.
    /// </summary>
    public virtual DbSet<ProjectModel> Projects { get; set; }

    /// <summary>
    ///     Gets or sets the table for the saved licenses.
    /// </summary>
    public virtual DbSet<LicenseModel> Licenses { get; set; }

    /// <summary>
    ///     Initializes the sqlite connection things.
    ///     We are using an already created sqlite connection as the key has already been applied to it.
    /// </summary>
    /// <param name="optionsBuilder">The options builder of the EF core.</param>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        => optionsBuilder.UseSqlite(sqliteConnection);

    /// <summary>
    ///     Configures the creation of the database.
    /// </summary>
    /// <param name="modelBuilder">The structure of the database.</param>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Have some tables be primary with an auto Id. And some a secondary with a determined Id.
        _ = modelBuilder.Entity<DeviceModel>(x =>
        {
            // The key and the unique index on Id are declared for every table below, so each table
            // gets its own index on its primary key.
            _ = x.Property(p => p.Id).IsRequired();
            _ = x.HasKey(k => k.Id);
            _ = x.HasIndex(p => p.Id).IsUnique();
            // Table names are fixed here and must stay in step with the existing migrations;
            // renaming one changes the schema that Migrate expects.
            _ = x.ToTable("devices");
        });
        _ = modelBuilder.Entity<DeviceOnlineModel>(x =>
        {
            // Online, offline and the other tables below only declare the key, so their Id follows
            // EF Core's conventions rather than an explicit required setting.
            _ = x.HasKey(k => k.Id);
            _ = x.HasIndex(p => p.Id).IsUnique();
            x.ToTable("online_data");
        });
        _ = modelBuilder.Entity<DeviceOfflineModel>(x =>
        {
            _ = x.HasKey(k => k.Id);
            _ = x.HasIndex(p => p.Id).IsUnique();
            x.ToTable("offline_data");
        });
        _ = modelBuilder.Entity<DeviceGroupModel>(x =>
        {
            _ = x.HasKey(k => k.Id);
            _ = x.HasIndex(p => p.Id).IsUnique();
            x.ToTable("device_groups");
        });
        _ = modelBuilder.Entity<DeviceDynamicGroupModel>(x =>
        {
            _ = x.HasKey(k => k.Id);
            _ = x.HasIndex(p => p.Id).IsUnique();
            x.ToTable("device_dynamic_groups");
        });
        _ = modelBuilder.Entity<UserGroupModel>(x =>
        {
            _ = x.HasKey(k => k.Id);
            _ = x.HasIndex(p => p.Id).IsUnique();
            x.ToTable("user_groups");
        });
        _ = modelBuilder.Entity<UserModel>(x =>
        {
            _ = x.HasKey(k => k.Id);
            _ = x.HasIndex(p => p.Id).IsUnique();
            x.ToTable("users");
        });
        _ = modelBuilder.Entity<ProjectModel>(x =>
        {
            _ = x.HasKey(k => k.Id);
            _ = x.HasIndex(p => p.Id).IsUnique();
            x.ToTable("projects");
        });
        _ = modelBuilder.Entity<CredentialModel>(x =>
        {
            _ = x.HasKey(k => k.Id);
            _ = x.HasIndex(p => p.Id).IsUnique();
            x.ToTable("credentials");
        });
        _ = modelBuilder.Entity<LicenseModel>(x =>
        {
            _ = x.HasKey(k => k.Id);
            _ = x.HasIndex(p => p.Id).IsUnique();
            x.ToTable("licenses");
        });

        // As sqlite sucks and just supports the most basic types, configuration of other types must be made.
        //
        // Enums
        _ = modelBuilder.Entity<CredentialModel>()
            .Property(x => x.AuthenticationMode)
            .HasConversion<int>();

        // Lists
        _ = modelBuilder.Entity<UserGroupModel>()
            .Property(x => x.Privileges)
            .HasConversion<string>(new PrivilegesListValueConverter());

        // XML Strings
        _ = modelBuilder.Entity<DeviceOfflineModel>()
            .Property(x => x.OfflineData)
            .HasConversion<string>(new XmlStringValueConverter<RMShellInformation>());
        // Online and offline data are stored as XML text, so renaming or retyping members of the
        // serialized classes can leave existing rows unreadable.
        _ = modelBuilder.Entity<DeviceOnlineModel>()
            .Property(x => x.OnlineData)
            .HasConversion<string>(new XmlStringValueConverter<DeviceOnlineData>());
    }

    /// <summary>
    ///     Closes the connection to the database.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        sqliteConnection.Dispose();
    }
}
