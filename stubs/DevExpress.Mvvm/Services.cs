// Stand-in for DevExpress MVVM (service interfaces and their extensions), written from the program's callers alone.
// The enum values follow the numbering of the matching WPF message box enums, so the WPF part can cast.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace DevExpress.Mvvm
{
    public enum MessageButton { OK = 0, OKCancel = 1, YesNoCancel = 3, YesNo = 4 }

    public enum MessageIcon { None = 0, Error = 16, Question = 32, Warning = 48, Information = 64 }

    public enum MessageResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

    public interface IMessageBoxService
    {
        MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult = MessageResult.None);
    }

    public static class MessageBoxServiceExtensions
    {
        public static MessageResult ShowMessage(this IMessageBoxService service, string messageBoxText, string caption, MessageButton button,
            MessageIcon icon = MessageIcon.None, MessageResult defaultResult = MessageResult.None)
        {
            return service.Show(messageBoxText, caption, button, icon, defaultResult);
        }
    }

    public interface IDialogService
    {
        UICommand ShowDialog(IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel, object parameter, object parentViewModel);
    }

    public static class DialogServiceExtensions
    {
        public static UICommand ShowDialog(this IDialogService service, IEnumerable<UICommand> dialogCommands, string title, string documentType, object viewModel)
        {
            return service.ShowDialog(dialogCommands, title, documentType, viewModel, null, null);
        }

        // Some callers name the view "viewName" and hand their view model over as "parameter".
        public static UICommand ShowDialog(this IDialogService service, IEnumerable<UICommand> dialogCommands, string title, string viewName,
            object viewModel = null, object parameter = null)
        {
            return service.ShowDialog(dialogCommands, title, viewName, viewModel, parameter, null);
        }

        public static UICommand ShowDialog(this IDialogService service, IEnumerable<UICommand> dialogCommands, string title, object viewModel)
        {
            return service.ShowDialog(dialogCommands, title, null, viewModel, null, null);
        }

        // Buttons for the MessageButton choice; the clicked one's Id is the MessageResult.
        public static MessageResult ShowDialog(this IDialogService service, MessageButton dialogButtons, string title, string documentType, object viewModel)
        {
            var results = dialogButtons == MessageButton.OK ? new[] { MessageResult.OK }
                : dialogButtons == MessageButton.OKCancel ? new[] { MessageResult.OK, MessageResult.Cancel }
                : dialogButtons == MessageButton.YesNo ? new[] { MessageResult.Yes, MessageResult.No }
                : new[] { MessageResult.Yes, MessageResult.No, MessageResult.Cancel };
            var commands = results.Select((r, i) => new UICommand
            {
                Id = r,
                Caption = r.ToString(),
                IsDefault = i == 0,
                IsCancel = r == MessageResult.Cancel || (r == MessageResult.No && dialogButtons == MessageButton.YesNo)
            }).ToList();
            return service.ShowDialog(commands, title, documentType, viewModel, null, null)?.Id as MessageResult? ?? MessageResult.None;
        }
    }

    public interface IDocument
    {
        object Id { get; set; }
        object Title { get; set; }
        void Show();
    }

    public interface IDocumentOwner
    {
    }

    public interface IDocumentContent
    {
        IDocumentOwner DocumentOwner { get; set; }
        object Title { get; }
        void OnClose(CancelEventArgs e);
        void OnDestroy();
    }

    // How a dialog of the dialog service ends, as the program's view models expect: a button runs its command with a
    // CancelEventArgs and, unless that cancels, closes the dialog; the view model (IDocumentContent) may keep it open in
    // OnClose; a close without a button answers as the cancel command; OnDestroy follows the close.
    public class DialogCourse
    {
        private readonly IEnumerable<UICommand> commands;
        private readonly IDocumentContent content;
        private UICommand pressed;

        public DialogCourse(IEnumerable<UICommand> commands, object viewModel)
        {
            this.commands = commands;
            content = viewModel as IDocumentContent;
        }

        public UICommand Result { get; private set; }

        // True when the button's command lets the dialog close.
        public bool Press(UICommand command)
        {
            var args = new CancelEventArgs();
            pressed = command;
            command.Command?.Execute(args);
            if (args.Cancel) pressed = null;
            return !args.Cancel;
        }

        public void Closing(CancelEventArgs e)
        {
            content?.OnClose(e);
            if (e.Cancel) pressed = null;
            else Result = pressed ?? commands?.FirstOrDefault(c => c.IsCancel);
        }

        public void Closed() => content?.OnDestroy();
    }

    public interface IDocumentManagerService
    {
        IEnumerable<IDocument> Documents { get; }
        IDocument CreateDocument(string documentType, object viewModel);
    }

    public static class DocumentManagerServiceExtensions
    {
        public static IDocument FindDocumentById(this IDocumentManagerService service, object id)
        {
            return service.Documents.FirstOrDefault(d => Equals(d.Id, id));
        }
    }

    public interface ICurrentWindowService
    {
        void Close();
    }

    public interface IDispatcherService
    {
        Task BeginInvoke(Action action);
    }

    public interface INavigationService
    {
        object Current { get; }
        event EventHandler CurrentChanged;
        void Navigate(string viewType, object viewModel, object param, object parentViewModel, bool saveToJournal);
    }

    public static class NavigationServiceExtensions
    {
        public static void Navigate(this INavigationService service, string viewType, object viewModel, object param, object parentViewModel)
        {
            service.Navigate(viewType, viewModel, param, parentViewModel, true);
        }
    }

    public interface IWizardService
    {
        void Navigate(string documentType, object parameter, object parentViewModel);
    }

    public interface ISupportWizardNextCommand
    {
        bool CanGoForward { get; }
        void OnGoForward(CancelEventArgs e);
    }

    public interface ISupportWizardBackCommand
    {
        bool CanGoBack { get; }
        void OnGoBack(CancelEventArgs e);
    }

    public interface ISupportWizardFinishCommand
    {
        bool CanFinish { get; }
        void OnFinish(CancelEventArgs e);
    }

    public interface INotificationService
    {
    }

    public interface IApplicationJumpListService
    {
        bool ShowRecentCategory { get; set; }
        void AddToRecentCategory(string jumpPath);
        void Apply();
    }

    public interface IFileSystemInfo
    {
        string Name { get; }
    }

    public interface IFileInfo : IFileSystemInfo
    {
        string DirectoryName { get; }
        long Length { get; }
    }

    public static class FileInfoExtensions
    {
        public static string GetFullName(this IFileInfo fileInfo)
        {
            return Path.Combine(fileInfo.DirectoryName, fileInfo.Name);
        }
    }

    public interface IFileDialogServiceBase
    {
        string Filter { get; set; }
        int FilterIndex { get; set; }
        string Title { get; set; }
        string InitialDirectory { get; set; }
    }

    public interface IOpenDialogServiceBase : IFileDialogServiceBase
    {
        bool ShowDialog(Action<CancelEventArgs> fileOK, string directoryName);
    }

    public interface IOpenFileDialogService : IOpenDialogServiceBase
    {
        IFileInfo File { get; }
        IEnumerable<IFileInfo> Files { get; }
    }

    public static class OpenFileDialogServiceExtensions
    {
        public static bool ShowDialog(this IOpenDialogServiceBase service)
        {
            return service.ShowDialog(null, null);
        }
    }

    public interface ISaveFileDialogService : IFileDialogServiceBase
    {
        string DefaultExt { get; set; }
        string DefaultFileName { get; set; }
        IFileInfo File { get; }
        bool ShowDialog(Action<CancelEventArgs> fileOK, string directoryName, string fileName);
    }

    public static class SaveFileDialogServiceExtensions
    {
        public static bool ShowDialog(this ISaveFileDialogService service, Action<CancelEventArgs> fileOK = null, IFileInfo fileInfo = null)
        {
            return service.ShowDialog(fileOK, fileInfo?.DirectoryName, fileInfo?.Name);
        }
    }

    public interface IFolderBrowserDialogService
    {
        string StartPath { get; set; }
        string ResultPath { get; }
        bool ShowDialog();
    }
}
