/*
 * A WPF user control whose constructor loads its content from the markup that defines it.
 */
using System.Windows;
using System.Windows.Controls;

namespace VisuNetCC.Views.Device
{
    public partial class OfflineDataView : UserControl
    {
        public OfflineDataView()
        {
            InitializeComponent();
        }
    }
}
