/*
 * A notification bar with a text, an optional function button and a close button. Its root element
 * takes the control as data context, so the XAML binds to the control's properties.
 * IsNotificationBarEnabled drives the plain NotificationBarVisibility field through its change
 * callback. The close command sets that field to Collapsed without touching
 * IsNotificationBarEnabled. Most other dependency properties follow one pattern: the setter raises
 * PropertyChanged and the change callback writes the value back through the setter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using DevExpress.Mvvm;

namespace VisuNetCC.Controls
{
    /// <summary>
    /// Interaction logic for NotificationBar.xaml
    /// </summary>
    public partial class NotificationBar : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Created in the constructor and exposed through CloseNotificationBarCommand; its action
        /// only collapses the bar.
        /// </summary>
        private readonly DelegateCommand closeNotificationBarCommand;

        /// <summary>
        /// Starts as Collapsed, so the bar stays hidden until IsNotificationBarEnabled changes to
        /// true. It is a plain field rather than a dependency property, so outside code sees its
        /// changes only through PropertyChanged.
        /// </summary>
        private Visibility notificationBarVisibility = Visibility.Collapsed;

        public static readonly DependencyProperty CloseButtonVisibilityProperty =
            DependencyProperty.Register("CloseButtonVisibility", typeof(Visibility), typeof(NotificationBar),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(CloseButtonVisibilityChanged))
            { BindsTwoWayByDefault = true});
        public static readonly DependencyProperty FunctionButtonTextProperty =
            DependencyProperty.Register("FunctionButtonText", typeof(string), typeof(NotificationBar),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(FunctionButtonTextChanged))
            { BindsTwoWayByDefault = true});
        public static readonly DependencyProperty FunctionButtonVisibilityProperty =
            DependencyProperty.Register("FunctionButtonVisibility", typeof(Visibility), typeof(NotificationBar),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(FunctionButtonVisibilityChanged))
            { BindsTwoWayByDefault = true});
        public static readonly DependencyProperty IsNotificationBarEnabledProperty =
            DependencyProperty.Register("IsNotificationBarEnabled", typeof(bool), typeof(NotificationBar),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(IsNotificationBarEnabledChanged))
            { BindsTwoWayByDefault = true});
        public static readonly DependencyProperty NotificationTextProperty =
            DependencyProperty.Register("NotificationText", typeof(string), typeof(NotificationBar),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(NotificationTextChanged))
            { BindsTwoWayByDefault = true});
        /// <summary>
        /// Unlike the other properties, this one keeps the default one-way binding, and its
        /// callback only raises PropertyChanged.
        /// </summary>
        public static readonly DependencyProperty FunctionButtonCommandProperty =
            DependencyProperty.Register("FunctionButtonCommand", typeof(ICommand), typeof(NotificationBar),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(FunctionButtonCommandChanged)));

        public NotificationBar()
        {
            InitializeComponent();
            root.DataContext = this;

            this.closeNotificationBarCommand = new DelegateCommand(this.CloseNotificationBarExec, true);

            // These defaults go through the setters, so they run the change callbacks and raise
            // PropertyChanged. A binding set later from outside replaces them.
            CloseButtonVisibility = Visibility.Visible;
            FunctionButtonVisibility = Visibility.Collapsed;
        }

        public Visibility CloseButtonVisibility
        {
            get { return (Visibility)this.GetValue(CloseButtonVisibilityProperty); }
            set
            {
                this.SetValue(CloseButtonVisibilityProperty, value);
                this.RaisePropertyChanged("CloseButtonVisibility");
            }
        }

        public DelegateCommand CloseNotificationBarCommand
        {
            get { return closeNotificationBarCommand; }
        }
        public ICommand FunctionButtonCommand
        {
            get { return (ICommand)this.GetValue(FunctionButtonCommandProperty); }
            set
            {
                this.SetValue(FunctionButtonCommandProperty, value);
                this.RaisePropertyChanged("FunctionButtonCommand");
            }
        }

        public string FunctionButtonText
        {
            get { return (string)this.GetValue(FunctionButtonTextProperty); }
            set
            {
                this.SetValue(FunctionButtonTextProperty, value);
                this.RaisePropertyChanged("FunctionButtonText");
            }
        }

        public Visibility FunctionButtonVisibility
        {
            get { return (Visibility)this.GetValue(FunctionButtonVisibilityProperty); }
            set { this.SetValue(FunctionButtonVisibilityProperty, value);
                this.RaisePropertyChanged("FunctionButtonVisibility");
            }
        }

        public bool IsNotificationBarEnabled
        {
            get { return (bool)this.GetValue(IsNotificationBarEnabledProperty); }
            set
            {
                this.SetValue(IsNotificationBarEnabledProperty, value);
                this.RaisePropertyChanged("IsNotificationBarEnabled");
            }
        }

        public Visibility NotificationBarVisibility
        {
            get
            {
                return notificationBarVisibility;
            }

            set
            {
                    // There is no equality check, so each assignment raises PropertyChanged, even
                    // when the value is the same.
                    this.notificationBarVisibility = value;
                    this.RaisePropertyChanged("NotificationBarVisibility");
            }
        }

        public string NotificationText
        {
            get { return (string)this.GetValue(NotificationTextProperty); }
            set
            {
                this.SetValue(NotificationTextProperty, value);
                this.RaisePropertyChanged("NotificationText");
            }
        }

        public void CloseNotificationBarExec()
        {
            // Only the visibility is collapsed, and IsNotificationBarEnabled stays true. Setting
            // it to true again raises no callback, so the bar comes back only after it goes false
            // and then true.
            NotificationBarVisibility = Visibility.Collapsed;
        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Most callbacks write the new value back through its setter so the inner bindings get
        /// PropertyChanged. The equal value does not trigger the callback again.
        /// </summary>
        private static void CloseButtonVisibilityChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var control = (NotificationBar)obj;
            control.CloseButtonVisibility = (Visibility)e.NewValue;
        }
        private static void FunctionButtonCommandChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var control = (NotificationBar)obj;
            // The setter is not called here; the new command is already stored, so only
            // PropertyChanged is raised.
            control.RaisePropertyChanged("FunctionButtonCommand");
        }
        private static void FunctionButtonTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var control = (NotificationBar)obj;
            control.FunctionButtonText = (string)e.NewValue;
        }
        private static void FunctionButtonVisibilityChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var control = (NotificationBar)obj;
            control.FunctionButtonVisibility = (Visibility)e.NewValue;
        }
        private static void IsNotificationBarEnabledChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var control = (NotificationBar)obj;
            // This callback does not write back into IsNotificationBarEnabled. True maps to
            // Visible and false to Collapsed, so a false value also hides a bar that is showing.
            if ((bool)e.NewValue)
            {
                control.NotificationBarVisibility = Visibility.Visible;
            }
            else
            {
                control.NotificationBarVisibility = Visibility.Collapsed;
            }
        }
        private static void NotificationTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var control = (NotificationBar)obj;
            control.NotificationText = (string)e.NewValue;
        }


        public event PropertyChangedEventHandler PropertyChanged;
    }
}
