/*
 * A user control that lists license key strings and lets the user remove them. Adding is left to a
 * command supplied from outside, and a shell version string is exposed beside the list. The inner
 * LicensesControl element takes the control as data context. Licenses, AddLicenseCommand and
 * ShellVersion are dependency properties. Their setters raise PropertyChanged, and their change
 * callbacks write the new value back through those setters, so binding updates reach the inner
 * bindings too. Removal goes through a DelegateCommand that edits the bound collection in place.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;

namespace VisuNetCC.Controls
{
    /// <summary>
    /// Interaction logic for LicenseControl.xaml
    /// </summary>
    public partial class LicenseControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Created once in the constructor and returned by RemoveLicenseCommand; its parameter is
        /// the key to remove.
        /// </summary>
        private readonly DelegateCommand<string> _removeLicenseCommand;
    
        /// <summary>
        /// Licenses binds two-way by default, while the command and the version keep one-way
        /// bindings.
        /// </summary>
        public static readonly DependencyProperty LicensesProperty =
            DependencyProperty.Register("Licenses", typeof (ObservableCollection<string>), typeof(LicenseControl),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(LicensesChanged)) { BindsTwoWayByDefault = true });
        public static readonly DependencyProperty AddLicenseCommandProperty =
            DependencyProperty.Register("AddLicenseCommand", typeof (ICommand), typeof(LicenseControl),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(AddLicenseCommandChanged)) { BindsTwoWayByDefault = false });
        public static readonly DependencyProperty ShellVersionProperty =
            DependencyProperty.Register("ShellVersion", typeof (string), typeof(LicenseControl),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(ShellVersionChanged)) { BindsTwoWayByDefault = false });
        

        public LicenseControl()
        {
            InitializeComponent();
            this.LicensesControl.DataContext = this;
            _removeLicenseCommand = new DelegateCommand<string>(RemoveLicenseExecute, RemoveLicenseCanExecute);

        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        private void RemoveLicenseExecute(string selectedLicenseKey)
        {
            // Remove takes out the first equal key, and the ObservableCollection reports the
            // change to the list by itself. A key that is not in the list is ignored, and nothing
            // happens while Licenses is null.
            Licenses?.Remove(selectedLicenseKey);
        }

        private bool RemoveLicenseCanExecute(string selectedLicenseKey)
        {
            // Any non-null key enables removal, even an empty string or a key not in the list.
            return selectedLicenseKey != null;
        }

        public ICommand RemoveLicenseCommand
        {
            get { return _removeLicenseCommand; }
        }

        public ObservableCollection<string> Licenses
        {
            get { return (ObservableCollection<string>)this.GetValue(LicensesProperty); }
            set
            {
                this.SetValue(LicensesProperty, value);
                this.RaisePropertyChanged("Licenses");
            }
        }

        public ICommand AddLicenseCommand
        {
            get { return (ICommand)this.GetValue(AddLicenseCommandProperty); }
            set
            {
                this.SetValue(AddLicenseCommandProperty, value);
                this.RaisePropertyChanged("AddLicenseCommand");
            }
        }

        public string ShellVersion
        {
            get { return (string) this.GetValue(ShellVersionProperty); }
            set
            {
                this.SetValue(ShellVersionProperty, value);
                this.RaisePropertyChanged("ShellVersion");
            }
        }

        private static void LicensesChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var control = (LicenseControl)obj;
            // A null NewValue is stored as null, and RemoveLicenseExecute then does nothing.
            control.Licenses = (ObservableCollection<string>)e.NewValue;
        }

        private static void AddLicenseCommandChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var control = (LicenseControl)obj;
            // The command is only stored; the control never runs it, so it runs only where the
            // XAML binds it.
            control.AddLicenseCommand = (ICommand)e.NewValue;
        }

        private static void ShellVersionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var control = (LicenseControl) obj;
            control.ShellVersion = (string) e.NewValue;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
