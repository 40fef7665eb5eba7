/*
 * WPF user-control code-behind whose only work is building the XAML-defined layout on
 * construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices
{
    /// <summary>
    /// Interaktionslogik für RMDevicesView.xaml
    /// </summary>
    public partial class RMDevicesView : UserControl
    {
        public RMDevicesView()
        {
            // Generated from the XAML; the markup's named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
