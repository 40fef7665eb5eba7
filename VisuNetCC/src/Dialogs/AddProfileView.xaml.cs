/*
 * Code-behind for the view that lets the user add a profile; it only loads its XAML.
 */
namespace VisuNetCC.Dialogs
{
    using System.Windows;
    using System.Windows.Controls;

    using DevExpress.Mvvm;
    using DevExpress.Xpf.Core;

    using JetBrains.Annotations;

    using VisuNetCC.Infrastructure;

    [UsedImplicitly]
    public partial class AddProfileView : UserControl
    {
        public AddProfileView()
        {
            this.InitializeComponent();
        }
    }
}
