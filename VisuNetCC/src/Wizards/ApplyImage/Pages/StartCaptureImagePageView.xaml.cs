namespace VisuNetCC.Wizards.ApplyImage.Pages;

/// <summary>
/// Logic for StartCaptureImagePageView.xaml.
/// </summary>
public partial class StartCaptureImagePageView {
    /// <summary>
    /// Initializes a new instance of the <see cref="StartCaptureImagePageView"/> class.
    /// </summary>
    public StartCaptureImagePageView()
        => InitializeComponent();
}
