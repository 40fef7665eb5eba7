// Stand-in for DevExpress (WPF part), written from the program's callers: view services declared in XAML or bound in the
// program's IoC, done with plain WPF and the Win32 common dialogs.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shell;
using DevExpress.Mvvm.UI.Interactivity;
using Microsoft.Win32;

namespace DevExpress.Mvvm
{
    public static class MessageBoxServicePlatformExtensions
    {
        // The message box enums share the numbering of the WPF ones.
        public static MessageBoxResult Show(this IMessageBoxService service, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            return (MessageBoxResult)service.Show(messageBoxText, caption, (MessageButton)button, (MessageIcon)icon, MessageResult.None);
        }
    }
}

namespace DevExpress.Mvvm.UI
{
    // A service registers itself, under its x:Name, with the view model that is the DataContext of the element it is attached to.
    public abstract class ServiceBase : Behavior<FrameworkElement>
    {
        internal Window OwnerWindow => AssociatedObject != null
            ? Window.GetWindow(AssociatedObject)
            : Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.DataContextChanged += OnDataContextChanged;
            Register(AssociatedObject.DataContext);
        }

        protected override void OnDetaching()
        {
            AssociatedObject.DataContextChanged -= OnDataContextChanged;
            (AssociatedObject.DataContext as ISupportServices)?.ServiceContainer.UnregisterService(this);
            base.OnDetaching();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            (e.OldValue as ISupportServices)?.ServiceContainer.UnregisterService(this);
            Register(e.NewValue);
        }

        private void Register(object viewModel) => (viewModel as ISupportServices)?.ServiceContainer.RegisterService(Name, this);

        internal bool ShowFileDialog(FileDialog dialog, Action<CancelEventArgs> fileOK)
        {
            if (fileOK != null) dialog.FileOk += (s, e) => fileOK(e);
            var owner = OwnerWindow;
            return (owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner)) == true;
        }

        // The view for a document type (a view class name), its DataContext set to the view model, which learns its parent and parameter.
        internal static FrameworkElement CreateView(string documentType, DataTemplate template, object viewModel, object parameter, object parentViewModel)
        {
            var view = documentType != null ? ViewLocator.Default.ResolveView(documentType) as FrameworkElement
                : template?.LoadContent() as FrameworkElement ?? new ContentPresenter { Content = viewModel };
            if (viewModel != null) view.DataContext = viewModel;
            // A view with no view model of its own shows the one handed over as parameter.
            else viewModel = view.DataContext ??= parameter;
            if (viewModel is ISupportParentViewModel child && parentViewModel != null && !ReferenceEquals(viewModel, parentViewModel))
                child.ParentViewModel = parentViewModel;
            if (viewModel is ISupportParameter target && parameter != null && !ReferenceEquals(viewModel, parameter)) target.Parameter = parameter;
            return view;
        }
    }

    public interface IViewLocator
    {
        object ResolveView(string name);
    }

    // Finds a view by class name (or full name) in the given assemblies and creates it.
    public class ViewLocator : IViewLocator
    {
        private readonly Assembly[] assemblies;

        public ViewLocator(params Assembly[] assemblies)
        {
            this.assemblies = assemblies;
        }

        public static IViewLocator Default { get; set; } = new ViewLocator(Assembly.GetEntryAssembly());

        public object ResolveView(string name)
        {
            var type = assemblies.Where(a => a != null).SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => (t.FullName == name || t.Name == name) && typeof(FrameworkElement).IsAssignableFrom(t) && !t.IsAbstract
                    && t.GetConstructor(Type.EmptyTypes) != null);
            return type != null ? Activator.CreateInstance(type) : new TextBlock { Text = $"View \"{name}\" not found." };
        }
    }

    public class FileInfoWrapper : IFileInfo
    {
        private readonly FileInfo fileInfo;

        public FileInfoWrapper(FileInfo fileInfo)
        {
            this.fileInfo = fileInfo;
        }

        public string Name => fileInfo.Name;

        public string DirectoryName => fileInfo.DirectoryName;

        public long Length => fileInfo.Length;
    }

    public class SaveFileDialogService : ServiceBase, ISaveFileDialogService
    {
        public string Filter { get; set; }

        public int FilterIndex { get; set; } = 1;

        public string Title { get; set; }

        public string InitialDirectory { get; set; }

        public string DefaultExt { get; set; }

        public string DefaultFileName { get; set; }

        public IFileInfo File { get; private set; }

        public bool ShowDialog(Action<CancelEventArgs> fileOK, string directoryName, string fileName)
        {
            var dialog = new SaveFileDialog
            {
                Filter = Filter, FilterIndex = FilterIndex, Title = Title, DefaultExt = DefaultExt,
                InitialDirectory = directoryName ?? InitialDirectory, FileName = fileName ?? DefaultFileName
            };
            if (!ShowFileDialog(dialog, fileOK)) return false;
            File = new FileInfoWrapper(new FileInfo(dialog.FileName));
            return true;
        }
    }

    public class OpenFileDialogService : ServiceBase, IOpenFileDialogService
    {
        public string Filter { get; set; }

        public int FilterIndex { get; set; } = 1;

        public string Title { get; set; }

        public string InitialDirectory { get; set; }

        public IFileInfo File => Files.FirstOrDefault();

        public IEnumerable<IFileInfo> Files { get; private set; } = new IFileInfo[0];

        public bool ShowDialog(Action<CancelEventArgs> fileOK, string directoryName)
        {
            // Multiselect is never set here, so Files holds at most one file, whereas DevExpress's
            // OpenFileDialogService has a Multiselect property that allows several.
            var dialog = new OpenFileDialog { Filter = Filter, FilterIndex = FilterIndex, Title = Title, InitialDirectory = directoryName ?? InitialDirectory };
            if (!ShowFileDialog(dialog, fileOK)) return false;
            Files = dialog.FileNames.Select(f => new FileInfoWrapper(new FileInfo(f))).ToList();
            return true;
        }
    }

    public class FolderBrowserDialogService : ServiceBase, IFolderBrowserDialogService
    {
        public string StartPath { get; set; }

        public string ResultPath { get; private set; }

        public bool ShowDialog()
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = StartPath })
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return false;
                ResultPath = dialog.SelectedPath;
                return true;
            }
        }
    }

    public class CurrentWindowService : ServiceBase, ICurrentWindowService
    {
        public void Close() => OwnerWindow?.Close();
    }

    public class DispatcherService : ServiceBase, IDispatcherService
    {
        public Task BeginInvoke(Action action) => Dispatcher.InvokeAsync(action).Task;
    }

    public class ApplicationJumpListService : ServiceBase, IApplicationJumpListService
    {
        public bool ShowRecentCategory { get; set; }

        public void AddToRecentCategory(string jumpPath) => JumpList.AddToRecentCategory(jumpPath);

        public void Apply()
        {
            var jumpList = JumpList.GetJumpList(Application.Current) ?? new JumpList();
            jumpList.ShowRecentCategory = ShowRecentCategory;
            JumpList.SetJumpList(Application.Current, jumpList);
            jumpList.Apply();
        }
    }

    // Runs the command when the named event of the associated element is raised.
    public class EventToCommand : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(EventToCommand));

        private EventInfo eventInfo;
        private Delegate handler;

        public string EventName { get; set; }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            eventInfo = AssociatedObject.GetType().GetEvent(EventName);
            handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this,
                typeof(EventToCommand).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance));
            eventInfo.AddEventHandler(AssociatedObject, handler);
        }

        protected override void OnDetaching()
        {
            eventInfo.RemoveEventHandler(AssociatedObject, handler);
            base.OnDetaching();
        }

        private void OnEvent(object sender, EventArgs e)
        {
            // The command always gets null as its parameter here, whereas DevExpress's
            // EventToCommand can pass its CommandParameter or the event args.
            if (Command?.CanExecute(null) == true) Command.Execute(null);
        }
    }
}
