// Stand-in for DevExpress (WPF part), written from the program's callers: the ribbon as plain tab controls and panels.
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xml.Linq;
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Core;

namespace DevExpress.Xpf.Ribbon
{
    /// <summary>
    /// Empty here, so this is a plain Window; the DevExpress DXRibbonWindow also merges the ribbon
    /// into the window's title bar.
    /// </summary>
    public class DXRibbonWindow : Window
    {
    }

    // A header row (application menu button, page header items), the page categories, then the application menu when open.
    public class RibbonControl : StackPanel
    {
        private readonly DockPanel header = new DockPanel();
        private readonly StackPanel headerItems = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
        private BackstageViewControl applicationMenu;

        public RibbonControl()
        {
            header.Children.Add(headerItems);
            Children.Add(header);
        }

        public UIElementCollection PageHeaderItems => headerItems.Children;

        public BackstageViewControl ApplicationMenu
        {
            get => applicationMenu;
            set
            {
                applicationMenu = value;
                // The stub shows the application menu as a plain toggle button with a fixed glyph,
                // bound two-way to IsOpen, whereas the DevExpress ribbon draws its own application
                // button.
                var button = new ToggleButton { Content = "\u2630", Width = 30 };
                button.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(BackstageViewControl.IsOpen)) { Source = value, Mode = BindingMode.TwoWay });
                header.Children.Insert(0, button);
                Children.Add(value);
            }
        }

        // The layout is the page chosen in each category.
        public void SaveLayout(Stream stream)
        {
            new XElement("Ribbon", Children.OfType<RibbonDefaultPageCategory>().Select(c => new XElement("Category", c.SelectedIndex))).Save(stream);
        }

        public void RestoreLayout(Stream stream)
        {
            var indexes = XElement.Load(stream).Elements("Category").Select(e => (int)e).ToList();
            var categories = Children.OfType<RibbonDefaultPageCategory>().ToList();
            for (int i = 0; i < Math.Min(indexes.Count, categories.Count); i++) categories[i].SelectedIndex = indexes[i];
        }
    }

    public class RibbonDefaultPageCategory : TabControl
    {
    }

    [ContentProperty(nameof(Groups))]
    public class RibbonPage : TabItem
    {
        public RibbonPage()
        {
            Content = new StackPanel { Orientation = Orientation.Horizontal };
        }

        public object Caption
        {
            get => Header;
            set => Header = value;
        }

        public UIElementCollection Groups => ((Panel)Content).Children;
    }

    [ContentProperty(nameof(Items))]
    public class RibbonPageGroup : GroupBox
    {
        public RibbonPageGroup()
        {
            Content = new StackPanel { Orientation = Orientation.Horizontal };
        }

        public object Caption
        {
            get => Header;
            set => Header = value;
        }

        public UIElementCollection Items => ((Panel)Content).Children;
    }

    public class RibbonGalleryBarItem : ComboBox
    {
    }

    // Lists the themes shown in the theme selector; choosing one makes it the application theme and raises Changed.
    public class RibbonGalleryItemThemeSelectorBehavior : Behavior<RibbonGalleryBarItem>
    {
        public event EventHandler Changed;

        protected override void OnAttached()
        {
            base.OnAttached();
            var themes = Theme.Themes.Where(t => t.ShowInThemeSelector).ToList();
            AssociatedObject.ItemsSource = themes;
            AssociatedObject.DisplayMemberPath = nameof(Theme.FullName);
            AssociatedObject.SelectedItem = themes.FirstOrDefault(t => t.Name == ApplicationThemeHelper.ApplicationThemeName);
            AssociatedObject.SelectionChanged += OnSelectionChanged;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SelectionChanged -= OnSelectionChanged;
            base.OnDetaching();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(AssociatedObject.SelectedItem is Theme theme)) return;
            ApplicationThemeHelper.ApplicationThemeName = theme.Name;
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RibbonStatusBarControl : StatusBar
    {
    }

    // The application menu: its tabs are shown while it is open.
    public class BackstageViewControl : TabControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(BackstageViewControl),
            new PropertyMetadata(false, (d, e) => ((BackstageViewControl)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public BackstageViewControl()
        {
            Visibility = Visibility.Collapsed;
        }

        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public BackstageTabItem SelectedTab
        {
            get => SelectedItem as BackstageTabItem;
            set => SelectedItem = value;
        }
    }

    public class BackstageTabItem : TabItem
    {
    }
}
