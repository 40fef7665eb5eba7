/*
 * Code-behind for the target device selection page; it only loads its XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    public partial class SelectTargetDeviceForCloningPageView : UserControl
    {
        public SelectTargetDeviceForCloningPageView()
        {
            InitializeComponent();
        }
    }
}
