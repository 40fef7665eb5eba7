/*
 * Lets the user pick a project file through the open-file dialog service and enter a password.
 * HasError stays true until both a file and a non-blank password are present. The view must call
 * OnViewLoaded before Browse, because the dialog service is fetched there. ProjectFileInfo holds
 * the choice, and ProjectFileInternal shows its full path, or an empty string, refreshed by Browse
 * after each attempt.
 */
using System.IO;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Infrastructure.Exceptions;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Dialogs
{
    [POCOViewModel]
    public class OpenProjectViewModel : ViewModelBase
    {
        /// <summary>
        /// Null until OnViewLoaded runs; Browse uses it without a check.
        /// </summary>
        private IOpenFileDialogService openFileDialogService;

        public static OpenProjectViewModel Create()
        {
            return ViewModelSource<OpenProjectViewModel>.Create();
        }

        [Command]
        public void OnViewLoaded()
        {
            openFileDialogService = GetService<IOpenFileDialogService>();
        }

        [Command]
        public void OnViewUnloaded()
        {
        }

        [Command]
        public void Browse()
        {
            // When a file was already chosen, the dialog reopens in that file's folder.
            if (ProjectFileInfo != null)
            {
                openFileDialogService.InitialDirectory = ProjectFileInfo.DirectoryName;
            }
            openFileDialogService.Filter = "VisuNet CC 6 Project (.pfcc6)|*.pfcc6";
            openFileDialogService.FilterIndex = 1;
            openFileDialogService.Title = "Open Project";
            
            if (openFileDialogService.ShowDialog())
            {
                FileInfo projectFileInfo = new FileInfo(openFileDialogService.File.GetFullName());
                // With no usable name, the selection is cleared and the display refreshed before
                // the exception is thrown, so the view does not keep showing an old path.
                if (projectFileInfo?.FullName == null || string.IsNullOrEmpty(projectFileInfo?.FullName))
                {
                    ProjectFileInfo = null;
                    RaisePropertiesChanged(nameof(ProjectFileInternal));
                    throw new OpenProjectCommandCouldNotGetFileException("Cannot get the file name of the Dialog. File is null");
                }
                ProjectFileInfo = projectFileInfo;
                

            }
            // A cancelled dialog keeps the earlier selection; the change notice is raised either
            // way.
            RaisePropertiesChanged(nameof(ProjectFileInternal));
        }
        public bool CanBrowse()
        {
            return true;
        }

        /// <summary>
        /// Derived from ProjectFileInfo, so it depends on the explicit change notices that Browse
        /// raises.
        /// </summary>
        public virtual string ProjectFileInternal
        {
            get => ProjectFileInfo?.FullName ?? string.Empty;
        }
        public virtual FileInfo ProjectFileInfo { get; set; }

        public virtual string Password { get; set; }

        public virtual bool HasError
        {
            get
            {
                if (ProjectFileInfo == null || string.IsNullOrWhiteSpace(Password))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
