using System.Windows.Controls;

namespace VisuNetCC.Wizards.General.Pages
{
    /// <summary>
    /// Interaction logic for TaskRunnerPageView.xaml
    /// </summary>
    public partial class TaskRunnerPageView : UserControl
    {
        /// <summary>
        /// Code-behind only initializes the XAML-defined content.
        /// </summary>
        public TaskRunnerPageView()
        {
            InitializeComponent();
        }
    }
}
