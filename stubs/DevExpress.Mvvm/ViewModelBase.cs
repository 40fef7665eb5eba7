// Stand-in for DevExpress MVVM (view model bases and service lookup), written from the program's callers alone.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DevExpress.Mvvm.POCO;

namespace DevExpress.Mvvm
{
    public interface ISupportParentViewModel
    {
        object ParentViewModel { get; set; }
    }

    public interface ISupportParameter
    {
        object Parameter { get; set; }
    }

    public interface ISupportServices
    {
        ServiceContainer ServiceContainer { get; }
    }

    // Services registered on a view model (from XAML behaviors or by tests); a lookup that finds
    // nothing locally continues with the parent view model's services.
    public class ServiceContainer
    {
        private readonly object owner;
        private readonly List<KeyValuePair<string, object>> services = new List<KeyValuePair<string, object>>();

        public ServiceContainer(object owner)
        {
            this.owner = owner;
        }

        public void RegisterService(string key, object service)
        {
            lock (services)
            {
                services.RemoveAll(s => s.Value == service || (key != null && s.Key == key));
                services.Add(new KeyValuePair<string, object>(key, service));
            }
        }

        public void UnregisterService(object service)
        {
            lock (services) services.RemoveAll(s => s.Value == service);
        }

        public T GetService<T>(string key = null) where T : class
        {
            T found;
            lock (services)
            {
                var candidates = services.Where(s => s.Value is T && (key == null || s.Key == key)).ToList();
                found = (T)(candidates.LastOrDefault(s => s.Key == null).Value ?? candidates.LastOrDefault().Value);
            }
            if (found != null) return found;
            var parent = (owner as ISupportParentViewModel)?.ParentViewModel as ISupportServices;
            return parent == null || parent == owner ? null : parent.ServiceContainer.GetService<T>(key);
        }
    }

    public abstract class ViewModelBase : BindableBase, ISupportParentViewModel, ISupportServices
    {
        private object parentViewModel;
        private ServiceContainer serviceContainer;

        protected ViewModelBase()
        {
        }

        public static bool IsInDesignMode => false;

        ServiceContainer ISupportServices.ServiceContainer => serviceContainer ??= new ServiceContainer(this);

        object ISupportParentViewModel.ParentViewModel
        {
            get => parentViewModel;
            set
            {
                if (parentViewModel == value) return;
                parentViewModel = value;
                OnParentViewModelChanged(value);
            }
        }

        protected virtual void OnParentViewModelChanged(object parentViewModel)
        {
        }

        protected virtual T GetService<T>() where T : class
        {
            return ((ISupportServices)this).ServiceContainer.GetService<T>();
        }

        protected virtual T GetService<T>(string key) where T : class
        {
            return ((ISupportServices)this).ServiceContainer.GetService<T>(key);
        }

        protected void RaiseCanExecuteChanged(Expression<Action> commandMethodExpression)
        {
            POCOCommands.Get(this, commandMethodExpression).RaiseCanExecuteChanged();
        }

        protected void RaiseCanExecuteChanged(Expression<Func<Task>> commandMethodExpression)
        {
            POCOCommands.Get(this, commandMethodExpression).RaiseCanExecuteChanged();
        }
    }

    public abstract class NavigationViewModelBase : ViewModelBase
    {
    }
}
