/*
 * Code-behind for a WPF user control that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace VisuNetCC.Wizards.Rfid.Pages
{
    public partial class SelectConfigPageView : UserControl
    {
        public SelectConfigPageView()
        {
            InitializeComponent();
        }
    }
}
