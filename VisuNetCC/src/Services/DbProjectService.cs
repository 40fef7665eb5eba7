/*
 * Keeps a working copy of the open project database at cache.db in the user's application-data
 * VisuNetCC folder, and copies it to and from the project file the user chose. Opening copies the
 * project file into the cache and points the database provider at the cache with the password.
 * Creating builds a fresh database in the cache first. Saving copies the cache back over the
 * project file. The openProject field is the shared state: IsProjectLoaded, the save methods and
 * the path getters read it, and each failure path of opening resets it to null. Successful loads
 * and saves broadcast a DbProjectChangedMessage.
 */
using System;
using System.IO;
using System.Linq;
using DevExpress.Mvvm;
using VisuNetCC.Db;
using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Db.Models;

namespace VisuNetCC.Services {
    public class DbProjectService: IDbProjectService {
        /// <summary>
        /// Project file the user works on; null means no project is loaded. Both
        /// ConfigureDbProvider calls here point at cacheProject, not at this file.
        /// </summary>
        private FileInfo openProject;
        /// <summary>
        /// Fixed working database location shared by every project; opening and creating both
        /// delete and replace it.
        /// </summary>
        private readonly FileInfo cacheProject;

        private readonly IDbProvider dbProvider;
        private readonly IDbInitializer dbInitializer;
        private readonly IMessenger messenger;
        private readonly ILastProjectService lastProjectService;
        private readonly ILicenseService licenseService;

        public DbProjectService() {
            dbProvider = IoC.Instance.Get<IDbProvider>();
            dbInitializer = IoC.Instance.Get<IDbInitializer>();
            messenger = IoC.Instance.Get<IMessenger>();
            lastProjectService = IoC.Instance.Get<ILastProjectService>();
            licenseService = IoC.Instance.Get<ILicenseService>();

            var execDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var cacheDir = Path.Combine(execDir, "VisuNetCC");
            cacheProject = new FileInfo(Path.Combine(cacheDir, "cache.db"));
            // File.Copy into the cache fails if its folder is missing, so the folder is created
            // once at construction.
            EnsureCacheDirExist();
        }

        /// <summary>
        /// Save project
        /// </summary>
        public void SaveProject() {
            // Without an open project there is no target file, so the call logs and returns
            // instead of throwing.
            if (!IsProjectLoaded) {
                Log.Error(this, "Could not save project. It is not loaded.");
                return;
            }

            // The database content already lives in the cache, so copying the file is all that
            // saving needs.
            CopyCacheToProject();
            messenger.Send(new DbProjectChangedMessage(openProject.FullName, ProjectChangeType.Saved));
        }

        /// <summary>
        /// Save project as new file
        /// </summary>
        /// <param name="projectFile">Target project file</param>
        /// <param name="overrideExisting">Flag to override existing file</param>
        public void SaveAsProject(FileInfo projectFile, bool overrideExisting) {
            if (!IsProjectLoaded) {
                Log.Error(this, "Could not save as project. It is not loaded.");
                return;
            }

            // The target is deleted only when overwriting is allowed; otherwise the exception
            // leaves openProject and the files unchanged.
            if (File.Exists(projectFile.FullName)) {
                if (overrideExisting) {
                    DeleteIfExist(projectFile.FullName);
                } else {
                    throw new DbProjectServiceOverrideException("Cannot overwrite existing file. User does not allow it.");
                }
            }

            // Switching openProject makes later SaveProject calls write to the new file.
            openProject = projectFile;
            CopyCacheToProject();
            lastProjectService.SetLastProject(openProject.FullName);
            messenger.Send(new DbProjectChangedMessage(openProject.FullName, ProjectChangeType.Saved));
        }

        /// <summary>
        /// Open an existing project with a password
        /// </summary>
        /// <param name="projectFile">Target project file</param>
        /// <param name="projectPassword">Project password</param>
        public void OpenProject(FileInfo projectFile, string projectPassword) {
            // openProject is set before the copy so that CopyProjectToCache can read it; a failed
            // copy resets it.
            openProject = projectFile;
            // If the copy fails, this throws DbProjectServiceProjectDoesNotExistException before
            // the provider is configured.
            CopyProjectToCache();
            // The file is recorded as last project before the password is checked in the try block
            // below.
            lastProjectService.SetLastProject(openProject.FullName);

            dbProvider.ConfigureDbProvider(cacheProject.FullName, projectPassword);

            try {
                dbInitializer.MigrateDb();

                // 💡 NOTE We set the connection status of all devices to unknown because some issues wasn't correctly updated when closing the application
                using (var db = dbProvider.GetDb()) {
                    foreach (DeviceModel device in db.Devices) {
                        if (device.Status != ConnectionStatus.Unknown) {
                            device.Status = ConnectionStatus.Unknown;
                            db.Devices.Update(device);
                        }
                    }

                    // 💡 NOTE Default admin user should have all privileges
                    foreach (var defaultAdminUserGroup in db.UserGroups.Where(x => x.IsAdminUserGroup)) {
                        // Every Privilege enum value is assigned on each open, so values added to
                        // the enum reach admin groups without any data change.
                        defaultAdminUserGroup.Privileges = Enum.GetValues(typeof(Privilege)).Cast<Privilege>().ToList();
                        db.UserGroups.Update(defaultAdminUserGroup);
                    }

                    // One SaveChanges writes both the device status resets and the admin privilege
                    // lists.
                    db.SaveChanges();
                }
            } catch (Microsoft.Data.Sqlite.SqliteException e) {
                // Any SQLite error during migration or the updates is reported as an invalid
                // password.
                Log.Error(this, "Could not open database. Invalid password", e);
                // Reset openProject
                openProject = null;
                // An empty path in a Loaded message tells listeners that no project is loaded
                // after the failure.
                messenger.Send(new DbProjectChangedMessage(string.Empty, ProjectChangeType.Loaded));
                throw new DbProjectServiceInvalidPasswordException("Invalid password", e);
            } catch (Exception e) {
                openProject = null;
                Log.Error(this, "Could not open database.", e);
                messenger.Send(new DbProjectChangedMessage(string.Empty, ProjectChangeType.Loaded));
                throw;
            }

            // Listeners are notified only after migration and the updates succeeded; the license
            // scan then runs against the opened database.
            messenger.Send(new DbProjectChangedMessage(openProject.FullName, ProjectChangeType.Loaded));
            licenseService.ScanForNewLicensesOnAllDevices();
        }

        /// <summary>
        /// Create a new project
        /// </summary>
        /// <param name="projectFile">Target project file</param>
        /// <param name="overrideExisting">Flag to override existing file</param>
        /// <param name="projectPassword">Project password</param>
        public void CreateProject(FileInfo projectFile, bool overrideExisting, string projectPassword) {
            // Check
            if (projectFile == null || projectFile.FullName == null) {
                Log.Error(this, "Could not create project. File Info is invalid.");
                throw new ArgumentNullException(nameof(projectFile), "Invalid project file info.");
            }

            // An empty password is rejected as well as null, so a created project always has a
            // password.
            if (string.IsNullOrEmpty(projectPassword)) {
                Log.Error(this, "Could not create project. Password is invalid.");
                throw new ArgumentNullException(nameof(projectPassword), "Invalid project password.");
            }

            if (File.Exists(projectFile.FullName)) {
                if (overrideExisting) {
                    DeleteIfExist(projectFile.FullName);
                } else {
                    throw new DbProjectServiceOverrideException("Cannot overwrite existing file. User does not allow it.");
                }
            }

            openProject = projectFile;

            // Removing the old cache lets InitializeDb start from no file instead of a previously
            // opened project's data.
            DeleteIfExist(cacheProject.FullName);

            dbProvider.ConfigureDbProvider(cacheProject.FullName, projectPassword);
            dbInitializer.InitializeDb();

            // The new cache is copied out at once, so the project file exists on disk right after
            // creation.
            CopyCacheToProject();
            lastProjectService.SetLastProject(openProject.FullName);

            messenger.Send(new DbProjectChangedMessage(openProject.FullName, ProjectChangeType.Loaded));
        }

        public string GetOpenProjectFilePath() {
            return openProject?.FullName;
        }

        public bool IsProjectLoaded {
            get { return openProject != null; }
        }

        public string GetCacheFilePath() {
            return cacheProject?.FullName;
        }

        private void DeleteIfExist(string filePath) {
            if (File.Exists(filePath)) {
                Log.Debug(this, "Delete existing project file. " + filePath);
                File.Delete(filePath);
            }
        }

        private void CopyCacheToProject() {
            // File.Copy without the overwrite flag throws when the target exists, so the target is
            // deleted first.
            DeleteIfExist(openProject.FullName);
            File.Copy(cacheProject.FullName, openProject.FullName);
        }

        private void CopyProjectToCache() {
            try {
                // Replacing the cache discards unsaved changes of any previously opened project.
                DeleteIfExist(cacheProject.FullName);
                File.Copy(openProject.FullName, cacheProject.FullName);
            } catch (Exception e) {
                Log.Error(this, "Could not copy the project to the cache.", e);
                // The path is captured before openProject is reset so the exception can still name
                // it.
                var projectPath = openProject.FullName;
                openProject = null;
                throw new DbProjectServiceProjectDoesNotExistException("Could not open the project: " + projectPath, e);
            }
        }

        private void EnsureCacheDirExist() {
            // FileInfo.Directory is null for a root path, hence the null check.
            var projectDir = cacheProject?.Directory;

            if (projectDir != null && !projectDir.Exists) {
                Log.Debug(this, "Create Cache dir.");
                Directory.CreateDirectory(projectDir.FullName);
            }
        }


    }
}
