/*
 * User control whose constructor only loads its XAML content.
 */
using System.Windows.Controls;

namespace VisuNetCC.Views.SettingsDialogs.Shell6
{
    public partial class ProxyTab : UserControl
    {
        public ProxyTab()
        {
            InitializeComponent();
        }
    }
}
