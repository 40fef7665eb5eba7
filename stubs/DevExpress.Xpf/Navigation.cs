// Stand-in for DevExpress (WPF part), written from the program's callers: navigation of a frame between views.
using System;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.WindowsUI;

namespace DevExpress.Xpf.WindowsUI.Navigation
{
    public interface INavigationAware
    {
        void NavigatedTo(NavigationEventArgs e);

        void NavigatingFrom(NavigatingEventArgs e);

        void NavigatedFrom(NavigationEventArgs e);
    }

    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigatingEventArgs : EventArgs
    {
    }

    // Shows the view of a view type in its Frame (or the frame it is attached to) and tells the view models on both sides.
    public class FrameNavigationService : ServiceBase, INavigationService
    {
        public static readonly DependencyProperty FrameProperty =
            DependencyProperty.Register(nameof(Frame), typeof(NavigationFrame), typeof(FrameNavigationService));

        public event EventHandler CurrentChanged;

        public NavigationFrame Frame
        {
            get => (NavigationFrame)GetValue(FrameProperty);
            set => SetValue(FrameProperty, value);
        }

        public object Current { get; private set; }

        public void Navigate(string viewType, object viewModel, object param, object parentViewModel, bool saveToJournal)
        {
            var previous = Current as INavigationAware;
            previous?.NavigatingFrom(new NavigatingEventArgs());
            var view = CreateView(viewType, null, viewModel, param, parentViewModel);
            (Frame ?? (NavigationFrame)AssociatedObject).Content = view;
            Current = view.DataContext;
            previous?.NavigatedFrom(new NavigationEventArgs());
            (Current as INavigationAware)?.NavigatedTo(new NavigationEventArgs());
            CurrentChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace DevExpress.Xpf.Controls
{
    // Shows each wizard page in the content control it is attached to; the page's view model gets the wizard as parent and the parameter.
    public class WizardService : ServiceBase, IWizardService
    {
        public void Navigate(string documentType, object parameter, object parentViewModel)
        {
            ((System.Windows.Controls.ContentControl)AssociatedObject).Content = CreateView(documentType, null, null, parameter, parentViewModel);
        }
    }
}
