/*
 * Adds a licenses table to the SQLite database as migration 1.1 and records the entity model that
 * holds once it is applied. Up creates the table with an auto-incrementing key, an optional link
 * to a row in devices, and two indexes. Down drops the table again. BuildTargetModel describes
 * every entity type, its column types, indexes and relationships as they stand after this step, so
 * it spans all tables and not only the one added here.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace VisuNetCC.Db.Migrations
{
	/// <summary>
	/// The DbContext attribute binds this migration to the Db context, and the Migration id string
	/// orders it among the other migrations of that context.
	/// </summary>
	[DbContext(typeof(Db))]
	[Migration("20230524092752_1.1")]
	public class _11 : Migration
	{
		/// <summary>
		/// Applies the step: a single table creation followed by its two indexes, all named in the
		/// PK_/FK_/IX_ pattern that the target model below repeats.
		/// </summary>
		protected override void Up(MigrationBuilder migrationBuilder)
		{
			// Id is the only required integer column; AssignedDeviceId is nullable, so a license
			// can exist without being assigned to any device, and Key and RMShellVersion may be
			// null.
			migrationBuilder.CreateTable(name: "licenses"
				, columns: table => new { Id = table.Column<int>(nullable: false)
				.Annotation("Sqlite:Autoincrement", value: true), Key = table.Column<string>(nullable: true), Type = table.Column<int>(nullable: false), RMShellVersion = table.Column<string>(nullable: true), AssignedDeviceId = table.Column<int>(nullable: true) }
			, constraints: table => {
				// Primary key on Id; together with the Sqlite:Autoincrement annotation on that
				// column, SQLite hands out ids that are not reused after a row is deleted.
				table.PrimaryKey(name: "PK_licenses", x => x.Id);
				// Restrict asks the database to refuse deleting a devices row while a license
				// still references it, and updates are not cascaded; a null AssignedDeviceId is
				// not checked against devices at all.
				table.ForeignKey(name: "FK_licenses_devices_AssignedDeviceId", column: x => x.AssignedDeviceId, principalTable: "devices", principalColumn: "Id", onUpdate: ReferentialAction.NoAction, onDelete: ReferentialAction.Restrict);
			}
		);

			// Speeds up finding the licenses assigned to a given device, which is the lookup the
			// foreign key implies.
			migrationBuilder.CreateIndex(name: "IX_licenses_AssignedDeviceId", table: "licenses", column: "AssignedDeviceId");

			// Every entity in the target model carries this same unique index on Id, and the
			// licenses table follows that pattern too.
			migrationBuilder.CreateIndex(name: "IX_licenses_Id", table: "licenses", column: "Id", unique: true);
		}
		/// <summary>
		/// Reverts Up. It only needs to drop the table, because dropping a SQLite table also
		/// removes its indexes and its foreign key; any license rows stored by then are lost.
		/// </summary>
		protected override void Down(MigrationBuilder migrationBuilder)
		{
			// Removing licenses does not touch devices, since the foreign key points from licenses
			// to devices and not the other way.
			migrationBuilder.DropTable(name: "licenses");
		}
		/// <summary>
		/// Describes the whole model after this migration, with entity types named by their full
		/// type-name strings rather than CLR types, so the description stays fixed even if the
		/// model classes change later.
		/// </summary>
		protected override void BuildTargetModel(ModelBuilder modelBuilder)
		{
			// Records the Entity Framework Core version that produced this model description.
			modelBuilder.HasAnnotation("ProductVersion", value: "3.1.32");
			modelBuilder.Entity("VisuNetCC.Db.Models.CredentialModel", b => {
				// ValueGeneratedOnAdd marks Id as assigned by the database on insert; every entity
				// below declares its key the same way.
				b.Property<int>(propertyName: "Id").HasColumnType(typeName: "INTEGER").ValueGeneratedOnAdd();
				b.Property<int>(propertyName: "AuthenticationMode").HasColumnType(typeName: "INTEGER");
				b.Property<string>(propertyName: "PasswordHash").HasColumnType(typeName: "TEXT");
				b.Property<string>(propertyName: "WindowsPassword").HasColumnType(typeName: "TEXT");
				b.Property<string>(propertyName: "WindowsUserName").HasColumnType(typeName: "TEXT");
				b.HasKey(propertyNames: new[] { "Id" });
				b.HasIndex(propertyNames: new[] { "Id" }).IsUnique(unique: true);
				b.ToTable(name: "credentials");
			}
		);

			modelBuilder.Entity("VisuNetCC.Db.Models.DeviceDynamicGroupModel", b => {
				b.Property<int>(propertyName: "Id").HasColumnType(typeName: "INTEGER").ValueGeneratedOnAdd();
				b.Property<string>(propertyName: "Description").HasColumnType(typeName: "TEXT");
				b.Property<string>(propertyName: "Name").HasColumnType(typeName: "TEXT");
				// bool properties map to INTEGER columns because SQLite has no boolean type; the
				// provider stores them as 0 or 1.
				b.Property<bool>(propertyName: "ShowOffline").HasColumnType(typeName: "INTEGER");
				b.Property<bool>(propertyName: "ShowOnline").HasColumnType(typeName: "INTEGER");
				b.Property<bool>(propertyName: "ShowOther").HasColumnType(typeName: "INTEGER");
				b.HasKey(propertyNames: new[] { "Id" });
				b.HasIndex(propertyNames: new[] { "Id" }).IsUnique(unique: true);
				b.ToTable(name: "device_dynamic_groups");
			}
		);

			modelBuilder.Entity("VisuNetCC.Db.Models.DeviceGroupModel", b => {
				b.Property<int>(propertyName: "Id").HasColumnType(typeName: "INTEGER").ValueGeneratedOnAdd();
				b.Property<string>(propertyName: "Description").HasColumnType(typeName: "TEXT");
				b.Property<string>(propertyName: "Name").HasColumnType(typeName: "TEXT");
				// ParentGroup here is a plain non-nullable integer with no relationship
				// configured, unlike the ParentGroupId foreign keys on devices and users.
				b.Property<int>(propertyName: "ParentGroup").HasColumnType(typeName: "INTEGER");
				b.HasKey(propertyNames: new[] { "Id" });
				b.HasIndex(propertyNames: new[] { "Id" }).IsUnique(unique: true);
				b.ToTable(name: "device_groups");
			}
		);

			modelBuilder.Entity("VisuNetCC.Db.Models.DeviceModel", b => {
				b.Property<int>(propertyName: "Id").HasColumnType(typeName: "INTEGER").ValueGeneratedOnAdd();
				b.Property<string>(propertyName: "CertificateThumbprint").HasColumnType(typeName: "TEXT");
				// The four nullable int columns in this entity become the foreign keys configured
				// in the relationship pass further down, and each gets its own non-unique index.
				b.Property<int?>(propertyName: "CredentialsId").HasColumnType(typeName: "INTEGER");
				b.Property<string>(propertyName: "HostName").HasColumnType(typeName: "TEXT");
				b.Property<string>(propertyName: "LastConnectionMessage").HasColumnType(typeName: "TEXT");
				b.Property<string>(propertyName: "Name").HasColumnType(typeName: "TEXT");
				b.Property<bool>(propertyName: "NeverShowCertificateWarningAgain").HasColumnType(typeName: "INTEGER");
				b.Property<int?>(propertyName: "OfflineDataId").HasColumnType(typeName: "INTEGER");
				b.Property<int?>(propertyName: "OnlineDataId").HasColumnType(typeName: "INTEGER");
				b.Property<int?>(propertyName: "ParentGroupId").HasColumnType(typeName: "INTEGER");
				b.Property<int>(propertyName: "Port").HasColumnType(typeName: "INTEGER");
				b.Property<int>(propertyName: "Status").HasColumnType(typeName: "INTEGER");
				b.HasKey(propertyNames: new[] { "Id" });
				b.HasIndex(propertyNames: new[] { "CredentialsId" });
				b.HasIndex(propertyNames: new[] { "Id" }).IsUnique(unique: true);
				b.HasIndex(propertyNames: new[] { "OfflineDataId" });
				b.HasIndex(propertyNames: new[] { "OnlineDataId" });
				b.HasIndex(propertyNames: new[] { "ParentGroupId" });
				b.ToTable(name: "devices");
			}
		);

			modelBuilder.Entity("VisuNetCC.Db.Models.DeviceOfflineModel", b => {
				b.Property<int>(propertyName: "Id").HasColumnType(typeName: "INTEGER").ValueGeneratedOnAdd();
				b.Property<bool>(propertyName: "IsDirty").HasColumnType(typeName: "INTEGER");
				b.Property<string>(propertyName: "LastServiceVersion").HasColumnType(typeName: "TEXT");
				b.Property<string>(propertyName: "LastShellVersion").HasColumnType(typeName: "TEXT");
				// The nullable DateTime is stored as TEXT, since the SQLite provider writes date
				// and time values as strings.
				b.Property<DateTime?>(propertyName: "LastSynchronizationTime").HasColumnType(typeName: "TEXT");
				b.Property<string>(propertyName: "OfflineData").HasColumnType(typeName: "TEXT");
				b.Property<string>(propertyName: "UpdatedServiceVersion").HasColumnType(typeName: "TEXT");
				b.HasKey(propertyNames: new[] { "Id" });
				b.HasIndex(propertyNames: new[] { "Id" }).IsUnique(unique: true);
				b.ToTable(name: "offline_data");
			}
		);

			modelBuilder.Entity("VisuNetCC.Db.Models.DeviceOnlineModel", b => {
				b.Property<int>(propertyName: "Id").HasColumnType(typeName: "INTEGER").ValueGeneratedOnAdd();
				b.Property<string>(propertyName: "CurrentServiceVersion").HasColumnType(typeName: "TEXT");
				b.Property<string>(propertyName: "OnlineData").HasColumnType(typeName: "TEXT");
				b.Property<bool>(propertyName: "RefreshHighPriority").HasColumnType(typeName: "INTEGER");
				b.HasKey(propertyNames: new[] { "Id" });
				b.HasIndex(propertyNames: new[] { "Id" }).IsUnique(unique: true);
				b.ToTable(name: "online_data");
			}
		);

			// This entity matches the table that Up creates: the same five columns, the same two
			// indexes and the same table name.
			modelBuilder.Entity("VisuNetCC.Db.Models.LicenseModel", b => {
				b.Property<int>(propertyName: "Id").HasColumnType(typeName: "INTEGER").ValueGeneratedOnAdd();
				b.Property<int?>(propertyName: "AssignedDeviceId").HasColumnType(typeName: "INTEGER");
				b.Property<string>(propertyName: "Key").HasColumnType(typeName: "TEXT");
				b.Property<string>(propertyName: "RMShellVersion").HasColumnType(typeName: "TEXT");
				b.Property<int>(propertyName: "Type").HasColumnType(typeName: "INTEGER");
				b.HasKey(propertyNames: new[] { "Id" });
				b.HasIndex(propertyNames: new[] { "AssignedDeviceId" });
				b.HasIndex(propertyNames: new[] { "Id" }).IsUnique(unique: true);
				b.ToTable(name: "licenses");
			}
		);

			modelBuilder.Entity("VisuNetCC.Db.Models.ProjectModel", b => {
				b.Property<int>(propertyName: "Id").HasColumnType(typeName: "INTEGER").ValueGeneratedOnAdd();
				b.Property<string>(propertyName: "Version").HasColumnType(typeName: "TEXT");
				b.HasKey(propertyNames: new[] { "Id" });
				b.HasIndex(propertyNames: new[] { "Id" }).IsUnique(unique: true);
				b.ToTable(name: "projects");
			}
		);

			modelBuilder.Entity("VisuNetCC.Db.Models.UserGroupModel", b => {
				b.Property<int>(propertyName: "Id").HasColumnType(typeName: "INTEGER").ValueGeneratedOnAdd();
				b.Property<bool>(propertyName: "IsAdminUserGroup").HasColumnType(typeName: "INTEGER");
				b.Property<bool>(propertyName: "IsDefaultUserGroup").HasColumnType(typeName: "INTEGER");
				b.Property<string>(propertyName: "Name").HasColumnType(typeName: "TEXT");
				b.Property<string>(propertyName: "Privileges").HasColumnType(typeName: "TEXT");
				b.HasKey(propertyNames: new[] { "Id" });
				b.HasIndex(propertyNames: new[] { "Id" }).IsUnique(unique: true);
				b.ToTable(name: "user_groups");
			}
		);

			modelBuilder.Entity("VisuNetCC.Db.Models.UserModel", b => {
				b.Property<int>(propertyName: "Id").HasColumnType(typeName: "INTEGER").ValueGeneratedOnAdd();
				b.Property<string>(propertyName: "HashedPassword").HasColumnType(typeName: "TEXT");
				b.Property<bool>(propertyName: "IsAdminUser").HasColumnType(typeName: "INTEGER");
				b.Property<bool>(propertyName: "IsUsingSingleSignOn").HasColumnType(typeName: "INTEGER");
				b.Property<int?>(propertyName: "ParentGroupId").HasColumnType(typeName: "INTEGER");
				b.Property<string>(propertyName: "SingleSignOnName").HasColumnType(typeName: "TEXT");
				b.Property<string>(propertyName: "UserName").HasColumnType(typeName: "TEXT");
				b.Property<int>(propertyName: "UserType").HasColumnType(typeName: "INTEGER");
				b.HasKey(propertyNames: new[] { "Id" });
				b.HasIndex(propertyNames: new[] { "Id" }).IsUnique(unique: true);
				b.HasIndex(propertyNames: new[] { "ParentGroupId" });
				b.ToTable(name: "users");
			}
		);

			// Relationships are set up in a second pass, after every entity type above has been
			// declared by name. Each HasOne...WithMany() has a navigation only on the dependent
			// side; the nullable foreign keys make each link optional.
			modelBuilder.Entity("VisuNetCC.Db.Models.DeviceModel", b => {
				b.HasOne("VisuNetCC.Db.Models.CredentialModel", "Credentials").WithMany().HasForeignKey(new[] { "CredentialsId" });
				b.HasOne("VisuNetCC.Db.Models.DeviceOfflineModel", "OfflineData").WithMany().HasForeignKey(new[] { "OfflineDataId" });
				b.HasOne("VisuNetCC.Db.Models.DeviceOnlineModel", "OnlineData").WithMany().HasForeignKey(new[] { "OnlineDataId" });
				b.HasOne("VisuNetCC.Db.Models.DeviceGroupModel", "ParentGroup").WithMany().HasForeignKey(new[] { "ParentGroupId" });
			}
		);

			modelBuilder.Entity("VisuNetCC.Db.Models.LicenseModel", b => {
				// The same optional link to devices that Up creates as
				// FK_licenses_devices_AssignedDeviceId; AssignedDevice is the navigation name on
				// the license side.
				b.HasOne("VisuNetCC.Db.Models.DeviceModel", "AssignedDevice").WithMany().HasForeignKey(new[] { "AssignedDeviceId" });
			}
		);

			modelBuilder.Entity("VisuNetCC.Db.Models.UserModel", b => {
				// Each user may belong to at most one user group through ParentGroupId, while a
				// group can hold many users and has no navigation back to them.
				b.HasOne("VisuNetCC.Db.Models.UserGroupModel", "ParentGroup").WithMany().HasForeignKey(new[] { "ParentGroupId" });
			}
		);
		}
	}
}
