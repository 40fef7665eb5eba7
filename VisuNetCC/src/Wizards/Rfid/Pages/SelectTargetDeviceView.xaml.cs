/*
 * Code-behind of the RFID wizard's target device page; it only loads its XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.Rfid.Pages
{
    public partial class SelectTargetDeviceView : UserControl
    {
        public SelectTargetDeviceView()
        {
            InitializeComponent();
        }
    }
}
