using DevExpress.Mvvm;
using System.Collections.Generic;

namespace VisuNetCC.Services {
    /// <summary>
    /// The main window's resizable dialog service, for view models that are not in the main window's tree (as DialogService does for the plain one).
    /// </summary>
    internal class DialogServiceResizable : IDialogService {
        public IDialogService InternalDialogService {
            get {
                var mainWindow = Infrastructure.IoC.Instance.Get<VisuNetCC.Views.Main.MainWindow>();
                return mainWindow.DialogServiceResizable;
            }
        }

        public UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel) {
            return InternalDialogService.ShowDialog(dialogCommands, title, documentType, viewModel, parameter, parentViewModel);
        }
    }
}
