/*
 * Code-behind for a WPF user control whose constructor only loads the content defined in its XAML
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace VisuNetCC.Controls
{
    /// <summary>
    /// Interaction logic for DiconnectedIconControl.xaml
    /// </summary>
    public partial class DiconnectedIconControl : UserControl
    {
        public DiconnectedIconControl()
        {
            this.InitializeComponent();
        }
    }
}
