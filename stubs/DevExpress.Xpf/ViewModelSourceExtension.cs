// Stand-in for DevExpress (WPF part), written from the program's callers: {dxmvvm:ViewModelSource local:X} in XAML
// creates the run-time POCO view model of X (with its generated XxxCommand properties).
using System;
using System.Windows.Markup;
using DevExpress.Mvvm.POCO;

namespace DevExpress.Mvvm.UI
{
    public class ViewModelSourceExtension : MarkupExtension
    {
        public ViewModelSourceExtension(Type type)
        {
            Type = type;
        }

        public Type Type { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return typeof(ViewModelSource).GetMethod(nameof(ViewModelSource.Create), Type.EmptyTypes).MakeGenericMethod(Type).Invoke(null, null);
        }
    }
}
