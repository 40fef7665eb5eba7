namespace VisuNetCC.Wizards.ApplyImage.Pages;

/// <summary>
/// Logic for StartApplyImagePageView.xaml.
/// </summary>
public partial class StartApplyImagePageView {
    /// <summary>
    /// Initializes a new instance of the <see cref="StartApplyImagePageView"/> class.
    /// </summary>
    public StartApplyImagePageView()
        => InitializeComponent();
}
