/*
 * Code-behind for a shared maintenance dialog view that exposes a header text and an image as
 * dependency properties and numbers each line of its item list. While the view is loaded it
 * listens to its MaintenanceDialogViewModelBase data context. When CanClose changes, it shows or
 * hides the hosting DXWindow's close button.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;

namespace VisuNetCC.Views.RMDevices.ActionDialogs
{
    public partial class MaintenanceDialogViewBase : UserControl
    {
        public string HeaderText
        {
            get => (string) GetValue(HeaderTextProperty);
            set => SetValue(HeaderTextProperty, value);
        }

        public ImageSource CustomImageSource
        {
            get => GetValue(CustomImageSourceProperty) as ImageSource;
            set => SetValue(CustomImageSourceProperty, value);
        }


        public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register(
            "HeaderText", typeof(string), typeof(MaintenanceDialogViewBase), new FrameworkPropertyMetadata(HeaderTextChanged)
            {
                BindsTwoWayByDefault = false
            });

        public static readonly DependencyProperty CustomImageSourceProperty = DependencyProperty.Register(
            "CustomImageSource", typeof(ImageSource), typeof(MaintenanceDialogViewBase), new FrameworkPropertyMetadata(CustomImageSourceChanged)
            {
                BindsTwoWayByDefault = false
            });

        /// <summary>
        /// Null when the DataContext is not a MaintenanceDialogViewModelBase, in which case no
        /// subscription is made.
        /// </summary>
        public MaintenanceDialogViewModelBase ViewModel => DataContext as MaintenanceDialogViewModelBase;


        public MaintenanceDialogViewBase()
        {
            InitializeComponent();
            // The handler is added on Loaded and removed on Unloaded. Each removal matches the
            // earlier add only while the DataContext is still the same view model.
            Loaded += (o, e) =>
            {
                if (ViewModel != null)
                {
                    ViewModel.PropertyChanged += OnViewModelsPropertyChanged;
                }
            };
            Unloaded += (o, e) =>
            {
                if (ViewModel != null)
                {
                    ViewModel.PropertyChanged -= OnViewModelsPropertyChanged;
                }
            };
        }

        private static void HeaderTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MaintenanceDialogViewBase maintenanceDialogView = (MaintenanceDialogViewBase) d;
            maintenanceDialogView.HeaderText = e.NewValue as string;
        }

        private static void CustomImageSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MaintenanceDialogViewBase maintenanceDialogView = (MaintenanceDialogViewBase) d;
            maintenanceDialogView.CustomImageSource = e.NewValue as ImageSource;
        }

        /// <summary>
        /// Prefixes each item's text with its 1-based position in the ItemsSource, found by looking
        /// up the item's DataContext. For example, the second step "Restart" becomes "2. Restart";
        /// an item not found gives index -1 and so the prefix "0. ".
        /// </summary>
        private void TextBlock_Loaded(object sender, RoutedEventArgs e)
        {
            TextBlock line = sender as TextBlock;
            object lineViewModel = line.DataContext;
            List<object> lineViewModels = itemsControl.ItemsSource.Cast<object>().ToList();
            line.Text = $"{lineViewModels.IndexOf(lineViewModel) + 1}. {line.Text}";
        }

        private void OnViewModelsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.CanClose))
            {
                SetCloseButtonVisibility();
            }
        }

        /// <summary>
        /// Looks up the close button template part by name in the enclosing window. The button
        /// stays in the layout but stops taking clicks and is made transparent when closing is not
        /// allowed. A missing view model counts as not closable.
        /// </summary>
        private void SetCloseButtonVisibility()
        {
            bool canClose = ViewModel?.CanClose ?? false;
            Window window = Window.GetWindow(this);
            string buttonsElementName = DXWindow.ButtonParts.PART_CloseButton.ToString();
            Button buttonsElement = (Button) LayoutHelper.FindElementByName(window, buttonsElementName);
            buttonsElement.IsHitTestVisible = canClose;
            buttonsElement.Opacity = canClose? 100:0;

        }
    }
}
