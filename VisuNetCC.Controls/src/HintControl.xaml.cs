/*
 * A user control that shows a hint text at a set height. Its inner Grid takes the control as data
 * context, so the XAML binds to the control's own properties. Both properties are two-way
 * dependency properties mirrored into INotifyPropertyChanged. The CLR setter stores the value and
 * raises PropertyChanged. The change callback writes the new value back through that setter, so
 * values that come in through bindings also raise the event.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace VisuNetCC.Controls
{
    /// <summary>
    /// Interaction logic for HintControl.xaml
    /// </summary>
    public partial class HintControl : UserControl, INotifyPropertyChanged
    {

        public static readonly DependencyProperty HintTextProperty =
            DependencyProperty.Register("HintText", typeof(string), typeof(HintControl),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(HintTextChanged)) { BindsTwoWayByDefault = true });

        public static readonly DependencyProperty HintHeightProperty =
            DependencyProperty.Register("HintHeight", typeof(int), typeof(HintControl),
            new FrameworkPropertyMetadata(new PropertyChangedCallback(HintHeightChanged)) { BindsTwoWayByDefault = true });

        public HintControl()
        {
            this.InitializeComponent();
            // Only the inner grid gets this data context, so a data context inherited from outside
            // still applies to the control's own bindings.
            Grid.DataContext = this;

            //Standardwert setzen
            HintHeight = 15;
        }

        public string HintText
        {
            get { return (string)this.GetValue(HintTextProperty); }
            set
            {
                this.SetValue(HintTextProperty, value);
                this.RaisePropertyChanged("HintText");
            }
        }
        public int HintHeight
        {
            get { return (int)this.GetValue(HintHeightProperty); }
            set
            {
                this.SetValue(HintHeightProperty, value);
                this.RaisePropertyChanged("HintHeight");
            }
        }

        private static void HintTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var notificationBar = (HintControl)obj;
            // The value is already stored, so SetValue changes nothing and the callback does not
            // run again; only PropertyChanged is raised.
            notificationBar.HintText = (string)e.NewValue;
        }
        private static void HintHeightChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var notificationBar = (HintControl)obj;
            notificationBar.HintHeight = (int)e.NewValue;
        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
