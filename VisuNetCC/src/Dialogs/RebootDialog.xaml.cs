/*
 * Code-behind for the reboot dialog; it only loads the XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Dialogs
{
    public partial class RebootDialog : UserControl
    {
        public RebootDialog()
        {
            InitializeComponent();
        }
    }
}
