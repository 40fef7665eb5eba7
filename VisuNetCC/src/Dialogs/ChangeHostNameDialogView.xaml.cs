/*
 * Code-behind for the dialog that edits a device's host name, port and name; it only loads its
 * XAML.
 */
namespace VisuNetCC.Dialogs
{
    using System.Windows;
    using System.Windows.Controls;

    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Xpf.Core;
    using JetBrains.Annotations;
    using VisuNetCC.Infrastructure;

    public partial class ChangeHostNameDialogView : UserControl
    {
        public ChangeHostNameDialogView()
        {
            this.InitializeComponent();
        }
    }
}
