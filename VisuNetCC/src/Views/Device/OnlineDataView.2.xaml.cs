/*
 * A WPF user control that builds its markup-defined content when constructed.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.Device
{
    public partial class OnlineDataView : UserControl
    {
        public OnlineDataView()
        {
            InitializeComponent();
        }
    }
}
