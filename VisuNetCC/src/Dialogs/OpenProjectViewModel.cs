/*
 * Backs the open-project dialog: Browse asks the file dialog service for a .pfcc6 file and stores
 * the choice in ProjectFileInfo, while HasError stays true until both a file and a non-blank
 * password are set. Instances should come from Create, so the generated proxy raises change
 * notices for the virtual properties. OnViewLoaded must run before Browse, as it fetches the file
 * dialog service that Browse uses.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using System.IO;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Exceptions;

namespace VisuNetCC.Dialogs
{
    [POCOViewModel]
    public class OpenProjectViewModel : ViewModelBase
    {
        /// <summary>
        /// Filled in OnViewLoaded and used by each Browse call.
        /// </summary>
        private IOpenFileDialogService openFileDialogService;

        public static OpenProjectViewModel Create()
        {
            return ViewModelSource.Create(() => new OpenProjectViewModel());
        }

        #region "ViewLifecycle"
        [Command]
        public void OnViewLoaded()
        {
            openFileDialogService = GetService<IOpenFileDialogService>();
        }

        [Command]
        public void OnViewUnloaded()
        {
        }

        #endregion

        [Command]
        public void Browse()
        {
            // Starts the dialog in the folder of the current choice, if there is one.
            if (ProjectFileInfo != null)
            {
                openFileDialogService.InitialDirectory = ProjectFileInfo.DirectoryName;
            }

            openFileDialogService.Filter = "VisuNet CC 6 Project (.pfcc6)|*.pfcc6";
            openFileDialogService.FilterIndex = 1;
            openFileDialogService.Title = "Open Project";

            // On cancel ProjectFileInfo keeps its previous value.
            if (openFileDialogService.ShowDialog())
            {
                FileInfo pFileInfo = new FileInfo(DevExpress.Mvvm.FileInfoExtensions.GetFullName(openFileDialogService.File));
                if (pFileInfo == null || pFileInfo.FullName == null || string.IsNullOrEmpty(pFileInfo?.FullName))
                {
                    ProjectFileInfo = null;
                    RaisePropertiesChanged(nameof(ProjectFileInternal));
                    throw new OpenProjectCommandCouldNotGetFileException("Cannot get the file name of the Dialog. File is null");
                }

                ProjectFileInfo = pFileInfo;
            }

            // The proxy notifies only for ProjectFileInfo itself, so the derived path text is
            // refreshed here by hand.
            RaisePropertiesChanged(nameof(ProjectFileInternal));
        }

        public bool CanBrowse()
        {
            return true;
        }

        public virtual string ProjectFileInternal => ProjectFileInfo?.FullName ?? string.Empty;

        public virtual FileInfo ProjectFileInfo { get; set; }

        public virtual string Password { get; set; }

        /// <summary>
        /// True when no file is chosen or the password is null, empty or whitespace only.
        /// </summary>
        public virtual bool HasError
        {
            get
            {
                if(ProjectFileInfo == null || string.IsNullOrWhiteSpace(Password))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
