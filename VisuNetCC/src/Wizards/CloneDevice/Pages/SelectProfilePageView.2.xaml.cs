namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    /// <summary>
    /// Interaction logic for SelectProfilesPageView.xaml.
    /// </summary>
    public partial class SelectProfilePageView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectProfilePageView"/> class.
        /// </summary>
        public SelectProfilePageView()
        {
            // Loads the layout from the markup; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
