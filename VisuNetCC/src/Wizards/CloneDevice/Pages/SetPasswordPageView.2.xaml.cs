/*
 * WPF user control code-behind whose constructor only loads the layout declared in its paired
 * XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    /// <summary>
    /// Interaction logic for SetPasswordPageView.xaml
    /// </summary>
    public partial class SetPasswordPageView : UserControl
    {
        public SetPasswordPageView()
        {
            InitializeComponent();
        }
    }
}
