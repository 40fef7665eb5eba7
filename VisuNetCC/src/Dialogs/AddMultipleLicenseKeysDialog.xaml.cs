/*
 * Code-behind for the multiple license key dialog; it only loads the XAML layout.
 */
namespace VisuNetCC.Dialogs
{
    using System.Windows;

    using DevExpress.Mvvm;
    using DevExpress.Mvvm.Native;
    using JetBrains.Annotations;

    using VisuNetCC.Infrastructure;

    public partial class AddMultipleLicenseKeysDialog
    {
        public AddMultipleLicenseKeysDialog()
        {
            this.InitializeComponent();
        }
    }
}
