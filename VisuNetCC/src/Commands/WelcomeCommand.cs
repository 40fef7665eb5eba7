/*
 * Shows the welcome dialog owned by the main window. Once it closes, it runs whichever action the
 * user chose: create a project, open a project with no path given, or reopen the last project. It
 * returns that action's success, or false when no choice was recorded.
 */
using DevExpress.Mvvm;
using VisuNetCC.Dialogs;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;

namespace VisuNetCC.Commands
{
    public class WelcomeCommand
    {
        private readonly OpenProjectCommand openProjectCommand;
        private readonly CreateProjectCommand createProjectCommand;
        private readonly ILastProjectService lastProjectService;

        public WelcomeCommand()
        {
            openProjectCommand   = IoC.Instance.Get<OpenProjectCommand>();
            createProjectCommand = IoC.Instance.Get<CreateProjectCommand>();
            lastProjectService   = IoC.Instance.Get<ILastProjectService>();
        }

        public bool Execute()
        {
            var welcome = new WelcomeDialog();
            var vm = GetViewModel();
            welcome.DataContext = vm;
            welcome.Owner = System.Windows.Application.Current.MainWindow;
            welcome.ShowDialogWindow();
            bool success = false;

            // The flags are checked in this order. If several were set, create wins over open, and
            // open wins over recent.
            if (vm.HasPressedCreateProject) {
                success = createProjectCommand.Execute();
            }
            else if (vm.HasPressedOpenProject) {
                success = openProjectCommand.Execute(null);
            }
            else if (vm.HasPressedOpenRecentProject) {
                success = openProjectCommand.Execute(lastProjectService.GetLastProject());
            }

            return success;
        }

        public virtual WelcomeViewModel GetViewModel()
        {
            return WelcomeViewModel.Create();
        }
    }
}
