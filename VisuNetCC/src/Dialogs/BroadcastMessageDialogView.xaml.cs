/*
 * Code-behind for the broadcast message dialog; it only loads its XAML.
 */
namespace VisuNetCC.Dialogs
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class BroadcastMessageDialogView : UserControl
    {
        public BroadcastMessageDialogView()
        {
            this.InitializeComponent();
        }
    }
}
