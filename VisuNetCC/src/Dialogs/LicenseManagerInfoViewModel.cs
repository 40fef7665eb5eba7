/*
 * View model with no state of its own; its constructor only calls the base constructor.
 */
using DevExpress.Mvvm;

namespace VisuNetCC.Dialogs;

public class LicenseManagerInfoViewModel : ViewModelBase
{
    public LicenseManagerInfoViewModel()
        : base()
    {
    }
}
