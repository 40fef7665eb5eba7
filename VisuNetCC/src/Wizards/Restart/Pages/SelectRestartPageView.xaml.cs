/*
 * Code-behind for the restart option page. It only loads the XAML.
 */
using System.Windows.Controls;

namespace VisuNetCC.Wizards.Restart.Pages
{
    /// <summary>
    /// Interaktionslogik für SelectRestartPageView.xaml
    /// </summary>
    public partial class SelectRestartPageView : UserControl
    {
        public SelectRestartPageView()
        {
            this.InitializeComponent();
        }
    }
}
