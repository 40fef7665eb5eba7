/*
 * Backs the save-as dialog: the constructor proposes a free file name in the user's documents
 * folder, and Browse lets the user pick a .pfcc6 target through the save file dialog service,
 * storing it in ProjectFileInfo. HasError is true while no target is set. Create builds the
 * generated proxy that raises change notices for the virtual properties, and OnViewLoaded must run
 * before Browse to fetch the service.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using System;
using System.IO;
using System.Windows.Automation;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Exceptions;

namespace VisuNetCC.Dialogs
{
    [POCOViewModel]
    public class SaveAsProjectViewModel : ViewModelBase
    {
        private ISaveFileDialogService saveFileDialogService;

        public static SaveAsProjectViewModel Create()
        {
            return ViewModelSource.Create(() => new SaveAsProjectViewModel());
        }

        public SaveAsProjectViewModel()
        {
            SetDefaultProjectPath();
        }

        #region "ViewLifecycle"
        [Command]
        public void OnViewLoaded()
        {
            saveFileDialogService = GetService<ISaveFileDialogService>();
        }

        [Command]
        public void OnViewUnloaded()
        {
        }

        #endregion
        [Command]
        public void Browse()
        {
            saveFileDialogService.Filter = "VisuNet CC 6 Project (.pfcc6)|*.pfcc6";
            saveFileDialogService.FilterIndex = 1;
            saveFileDialogService.Title = "Save As Project";
            saveFileDialogService.DefaultExt = "pfcc6";
            saveFileDialogService.DefaultFileName = "New Project";
            // When a target is already set, the dialog opens in its folder with its name
            // prefilled, overriding the default name set above.
            if (ProjectFileInfo != null)
            {
                saveFileDialogService.InitialDirectory = ProjectFileInfo.DirectoryName;
                saveFileDialogService.DefaultFileName = ProjectFileInfo.Name;
            }

            if (saveFileDialogService.ShowDialog(null, (IFileInfo)null))
            {
                FileInfo pFileInfo = new FileInfo(DevExpress.Mvvm.FileInfoExtensions.GetFullName(saveFileDialogService.File));
                if (pFileInfo == null || pFileInfo.FullName == null || string.IsNullOrEmpty(pFileInfo?.FullName))
                {
                    ProjectFileInfo = null;
                    RaisePropertiesChanged(nameof(ProjectFileInternal));
                    throw new CreateProjectCommandCouldNotGetFileException("Cannot get the file name of the Dialog. File is null");
                }

                ProjectFileInfo = pFileInfo;
            }
            else
            {
                Log.Debug(this, "Do not create Project.");
                // Cancelling clears the target, so HasError turns true.
                ProjectFileInfo = null;
            }

            // ProjectFileInternal is derived, so its change is raised manually for the view.
            RaisePropertiesChanged(nameof(ProjectFileInternal));
        }

        public bool CanBrowse()
        {
            return true;
        }

        public virtual string ProjectFileInternal => ProjectFileInfo?.FullName ?? string.Empty;

        public virtual FileInfo ProjectFileInfo { get; set; }

        public virtual bool HasError
        {
            get
            {
                if(ProjectFileInfo == null)
                {
                    return true;
                }
                return false;
            }
        }

        private void SetDefaultProjectPath()
        {
            try
            {
                string pFileName = null;

                // Tries New Project(0).pfcc6 through New Project(99).pfcc6 and takes the first
                // that does not exist; for example, if (0) and (1) exist, (2) is chosen.
                for(int i = 0; i < 100; i++)
                {
                    string pPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), $"New Project({i}).pfcc6");
                    if (!File.Exists(pPath))
                    {
                        pFileName = pPath;
                        break;
                    }
                }

                // If all 100 names are taken, ProjectFileInfo stays null and HasError reports
                // true.
                if (pFileName != null)
                {
                    ProjectFileInfo = new FileInfo(pFileName);
                }
            }
            catch(Exception e)
            {
                Log.Error(this, "Could not set the default Project Path.", e);
            }

             
        }
    }


}
