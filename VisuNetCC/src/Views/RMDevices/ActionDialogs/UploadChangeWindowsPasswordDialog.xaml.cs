/*
 * Pairs the Windows password change dialog with a view model whose steps enter maintenance mode,
 * apply the supplied ChangeWindowsPasswordItem, then leave maintenance mode, in that order.
 */
using DevExpress.Mvvm.POCO;

using VisuNetCC.Infrastructure.DataTypes;
using DevExpress.Mvvm.Native;
using VisuNetCC.Views.RMDevices.DataTypes;

using System.Windows.Controls;

namespace VisuNetCC.Views.RMDevices.ActionDialogs;
public partial class UploadChangeWindowsPasswordDialog : UserControl
{
	public UploadChangeWindowsPasswordDialog()
	{
		InitializeComponent();
	}
}

public class UploadChangeWindowsPasswordViewModel : MaintenanceDialogViewModelBase
{
    /// <summary>
    /// Goes through ViewModelSource, so the DevExpress POCO runtime creates a generated subclass;
    /// the constructor call in the lambda fixes which arguments that subclass receives.
    /// </summary>
    public static UploadChangeWindowsPasswordViewModel Create(int deviceId, ChangeWindowsPasswordItem changeWindowsPasswordItem)
    {
        return ViewModelSource.Create(() => new UploadChangeWindowsPasswordViewModel(deviceId, changeWindowsPasswordItem));
    }

    public UploadChangeWindowsPasswordViewModel(int deviceId, ChangeWindowsPasswordItem changeWindowsPasswordItem) : base(deviceId ) 
    {
		new MaintenanceServiceFunctionStep[]
		{
			new EnterMaintenanceModeFunctionStep(),
			new ChangeWindowsPasswordStep(changeWindowsPasswordItem),
			new LeaveMaintenanceModeFunctionStep()
		}
		.ForEach(step => MaintenanceServiceSteps.Add(step));
	}
}
