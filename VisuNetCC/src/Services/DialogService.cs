using DevExpress.Mvvm;
using System.Collections.Generic;

namespace VisuNetCC.Services {
    internal class DialogService : IDialogService {
        /// <summary>
        /// Call DialogService.ShowDialog before main window is created and ((ViewModelBase)DataContext).SetParentViewModel in MainWindow constructor will crash because IDialogService is null. Using InternalDialogService instead.
        /// </summary>
        public IDialogService InternalDialogService {
            get {
                var mainWindow = Infrastructure.IoC.Instance.Get<VisuNetCC.Views.Main.MainWindow>();
                var dialogService = mainWindow.DialogService;
                return dialogService;
            }
        }

        public UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel) {
            return InternalDialogService.ShowDialog(dialogCommands, title, documentType, viewModel, parameter, parentViewModel);
        }
    }
}
