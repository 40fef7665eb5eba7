/*
 * Wizard page user control that exposes a title, a custom image, an icon geometry and an icon
 * brush as dependency properties, for its title bar to bind to. Each property has a CLR wrapper
 * whose setter also raises INotifyPropertyChanged. A changed callback sends values set by bindings
 * or styles back through that wrapper, so PropertyChanged fires however the value arrives.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System;

namespace VisuNetCC.Wizards
{
    public partial class PageViewControl : UserControl, INotifyPropertyChanged
    {
        public PageViewControl()
        {
            InitializeComponent();

            // The title bar binds against this control itself rather than the inherited page view
            // model; TitleText starts empty instead of null.
            TitleBar.DataContext = this;
            TitleText = String.Empty;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Two-way by default, so a binding in XAML writes edits back to its source without naming
        /// Mode. Icon and IconColor below use the same setting.
        /// </summary>
        public static readonly DependencyProperty TitleTextProperty =
            DependencyProperty.Register(
                "TitleText",
                typeof(string),
                typeof(PageViewControl),
                new FrameworkPropertyMetadata(
                    new PropertyChangedCallback(TitleTextChanged))
                {
                    BindsTwoWayByDefault = true
                });

        /// <summary>
        /// Unlike the other three properties, this one binds one-way unless a binding asks
        /// otherwise.
        /// </summary>
        public static readonly DependencyProperty CustomImageSourceProperty =
            DependencyProperty.Register(
                "CustomImageSource",
                typeof(ImageSource),
                typeof(PageViewControl),
                new FrameworkPropertyMetadata(
                    new PropertyChangedCallback(CustomImageSourceChanged))
                {
                    BindsTwoWayByDefault = false
                });

        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register(
                "Icon",
                typeof(Geometry),
                typeof(PageViewControl),
                new FrameworkPropertyMetadata(
                    new PropertyChangedCallback(IconChanged))
                {
                    BindsTwoWayByDefault = true
                });

        public static readonly DependencyProperty IconColorProperty =
            DependencyProperty.Register(
                "IconColor",
                typeof(SolidColorBrush),
                typeof(PageViewControl),
                new FrameworkPropertyMetadata(
                    new PropertyChangedCallback(IconColorChanged))
                {
                    BindsTwoWayByDefault = true
                });

        public string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set
            {
                SetValue(TitleTextProperty, value);
                RaisePropertyChanged("TitleText");
            }
        }

        public ImageSource CustomImageSource
        {
            get { return (ImageSource)GetValue(CustomImageSourceProperty); }
            set
            {
                SetValue(CustomImageSourceProperty, value);
                RaisePropertyChanged("CustomImageSource");
            }
        }

        public Geometry Icon
        {
            get { return (Geometry)GetValue(IconProperty); }
            set
            {
                SetValue(IconProperty, value);
                RaisePropertyChanged("Icon");
            }
        }

        public SolidColorBrush IconColor
        {
            get { return (SolidColorBrush)GetValue(IconColorProperty); }
            set
            {
                SetValue(IconColorProperty, value);
                RaisePropertyChanged("IconColor");
            }
        }

        /// <summary>
        /// Runs when the stored value changes. For example, a binding setting "Upload" calls the
        /// wrapper setter, whose SetValue finds the value unchanged and so does not call back
        /// again, and then raises PropertyChanged("TitleText"). The other three callbacks work the
        /// same way.
        /// </summary>
        private static void TitleTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ((PageViewControl)obj).TitleText = (string)e.NewValue;
        }

        private static void CustomImageSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ((PageViewControl)obj).CustomImageSource = (ImageSource)e.NewValue;
        }

        private static void IconChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ((PageViewControl)obj).Icon = (Geometry)e.NewValue;
        }
        private static void IconColorChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ((PageViewControl)obj).IconColor = (SolidColorBrush)e.NewValue;
        }

        private void RaisePropertyChanged(string propertyName)
        {
            // Does nothing when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
