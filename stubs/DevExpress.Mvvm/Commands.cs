// Stand-in for DevExpress MVVM (commands), written from the program's callers alone.
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace DevExpress.Mvvm
{
    public interface ICommand<T> : ICommand
    {
    }

    public interface IDelegateCommand : ICommand
    {
        void RaiseCanExecuteChanged();
    }

    public interface IAsyncCommand : IDelegateCommand
    {
        CancellationTokenSource CancellationTokenSource { get; }
    }

    // Runs only when CanExecute holds; CanExecuteChanged is raised directly. Where WPF runs, a command that uses the command
    // manager (the default) is also re-queried whenever WPF's CommandManager suggests it (found by name: this part
    // references no WPF).
    public abstract class CommandBase<T> : ICommand<T>, IDelegateCommand
    {
        private static readonly EventInfo RequerySuggested = Type.GetType(
            "System.Windows.Input.CommandManager, PresentationCore, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", false)
            ?.GetEvent("RequerySuggested");

        private readonly Func<T, bool> canExecuteMethod;
        private readonly bool useCommandManager;
        private EventHandler canExecuteChanged;

        protected CommandBase(Func<T, bool> canExecuteMethod, bool? useCommandManager = null)
        {
            this.canExecuteMethod = canExecuteMethod;
            this.useCommandManager = useCommandManager ?? true;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                canExecuteChanged += value;
                if (useCommandManager) RequerySuggested?.AddEventHandler(null, value);
            }
            remove
            {
                canExecuteChanged -= value;
                if (useCommandManager) RequerySuggested?.RemoveEventHandler(null, value);
            }
        }

        public virtual bool CanExecute(object parameter)
        {
            return canExecuteMethod == null || canExecuteMethod(GetParameter(parameter));
        }

        public abstract void Execute(object parameter);

        public void RaiseCanExecuteChanged()
        {
            canExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        protected static T GetParameter(object parameter)
        {
            if (parameter == null || parameter is T) return parameter == null ? default(T) : (T)parameter;
            return (T)Convert.ChangeType(parameter, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
        }
    }

    public class DelegateCommand<T> : CommandBase<T>
    {
        private readonly Action<T> executeMethod;

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod = null, bool? useCommandManager = null)
            : base(canExecuteMethod, useCommandManager)
        {
            this.executeMethod = executeMethod;
        }

        public override void Execute(object parameter)
        {
            if (CanExecute(parameter)) executeMethod(GetParameter(parameter));
        }
    }

    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action execute, Func<bool> canExecute = null, bool? useCommandManager = null)
            : base(_ => execute(), canExecute == null ? (Func<object, bool>)null : _ => canExecute(), useCommandManager)
        {
        }

        public DelegateCommand(Action executeMethod, bool useCommandManager)
            : this(executeMethod, null, useCommandManager)
        {
        }
    }

    // Refuses re-entry while a run is in progress (unless AllowMultipleExecution) and gives each
    // run a fresh CancellationTokenSource, readable from inside the running method.
    public class AsyncCommand<T> : CommandBase<T>, IAsyncCommand
    {
        private readonly Func<T, Task> executeMethod;
        private bool isExecuting;

        public AsyncCommand(Func<T, Task> executeMethod, Func<T, bool> canExecuteMethod = null)
            : base(canExecuteMethod)
        {
            this.executeMethod = executeMethod;
        }

        public bool AllowMultipleExecution { get; set; }

        public CancellationTokenSource CancellationTokenSource { get; private set; } = new CancellationTokenSource();

        private bool IsExecuting
        {
            get => isExecuting;
            set
            {
                isExecuting = value;
                RaiseCanExecuteChanged();
            }
        }

        public override bool CanExecute(object parameter)
        {
            return (AllowMultipleExecution || !IsExecuting) && base.CanExecute(parameter);
        }

        public override void Execute(object parameter)
        {
            ExecuteAsync(parameter);
        }

        public async Task ExecuteAsync(object parameter)
        {
            if (!CanExecute(parameter)) return;
            CancellationTokenSource = new CancellationTokenSource();
            IsExecuting = true;
            try
            {
                await executeMethod(GetParameter(parameter));
            }
            finally
            {
                IsExecuting = false;
            }
        }
    }

    public class AsyncCommand : AsyncCommand<object>
    {
        public AsyncCommand(Func<Task> executeMethod, Func<bool> canExecuteMethod = null)
            : base(_ => executeMethod(), canExecuteMethod == null ? (Func<object, bool>)null : _ => canExecuteMethod())
        {
        }
    }

    public class UICommand
    {
        public object Id { get; set; }
        public object Caption { get; set; }
        public ICommand Command { get; set; }
        public bool IsDefault { get; set; }
        public bool IsCancel { get; set; }
        public object Tag { get; set; }
    }
}
