namespace VisuNetCC.Db;

using System;
using System.Collections.Generic;
using System.Linq;
using Interfaces;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Models;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC4.Shared.Services;

/// <summary>
///     Initializes the database.
///     This is if the database models have changed and we need to migrate them to the new version.
///     This also initializes the db with some data.
/// </summary>
public class DbInitializer : IDbInitializer
{
    /// <summary>
    ///     The database provider. Needed to construct the database connection string for migrating.
    /// </summary>
    private readonly IDbProvider dbProvider;

    /// <summary>
    ///     Initializes a new instance of the <see cref="DbInitializer" /> class.
    ///     Needed for dependency injection.
    /// </summary>
    /// <param name="dbProvider">The database provider.</param>
    public DbInitializer(IDbProvider dbProvider) => this.dbProvider = dbProvider;

    /// <summary>
    ///     Initializes the database.
    ///     Creates a new database if in memory, migrate if there already is a database.
    /// </summary>
    public void InitializeDb()
    {
        using Db db = dbProvider.GetDb();

        // Migration runs first so the tables exist before any seed rows are inserted.
        MigrateDb();
        // Each seed step saves on its own, so a failure part way leaves the earlier rows
        // committed.
        InitProjectModel(db);
        InitDeviceDynamicGroupModel(db);
        InitUserGroups(db);
        // Users must follow the user groups, because the administrator is linked to the admin
        // group found by its flags.
        InitUsers(db);
    }

    /// <summary>
    ///     Migrates the database to the newest version if on "file" mode.
    /// </summary>
    public void MigrateDb()
    {
        using Db db = dbProvider.GetDb();

        switch (dbProvider.DbMode)
        {
            // An in-memory database is built straight from the current model; migrations apply
            // only to file databases.
            case SqliteOpenMode.Memory:
                // If we use an in-memory database, ensure creation.
                _ = db.Database.EnsureCreated();
                _ = db.SaveChanges();
                break;

            default:
                // Migrate applies only pending migrations, so running it on an up-to-date file
                // leaves the schema unchanged.
                db.Database.Migrate();
                _ = db.SaveChanges();
                break;
        }
    }

    /// <summary>
    ///     Adds the project model.
    /// </summary>
    /// <param name="db">The database.</param>
    private void InitProjectModel(Db db)
    {
        // The seed steps add rows without checking for existing ones, so each call of InitializeDb
        // adds another project, three more dynamic groups, two more user groups and another
        // administrator.
        var project = new ProjectModel { Version = "6.0" };

        _ = db.Projects.Add(project);
        _ = db.SaveChanges();
    }

    /// <summary>
    ///     Adds the device dynamic group model.
    /// </summary>
    /// <param name="db">The database.</param>
    private void InitDeviceDynamicGroupModel(Db db)
    {
        var onlineGroup = new DeviceDynamicGroupModel
        {
            Name = "Online Devices",
            Description = "Contains the online devices.",
            ShowOnline = true,
            ShowOffline = false,
            ShowOther = false,
        };

        var offlineGroup = new DeviceDynamicGroupModel
        {
            Name = "Offline Devices",
            Description = "Contains the offline devices.",
            ShowOnline = false,
            ShowOffline = true,
            ShowOther = false,
        };

        var otherGroup = new DeviceDynamicGroupModel
        {
            Name = "Other Devices",
            Description = "Contains devices in another state than online or offline.",
            ShowOnline = false,
            ShowOffline = false,
            ShowOther = true,
        };

        _ = db.DeviceDynamicGroups.Add(onlineGroup);
        _ = db.DeviceDynamicGroups.Add(offlineGroup);
        _ = db.DeviceDynamicGroups.Add(otherGroup);
        _ = db.SaveChanges();
    }

    /// <summary>
    ///     Initializes the user groups.
    /// </summary>
    /// <param name="db">The database.</param>
    private void InitUserGroups(Db db)
    {
        // The admin group is given every value defined in Privilege at seed time; values added to
        // the enum later are not added to stored groups.
        var adminUsers = new UserGroupModel
        {
            IsAdminUserGroup = true,
            IsDefaultUserGroup = true,
            Name = "Administrators",
            Privileges = Enum.GetValues(typeof(Privilege)).Cast<Privilege>().ToList(),
        };

        var defaultUsers = new UserGroupModel
        {
            Name = "Users",
            IsAdminUserGroup = false,
            IsDefaultUserGroup = true,
            Privileges = new List<Privilege>(),
        };

        // Both default groups are saved before InitUsers queries for the admin group.
        _ = db.UserGroups.Add(adminUsers);
        _ = db.UserGroups.Add(defaultUsers);
        _ = db.SaveChanges();
    }

    /// <summary>
    ///     Initializes the users.
    /// </summary>
    /// <param name="db">The database.</param>
    private void InitUsers(Db db)
    {
        // Get the admin user group.
        UserGroupModel? adminUserGroup =
            db.UserGroups.FirstOrDefault(x => x.IsAdminUserGroup && x.IsDefaultUserGroup);

        // ReSharper disable once StringLiteralTypo
        var administrator = new UserModel
        {
            UserName = "Administrator",
            IsUsingSingleSignOn = false,
            UserType = UserType.LocalUser,
            IsAdminUser = true,
            ParentGroup = adminUserGroup,
            HashedPassword = PasswordHashingService.HashPassword(string.Empty),
            SingleSignOnName = string.Empty,
        };

        _ = db.Users.Add(administrator);
        _ = db.SaveChanges();
    }
}
