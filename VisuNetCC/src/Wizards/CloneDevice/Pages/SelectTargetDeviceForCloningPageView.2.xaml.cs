namespace VisuNetCC.Wizards.CloneDevice.Pages
{
    /// <summary>
    /// Interaction logic for SelectTargetDeviceForCloningPageView.xaml.
    /// </summary>
    public partial class SelectTargetDeviceForCloningPageView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectTargetDeviceForCloningPageView"/> class.
        /// </summary>
        public SelectTargetDeviceForCloningPageView()
        {
            // Keep this first in the constructor, before any code that uses markup-declared
            // elements.
            InitializeComponent();
        }
    }
}
