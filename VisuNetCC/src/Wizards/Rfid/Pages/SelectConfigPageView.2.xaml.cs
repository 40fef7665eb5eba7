using System.Windows.Controls;

namespace VisuNetCC.Wizards.Rfid.Pages
{
    /// <summary>
    /// Interaction logic for SelectConfigPageView.xaml
    /// </summary>
    public partial class SelectConfigPageView : UserControl
    {
        public SelectConfigPageView()
        {
            // Loads the layout from the XAML; without it the page stays empty.
            InitializeComponent();
        }
    }
}
