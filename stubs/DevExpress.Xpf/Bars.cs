// Stand-in for DevExpress (WPF part), written from the program's callers: bar items as plain buttons, menus as context menus.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Bars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
    }

    public class BarButtonItem : Button
    {
        public event ItemClickEventHandler ItemClick;

        // A menu item per bar item; clicking one raises the bar item's ItemClick, with the context (if any) as its DataContext.
        internal static void ShowMenu(IEnumerable<BarButtonItem> items, UIElement target, object context)
        {
            var menu = new ContextMenu { PlacementTarget = target };
            foreach (var item in items)
            {
                // The menu opens right after its target is chosen, before WPF suggests a requery.
                (item.Command as IDelegateCommand)?.RaiseCanExecuteChanged();
                var menuItem = new MenuItem { Header = item.Content, Command = item.Command, CommandParameter = item.CommandParameter, IsEnabled = item.IsEnabled };
                menuItem.Click += (s, e) =>
                {
                    if (context != null) item.DataContext = context;
                    item.RaiseItemClick();
                };
                menu.Items.Add(menuItem);
            }
            menu.IsOpen = true;
        }

        protected override void OnClick()
        {
            base.OnClick();
            RaiseItemClick();
        }

        private void RaiseItemClick() => ItemClick?.Invoke(this, new ItemClickEventArgs());
    }

    public class BarCheckItem : ToggleButton
    {
        public event ItemClickEventHandler CheckedChanged;

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            CheckedChanged?.Invoke(this, new ItemClickEventArgs());
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            CheckedChanged?.Invoke(this, new ItemClickEventArgs());
        }
    }

    // Holds its bar items out of sight and shows them as a context menu.
    public class PopupMenu : StackPanel
    {
        public PopupMenu()
        {
            Visibility = Visibility.Collapsed;
        }

        public void ShowPopup(UIElement control) => BarButtonItem.ShowMenu(Children.OfType<BarButtonItem>(), control, null);
    }
}
