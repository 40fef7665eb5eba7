/*
 * Chooses where a project will be saved. On construction it proposes a free "New Project(n).pfcc6"
 * path in the user's personal folder. Browse then opens the save-file dialog, seeded from the
 * current choice, and stores the result in ProjectFileInfo. OnViewLoaded must run before Browse so
 * that the dialog service exists. HasError is true while no path is chosen, and
 * ProjectFileInternal shows the path as text, refreshed by Browse.
 */
using System;
using System.IO;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Dialogs
{
    [POCOViewModel]
    public class SaveAsProjectViewModel : ViewModelBase
    {
        /// <summary>
        /// Null until OnViewLoaded runs; Browse uses it without a check.
        /// </summary>
        private ISaveFileDialogService saveFileDialogService;

        public static SaveAsProjectViewModel Create()
        {
            return ViewModelSource<SaveAsProjectViewModel>.Create();
        }

        public SaveAsProjectViewModel()
        {
            SetDefaultProjectPath();
        }

        [Command]
        public void OnViewLoaded()
        {
            saveFileDialogService = GetService<ISaveFileDialogService>();
        }
        [Command]
        public void OnViewUnloaded()
        {
        }

        [Command]
        public void Browse()
        {
            saveFileDialogService.Filter = "VisuNet CC 6 Project (.pfcc6)|*.pfcc6";
            saveFileDialogService.FilterIndex = 1;
            saveFileDialogService.Title = "Save As Project";

            // With no current file the dialog suggests "New Project". With one, it opens in that
            // file's folder and suggests that file's name.
            saveFileDialogService.DefaultExt = "pfcc6";
            saveFileDialogService.DefaultFileName = "New Project";
            if (ProjectFileInfo != null)
            {
                saveFileDialogService.InitialDirectory = ProjectFileInfo.DirectoryName;
                saveFileDialogService.DefaultFileName = ProjectFileInfo.Name;
            }

            if (saveFileDialogService.ShowDialog())
            {
                FileInfo projectFileInfo = new FileInfo(saveFileDialogService.File.GetFullName());

                // With an empty name, the choice is cleared and the display refreshed before
                // throwing, so no stale path stays visible.
                if (projectFileInfo?.FullName == null || string.IsNullOrEmpty(projectFileInfo?.FullName))
                {
                    ProjectFileInfo = null;
                    RaisePropertiesChanged(nameof(ProjectFileInternal));

                    throw new CreateProjectCommandCouldNotGetFileException("Cannot get the file name of the Dialog. File is null");
                }
                ProjectFileInfo = projectFileInfo;
            }
            else
            {
                Log.Debug(this, "Do not create Project.");
                // Cancelling drops even the default path set by the constructor, so HasError
                // becomes true.
                ProjectFileInfo = null;
            }

            RaisePropertiesChanged(nameof(ProjectFileInternal));
        }

        public bool CanBrowse()
        {
            return true;
        }

        public virtual string ProjectFileInternal
        {
            get => ProjectFileInfo?.FullName ?? string.Empty;

        }

        public virtual FileInfo ProjectFileInfo { get; set; }


        public virtual bool HasError
        {
            get
            {
                if (ProjectFileInfo == null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Tries New Project(0) through New Project(99) and takes the first that does not exist.
        /// For example, when (0) and (1) exist, New Project(2).pfcc6 is chosen. If all 100 exist,
        /// ProjectFileInfo stays null.
        /// </summary>
        private void SetDefaultProjectPath()
        {
            try
            {
                string fileName = null;
                for (int i = 0; i < 100; ++i)
                {
                    string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                        string.Format("New Project({0}).pfcc6", i));

                    if (!File.Exists(filePath))
                    {
                        fileName = filePath;
                        break;
                    }
                }

                if (fileName != null)
                {
                    // Runs from the constructor, before any view or dialog service is attached.
                    ProjectFileInfo = new FileInfo(fileName);
                }
            }
            catch (Exception exception)
            {
                // Failures in the folder lookup or file checks are logged and leave
                // ProjectFileInfo unset.
                Log.Error(this, "Could not set the default Project Path.", exception);
            }
        }
    }
}
