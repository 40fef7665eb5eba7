/*
 * Shows the welcome dialog over the main window. After ShowDialogWindow returns, it runs the
 * create, open or open-recent project command according to which choice the view model recorded,
 * and returns that command's result. If no choice was recorded, it returns false.
 */
namespace VisuNetCC.Commands
{
    using DevExpress.Mvvm;

    using VisuNetCC.Db.Interfaces;
    using VisuNetCC.Dialogs;
    using VisuNetCC.Infrastructure;
    using VisuNetCC.Infrastructure.Interfaces;

    public class WelcomeCommand
    {
        private readonly OpenProjectCommand openProjectCommand;
        private readonly CreateProjectCommand createProjectCommand;
        private readonly ILastProjectService lastProjectService;

        public WelcomeCommand()
        {
            this.openProjectCommand = IoC.Instance.Get<OpenProjectCommand>();
            this.createProjectCommand = IoC.Instance.Get<CreateProjectCommand>();
            this.lastProjectService = IoC.Instance.Get<ILastProjectService>();
        }

        public bool Execute()
        {
            var dialog = new WelcomeDialog();

            var viewModel = this.GetViewModel();
            dialog.DataContext = viewModel;

            dialog.Owner = System.Windows.Application.Current.MainWindow;
            dialog.ShowDialogWindow();

            // The flags are checked in order, so create wins over open and open wins over recent
            // if more than one is set. Open is called with null, and recent with the last project
            // from ILastProjectService.
            bool done = false;
            if (viewModel.HasPressedCreateProject)
            {
                done = this.createProjectCommand.Execute();
            }
            else if (viewModel.HasPressedOpenProject)
            {
                done = this.openProjectCommand.Execute(null);
            }
            else if (viewModel.HasPressedOpenRecentProject)
            {
                done = this.openProjectCommand.Execute(this.lastProjectService.GetLastProject());
            }

            return done;
        }

        public virtual WelcomeViewModel GetViewModel()
        {
            return WelcomeViewModel.Create();
        }
    }
}
