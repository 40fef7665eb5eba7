/*
 * Backs a welcome dialog that offers three choices: create a project, open one, or open the most
 * recent one. Each choice sets its own HasPressed flag and closes the window through the
 * current-window service, so the flags are the dialog's only result. The recent project comes from
 * the last-project service when the view model is built.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetCC.Infrastructure.Helper;

namespace VisuNetCC.Dialogs
{
    [POCOViewModel]
    public class WelcomeViewModel : ViewModelBase
    {
        private readonly ILastProjectService lastProjectService;

        public virtual string RecentProjectPath { get; set; } = string.Empty;

        public virtual string RecentProjectToolTip { get; set; } = string.Empty;

        public static WelcomeViewModel Create()
        {
            // ViewModelSource builds the POCO subclass, which gives the virtual properties change
            // notification.
            return ViewModelSource.Create<WelcomeViewModel>();
        }

        public WelcomeViewModel()
        {
            // Resolved from the global IoC container rather than injected.
            this.lastProjectService = VisuNetCC.Infrastructure.IoC.Instance.Get<ILastProjectService>();
            var recentProject = this.lastProjectService.GetLastProject();
            // The tooltip keeps the full path, while the shown text is shortened by
            // PathHelper.TrimPath.
            this.RecentProjectToolTip = recentProject;
            this.RecentProjectPath = PathHelper.TrimPath(recentProject, 24, 3);
        }

        [Command]
        public void OnViewLoaded()
        {
            
        }

        [Command]
        public void OnViewUnloaded()
        {
            
        }
        
        [Command]
        public void CreateProject()
        {
            this.HasPressedCreateProject = true;
            this.CloseWindow();
        }

        public bool CanCreateProject()
        {
            return true;
        }


        [Command]
        public void OpenProject()
        {
            this.HasPressedOpenProject = true;
            this.CloseWindow();
        }

        public bool CanOpenProject()
        {
            return true;
        }


        [Command]
        public void OpenRecentProject()
        {
            this.HasPressedOpenRecentProject = true;
            this.CloseWindow();
        }

        public bool CanOpenRecentProject()
        {
            // Disabled when no recent project path is known.
            return !string.IsNullOrEmpty(this.RecentProjectPath);
        }

        public bool HasPressedCreateProject { get; private set; } = false;

        public bool HasPressedOpenProject { get; private set; } = false;

        public bool HasPressedOpenRecentProject { get; private set; } = false;

        public void CloseWindow()
        {
            // Does nothing when no window service is attached.
            this.GetService<ICurrentWindowService>()?.Close();
        }
    }
}
