/*
 * EF Core migration that builds the first SQLite schema of the Db context. Up creates the tables
 * that others point to before devices and users, which hold foreign keys to them. It then adds a
 * unique index on each table's Id and plain indexes on the foreign key columns. Down drops the
 * same nine tables, dependents first. Each key is an autoincrementing INTEGER. SQLite has no
 * boolean or date type, so bool columns are INTEGER and the DateTime column is TEXT.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace VisuNetCC.Db.Migrations
{
	/// <summary>
	/// The first schema: every table of the model but "licenses", which "1.1" adds.
	/// </summary>
	[DbContext(typeof(Db))]
	[Migration("20230524092700_1.0")]
	public class _10 : Migration
	{
		/// <summary>
		/// Order matters here: credentials, offline_data, online_data, device_groups and
		/// user_groups must exist before devices and users, whose foreign keys name them.
		/// </summary>
		protected override void Up(MigrationBuilder migrationBuilder)
		{
			migrationBuilder.CreateTable(name: "credentials", columns: table => new
			{
				Id = table.Column<int>(type: "INTEGER", nullable: false).Annotation("Sqlite:Autoincrement", true),
				AuthenticationMode = table.Column<int>(type: "INTEGER", nullable: false),
				PasswordHash = table.Column<string>(type: "TEXT", nullable: true),
				WindowsPassword = table.Column<string>(type: "TEXT", nullable: true),
				WindowsUserName = table.Column<string>(type: "TEXT", nullable: true),
			}, constraints: table => table.PrimaryKey("PK_credentials", x => x.Id));

			// Dynamic groups have no parent column and no foreign key, and no other table in this
			// schema references them.
			migrationBuilder.CreateTable(name: "device_dynamic_groups", columns: table => new
			{
				Id = table.Column<int>(type: "INTEGER", nullable: false).Annotation("Sqlite:Autoincrement", true),
				Description = table.Column<string>(type: "TEXT", nullable: true),
				Name = table.Column<string>(type: "TEXT", nullable: true),
				ShowOffline = table.Column<bool>(type: "INTEGER", nullable: false),
				ShowOnline = table.Column<bool>(type: "INTEGER", nullable: false),
				ShowOther = table.Column<bool>(type: "INTEGER", nullable: false),
			}, constraints: table => table.PrimaryKey("PK_device_dynamic_groups", x => x.Id));

			// ParentGroup here is a required plain integer, not a foreign key, so the database
			// does not check it against any row.
			migrationBuilder.CreateTable(name: "device_groups", columns: table => new
			{
				Id = table.Column<int>(type: "INTEGER", nullable: false).Annotation("Sqlite:Autoincrement", true),
				Description = table.Column<string>(type: "TEXT", nullable: true),
				Name = table.Column<string>(type: "TEXT", nullable: true),
				ParentGroup = table.Column<int>(type: "INTEGER", nullable: false),
			}, constraints: table => table.PrimaryKey("PK_device_groups", x => x.Id));

			// Every column but Id and IsDirty is nullable; LastSynchronizationTime is a DateTime
			// stored as TEXT.
			migrationBuilder.CreateTable(name: "offline_data", columns: table => new
			{
				Id = table.Column<int>(type: "INTEGER", nullable: false).Annotation("Sqlite:Autoincrement", true),
				IsDirty = table.Column<bool>(type: "INTEGER", nullable: false),
				LastServiceVersion = table.Column<string>(type: "TEXT", nullable: true),
				LastShellVersion = table.Column<string>(type: "TEXT", nullable: true),
				LastSynchronizationTime = table.Column<DateTime>(type: "TEXT", nullable: true),
				OfflineData = table.Column<string>(type: "TEXT", nullable: true),
				UpdatedServiceVersion = table.Column<string>(type: "TEXT", nullable: true),
			}, constraints: table => table.PrimaryKey("PK_offline_data", x => x.Id));

			migrationBuilder.CreateTable(name: "online_data", columns: table => new
			{
				Id = table.Column<int>(type: "INTEGER", nullable: false).Annotation("Sqlite:Autoincrement", true),
				CurrentServiceVersion = table.Column<string>(type: "TEXT", nullable: true),
				OnlineData = table.Column<string>(type: "TEXT", nullable: true),
				RefreshHighPriority = table.Column<bool>(type: "INTEGER", nullable: false),
			}, constraints: table => table.PrimaryKey("PK_online_data", x => x.Id));

			// projects holds only a Version text besides its key.
			migrationBuilder.CreateTable(name: "projects", columns: table => new
			{
				Id = table.Column<int>(type: "INTEGER", nullable: false).Annotation("Sqlite:Autoincrement", true),
				Version = table.Column<string>(type: "TEXT", nullable: true),
			}, constraints: table => table.PrimaryKey("PK_projects", x => x.Id));

			migrationBuilder.CreateTable(name: "user_groups", columns: table => new
			{
				Id = table.Column<int>(type: "INTEGER", nullable: false).Annotation("Sqlite:Autoincrement", true),
				IsAdminUserGroup = table.Column<bool>(type: "INTEGER", nullable: false),
				IsDefaultUserGroup = table.Column<bool>(type: "INTEGER", nullable: false),
				Name = table.Column<string>(type: "TEXT", nullable: true),
				Privileges = table.Column<string>(type: "TEXT", nullable: true),
			}, constraints: table => table.PrimaryKey("PK_user_groups", x => x.Id));

			// A device points to at most one row each of credentials, offline_data, online_data
			// and device_groups. Every reference is nullable, so a device may lack any of them.
			migrationBuilder.CreateTable(name: "devices", columns: table => new
			{
				Id = table.Column<int>(type: "INTEGER", nullable: false).Annotation("Sqlite:Autoincrement", true),
				CertificateThumbprint = table.Column<string>(type: "TEXT", nullable: true),
				CredentialsId = table.Column<int>(type: "INTEGER", nullable: true),
				HostName = table.Column<string>(type: "TEXT", nullable: true),
				LastConnectionMessage = table.Column<string>(type: "TEXT", nullable: true),
				Name = table.Column<string>(type: "TEXT", nullable: true),
				NeverShowCertificateWarningAgain = table.Column<bool>(type: "INTEGER", nullable: false),
				OfflineDataId = table.Column<int>(type: "INTEGER", nullable: true),
				OnlineDataId = table.Column<int>(type: "INTEGER", nullable: true),
				ParentGroupId = table.Column<int>(type: "INTEGER", nullable: true),
				Port = table.Column<int>(type: "INTEGER", nullable: false),
				Status = table.Column<int>(type: "INTEGER", nullable: false),
			}, constraints: table =>
			{
				table.PrimaryKey("PK_devices", x => x.Id);
				// Restrict means a referenced row cannot be deleted while a device still points to
				// it; the device must be removed or its reference cleared first.
				table.ForeignKey("FK_devices_credentials_CredentialsId", x => x.CredentialsId, "credentials", "Id", onDelete: ReferentialAction.Restrict);
				table.ForeignKey("FK_devices_offline_data_OfflineDataId", x => x.OfflineDataId, "offline_data", "Id", onDelete: ReferentialAction.Restrict);
				table.ForeignKey("FK_devices_online_data_OnlineDataId", x => x.OnlineDataId, "online_data", "Id", onDelete: ReferentialAction.Restrict);
				table.ForeignKey("FK_devices_device_groups_ParentGroupId", x => x.ParentGroupId, "device_groups", "Id", onDelete: ReferentialAction.Restrict);
			});

			// A user optionally belongs to a user group through ParentGroupId; UserType is stored
			// as an integer.
			migrationBuilder.CreateTable(name: "users", columns: table => new
			{
				Id = table.Column<int>(type: "INTEGER", nullable: false).Annotation("Sqlite:Autoincrement", true),
				HashedPassword = table.Column<string>(type: "TEXT", nullable: true),
				IsAdminUser = table.Column<bool>(type: "INTEGER", nullable: false),
				IsUsingSingleSignOn = table.Column<bool>(type: "INTEGER", nullable: false),
				ParentGroupId = table.Column<int>(type: "INTEGER", nullable: true),
				SingleSignOnName = table.Column<string>(type: "TEXT", nullable: true),
				UserName = table.Column<string>(type: "TEXT", nullable: true),
				UserType = table.Column<int>(type: "INTEGER", nullable: false),
			}, constraints: table =>
			{
				table.PrimaryKey("PK_users", x => x.Id);
				// Same Restrict rule: a user group cannot be deleted while users still point to
				// it.
				table.ForeignKey("FK_users_user_groups_ParentGroupId", x => x.ParentGroupId, "user_groups", "Id", onDelete: ReferentialAction.Restrict);
			});

			// Each name gives a unique index on Id, named after its table; for example, users
			// gives IX_users_Id.
			foreach (var name in new[] { "credentials", "device_dynamic_groups", "device_groups", "devices", "offline_data", "online_data", "projects", "user_groups", "users" })
			{
				migrationBuilder.CreateIndex(name: $"IX_{name}_Id", table: name, column: "Id", unique: true);
			}

			// Non-unique indexes on the device foreign keys, for example IX_devices_OfflineDataId;
			// being non-unique, they let several devices share one referenced row.
			foreach (var column in new[] { "CredentialsId", "OfflineDataId", "OnlineDataId", "ParentGroupId" })
			{
				migrationBuilder.CreateIndex(name: $"IX_devices_{column}", table: "devices", column: column);
			}

			// The users table gets the matching index on its one foreign key.
			migrationBuilder.CreateIndex(name: "IX_users_ParentGroupId", table: "users", column: "ParentGroupId");
		}

		protected override void Down(MigrationBuilder migrationBuilder)
		{
			// devices and users go first, so no table is still referenced by a foreign key when
			// its turn to be dropped comes.
			foreach (var name in new[] { "devices", "users", "credentials", "device_dynamic_groups", "device_groups", "offline_data", "online_data", "projects", "user_groups" })
			{
				migrationBuilder.DropTable(name: name);
			}
		}
	}
}
