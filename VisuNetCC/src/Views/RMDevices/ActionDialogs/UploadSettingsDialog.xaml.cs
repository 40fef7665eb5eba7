/*
 * Pairs the settings upload dialog with a view model whose steps enter maintenance mode, run
 * UploadRmShellSettingsStep, then leave maintenance mode again.
 */
using DevExpress.Mvvm.POCO;

using DevExpress.Mvvm.Native;
using VisuNetCC.Views.RMDevices.DataTypes;

using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices.ActionDialogs;
public partial class UploadSettingsDialog : UserControl
{
    public UploadSettingsDialog()
	{
		InitializeComponent();
	}
}

public class UploadSettingsViewModel : MaintenanceDialogViewModelBase
{
    public static UploadSettingsViewModel Create(int deviceId)
    {
        return ViewModelSource.Create(() => new UploadSettingsViewModel(deviceId));
    }

    /// <summary>
    /// Protected, so instances come from Create, whose generated subclass can still call it; the
    /// settings step takes no argument of its own.
    /// </summary>
    protected UploadSettingsViewModel(int deviceId) : base(deviceId)
    {
		new MaintenanceServiceFunctionStep[]
		{
			new EnterMaintenanceModeFunctionStep(),
			new UploadRmShellSettingsStep(),
			new LeaveMaintenanceModeFunctionStep()
		}
		.ForEach(step => MaintenanceServiceSteps.Add(step));
	}
}
