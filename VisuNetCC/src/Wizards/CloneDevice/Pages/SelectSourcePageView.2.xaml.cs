namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    /// <summary>
    /// Interaction logic for SelectSourcePageView.xaml.
    /// </summary>
    public partial class SelectSourcePageView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectSourcePageView"/> class.
        /// </summary>
        public SelectSourcePageView()
        {
            // Builds the elements declared in the markup; named elements stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
