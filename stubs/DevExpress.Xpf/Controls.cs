// Stand-in for DevExpress (WPF part), written from the program's callers: editors, layout panels and the navigation bar as
// plain WPF controls.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DevExpress.Xpf.Editors
{
    public class TextEdit : TextBox
    {
    }

    public class CheckEdit : CheckBox
    {
    }

    // A password box whose text is the bindable EditValue.
    public class PasswordBoxEdit : ContentControl
    {
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(nameof(EditValue), typeof(object), typeof(PasswordBoxEdit),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((PasswordBoxEdit)d).OnEditValueChanged()));

        private readonly PasswordBox box = new PasswordBox();

        public PasswordBoxEdit()
        {
            Content = box;
            box.PasswordChanged += (s, e) => EditValue = box.Password;
        }

        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        private void OnEditValueChanged()
        {
            var text = EditValue as string ?? string.Empty;
            if (box.Password != text) box.Password = text;
        }
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    // A grid column's combo box: the items, the member shown and the member that is the field's value. Its DataContext is the grid's.
    public class ComboBoxEditSettings : FrameworkContentElement
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable),
            typeof(ComboBoxEditSettings));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public string DisplayMember { get; set; }

        public string ValueMember { get; set; }
    }
}

namespace DevExpress.Xpf.Editors.Flyout
{
    public class FlyoutControl : Popup
    {
        public FlyoutControl()
        {
            StaysOpen = false;
        }
    }
}

namespace DevExpress.Xpf.LayoutControl
{
    public class LayoutControl : StackPanel
    {
    }

    public class LayoutGroup : StackPanel
    {
    }

    public class FlowLayoutControl : WrapPanel
    {
    }
}

namespace DevExpress.Xpf.NavBar
{
    // Expands to the right; expanding and collapsing go through RaiseIsExpandedChanged.
    public class NavBarControl : Expander
    {
        public NavBarControl()
        {
            ExpandDirection = ExpandDirection.Right;
            IsExpanded = true;
        }

        protected virtual void RaiseIsExpandedChanged(bool oldValue, bool newValue)
        {
        }

        protected override void OnExpanded()
        {
            base.OnExpanded();
            RaiseIsExpandedChanged(false, true);
        }

        protected override void OnCollapsed()
        {
            base.OnCollapsed();
            RaiseIsExpandedChanged(true, false);
        }
    }
}

namespace DevExpress.Xpf.WindowsUI
{
    public class NavigationFrame : ContentControl
    {
    }
}
