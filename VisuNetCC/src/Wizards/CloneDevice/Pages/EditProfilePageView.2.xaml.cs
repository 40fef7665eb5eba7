/*
 * A WPF user control whose constructor only builds the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    /// <summary>
    /// Interaction logic for EditProfilePageView.xaml
    /// </summary>
    public partial class EditProfilePageView : UserControl
    {
        public EditProfilePageView()
        {
            // Loads the markup into this instance.
            InitializeComponent();
        }
    }
}
